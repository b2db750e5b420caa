using UnityEngine;
using TMPro;

/// <summary>
/// The score meter: a bar that fills toward the level's gold score, with the three stars placed at
/// the bronze, silver and gold scores along it, each lighting up once the score reaches it.
/// </summary>
public class StarBar : MonoBehaviour {

	public UITexture fill;
	public TextMeshPro pointsLabel;
	// Bronze, silver and gold, in that order.
	public UITexture[] stars;
	public Texture fullStar;
	public Texture emptyStar;
	// Local x of the bar's empty and full ends; the stars are spread between them. Equal values
	// leave the stars where they were placed.
	public float barStartX;
	public float barEndX;

	public bool threeStarsHit;

	int[] starPoints = new int[3];
	bool[] starLit = new bool[3];

	public void reset() {
		threeStarsHit = false;
		for (int i = 0; i < starLit.Length; i++) {
			starLit[i] = false;
		}
		for (int i = 0; i < stars.Length; i++) {
			stars[i].mainTexture = emptyStar;
		}
		fill.fillAmount = 0f;
		pointsLabel.text = "0";
	}

	public void initStars(GameController gc) {
		LevelControl lc = gc.currentLevel;
		starPoints[0] = lc.bronzeStarBouncePoints;
		starPoints[1] = lc.silverStarBouncePoints;
		starPoints[2] = lc.goldStarBouncePoints;
		if (barEndX == barStartX || lc.goldStarBouncePoints <= 0) {
			return;
		}
		for (int i = 0; i < stars.Length && i < starPoints.Length; i++) {
			float share = Mathf.Clamp01(starPoints[i] / (float)lc.goldStarBouncePoints);
			Vector3 pos = stars[i].transform.localPosition;
			stars[i].transform.localPosition = new Vector3(Mathf.Lerp(barStartX, barEndX, share), pos.y, pos.z);
		}
	}

	public void updatePoints(int points, int goldPoints) {
		pointsLabel.text = "" + points;
		fill.fillAmount = goldPoints > 0 ? points / (float)goldPoints : 1f;
		starPoints[2] = goldPoints;
		for (int i = 0; i < stars.Length && i < starPoints.Length; i++) {
			if (starLit[i] || points < starPoints[i]) {
				continue;
			}
			starLit[i] = true;
			stars[i].mainTexture = fullStar;
			TweenScale bounce = stars[i].GetComponent<TweenScale>();
			if (bounce != null) {
				bounce.ResetToBeginning();
				bounce.PlayForward();
			}
		}
		threeStarsHit = points >= goldPoints;
	}
}
