/*
 * Shows the continue offer after a failed level, with text chosen by mode and a gem cost of 9 + 2
 * × buyContCount: 9 for the first continue and 13 after two. Retry and BuyContinue act only while
 * openToTouch is true and then clear it, so only one press is acted on.
 */
using UnityEngine;

public class FailContinuePanel : Panel {

	public TMPro.TextMeshPro retryCost;
	public TMPro.TextMeshPro failText;
	public TMPro.TextMeshPro infoLabel;
	public TweenScale[] bounces;
	private GameController gm;

	private bool runHideStarted;
	private LevelControl levCont;
	private int buyContC;
	private bool openToTouch = true;

	public void init(LevelControl levControl, GameController gameCont, bool lineHit, int buyContCount){
		buyContC = buyContCount;
		gm = gameCont;
		levCont = levControl;
		retryCost.text = "" + (9 + (2 * buyContCount));
		// Checked in order: regular mode, then a boss level, then whether the line was hit.
		// Regular mode leaves failText unchanged.
		if (gm.currentLevel.regularMode) {
			infoLabel.text = "3 extra moves \n clear bottom 3 rows";
		}
		else if (gm.currentLevel.boss.Length>0){			
				failText.text = "Line crossed!";
				infoLabel.text = "Keep playing for";
		} 
		else if (!lineHit) {
			failText.text = "Out of moves!";
			infoLabel.text = "3 extra moves";
		}
		else {
			failText.text = "Line crossed!";
			infoLabel.text = "Clear bottom 3 rows";
		}

		for(int i = 0; i<bounces.Length; i++){
			bounces[i].ResetToBeginning();
			bounces[i].PlayForward();
		}
	}

	public void Retry()
	{
		if (!openToTouch) {
			return;
		}
		openToTouch = false;
		hide (null);
		Time.timeScale = 1f;
		gm.runLossPub ();
	}

	public void BuyContinue(){
		if (!openToTouch) {
			return;
		}
		// If the player can't afford it, the panel hides with a 0.3 s tween. The gem shop gets a
		// callback that restores the old duration and shows the panel again, and openToTouch stays
		// true so the player can try again.
		if (!GameData.getGameData ().canSpendGems (9 + (2 * buyContC))) {
			float curDur = tween.duration;
			EventDelegate fade = new EventDelegate (() => {
				tween.duration = curDur;
				show (null);
			});
			tween.duration = 0.3f;
			gm.platforms.showGemShop(fade);
			hide (null);
			return;
		}
		GameData.getGameData ().buyContinue (2 * buyContC);
		openToTouch = false;
		hide (null);
		gm.buyGameContinue ();
	}

	public override void onHide(){}
	public override void onShow(){}

	public void close(){
		openToTouch = false;		
		hide (null);
	}

	public void setOpenToTouch(bool val){
		openToTouch = val;
	}
}
