/*
 * Jar block that spreads jam bubbles to the cells the controller's area search finds, once a move
 * ends with the jar low enough. moveEnd decides whether it fires and sets canSprinkler, so only
 * the first makeJamBubbles call per firing speeds up the blade, animates the jam gauge and lowers
 * val. Each bubble is created hidden and is reached by a homing effect launched from the jar,
 * which is handed addSplash to show the bubble with a burst.
 */
using UnityEngine;
using System.Collections;

public class JamJar : Machine , MoveEndUpdate {
	private bool canSprinkler;

	public GameObject frostHoming;

	public GameObject frostOverlay;

	public GameObject jamWrapper;

	public GameObject jamTempEffect;

	public GameObject roboArm;

	public TweenRotation sprinklerRotation;

	public AnimationCurve roboAnimCurve;

	public UIBasicSprite jamLevel;

	public bool firstShotDone;

	public JamBladeRotator jbr;

	private bool raisingJamLevel;

	public override void explodeEffects()
	{
		// destroyBox stops a second explosion of the same jar.
		if(destroyBox)
		{
			return;
		}
		destroyBox = true;
		GameController gc = GameController.getGameController();
		if(explodeType == PooledAsset.GRAPE_EXPLODE)
		{
			GameObject spiralEffect = AssetPool.getPool().getAsset(PooledAsset.GRAPE_EXPLODE);
			spiralEffect.transform.position = transform.position + new Vector3(0,0,10f);
			spiralEffect.gameObject.SetActive(true);
		}
		else
		{
			GameObject spiralEffect = AssetPool.getPool().getAsset(explodeType);
			spiralEffect.transform.position = transform.position + new Vector3(0,0,10f);
			spiralEffect.SetActive(true);
		}
		gc.registerBlockExplode(this.gameObject,false, false, true);
		tweenContent.SetActive(false);
		Destroy(this.gameObject);
	}

	public bool moveEnd()
	{
		GameController gc = GameController.getGameController();
		// Nothing fires while the jar sits more than one unit above the board's top edge.
		if(transform.position.y > gc.modTop + 1f)
		{
			return false;
		}
		// In regular mode the first qualifying move end is only recorded and spreads nothing.
		if(gc.currentLevel.regularMode && !firstShotDone)
		{
			firstShotDone = true;
			return false;
		}
		if(gc.currentLevel.rocketLevel)
		{
			if(transform.position.y - gc.rbsInst.transform.position.y < 1.5f)
			{
				return false;
			}
		}
		canSprinkler = true;
		gc.areaSearch( this, makeJamBubbles);
		return true;
	}


	public void makeJamBubbles(int xPos, int yPos)
	{
		GameController gc = GameController.getGameController();
		if(gc.currentLevel.rocketLevel && gc.rocketPengInst != null && gc.rocketPengInst.xPos == xPos && gc.rocketPengInst.yPos == yPos)
		{
			return;
		}
		if(gc.currentLevel.fixedLevel && gc.clearedCount > xPos)
		{
			return;
		}
		if(canSprinkler)
		{
			jbr.doSpeedUp();
			canSprinkler = false;
			StartCoroutine(raiseJamLevel());
			valReduce(1);

		}
		if(gc.currentLevel.regularMode)
		{
			// Regular mode limits spreading by board width: six across keeps yPos up to 5 and xPos
			// from 9, and seven across keeps yPos up to 6 and xPos from 8.
			if(gc.currentLevel.bricksAcross == 6 && yPos > 5){
				return;
			}
			if(gc.currentLevel.bricksAcross == 7 && yPos > 6){
				return;
			}
			if(gc.currentLevel.bricksAcross == 6 && xPos < 9){
				return;
			}
			if(gc.currentLevel.bricksAcross == 7 && xPos < 8){
				return;
			}
		}
		// xPos offsets map to world y and yPos offsets map to world x, so a cell two rows up in
		// the same column gives modPos (0, 2 * modBrickHeight, 0).
		Vector2 tileModPos = new Vector2(xPos - x, yPos - y);
		Vector3 modPos = new Vector3(tileModPos.y * gc.modBrickWidth, tileModPos.x * gc.modBrickHeight, 0);
		Vector3 totPos = modPos + transform.position;
		GameObject newBubble = gc.createBubblePub(gc.jamBubble, xPos, yPos, val);
		if(gc.currentLevel.regularMode)
		{
			newBubble.transform.localPosition = transform.localPosition + modPos;
			// Lower xPos gives a larger z offset: xPos 10 adds 0.4 and xPos 14 adds 0.
			newBubble.transform.position += new Vector3(0,0, (14 - xPos) * 0.1f);
		}
		GameController.getGameController().soundStorage.playSound(SoundType.JAM_BUBBLE);
		newBubble.SetActive(false);

		newBubble.GetComponent<Box>().ignoreRegister = true;

		GameObject homingEffector = Instantiate(frostHoming, transform.position, frostHoming.transform.rotation);
		BubbleHomingEffector bhe = homingEffector.GetComponent<BubbleHomingEffector>();
		bhe.doHoming(newBubble, 0f, addSplash, PooledAsset.NONE);
	}

	void valReduce(int toReduce)
	{
		if(val == 1)
		{
			return;
		}
		setVal(val - 1);
	}

	

	void addSplash(BoxControl bc)
	{
		bc.gameObject.SetActive(true);
		GameObject burstEffect = AssetPool.getPool().getAsset(PooledAsset.JAM_BURST);
		burstEffect.transform.position = bc.transform.position;
		burstEffect.SetActive(true);
	}

	IEnumerator activateBubb(GameObject go)
	{
		yield return new WaitForSeconds(0.4f);
		go.SetActive(true);
	}

	IEnumerator raiseJamLevel()
	{
		raisingJamLevel = true;
		// Fills the gauge by 0.01 per frame up to full, then drains it by 0.02 per frame to 0.576
		// and clamps there; starting from 0.576 that takes about 43 frames up and 22 frames down.
		while(jamLevel.fillAmount < 1)
		{
			jamLevel.fillAmount += 0.01f;
			yield return null;
		}
		while(jamLevel.fillAmount > 0.576f)
		{

				jamLevel.fillAmount -= (0.02f);
			if(jamLevel.fillAmount < 0.576f)
			{
				jamLevel.fillAmount = 0.576f;
			}
			yield return null;
		}
		raisingJamLevel = false;
	}
	
	public void setRenderOrder()
	{
		jamLevel.parent.transform.GetComponent<UIPanel>().depth = x;
	}

}
