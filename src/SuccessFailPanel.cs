using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// The result a level ends on: "complete" with the stars earned and the score, or "failed".
/// Once the result has shown, the level panel opens over it in retry mode, where retry plays the
/// level again (GameController.restart) and exit goes back to the map (GameController.nextLevel),
/// which hides this panel.
/// </summary>
public class SuccessFailPanel : Panel {

	public TextMeshPro titleLabel;
	public TextMeshPro scoreLabel;
	// Bronze, silver and gold, in that order; each may carry a TweenScale to pop in.
	public UITexture[] stars;
	public Texture fullStar;
	public Texture emptyStar;
	// The clouds that drift in behind a won level's banner; the fail panel has none.
	public UITweener cloudTransition;
	public float starInterval = 0.3f;
	public float levelPanelDelay = 1f;

	GameController gc;

	public void showSuccess(GameController gameCont, int points, LevelControl lc) {
		gc = gameCont;
		titleLabel.text = "LEVEL " + (gc.currentLevelOpen + 1) + "\nCOMPLETE!";
		scoreLabel.text = "" + points;
		int earned = 0;
		if (points >= lc.goldStarBouncePoints) {
			earned = 3;
		}
		else if (points >= lc.silverStarBouncePoints) {
			earned = 2;
		}
		else if (points >= lc.bronzeStarBouncePoints) {
			earned = 1;
		}
		setStarsEmpty();
		if (cloudTransition != null) {
			cloudTransition.gameObject.SetActive(true);
			cloudTransition.ResetToBeginning();
			cloudTransition.PlayForward();
		}
		show(null);
		StartCoroutine(runResult(earned));
	}

	public void showFail(GameController gameCont) {
		gc = gameCont;
		titleLabel.text = "LEVEL " + (gc.currentLevelOpen + 1) + "\nFAILED";
		scoreLabel.text = "" + gc.currentPoints;
		setStarsEmpty();
		show(null);
		StartCoroutine(runResult(0));
	}

	/// <summary>
	/// Replaying in place keeps the level on screen, so the clouds go back out.
	/// </summary>
	public void hideCloudTransition() {
		if (cloudTransition != null && cloudTransition.gameObject.activeInHierarchy) {
			cloudTransition.PlayReverse();
		}
	}

	void setStarsEmpty() {
		for (int i = 0; i < stars.Length; i++) {
			stars[i].mainTexture = emptyStar;
		}
	}

	IEnumerator runResult(int earned) {
		for (int i = 0; i < earned && i < stars.Length; i++) {
			yield return new WaitForSeconds(starInterval);
			stars[i].mainTexture = fullStar;
			TweenScale pop = stars[i].GetComponent<TweenScale>();
			if (pop != null) {
				pop.ResetToBeginning();
				pop.PlayForward();
			}
		}
		yield return new WaitForSeconds(levelPanelDelay);
		gc.platforms.showLevel(gc.currentLevelOpen + 1, true);
	}

	public override void onShow() {
	}

	public override void onHide() {
	}
}
