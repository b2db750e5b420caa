using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's side of the host: typed commands that drive the game through the engine's normal
/// input path, and a listing of what the screen shows.
/// </summary>
public class Commands
{
	const float Frame = 1f / 60f;
	readonly TextWriter output;

	public Commands(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>Runs one command line; returns false on quit.</summary>
	public bool Run(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
		string arg = parts.Length > 1 ? line.Trim().Substring(parts[0].Length).Trim() : "";
		switch (parts[0])
		{
			case "look": Look(arg); break;
			case "press": Press(arg); break;
			case "touch": Touch(Float(parts, 1), Float(parts, 2)); break;
			case "move": Move(Float(parts, 1), Float(parts, 2)); break;
			case "release": Release(); break;
			case "key": Key(arg); break;
			case "wait": Wait(Float(parts, 1)); break;
			case "menu": Menu(parts[1], string.Join(" ", parts.Skip(2))); break;
			case "scene": SceneManager.LoadScene(arg); Engine.Step(Frame); break;
			case "prefs": Prefs(); break;
			case "quit": return false;
			default: output.WriteLine("unknown command: " + parts[0]); break;
		}
		return true;
	}

	static float Float(string[] parts, int i)
	{
		return float.Parse(parts[i], CultureInfo.InvariantCulture);
	}

	public void Wait(float seconds)
	{
		Engine.Run(seconds);
	}

	public void Touch(float x, float y)
	{
		Input.SetMouse(new Vector3(x, y, 0), true);
		Engine.Step(Frame);
	}

	public void Move(float x, float y)
	{
		Input.SetMouse(new Vector3(x, y, 0), true);
		Engine.Step(Frame);
	}

	public void Release()
	{
		Input.SetMouse(Input.mousePosition, false);
		StepThroughFixed();
	}

	public void Key(string key)
	{
		Input.SetKey(key, true);
		StepThroughFixed();
		Input.SetKey(key, false);
		Engine.Step(Frame);
	}

	// At 60 frames and 50 fixed steps a second some frames have no fixed step, and some game code reads input in FixedUpdate.
	static void StepThroughFixed()
	{
		float fixedTime = Time.fixedTime;
		do Engine.Step(Frame); while (Time.fixedTime == fixedTime && Time.timeScale > 0);
	}

	/// <summary>A tap on the named object: pointer down and up at the screen point where it is hit.</summary>
	public bool Press(string name)
	{
		GameObject target = Find(name);
		if (target == null)
		{
			output.WriteLine("nothing called " + name + " takes presses");
			return false;
		}
		Vector3 point = ScreenPointOf(target);
		Touch(point.x, point.y);
		Release();
		Engine.Step(Frame);
		return true;
	}

	public static GameObject Find(string name)
	{
		List<GameObject> named = Engine.Objects.Where(g => g.activeInHierarchy && g.name == name).ToList();
		if (named.Count == 0)
		{
			// By what it shows: the nearest object that takes presses above a label with that text.
			foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy && TextOf(g) == name))
				for (Transform t = g.transform; t != null; t = t.parent)
					if (TakesPresses(t.gameObject)) return t.gameObject;
		}
		return named.FirstOrDefault(g => TakesPresses(g)) ?? named.FirstOrDefault();
	}

	static bool TakesPresses(GameObject g)
	{
		return g.GetComponents<Collider>().Any(c => c.enabled);
	}

	/// <summary>The screen point whose ray from some camera hits the object first; its projection otherwise.</summary>
	public static Vector3 ScreenPointOf(GameObject target)
	{
		Vector3 fallback = Vector3.zero;
		bool found = false;
		foreach (Camera cam in Camera.allCameras)
		{
			Collider col = target.GetComponents<Collider>().FirstOrDefault(c => c.enabled);
			Vector3 world = col != null ? col.bounds.center : target.transform.position;
			Vector3 screen = cam.WorldToScreenPoint(world);
			if (screen.x < 0 || screen.y < 0 || screen.x > Screen.width || screen.y > Screen.height) continue;
			RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(screen));
			if (hits.Length > 0 && hits.OrderBy(h => h.distance).First().transform.gameObject == target) return screen;
			if (!found) { fallback = screen; found = true; }
		}
		return fallback;
	}

	/// <summary>Every active object on screen that shows something: its name, position, text, and [press] if it takes taps.</summary>
	public void Look(string filter)
	{
		foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy && OnScreen(g.transform.position)))
		{
			string text = TextOf(g);
			bool press = TakesPresses(g);
			bool shows = text != null || press || g.GetComponent<UIWidget>() != null || g.GetComponent<Renderer>() != null;
			if (!shows) continue;
			string line = g.name + " (" + Fmt(g.transform.position.x) + ", " + Fmt(g.transform.position.y) + ")"
				+ (text != null ? " \"" + text.Replace("\n", " ") + "\"" : "") + (press ? " [press]" : "");
			if (filter.Length == 0 || line.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0) output.WriteLine(line);
		}
	}

	static bool OnScreen(Vector3 world)
	{
		return Camera.allCameras.Any(c =>
		{
			Vector3 v = c.WorldToViewportPoint(world);
			return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
		});
	}

	static string Fmt(float f)
	{
		return f.ToString("0.##", CultureInfo.InvariantCulture);
	}

	public static string TextOf(GameObject g)
	{
		UILabel label = g.GetComponent<UILabel>();
		if (label != null && label.enabled) return label.text;
		TMPro.TextMeshPro tmp = g.GetComponent<TMPro.TextMeshPro>();
		if (tmp != null && tmp.enabled) return tmp.text;
		return null;
	}

	/// <summary>Runs a [ContextMenu] item of a component on the named object.</summary>
	public void Menu(string objectName, string item)
	{
		GameObject g = Find(objectName);
		foreach (MonoBehaviour mb in g != null ? g.GetComponents<MonoBehaviour>() : new MonoBehaviour[0])
		{
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ContextMenu cm = m.GetCustomAttribute<ContextMenu>();
				if (cm != null && cm.menuItem == item)
				{
					m.Invoke(mb, null);
					Engine.Step(Frame);
					return;
				}
			}
		}
		output.WriteLine("no menu item " + item + " on " + objectName);
	}

	public void Prefs()
	{
		foreach (KeyValuePair<string, string> kv in PlayerPrefs.All().OrderBy(k => k.Key)) output.WriteLine(kv.Key + " = " + kv.Value);
	}
}
