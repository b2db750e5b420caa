/*
 * Runs a boss with two phases. Cannon arms fire bubbles until every arm is destroyed. That drops
 * the shield and leaves the boss open to hits for six seconds. The boss then moves off and sends
 * down timed walls of bubbles. After fifteen seconds of walls, it waits until every wall bubble is
 * popped, rebuilds stronger arms and starts over. The boss-destroy callback, the movement tick and
 * two coroutines coordinate through the flags textHold, preparingWall, bossExposed, wallRunning,
 * creatingNewCannons and inBubbleMakingZone.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class SealBrickBoss : WalrusBoss, RegisterDestroy
{
	public GameObject cloudCenter;

	/// <summary>
	/// Number of bubbles per wall row, laid out one brick width apart from the left screen edge.
	/// </summary>
	private int rowstocreate = 6;

	public float startGrav;

	private float lastBubbleRow;

	public float bubbleRowTimeDistance;

	public TweenPosition moveOff;

	public GameObject speedBonus;

	public GameObject textBox;

	/// <summary>
	/// Index of the last angry comment shown, so the next pick can avoid repeating it.
	/// </summary>
	private int lastChosen;

	public string[] angryComments;

	private bool textHold;

	private bool preparingWall;

	public float wallSpeed;

	private int bubbleWallBubbleCount;

	public int startWallPoppedCount;

	/// <summary>
	/// Wall bubbles spawned since the last cannon rebuild; createNewCannons compares this against
	/// the controller's destroy count.
	/// </summary>
	public int wallBubblesCreated;

	private int cannonsDestroyed;

	public TweenPosition shaker;

	public bool bossExposed;

	public float bossExposedStart;

	public GameObject damagedSmoke;

	public bool wallRunning;

	public float wallRunningStart;

	public GameObject[] cannonArmPrefs;

	public OctoLeg[] cannonArms;

	public int legStrength;

	public GameObject cannonArmParent;

	public GameObject[] cannonLegPos;

	public GameObject protectiveCircle;

	public TweenAlpha protectiveCircleFlicker;

	private bool inBubbleMakingZone;

	private bool creatingNewCannons;

	public override void init(int destVal, GameController gameController)
	{
		gameController.setRegisterBossDestroyCount(true);
		base.init(destVal, gameController);
	}

	public void increaseStrength()
	{
		// Adds two to the displayed value and bounces the label to highlight the change.
		val += 2;
		textMesh.text = string.Empty + val;
		bounceText(0.3f, new UnityEngine.Vector3(1.1f, 1.1f, 1.1f), null);
	}

	private void Awake()
	{
		for (int i = 0; i < cannonArms.Length; i++)
		{
			cannonArms[i].octo = this;
			cannonArms[i].init(legStrength);
		}
		// Cannon arms start active, so makeBubbles may fire from the first tick.
		inBubbleMakingZone = true;
	}

	public override void doBossMovement()
	{
		// Movement freezes while the angry comment is on screen, and while the boss is more than 5
		// units above modTop.
		if (textHold)
		{
			return;
		}
		if (transform.position.y > GameController.getGameController().modTop + 5f)
		{
			return;
		}
		// The exposed window lasts six seconds before the wall phase begins.
		if (bossExposed && Time.time - bossExposedStart > 6f)
		{
			bossExposed = false;
			StartCoroutine(prepareWall());
		}
		if (!wallRunning)
		{
			base.doBossMovement();
		}
		else if (Time.time - wallRunningStart > 15f)
		{
			if (!creatingNewCannons)
			{
				StartCoroutine(createNewCannons());
				textMesh.GetComponent<TweenScale>().PlayReverse();
			}
		}
		else if (Time.time - lastBubbleRow > bubbleRowTimeDistance)
		{
			makeBubbleWall();
		}
	}

	public override void ballHit(int force)
	{
		// Hits only count while the shield is down or the boss is moving off.
		if (!bossExposed && !preparingWall)
		{
			return;
		}
		// bubbleVal grows by one per wall phase, so the 30000 speed bonus is paid only if a hit
		// with val at 1 lands before the sixth phase.
		if (val == 1 && bubbleVal < 6)
		{
			GameController.getGameController().addSingleScore(30000, transform.position, true);
			GameObject bonusText = Instantiate(speedBonus);
			bonusText.GetComponent<ScoreText>().setScore("SPEED BONUS!");
			bonusText.transform.position = new UnityEngine.Vector3(0f, 2f, 5f);
		}
		base.ballHit(force);
	}

	private IEnumerator prepareWall()
	{
		preparingWall = true;
		// Each wall phase raises the value of every bubble spawned afterwards.
		bubbleVal++;
		textHold = true;
		moveOff.from = transform.position;
		moveOff.to = new UnityEngine.Vector3(0f, 2f, 9f);
		moveOff.ResetToBeginning();
		moveOff.PlayForward();
		yield return new WaitForSeconds(0.5f);
		textBox.GetComponent<TweenScale>().ResetToBeginning();
		textBox.GetComponent<TweenScale>().PlayForward();
		int chosenText = Random.Range(0, angryComments.Length);
		// Steps past a repeat of the last comment and wraps to 0. For example, with three
		// comments, last 2 and roll 2, the index becomes 3 and then 0.
		if (chosenText == lastChosen)
		{
			chosenText++;
		}
		if (chosenText >= angryComments.Length)
		{
			chosenText = 0;
		}
		textBox.GetComponentInChildren<TextMeshPro>().text = angryComments[chosenText];
		lastChosen = chosenText;
		yield return new WaitForSeconds(2.5f);
		textHold = false;
		moveOff.from = transform.position;
		moveOff.to = transform.position + new UnityEngine.Vector3(10f, 3f, 0f);
		moveOff.ResetToBeginning();
		moveOff.PlayForward();
		yield return new WaitForSeconds(moveOff.duration);
		// Arm firing stops and the wall timer starts. The current destroy count is saved as the
		// baseline for counting pops of wall bubbles.
		inBubbleMakingZone = false;
		preparingWall = false;
		wallRunning = true;
		wallRunningStart = Time.time;
		startWallPoppedCount = GameController.getGameController().bossDestCount;
	}

	private void makeBubbleWall()
	{
		GameController gameController = GameController.getGameController();
		for (int i = 0; i < rowstocreate; i++)
		{
			UnityEngine.Vector3 spawnPos = new UnityEngine.Vector3(gameController.modScreenLeft + gameController.modBrickWidth * i, gameController.modTop + 5f, 9f);
			// bubbleWallBubbleCount starts at 0, so bubbles 0, 35, 70 and so on use the yellow
			// block and all others use pink.
			GameObject bubble = ((bubbleWallBubbleCount % 35 != 0) ? formBubble(spawnPos, null, 1, bubbleVal, 0f, gameController.pinkBlock, miniBoss: false) : formBubble(spawnPos, null, 1, bubbleVal, 0f, gameController.yellowBlock, miniBoss: false));
			bubble.GetComponent<BoxControl>().setExplodeScore(100, false);
			gameController.formMachineBubble(bubble, 0.2f, true);
			bubble.GetComponent<Box>().setTimedMove(wallSpeed);
			bubble.GetComponent<Box>().ignoreRegister = false;
			bubbleWallBubbleCount++;
			wallBubblesCreated++;
		}
		lastBubbleRow = Time.time;
	}

	public void registerDestroy()
	{
		cannonsDestroyed++;
		// Fires once all cannonCount arms are down. It fades and hides the shield, shakes the
		// boss, halves hover speed and shows the smoke and value label.
		if (cannonsDestroyed >= cannonCount)
		{
			inBubbleMakingZone = false;
			protectiveCircleFlicker.ResetToBeginning();
			EventDelegate eventDelegate = new EventDelegate(delegate
			{
				protectiveCircle.SetActive(value: false);
			});
			// One-shot listener, so the shield is disabled only at the end of this flicker and not
			// on later plays.
			EventDelegate.Add(protectiveCircleFlicker.onFinished, eventDelegate, oneShot: true);
			protectiveCircleFlicker.PlayForward();
			shaker.ResetToBeginning();
			shaker.PlayForward();
			bossExposed = true;
			bossExposedStart = Time.time;
			hoverSpeed = startHoverSpeed * 0.5f;
			textMesh.GetComponent<TweenScale>().ResetToBeginning();
			textMesh.GetComponent<TweenScale>().PlayForward();
			damagedSmoke.SetActive(value: true);
			textMesh.gameObject.SetActive(value: true);
			GameController.getGameController().runCameraShake();
			GameController.getGameController().soundStorage.playSound(SoundType.ROBO_POWER_DOWN);
		}
	}

	private IEnumerator createNewCannons()
	{
		creatingNewCannons = true;
		textBox.GetComponent<TweenScale>().ResetToBeginning();
		legStrength += 5;
		yield return new WaitForSeconds(4f);
		// Polls every 0.2 seconds until the pops since the wall began cover every wall bubble
		// made. For example, with baseline 40 and 60 created, it waits for bossDestCount 100.
		while (startWallPoppedCount + wallBubblesCreated > GameController.getGameController().bossDestCount)
		{
			yield return new WaitForSeconds(0.2f);
		}
		wallBubblesCreated = 0;
		// Builds fresh arms from the prefabs at the saved leg positions with the strength raised
		// by five.
		for (int i = 0; i < cannonCount; i++)
		{
			GameObject arm = Instantiate(cannonArmPrefs[i], transform.position, cannonArmPrefs[i].transform.localRotation);
			cannonArms[i] = arm.GetComponentInChildren<OctoLeg>();
			cannonArms[i].octo = this;
			cannonArms[i].init(legStrength);
			arm.transform.parent = cannonArmParent.transform;
			arm.transform.localPosition = cannonLegPos[i].transform.localPosition;
			arm.transform.localScale = cannonArmPrefs[i].transform.localScale;
			hoverSpeed = startHoverSpeed;
			damagedSmoke.SetActive(value: false);
		}
		protectiveCircle.SetActive(value: true);
		protectiveCircleFlicker.ResetToBeginning();
		cannonsDestroyed = 0;
		textMesh.GetComponent<TweenScale>().ResetToBeginning();
		TweenPosition.Begin(gameObject, 1.2f, new UnityEngine.Vector3(0f, 2f, 9f));
		yield return new WaitForSeconds(1.3f);
		// Firing resumes and the boss returns to normal movement only after it has tweened back to
		// the centre.
		inBubbleMakingZone = true;
		creatingNewCannons = false;
		wallRunning = false;
		GameController.getGameController().resetScoreRun();
	}

	public override IEnumerator makeBubbles()
	{
		if (!inBubbleMakingZone)
		{
			yield break;
		}
		// A zero rampTime defaults to 15 seconds. Each time that interval passes, modSpeed rises
		// by rampIncrease.
		if (rampTime == 0f)
		{
			rampTime = 15f;
		}
		if (Time.time - modTimeStart > rampTime)
		{
			modSpeed += rampIncrease;
			modTimeStart = Time.time;
		}
		foreach (OctoLeg octoLeg in cannonArms)
		{
			// Only arms that still exist and are not dead fire a bubble each tick.
			if (octoLeg != null && !octoLeg.dead)
			{
				GameObject bubble = formBubble(octoLeg.spawnPos.transform.position, null, 1, bubbleVal, 0f, gm.pinkBlock, miniBoss: false);
				gm.formMachineBubble(bubble, 0.2f, true);
				bubble.GetComponent<Box>().setTimedMove(moveSpeed);
				bubble.GetComponent<Box>().ignoreRegister = false;
				bubblesSpawned++;
			}
		}
		yield return null;
	}
}
