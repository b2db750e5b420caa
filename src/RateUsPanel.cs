using UnityEngine;

/// <summary>
/// Asks the player to rate the game. The map waits until one of the two answers reaches it.
/// </summary>
public class RateUsPanel : MonoBehaviour
{
	public TweenScale ts;

	private PlatformLevels platformLevels;
	private bool answered;

	public void init (PlatformLevels platformLevels)
	{
		this.platformLevels = platformLevels;
		ts.ResetToBeginning ();
		ts.PlayForward ();
	}

	public void rate ()
	{
		if (answered)
			return;
		answered = true;
		platformLevels.doRating ();
		close ();
	}

	public void noThanks ()
	{
		if (answered)
			return;
		answered = true;
		platformLevels.neverDoRating ();
		close ();
	}

	private void close ()
	{
		EventDelegate.Add (ts.onFinished, () => {
			Destroy (gameObject);
		}, true);
		ts.PlayReverse ();
	}
}
