/*
 * Base for coroutine card-launch animations that share burst and sparkle effect prefabs.
 */
using UnityEngine;
using System.Collections;

public abstract class CardLauncher : MonoBehaviour {
	public GameObject burstEffect;
	public GameObject starSparkles;

	public abstract IEnumerator launchCard(CardControl cc, CardManager cm);
}
