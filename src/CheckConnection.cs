using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Answers whether the device is online from the reachability the platform reports, waiting up to
/// timeout seconds (real time) for it to come up before giving up.
/// </summary>
public static class CheckConnection
{
	public static IEnumerator checkInternetConnection(float timeout, Action ok, Action fail, MonoBehaviour host)
	{
		float start = Time.realtimeSinceStartup;

		while (Application.internetReachability == NetworkReachability.NotReachable) {
			if (Time.realtimeSinceStartup - start >= timeout) {
				fail ();
				yield break;
			}
			yield return null;
		}

		ok ();
	}
}
