/*
 * Builds scene pieces in code: Obj creates a positioned GameObject, and the other helpers add
 * components to it, so labels, texts, buttons and typed components all share one parenting and
 * placement rule. Textures are placeholders cached by name. Prefab runs a build callback with the
 * Engine.CreatingAssets flag set, and can register the result for Resources lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Small builders for the scenes and prefabs: objects, labels, buttons and placeholder art.</summary>
public static class Make
{
	/// <summary>
	/// Cache shared by Tex: each name is built once, and later calls return the same instance.
	/// </summary>
	static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = new GameObject(name);
		// Passing false keeps the local transform, so the next line sets a position relative to
		// the parent; with no parent it is a world position.
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	public static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
	{
		UILabel l = Add<UILabel>(name, parent, x, y);
		l.text = text;
		return l;
	}

	public static TMPro.TextMeshPro Text(string name, Transform parent, string text = "", float x = 0, float y = 0)
	{
		TMPro.TextMeshPro t = Add<TMPro.TextMeshPro>(name, parent, x, y);
		t.text = text;
		return t;
	}

	/// <summary>An object that takes presses: a box collider of the given size.</summary>
	public static GameObject Button(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 60)
	{
		GameObject g = Obj(name, parent, x, y);
		g.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		return g;
	}

	/// <summary>A UIButton whose click runs the callback.</summary>
	public static UIButton Button(string name, Transform parent, EventDelegate.Callback click, float x = 0, float y = 0)
	{
		UIButton b = Button(name, parent, x, y).AddComponent<UIButton>();
		EventDelegate.Add(b.onClick, click);
		return b;
	}

	public static Texture2D Tex(string name)
	{
		if (!textures.TryGetValue(name, out Texture2D t))
		{
			t = new Texture2D(4, 4);
			t.name = name;
			textures[name] = t;
		}
		return t;
	}

	public static Texture[] Texs(string prefix, int count)
	{
		Texture[] list = new Texture[count];
		// Names are the prefix plus the index, so Texs("cell", 23) asks for cell0 through cell22.
		for (int i = 0; i < count; i++) list[i] = Tex(prefix + i);
		return list;
	}

	/// <summary>Builds a prefab: an asset that Instantiate copies and Resources.Load may find.</summary>
	public static GameObject Prefab(string name, Action<GameObject> build, string resourcePath = null)
	{
		bool was = Engine.CreatingAssets;
		// Restoring the earlier value rather than false means a nested Prefab call inside build
		// leaves the outer build still flagged; finally restores the value even when build throws.
		Engine.CreatingAssets = true;
		GameObject g;
		try
		{
			g = new GameObject(name);
			build(g);
		}
		finally { Engine.CreatingAssets = was; }
		// Registration happens after the flag is restored, and only when a path is given.
		if (resourcePath != null) Resources.Register(resourcePath, g);
		return g;
	}
}
