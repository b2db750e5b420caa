using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the power-up previews: a small demo loop of PreviewBlock pieces shown at pbp.center.
/// It starts when the preview is shown and stops when it is hidden; runPreview loops while active.
/// </summary>
public abstract class Previewer : MonoBehaviour {

	[System.Serializable]
	public class PreviewBasePoints {
		public GameObject center;
	}

	public PreviewBasePoints pbp;

	public bool active;

	public abstract IEnumerator runPreview(GameController gm);

	void OnEnable() {
		StartCoroutine(runPreview(GameController.getGameController()));
	}

	/// <summary>
	/// A loop stopped mid-cycle leaves its pieces behind, and the next showing makes new ones.
	/// </summary>
	void OnDisable() {
		active = false;
		foreach (PreviewBlock piece in GetComponentsInChildren<PreviewBlock>(true)) {
			if (piece.gameObject.activeSelf) {
				Destroy(piece.gameObject);
			}
		}
	}
}
