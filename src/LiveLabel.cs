using UnityEngine;
using System;
using TMPro;

/// <summary>
/// The number of lives on the map. GameData tells it when a life is used or refilled; a life that
/// comes back with time is noticed when the countdown to it starts over.
/// </summary>
public class LiveLabel : MonoBehaviour, LifeUpdate
{
	public TextMeshPro label;

	private int lives;
	private TimeSpan lastTimeToLife;
	private float nextCheck;

	// Registered in Start, after GameData's Awake has made its list of listeners.
	void Start ()
	{
		GameData.lifeUpdateList.Add (this);
		updateLife (GameData.getGameData ().GetLives ());
	}

	void OnDestroy ()
	{
		GameData.lifeUpdateList.Remove (this);
	}

	public void updateLife (int lives)
	{
		this.lives = lives;
		label.text = "" + lives;
		lastTimeToLife = GameData.getGameData ().GetTimeToLife ();
	}

	void Update ()
	{
		if (lives >= GameData.MAX_LIVES || Time.realtimeSinceStartup < nextCheck)
			return;
		nextCheck = Time.realtimeSinceStartup + 1f;

		TimeSpan timeToLife = GameData.getGameData ().GetTimeToLife ();
		if (timeToLife > lastTimeToLife || timeToLife <= TimeSpan.Zero) {
			updateLife (GameData.getGameData ().GetLives ());
		} else {
			lastTimeToLife = timeToLife;
		}
	}
}
