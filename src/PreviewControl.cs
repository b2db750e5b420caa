using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The aiming line: a row of dots from the launcher along the aim, folded back at the side walls
/// the way the birds bounce. GameController redraws it every frame while the pointer is held.
/// </summary>
public class PreviewControl : MonoBehaviour {

	public GameObject dotPrefab;
	public int dotCount = 14;
	public float spacing = 0.45f;
	// Keeps the dots a ball's radius off the walls.
	public float wallMargin = 0.15f;

	List<GameObject> dots = new List<GameObject>();

	public void createLine(Vector3 from, Vector2 direction, GameController gc) {
		if (direction == Vector2.zero) {
			hideLine();
			return;
		}
		while (dots.Count < dotCount) {
			GameObject dot = Instantiate(dotPrefab);
			dot.transform.parent = transform;
			dots.Add(dot);
		}
		float left = gc.leftWall.bounds.max.x + wallMargin;
		float right = gc.rightWall.bounds.min.x - wallMargin;
		Vector2 dir = direction.normalized;
		Vector3 pos = from;
		for (int i = 0; i < dots.Count; i++) {
			pos += new Vector3(dir.x, dir.y, 0f) * spacing;
			if (pos.x < left) {
				pos.x = left + (left - pos.x);
				dir.x = -dir.x;
			}
			else if (pos.x > right) {
				pos.x = right - (pos.x - right);
				dir.x = -dir.x;
			}
			dots[i].transform.position = pos;
			dots[i].SetActive(true);
		}
	}

	public void hideLine() {
		for (int i = 0; i < dots.Count; i++) {
			if (dots[i] != null) {
				dots[i].SetActive(false);
			}
		}
	}
}
