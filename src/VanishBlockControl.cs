/*
 * Makes a block vanish and reappear on a timer: every vanishWait seconds it shrinks via the
 * inherited tweenScale, drops its collider and spawns effects, then past half the period appear
 * reverses it.
 */
using UnityEngine;

public class VanishBlockControl : BoxControl {
	public GameObject vanishTwinkle;
	public GameObject vanishSmoke;
	public float vanishWait;

	private float lastVanish;
	private GameObject vanishTwinkleInst;

	void Update(){
		if (Time.time - lastVanish > vanishWait) {
			vanish();
			// Resetting here keeps the half-period check below from firing on the same frame;
			// after the half point appear runs every frame until the next vanish.
			lastVanish = Time.time;
		}
		if (Time.time - lastVanish > vanishWait /2) {
			appear();
		}
	}

	//scale down and toggle the box collider
	void vanish(){
		tweenScale.to = Vector3.zero;
		tweenScale.from = tweenScale.gameObject.transform.localScale;
		tweenScale.PlayForward ();
		GetComponent<BoxCollider2D> ().enabled = false;
		vanishTwinkleInst = Instantiate (vanishTwinkle, transform.position, vanishTwinkle.transform.rotation);
		vanishTwinkleInst.transform.parent = transform;
		Instantiate (vanishSmoke, transform.position, vanishSmoke.transform.rotation);
	}

	void appear(){
		tweenScale.PlayReverse ();
		GetComponent<BoxCollider2D> ().enabled = true;
		Destroy (vanishTwinkleInst);
	}
}
