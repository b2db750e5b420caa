/*
 * Drives a multiplier label. setText writes "x" plus val raised to the 1.5 power and tints the
 * label by comparing val with the current level's charges. bounce replays a scale tween, and
 * tweenOut plays an exit tween whose finish clears the text.
 */
using UnityEngine;


public class BounceLabel : MonoBehaviour {

	public UILabel label;

	public Color col1;
	public Color col2;
	public Color col3;
	public Color col4;
	public Color white;

	public StarBar starBar;

	public TweenScale tsBounce;

	public float lastHit;

	public TweenScale tsOut;

	public string outString;

	public void bounce() {
		this.tsBounce.ResetToBeginning();
		this.tsBounce.PlayForward();
	}

	public void tweenOut(int score, int maxScore) {



		EventDelegate del = new EventDelegate(delegate() {
			setText(string.Empty, 0, maxScore);


		});


		this.tsOut.ResetToBeginning();

		// The delegate is added as one-shot, so repeated tweenOut calls do not pile up extra
		// clears.
		EventDelegate.Add(this.tsOut.onFinished, del, true);
		this.tsOut.PlayForward();
		this.addFullPoints(score, maxScore);

	}
		
	public void setText(string tex, int val, int maxScore) {


		// The value is truncated to an int, so val 4 gives 4^1.5 ≈ 8.0 and the label reads "x8".
		int pointScore = (int)Mathf.Pow(val, 1.5f);
		
		// An empty text clears the label.
		if (tex != string.Empty) {

			label.text = "x" + pointScore;

		} else {
			label.text = tex;
		}

		if (val > 1) {
			pointScore = (int)(pointScore - Mathf.Pow((float)val-1, 1.5f));
		}
		
		GameController gc = GameController.getGameController();
		LevelControl lc = gc.currentLevel;

		if (lc == null) {
			return;
		}

		// Charge thresholds are checked from highest band to lowest. Upper bands blend from the
		// label's current color by (val - charge)/100, so repeated calls drift toward the target
		// color. The last band blends from white.
		if (val > lc.lightningCharge*10) {
			label.color = Color.Lerp(label.color, col4, (float)(val - lc.lightningCharge)/100f);
		} else if (val > lc.natureCharge*20) {
			label.color = Color.Lerp(label.color, col3, (float)(val - lc.natureCharge)/100f);
		} else if (val > lc.iceCharge*100) {
			label.color = Color.Lerp(label.color, col2, (float)(val - lc.iceCharge)/100f);
		} else {
			label.color = Color.Lerp(white, col1, (float)val/100f);
		}
		
	}

	public void addFullPoints(float points, int max) {
		if (this.starBar != null) {
		}

	}



}
