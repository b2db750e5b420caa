using UnityEngine;
using TMPro;

/// <summary>
/// Styles GameController.gameLevelLabel on levels with a move limit: it moves the label to the
/// moves spot and turns it to the warning colour once few moves are left; reset takes the warning
/// back off for the next try.
/// </summary>
public class MovesLabel : MonoBehaviour {

	public Vector3 movesPosition;
	public Color normalColor = Color.white;
	public Color lowMovesColor = Color.red;

	public void reset() {
		GetComponent<TextMeshPro>().color = normalColor;
	}

	public void setToPosition() {
		transform.localPosition = movesPosition;
	}

	public void setLowMoves() {
		GetComponent<TextMeshPro>().color = lowMovesColor;
	}
}
