/*
 * Chooses and builds the objects that fill a level's grid, and makes them harder as the level goes
 * on. init must run first: for fixed layouts it counts penguins and boxes, then sets penguin
 * spacing and charge levels and clamps the row limits. getBlock then measures progress as
 * totalBlocks over blocksToSpawn and feeds it through the curve getters. It fills a 100-slot
 * weighted list with kind codes, picks one at random and instantiates that prefab from
 * GameController. totalBlocks, totalSpawned, ballsSpawned and the per-row ball state carry over
 * between calls, and getBlockType maps layout strings to prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelControl : MonoBehaviour {
	public bool hardLevel;	
	public int bronzeStarBouncePoints;
	public int silverStarBouncePoints;
	public int goldStarBouncePoints;
	public int bonusGems;
	public int gemRetryCost;
	public int fireCharge =100;
	public int iceCharge = 200;
	public int natureCharge = 400;
	public int lightningCharge =600;
	/// <summary>
	/// Filled in init as fire, ice, nature, lightning from the public charge fields; stays null
	/// until init has run.
	/// </summary>
	private int[] chargeLevels;
	public int blocksToSpawn;
	public int penguinsToSave;
	public int startingAcrossCount;
	public int maxAcrossCount;
	public int blockStartingValue;
	public int maxBlockValue;
	public float minBallSpawnProb;
	public float maxBallSpawnProb;
	public int maxBallsPerRow;
	public float startXposition;
	public AnimationCurve ballSpawnCurve;
	public AnimationCurve blockAcrossCurve;
	public AnimationCurve blockValueCurve;
	public string [] ranges;
	public int valIncrease;
	public float coinSpawnChance;
	public float horizSpawnChance;
	public float multiShotChance;
	public float bigCircleChance;
	public float nonConstBigCircleChance;
	public float blackBoxChance;
	public float horizMoverChance;
	public float questionBrickSpawnChance;
	public float giveBlockChance;
	public float vanishBlockChance;
	public float oneSideBrickChance;
	public float platform3cannonChance;
	public float platform3GiveChance;
	public float grapeSpawnChance;
	public float wrapperChance;
	public float redWrapperChance;
	public float jamMachineChance;
	public float jamMachineNonBig;
	public float cloudBubbleChance;
	public float dragonFireChance;
	public float pinkBlockChance;
	public float yellowBlockChance;
	public float grapeBlockChance;
	public float sawChance;
	public bool sideCannons;
	public float sideCannonSpeedInc;
	public float gravInc;
	public float startGrav;
	public float sideCannonTime;
	public bool hasCloudGen;
	public int startBallCount;
	public bool preventBonusSpawns;
	public bool regularMode;
	public bool fixedLevel;
	public bool roboLevel;
	public int fixedLevelNumber;
	public bool saveAllBeforeMove;
	public int breakableBoard;
	public IceField[] iceFields;
	public int fixedLevelHoldHeight;
	public bool movesOnDestroy;
	public bool movesDownEachMove;
	public int levelMoveCount;
	public bool moveMode;
	public float moveSpeed;
	public int bricksAcross;
	public GameObject interactPreviewer;
	public HBTutorial secondaryInteract;
	public GameObject comicPreview;
	public bool hasInstruction;
	public bool hasBinstruction;
	public string instruction;
	public string bInstruction;
	public bool hasAutoCannon;
	/// <summary>
	/// Kept as a float so that ballsSpawned / totalSpawned in getBlock divides as floating point
	/// instead of truncating to zero.
	/// </summary>
	private float ballsSpawned;
	private int totalSpawned;
	private int blockDestVal;
	private int toSpawnAcross;
	private int spawnValue;
	private float ballSpawnChance;
	private bool ballSpawned;
	/// <summary>
	/// Set in init from blocksToSpawn and penguinsToSave and exposed through getPenguinSpawnOn.
	/// </summary>
	private int penguinSpawnOn;
	/// <summary>
	/// Holds the totalSpawned value at the last forced extra ball, so that more than 10 spawns must
	/// pass before the next one.
	/// </summary>
	private int lastBoostVal;
	/// <summary>
	/// Set to -1 by init, so the first getBlock call always treats its row as new.
	/// </summary>
	private int lastRowVal;
	public int ballCountOnRow;
	public bool ballSpawnedOnRow;
	public GameObject [] boss;
	public int bossVal;
	public float hypeMult;
	public bool orangePenguin;
	public bool rocketLevel;
	public float rocketLevelFollowHeight;
	public bool rocketLevelFollowAdjust;
	public bool climbingMode;

	public int totalBlocks;
	public int nonBallBlocks;
	public int platBubbleGenRate;
	public int platformStrength;
	public float cannonBubbleSpeed;
	public float cannonSpeedIncreasePer;
	public float cannonIncreaseWait;
	private float modStartXPos;
	public Vector2 cannonBubbleStrength;
	public Vector2 cannonBubblesPerWave;

	public void init(){
		GameController gm = GameController.getGameController ();

		// Checks the flag on gm.currentLevel, but the layout and breakable set read below come
		// from this instance's fixedLevelNumber and breakableBoard.
		if (gm.currentLevel.fixedLevel) {
			string[,] levelInfo = LevelSets.getLevel (fixedLevelNumber);
			string[,] breakableInfo = BreakableSets.getBreakableSet (breakableBoard);

			int penCount = 0;
			int boxCount = 0;

			// Counts are per cell and case-sensitive. A cell with "!" adds a penguin, and so does
			// one with "f" or "F", so a cell holding both "!" and "f" counts twice. A cell with
			// "#MC", "BP" or "#LC" adds one box.
			for (int i = 0; i < levelInfo.GetLength (0); i++) {
				for (int j = 0; j < levelInfo.GetLength (1); j++) {
					if (levelInfo [i, j].Contains ("!")) {
						penCount = penCount + 1;
					}

					if (levelInfo [i, j].Contains ("f") || levelInfo [i, j].Contains ("F")) {
						penCount = penCount + 1;
					}

					if (levelInfo [i, j].Contains ("#MC") || levelInfo [i, j].Contains("BP") || levelInfo[i,j].Contains("#LC")) {
						Debug.Log (levelInfo [i, j]);
						boxCount = boxCount + 1;
					}
				}
			}

			// Ice fields add their big and small counts only when the breakable set exists, and
			// iceFields must then be assigned.
			if (breakableInfo != null) {
				for (int i = 0; i < iceFields.Length; i++) {
					penCount = penCount + iceFields [i].bigCount;
					penCount = penCount + iceFields [i].smallCount;
				}
			}

			// Robo levels replace blocksToSpawn with the box count, so every progress ratio is
			// measured against the boxes in the layout.
			if (roboLevel) {
				blocksToSpawn = boxCount;
				Debug.Log ("Blocks to spawn set at " + blocksToSpawn);
			}

			penguinsToSave = penCount;
		}

		// In the runtime builder's edit mode, the builder's penguin count overrides any count
		// taken above.
		if (GameController.getGameController ().testLevelSet && RTLevelBuilder.getBuilder () != null) {
			if (RTLevelBuilder.getBuilder ().RTEditMode) {
				penguinsToSave = RTLevelBuilder.getBuilder ().penguinsToSave;
			}
		}

		blockDestVal = blockStartingValue;
		lastBoostVal = 0;
		totalBlocks = 0;

		// Gives the spacing between penguins. With 100 blocks and 4 penguins it is 100 / 4.5 =
		// 22.2, truncated to 22. With 0 penguins it is 200, and equal counts give 1.
		if (blocksToSpawn == penguinsToSave) {
			penguinSpawnOn = 1;
		} else {
			penguinSpawnOn = (int)(blocksToSpawn / (0.5f + penguinsToSave));
		}

		chargeLevels = new int[4]{fireCharge,iceCharge,natureCharge,lightningCharge};

		// Limits the widest row to the board width and forces at least one ball per row before any
		// spawning uses them.
		if (maxAcrossCount > bricksAcross) {
			maxAcrossCount = bricksAcross;
		}

		if (maxBallsPerRow <= 0) {
			maxBallsPerRow = 1;
		}

		lastRowVal = -1;
		// For example, a startXposition of 0.5 gives -1.5, which getStartXPos returns.
		modStartXPos = startXposition * -3;
	}

	public GameObject getBlock(GameController gm, int currentRow, int xLoc, int yLoc, bool machineGen = false,bool allowMachine = true){
		// Climbing mode skips the weighted pick and always counts the bubble toward both
		// totalBlocks and totalSpawned.
		if (gm.currentLevel.climbingMode) {
			GameObject toRet = Instantiate (gm.climbingBubble);
			totalBlocks++;
			totalSpawned++;

			return toRet;
		}

		// Turns the probability into list slots, so a chance of 0.12 becomes 12 of the 100.
		float ballSpawn = getBallSpawnChance () * 100;
		GameObject toSpawn = null;
	
		// A new row resets the ball tracking. On the same row, once maxBallsPerRow balls exist,
		// the ball weight drops to zero. ballSpawnedOnRow also blocks the big-shape kinds below.
		if (currentRow != lastRowVal) {
			ballSpawnedOnRow = false;
			ballCountOnRow = 0;
		} else {
			if (ballSpawnedOnRow && ballCountOnRow >= maxBallsPerRow) {
				ballSpawn = 0;
			}
		}

		lastRowVal = currentRow;

		// Picks an index from 0 to 99 into the slot list built below.
		int randomInt = UnityEngine.Random.Range (0, 100);
		List<int> spawnList = new List<int> ();

		// Each call appends the kind code count times, so a weight is its number of slots out of
		// 100; fractional chances are truncated, so 7.9 becomes 7.
		addToList (1, (int)ballSpawn, spawnList);
		addToList (2, (int)horizSpawnChance, spawnList);
		addToList (3, (int)multiShotChance, spawnList);
		addToList (4, (int)oneSideBrickChance, spawnList);

		// Machine-made spawns never get kinds 5, 6, 7, 12, 13 or 14. Most of these also need
		// interior coordinates and a false blockerCheck, while the saw only needs a false
		// lowerCheck.
		if (!machineGen) {
			if (!ballSpawnedOnRow && bigCircleChance > 0 && xLoc > 0 && yLoc > 0 && yLoc < bricksAcross - 1 && !gm.blockerCheck (xLoc, yLoc, true)) {
				addToList (5, (int)bigCircleChance, spawnList);
			}

			if (nonConstBigCircleChance > 0 && xLoc > 0 && yLoc > 0 && yLoc < bricksAcross - 1) {
				addToList (6, (int)nonConstBigCircleChance, spawnList);
			}

			if (!ballSpawnedOnRow && horizMoverChance > 0 && xLoc > 0 && yLoc < bricksAcross - 1 && !gm.blockerCheck (xLoc, yLoc, true)) {
				addToList (7, (int)horizMoverChance, spawnList);
			}

			if (!ballSpawnedOnRow && platform3cannonChance > 0 && xLoc > 0 && yLoc > 0 && yLoc < bricksAcross - 1 && !gm.blockerCheck (xLoc, yLoc, true)) {
				addToList (12, (int)platform3cannonChance, spawnList);
			}

			if(sawChance > 0 && !gm.lowerCheck(xLoc,yLoc,true)) {
				addToList(13,(int)sawChance,spawnList);
			}

			if (!ballSpawnedOnRow && platform3GiveChance > 0 && xLoc > 0 && yLoc > 0 && yLoc < bricksAcross - 1 && !gm.blockerCheck (xLoc, yLoc, true)) {
				addToList (14, (int)platform3GiveChance, spawnList);
			}
		}


		addToList (8, (int)giveBlockChance, spawnList);
		addToList (9, (int)vanishBlockChance, spawnList);
		addToList (10, (int)questionBrickSpawnChance, spawnList);
		addToList (11, (int)coinSpawnChance, spawnList);
		addToList (15, (int)grapeSpawnChance, spawnList);
		addToList (16, (int)wrapperChance, spawnList);
		if (allowMachine) {
			addToList (17, (int)jamMachineChance, spawnList);
		}
		addToList (18, (int)redWrapperChance, spawnList);
		addToList (19,(int)jamMachineNonBig,spawnList);
		addToList (20,(int)cloudBubbleChance,spawnList);
		addToList (21, (int)pinkBlockChance,spawnList);
		addToList (22, (int)yellowBlockChance,spawnList);
		addToList (23, (int)grapeBlockChance,spawnList);
		addToList (24, (int)dragonFireChance,spawnList);
		// Fills the rest with kind 0, the standard block. If the weights total 30, there are 70
		// standard slots. If they total more than 100, nothing is added and codes past index 99
		// can never be picked; with 60 + 50, the last 10 slots are unreachable.
		addToList (0, 100 - spawnList.Count, spawnList);

		int spawnKind = spawnList [randomInt];

		// Refreshes the block value from current progress before any branch uses it.
		blockDestVal = getBlockValue();

		// A forced extra ball overrides the random pick once more than 10 spawns have passed since
		// the last one and balls are under 8% of all spawns. With 12 spawned, lastBoostVal 0 and
		// no balls, 0/12 < 0.08 forces a ball. On the first call, && stops before the ratio is
		// computed.
		if (!preventBonusSpawns && (totalSpawned - lastBoostVal) > 10 && (ballsSpawned / totalSpawned) < .08f) {
			if (orangePenguin) {
				toSpawn = Instantiate (gm.orangeExtraBall);
			} else {
				toSpawn = Instantiate (gm.extraBall);
			}
			toSpawn.GetComponent<ExtraBallControl> ().init (0, gm);
			ballsSpawned++;
			lastBoostVal = totalSpawned;
			ballCountOnRow++;
			ballSpawnedOnRow = true;
		} else if (spawnKind == 1) {
			if (orangePenguin) {
				toSpawn = Instantiate (gm.orangeExtraBall);
			} else {
				toSpawn = Instantiate (gm.extraBall);
			}
			toSpawn.GetComponent<ExtraBallControl> ().init (0, gm);
			ballSpawnedOnRow = true;
			ballCountOnRow++;
			ballsSpawned++;
		}else if (spawnKind == 2) {
			int randomSpawn = UnityEngine.Random.Range (0, 2);
			GameObject spawner = null;

			if (randomSpawn == 0) {
				spawner = gm.horizBlock;
			} else {
				spawner = gm.vertBlock;
			}

			toSpawn = Instantiate (spawner);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 3) {
			toSpawn = Instantiate (gm.multiShotBlock);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 4) {
			// Spawning this brick calls addToBlocksDestroyed right away, not when the brick is
			// hit.
			gm.addToBlocksDestroyed ();
			toSpawn = Instantiate (gm.brickBlock);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 5 || spawnKind == 6) {
			toSpawn = Instantiate (gm.bigCircle);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal * 2, gm);
		} else if (spawnKind == 7) {
			// The horizontal mover is an ordinary standard block flagged with horizMove and big
			// after init.
			toSpawn = Instantiate (getStandardBlock (gm));
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
			toSpawn.GetComponent<BoxControl> ().horizMove = true;
			toSpawn.GetComponent<BoxControl> ().big = true;
		} else if (spawnKind == 8) {
			toSpawn = Instantiate (gm.giveBlock);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 9) {
			toSpawn = Instantiate (gm.vanishBlock);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 10) {
			toSpawn = Instantiate (getStandardBlock (gm));
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
			toSpawn.GetComponent<BoxControl> ().questionBox = true;
		} else if (spawnKind == 11) {
			toSpawn = Instantiate (gm.coinBrick);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 12) {
			toSpawn = Instantiate (gm.cannon3Machine);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
			// Cannon machines get half the block value by integer division, so 15 gives 7, and are
			// registered with addMachine.
			toSpawn.GetComponent<Machine>().machineInit(blockDestVal/2);
			gm.addMachine (toSpawn);
		} else if (spawnKind == 13) {
			toSpawn = Instantiate (gm.sawPlatform);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 14) {
			toSpawn = Instantiate (gm.cannon3MachineGive);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
			toSpawn.GetComponent<Machine>().machineInit(blockDestVal/2);
			gm.addMachine (toSpawn);
		} else if (spawnKind == 15) {
			toSpawn = Instantiate (gm.grapeBomb);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 16) {
			toSpawn = Instantiate (gm.candyWrapper);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 17) {
			// regularMode only chooses between the two jam machine prefabs; both are registered as
			// machines.
			if (regularMode) {
				toSpawn = Instantiate (gm.jamMachineReg);
			} else {
				toSpawn = Instantiate (gm.jamMachine);
			}
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
			gm.addMachine (toSpawn);
		} else if (spawnKind == 18) {
			toSpawn = Instantiate (gm.redCandyWrapper);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 19) {
			// Kind 19 uses the regular jam machine with big cleared after init.
			toSpawn = Instantiate (gm.jamMachineReg);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
			toSpawn.GetComponent<BoxControl> ().big = false;
			gm.addMachine (toSpawn);
		} else if (spawnKind == 20) {
			toSpawn = Instantiate (gm.cloudBubble);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
			gm.addCloudBubble (toSpawn);
		} else if (spawnKind == 21) {
			toSpawn = Instantiate (gm.pinkBlock);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 22) {
			toSpawn = Instantiate (gm.yellowBlock);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 23) {
			toSpawn = Instantiate (gm.grapeBlock);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else if (spawnKind == 24) {
			toSpawn = Instantiate (gm.dragonFireBubble);
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		} else {
			toSpawn = Instantiate (getStandardBlock (gm));
			toSpawn.GetComponent<BoxControl> ().init (blockDestVal, gm);
		}


		// Only objects whose Box reports trueBox advance totalBlocks, the progress counter for
		// every curve, while totalSpawned counts all objects. The Box component must exist on
		// every prefab.
		if (toSpawn.GetComponent<Box>().trueBox) {
			totalBlocks++;
		}

		totalSpawned++;


		return toSpawn;
	}

	/// <summary>
	/// A rate of 0 counts as unset and falls back to 3.
	/// </summary>
	public int getPlatformBubbleGen(){
		if (platBubbleGenRate == 0) {
			return 3;
		} else {
			return platBubbleGenRate; 
		}
	}

	/// <summary>
	/// Any pink chance above zero switches every standard, question and horizontal-mover block to
	/// the pink prefab.
	/// </summary>
	private GameObject getStandardBlock(GameController gm){
		if (pinkBlockChance > 0) {
			return gm.pinkBlock;
		} else {
			return gm.blueBlock;
		}
	}

	/// <summary>
	/// Lets other code advance the progress counter used by the curve getters.
	/// </summary>
	public void addBlock(){
		totalBlocks++;
	}

	/// <summary>
	/// Returns the field as set in the inspector or by other code; nothing here updates it.
	/// </summary>
	public int getNonBallBlocks(){
		return nonBallBlocks;
	}

	public int getTotalBlocks(){
		return totalBlocks;
	}

	public int getPenguinSpawnOn(){
		return penguinSpawnOn;
	}

	/// <summary>
	/// Each test is a case-sensitive substring match and the first match wins. "RW" is tested
	/// before "W", and "BP" returns null before "B" is reached. Any code containing "n" returns the
	/// blue block. A leading space means an empty cell.
	/// </summary>
	public static GameObject getBlockType(string val,GameController gm){
		if (val.Substring(0,1) == " ") {
			return null;
		}


		if (val.Contains ("n")) {
			return gm.blueBlock;
		} else if (val.Contains ("RW")) {
			return gm.redCandyWrapper;
		} else if (val.Contains ("W")) {
			return gm.candyWrapper;
		} else if (val.Contains ("c")) {
			return gm.coinBrick;
		} else if (val.Contains ("b")) {
			return gm.extraBall;
		} else if (val.Contains ("r")) {
			return gm.redBirdBall;
		} else if (val.Contains ("H")) {
			return gm.horizBlock;
		} else if (val.Contains ("V")) {
			return gm.vertBlock;
		} else if (val.Contains ("M")) {
			return gm.multiShotBlock;
		} else if (val.Contains ("V")) {
			return gm.vanishBlock;
		} else if (val.Contains ("BP")) {
			return null;
		} else if (val.Contains ("B")) {
			return gm.bigCircle;
		} else if (val.Contains ("C3")) {
			return gm.cannon3Machine;
		} else if (val.Contains ("C4")) {
			return gm.cannon3MachineGive;
		} else if (val.Contains ("S")) {
			return gm.sawPlatform;
		} else if (val.Contains ("P")) {
			return gm.yellowPenguinBlock;
		} else if (val.Contains ("f")) {
			return gm.yellowStuckPenguin;
		} else if (val.Contains ("J")) {
			return gm.jamMachine;
		} else if (val.Contains ("F")) {
			return gm.fatterPenguin;
		} else if (val.Contains ("g")) {
			return gm.grapeBomb;
		} else if (val.Contains ("R")) {
			return gm.rocketPenguin;
		} else if (val.Contains ("O")) {
			return gm.portal;
		} else if (val.Contains ("L")) {
			return gm.cloudBubble;
		} else if(val.Contains("N")) {
			return gm.pinkBlock;
		} else if (val.Contains("Y")) {
			return gm.cloudBubble;
		} else if (val.Contains("G")) {
			return gm.cloudBubble;
		} else if (val.Contains("d")) {
			return gm.dragonFireBubble;
		} else if (val.Contains("t")) {
			return gm.pinkBlock;
		} else if (val.Contains("y")) {
			return gm.grapeBlock;
		} else if (val.Contains("u")) {
			return gm.yellowBlock;
		}

		return null;
	}

	/// <summary>
	/// Only an "i" in the code returns the pooled breakable ice; anything else returns null.
	/// </summary>
	public GameObject getBreakable(string val,GameController gm){
		if (val.Contains ("i")) {
			return AssetPool.getPool ().breakableIce;
		}

		return null;
	}

	/// <summary>
	/// "4" is checked first, so a code containing both "4" and "2" gives the disco penguin.
	/// </summary>
	public GameObject getHiddenPeng(string val,GameController gm){
		if (val.Contains ("4")) {
			return AssetPool.getPool ().disco4peng;
		} else if (val.Contains ("2")) {
			return AssetPool.getPool ().yelloPeng;
		} else {
			return null;
		}
	}



	/// <summary>
	/// A count of zero or less appends nothing, which is why the kind 0 padding in getBlock adds
	/// nothing when the weights already fill 100 slots.
	/// </summary>
	private void addToList(int val,int count, List<int> list){
		for (int i = 0; i < count; i++) {
			list.Add (val);
		}
	}

	/// <summary>
	/// For example, with a start of 3, a max of 7 and a curve value of 0.5, the count is 3 +
	/// (int)(4 * 0.5) = 5, then it is clamped between the start and the max. The ratio uses float
	/// division, so a blocksToSpawn of 0 throws no exception.
	/// </summary>
	public int getBlocksAcrossToSpawn(){
		toSpawnAcross = startingAcrossCount	+ (int)((maxAcrossCount-startingAcrossCount) * blockAcrossCurve.Evaluate((float)totalBlocks/(float)blocksToSpawn));

		if (toSpawnAcross < startingAcrossCount) {
			toSpawnAcross = startingAcrossCount;
		}

		if (toSpawnAcross > maxAcrossCount) {
			toSpawnAcross = maxAcrossCount;
		}

		return toSpawnAcross;
	}

	/// <summary>
	/// For example, a max of 50 and a curve value of 0.3 give 15, which is then clamped between
	/// blockStartingValue and maxBlockValue.
	/// </summary>
	public int getBlockValue(){
		spawnValue = (int)(maxBlockValue * blockValueCurve.Evaluate((float)totalBlocks / (float)blocksToSpawn));

		if (spawnValue < blockStartingValue) {
			spawnValue = blockStartingValue;
		}
		if (spawnValue > maxBlockValue) {
			spawnValue = maxBlockValue;
		}

		return spawnValue;
	}

	/// <summary>
	/// For example, a min of 0.05, a max of 0.15 and a curve value of 0.5 give 0.10, which becomes
	/// 10 ball slots in getBlock.
	/// </summary>
	public float getBallSpawnChance(){
		ballSpawnChance = minBallSpawnProb + ((maxBallSpawnProb - minBallSpawnProb) * ballSpawnCurve.Evaluate ((float)totalBlocks / (float)blocksToSpawn));

		if (ballSpawnChance < minBallSpawnProb) {
			ballSpawnChance = minBallSpawnProb;
		}

		if (ballSpawnChance > maxBallSpawnProb) {
			ballSpawnChance = maxBallSpawnProb;
		}

		return ballSpawnChance;
	}

	public float getStartXPos(){
		return modStartXPos;
	}


	public int getTotalSpawned(){
		return totalSpawned;
	}

	/// <summary>
	/// Returns the stored array itself, so changes made by a caller change the levels for every
	/// later caller.
	/// </summary>
	public int[] getChargeLevels(){
		return chargeLevels;
	}
}
