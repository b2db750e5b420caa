/*
 * Static helpers for Unity scenes: tag lookups that return a component and log errors on failure,
 * coroutine-based timing run on a caller's MonoBehaviour, an NGUI child add that keeps the
 * prefab's local transform, an in-place list shuffle and a quick instantiate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Utils : MonoBehaviour {
	/// <summary>
	/// Receives the progress value from For, which Mathf.Lerp keeps within 0 to 1.
	/// </summary>
	public delegate void SteppedFunction(float step);

	public static readonly Color BUTTON_HOVER_COLOR = new Color(0.75f, 0.75f, 0.75f, 1f);
	public static readonly Color BUTTON_PRESSED_COLOR = new Color(0.55f, 0.55f, 0.55f, 1f);

	//------------------------------------------------------------------
	// UNITY UTIL FUNCTIONS
	//------------------------------------------------------------------
	#region
	public static T FindWithTag<T>(string tag, bool error = true) where T : Component {
		// For component types default(T) is null, so both failure paths return null after the
		// optional log.
		T obj = default(T);
		GameObject gObject = GameObject.FindWithTag (tag);
		if (gObject == null){
			if (error)
				Debug.LogError("There must be a game object with " + tag + " tag attached to this scene");
			return obj;
		}
		obj = gObject.GetComponent<T> ();
		if (obj == null){
			if (error)
				Debug.LogError ("There must be some type of componenet attached to the game object wth the " + tag);
			return obj;
		}
		return obj;
	}

	public static List<T> FindGameObjectsWithTag<T>(string tag, bool error = true) where T : Component {
		List<T> returnedList = new List<T>();

		GameObject[] gameObjects = GameObject.FindGameObjectsWithTag (tag);
		if (gameObjects == null) {
			if (error)
				Debug.LogError ("There we no game objects found with that tag");
			return returnedList;
		}
		// The loop stops at the first object lacking T, so the caller gets only the components
		// found before it, not an error value.
		foreach (GameObject gameObject in gameObjects) {
			T obj = gameObject.GetComponent<T> ();
			if (obj == null) {
				if (error)
					Debug.LogError ("The game object: " + gameObject.name + " did not have the correct component on it");
				return returnedList;
			}
			returnedList.Add(obj);
		}
		return returnedList;

	}

	public static T GetComponentInChildren<T>(Component on, bool includeInactive) where T : Component{
		T[] items = on.GetComponentsInChildren<T>(includeInactive);
		// The first match is returned, or null when nothing matches; the GameObject overload below
		// behaves the same.
		if (items == null || items.Length == 0) {
			return null;
		}
		return items [0];
	}

	public static T GetComponentInChildren<T>(GameObject on, bool includeInactive) where T : Component{
		T[] items = on.GetComponentsInChildren<T>(includeInactive);
		if (items == null || items.Length == 0) {
			return null;
		}
		return items [0];
	}
	#endregion

	//------------------------------------------------------------------
	// TIME HANDLING
	//------------------------------------------------------------------
	#region
	public static Coroutine DelayedCall(MonoBehaviour on, System.Action f, float time){
		// The coroutine belongs to on, so the returned Coroutine must be stopped through that same
		// behaviour to cancel f before it runs.
		return on.StartCoroutine (After (f, time));
	}

	private static IEnumerator After(System.Action f, float time){
		yield return new WaitForSeconds (time);
		f ();
	}

	public static Coroutine For(MonoBehaviour on, float until, SteppedFunction f) {
		return on.StartCoroutine (DoEvery(until, f));
	}

	private static IEnumerator DoEvery(float until, SteppedFunction f){
		// steps is progress per second: until = 2 gives 0.5, so i passes 1 after about two seconds
		// of frames.
		float steps = 1 / until;
		float i = 0;
		while (i <= 1) {
			i += steps * Time.deltaTime;
			// Lerp clamps i, so the first call gets one frame's progress rather than 0, and the
			// final overshooting step is passed as exactly 1.
			f (Mathf.Lerp(0,1,i));
			yield return null;
		}
	}
	#endregion

	//------------------------------------------------------------------
	// UI UTILS
	//------------------------------------------------------------------
	#region
	public static GameObject AddUIChildToParent (GameObject parent, GameObject pref){
		GameObject go = NGUITools.AddChild (parent, pref);
		// The local position, scale and rotation are copied from the prefab so the new child keeps
		// the prefab's local layout under the parent.
		go.transform.localPosition = pref.transform.localPosition;
		go.transform.localScale = pref.transform.localScale;
		go.transform.localRotation = pref.transform.localRotation;
		return go;
	}
	#endregion

	//------------------------------------------------------------------
	// MISC QUICK HANDLERS
	//------------------------------------------------------------------
	#region Misc
	//shuffle function for a list in place
	public static void shuffle<T>(List<T> list){
		int n = list.Count;
		// Fisher-Yates: the integer Random.Range excludes its max, so k runs from 0 to n inclusive
		// and an element may swap with itself; for example, with 3 items n goes 2 then 1.
		while (n > 1) { 
			n--; 
			int k = UnityEngine.Random.Range(0, n + 1); 
			T value = list[k]; 
			list[k] = list[n]; 
			list[n] = value; 
		}
	}

	//calls instantiate on the object with the current position and quaternion
	public static GameObject quickInst(GameObject toInst, Vector3 pos){
		// The prefab's own rotation is used, so only the position changes.
		return Instantiate (toInst, pos, toInst.transform.rotation);
	}
	#endregion
}
