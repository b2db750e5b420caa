/*
 * Plays the egg shake animation at random intervals by setting RunEgg on the Animator.
 */
using UnityEngine;

public class EggShaker : MonoBehaviour {

	public Animator anim;

	public float standWaitTime;

	private float standWaitInternal;

	private float startTime;

	public float initialWaitTime;

	void Awake(){
		// Integer Random.Range gives -4..3, so a 10 s wait becomes 6 to 13 s.
		standWaitInternal = initialWaitTime + Random.Range (-4, 4);
		startTime = Time.time;
	}

	void Update () {
		if (Time.time - startTime > standWaitInternal) {
			anim.SetBool ("RunEgg", true);
			startTime = Time.time;
			standWaitInternal = standWaitTime + Random.Range (-4, 4);
		}
	}
}
