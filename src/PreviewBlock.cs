using UnityEngine;
using System.Collections;

/// <summary>
/// A block in a power-up preview: shows a value, bounces, pops, and shrinks away (tweenIn) and
/// back (tweenOut) like a vanishing block.
/// </summary>
public class PreviewBlock : MonoBehaviour {

	public TMPro.TextMeshPro valText;
	public GameObject explodeEffect;
	public float bounceScale = 1.15f;
	public float bounceTime = 0.08f;
	public float vanishTime = 0.3f;

	private Vector3 origScale;
	private bool scaleKnown = false;

	void Awake() {
		rememberScale();
	}

	void rememberScale() {
		if (!scaleKnown) {
			origScale = transform.localScale;
			scaleKnown = true;
		}
	}

	public void setVal(int val) {
		if (valText != null) {
			valText.text = "" + val;
		}
	}

	public void bounce() {
		rememberScale();
		StartCoroutine(runBounce());
	}

	IEnumerator runBounce() {
		TweenScale.Begin(gameObject, bounceTime, origScale * bounceScale);
		yield return new WaitForSeconds(bounceTime);
		TweenScale.Begin(gameObject, bounceTime, origScale);
	}

	public void explode() {
		if (explodeEffect != null) {
			GameObject effect = Instantiate(explodeEffect, transform.position, explodeEffect.transform.rotation);
			// Kept with the preview, so hiding the preview hides the effect too.
			effect.transform.parent = transform.parent;
		}
		Destroy(gameObject);
	}

	public void tweenIn() {
		rememberScale();
		TweenScale.Begin(gameObject, vanishTime, Vector3.zero);
	}

	public void tweenOut() {
		rememberScale();
		TweenScale.Begin(gameObject, vanishTime, origScale);
	}
}
