using UnityEngine;
using System.Collections;

/// <summary>
/// A trail that carries a new bubble from a machine to its cell: it flies from where it was made to
/// the (hidden) bubble, then hands the bubble to onArrive, which shows it. It destroys itself
/// afterwards.
/// </summary>
public class BubbleHomingEffector : MonoBehaviour {

	public float duration = 0.4f;
	/// <summary>
	/// How long the object stays after arrival so that its trail can fade.
	/// </summary>
	public float fadeTime = 0.5f;

	public void doHoming(GameObject bubble, float delay, BoxEffect onArrive, PooledAsset effect) {
		StartCoroutine(runHoming(bubble, delay, onArrive, effect));
	}

	IEnumerator runHoming(GameObject bubble, float delay, BoxEffect onArrive, PooledAsset effect) {
		if (delay > 0f) {
			yield return new WaitForSeconds(delay);
		}
		// The bubble's cell moves with the board, so the flight follows it.
		yield return StartCoroutine(HomingSimple.fly(transform, bubble, duration));
		if (bubble != null) {
			if (effect != PooledAsset.NONE) {
				GameObject fx = AssetPool.getPool().getAsset(effect);
				if (fx != null) {
					fx.transform.position = bubble.transform.position;
					fx.SetActive(true);
				}
			}
			if (onArrive != null && bubble.GetComponent<BoxControl>() != null) {
				onArrive(bubble.GetComponent<BoxControl>());
			}
		}
		Destroy(gameObject, fadeTime);
	}
}
