using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: registers the scenes and prefabs as the Unity player would load them, opens the first
/// scene and runs the typed commands (from standard input, or from a file given as the argument).
/// Options: --scene NAME opens another scene first; --test LEVEL starts Main in GameController's test
/// mode on that level (testLevelSet, testLevel), with the runtime level builder.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string file = null, scene = "Main";
		int testLevel = 0;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else if (args[i] == "--test" && i + 1 < args.Length) testLevel = int.Parse(args[++i]);
			else file = Path.GetFullPath(args[i]);
		}
		Open(scene, testLevel);
		Commands commands = new Commands(Console.Out);
		TextReader input = file != null ? new StreamReader(file) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (file != null) Console.WriteLine("> " + line);
			if (!commands.Run(line)) break;
		}
		return 0;
	}

	/// <summary>Registers the scenes and opens the first; a testLevel above 0 puts Main in test mode on that level.</summary>
	public static void Open(string scene, int testLevel = 0)
	{
		Scenes.TestLevel = testLevel;
		Scenes.Register();
		SceneManager.LoadScene(scene);
		Engine.Step(1f / 60f);
	}
}
