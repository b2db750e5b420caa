/*
 * Spins the object about its local z axis by spinSpeed degrees each fixed step, and doSpeedUp adds
 * speedMod scaled by speedUpCurve over the next 1.4 seconds.
 */
using UnityEngine;

public class JamBladeRotator : MonoBehaviour {
	public float spinSpeed;

	public float speedMod;

	public AnimationCurve speedUpCurve;

	private float startSpeed;

	private bool speedUp;

	private float speedUpStart;

	// Use this for initialization
	void Start () {
		startSpeed = spinSpeed;
	}

	void FixedUpdate () {
		if(speedUp)
		{
			float diff = Time.time - speedUpStart;
			if(diff < 1.4f && diff > 0)
			{
				float progress = diff/1.4f;
				spinSpeed = startSpeed + speedMod * speedUpCurve.Evaluate(progress);
			}
			else
			{
				// After the window ends, the last computed speed is kept and is not reset to
				// startSpeed.
				speedUp = false;
			}
		}

		transform.Rotate(new Vector3(0,0,1), spinSpeed);
	}

	public void doSpeedUp()
	{
		speedUp = true;
		speedUpStart = Time.time;
	}
}
