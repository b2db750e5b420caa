using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game from a fresh engine, with its own PlayerPrefs and data files in a
/// folder of its own, through the host's scene builders and the host's input.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string Dir;
	protected readonly StringWriter Screen = new StringWriter();
	protected readonly Commands Player;
	readonly string cwd = Directory.GetCurrentDirectory();

	// The game keeps its singletons and caches in static fields, which a new process would start
	// with; each test puts them back to those first values.
	// The outside services' stand-ins keep theirs the same way.
	static readonly string[] services = { "Facebook.Unity", "PlayFab", "UnityEngine.Purchasing", "Notifications" };

	static readonly List<KeyValuePair<FieldInfo, object>> firstStatics = typeof(GameData).Assembly.GetTypes()
		.Concat(typeof(GoogleAnalyticsV3).Assembly.GetTypes().Where(t => t == typeof(GoogleAnalyticsV3) || services.Any(n => t.Namespace != null && t.Namespace.StartsWith(n))))
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

	static void RestoreStatics()
	{
		foreach (KeyValuePair<FieldInfo, object> kv in firstStatics)
		{
			object v = kv.Value;
			if (v is IEnumerable && !(v is string) && !(v is Array)) v = Activator.CreateInstance(v.GetType());
			kv.Key.SetValue(null, v);
		}
	}

	protected GameTest()
	{
		Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Dir);
		Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(Dir, "prefs.json"));
		Environment.SetEnvironmentVariable("GAME_EDITOR_DIR", Path.Combine(Dir, "editor"));
		Environment.SetEnvironmentVariable("GAME_PLAYFAB_FILE", Path.Combine(Dir, "playfab.json"));
		Environment.SetEnvironmentVariable("GAME_FACEBOOK_FILE", null);
		Engine.Reset();
		RestoreStatics();
		GoogleAnalyticsV3.Events.Clear();
		UnityEngine.Random.InitState(1);
		Notifications.LocalNotifications.scheduled.Clear();
		Scenes.TestLevel = 0;
		UnityEngine.Purchasing.StandInStore.Log.Clear();
		PlayerPrefs.Reload();
		Scenes.Register();
		Player = new Commands(Screen);
	}

	protected void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Engine.Step(1f / 60f);
	}

	/// <summary>What the player sees: the host's "look" listing.</summary>
	protected string Look(string filter = "")
	{
		Screen.GetStringBuilder().Clear();
		Player.Look(filter);
		return Screen.ToString();
	}

	/// <summary>The text the named active object shows, or null.</summary>
	protected static string Text(string name)
	{
		GameObject g = GameObject.Find(name);
		return g != null ? Commands.TextOf(g) : null;
	}

	/// <summary>Moves a time the game saved (DateTime ticks) into the past, as the clock passing would.</summary>
	protected static void Age(string key, TimeSpan by)
	{
		PlayerPrefs.SetString(key, (long.Parse(PlayerPrefs.GetString(key)) - by.Ticks).ToString());
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.SetCurrentDirectory(cwd);
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}
}
