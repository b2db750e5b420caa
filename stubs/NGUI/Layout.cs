// Stand-in for NGUI's layout parts: UIGrid, UIScrollView, UIDragScrollView, UICenterOnChild.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public Comparison<Transform> onCustomSort;

	void Start() { Reposition(); }

	// The children in layout order: live ones (active ones only when hideInactive), sorted as set.
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform me = transform;
		for (int i = 0; i < me.childCount; ++i)
		{
			Transform t = me.GetChild(i);
			if (t == null) continue;
			if (hideInactive && !t.gameObject.activeSelf) continue;
			list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) Sort(list, onCustomSort);
		return list;
	}

	// A stable sort, so equal keys keep the sibling order.
	static void Sort(List<Transform> list, Comparison<Transform> cmp)
	{
		List<Transform> copy = new List<Transform>(list);
		list.Clear();
		foreach (Transform t in copy)
		{
			int i = list.Count;
			while (i > 0 && cmp(list[i - 1], t) > 0) --i;
			list.Insert(i, t);
		}
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public int GetIndex(Transform t) { return GetChildList().IndexOf(t); }

	public void AddChild(Transform t) { AddChild(t, true); }

	public void AddChild(Transform t, bool sort)
	{
		if (t == null) return;
		t.parent = transform;
		Reposition();
	}

	// Leaves the child where it is (still parented) and lays the others out without it.
	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (!list.Remove(t)) return false;
		ResetPosition(list);
		return true;
	}

	public void Reposition()
	{
		ResetPosition(GetChildList());
	}

	// Row by row (Horizontal) or column by column (Vertical), maxPerLine to a line; x grows right, y grows down.
	protected void ResetPosition(List<Transform> list)
	{
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			Vector3 p = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0f) p.x = Mathf.Round(p.x / cellWidth) * cellWidth;
				if (cellHeight > 0f) p.y = Mathf.Round(p.y / cellHeight) * cellHeight;
			}
			else if (arrangement == Arrangement.Horizontal) { p.x = cellWidth * x; p.y = 0f - cellHeight * y; }
			else { p.x = cellWidth * y; p.y = 0f - cellHeight * x; }
			t.localPosition = p;

			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;
	public EventDelegate.Callback onFinished;

	// Moves the clipping panel above at once so that target sits at the centre of its clip area,
	// along the axes its scroll view moves on.
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel != null)
		{
			Transform pt = panel.transform;
			Vector3 local = pt.InverseTransformPoint(target.position);
			Vector4 clip = panel.baseClipRegion;
			Vector2 centre = new Vector2(clip.x + panel.clipOffset.x, clip.y + panel.clipOffset.y);
			Vector2 d = new Vector2(local.x - centre.x, local.y - centre.y);
			UIScrollView sv = panel.GetComponent<UIScrollView>();
			if (sv != null && sv.movement == UIScrollView.Movement.Horizontal) d.y = 0f;
			if (sv != null && sv.movement == UIScrollView.Movement.Vertical) d.x = 0f;
			Vector3 s = pt.localScale;
			pt.localPosition = pt.localPosition - new Vector3(d.x * s.x, d.y * s.y, 0f);
			panel.clipOffset = panel.clipOffset + d;
		}
		centeredObject = target.gameObject;
		if (onFinished != null) onFinished();
	}
}
