// Stand-in for the Unity engine (UnityEngine): Screen, Application, Ping, PlayerPrefs, Resources, Debug and JsonUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	/// <summary>
	/// Imitates device, app, storage, logging and JSON services with fixed values, one prefs file,
	/// a table of registered assets and System.Text.Json limited to fields.
	/// </summary>
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 720 by 1280 here, whereas Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		/// <summary>
		/// Fixed answers here (never the editor, always playing, always Android), whereas Unity
		/// reports the actual runtime.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;

		// Settable so that a test can take the device offline.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static string persistentDataPath
		{
			get
			{
				// A persistent-data folder in the current directory, created on each read, unlike
				// Unity's platform-specific folder for the app.
				string path = Path.Combine(Directory.GetCurrentDirectory(), "persistent-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only logs the address, whereas Unity opens it with the system's handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	// Answers at once while the device is online; never while it is offline.
	public sealed class Ping
	{
		readonly bool online = Application.internetReachability != NetworkReachability.NotReachable;

		public Ping(string address) { ip = address; }
		public string ip { get; }
		public bool isDone { get { return online; } }
		/// <summary>
		/// A fixed 1 ms while online, whereas Unity's Ping gives the measured round trip.
		/// </summary>
		public int time { get { return online ? 1 : -1; } }
		public void DestroyPing() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Finished at once here, whereas Unity's operation reports progress until its work
		/// completes.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	// All prefs in one JSON file: $GAME_PREFS_FILE, or game-prefs.json in the current directory; written on every change.
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			WriteIndented = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		};
		static Store store;
		static string path;

		static Store Data
		{
			get
			{
				if (store != null) return store;
				string env = Environment.GetEnvironmentVariable("GAME_PREFS_FILE");
				path = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "game-prefs.json") : env;
				store = new Store();
				if (File.Exists(path))
				{
					try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), options) ?? new Store(); }
					catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message); }
				}
				return store;
			}
		}

		// Re-reads the file (whose path may have changed) at the next access.
		public static void Reload() { store = null; }

		// For the host's "prefs" command: every key with its value as text.
		public static IEnumerable<KeyValuePair<string, string>> All()
		{
			Store s = Data;
			return s.ints.Select(k => new KeyValuePair<string, string>(k.Key, k.Value.ToString()))
				.Concat(s.floats.Select(k => new KeyValuePair<string, string>(k.Key, k.Value.ToString(CultureInfo.InvariantCulture))))
				.Concat(s.strings);
		}

		public static void Save()
		{
			Store s = Data;
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, JsonSerializer.Serialize(s, options));
			File.Move(tmp, path, true);
		}

		static void Forget(string key)
		{
			Store s = Data;
			s.ints.Remove(key);
			s.floats.Remove(key);
			s.strings.Remove(key);
		}

		public static bool HasKey(string key)
		{
			Store s = Data;
			return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { Forget(key); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Forget(key); Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Forget(key); Data.strings[key] = value ?? ""; Save(); }

		public static void DeleteKey(string key) { Forget(key); Save(); }

		public static void DeleteAll()
		{
			Store s = Data;
			s.ints.Clear();
			s.floats.Clear();
			s.strings.Clear();
			Save();
		}
	}

	// The assets that Resources.Load finds, registered by the host.
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go && !go.isAsset) Engine.MakeAsset(go);
			assets[path] = asset;
		}

		public static Object Load(string path)
		{
			return assets.TryGetValue(path, out Object o) && o != null ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			if (o == null || type.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		/// <summary>
		/// Frees nothing here and returns an operation that is already done; Unity unloads assets
		/// nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Debug
	{
		// Every line written, for tests to capture.
		public static event Action<string> LogWritten;

		// Whether lines also go to standard output.
		public static bool ToConsole { get; set; } = true;

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		static void Write(string line)
		{
			if (ToConsole) Console.WriteLine(line);
			LogWritten?.Invoke(line);
		}

		public static void Log(object message) { Write(Text(message)); }
		/// <summary>
		/// The context is ignored; in Unity it ties the message to that object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		/// <summary>
		/// Severity is only a text prefix here, whereas Unity logs the message unchanged at warning
		/// or error level.
		/// </summary>
		public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		// One line: the exception and where it was thrown (Engine.Exceptions keeps the whole of it).
		public static void LogException(Exception exception)
		{
			string where = exception.StackTrace?.Split('\n')[0].Trim();
			Write("Exception: " + exception.GetType().Name + ": " + exception.Message + (string.IsNullOrEmpty(where) ? "" : " (" + where + ")"));
		}

		public static void LogException(Exception exception, Object context) { LogException(exception); }
	}

	// Unity's JsonUtility writes the fields Unity serializes (public or [SerializeField]), not properties.
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { OnlyFields } },
		};
		static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(options) { WriteIndented = true };

		/// <summary>
		/// Nested objects are written whatever their class, whereas Unity skips a field whose
		/// custom class lacks [Serializable].
		/// </summary>
		static void OnlyFields(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object) return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
			{
				JsonPropertyInfo p = info.Properties[i];
				if (!(p.AttributeProvider is FieldInfo f) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
					info.Properties.RemoveAt(i);
			}
			for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.NonPublic))
				{
					if (!f.IsDefined(typeof(SerializeField))) continue;
					JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
					p.Get = f.GetValue;
					p.Set = f.SetValue;
					info.Properties.Add(p);
				}
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : options);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, options);
		}

		// Only the fields named in the text change.
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			object fresh = FromJson(json, objectToOverwrite.GetType());
			using (JsonDocument doc = JsonDocument.Parse(json))
				foreach (JsonProperty prop in doc.RootElement.EnumerateObject())
					for (Type t = objectToOverwrite.GetType(); t != null; t = t.BaseType)
					{
						FieldInfo f = t.GetField(prop.Name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
						if (f == null) continue;
						f.SetValue(objectToOverwrite, f.GetValue(fresh));
						break;
					}
		}
	}
}
