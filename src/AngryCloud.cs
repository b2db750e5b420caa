/*
 * Flashes the lightning object at random intervals between flashWaitMin and flashWaitMax, and
 * hides it again once flashTime has passed since the flash. Awake picks the first interval.
 */
using UnityEngine;

public class AngryCloud : MonoBehaviour {

	public GameObject lightning;
	public float flashWaitMin;
	public float flashWaitMax;
	public float flashTime;
	float flashWait;
	float lastFlash;
	// Update is called once per frame
	void Update () {
		if (Time.time - lastFlash > flashWait) {
			lightning.SetActive (true);
			lastFlash = Time.time;
			flashWait = Random.Range (flashWaitMin, flashWaitMax);
		}

		if (Time.time - lastFlash > flashTime && lightning.activeInHierarchy) {
			lightning.SetActive (false);
		}
	}

	void Awake()
	{
		flashWait = Random.Range (flashWaitMin, flashWaitMax);
	}
}
