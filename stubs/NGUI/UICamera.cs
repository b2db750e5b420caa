// Stand-in for NGUI's UICamera: turns the mouse (pointer) into OnPress/OnSelect/OnDragOver/OnClick messages on the object under it.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 lastPos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public Camera pressedCam;
	}

	// Gets the events that no collider takes.
	public static GameObject fallThrough;
	// The layers whose colliders this camera sends events to.
	public LayerMask eventReceiverMask = -1;
	// The pointer; it keeps its last state between events, so it is never null.
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public static bool isDragging;

	static Camera sCurrentCamera;
	static bool sPressing;

	// The camera of the last event; before any event, the first UI camera's.
	public static Camera currentCamera
	{
		get { return sCurrentCamera != null ? sCurrentCamera : mainCamera; }
		set { sCurrentCamera = value; }
	}

	public static Camera mainCamera
	{
		get
		{
			UICamera first = First();
			return first != null ? first.cachedCamera : null;
		}
	}

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	// The first enabled UICamera on an active object is the one that dispatches.
	static UICamera First()
	{
		foreach (UICamera c in Engine.Components<UICamera>())
			if (c != null && c.enabled && c.gameObject.activeInHierarchy) return c;
		return null;
	}

	void Update()
	{
		if (First() == this) ProcessMouse();
	}

	static void ProcessMouse()
	{
		MouseOrTouch t = currentTouch;
		Vector3 mp = Input.mousePosition;
		Vector2 pos = new Vector2(mp.x, mp.y);
		t.lastPos = t.pos;
		t.delta = pos - t.pos;
		t.pos = pos;
		bool held = Input.GetMouseButton(0);
		Camera cam;

		if (Input.GetMouseButtonDown(0))
		{
			GameObject hit = Raycast(pos, out cam);
			sCurrentCamera = cam;
			hoveredObject = hit;
			t.pressed = hit != null ? hit : fallThrough;
			t.current = t.pressed;
			t.pressedCam = cam;
			t.delta = Vector2.zero;
			t.totalDelta = Vector2.zero;
			sPressing = true;
			GameObject pressed = t.pressed;
			Notify(pressed, "OnPress", true);
			if (selectedObject != pressed)
			{
				Notify(selectedObject, "OnSelect", false);
				selectedObject = pressed;
				Notify(pressed, "OnSelect", true);
			}
		}
		else if (sPressing && held && (t.delta.x != 0f || t.delta.y != 0f))
		{
			GameObject hit = Raycast(pos, out cam);
			sCurrentCamera = cam;
			hoveredObject = hit;
			t.totalDelta += t.delta;
			isDragging = true;
			GameObject over = hit != null ? hit : fallThrough;
			if (over != t.current)
			{
				t.current = over;
				Notify(over, "OnDragOver", t.pressed);
			}
		}

		if (sPressing && (Input.GetMouseButtonUp(0) || !held))
		{
			GameObject hit = Raycast(pos, out cam);
			sCurrentCamera = cam;
			hoveredObject = hit;
			GameObject over = hit != null ? hit : fallThrough;
			GameObject pressed = t.pressed;
			sPressing = false;
			isDragging = false;
			t.pressed = null;
			t.current = null;
			Notify(pressed, "OnPress", false);
			if (pressed != null && over == pressed) Notify(pressed, "OnClick", null);
		}
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go == null || !go.activeInHierarchy) return;
		go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	// The nearest live, enabled collider under the point, through each UI camera in turn; on equal
	// distance the one whose widget is drawn on top (highest depth) wins.
	static GameObject Raycast(Vector2 pos, out Camera cam)
	{
		cam = null;
		foreach (UICamera uc in Engine.Components<UICamera>())
		{
			if (uc == null || !uc.enabled || !uc.gameObject.activeInHierarchy) continue;
			Camera c = uc.cachedCamera;
			if (c == null) continue;
			if (cam == null) cam = c;
			RaycastHit[] hits = Physics.RaycastAll(c.ScreenPointToRay(new Vector3(pos.x, pos.y, 0f)));
			GameObject best = null;
			float bestDist = 0f;
			int bestDepth = 0;
			foreach (RaycastHit h in hits)
			{
				Collider col = h.collider;
				if (col == null || !col.enabled || !col.gameObject.activeInHierarchy || (uc.eventReceiverMask & (1 << col.gameObject.layer)) == 0) continue;
				int depth = RaycastDepth(col.gameObject);
				bool closer = best == null || h.distance < bestDist - 1e-4f;
				bool tieAbove = best != null && Mathf.Abs(h.distance - bestDist) <= 1e-4f && depth > bestDepth;
				if (!closer && !tieAbove) continue;
				best = col.gameObject;
				bestDist = h.distance;
				bestDepth = depth;
			}
			if (best != null) { cam = c; return best; }
		}
		return null;
	}

	// The depth of the object's widget, else the highest among its children's widgets.
	static int RaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.depth;
		int depth = int.MinValue;
		foreach (UIWidget cw in go.GetComponentsInChildren<UIWidget>()) if (cw.depth > depth) depth = cw.depth;
		return depth;
	}
}
