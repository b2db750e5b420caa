using UnityEngine;
using System.Collections;

/// <summary>
/// A HUD sprite (coin or rescued bird) that flies from where it appeared to its HUD icon, or a bird
/// that blasts off the top of the screen. The icon gets its own TweenScale replayed on arrival.
/// </summary>
public class SpriteHoming : MonoBehaviour {

	public float duration = 0.6f;
	public SoundType arriveSound = SoundType.NONE;
	public float blastHeight = 4f;
	public float blastTime = 0.8f;

	public IEnumerator runHoming(GameObject target, GameObject bounceTarget) {
		yield return flyTo(target, duration);
		arrive(bounceTarget);
		if (this != null) {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// del is always called once, even if the sprite is removed on the way, because the board
	/// counts the birds still flying.
	/// </summary>
	public IEnumerator runBirdHoming(GameObject target, GameObject bounceTarget, GameController.onHomingComplete del, float wait, float dur) {
		if (wait > 0f) {
			yield return new WaitForSeconds(wait);
		}
		yield return flyTo(target, dur);
		arrive(bounceTarget);
		if (del != null) {
			del();
		}
		if (this != null) {
			Destroy(gameObject);
		}
	}

	public IEnumerator runBlast() {
		if (this == null) {
			yield break;
		}
		TweenPosition tp = TweenPosition.Begin(gameObject, blastTime, transform.position + new Vector3(0f, blastHeight, 0f), true);
		tp.method = UITweener.Method.EaseIn;
		tp.ignoreTimeScale = false;
		yield return new WaitForSeconds(blastTime);
		if (this != null) {
			Destroy(gameObject);
		}
	}

	IEnumerator flyTo(GameObject target, float time) {
		if (this == null || target == null) {
			yield break;
		}
		TweenPosition tp = TweenPosition.Begin(gameObject, time, target.transform.position, true);
		tp.method = UITweener.Method.EaseIn;
		tp.ignoreTimeScale = false;
		yield return new WaitForSeconds(time);
	}

	void arrive(GameObject bounceTarget) {
		if (arriveSound != SoundType.NONE) {
			GameController.getGameController().soundStorage.playSound(arriveSound);
		}
		if (bounceTarget != null && bounceTarget.GetComponent<TweenScale>() != null) {
			TweenScale ts = bounceTarget.GetComponent<TweenScale>();
			ts.ResetToBeginning();
			ts.PlayForward();
		}
	}
}
