using UnityEngine;
using System.Collections;

/// <summary>
/// A flame or nature ball that waits, flies at one block (following it if it moves) and pops it on
/// arrival. It destroys itself afterwards.
/// </summary>
public class HomingBlockDestroyer : MonoBehaviour {

	public float duration = 0.4f;
	public GameObject hitEffect;
	/// <summary>
	/// How long the object stays after the hit so that its trail can fade.
	/// </summary>
	public float fadeTime = 0.5f;

	public void homeDestroy(GameObject target, float delay) {
		StartCoroutine(runHoming(target, delay));
	}

	IEnumerator runHoming(GameObject target, float delay) {
		if (delay > 0f) {
			yield return new WaitForSeconds(delay);
		}
		yield return StartCoroutine(HomingSimple.fly(transform, target, duration));
		// The block may have been popped by something else during the flight.
		if (target != null && target.GetComponent<Box>() != null) {
			target.GetComponent<Box>().explode();
			if (hitEffect != null) {
				Instantiate(hitEffect, transform.position, hitEffect.transform.rotation);
			}
		}
		Destroy(gameObject, fadeTime);
	}
}
