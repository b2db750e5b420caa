using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Gives every inspector field that a scene or prefab builder left empty its plainest working value:
/// a child object with the component the field asks for, a blank texture or sprite, a named silent
/// clip, a straight curve. Fields that the game instantiates (listed in Prefabs) get assets instead
/// of children. Builders set by hand what the game's rules depend on; this fills the rest.
/// </summary>
public static class AutoFill
{
	/// <summary>Names of fields that hold prefabs (the game copies them) rather than scene objects.</summary>
	public static readonly HashSet<string> Prefabs = new HashSet<string>();
	public static int ArrayLength = 4;

	public static T Fill<T>(T component, int depth = 2) where T : Component
	{
		Fill((Component)component, depth);
		return component;
	}

	public static void Fill(Component component, int depth = 2)
	{
		if (component == null || depth < 0) return;
		for (Type t = component.GetType(); t != null && t.Assembly == typeof(LevelGenerator).Assembly; t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
				object value = f.GetValue(component);
				if (f.FieldType.IsArray)
				{
					if (f.FieldType.GetArrayRank() != 1) continue;
					if (value != null && ((Array)value).Length > 0) continue;
					Type e = f.FieldType.GetElementType();
					if (!Fillable(e)) continue;
					Array a = Array.CreateInstance(e, ArrayLength);
					for (int i = 0; i < ArrayLength; i++) a.SetValue(Make(e, f.Name + i, component, depth), i);
					f.SetValue(component, a);
				}
				else if (IsNull(value) && Fillable(f.FieldType))
				{
					f.SetValue(component, Make(f.FieldType, f.Name, component, depth));
				}
			}
		}
	}

	static bool IsNull(object value)
	{
		return value == null || (value is UnityEngine.Object o && o == null);
	}

	static bool Fillable(Type t)
	{
		return t == typeof(GameObject) || t == typeof(Transform) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
			|| t == typeof(Texture) || t == typeof(Texture2D) || t == typeof(Sprite) || t == typeof(AudioClip)
			|| t == typeof(Material) || t == typeof(AnimationCurve);
	}

	static object Make(Type t, string name, Component owner, int depth)
	{
		if (t == typeof(Texture) || t == typeof(Texture2D)) return global::Make.Tex(name);
		if (t == typeof(Sprite)) return Sprite.Create(global::Make.Tex(name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		if (t == typeof(AudioClip)) return AudioClip.Create(name, 1f);
		if (t == typeof(Material)) return new Material((Shader)null) { name = name };
		if (t == typeof(AnimationCurve)) return AnimationCurve.Linear(0, 0, 1, 1);
		GameObject g;
		if (Prefabs.Contains(name))
			g = global::Make.Prefab(name, p => { });
		else
			g = global::Make.Obj(name, owner.transform);
		if (t == typeof(GameObject)) return g;
		if (t == typeof(Transform)) return g.transform;
		Component c = g.GetComponent(t) ?? g.AddComponent(t);
		Fill(c, depth - 1);
		return c;
	}
}
