/*
 * Shows an introduction step in the interface. init adds an animated power-up and a fading backing
 * panel under the UI root and turns touch input off. A button press runs the close sequence: both
 * tweens reverse, after 0.4 seconds both objects are destroyed and the previewer is cleared, and
 * after another 0.4 seconds this object is destroyed.
 */
using System.Collections;
using UnityEngine;

public class SimpleStandardIntroduction : InteractData
{
	public GameObject animatedPowerup;

	public GameObject backingPanelTween;

	public GameObject hand;

	private GameObject baseInstance;

	private GameObject animatedInstance;

	private GameObject backingInst;

	private GameObject handInst;

	private float startTime;

	private GameController gm;

	public string initialPanelText;

	private bool animatedShown;

	private float lastNotified;

	private void Awake()
	{
	}

	public override void init(bool secondary = false)
	{
		// Only the button notification does anything; the general and power-up notifications are
		// ignored.
		lastNotified = Time.time;
		gm = GameController.getGameController();
		animatedInstance = NGUITools.AddChild(gm.UIRoot, animatedPowerup);
		animatedInstance.transform.localPosition = animatedPowerup.transform.localPosition;
		backingInst = NGUITools.AddChild(gm.UIRoot, backingPanelTween);
		backingInst.transform.localScale = backingPanelTween.transform.localScale;
		backingInst.GetComponent<TweenAlpha>().PlayForward();
		gm.touchOpen = false;
	}

	public override void notify()
	{
	}

	public override void notifyButtonPressed()
	{
		StartCoroutine(closeAnimatedInstance());
	}

	public override void notifyPowerupPressed()
	{
	}

	private IEnumerator closeAnimatedInstance()
	{
		animatedInstance.GetComponent<TweenScale>().PlayReverse();
		backingInst.GetComponent<TweenAlpha>().PlayReverse();
		yield return new WaitForSeconds(0.4f);
		Object.Destroy(animatedInstance);
		Object.Destroy(backingInst);
		gm.clearPreviewer();
		yield return new WaitForSeconds(0.4f);
		Object.Destroy(gameObject);
	}
}
