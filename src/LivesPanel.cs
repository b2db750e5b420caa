using UnityEngine;
using System;
using TMPro;

/// <summary>
/// Opened from the map in place of the level panel when no lives are left (Resources
/// "Lives_panel"). It counts down to the next life and sells a refill for gems; once a life is
/// there it closes, and its close override opens the level.
/// </summary>
public class LivesPanel : Panel
{
	public TextMeshPro timerLabel;
	public TextMeshPro costLabel;

	private bool retry;
	private TimeSpan lastTimeToLife;
	private float nextCheck;

	public void setRetry (bool retry)
	{
		this.retry = retry;
	}

	public override void onShow ()
	{
		costLabel.text = "" + GameData.LIVES_COST;
		lastTimeToLife = GameData.getGameData ().GetTimeToLife ();
		showTime (lastTimeToLife);
		nextCheck = Time.realtimeSinceStartup + 1f;
	}

	public override void onHide ()
	{
		// The map paused its input when it opened this panel, and the close override's showLevel
		// refuses while it stays paused.
		getPlatforms ().setPauseInput (false);
	}

	void Update ()
	{
		if (!open || Time.realtimeSinceStartup < nextCheck)
			return;
		nextCheck = Time.realtimeSinceStartup + 1f;

		TimeSpan timeToLife = GameData.getGameData ().GetTimeToLife ();
		showTime (timeToLife);

		// The countdown starts over when a life has come back; only then is GetLives asked, as it
		// saves what it counts.
		if (timeToLife > lastTimeToLife || timeToLife <= TimeSpan.Zero) {
			if (GameData.getGameData ().GetLives () > 0) {
				hide (null);
				return;
			}
		}
		lastTimeToLife = timeToLife;
	}

	private void showTime (TimeSpan t)
	{
		timerLabel.text = string.Format ("{0:D2}:{1:D2}", (int)t.TotalMinutes, t.Seconds);
	}

	public void buyLives ()
	{
		if (!open)
			return;

		if (!GameData.getGameData ().canSpendGems (GameData.LIVES_COST)) {
			toGemShop ();
			return;
		}

		getPlatforms ().buyLife ();
		hide (null);
	}

	public void close ()
	{
		if (!open)
			return;

		// Still without lives, the level cannot open, so the close override is dropped. After a
		// failed level the player goes back to the map.
		closeOverride = null;
		hide (null);

		if (retry)
			GameController.getGameController ().nextLevel (0.4f);
	}

	/// <summary>
	/// Not enough gems: the shop opens, and closing it brings this panel back with its close
	/// override.
	/// </summary>
	private void toGemShop ()
	{
		PlatformLevels platforms = getPlatforms ();
		EventDelegate keep = closeOverride;
		closeOverride = null;
		hide (null);

		platforms.showGemShop (new EventDelegate (() => {
			closeOverride = keep;
			show (null);
			platforms.setPauseInput (true);
		}));
	}

	private PlatformLevels getPlatforms ()
	{
		return GameController.getGameController ().platforms;
	}
}
