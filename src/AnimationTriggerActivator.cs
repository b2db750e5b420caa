/*
 * Fires the Animator's TurnOn trigger repeatedly. Each wait is waitTime plus a random amount
 * within ±timeVariation, drawn again after every firing.
 */
using UnityEngine;

public class AnimationTriggerActivator : MonoBehaviour {

	public Animator toSwitch;
	public float waitTime;
	public float timeVariation;
	float wait;
	float startTime;
	void Start()
	{
		startTime = Time.time;
		wait = waitTime + Random.Range (-timeVariation, timeVariation);
	}
	void Update()
	{
		if (Time.time - startTime > wait) {
			runSwitch ();
			startTime = Time.time;
			wait = waitTime + Random.Range (-timeVariation, timeVariation);
		}
	}

	void runSwitch()
	{
		toSwitch.SetTrigger ("TurnOn");
	}
}
