using UnityEngine;
using TMPro;

/// <summary>
/// Styles GameController.gameLevelLabel: where it sits ("LEVEL n" at the top, or the moves spot on
/// levels with a move limit) and its warning colour once few moves are left.
/// </summary>
public class MovesLabel : MonoBehaviour {

	public Vector3 movesPosition;
	public Color normalColor = Color.white;
	public Color lowMovesColor = Color.red;

	Vector3 startPosition;
	TextMeshPro label;

	void Awake() {
		cache();
	}

	// The label may be first used while still inactive, before its Awake has run.
	void cache() {
		if (label == null) {
			startPosition = transform.localPosition;
			label = GetComponent<TextMeshPro>();
		}
	}

	public void reset() {
		cache();
		transform.localPosition = startPosition;
		label.color = normalColor;
	}

	public void setToPosition() {
		cache();
		transform.localPosition = movesPosition;
	}

	public void setLowMoves() {
		cache();
		label.color = lowMovesColor;
	}
}
