using System;
using System.IO;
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

	protected GameTest()
	{
		Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Dir);
		Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(Dir, "prefs.json"));
		Environment.SetEnvironmentVariable("GAME_EDITOR_DIR", Path.Combine(Dir, "editor"));
		Environment.SetEnvironmentVariable("GAME_PLAYFAB_FILE", Path.Combine(Dir, "playfab.json"));
		Environment.SetEnvironmentVariable("GAME_FACEBOOK_FILE", null);
		Engine.Reset();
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

	public void Dispose()
	{
		Engine.Reset();
		Directory.SetCurrentDirectory(cwd);
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}
}
