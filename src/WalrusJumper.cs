using UnityEngine;
using System.Collections;

/// <summary>
/// The walrus that stands on a cannon platform. jump(true) is a hop that lands where it stood;
/// jump(false) leaps off a collapsing platform and falls off the screen.
/// </summary>
public class WalrusJumper : MonoBehaviour {

	public float jumpHeight = 1.2f;
	public float jumpTime = 0.3f;
	public float fallDistance = 14f;
	public float fallTime = 0.9f;

	public IEnumerator jump(bool landBack) {
		GameController.getGameController().soundStorage.playSound(SoundType.WALRUS_JUMP);
		if (!landBack) {
			// Unparented at once, so it survives the platform it stood on being destroyed.
			transform.parent = null;
		}
		// Run on the walrus itself, since the caller's object may be gone before the jump ends.
		yield return StartCoroutine(runJump(landBack));
	}

	IEnumerator runJump(bool landBack) {
		// Local space, so a hop in place keeps riding a bobbing platform.
		Vector3 start = transform.localPosition;
		TweenPosition tp = TweenPosition.Begin(gameObject, jumpTime, start + new Vector3(0f, jumpHeight, 0f));
		tp.method = UITweener.Method.EaseOut;
		tp.ignoreTimeScale = false;
		yield return new WaitForSeconds(jumpTime);
		if (landBack) {
			tp = TweenPosition.Begin(gameObject, jumpTime, start);
			tp.method = UITweener.Method.EaseIn;
			tp.ignoreTimeScale = false;
			yield return new WaitForSeconds(jumpTime);
		} else {
			tp = TweenPosition.Begin(gameObject, fallTime, start - new Vector3(0f, fallDistance, 0f));
			tp.method = UITweener.Method.EaseIn;
			tp.ignoreTimeScale = false;
			yield return new WaitForSeconds(fallTime);
			Destroy(gameObject);
		}
	}
}
