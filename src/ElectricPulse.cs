/*
 * Spawns a pooled electric pulse half a unit above this object every 3 to 7 seconds, and enables a
 * bounce tween once after a short random delay.
 */
using UnityEngine;
using System;

public class ElectricPulse : MonoBehaviour {

	private float lastElectric;
	private float electricWait;

	public GameObject electricPulse;

	public TweenPosition bounce;
	private float bounceWait;
	private float bounceStart;
	private bool bounceDone;
	void Start () {
		lastElectric = Time.time;
		// Integer Random.Range excludes 8, so waits are whole seconds from 3 to 7.
		electricWait = UnityEngine.Random.Range (3, 8);
		bounceWait = UnityEngine.Random.Range (0.01f, 1);
		bounceStart = Time.time;
	}
	
	void FixedUpdate () {
		if (Time.time - lastElectric > electricWait) {
			GameObject ins = AssetPool.getPool ().getAsset (PooledAsset.ELECTRIC_PULSE);
			ins.SetActive (true);
			ins.transform.position = transform.position + new Vector3(0, 0.5f, 0);
			lastElectric = Time.time;
			electricWait = UnityEngine.Random.Range (3, 8);
		}
		// bounceDone makes this fire once, between 0.01 and 1 s after Start.
		if (!bounceDone && Time.time - bounceStart > bounceWait) {
			bounceDone = true;
			bounce.enabled = true;
		}
	}
}
