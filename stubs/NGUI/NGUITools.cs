// Stand-in for NGUI's NGUITools helpers (AddChild, Destroy, SetActive, RandomRange, GetRoot, FindInParents).
using UnityEngine;

public static class NGUITools
{
	// Inclusive of max, unlike Random.Range for ints.
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}

	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	// A copy of prefab under parent, at the parent's origin with no rotation, unit scale and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		if (prefab == null) return AddChild(parent);
		GameObject go = parent != null
			? Object.Instantiate(prefab, parent.transform, false)
			: Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null || go == null) return;
		Transform t = go.transform;
		if (t.parent != parent.transform) t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	// Unparents a game object at once (so its parent's child count drops now), then destroys it.
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go == null && obj is Transform tr) go = tr.gameObject;
		if (go != null)
		{
			go.transform.SetParent(null, true);
			Object.Destroy(go);
		}
		else Object.Destroy(obj);
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	// The topmost object above go (go itself when it has no parent).
	public static GameObject GetRoot(GameObject go)
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	// The first T on go or its ancestors, active or not.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}
