using UnityEngine;
using System.Collections;

/// <summary>
/// Effects on the main camera: a short small shake for pops and fireworks, and the slide to the
/// side (and back on the next call) that makes room for the gem shop.
/// </summary>
public class CameraEffects : MonoBehaviour {

	public float miniShakeAmount = 0.06f;
	public float miniShakeTime = 0.15f;
	// Its from is the usual camera spot and its to the spot beside it.
	public TweenPosition sideTween;

	Vector3 shakeOffset;
	bool shaking;

	public void doMiniShake() {
		if (shaking) {
			return;
		}
		StartCoroutine(miniShake());
	}

	/// <summary>
	/// The shake is applied as an offset that is taken back each frame, so it adds to whatever else
	/// moves the camera, such as the climbing follow.
	/// </summary>
	IEnumerator miniShake() {
		shaking = true;
		float end = Time.time + miniShakeTime;
		while (Time.time < end) {
			Vector3 offset = new Vector3(Random.Range(-miniShakeAmount, miniShakeAmount), Random.Range(-miniShakeAmount, miniShakeAmount), 0f);
			transform.position += offset - shakeOffset;
			shakeOffset = offset;
			yield return null;
		}
		transform.position -= shakeOffset;
		shakeOffset = Vector3.zero;
		shaking = false;
	}

	public void tweenToSide() {
		sideTween.Toggle();
	}
}
