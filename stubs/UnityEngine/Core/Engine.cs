// Stand-in for the Unity engine (UnityEngine): the frame loop the host drives, the object lifecycle, messages and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<Component> startQueue = new List<Component>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static double fixedAccumulator;
		internal static int fixedStepCount;
		internal static bool inFrame, inFixed;
		static int buildDepth;

		// Run after the FixedUpdates of each fixed step (the physics stand-in hooks in here).
		public static event Action PhysicsStep;

		// Exceptions thrown by game code inside messages and coroutines; logged and kept, as Unity goes on.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// While true, new GameObjects are assets (prefabs): no messages, not in the scene.
		public static bool CreatingAssets { get; set; }

		public static IEnumerable<GameObject> Objects
		{
			get { return objects.Where(g => g.live).ToList(); }
		}

		public static IEnumerable<T> Components<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed && c.gameObjectField.live) list.Add(t);
			return list;
		}

		public static void Run(float seconds)
		{
			int steps = (int)Math.Ceiling(seconds * 60f - 1e-4);
			for (int i = 0; i < steps; i++) Step(1f / 60f);
		}

		public static void Step(float dt)
		{
			inFrame = true;
			try
			{
				Time.Advance(Math.Max(0f, dt));
				Input.BeginFrame();
				RunStarts();
				fixedAccumulator += Time.deltaTime;
				// All due fixed steps run in this frame however large dt is; Unity caps the time
				// one frame may add with Time.maximumDeltaTime, which this stub lacks.
				while (Time.fixedDeltaTime > 0 && fixedAccumulator + 1e-6 >= Time.fixedDeltaTime)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.fixedTimeD += Time.fixedDeltaTime;
					fixedStepCount++;
					inFixed = true;
					Phase("FixedUpdate");
					try { PhysicsStep?.Invoke(); } catch (Exception e) { Report(e); }
					RunCoroutines(CoroutinePhase.Fixed);
					inFixed = false;
				}
				RunStarts();
				Phase("Update");
				RunCoroutines(CoroutinePhase.Frame);
				RunInvokes();
				Phase("LateUpdate");
				// End-of-frame coroutines run here before the frame's pending Destroy calls take
				// effect; in Unity, destruction happens before rendering and WaitForEndOfFrame
				// resumes after it, so such routines would see those objects already gone.
				RunCoroutines(CoroutinePhase.EndOfFrame);
				RunDestroys();
				SceneManager.LoadPending();
				Prune();
			}
			finally
			{
				inFrame = false;
				inFixed = false;
				Input.EndFrame();
			}
		}

		public static void Send(GameObject go, string message, object arg)
		{
			Deliver(go, message, arg, true);
		}

		public static void Reset()
		{
			foreach (GameObject g in objects.ToList())
				if (g.live && g.transform.parentField == null) DestroyNow(g);
			objects.Clear();
			components.Clear();
			startQueue.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			invokes.Clear();
			Exceptions.Clear();
			fixedAccumulator = 0;
			fixedStepCount = 0;
			CreatingAssets = false;
			buildDepth = 0;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			SceneManager.ClearPending();
			Time.Clear();
			Input.Clear();
		}

		// Runs build (a scene's construction) with Awake/OnEnable held back, then wakes every active object,
		// so that, as when Unity loads a scene, Awake sees all the fields the builder set.
		public static void Build(Action build)
		{
			buildDepth++;
			try { build(); }
			finally { buildDepth--; }
			if (buildDepth > 0) return;
			foreach (Component c in components.ToList()) FieldCopier.FillEmpty(c);
			foreach (GameObject g in objects.ToList())
				if (g.live && g.transform.parentField == null && g.activeInHierarchy) Activate(g);
		}

		// Takes an object and everything under it out of the scene and makes it an asset.
		public static void MakeAsset(GameObject go)
		{
			foreach (GameObject g in go.Subtree(true).ToList())
			{
				if (g.isAsset) continue;
				foreach (Component c in g.components) StopAll(c);
				g.isAsset = true;
				objects.Remove(g);
				components.RemoveAll(c => ReferenceEquals(c.gameObjectField, g));
			}
		}

		internal static void Register(GameObject go)
		{
			Transform p = go.transform.parentField;
			if (CreatingAssets || (p != null && p.gameObject.isAsset)) { go.isAsset = true; return; }
			objects.Add(go);
			components.AddRange(go.components);
		}

		internal static void RegisterComponent(Component c) { components.Add(c); }

		// The object became active in the hierarchy: Awake (first time) and OnEnable, parents first.
		internal static void Activate(GameObject root)
		{
			if (buildDepth > 0) return;
			foreach (GameObject g in root.Subtree(false).ToList())
				foreach (Component c in g.components.ToList())
				{
					if (!g.live || !g.activeInHierarchy) break;
					Wake(c);
				}
		}

		internal static void Wake(Component c)
		{
			if (c.destroyed || !c.gameObjectField.live || buildDepth > 0) return;
			if (!c.awoken)
			{
				c.awoken = true;
				CallMessage(c, "Awake");
			}
			if (c.destroyed || !c.gameObjectField.activeInHierarchy) return;
			if (!(c is Behaviour b) || b.enabled) Enable(c);
		}

		internal static void Enable(Component c)
		{
			if (c.enabledCalled) return;
			c.enabledCalled = true;
			if (!c.started && !c.startQueued)
			{
				c.startQueued = true;
				startQueue.Add(c);
			}
			CallMessage(c, "OnEnable");
		}

		internal static void Disable(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			CallMessage(c, "OnDisable");
		}

		// The object became inactive: OnDisable, and its coroutines stop (not its Invokes), as in Unity.
		internal static void Deactivate(GameObject root)
		{
			foreach (GameObject g in root.Subtree(true).ToList())
				foreach (Component c in g.components.ToList())
				{
					Disable(c);
					StopAll(c);
				}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.timeD + Math.Max(0f, t)));
		}

		internal static void DestroyNow(Object o, bool allowAssets = true)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			GameObject owner = o as GameObject ?? (o as Component)?.gameObjectField;
			if (!allowAssets && owner != null && owner.isAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			if (o is GameObject go)
			{
				List<GameObject> all = go.Subtree(true).ToList();
				if (go.live && go.activeInHierarchy) Deactivate(go);
				foreach (GameObject g in all)
					foreach (Component c in g.components.ToList())
						if (c.awoken && !c.destroyed && g.live) { c.awoken = false; CallMessage(c, "OnDestroy"); }
				Transform t = go.transform;
				t.parentField?.children.Remove(t);
				t.parentField = null;
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components)
					{
						c.destroyed = true;
						StopAll(c);
						CancelInvokes(c, null);
					}
				}
			}
			else if (o is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component c)
			{
				if (c.gameObjectField.live)
				{
					Disable(c);
					if (c.awoken) { c.awoken = false; CallMessage(c, "OnDestroy"); }
				}
				c.gameObjectField.components.Remove(c);
				c.destroyed = true;
				StopAll(c);
				CancelInvokes(c, null);
			}
			else o.destroyed = true;
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				var due = destroyQueue.Where(p => p.Value <= Time.timeD + 1e-6).ToList();
				if (due.Count == 0) return;
				destroyQueue.RemoveAll(p => p.Value <= Time.timeD + 1e-6);
				foreach (var p in due) DestroyNow(p.Key, false);
			}
		}

		// Destroys every scene object not kept with DontDestroyOnLoad (SceneManager.LoadScene).
		internal static void ClearScene()
		{
			foreach (GameObject g in objects.ToList())
				if (g.live && g.transform.parentField == null && !g.keepOnLoad) DestroyNow(g);
			Prune();
		}

		static void Prune()
		{
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		static void RunStarts()
		{
			for (int round = 0; round < 100 && startQueue.Count > 0; round++)
			{
				Component[] batch = startQueue.ToArray();
				startQueue.Clear();
				foreach (Component c in batch)
				{
					c.startQueued = false;
					if (c.started || !c.Runs) continue;
					c.started = true;
					CallMessage(c, "Start");
				}
			}
		}

		static void Phase(string message)
		{
			foreach (Component c in components.ToArray())
			{
				if (!c.started || !c.Runs) continue;
				MethodInfo m = Messages.Find(c.GetType(), message);
				// A phase message that returns IEnumerator is started as a new coroutine on each
				// call here, since Call runs coroutines by default; Unity refuses Update,
				// FixedUpdate and LateUpdate as coroutines and logs an error instead.
				if (m != null) Call(c, m, Messages.NoArgs);
			}
		}

		internal static void CallMessage(Component c, string message)
		{
			MethodInfo m = Messages.Find(c.GetType(), message);
			if (m != null) Call(c, m, Messages.NoArgs);
		}

		internal static bool Deliver(GameObject go, string message, object arg, bool onlyEnabled)
		{
			if (go == null) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || (onlyEnabled && c is Behaviour b && !b.enabled)) continue;
				MethodInfo m = Messages.Pick(c.GetType(), message, arg, out object[] args);
				if (m == null) continue;
				any = true;
				Call(c, m, args);
			}
			return any;
		}

		// Unity runs a message that returns IEnumerator as a coroutine, and logs what a message throws.
		internal static object Call(Component c, MethodInfo m, object[] args, bool runCoroutine = true)
		{
			try
			{
				object result = m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (runCoroutine && result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
				return result;
			}
			catch (Exception e)
			{
				Report(e);
				return null;
			}
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}
	}

	// Methods found by name on the runtime type and its bases, whatever their visibility, cached per type.
	internal static class Messages
	{
		internal static readonly object[] NoArgs = new object[0];
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] All(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			var seen = new HashSet<string>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length > 1) continue;
					if (seen.Add(ps.Length == 0 ? "" : ps[0].ParameterType.FullName)) list.Add(m);
				}
			found = list.ToArray();
			cache[(type, name)] = found;
			return found;
		}

		internal static MethodInfo Find(Type type, string name)
		{
			foreach (MethodInfo m in All(type, name))
				if (m.GetParameters().Length == 0) return m;
			return null;
		}

		// A method without parameters where there is one (the level editor's HoverSelector has both forms of
		// OnDragOver and selects in the one without); else one that takes the argument; else one given null.
		internal static MethodInfo Pick(Type type, string name, object arg, out object[] args)
		{
			MethodInfo[] all = All(type, name);
			foreach (MethodInfo m in all)
				if (m.GetParameters().Length == 0) { args = NoArgs; return m; }
			if (arg != null)
				foreach (MethodInfo m in all)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) { args = new[] { arg }; return m; }
				}
			foreach (MethodInfo m in all)
			{
				Type p = m.GetParameters()[0].ParameterType;
				if (arg == null) { args = new[] { p.IsValueType ? Activator.CreateInstance(p) : null }; return m; }
			}
			args = null;
			return null;
		}
	}

	public static class Time
	{
		internal static double timeD, unscaledTimeD, fixedTimeD, realtimeD, levelStartD;
		static float delta, unscaledDelta, smoothDelta;

		public static float time { get { return (float)(Engine.inFixed ? fixedTimeD : timeD); } }
		public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : delta; } }
		public static float unscaledTime { get { return (float)unscaledTimeD; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float fixedTime { get { return (float)fixedTimeD; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup { get { return (float)realtimeD; } }
		public static float smoothDeltaTime { get { return smoothDelta; } }
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get { return (float)(timeD - levelStartD); } }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDelta = dt;
			delta = dt * timeScale;
			smoothDelta = frameCount == 1 ? delta : smoothDelta + (delta - smoothDelta) * 0.2f;
			timeD += delta;
			unscaledTimeD += dt;
			// Advances only by each step's simulated dt, never by wall-clock time as in Unity;
			// like Unity's, it ignores timeScale.
			realtimeD += dt;
		}

		internal static void Clear()
		{
			timeD = unscaledTimeD = fixedTimeD = realtimeD = levelStartD = 0;
			delta = unscaledDelta = smoothDelta = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
