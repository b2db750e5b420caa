using UnityEngine;

/// <summary>
/// A numbered block ("L", "Y" and "G" cells) that grows stronger from every other pop on the board:
/// the board sends it a homing cloud per pop while it is shown, and each arrival adds
/// strengthGain to its value.
/// </summary>
public class CloudBubble : BoxControl, CloudCallable {

	public int strengthGain = 1;

	public GameObject getCloudCenter() {
		return gameObject;
	}

	public void increaseStrength() {
		if (destroyBox || val <= 0) {
			return;
		}
		addValue(strengthGain);
		bounceText(0.2f, new Vector3(1.1f, 1.1f, 1.1f), null);
	}
}
