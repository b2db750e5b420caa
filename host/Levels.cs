using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The level prefabs "Levels/Level{n}ngen", each a LevelControl set from levels.json (the shared
/// "default" block, then the level's own entry, by LevelControl's field names), and the level
/// backgrounds "LevelBackgrounds/Background{k}". Prefab references (bosses, tutorials, previewers)
/// are not in the file; the Main builder sets them on these prefabs.
/// </summary>
public static class Levels
{
	public static void Register()
	{
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(DataPath())))
		{
			JsonElement defaults = doc.RootElement.GetProperty("default");
			JsonElement levels = doc.RootElement.GetProperty("levels");
			for (int n = 1; n <= GameData.MAX_LEVEL; n++)
			{
				bool own = levels.TryGetProperty(n.ToString(), out JsonElement entry);
				string name = "Level" + n + "ngen";
				Make.Prefab(name, g =>
				{
					LevelControl lc = g.AddComponent<LevelControl>();
					Serialized(lc);
					Apply(lc, defaults, name);
					if (own) Apply(lc, entry, name);
				}, "Levels/" + name);
			}
		}
		// GameController only instantiates, moves and destroys the background.
		for (int k = 0; k <= GameData.MAX_LEVEL / 20; k++)
		{
			string name = "Background" + k;
			Make.Prefab(name, g => g.AddComponent<SpriteRenderer>().sprite =
				Sprite.Create(Make.Tex(name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)), "LevelBackgrounds/" + name);
		}
	}

	/// <summary>levels.json beside this source file, else beside the program or under host/.</summary>
	static string DataPath([CallerFilePath] string source = "")
	{
		string[] places =
		{
			Path.Combine(Path.GetDirectoryName(source) ?? "", "levels.json"),
			Path.Combine(AppContext.BaseDirectory, "levels.json"),
			Path.Combine(Directory.GetCurrentDirectory(), "host", "levels.json"),
			Path.Combine(Directory.GetCurrentDirectory(), "levels.json"),
		};
		foreach (string p in places)
			if (File.Exists(p)) return p;
		throw new FileNotFoundException("levels.json not found", places[0]);
	}

	/// <summary>As Unity serializes a component: arrays and curves are never null.</summary>
	static void Serialized(LevelControl lc)
	{
		foreach (FieldInfo f in typeof(LevelControl).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(lc) != null) continue;
			if (f.FieldType.IsArray) f.SetValue(lc, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			else if (f.FieldType == typeof(AnimationCurve)) f.SetValue(lc, new AnimationCurve());
		}
	}

	static void Apply(object target, JsonElement values, string where)
	{
		foreach (JsonProperty p in values.EnumerateObject())
		{
			FieldInfo f = target.GetType().GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
			if (f == null) throw new InvalidDataException(where + ": " + target.GetType().Name + " has no field " + p.Name);
			f.SetValue(target, Value(f.FieldType, p.Value, where + "." + p.Name));
		}
	}

	static object Value(Type t, JsonElement v, string where)
	{
		if (t == typeof(bool)) return v.GetBoolean();
		if (t == typeof(int)) return v.GetInt32();
		if (t == typeof(float)) return v.GetSingle();
		if (t == typeof(string)) return v.GetString();
		if (t == typeof(Vector2)) return new Vector2(v[0].GetSingle(), v[1].GetSingle());
		if (t == typeof(AnimationCurve))
		{
			// Keys are [time, value] or [time, value, inTangent, outTangent].
			Keyframe[] keys = new Keyframe[v.GetArrayLength()];
			for (int i = 0; i < keys.Length; i++)
			{
				JsonElement k = v[i];
				keys[i] = k.GetArrayLength() >= 4
					? new Keyframe(k[0].GetSingle(), k[1].GetSingle(), k[2].GetSingle(), k[3].GetSingle())
					: new Keyframe(k[0].GetSingle(), k[1].GetSingle());
			}
			return new AnimationCurve(keys);
		}
		if (typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(t.GetElementType()))
			throw new InvalidDataException(where + ": prefab references are set by the Main builder, not the data file");
		if (t.IsArray)
		{
			Type e = t.GetElementType();
			Array a = Array.CreateInstance(e, v.GetArrayLength());
			for (int i = 0; i < a.Length; i++) a.SetValue(Value(e, v[i], where + "[" + i + "]"), i);
			return a;
		}
		if (v.ValueKind == JsonValueKind.Object && t.IsClass && t.IsDefined(typeof(SerializableAttribute), false))
		{
			object o = Activator.CreateInstance(t);
			Apply(o, v, where);
			return o;
		}
		throw new InvalidDataException(where + ": no reading for " + t.Name);
	}
}
