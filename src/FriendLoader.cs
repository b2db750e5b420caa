using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TMPro;

/// <summary>
/// The strip of scores on the level panel: the player's, the friends' and the built-in
/// characters' for the level shown, best first, with a crown on the best. While the friends are
/// still loading it waits for FriendData's crown callbacks.
/// </summary>
public class FriendLoader : MonoBehaviour
{
	public TweenPosition tween;

	// One slot per shown entry, in order: the slot itself and its name, score and crown.
	public GameObject[] friendPanels;
	public TextMeshPro[] nameLabels;
	public TextMeshPro[] scoreLabels;
	public GameObject[] crowns;

	private int level;
	private int yourScore;
	private int goldScore;
	private bool waitingForCrowns;

	/// <summary>
	/// lev is 0-based; score is the player's saved score on it (-1 if never completed) and goldScore
	/// the level's gold score, from which the built-in characters' scores are made.
	/// </summary>
	public void initFromLevelPanel (int lev, int score, int goldScore, bool retry)
	{
		level = lev;
		yourScore = score;
		this.goldScore = goldScore;

		clearExistingFriendPanels ();

		if (FriendData.crownLoadingDone) {
			fillFriendPanels ();
		} else {
			waitingForCrowns = true;
			FriendData.crownCallbacks.Add (crownsLoaded);
		}

		doShow ();
	}

	private void crownsLoaded ()
	{
		if (!waitingForCrowns || this == null)
			return;
		waitingForCrowns = false;
		fillFriendPanels ();
	}

	private void fillFriendPanels ()
	{
		List<KeyValuePair<string, int>> entries = new List<KeyValuePair<string, int>> ();

		if (yourScore >= 0)
			entries.Add (new KeyValuePair<string, int> ("You", yourScore));

		if (FriendData.friendData != null) {
			foreach (FriendItem fi in FriendData.friendData.animFriends) {
				if (fi.animFriendScore > level)
					entries.Add (new KeyValuePair<string, int> (fi.uniqueId, fi.getLevelScore (level, goldScore)));
			}
		}

		if (FriendData.friendList != null) {
			foreach (PFUser pf in FriendData.friendList) {
				if (!pf.you && pf.hasLevel (level))
					entries.Add (new KeyValuePair<string, int> (pf.firstName, pf.getLevelScore (level)));
			}
		}

		// A stable sort keeps the player ahead of a tie.
		entries = entries.OrderByDescending (e => e.Value).ToList ();

		for (int i = 0; i < friendPanels.Length; i++) {
			bool used = i < entries.Count;
			friendPanels [i].SetActive (used);
			if (!used)
				continue;

			nameLabels [i].text = entries [i].Key;
			scoreLabels [i].text = "" + entries [i].Value;
			crowns [i].SetActive (entries [i].Value == entries [0].Value);
		}
	}

	public void doShow ()
	{
		gameObject.SetActive (true);
		// Drops a pending switch-off from doHide, so the strip stays on once shown.
		tween.onFinished = new List<EventDelegate> ();
		tween.PlayForward ();
	}

	public void doHide ()
	{
		tween.PlayReverse ();
		EventDelegate.Add (tween.onFinished, () => {
			gameObject.SetActive (false);
		}, true);
	}

	public void clearExistingFriendPanels ()
	{
		if (waitingForCrowns) {
			waitingForCrowns = false;
			FriendData.crownCallbacks.Remove (crownsLoaded);
		}

		foreach (GameObject panel in friendPanels) {
			panel.SetActive (false);
		}
	}
}
