/*
 * Shows the rows remaining. init stores one less than the start height, and setDistance displays
 * that minus the row reached; e.g. 20 and row 5 show 14.
 */
using UnityEngine;
using TMPro;

public class RocketeerDistance : MonoBehaviour {

	public TextMeshPro text;
	public int height;
	public int currentDistance;

	// Use this for initialization
	public void init (int startHeight) {

		height = startHeight - 1;
		text.text = string.Empty + height;
	}

	public void setDistance(int distance) {
		text.text = string.Empty + (height - distance);
		this.currentDistance = distance;
	}

	public int getFullDistance() {
		return this.height;
	}

	public int getDistance() {
		return this.currentDistance;
	}
}
