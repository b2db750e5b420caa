// Stand-in for the Unity engine (UnityEngine): coroutines, the yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime { get; set; }
		float until = -1f;

		public WaitForSecondsRealtime(float time) { waitTime = time; }

		public override bool keepWaiting
		{
			get
			{
				// This stub's realtimeSinceStartup only follows the simulated steps, so the wait
				// ends after enough stepped unscaled time, not wall-clock time as in Unity.
				if (until < 0) until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup + 1e-6f < until) return true;
				until = -1f;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal CoroutineWait wait;
		internal int frame, fixedStep;
		internal double due;
		internal CustomYieldInstruction custom;
		internal List<Coroutine> waiters;

		internal Coroutine() { }
	}

	internal enum CoroutineWait { NextFrame, Seconds, Custom, Fixed, EndOfFrame, Routine }

	internal enum CoroutinePhase { Fixed, Frame, EndOfFrame }

	public static partial class Engine
	{
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();

		sealed class InvokeTimer
		{
			public MonoBehaviour owner;
			public string name;
			public double due;
			public float rate;
			public bool cancelled;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: the routine is null.");
				return null;
			}
			if (owner.destroyed || !owner.gameObjectField.live || !owner.gameObjectField.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			return Begin(owner, routine, method);
		}

		static Coroutine Begin(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		// Runs the routine up to its next yield and records what it waits for; a finished wait goes on at once.
		static void Advance(Coroutine c)
		{
			for (int guard = 0; guard < 10000; guard++)
			{
				if (c.done) return;
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Report(e); more = false; }
				if (c.done) return;
				if (!more) { Finish(c, true); return; }
				c.frame = Time.frameCount;
				c.fixedStep = fixedStepCount;
				switch (c.routine.Current)
				{
					case WaitForSeconds w:
						c.wait = CoroutineWait.Seconds;
						c.due = Time.timeD + w.seconds;
						return;
					case WaitForFixedUpdate _:
						c.wait = CoroutineWait.Fixed;
						return;
					case WaitForEndOfFrame _:
						c.wait = CoroutineWait.EndOfFrame;
						return;
					case CustomYieldInstruction cy:
						if (!KeepWaiting(cy)) continue;
						c.wait = CoroutineWait.Custom;
						c.custom = cy;
						return;
					case Coroutine other:
						if (other.done) continue;
						Await(c, other);
						return;
					case IEnumerator nested:
						Coroutine child = Begin(c.owner, nested, null);
						if (child.done) continue;
						Await(c, child);
						return;
					default:
						c.wait = CoroutineWait.NextFrame;
						return;
				}
			}
			c.wait = CoroutineWait.NextFrame;
		}

		static void Await(Coroutine c, Coroutine other)
		{
			c.wait = CoroutineWait.Routine;
			(other.waiters ?? (other.waiters = new List<Coroutine>())).Add(c);
		}

		static bool KeepWaiting(CustomYieldInstruction cy)
		{
			try { return cy.keepWaiting; }
			catch (Exception e) { Report(e); return false; }
		}

		// A routine that ends resumes those waiting on it at once; one that is stopped lets them go on next frame.
		static void Finish(Coroutine c, bool ended)
		{
			c.done = true;
			List<Coroutine> waiters = c.waiters;
			c.waiters = null;
			if (waiters == null) return;
			foreach (Coroutine w in waiters)
			{
				if (w.done) continue;
				if (ended) Advance(w);
				else w.wait = CoroutineWait.NextFrame;
			}
		}

		static void RunCoroutines(CoroutinePhase phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				bool ready;
				switch (c.wait)
				{
					case CoroutineWait.NextFrame: ready = phase == CoroutinePhase.Frame && c.frame < Time.frameCount; break;
					case CoroutineWait.Seconds: ready = phase == CoroutinePhase.Frame && c.frame < Time.frameCount && Time.timeD + 1e-6 >= c.due; break;
					case CoroutineWait.Custom: ready = phase == CoroutinePhase.Frame && c.frame < Time.frameCount && !KeepWaiting(c.custom); break;
					case CoroutineWait.Fixed: ready = phase == CoroutinePhase.Fixed && c.fixedStep < fixedStepCount; break;
					case CoroutineWait.EndOfFrame: ready = phase == CoroutinePhase.EndOfFrame; break;
					default: ready = false; break;
				}
				if (ready) Advance(c);
			}
		}

		internal static void StopCoroutine(Coroutine c)
		{
			if (c != null && !c.done) Finish(c, false);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && ReferenceEquals(c.owner, owner) && which(c)) Finish(c, false);
		}

		internal static void StopAll(Component c)
		{
			if (c is MonoBehaviour mb) StopCoroutines(mb, _ => true);
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			invokes.Add(new InvokeTimer { owner = owner, name = name, due = Time.timeD + time, rate = rate });
		}

		internal static void CancelInvokes(Component owner, string name)
		{
			foreach (InvokeTimer t in invokes)
				if (ReferenceEquals(t.owner, owner) && (name == null || t.name == name)) t.cancelled = true;
			invokes.RemoveAll(t => t.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			return invokes.Any(t => !t.cancelled && ReferenceEquals(t.owner, owner) && (name == null || t.name == name));
		}

		// Invoke goes on while the behaviour is disabled or its object inactive, as in Unity.
		static void RunInvokes()
		{
			foreach (InvokeTimer t in invokes.ToArray())
			{
				if (t.cancelled || t.due > Time.timeD + 1e-6) continue;
				if (t.owner.destroyed) { t.cancelled = true; continue; }
				if (t.rate > 0) t.due += t.rate;
				else t.cancelled = true;
				MethodInfo m = Messages.Find(t.owner.GetType(), t.name);
				if (m != null) Call(t.owner, m, Messages.NoArgs);
				else Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.name + " couldn't be called.");
			}
			invokes.RemoveAll(t => t.cancelled);
		}
	}
}
