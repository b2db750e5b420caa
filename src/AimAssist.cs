/*
 * Draws a dotted guide from one point toward another and animates it like a conveyor. init lays
 * the dots along the segment. FixedUpdate slides every dot along the direction, and each time the
 * leading dot has moved more than one gap, it sends that dot back to the start. reset or destroy
 * removes the dots.
 */
using System.Collections.Generic;
using UnityEngine;

public class AimAssist : MonoBehaviour {

	public GameObject dotObj;
	public List<GameObject> dotList;
	public List<Vector3> origPos;
	public GameObject toPosObj;
	public  Vector3 toPos;
	public float maxMove;
	public float spacing;
	public Vector2 offset;
	public Vector2 dirUnit;
	Vector3 from;
	GameObject parent;
	public float maxMag;
	public float speed;
	public GameObject top;
	public int index;
	Vector3 topStart;
	public void init(Vector3 from, Vector3 to)
	{
		this.from = from;
		this.toPos = to;
		offset = Vector2.zero;
		parent = transform.parent.gameObject;
		var diff = toPos-from;
		dirUnit = diff.normalized;
		Vector3 temp = from;
		// Dots are placed spacing apart and stop once they are within 1 unit of the target in x
		// and y. The last one placed becomes the leading dot, and maxMag is the gap between the
		// last two.
		while(Vector2.Distance(temp,toPos)>1)
		{
			var dot = NGUITools.AddChild(parent, dotObj);

			dot.transform.localPosition = temp;
			dot.transform.localScale = dotObj.transform.localScale;
			dotList.Add (dot);
			origPos.Add (temp);
			top = dot;
			temp = Vector3.MoveTowards(temp,toPos,spacing);
		}
		index = dotList.Count - 1;
		topStart = top.transform.localPosition;
		maxMag = (dotList [index].transform.localPosition - dotList [index - 1].transform.localPosition).magnitude;
	}
	void FixedUpdate()
	{
		if (top == null) {
			return;
		}
		offset = Vector2.Lerp(offset,dirUnit,speed);

		var newTopPos = (top.transform.localPosition);
		var mag = (newTopPos - topStart).magnitude;
		// With speed 1 the offset equals dirUnit, so each step moves the dots one unit. With
		// spacing 10, the leading dot is recycled once it has moved 11 units, at the start of the
		// twelfth step, and the dot before it takes over.
		if (mag > maxMag) {
			top.transform.localPosition = from;
			index--;
			if (index < 0) {
				index = dotList.Count - 1;
			}
			top = dotList [index];
			topStart = top.transform.localPosition;
		}
		for (int i = 0; i < dotList.Count; i++) {
			dotList [i].transform.localPosition += new Vector3 (offset.x, offset.y, 0);
		}

	}
	public void reset()
	{
		for (int i = 0; i < dotList.Count; i++) {
			Destroy (dotList [i]);
		}
		// Clearing top halts FixedUpdate until init runs again.
		top = null;
		offset = Vector3.zero;
		dotList = new List<GameObject> ();

	}
	public void destroy()
	{
		for (int i = 0; i < dotList.Count; i++) {
			Destroy (dotList [i]);
		}
		Destroy (gameObject);
	}
}
