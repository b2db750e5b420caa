using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled trail that flies straight at a target, following it if it moves, and then reports
/// arrival. Used for the homing clouds sent to a walrus boss.
/// </summary>
public class HomingSimple : MonoBehaviour {

	public float duration = 0.6f;

	public void homeDestroy(GameObject target, System.Action onArrive) {
		StartCoroutine(runHoming(target, onArrive));
	}

	IEnumerator runHoming(GameObject target, System.Action onArrive) {
		yield return StartCoroutine(fly(transform, target, duration));
		// Called even if the target is gone, so the caller always gets the trail back.
		if (onArrive != null) {
			onArrive();
		}
	}

	/// <summary>
	/// Flies the mover in a straight line to the target over duration seconds, following the
	/// target while it moves and keeping the mover's own depth.
	/// </summary>
	public static IEnumerator fly(Transform mover, GameObject target, float duration) {
		Vector3 from = mover.position;
		Vector3 to = from;
		float t = 0f;
		while (t < 1f) {
			if (target != null) {
				to = new Vector3(target.transform.position.x, target.transform.position.y, from.z);
			}
			t += Time.deltaTime / duration;
			mover.position = Vector3.Lerp(from, to, t);
			yield return null;
		}
		mover.position = to;
	}

	public void trailDestroy() {
		StartCoroutine(destroyInternal());
	}

	/// <summary>
	/// Lets the trail fade for 0.9 s, then deactivates it so the pool can hand it out again.
	/// </summary>
	IEnumerator destroyInternal() {
		yield return new WaitForSeconds(0.9f);
		gameObject.SetActive(false);
	}
}
