// Stand-in for the Unity engine (UnityEngine): Input, the pointer and keys as the host sets them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45,
		Period = 46, Slash = 47, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public static class Input
	{
		static Vector3 mouse, lastMouse;
		static bool held, downLatch, upLatch, down, up;
		static readonly HashSet<string> keysHeld = new HashSet<string>();
		static readonly HashSet<string> downLatches = new HashSet<string>(), upLatches = new HashSet<string>();
		static readonly HashSet<string> keysDown = new HashSet<string>(), keysUp = new HashSet<string>();

		// For the host: the pointer (mouse or one finger) at a screen point, held or not.
		public static void SetMouse(Vector3 position, bool held)
		{
			mouse = new Vector3(position.x, position.y, 0f);
			if (held && !Input.held) downLatch = true;
			if (!held && Input.held) upLatch = true;
			Input.held = held;
		}

		// For the host: a key by Unity's name ("a", "1", "backspace", "left shift"...), held or not.
		public static void SetKey(string name, bool held)
		{
			name = name.ToLowerInvariant();
			if (held && keysHeld.Add(name)) downLatches.Add(name);
			if (!held && keysHeld.Remove(name)) upLatches.Add(name);
		}

		// A press or release set between two frames shows in the next frame, even if both came in between.
		internal static void BeginFrame()
		{
			down = downLatch;
			up = upLatch;
			downLatch = upLatch = false;
			keysDown.UnionWith(downLatches);
			keysUp.UnionWith(upLatches);
			downLatches.Clear();
			upLatches.Clear();
		}

		internal static void EndFrame()
		{
			down = up = false;
			keysDown.Clear();
			keysUp.Clear();
			lastMouse = mouse;
		}

		internal static void Clear()
		{
			EndFrame();
			held = downLatch = upLatch = false;
			mouse = lastMouse = Vector3.zero;
			keysHeld.Clear();
			downLatches.Clear();
			upLatches.Clear();
		}

		public static Vector3 mousePosition { get { return mouse; } }

		/// <summary>
		/// Only button 0 is ever reported here, so GetKey(KeyCode.Mouse1) and
		/// GetKey(KeyCode.Mouse2) are always false, unlike Unity, which also reports the right and
		/// middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		/// <summary>
		/// The pointer counts as one touch here, while in Unity mouse input adds no touches.
		/// </summary>
		public static int touchCount { get { return held || down || up ? 1 : 0; } }

		/// <summary>
		/// The index is ignored and tapCount is fixed at 1, unlike Unity, which throws for an index
		/// at or past touchCount.
		/// </summary>
		public static Touch GetTouch(int index)
		{
			Vector2 pos = new Vector2(mouse.x, mouse.y);
			Vector2 delta = pos - new Vector2(lastMouse.x, lastMouse.y);
			TouchPhase phase = down ? TouchPhase.Began : up ? TouchPhase.Ended
				: (delta.x != 0 || delta.y != 0) ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { fingerId = 0, position = pos, deltaPosition = delta, phase = phase, tapCount = 1 };
		}

		public static bool anyKey { get { return held || keysHeld.Count > 0; } }
		public static bool anyKeyDown { get { return down || keysDown.Count > 0; } }

		/// <summary>
		/// An unknown key name gives false here, unlike Unity, which throws an ArgumentException.
		/// </summary>
		public static bool GetKey(string name) { return keysHeld.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(string name) { return keysDown.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(string name) { return keysUp.Contains(name.ToLowerInvariant()); }

		public static bool GetKey(KeyCode key) { return IsMouse(key, out int b) ? GetMouseButton(b) : GetKey(NameOf(key)); }
		public static bool GetKeyDown(KeyCode key) { return IsMouse(key, out int b) ? GetMouseButtonDown(b) : GetKeyDown(NameOf(key)); }
		public static bool GetKeyUp(KeyCode key) { return IsMouse(key, out int b) ? GetMouseButtonUp(b) : GetKeyUp(NameOf(key)); }

		static bool IsMouse(KeyCode key, out int button)
		{
			button = key - KeyCode.Mouse0;
			return key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2;
		}

		static readonly Dictionary<KeyCode, string> names = new Dictionary<KeyCode, string>
		{
			{ KeyCode.Backspace, "backspace" }, { KeyCode.Tab, "tab" }, { KeyCode.Return, "return" },
			{ KeyCode.Escape, "escape" }, { KeyCode.Space, "space" }, { KeyCode.Delete, "delete" },
			{ KeyCode.UpArrow, "up" }, { KeyCode.DownArrow, "down" }, { KeyCode.RightArrow, "right" }, { KeyCode.LeftArrow, "left" },
			{ KeyCode.RightShift, "right shift" }, { KeyCode.LeftShift, "left shift" },
			{ KeyCode.RightControl, "right ctrl" }, { KeyCode.LeftControl, "left ctrl" },
			{ KeyCode.RightAlt, "right alt" }, { KeyCode.LeftAlt, "left alt" },
		};

		// Unity's key names: the character for printable keys, "f1".. for function keys, words for the rest.
		public static string NameOf(KeyCode key)
		{
			if (names.TryGetValue(key, out string n)) return n;
			if (key >= KeyCode.F1 && key <= KeyCode.F12) return "f" + (key - KeyCode.F1 + 1);
			if ((int)key > 32 && (int)key < 127) return ((char)(int)key).ToString();
			return key.ToString().ToLowerInvariant();
		}
	}
}
