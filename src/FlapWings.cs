/*
 * Replays both arm rotation tweens from the start together, then waits a random time between
 * minWait and maxWait before the next flap, looping for as long as the coroutine runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlapWings : MonoBehaviour {
	public float minWait;
	public float maxWait;
	public TweenRotation leftArm;
	public TweenRotation rightArm;

	// Use this for initialization
	void Start () {
		StartCoroutine(flap());
	}
	
	IEnumerator flap () {
		while(gameObject != null){
			leftArm.ResetToBeginning();
			leftArm.PlayForward();
			rightArm.ResetToBeginning();
			rightArm.PlayForward();
			yield return new WaitForSeconds(Random.Range(minWait, maxWait));
		}
	}
}
