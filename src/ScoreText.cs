/*
 * Sets the score text and restarts both the scale and move tweens from the beginning.
 */
using UnityEngine;
using TMPro;

public class ScoreText : MonoBehaviour {

	public TextMeshPro text;

	public UITweener scale;
	public UITweener move;

	public void setScore(string sc) {
		text.text = sc;

		scale.ResetToBeginning();
		scale.PlayForward();

		move.ResetToBeginning();
		move.PlayForward();
	}
}
