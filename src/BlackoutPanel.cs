/*
 * Fades a blocking panel in and out, enabling its collider on fade-in and disabling it only once
 * the reverse tween finishes.
 */
using UnityEngine;

public class BlackoutPanel : MonoBehaviour {

	public UITweener alphaTween;

	[SerializeField]
	private Collider collider;

	public void TweenIn () {
		alphaTween.PlayForward ();
		collider.enabled = true;
	}

	public void TweenOut () {
		EventDelegate.Add(alphaTween.onFinished, delegate () {
			collider.enabled = false;
		},true);
		alphaTween.PlayReverse ();
	}
}
