/*
 * Closes a panel by playing its scale tween backwards and destroying it when the tween ends.
 * waitHide ignores calls made within 0.4 seconds of the previous hide.
 */
using UnityEngine;

public class SimplePanel : Panel
{
	public TweenScale ts;

	private float lastHide;

	public void closePanel()
	{
		EventDelegate.Add(ts.onFinished, destroyPanel);
		ts.PlayReverse();
	}

	private void destroyPanel()
	{
		Object.Destroy(gameObject);
	}

	public override void onHide()
	{
	}

	public override void onShow()
	{
	}

	public void waitHide()
	{
		if (!(Time.time - lastHide < 0.4f))
		{
			hide(null);
			lastHide = Time.time;
		}
	}
}
