// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
		public string name { get; }
		public int buildIndex { get; }
		public bool IsValid() { return name != null; }
	}

	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int pending = -1;
		static Scene active = new Scene(null, -1);

		// For the host: a scene's name (its index is the order of registration) and the code that builds it;
		// Awake and OnEnable run once the builder has returned.
		public static void Register(string name, Action build)
		{
			int i = IndexOf(name);
			if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
			else scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		static int IndexOf(string name) { return scenes.FindIndex(s => s.Key == name); }

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName)
		{
			int i = IndexOf(sceneName);
			if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			else LoadScene(i);
		}

		// Within a frame the load happens at its end, as in Unity; outside one (the host), at once.
		public static void LoadScene(int sceneBuildIndex)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded.");
				return;
			}
			if (Engine.inFrame) pending = sceneBuildIndex;
			else Load(sceneBuildIndex);
		}

		internal static void LoadPending()
		{
			int i = pending;
			pending = -1;
			if (i >= 0) Load(i);
		}

		internal static void ClearPending()
		{
			pending = -1;
			active = new Scene(null, -1);
		}

		static void Load(int i)
		{
			Engine.ClearScene();
			Time.levelStartD = Time.timeD;
			active = new Scene(scenes[i].Key, i);
			Engine.Build(scenes[i].Value);
		}
	}
}
