/*
 * Spins the object about Z by tumble degrees each physics step.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {

	public float tumble;
	
	void FixedUpdate () {
		transform.Rotate(new Vector3(0, 0, 1), tumble);
	}
}
