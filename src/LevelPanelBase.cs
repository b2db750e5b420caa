/*
 * Slides the level panel's base strip in and out. A normal show displays the home button. A retry
 * shows the add-friends button, but only when logged in with FB initialized, and show returns true
 * only in that case. hide deactivates the object once its reverse tween finishes.
 */
using UnityEngine;
using Facebook.Unity;

public class LevelPanelBase : MonoBehaviour {
	public TweenPosition tween;
	public GameObject addFriendsButton;
	public GameObject homeButton;

	public bool show(bool retry){
		if (retry) {
			if (FacebookController.isLoggedIn && FB.IsInitialized) {
				gameObject.SetActive (true);
				addFriendsButton.SetActive (true);
				homeButton.SetActive (false);
				tween.PlayForward ();
				// Clearing onFinished drops any deactivation left pending by an earlier hide, so
				// the strip stays visible.
				tween.onFinished = new System.Collections.Generic.List<EventDelegate> ();
				return true;
			}
		} else {
			gameObject.SetActive (true);
			addFriendsButton.SetActive (false);
			homeButton.SetActive (true);
			tween.PlayForward ();
			tween.onFinished = new System.Collections.Generic.List<EventDelegate> ();
		}
		return false;
	}

	public void hide(){
		tween.PlayReverse ();
		EventDelegate ev = new EventDelegate (delegate {
			gameObject.SetActive (false);
		});
		EventDelegate.Add (tween.onFinished, ev, true);
	}
}
