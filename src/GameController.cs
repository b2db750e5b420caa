/*
 * Runs one level of a ball-bouncing block game: startLevel or restart clears shared state, copies
 * the level prefab and sizes the board, and runBeginEvents plays the opening banner, preview or
 * card unlock before opening input. Update turns a press into an aim and a release into a volley
 * count; FixedUpdate launches that volley one ball at a time through fireBall, and returnBall
 * counts balls back until the turn ends. The turn end runs the mode's own coroutine, which rates
 * the shot, waits for pops and homing to settle, then drops new blocks, scrolls the fixed layout
 * or advances the rocket, and reopens touchOpen. Board state lives in the boxLocs grid, row 0 at
 * the bottom, and in the bubbles and trueBubbles lists, while flags such as spawningBlocks,
 * runningContinue and gameOver keep coroutines from overlapping. A level ends through
 * showFireWorks and runSuccess, or through runContinue, whose panel leads to runBuyContinue or
 * runLoss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// As an InputLockable, setLockInput here only sets pauseActive, and while that is true and no
/// previewer is open, Update ignores aiming and firing.
/// </summary>
public class GameController : MonoBehaviour, InputLockable {
   /// <summary>
   /// When testLevelSet is true, loadLevel ignores the level it is asked for and loads testLevel
   /// instead, read as a 1-based number; the runtime level builder hooks in Update, quickBubbleAdd,
   /// setBlockSpawn and runSetLoop also act only when it is set.
   /// </summary>
   public bool testLevelSet = false;
   public int testLevel;
   /// <summary>
   /// Callback for areaSearch, which passes the row and column of each empty grid cell around a
   /// box.
   /// </summary>
   public delegate void ReceiveCoords(int x, int y);
   /// <summary>
   /// Callback type used by createEffect to act on the object found in a grid cell.
   /// </summary>
   public delegate void ReceiveGameObject(GameObject go);
   /// <summary>
   /// Entries in resetList are called at the start of every resetFields, so other objects can clear
   /// their own state when a level starts or restarts.
   /// </summary>
   public delegate void ResetDel();
   public delegate void onHomingComplete();

   public GameData gameData;
   public PlatformLevels platforms;
   public Vector3 startPos;
   public SoundStorage soundStorage;
   public TweenScale levelLabelParent;
   public TMPro.TextMeshPro gameLevelLabel;
   public UILabel coinLevelLabel;
   public BounceLabel bounceLabel;
   public GameObject bounceCenter;
   public StarBar starBar;
   public GameObject pointBar;
   /// <summary>
   /// Lower edge of the play window in world y; outside climbing mode, a press below it neither
   /// updates the aim nor draws the preview line.
   /// </summary>
   public float gameWindowTop;
   public float gameWindowBot;
   /// <summary>
   /// Base grid layout for a six-wide board: the left edge, the top row position and one cell's
   /// size. startLevel copies them into the mod fields and scales those for wider or taller boards.
   /// </summary>
   public float screenLeft;
   public float screenTop;
   public float brickHeight;
   public float brickWidth;
   public TweenPosition brickParent;
   public BrickMover brickMover;
   public List<GameObject> bossBubbles;

   public GameObject coinBrick;
   public GameObject greenBlock;
   public GameObject blueBlock;
   public GameObject lightningStandardBlock;
   public GameObject bigCircle;
   public GameObject blackBox;
   public GameObject horizBlock;
   public GameObject vertBlock;
   public GameObject multiShotBlock;
   public GameObject brickBlock;
   public GameObject giveBlock;
   public GameObject grapeBomb;
   public GameObject jamMachine;
   public GameObject jamMachineReg;
   public GameObject candyWrapper;
   public GameObject redCandyWrapper;
   public GameObject jamBubble;
   public GameObject cloudBubble;

   public GameObject pinkBlock;
   public GameObject yellowBlock;

   public GameObject grapeBlock;
   public GameObject dragonFireBubble;
   public GameObject vanishBlock;
   public GameObject yellowPenguinBlock;
   public GameObject extraBall;
   public GameObject orangeExtraBall;

   public GameObject redBirdBall;
   public GameObject pandaBall;
   public GameObject cannon3Machine;
   public GameObject cannon3MachineGive;
   public GameObject sawPlatform;
   public GameObject lightNode;
   public GameObject lightCore;
   public GameObject matrixNode;
   public GameObject matrixCore;
   public GameObject portal;
   public GameObject rocketPenguin;



   public GameObject blueBird;
   public GameObject blueBirdCanon;
   public GameObject redBird;
   public GameObject panda;
   public GameObject fatPenguin;
   public GameObject fatterPenguin;

   public GameObject yellowStuckPenguin;

   /// <summary>
   /// Aim line drawer; Update hides it whenever an aim is cancelled or a shot is released.
   /// </summary>
   public PreviewControl previewBall;

   public TweenScale successTween;
   public GameObject fireWorks;

   /// <summary>
   /// Idle projectiles per type, waiting at the launch point; fireBall dequeues from here and
   /// returnBall enqueues the ball again, so a ball is reused rather than re-created each shot.
   /// </summary>
   public Dictionary<ProjectileType, Queue<GameObject>> balls = new Dictionary<ProjectileType, Queue<GameObject>>();
   /// <summary>
   /// How many projectiles of each type the player owns; on release, Update sets ballsToFire to
   /// this count minus ballsActive for the current type.
   /// </summary>
   public Dictionary<ProjectileType, int> ballCounts = new Dictionary<ProjectileType, int>();
   /// <summary>
   /// bubbles holds every registered board object; trueBubbles holds only those whose Box.trueBox
   /// is set, which are the ones the turn and clear checks count.
   /// </summary>
   public List<GameObject> bubbles = new List<GameObject>();
   public List<GameObject> trueBubbles = new List<GameObject>();
   /// <summary>
   /// Every projectile instance made per type, flying or idle; clearLevelMaterial destroys them
   /// all, and the power-up code walks the current type's list to change ball strength.
   /// </summary>
   public Dictionary<ProjectileType, List<GameObject>> activeBallDict = new Dictionary<ProjectileType, List<GameObject>>();

   public float fWidth = 9.0f;
   public Vector2 maxAngle;
   public Vector3 fixedLevelToVector;

   /// <summary>
   /// Set on each release; receiveFirstBack uses it so only the first ball back from that volley
   /// moves startPos.
   /// </summary>
   bool ballLaunched = false;
   public bool gameOver = false;

   public SuccessFailPanel sfPanel;

   public FailContinuePanel failContPanel;
   public TweenPosition uiTop;
   public PowerupBar powerupBar;
   /// <summary>
   /// Board grid indexed [row, column] with row 0 lowest on screen: setInstance places row i at
   /// modTop plus i rows, blockSpawn fills the top row, and moveArrayValsDown moves rows toward 0.
   /// It starts as 15 by 15 and setBlockSpawn resizes it to the level layout.
   /// </summary>
   GameObject[,] boxLocs;
   /// <summary>
   /// Same shape as boxLocs, holding machine node objects; a filled cell stops a row from counting
   /// as cleared in the move-down scans.
   /// </summary>
   GameObject[,] matrixLocs;

   /// <summary>
   /// Set in Awake and returned by getGameController; runSetLoop and initBox pass it to box code.
   /// </summary>
   private static GameController gm;


   /// <summary>
   /// Live copy of the level prefab; startLevel and restart destroy it and make a fresh one.
   /// </summary>
   public LevelControl currentLevel;
   int leftPowerupCount;
   int rightPowerupCount;

   /// <summary>
   /// Type fired on release. The power-up setters change it, and registerOneShotDestroy and
   /// resetPowerups set it back to blue.
   /// </summary>
   public ProjectileType currentProjType;

   public GameObject walls;
   public BoxCollider2D leftWall;
   public BoxCollider2D rightWall;
   public BaseLine baseLine;
   public GameObject UITop;
   public GameObject shooterBar;
   public GameObject statusBar;
   public GameObject buttonBar;
   GameObject groundBaseInst;
   GameObject gradInst;

   /// <summary>
   /// FixedUpdate does nothing and checkMoveDown stops early while this is false; it is set once
   /// play or a preview opens.
   /// </summary>
   public bool gameStarted = false;

   /// <summary>
   /// 0-based index of the open level, used for the saved keys, resource loading and card unlocks.
   /// </summary>
   public int currentLevelOpen = 0;

   /// <summary>
   /// Bounces in the current turn, raised by addBounce; runHypeText rates the turn by it and then
   /// clears it.
   /// </summary>
   public int bouncesDone = 0;

   public GameObject previewBase;

   public Vector3 originalStartPos;

   /// <summary>
   /// Scaled copies of the layout values, reset in startLevel from the base ones and then changed
   /// by board width, breakable boards and mode.
   /// </summary>
   public float modBrickWidth;
   public float modBrickHeight;
   public float modScreenLeft;
   public float sizeMod;
   public float modTop;
   /// <summary>
   /// Shots left in fixed and regular modes; Update refuses new aims at zero, and each release and
   /// each climber hit takes one.
   /// </summary>
   public int moves;

   AudioPlayer.Sound mainMusic;
   AudioPlayer.Sound winMusic;
   AudioPlayer.Sound failMusic;

   public GameObject previewButton;
   public InteractData previewer;
   public GameObject blockDropAnnounce;
   public GameObject nonStopAnnounce;
   public GameObject saveAnnounce;
   public GameObject rocketAnnounce;
   public GameObject bossAnnounce;
   public GameObject climberAnnounce;
   public GameObject peppermintAnnounce;

   public GameObject yellowPenguinHighlight;

   public GameObject flyingEmbers;
   GameObject embersInst;

   public GameObject autoCannon;
   GameObject autoCannonInst;
   GameObject currentProjectile;

   public GameObject UIRoot;

   public BubbleBar bubbleBar;
   public RocketeerDistance rocketDistance;

   /// <summary>
   /// Score of this attempt; the star bar is updated whenever it changes.
   /// </summary>
   public int currentPoints;

   public GameObject topWall;
   public Vector3[] topWallPos;

   public GameObject rbsInst;
   int musicOption;

   /// <summary>
   /// Star power and best saved score as they stood when the level was started, used by
   /// setStarsToGive to tell new stars from old.
   /// </summary>
   public int startingStarPower;
   public int startingLevelScore;

   public UILabel announceLabel;
   public GameObject ballCollector;
   public TweenPosition announceTween;

   public CardManager cardManager;

   public List<ResetDel> resetList = new List<ResetDel>();
   public List<GameObject> sideCannonInst;

   public GameObject rocketBaseDestroyer;

   GameObject comicPreview;

   /// <summary>
   /// Side-cannon firing in FixedUpdate waits until one second after this time.
   /// </summary>
   float cannonGenTime = 0f;

   /// <summary>
   /// Holds off non-stop spawning in FixedUpdate until the opening sequence is finished.
   /// </summary>
   bool bossDropOpen = false;

   private float standardBoundsTop = 5.35f;
   public GameObject firstBackPuff;
   /// <summary>
   /// Seconds between launches in a volley; startLevel copies the blue value, or the longer orange
   /// one on orange penguin levels, into timeToWait.
   /// </summary>
   private float timeToWaitBlue = 0.021f;
   private float timeToWaitOrange = 0.06f;

   public GameObject instructionAnnounce;
   public GameObject instructionBlockAnnounce;

   /// <summary>
   /// True while the card unlock shows; showPowerupUnlock waits on it and clearPreviewer clears it.
   /// </summary>
   bool doingUnlock = false;
   public GameObject loopedEffect;
   /// <summary>
   /// Lets Update take aim input while a previewer is open.
   /// </summary>
   public bool previewExempt = false;
   /// <summary>
   /// FixedUpdate returns at once until this and gameStarted are true; resetFields clears it.
   /// </summary>
   public bool canMove = false;
   bool previewFired = false;
   float lastPreviewFire = 0f;
   public float widthToBeSeen;

   bool showLine = false;
   float boundsMod;
   /// <summary>
   /// While true, Update keeps currentAngle as set by setCannonAutoTarget instead of deriving it
   /// from the pointer.
   /// </summary>
   bool cannonAutoTarget = false;

   private float timeToWait = 0.021f;
   public float blockSpeedMod = 1f;
   /// <summary>
   /// Set through setPauseActive or setLockInput; Update ignores aiming while it is true and no
   /// previewer is open.
   /// </summary>
   public bool pauseActive = false;
   public int trueBubbleCount;
   public GameObject truebubble1;
   /// <summary>
   /// Depth offset that fireBall grows by .1 per launch and adds to startFiringPos, so the balls of
   /// one volley start at z, z+.1, z+.3, z+.6 and so on rather than sharing a depth.
   /// </summary>
   Vector3 zChangePos = new Vector3();
   float highestPoint = 0f;
   public int ballsActiveBlue;
   public int ballsActiveRed;
   public int ballsActivePanda;
   public bool pressedDown = false;
   /// <summary>
   /// Main input gate: without a previewer, Update ignores the pointer while it is false; turn-end
   /// code reopens it.
   /// </summary>
   public bool touchOpen = false;
   public bool mouseSetDown = false;
   /// <summary>
   /// True from release until every ball of the volley has been launched.
   /// </summary>
   public bool startFiring = false;
   /// <summary>
   /// ballsLaunched counts launches in the running volley, and ballsToFire is how many it should
   /// reach.
   /// </summary>
   public int ballsLaunched;
   public int currentTotalBalls;
   public int ballCount;
   public int ballsToFire;
   /// <summary>
   /// Type the running volley launches, fixed at release so that a mid-volley switch does not
   /// change it.
   /// </summary>
   public ProjectileType typeToFire;
   /// <summary>
   /// A volley ends when ballsReturned plus ballsRestrained reaches ballsToFire; restrainBall and
   /// releaseBalls move balls in and out of the restrained count.
   /// </summary>
   public int ballsReturned;
   public int ballsRestrained;
   public Dictionary<ProjectileType, int> ballsActive;
   /// <summary>
   /// True blocks destroyed in the level outside the cannon phase; the win and spawn checks compare
   /// it with blocksToSpawn plus extraBubblesSpawned.
   /// </summary>
   public int blocksDestroyed;
   public BounceLabel bestBounces;
   int bestBounceCount;
   /// <summary>
   /// Depth added to returning and collected balls; each return, collection or add bumps it by .05
   /// so balls waiting at the launch point sit at distinct depths.
   /// </summary>
   public Vector3 zOffset = new Vector3();
   bool lastBallReturned = false;
   bool checkingRegMode = false;
   public TMPro.TextMeshPro hypeText;
   public GameObject goodSmoke;
   public GameObject dragonFlames;
   public GameObject fanfareEffect;

   /// <summary>
   /// Rows already scrolled below the board on fixed levels; moveDownCore starts its scan here and
   /// checkMoveDown rebuilds bubblesInView from this row.
   /// </summary>
   public int clearedCount;
   /// <summary>
   /// Row and column of the last cell that stopped moveDownCore's scan.
   /// </summary>
   public int xStuck;
   public int yStuck;
   int lastClearedCount;

   /// <summary>
   /// Rows moveDownCore has scrolled the board in this attempt.
   /// </summary>
   int amountMoved = 0;
   public GameObject stalledObject;
   public List<GameObject> bubblesInView;
   public bool checkingMoveDown = false;

   public bool moveDownDisco = false;

   /// <summary>
   /// First row the save-all scan in checkMoveDown starts from; it moves up by the rows scrolled
   /// each turn.
   /// </summary>
   int clearAllCurrentPos = 0;

   /// <summary>
   /// Set while rocketLevelChecks runs, so a second call returns at once.
   /// </summary>
   public bool doingRocketLevelChecks = false;
   public float lastRocketLevelCheck = 0f;
   int rocketPenguinMax = 0;
   public RocketPenguin rocketPengInst;

   public int bubblesInViewCount;
   public GameObject[] hypeEffects;
   public GameObject perfectText;
   public GameObject perfectBonusText;

   bool success = false;

   float lastSmokePuff;
   bool receivedFirstBack = false;

   float lastBallReturnTime = 0f;

   public GameObject rbBlank;
   public GameObject bBlank;
   public GameObject panBlank;

   float lastSpawned = 0f;
   int blockSpawnCount = 0;

   bool bInstructionDone = false;

   /// <summary>
   /// True while blockSpawn runs; further calls return at once.
   /// </summary>
   bool spawningBlocks = false;
   float cannonSpawnedMoveSpeed = 0.5f;

   bool creatingClimbingBubble = false;
   float lastClimbingBubbleSpawnPos = 0f;
   /// <summary>
   /// Bubbles a cannon spawned that are still at zero scale, waiting to grow; see
   /// formMachineBubbleDelay.
   /// </summary>
   List<GameObject> machineFormingList;
   Vector3 machineFormingScale;

   public Vector3 previewBubbleSpawnPos;
   public GameObject cannonPiece;
   public GameObject cannonPieceLeft;
   public GameObject cannonPieceRight;
   public GameObject walrusJumper;
   public GameObject[] cannonPieces;

   public AnimationCurve cannonPieceCurve;
   public CannonBar cannonBar;

   AudioPlayer.Sound intenseInst;
   float platformCreatedTime = 0f;
   bool platformsCreated = false;
   bool cannonPause = false;
   public GameObject lowestBlock;
   public AnimationCurve blockDropCurve;

   float lastArrayDownMove;

   public Vector3 startFiringPos;

   float waited = 0f;
   public Vector2 currentAngle;
   /// <summary>
   /// Gravity handed to side-cannon bubbles, raised by gravInc on each shot.
   /// </summary>
   float currentFreeBubbleGrav = 0f;
   public int boxesCount;
   bool rocketShifting = false;

   public float lastLaunch = 0f;
   public Vector3 launchAngle;
   bool runningSuccess = false;
   public CardUnlock cardUnlock;

   bool nextLevelPressed = false;
   /// <summary>
   /// True from the start of runContinue until a bought continue resumes; blockSpawn,
   /// shiftBoxesDown and rocketLevelChecks stand down while it is set.
   /// </summary>
   public bool runningContinue = false;
   public bool homingFlyingTrue = false;
   public bool timeWait = false;
   /// <summary>
   /// Continues bought in this attempt, passed to the fail panel.
   /// </summary>
   int buyContinueCount = 0;

   /// <summary>
   /// Objects runContinue locks and runBuyContinue unlocks: the brick mover and each drop mover
   /// that blockSpawn makes.
   /// </summary>
   List<InputLockable> bubbleMovers;
   bool runLossStarted = false;
   public GameObject prefSfPanel;
   public SuccessFailPanel successPanelInst;
   public GameObject successPanelPref;
   /// <summary>
   /// Balls that join mid-turn wait here by type; transferHoldingQueue appends them behind the idle
   /// balls once the turn is over.
   /// </summary>
   Dictionary<ProjectileType, Queue<GameObject>> holdingQueue;

   /// <summary>
   /// Cannon platform pieces, or a boss, still standing. registerPlatformExplode counts down and
   /// calls showFireWorks at zero, and blocksDestroyed only grows while this is zero.
   /// </summary>
   int platformsAlive = 0;
   /// <summary>
   /// Time of the last bubble pop; turn-end coroutines wait for a set gap after it so chain
   /// reactions finish first.
   /// </summary>
   public float lastBubblePopped = 0f;
   public Vector3 lastDestroyLoc;
   /// <summary>
   /// Blocks destroyed since the last launch; runHypeText uses it for the clear bonus and then
   /// resets it.
   /// </summary>
   public int blocksDestThisRound;
   /// <summary>
   /// Length of the current scoring run; giveScore adds 5 points per block already in it, and each
   /// turn end resets it.
   /// </summary>
   public int explodeRun;

   /// <summary>
   /// True while forceBallReturn runs; FixedUpdate launches nothing meanwhile.
   /// </summary>
   bool forcingBallReturn = false;
   /// <summary>
   /// Ball shown at the launch point by setCurrentProjectile; cleared when a volley is released or
   /// a ball comes back.
   /// </summary>
   GameObject inHolding;
   public GameObject orangePenguin;
   public GameObject greenClimbingPenguin;
   public GameObject coinSprite;
   public GameObject coinOnMenu;
   public GameObject greenPenguinSprite;
   public GameObject yellowPenguin;
   public GameObject birdOnMenu;
   public GameObject blastOffBirdSprite;
   public TMPro.TextMeshPro penguinRescueLabel;
   int penguinsRescued;
   int birdsCreated;
   /// <summary>
   /// Homing animations in flight, raised by addHomingFlying and lowered by removeHomingFlying;
   /// turn-end and continue checks wait for it to reach zero.
   /// </summary>
   public int homingFlying;
   public List<GameObject> machines;

   public bool setBlockSpawnComplete;
   /// <summary>
   /// Row window of levelArray for runSetLoop: x is the first row built and y the row it stops
   /// before.
   /// </summary>
   public Vector2 setLevelRange;
   /// <summary>
   /// Fixed-level layout after flip, so row 0 is the bottom row as in boxLocs; each cell is blank,
   /// a single letter, a # code with a value, or a type key and value split by @.
   /// </summary>
   public string[,] levelArray;
   /// <summary>
   /// Breakable layer of a fixed level, flipped like levelArray; a % cell marks where an ice field
   /// ends.
   /// </summary>
   public string[,] breakableArray;
   public int currentIceField;
   /// <summary>
   /// Breakable ice object per cell; registerBlockExplode breaks the one under a destroyed box.
   /// </summary>
   public GameObject[,] breakablePieces;
   public GameObject[,] coveredPieces;
   /// <summary>
   /// Counts of hidden and trapped penguins still in the built window; when the one for the level's
   /// mode reaches zero, checkMoveDown explodes what is left and forces the board forward.
   /// </summary>
   public int discoverPenguinsInView = 0;
   public int savePenguinsInView = 0;
   /// <summary>
   /// Set once a % marker is met; from then on each runSetLoop call moves to the next ice field.
   /// </summary>
   bool okToIncIceBoard;
   GameObject rocketLineInst;
   /// <summary>
   /// Portals found in the window being built; the first two are paired with each other.
   /// </summary>
   List<BubblePortal> currentBubblePortals;
   public GameObject rowColClearProj;
   /// <summary>
   /// Time of the last row or column clear; moveDownCore and the fixed-level auto return both wait
   /// 2 seconds after it.
   /// </summary>
   public float lastRowColClear = 0f;

   public TMPro.TextMeshPro gemLabel;
   public TMPro.TextMeshPro coinLabel;
   int chargeLevel;
   public GameObject fireCharge;
   public GameObject iceCharge;
   public GameObject natureCharge;
   public GameObject lightningCharge;
   public float lastBounceTime;
   bool bounceStarted;

   public BasePenguinEmoter bpe;
   int explodeCounter;
   float lastExplodeTime;
   float lastBigSmoke;
   public TweenPosition cameraShake;
   bool dragonFlame = false;
   float lastShakeTime;
   public ChargeLabel chargeLabel;

   public AnimationCurve bounceCurve;
   public AnimationCurve midBounceCurve;
   public GameObject mysterySmoke;
   /// <summary>
   /// Extra blocks beyond the level total that must also be destroyed for the finish checks.
   /// </summary>
   int extraBubblesSpawned;

   /// <summary>
   /// Bubbles added through addFreeBubble; the loss and level clean-up destroy them.
   /// </summary>
   List<GameObject> freeBubbles;
   public int freeBubbleCount;
   /// <summary>
   /// Wrappers by type, added through addWrapper; doWrapperChecks only uses the blue ones.
   /// </summary>
   Dictionary<WrapperType, List<GameObject>> wrappers;

   GameObject levelBackground;
   public GameObject climbingProj;
   public GameObject climbingStuckBubble;
   public GameObject climbingBubble;
   public bool firstClimberHit;
   float lastClimbingBubbleGenTime;
   /// <summary>
   /// Objects destroyed by runNextLevel after a climbing level.
   /// </summary>
   List<GameObject> climbingBacks;
   List<GameObject> climbingBubbleInst;

   public GameObject leftSideCannon;
   public GameObject rightSideCannon;
   public Vector3[] sideCannonLocs;
   public GameObject climbingCollider;
   float lastBounceAll;

   public UITexture circleCharge;
   /// <summary>
   /// Power charge points; runChargeFill starts the fire power-up once more than four have been
   /// gathered, then resets this to zero.
   /// </summary>
   int circleCharges = 0;
   public TweenScale circleChargeBounce;
   public GameObject baseCircleChargeFlare;
   public GameObject chargedUpEffect;
   GameObject cupEffInst;

   public GameObject powerChargeText;

   /// <summary>
   /// True while the fire power-up from the charge ring is active.
   /// </summary>
   public bool doingPowerup;

   public GameObject flyingEmberPowerup;
   GameObject flyingEmInst;
   bool firePoweurupDown = false;
   bool electricPowerupDown = false;

   /// <summary>
   /// True while moveInternal slides the blue balls; the power-up setters ignore presses meanwhile.
   /// </summary>
   public bool movingExistingAround;
   GameObject firePengInst;

   /// <summary>
   /// Launch point saved when the blue balls are slid off for a power-up penguin.
   /// </summary>
   Vector3 priorStartPos;

   GameObject moveOffVehicle;
   /// <summary>
   /// Objects destroyed when clearPreviewer runs.
   /// </summary>
   List<GameObject> animsToClear;

   public GameObject cloudHoming;
   /// <summary>
   /// Targets for cloud homing; homeOnCloudBubbles drops destroyed ones on each pop.
   /// </summary>
   public List<GameObject> cloudBubbles;

   /// <summary>
   /// While set, each registered block destroy adds one to bossDestCount;
   /// setRegisterBossDestroyCount zeroes that count.
   /// </summary>
   public bool registerBossDestroyCount;
   public int bossDestCount = 0;

   /// <summary>
   /// Keeps the editor-set launch point, since startPos is moved during play and restart puts it
   /// back; also stores the singleton and keeps the screen awake.
   /// </summary>
   void Awake() {
      originalStartPos = startPos;
      Screen.sleepTimeout = SleepTimeout.NeverSleep;
      gm = this;
      gameData = GameData.getGameData();
      Bounds bounds = CameraExtensions.OrthographicBounds(Camera.main);
      boundsMod = standardBoundsTop - bounds.max.y;
   }

   void Start() {
      soundStorage = SoundStorage.soundStorage;
   }

   /// <summary>
   /// Builds a level from nothing: clears shared state, loads the LevelControl prefab for the
   /// 1-based level, sizes the grid to its width, sets up each mode's HUD and start balls, then
   /// hands off to runBeginEvents.
   /// </summary>
   public void startLevel(int level) {
      platforms.statusPanel.gameObject.SetActive(false);
      platforms.clearClouds();
      AssetPool.getPool().init();
      previewBall.hideLine();
      gameData = GameData.getGameData();
      gameData.clearHeartsPush();
      Camera.main.orthographicSize = 5.4f;

      gameData.reset();
      gameData.onCurrencyUpdate.Add(updateGemCoinLabels);
      // The labels are otherwise written only on a change; the count may have changed on the map.
      updateGemCoinLabels(gameData.getGemCount(), gameData.getStarPowerCount());
      platforms.gemUpdator.init();

      // resetFields runs before the old level object is destroyed because it clears the level
      // material the previous attempt left in balls, bubbles and the cannon array.
      resetFields();
      // Level numbers are shown 1-based, while currentLevelOpen and the saved keys are 0-based, so
      // level 1 reads the key Level0.
      currentLevelOpen = level - 1;
      if (currentLevel != null) {
         Destroy(currentLevel.gameObject);
      }
      startingLevelScore = 0;
      // Best score saved for this level, used by setStarsToGive so star power is only granted for
      // stars not earned before.
      if (PlayerPrefs.HasKey("Level" + currentLevelOpen)) {
         startingLevelScore = PlayerPrefs.GetInt("Level" + currentLevelOpen);
      }
      startingStarPower = GameData.getGameData().getStarPowerCount();

      // A copy of the prefab is made, so changes during play, such as addBlock or sideCannonTime,
      // stay off the asset itself.
      currentLevel = Instantiate(loadLevel(currentLevelOpen));
      currentLevel.init();
      timeToWait = timeToWaitBlue;
      if (currentLevel.orangePenguin) {
         timeToWait = timeToWaitOrange;
      }


      powerupBar.init();
      powerupBar.setupPowerups();
      cardManager.init(gameData.getCardCounts());

      int musicCount = soundStorage.getMusicOptions();
      // Random.Range with ints leaves out the upper bound, so this picks 0 to musicCount - 1;
      // restart and runBuyContinue reuse the same choice.
      musicOption = UnityEngine.Random.Range(0, musicCount);

      // Boss levels without a comic start on the intense track; with a comic, the regular music
      // plays.
      if (currentLevel.boss.Length > 0 && currentLevel.comicPreview == null) {
         mainMusic = soundStorage.playMusic(SoundType.INTENSE_MUSIC);
      }
      else {
         mainMusic = soundStorage.getGameMusic(musicOption);
         topWall.transform.localPosition = topWallPos[0];
      }
      baseLine.reset();
      penguinRescueLabel.text = "0/" + currentLevel.penguinsToSave;
      sizeMod = 1f;
      modBrickWidth = brickWidth;
      modBrickHeight = brickHeight;
      modScreenLeft = screenLeft;
      modTop = screenTop;
      penguinRescueLabel.gameObject.SetActive(true);
      birdOnMenu.gameObject.SetActive(true);

      bounceLabel.gameObject.SetActive(true);

      gameLevelLabel.gameObject.SetActive(true);
      gameLevelLabel.transform.localScale = gameLevelLabel.GetComponent<TweenScale>().from;
      gameLevelLabel.GetComponent<MovesLabel>().reset();
      bounceLabel.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
      // A level fires at least one ball; zero is read as one.
      if (currentLevel.startBallCount == 0) {
         currentLevel.startBallCount = 1;
      }
      bubbleBar.setMode(currentLevel);
      bubbleBar.gameObject.SetActive(true);
      if (currentLevel.fixedLevel) {
         // Fixed levels take their width from the layout's column count.
         currentLevel.bricksAcross = LevelSets.getLevel(currentLevel.fixedLevelNumber).GetLength(1);
      }

      if (currentLevel.breakableBoard != 0) {
         // Breakable boards use rows 1.3 times taller, before the width scaling below.
         modBrickHeight *= 1.3f;
      }
      if (currentLevel.bricksAcross > 0) {
         // This reduces to 6 / bricksAcross, so any width fits the space of six base bricks: 6
         // across gives 1, 7 gives about .857, 8 gives .75. The left edge moves left by half the
         // width a scaled brick loses, which keeps the row centred.
         sizeMod = (1 - (1f / currentLevel.bricksAcross) * (currentLevel.bricksAcross - 6));
         modBrickWidth *= sizeMod;
         modBrickHeight *= sizeMod;
         modScreenLeft = screenLeft - .5f * (brickWidth * (1 - sizeMod));
      }

      // Non-stop and climbing modes hide the moves, star and rescue HUD and lower the top row by
      // 2.2.
      if (currentLevel.moveMode || currentLevel.climbingMode) {
         gameLevelLabel.gameObject.SetActive(false);
         cannonBar.gameObject.SetActive(false);
         bounceCenter.SetActive(false);
         starBar.gameObject.SetActive(false);
         penguinRescueLabel.gameObject.SetActive(false);
         birdOnMenu.gameObject.SetActive(false);
         modTop = screenTop - 2.2f;
      }
      if (currentLevel.fixedLevel) {
         // Fixed levels place the top row one unit higher instead.
         modTop = screenTop + 1f;
      }
      if (currentLevel.climbingMode) {
         buttonBar.SetActive(true);
         climbingBacks = new List<GameObject>();
         starBar.gameObject.SetActive(true);
      }
      else {
         buttonBar.SetActive(false);
         bpe.showHappy();
         shooterBar.GetComponent<TweenPosition>().ResetToBeginning();
         shooterBar.GetComponent<TweenPosition>().Toggle();
         platforms.menuButton.PlayReverse();
      }
      gameLevelLabel.text = "LEVEL " + level;
      createBackground();
      statusBar.GetComponent<TweenPosition>().ResetToBeginning();
      walls.SetActive(true);
      if (currentLevel.comicPreview == null && currentLevel.interactPreviewer == null) {
         shooterBar.SetActive(true);
         UITop.SetActive(true);
      }
      // The launch x comes from the level; y and z keep their current values.
      startPos = new Vector3(currentLevel.getStartXPos(), startPos.y, startPos.z);
      if (currentLevel.orangePenguin) {
         // Orange penguin levels launch .2 higher.
         startPos = startPos + new Vector3(0, .2f, 0);
      }
      
      currentProjectile = blueBird;
      currentProjType = ProjectileType.BLUE_BIRD;
      // Must follow resetFields, which recreates ballCounts; addStartBalls adds the blue key with
      // Dictionary.Add, which throws on a key left over from the last level.
      addStartBalls();
      baseLine.gameObject.SetActive(true);
      rocketDistance.gameObject.SetActive(false);
      baseLine.GetComponent<Renderer>().enabled = true;
      if (currentLevel.rocketLevel) {
         rocketDistance.gameObject.SetActive(true);
         baseLine.gameObject.SetActive(false);

         rbsInst = Instantiate(rocketBaseDestroyer);
         penguinRescueLabel.gameObject.SetActive(false);

         birdOnMenu.gameObject.SetActive(false);
      }
      if (currentLevel.regularMode) {
         penguinRescueLabel.gameObject.SetActive(false);
         birdOnMenu.gameObject.SetActive(false);
         // Regular mode moves the board down one scaled row per block drop.
         brickMover.setPositions(brickMover.transform.localPosition, 
                                 brickMover.transform.localPosition - new Vector3(0, modBrickHeight, 0));
      }
      if (currentLevel.fixedLevel) {
         baseLine.GetComponent<Renderer>().enabled = false;
         bubbleBar.gameObject.SetActive(false);
         // Fixed levels scroll the board from z 9 at the origin toward fixedLevelToVector.
         brickMover.setPositions(new Vector3(0, 0, 9), fixedLevelToVector);
      }
      if (currentLevel.regularMode || currentLevel.fixedLevel) {
         gameLevelLabel.gameObject.SetActive(true);
         gameLevelLabel.GetComponent<MovesLabel>().setToPosition();
         gameLevelLabel.transform.localScale = gameLevelLabel.GetComponent<TweenScale>().from;
         moves = currentLevel.levelMoveCount;
         gameLevelLabel.text = "MOVES: " + moves;
      }
      touchOpen = false;
      // Spawned modes use a 15 by 15 grid; setBlockSpawn replaces it with the layout size on fixed
      // levels.
      boxLocs = new GameObject[15, 15];
      matrixLocs = new GameObject[15, 15];
      brickMover.init(currentLevel);
      starBar.initStars(this);
      baseLine.transform.localPosition = baseLine.GetComponent<TweenPosition>().from;
      // Auto-cannon levels start with the base line at its end position and a cannon at the launch
      // point; Update then keeps the angle given by setCannonAutoTarget.
      if (currentLevel.hasAutoCannon) {
         cannonAutoTarget = true;
         baseLine.transform.localPosition = baseLine.GetComponent<TweenPosition>().to;
         autoCannonInst = Instantiate(autoCannon, startPos, autoCannon.transform.rotation);
      }
      StartCoroutine(runBeginEvents());
      if (currentLevel.interactPreviewer != null) {
         InteractData data = currentLevel.interactPreviewer.GetComponent<InteractData>();
         // Boxes in the interactive preview that are true boxes add to the level's block total, so
         // the bubble bar counts them; a card preview also raises the starting block value by 2.
         int triueBoxCount = 0;
         if (data.mainBubble != null && data.mainBubble.GetComponent<Box>().trueBox) {
            triueBoxCount++;
         }
         if (data.leftBubble != null && data.leftBubble.GetComponent<Box>().trueBox) {
            triueBoxCount++;
         }
         if (data.rightBubble != null && data.rightBubble.GetComponent<Box>().trueBox) {
            triueBoxCount++;
         }
         currentLevel.blocksToSpawn += triueBoxCount;
         if (currentLevel.interactPreviewer.GetComponent<InteractData>().cardPreview) {
            currentLevel.blockStartingValue += 2;
         }
      }
      bubbleBar.updateBubbleBar(blocksDestroyed, currentLevel.blocksToSpawn);
      setBallLabels();
      gameOver = false;
   }

   public void updateBubbleBar() {
      bubbleBar.updateBubbleBar(blocksDestroyed, currentLevel.blocksToSpawn);
   }

   /// <summary>
   /// Runs the opening for one mode: the boss, regular, fixed, non-stop or climbing banner and
   /// setup, then an optional card unlock, then a comic, an interactive preview or open play. Input
   /// and gameStarted open only at the end unless a preview takes over.
   /// </summary>
   public IEnumerator runBeginEvents() {
      climbingCollider.SetActive(false);
      // Boxes pass through the walls by default; only side-cannon levels turn those collisions
      // back on.
      Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BoxLayer"), LayerMask.NameToLayer("WallLayer"), true);
      gameLevelLabel.transform.parent.gameObject.SetActive(true);
      bounceLabel.transform.parent.gameObject.SetActive(true);
      pointBar.transform.localPosition = pointBar.GetComponent<TweenPosition>().from;
      if (currentLevel.comicPreview == null && currentLevel.interactPreviewer == null) {
         uiTop.ResetToBeginning();
         uiTop.PlayForward();
         uiTop.gameObject.SetActive(true);
      }
      if (currentLevel.boss.Length > 0) {
         bossBubbles = new List<GameObject>();
         Instantiate(bossAnnounce);
         gameLevelLabel.transform.parent.gameObject.SetActive(false);
         bounceLabel.transform.parent.gameObject.SetActive(false);
         pointBar.transform.localPosition = pointBar.GetComponent<TweenPosition>().to;
         starBar.gameObject.SetActive(true);
         bubbleBar.gameObject.SetActive(false);
         if (currentLevel.moveMode && currentLevel.sideCannons) {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BoxLayer"), LayerMask.NameToLayer("WallLayer"), false);
            StartCoroutine(spawnSideCannons());
         }
         // The boss appears after the 3 second banner; with an interactive preview it is created
         // in clearPreviewer instead.
         yield return new WaitForSeconds(3f);


         if (currentLevel.interactPreviewer == null) {
            createBoss();
         }
      }
      else if (currentLevel.regularMode && currentLevelOpen != 0) {
         if (currentLevel.comicPreview == null) {
            Instantiate(blockDropAnnounce);
            yield return new WaitForSeconds(2.4f);
         }
         yield return new WaitForSeconds(1f);
      }
      else if (currentLevel.fixedLevel) {
         if (!currentLevel.rocketLevel) {
            // Fixed non-rocket levels start with the hold-height rows counted as already cleared.
            clearedCount = currentLevel.fixedLevelHoldHeight;
         }
         if (currentLevel.comicPreview != null) {            
            // With a comic the board is built without a banner; otherwise the banner for the board
            // type plays while it builds, and 2.4 more seconds are given to read it.
            yield return StartCoroutine(setBlockSpawn());
         }
         else {
            if (currentLevel.breakableBoard != 0) {
               Instantiate(peppermintAnnounce);
            }
            else if (currentLevel.rocketLevel) {
               Instantiate(rocketAnnounce);
            }else {
               Instantiate(saveAnnounce);
            }
            yield return StartCoroutine(setBlockSpawn());
            yield return new WaitForSeconds(2.4f);
         }
      }
      else if (currentLevel.moveMode) {
         Instantiate(nonStopAnnounce);
         yield return new WaitForSeconds(3f);
         if (currentLevel.sideCannons) {
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BoxLayer"), LayerMask.NameToLayer("WallLayer"), false);
            StartCoroutine(spawnSideCannons());
         }
         yield return new WaitForSeconds(1f);
         touchOpen = true;
      }
      else if (currentLevel.climbingMode) {
         Instantiate(climberAnnounce);
         climbingCollider.SetActive(true);
         walls.transform.parent = Camera.main.transform;
         baseLine.gameObject.transform.localPosition -= new Vector3(0, 5f, 0f);
         createFirstClimbingBubble();
         yield return new WaitForSeconds(2.4f);
         touchOpen = true;
         ballCollector.gameObject.transform.localPosition -= new Vector3(0, .5f, 0f); ;
      }
      // A card's unlock level, played for the first time, opens with its unlock ceremony;
      // CONTINUE (clearPreviewer) ends it before the level's own preview.
      if (currentLevelOpen == gameData.currentLevel && gameData.getCardUnlockType(currentLevelOpen) != CardType.NONE) {
         yield return StartCoroutine(showPowerupUnlock());
      }
      // Comic first, then the preview: notifyComicDone opens the previewer when the level has one.
      if (currentLevel.comicPreview != null) {
         uiTop.ResetToBeginning();
         shooterBar.SetActive(false);
         comicPreview = Instantiate(currentLevel.comicPreview);
         touchOpen = false;
      }
      else if (currentLevel.interactPreviewer != null) {
         uiTop.ResetToBeginning();
         shooterBar.SetActive(false);
         setupPreviewer();
      }
      else {
         canMove = true;
         gameStarted = true;
         touchOpen = true;
      }
      // Regular mode's first row drops without shifting the board; with a previewer,
      // clearPreviewer starts that drop later.
      if (currentLevel.regularMode && previewer == null) {
         yield return StartCoroutine(blockSpawn(false, 0f, false));
      }
      yield return new WaitForSeconds(2f);
      // FixedUpdate's non-stop spawning waits for this flag, set 2 seconds after the sequence
      // ends.
      bossDropOpen = true;
   }

   /// <summary>
   /// Only one previewer can be open; a card preview marks its tutorial done in PlayerPrefs as soon
   /// as it is shown.
   /// </summary>
   void setupPreviewer() {
      if (previewer != null) {
         return;
      }
      var data = currentLevel.interactPreviewer.GetComponent<InteractData>();
      if (data.cardPreview) {
         PlayerPrefs.SetInt("TutorialDone" + getCurrentLevel(), 1);
      }
      previewer = Instantiate(currentLevel.interactPreviewer).GetComponent<InteractData>();
      previewer.init();
      touchOpen = false;
   }

   /// <summary>
   /// Each boss prefab is created above the board, registered as a machine and a bubble, and slides
   /// to y 2 in one second. Putting it in cannonPieces makes blockSpawn take its cannon path, which
   /// spawns from the non-null entries of that array, and a platformsAlive of 1 makes its
   /// destruction end the level.
   /// </summary>
   public void createBoss() {
      foreach (GameObject boss in currentLevel.boss) {
         GameObject bossInst = Instantiate(boss, new Vector3(0f, 15f, 8f), boss.transform.rotation);
         addMachine(bossInst);
         quickBubbleAdd(bossInst);
         bossInst.GetComponent<Box>().init(currentLevel.bossVal, this);
         cannonPieces = new GameObject[currentLevel.bricksAcross];
         cannonPieces[0] = bossInst;
         platformsAlive = 1;
         TweenPosition.Begin(bossInst, 1f, new Vector3(0f, 2f, 8f));
      }
      baseLine.gameObject.SetActive(true);
      baseLine.GetComponent<Renderer>().enabled = true;
   }

   /// <summary>
   /// Setting cannonGenTime 20 seconds ahead holds off FixedUpdate's side-cannon firing while the
   /// cannons arrive; resetting it to now at the end lets firing start one second later. A location
   /// with negative x gets the left-side prefab.
   /// </summary>
   private IEnumerator spawnSideCannons() {
      cannonGenTime = Time.time + 20f;
      sideCannonInst = new List<GameObject>();
      for (int i = 0; i < sideCannonLocs.Length; i++) {
         if (sideCannonLocs[i].x < 0) {
            var sideCannonInstLeft = Instantiate(leftSideCannon, sideCannonLocs[i], leftSideCannon.transform.rotation);
            sideCannonInst.Add(sideCannonInstLeft);
            sideCannonInstLeft.GetComponent<SideCannon>().init(true, i + 4, currentLevel.getBlockValue(), blueBlock);
            sideCannonInstLeft.GetComponent<TweenPosition>().from = sideCannonLocs[i];
         }
         else {
            var sideCannonInstRight = Instantiate(rightSideCannon, sideCannonLocs[i], rightSideCannon.transform.rotation);
            sideCannonInst.Add(sideCannonInstRight);
            sideCannonInstRight.GetComponent<SideCannon>().init(false, i + 4, currentLevel.getBlockValue(), blueBlock);
            sideCannonInstRight.GetComponent<TweenPosition>().from = sideCannonLocs[i];
         }
         // Float Random.Range includes both ends, so cannons arrive .2 to .4 seconds apart.
         yield return new WaitForSeconds(UnityEngine.Random.Range(.2f, .4f));
      }
      cannonGenTime = Time.time;
   }

   /// <summary>
   /// Closes whichever overlay is active: the card-unlock flow, or the interactive preview. After
   /// the preview it starts play and, for boss levels, spawns the boss; after the unlock the boss
   /// comes from runBeginEvents or from the preview that follows.
   /// </summary>
   public void clearPreviewer() {
      if (doingUnlock) {
         EventDelegate.Add(previewButton.GetComponent<TweenScale>().onFinished, new EventDelegate(() => {
            previewButton.SetActive(false);
         }));
         previewButton.GetComponent<TweenScale>().PlayReverse();
         Destroy(loopedEffect);
         doingUnlock = false;
         // After the unlock, runBeginEvents resumes from where it waited and opens play or the
         // next preview.
         gameStarted = true;
         StartCoroutine(cardUnlock.hideUnlock());
      }
      else if (previewer != null) {
         // Closing the preview brings back the HUD and, for non-boss levels, slides the shooter
         // bar in only when it is not already there, then starts regular mode's first drop.
         shooterBar.SetActive(true);
         uiTop.gameObject.SetActive(true);
         uiTop.ResetToBeginning();
         uiTop.PlayForward();
         if (currentLevel.boss.Length == 0) {
            if (shooterBar.transform.localPosition != shooterBar.GetComponent<TweenPosition>().to) {
               shooterBar.GetComponent<TweenPosition>().ResetToBeginning();
               shooterBar.GetComponent<TweenPosition>().Toggle();
            }
            if (currentLevel.regularMode) {
               StartCoroutine(blockSpawn(true, 0f));
            }
         }
         touchOpen = true;
         canMove = true;
         gameStarted = true;
         if (currentLevel.boss.Length != 0) {
            createBoss();
         }
      }
      // Objects registered through addAnimToClear are removed whichever branch ran.
      if (animsToClear != null) {
         for (int i = 0; i < animsToClear.Count; i++) {
            Destroy(animsToClear[i]);
         }
      }
   }

   /// <summary>
   /// Called when the comic ends: the level's interactive preview comes next if it has one,
   /// otherwise play opens.
   /// </summary>
   public void notifyComicDone() {
      if (currentLevel.interactPreviewer != null) {
         setupPreviewer();
      }
      else {
         canMove = true;
         gameStarted = true;
         touchOpen = true;
      }
   }

   /// <summary>
   /// Marks the game started when a previewer is open and snaps the level label to its full size.
   /// </summary>
   public void clearCardPreview() {
      if (previewer != null) {
         canMove = true;
         gameStarted = true;
      }
      gameLevelLabel.transform.localScale = gameLevelLabel.GetComponent<TweenScale>().to;
   }
   /// <summary>
   /// Shows the level's instruction panel and a mode banner; a level marked both rocket and fixed
   /// only gets the rocket banner.
   /// </summary>
   void runAnnounce() {
      if (currentLevel.hasInstruction) {
         var inst = Instantiate(instructionAnnounce);
         StartCoroutine(inst.GetComponent<LevelInstructions>().showText(currentLevel.instruction));
      }
      if (currentLevel.moveMode) {
         runAnnounce("NON-STOP!");
      }
      if (currentLevel.regularMode) {
         runAnnounce("BLOCK DROP!");
      }

      if (currentLevel.rocketLevel) {
         runAnnounce("ROCKETEER!");
      }
      else if (currentLevel.fixedLevel) {
         runAnnounce("MOVE MODE!");
      }
   }

   public void openTouch() {
      touchOpen = true;
      canMove = true;
   }

   /// <summary>
   /// Clears per-level state shared by startLevel and restart. The reset delegates run first, the
   /// level material is destroyed while its lists still exist, and only then are the lists replaced
   /// with empty ones. It leaves input closed and canMove false for the callers to open.
   /// </summary>
   void resetFields() {
      Camera.main.transform.position = Vector3.zero;
      highestPoint = 0f;
      starBar.reset();
      foreach (ResetDel del in resetList) {
         del();
      }
      registerBossDestroyCount = false;
      dragonFlame = false;
      buyContinueCount = 0;
      moves = 0;
      levelLabelParent.ResetToBeginning();
      levelLabelParent.enabled = false;
      cannonPieces = null;
      okToIncIceBoard = false;
      platformsCreated = false;
      savePenguinsInView = 0;
      birdsCreated = 0;
      clearAllCurrentPos = 0;
      currentIceField = 0;
      discoverPenguinsInView = 0;
      explodeRun = 0;
      breakablePieces = null;
      climbingBubbleInst = new List<GameObject>();
      cloudBubbles = new List<GameObject>();
      startPos = originalStartPos;
      currentFreeBubbleGrav = 0;
      circleCharges = 0;
      circleCharge.fillAmount = 0;
      blocksDestThisRound = 0;
      homingFlying = 0;
      lastClimbingBubbleSpawnPos = 0f;
      freeBubbles = null;
      freeBubbleCount = 0;
      gameLevelLabel.GetComponent<MovesLabel>().reset();
      runLossStarted = false;
      forcingBallReturn = false;
      cannonAutoTarget = false;
      doingRocketLevelChecks = false;
      lastRowColClear = Time.time;
      platforms.gemUpdator.active = false;
      currentPoints = 0;
      runningSuccess = false;
      checkingMoveDown = false;
      bounceStarted = false;
      firstClimberHit = false;
      bubbleBar.gameObject.SetActive(true);
      bounceCenter.SetActive(true);
      cannonBar.gameObject.SetActive(false);
      starBar.gameObject.SetActive(true);
      runningContinue = false;
      lastClearedCount = 0;
      extraBubblesSpawned = 0;
      platformsAlive = 0;
      // The movers list restarts with only the brick mover, unlocked; blockSpawn adds each
      // CurveMover it creates.
      bubbleMovers = new List<InputLockable>();
      bubbleMovers.Add(brickMover.GetComponent<InputLockable>());

      notifyBubbleMovers(false);

      clearLevelMaterial();
      if (currentLevel != null) {
         Destroy(currentLevel.gameObject);
      }

      Destroy(rocketLineInst);
      Destroy(autoCannonInst);

      setBlockSpawnComplete = false;

      previewBall.gameObject.SetActive(true);

      bubbles = new List<GameObject>();
      trueBubbles = new List<GameObject>();
      bossBubbles = new List<GameObject>();
      bubblesInView = new List<GameObject>();
      // activeBallDict is seeded for blue, red and panda because addStartBalls and fireBall index
      // it directly; ballsActive starts with blue only and gains other types from addBall and
      // setCurrentProjectile.
      balls = new Dictionary<ProjectileType, Queue<GameObject>>();
      ballCounts = new Dictionary<ProjectileType, int>();
      ballsActive = new Dictionary<ProjectileType, int>();
      ballsActive.Add(ProjectileType.BLUE_BIRD, 0);
      holdingQueue = new Dictionary<ProjectileType, Queue<GameObject>>();
      activeBallDict = new Dictionary<ProjectileType, List<GameObject>>();
      activeBallDict.Add(ProjectileType.BLUE_BIRD, new List<GameObject>());
      activeBallDict.Add(ProjectileType.RED_BIRD, new List<GameObject>());
      activeBallDict.Add(ProjectileType.PANDA, new List<GameObject>());
      touchOpen = false;
      mouseSetDown = false;
      gameOver = false;
      bestBounceCount = 0;
      amountMoved = 0;
      ballsLaunched = 0;
      ballsToFire = 0;
      bouncesDone = 0;
      blocksDestroyed = 0;
      setBallLabels();
      chargeLevel = 0;
      blockSpawnCount = 0;
      ballsRestrained = 0;
      penguinsRescued = 0;
      clearedCount = 0;
      bInstructionDone = false;
      success = false;
      canMove = false;
      lastSpawned = 0f;
      intenseInst = null;
      platformCreatedTime = 0f;

      cannonSpawnedMoveSpeed = .5f;
      bpe.faceReset();
      powerupBar.resetHard();
}

   /// <summary>
   /// Replays the open level: removes panels and level material, reloads the same prefab, then goes
   /// straight to each mode's board setup without the banners, comic or card unlock of
   /// runBeginEvents. It keeps the music choice from startLevel.
   /// </summary>
   public void restart() {
      platforms.statusPanel.gameObject.SetActive(false);
      if (shooterBar.transform.localPosition != shooterBar.GetComponent<TweenPosition>().to) {
         shooterBar.GetComponent<TweenPosition>().ResetToBeginning();
         shooterBar.GetComponent<TweenPosition>().PlayForward();
      }
      if (successPanelInst != null) {
         successPanelInst.hideCloudTransition();
      }
      touchOpen = false;
      clearLevelMaterial();
      if (successPanelInst != null) {
         Destroy(successPanelInst.gameObject.transform.parent.gameObject);
      }
      if (sfPanel != null) {
         Destroy(sfPanel.gameObject.transform.parent.gameObject);
      }

      statusBar.GetComponent<TweenPosition>().ResetToBeginning();
      penguinRescueLabel.text = "0/" + currentLevel.penguinsToSave;
      brickMover.transform.position = new Vector3(0f, 0f, 9f);
      if (currentLevel.boss.Length > 0) {
         mainMusic = soundStorage.playMusic(SoundType.INTENSE_MUSIC);
      }
      else {
         mainMusic = soundStorage.getGameMusic(musicOption);
      }
      gameData.reset();
      // Test builds also reset the runtime level builder.
      if (testLevelSet && RTLevelBuilder.getBuilder() != null) {
         RTLevelBuilder.getBuilder().reset();
      }
      gameData.clearHeartsPush();
      gameData.onCurrencyUpdate.Add(updateGemCoinLabels);
      platforms.gemUpdator.init();

      powerupBar.init();
      powerupBar.setupPowerups();
      currentProjType = ProjectileType.BLUE_BIRD;
      currentProjectile = blueBird;
      // With ballsToFire zeroed by resetFields, FixedUpdate clears startFiring again on its next
      // step without launching.
      startFiring = true;
      gameOver = false;
      gameStarted = true;

      resetFields();

      currentLevel = Instantiate(loadLevel(currentLevelOpen));
      currentLevel.init();

      // Start y and z come from the original launch point, so moves of startPos during the last
      // attempt are dropped.
      startPos = new Vector3(currentLevel.getStartXPos(), originalStartPos.y, originalStartPos.z);


      addStartBalls();
      baseLine.reset();
      if (currentLevel.rocketLevel) {
         rbsInst = Instantiate(rocketBaseDestroyer);
      }
      if (currentLevel.hasAutoCannon) {
         cannonAutoTarget = true;
         autoCannonInst = Instantiate(autoCannon, startPos, autoCannon.transform.rotation);
      }
      if (currentLevel.fixedLevel || currentLevel.regularMode) {
         moves = currentLevel.levelMoveCount;
         gameLevelLabel.text = "MOVES: " + moves;
            if (currentLevel.fixedLevel) {
               brickMover.setPositions(new Vector3(0, 0, 9), fixedLevelToVector);
               clearedCount = currentLevel.fixedLevelHoldHeight;
               bubbleBar.gameObject.SetActive(false);
            }
            else {
               brickMover.setPositions(brickMover.transform.localPosition, brickMover.transform.localPosition - new Vector3(0, modBrickHeight, 0));
            }
      }
      if (currentLevel.regularMode) {
         baseLine.gameObject.SetActive(true);
         baseLine.GetComponent<Renderer>().enabled = true;
         baseLine.reset();
         // Regular mode waits briefly before its first drop; fixed levels rebuild the layout and
         // reopen touch when done; climbing locks touch for .3 seconds.
         StartCoroutine(pauseBegin());

      }
      else if (currentLevel.fixedLevel) {
         StartCoroutine(setBlockSpawn(true));
      }
      else if (currentLevel.climbingMode) {
         createFirstClimbingBubble();
         StartCoroutine(pauseBeginClimb());
      }
      else {
         // Non-stop mode hides the HUD as startLevel does and opens touch at once.
         cannonBar.gameObject.SetActive(false);
         bounceCenter.SetActive(false);
         starBar.gameObject.SetActive(false);
         penguinRescueLabel.gameObject.SetActive(false);
         birdOnMenu.gameObject.SetActive(false);
         modTop = screenTop - 2.2f;
         touchOpen = true;
         if (currentLevel.sideCannons) {
            StartCoroutine(spawnSideCannons());
         }
      }
      // Boss levels rebuild the boss and show the star bar in place of the bubble bar.
      foreach (GameObject boss in currentLevel.boss) {
         createBoss();
         starBar.gameObject.SetActive(true);
         bubbleBar.gameObject.SetActive(false);
      }
      canMove = true;
      bubbleBar.updateBubbleBar(blocksDestroyed, currentLevel.blocksToSpawn);
      setBallLabels();
      if (sfPanel != null) {
         sfPanel.hide();
      }
      else if (successPanelInst != null) {
         successPanelInst.hide();
      }
      bpe.showHappy();
      uiTop.PlayForward();
      gameStarted = true;
   }

   IEnumerator pauseBeginClimb() {
      touchOpen = false;
      yield return new WaitForSeconds(.3f);
      touchOpen = true;
   }
   /// <summary>
   /// Sets up the start projectiles: one blue ball waits at startPos while ballCounts allows
   /// startBallCount of them, so fireBall creates the rest on demand. Saved panda and red bird
   /// counts light their power-up slots; addBall with a null object only makes sure each type's
   /// queue exists and leaves its count alone.
   /// </summary>
   void addStartBalls() {
      balls = new Dictionary<ProjectileType, Queue<GameObject>>();
      balls.Add(currentProjType, new Queue<GameObject>());
      ballCounts.Add(currentProjType, currentLevel.startBallCount);

      // getProjectile gives the orange or climbing penguin instead on those levels.
      var inst = Instantiate(getProjectile(ProjectileType.BLUE_BIRD), startPos, currentProjectile.transform.rotation);
      inst.GetComponent<ProjectileControl>().doEyes = true;
      activeBallDict[currentProjType].Add(inst);
      inst.GetComponent<Rigidbody2D>().velocity = new Vector3(0f, 0f);
      balls[currentProjType].Enqueue(inst);

      for (int i = 0; i < GameData.getGameData().getPandaCount(); i++) {
         powerupBar.p1.activate();
         addBall(null, ProjectileType.PANDA);
      }
      for (int i = 0; i < GameData.getGameData().getRedBirdCount(); i++) {
         powerupBar.p2.activate();
         addBall(null, ProjectileType.RED_BIRD);
      }
      if (currentLevel.climbingMode) {
         // Climbing mode follows this ball with the camera in FixedUpdate.
         climbingProj = inst;
      }
   }

   /// <summary>
   /// Reads input each frame. While pressed it aims from startPos toward the pointer and draws the
   /// preview line; on release it works out how many balls to fire and sets startFiring, and
   /// FixedUpdate then launches them.
   /// </summary>
   void Update() {
      // Overwrites each frame any value set through onPress.
      pressedDown = Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.touchCount > 0;
      if (testLevelSet && RTLevelBuilder.getBuilder() != null && RTLevelBuilder.getBuilder().selecting) {
         // A tap on a plane paints; drop any aim its first frame started, so its release does not fire.
         mouseSetDown = false;
         previewBall.hideLine();
         return;
      }
      // Counts and the first true bubble are mirrored into public fields for inspection.
      if (bubblesInView != null) {
         bubblesInViewCount = bubblesInView.Count;
      }
      trueBubbleCount = trueBubbles.Count;
      if (trueBubbleCount > 0) {
         truebubble1 = trueBubbles[0];
      }
      if (gameOver) {
         previewBall.gameObject.SetActive(false);
      }
      if (previewer != null && Input.GetMouseButton(0)) {
         previewer.notify();
      }
      
      // An open previewer blocks play input unless previewExempt is set; without one, input waits
      // for touch to open, no pause, no game over and moves left in the counting modes.
      if (previewer != null) {
         if (previewExempt == false) {
            return;
         }
      }
      else if (gameOver || !touchOpen || pauseActive || ((currentLevel.fixedLevel || currentLevel.regularMode) && moves <= 0)) {
         return;
      }
      Vector2 mousePos = Input.mousePosition;
      Vector2 targetPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 9f));
      // Pointing at or below the launch height cancels the aim, so a press dragged down and
      // released fires nothing.
      if (targetPos.y <= startPos.y) {
         mouseSetDown = false;
         previewBall.hideLine();
         showLine = false;
         return;
      }
      // Non-stop mode shows the line only while pressed, between volleys, after the game has
      // started.
      if (currentLevel.moveMode) {
         if (pressedDown && !startFiring && gameStarted) {
            showLine = true;
         }
         else {
            previewBall.hideLine();
         }
      }
      else {
         showLine = true;
      }
      // By operator precedence this is a press outside climbing mode, or climbing mode with no
      // stuck bubble, pressed or not.
      if (pressedDown && !currentLevel.climbingMode || (currentLevel.climbingMode && climbingStuckBubble == null)) {
         if (!currentLevel.climbingMode && targetPos.y < gameWindowBot) {
            return;
         }
         if (!cannonAutoTarget) {
            currentAngle = targetPos - new Vector2(startPos.x, startPos.y);
            // Normalizing a zero vector gives zero, so a tiny non-zero vector is used when the
            // pointer sits exactly on the launch point.
            if (currentAngle == Vector2.zero) {
               currentAngle = new Vector2(1f / 10000f, 1f / 100000f);
            }

            currentAngle = currentAngle.normalized;
            // The floor is applied after normalizing and the vector is not normalized again, so
            // shots stay at least about 14 degrees above horizontal: aiming at 5 degrees, (0.996,
            // 0.087) becomes (0.996, 0.25).
            if (currentAngle.y < .25f) {
               currentAngle = new Vector2(currentAngle.x, .25f);
            }
         }
      }
      if (cannonAutoTarget && pressedDown) {
         mouseSetDown = true;
         previewBall.createLine(startPos, currentAngle, this);
      }
      // A climber stuck to a bubble aims away from that bubble's centre and launches from where it
      // is.
      if (currentLevel.climbingMode && climbingStuckBubble != null & pressedDown) {
         mouseSetDown = true;
         Vector2 dist = (climbingProj.transform.position - climbingStuckBubble.transform.position);
         currentAngle = dist.normalized;
         startPos = climbingProj.transform.position;
         startFiringPos = startPos;
      }
      if (!cannonAutoTarget && pressedDown && showLine) {
         mousePos = Input.mousePosition;
         // Only the y of this point is tested, so the different z used here does not change the
         // check.
         targetPos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, Camera.main.nearClipPlane));
         if (!currentLevel.climbingMode && targetPos.y < gameWindowBot) {
            return;
         }
         previewBall.createLine(startPos, currentAngle, this);
         mouseSetDown = true;
      }
      // Release after a drawn line fires. Example: 5 balls owned with 2 still flying in non-stop
      // mode gives 3 to fire; the fire penguin and panda send only one, and nothing available
      // cancels the shot.
      if (!pressedDown && mouseSetDown) {
         startFiringPos = startPos;
         ballsReturned = 0;
         ballsLaunched = 0;
         ballsToFire = ballCounts[currentProjType] - ballsActive[currentProjType];
         typeToFire = currentProjType;
         if (ballsToFire > 0 && (currentProjType == ProjectileType.FIRE_PENGUIN || currentProjType == ProjectileType.PANDA)) {
            ballsToFire = 1;
         }
         else if (ballsToFire == 0) {
            mouseSetDown = false;
            previewBall.hideLine();
            showLine = false;
            return;
         }
         inHolding = null;
         startFiring = true;
         zChangePos = new Vector3();
         zOffset = new Vector3();
         // Balls collected last turn join the idle queue before this volley draws from it.
         if (!currentLevel.moveMode) {
            if (holdingQueue.ContainsKey(currentProjType) && holdingQueue[currentProjType].Count > 0) {
               transferHoldingQueue();
            }
         }
         // startFiring was just set, so every release uses a move in every mode, and the label
         // takes its low-moves look under 4.
         if (startFiring) {
            moves--;
            gameLevelLabel.text = "MOVES: " + moves;
            if (moves < 4) {
               gameLevelLabel.GetComponent<MovesLabel>().setLowMoves();
            }
         }
         ballLaunched = true;
         // Other modes lock input until the turn-end logic reopens it; non-stop mode keeps it
         // open.
         if (!currentLevel.moveMode) {
            touchOpen = false;
         }
         mouseSetDown = false;
         previewBall.hideLine();
         showLine = false;
         return;
      }
   }

   /// <summary>
   /// Short wait before restart's first regular-mode drop, which does not shift the board.
   /// </summary>
   IEnumerator pauseBegin() {
      yield return new WaitForSeconds(.4f);
      yield return StartCoroutine(blockSpawn(false, 0f));
   }

   /// <summary>
   /// Nudges the launch point .15 away from a wall it is within .25 of and writes it back to
   /// startPos, then adds the current depth offset. Example: with the left wall's edge at -2.8, a
   /// startPos x of -2.7 becomes -2.55.
   /// </summary>
   public Vector3 getReturnPos() {
      Vector3 targetPos = startPos;
      if (startPos.x < leftWall.bounds.max.x + .25) {
         targetPos.x += .15f;
      }
      if (startPos.x > rightWall.bounds.min.x - .25) {
         targetPos.x -= .15f;
      }
      startPos = targetPos;
      return targetPos + zOffset;
   }

   /// <summary>
   /// Counts a ball back in. When returned plus restrained balls reach ballsToFire, the turn ends
   /// once: the mode's end check starts, held balls merge and an out-of-moves turn leads to
   /// runContinue. A null argument re-checks that condition without counting a ball.
   /// </summary>
   public void returnBall(Projectile pc) {
      lastBounceTime = Time.time;
      if (pc != null) {
         ballsReturned++;
         ballsActive[pc.projectileType]--;
      }

      // lastBallReturned is cleared on each launch in FixedUpdate, so this block runs once per
      // volley. Example: 5 to fire with 1 restrained ends the turn on the fourth return.
      if (!lastBallReturned && (ballsReturned + ballsRestrained) == ballsToFire && !gameOver) {
         lastBallReturned = true;
         bool spawningBubbles = false;
         if (currentLevel.regularMode) {
            StartCoroutine(regModeCheckActiveFinished());
         }
         else if (currentLevel.fixedLevel && !currentLevel.rocketLevel) {
            StartCoroutine(checkMoveDown(spawningBubbles));
         }
         else if (currentLevel.rocketLevel && !doingRocketLevelChecks) {
            StartCoroutine(rocketLevelChecks(spawningBubbles));
         }
         if (!currentLevel.moveMode) {
            transferHoldingQueue();
         }
         if (currentLevel.fixedLevel && !currentLevel.rocketLevel || currentLevel.regularMode) {
            if (moves <= 0) {
               StartCoroutine(runContinue());
            }
         }
      }
      // With a power-up type selected, the out-of-moves check also runs on every return rather
      // than only at turn end.
      if (!runningContinue && currentProjType != ProjectileType.BLUE_BIRD) {
         if (currentLevel.fixedLevel && !currentLevel.rocketLevel || currentLevel.regularMode) {
            if (moves <= 0) {
               StartCoroutine(runContinue());
            }
         }
      }
      if (pc != null) {
         // The returned ball goes back to its type's idle queue for reuse.
         balls[pc.projectileType].Enqueue(pc.gameObject);
      }
      if (currentLevel.moveMode && !currentLevel.rocketLevel) {
         touchOpen = true;
      }
   }

   /// <summary>
   /// Regular-mode turn end: rates the shot, waits for pops and homing to settle and for .2 seconds
   /// since the last return, then drops a new row with a .3 second delay. checkingRegMode keeps
   /// overlapping calls out.
   /// </summary>
   IEnumerator regModeCheckActiveFinished() {
      if (checkingRegMode) {
         yield break;
      }
      checkingRegMode = true;
      yield return StartCoroutine(runHypeText());
      while (Time.time - lastBubblePopped < .5f || homingFlying > 0) {
         yield return null;
      }
      if (Time.time - lastBallReturnTime < .2f) {
         yield return new WaitForSeconds(.2f - (Time.time - lastBallReturnTime));
      }
      StartCoroutine(blockSpawn(true, .3f, true));
      checkingRegMode = false;
   }

   /// <summary>
   /// Fixed-level turn end: rates the shot, explodes what is left once every hidden or trapped
   /// penguin in view is handled, gives wrappers and machines their turn, then scrolls the board
   /// and reopens input. checkingMoveDown keeps it from running twice.
   /// </summary>
   IEnumerator checkMoveDown(bool spawningBubbles) {
      if (checkingMoveDown) {
         yield break;
      }
      checkingMoveDown = true;
      yield return StartCoroutine(runHypeText());
      moveDownDisco = false;
      // On breakable boards, once every hidden penguin in the window is found, the rest of the
      // window is exploded and moveDownDisco forces the next section in.
      if (currentLevel.breakableBoard != 0) {
         while (Time.time - lastBubblePopped < .5f || homingFlying > 0) {
            yield return new WaitForSeconds(.1f);
         }
         if (discoverPenguinsInView == 0 && bubbles != null) {
            List<GameObject> copyList = bubbles.GetRange(0, bubbles.Count);
            for (int i = 0; i < copyList.Count; i++) {
               if (copyList[i] != null) {
                  copyList[i].GetComponent<Box>().explode();
                  Box pc = copyList[i].GetComponent<Box>();
               }
            }
            yield return new WaitForSeconds(1f);
            moveDownDisco = true;
         }
      }
      // Save-all levels do the same once every trapped penguin in view is rescued.
      if (currentLevel.saveAllBeforeMove) {
         if (savePenguinsInView == 0) {
            List<GameObject> copyList = bubbles.GetRange(0, bubbles.Count);
            for (int i = 0; i < copyList.Count; i++) {
               if (copyList[i] == null) {
                  continue;
               }
               copyList[i].GetComponent<Box>().explode();
               Box pc = copyList[i].GetComponent<Box>();
            }
            yield return new WaitForSeconds(1f);
            moveDownDisco = true;
         }
      }
      doWrapperChecks();
      if (spawningBubbles) {
         yield return new WaitForSeconds(.8f);
      }
      // Gives at least .35 seconds after the last ball came back before the board moves.
      if (Time.time - lastBallReturnTime < .35f) {
         yield return new WaitForSeconds(.35f - (Time.time - lastBallReturnTime));
      }
      while (Time.time - lastBubblePopped < .5f || homingFlying > 0) {
         yield return new WaitForSeconds(.1f);
      }
      // The level may have been left during the waits above.
      if (!gameStarted) {
         yield break;
      }
      if (machines != null) {
         // Iterating a copy keeps the loop valid if the machines list changes during moveEnd.
         List<GameObject> copyList = machines.GetRange(0, machines.Count);
         foreach (GameObject machine in copyList) {
            if (machine != null) {
               spawningBubbles = machine.GetComponent<MoveEndUpdate>().moveEnd();
            }
         }
      }
      if (currentLevel.breakableBoard != 0) {
         if (moveDownDisco) {
            yield return StartCoroutine(moveDownCore());
         }
      }
      else if (currentLevel.saveAllBeforeMove) {
         if (moveDownDisco) {
            // Example: a window of rows 0 to 14 becomes 14 to 23, and the scan restarts at row 14.
            setLevelRange = new Vector2(setLevelRange.y, setLevelRange.y + 9);
            clearAllCurrentPos = (int)setLevelRange.x;
         }
         int nCleared = 0;
         // Counts rows from clearAllCurrentPos up to the first one that blocks: a built row blocks
         // with a fat penguin, a true box or a machine node, and a row not built yet blocks if its
         // layout cells are not all blank.
         for (int i = clearAllCurrentPos; i < boxLocs.GetLength(0); i++) {
            bool passed = true;
            int failedY = 0;
            for (int j = 0; j < boxLocs.GetLength(1); j++) {
               if (i >= setLevelRange.y) {
                  if (levelArray[i, j].Trim() != string.Empty) {
                     passed = false;
                     failedY = j;
                  }
               }
               else if (boxLocs[i, j] != null && boxLocs[i, j].GetComponent<FatterPenguin>() != null) {
                  passed = false;
                  failedY = j;
               }
               else if (boxLocs[i, j] != null && boxLocs[i, j].GetComponent<Box>() != null && boxLocs[i, j].GetComponent<Box>().trueBox) {
                  passed = false;
                  failedY = j;
               }
               else if (matrixLocs[i, j] != null) {
                  passed = false;
                  failedY = j;
               }
            }
            if (!passed) {
               break;
            }
            else {
               nCleared++;
            }
         }
         // After a forced advance the board resets to its start position and the new window is
         // built; otherwise it scrolls by the clear rows.
         if (moveDownDisco) {
            brickMover.setPositions(new Vector3(0, 0, 9), fixedLevelToVector);
            brickMover.reset();
            runSetLoop();
            brickMover.move();
            yield return new WaitForSeconds(.8f);
         }
         else if (nCleared > 0) {
            var toMove = nCleared;
            if (toMove > 0) {
               brickMover.setPositions(brickMover.transform.position, brickMover.transform.localPosition - new Vector3(0, (toMove) * modBrickHeight, 0));
               brickMover.move();
               clearAllCurrentPos += toMove;
               yield return new WaitForSeconds(.8f);
            }
         }
      }
      else if (currentLevel.breakableBoard == 0) {
         yield return StartCoroutine(moveDownCore());
      }
      // The in-view list is rebuilt from the current cleared row upward.
      bubblesInView.Clear();
      checkVisibleBubbles(clearedCount);
      checkingMoveDown = false;
      if (!currentLevel.rocketLevel) {
         touchOpen = true;
      }
      explodeRun = 0;
   }

   /// <summary>
   /// Hides true bubbles more than 4 units above the top row and shows the rest.
   /// </summary>
   void inactivateBubblesAboveTop() {
      for (int i = 0; i < trueBubbles.Count; i++) {
         var go = trueBubbles[i];
         if (go.gameObject.transform.position.y > modTop + 4f) {
            go.SetActive(false);
         }
         else {
            go.SetActive(true);
         }
      }
   }

   /// <summary>
   /// Each call lets at most one blue wrapper place its wraps.
   /// </summary>
   void doWrapperChecks() {
      if (wrappers != null) {
         if (wrappers.ContainsKey(WrapperType.BLUE_WRAPPER)) {
            runWrapperCreation(wrappers[WrapperType.BLUE_WRAPPER], 1);
         }
      }
   }

   /// <summary>
   /// Shuffles the live wrappers and lets them try to place wraps until toCreate succeed, skipping
   /// any more than 2 units above the top row. Returns the live list it built.
   /// </summary>
   List<GameObject> runWrapperCreation(List<GameObject> wraps, int toCreate) {
      int created = 0;
      List<GameObject> safeRange = new List<GameObject>();
      if (wraps != null) {
         for (int i = 0; i < wraps.Count; i++) {
            if (wraps[i] != null) {
               safeRange.Add(wraps[i]);
            }
         }
         shuffle(safeRange);
         foreach (GameObject wrap in safeRange) {
            if (wrap != null) {
               if (wrap.transform.position.y > modTop + 2f) {
                  continue;
               }
               if (wrap.GetComponent<Wrappable>().checkAndPlaceWraps()) {
                  created++;
               }
               if (created >= toCreate) {
                  break;
               }
            }
         }
      }
      return safeRange;
   }

   /// <summary>
   /// Scrolls a fixed board after a turn. movesOnDestroy boards scroll by the number of fully clear
   /// rows above clearedCount and build that many new rows; movesDownEachMove boards scroll one row
   /// every turn. It first waits until 2 seconds after the last row or column clear.
   /// </summary>
   IEnumerator moveDownCore() {
      if (checkingMoveDown) {
         yield return null;
      }
      checkingMoveDown = true;
      while (Time.time - lastRowColClear < 2f) {
         yield return new WaitForSeconds(.2f);
      }
      int nCleared = 0;
      if (currentLevel.movesOnDestroy) {
         int holdHeight = currentLevel.fixedLevelHoldHeight;
         if (xStuck == 0) {
            xStuck = 1;
         }
         // Same blocking rules as the save-all scan, except that a rescued fat penguin does not
         // block; the blocking object and its cell are kept in stalledObject, xStuck and yStuck.
         for (int i = clearedCount; i < boxLocs.GetLength(0); i++) {
            bool passed = true;
            for (int j = 0; j < boxLocs.GetLength(1); j++) {
               if (i >= setLevelRange.y) {
                  if (levelArray[i, j].Trim() != string.Empty) {
                     passed = false;
                     xStuck = i;
                     yStuck = j;
                  }
               }
               else if (boxLocs[i, j] != null && boxLocs[i, j].GetComponent<FatterPenguin>() != null && !boxLocs[i, j].GetComponent<FatterPenguin>().rescued) {
                  passed = false;
                  stalledObject = boxLocs[i, j];
                  xStuck = i;
                  yStuck = j;
               }
               else if (boxLocs[i, j] != null && boxLocs[i, j].GetComponent<Box>() != null && boxLocs[i, j].GetComponent<Box>().trueBox) {
                  passed = false;
                  stalledObject = boxLocs[i, j];
                  xStuck = i;
                  yStuck = j;
               }
               else if (matrixLocs[i, j] != null) {
                  passed = false;
                  stalledObject = matrixLocs[i, j];
                  xStuck = i;
                  yStuck = j;
               }
            }
            if (!passed) {
               break;
            }
            else {
               nCleared++;
            }
         }
         int modRange = 8;
         // Non-breakable boards keep the last 8 rows: with 30 rows, 20 cleared and 5 clear, the
         // move is cut to 2 so the total stops at 22.
         if (currentLevel.breakableBoard == 0) {
            if ((clearedCount + nCleared) > (boxLocs.GetLength(0) - modRange)) {
               nCleared = (boxLocs.GetLength(0) - modRange) - clearedCount;
            }
         }

         if (nCleared > 0) {
            var toMove = nCleared;
            var oldCleared = clearedCount;
            clearedCount += nCleared;
            // The build window moves up from its old end by the rows scrolled plus the extra rows
            // getAddRowAmount finds. Example: end 14 with 2 moved gives a window from 14 to 16
            // plus extras.
            int fromPoint = (int)setLevelRange.y;
            int toPoint = fromPoint + toMove + getAddRowAmount(fromPoint + toMove);
            setLevelRange = new Vector2(fromPoint, toPoint);
            if (toMove > 0) {
               brickMover.setPositions(brickMover.transform.position, brickMover.transform.localPosition - new Vector3(0, (toMove) * modBrickHeight, 0));
               brickMover.move();
               lastClearedCount = blocksDestroyed;
               amountMoved += toMove;
               runSetLoop();
               yield return new WaitForSeconds(.8f);
            }
         }
      }
      else if (currentLevel.movesDownEachMove) {
         brickMover.setPositions(brickMover.transform.position, brickMover.transform.localPosition - new Vector3(0, (modBrickHeight), 0));
         brickMover.move();
         yield return new WaitForSeconds(.8f);
      }
   }

   /// <summary>
   /// Counts extra rows to build: starting one row below check, it walks the columns left to right,
   /// and each time the cell at the current row and that column holds F or f it moves up a row and
   /// adds one. The walk stops after the last column or past the top row.
   /// </summary>
   int getAddRowAmount(int check) {
      check--;
      int extra = 0;
      for (int i = 0; i < levelArray.GetLength(1) && check < levelArray.GetLength(0); i++) {
         if (levelArray[check, i].Contains("F") || levelArray[check, i].Contains("f")) {
            check++;
            extra++;
         }
      }
      return extra;
   }

   /// <summary>
   /// Rocket-level turn end: repeats the brick-follow, machine and rocket penguin moves, waiting
   /// for their transitions, while the last pass destroyed blocks or a pop came in the last second,
   /// so chain reactions settle. Then it rebuilds the in-view list, reopens input and checks for
   /// out of moves.
   /// </summary>
   public IEnumerator rocketLevelChecks(bool spawningBubbles, bool ignoreBubblePops = false) {
      lastRocketLevelCheck = Time.time;
      // lastRocketLevelCheck is stamped even when the call is turned away.
      if (doingRocketLevelChecks || gameOver || runningContinue) {
         yield break;
      }
      doingRocketLevelChecks = true;
      doWrapperChecks();
      yield return new WaitForSeconds(.2f);
      if (!ignoreBubblePops) {
         while (Time.time - lastBubblePopped < 1.2f || homingFlying > 0) {
            yield return new WaitForSeconds(.2f);
         }
      }
      bool loopCheck = true;
      lastRocketLevelCheck = Time.time;
      while (loopCheck) {
         loopCheck = false;
         int bricksDest = blocksDestroyed;
         brickMover.engageFollow();
         if (machines != null) {
            foreach (GameObject machine in machines) {
               if (machine != null) {
                  spawningBubbles = machine.GetComponent<MoveEndUpdate>().moveEnd();
               }
            }
         }
         rocketPengInst.moveEnd();

         while (rocketPengInst.doingTransition || brickMover.doingMove) {
            yield return new WaitForSeconds(.2f);
         }
         if (blocksDestroyed > bricksDest) {
            loopCheck = true;
            yield return new WaitForSeconds(.1f);
         }
         if (Time.time - lastBubblePopped < 1f) {
            yield return new WaitForSeconds(.2f);
            loopCheck = true;
         }
      }
      bubblesInView.Clear();
      if (rocketPengInst != null) {
         // In-view bubbles are counted from 5 rows below the rocket penguin, but not below row 0.
         if (rocketPengInst.xPos - 5 < 0) {
            checkVisibleBubbles(0);
         }
         else {
            checkVisibleBubbles(rocketPengInst.xPos - 5);
         }
      }
      else {
         checkVisibleBubbles(0);
      }

      checkingMoveDown = false;
      touchOpen = true;
      explodeRun = 0;
      doingRocketLevelChecks = false;
      if (!runningContinue && !gameOver) {
         if (moves <= 0) {
            StartCoroutine(runContinue());
         }
      }
   }

   /// <summary>
   /// Only a new highest row for the rocket penguin builds two more rows; the board scrolls one
   /// step only while the penguin is above modTop minus 4.
   /// </summary>
   public void rocketMoveDown(int nCleared) {
      if (nCleared > (rocketPenguinMax)) {
         rocketPenguinMax = nCleared;
         int fromPoint = (int)setLevelRange.y;
         int toPoint = fromPoint + 2;
         setLevelRange = new Vector2(fromPoint, toPoint);

         runSetLoop();
         if (rocketPengInst.transform.position.y > modTop - 4f) {
            brickMover.addTargetMove();
            clearedCount++;
         }
      }
   }

   /// <summary>
   /// Builds two more rows, capped at 12 rows past the rocket penguin's row. Example: window end 14
   /// with the penguin at row 6 stays under the cap of 18 and builds rows 14 and 15.
   /// </summary>
   public void setRocketIncrease() {
      clearedCount++;
      int fromPoint = (int)setLevelRange.y;
      int toPoint = fromPoint + 2;
      if (rocketPengInst != null) {
         if (toPoint > (rocketPengInst.xPos + 12)) {
            toPoint = rocketPengInst.xPos + 12;
         }
         setLevelRange = new Vector2(fromPoint, toPoint);
         runSetLoop();
      }
   }

   /// <summary>
   /// Keeps at least 9 built rows ahead of the rocket penguin. Example: window end 14 with the
   /// penguin at row 7 leaves only 7, so rows up to 16 are built.
   /// </summary>
   public void checkRocketMove() {
      int fromPoint = (int)setLevelRange.y;
      int toPoint = fromPoint + 2;
      if (rocketPengInst != null) {
         if ((((int)setLevelRange.y - rocketPengInst.xPos)) < 9) {
            toPoint = rocketPengInst.xPos + 9;
            clearedCount++;
            setLevelRange = new Vector2(fromPoint, toPoint);
            runSetLoop();
         }
      }
   }

   /// <summary>
   /// Adds every true box from row startPos upward; the parameter hides the startPos field. Callers
   /// clear bubblesInView first.
   /// </summary>
   void checkVisibleBubbles(int startPos) {
      for (int i = startPos; i < boxLocs.GetLength(0); i++) {
         for (int j = 0; j < boxLocs.GetLength(1); j++) {
            if (boxLocs[i, j] != null && boxLocs[i, j].GetComponent<Box>().trueBox) {
               bubblesInView.Add(boxLocs[i, j]);
            }
         }
      }
   }


   /// <summary>
   /// Rates the finished turn by bounces per blue ball, scaled by the level's hypeMult with 0 read
   /// as 1: over 6 is GOOD, over 10 GREAT, over 15 EXCELLENT, over 20 AMAZING, giving 1 to 4 charge
   /// points. If the fire power-up was active, the turn ends it instead. The turn's bounce and
   /// destroy counters reset at the end.
   /// </summary>
   IEnumerator runHypeText() {
      if (doingPowerup) {
         foreach (GameObject go in activeBallDict[currentProjType]) {
            if (go != null) {
               go.GetComponent<ProjectileControl>().setStrength(1);
               go.GetComponent<ProjectileControl>().resetCharge();
            }
         }
         flyingEmInst.GetComponentInChildren<TweenAlpha>(true).PlayForward();
         doingPowerup = false;
         Destroy(cupEffInst);
         circleCharge.fillAmount = 0;
         yield return new WaitForSeconds(.6f);
         Destroy(flyingEmInst);
         bpe.reset();

         blocksDestThisRound = 0;
         bouncesDone = 0;
         yield break;
      }

      float hypeMultVal = currentLevel.hypeMult;
      if (currentLevel.hypeMult == 0) {
         hypeMultVal = 1;
      }

      int ballCount = ballCounts[ProjectileType.BLUE_BIRD];
      var ratio = bouncesDone / (float)ballCount;
      // Example: 40 bounces from 3 balls is 13.3, which is GREAT with 2 charge points.
      if (bouncesDone > 0 && ratio > 6f * hypeMultVal) {
         hypeText.gameObject.SetActive(true);
         hypeText.GetComponent<TweenScale>().duration = 1f;
         hypeText.gameObject.SetActive(true);
         hypeText.text = "GOOD";

         int chargePoints = 1;
         bool doBasepwrup = true;

         if (ratio > 20f * hypeMultVal) {
            hypeText.GetComponent<TweenScale>().duration = 2f;
            Instantiate(fireWorks, new Vector3(0, 0, 15), fireWorks.transform.rotation);
            soundStorage.playSound(SoundType.FIREWORKS);
            hypeText.text = "AMAZING";
            GameObject snapEf = Instantiate(hypeEffects[3]);
            snapEf.transform.localScale = new Vector3(1f, 1f, 1f);
            chargePoints = 4;
            doBasepwrup = false;
         }

         else if (ratio > 15f * hypeMultVal) {
            hypeText.GetComponent<TweenScale>().duration = 1.5f;
            hypeText.text = "EXCELLENT";
            GameObject snapEf = Instantiate(hypeEffects[2]);
            snapEf.transform.localScale = new Vector3(1f, 1f, 1f);
            chargePoints = 3;
         }
         else if (ratio > 10f * hypeMultVal) {
            hypeText.text = "GREAT!";
            GameObject snapEf = Instantiate(hypeEffects[1]);
            snapEf.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            chargePoints = 2;
         }

         // AMAZING uses only its own effect; the other ratings add the base one.
         if (doBasepwrup) {
            GameObject snapEf = Instantiate(hypeEffects[0]);
            snapEf.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
         }

         hypeText.gameObject.SetActive(true);
         hypeText.GetComponent<TweenScale>().ResetToBeginning();
         hypeText.GetComponent<TweenScale>().PlayForward();
         hypeText.GetComponent<TweenPosition>().ResetToBeginning();
         hypeText.GetComponent<TweenPosition>().PlayForward();
         yield return StartCoroutine(registerCircleCharge(chargePoints));
         yield return new WaitForSeconds(.8f);
      }
      else if (cannonPieces == null && trueBubbles.Count == 0 && blocksDestThisRound > 1) {
         int bonusMod = 800;
         if (blocksDestThisRound > 10) {
            perfectText.GetComponent<TMPro.TextMeshPro>().text = "PERFECTION!";
            bonusMod = 2500;
         }
         else if (blocksDestThisRound > 5) {
            perfectText.GetComponent<TMPro.TextMeshPro>().text = "PERFECT!";
            bonusMod = 1500;
         }
         else {
            perfectText.GetComponent<TMPro.TextMeshPro>().text = "CLEAR!";
         }
         perfectBonusText.GetComponent<TMPro.TextMeshPro>().text = "+" + bonusMod;

         perfectText.gameObject.SetActive(true);
         perfectBonusText.gameObject.SetActive(true);
         doTweens(perfectText);
         doTweens(perfectBonusText);

         yield return StartCoroutine(registerCircleCharge(1));
         if (!gameOver) {
            currentPoints += bonusMod;
         }
         starBar.updatePoints(currentPoints, currentLevel.goldStarBouncePoints);
         yield return new WaitForSeconds(.4f);
      }

      blocksDestThisRound = 0;
      bouncesDone = 0;

   }

   void doTweens(GameObject go) {
      go.GetComponent<TweenScale>().ResetToBeginning();
      go.GetComponent<TweenScale>().PlayForward();
      go.GetComponent<TweenPosition>().ResetToBeginning();
      go.GetComponent<TweenPosition>().PlayForward();
   }

   void runAnnounce(string val) {
      hypeText.GetComponent<TweenScale>().duration = 2f;
      hypeText.gameObject.SetActive(true);
      hypeText.text = val;
      hypeText.GetComponent<TweenScale>().ResetToBeginning();
      hypeText.GetComponent<TweenScale>().PlayForward();
   }



   /// <summary>
   /// Starts the win. Each move left adds 200 more than the one before, so 3 moves add 200 + 400 +
   /// 600 = 1200, and the stars and completion record use that total. gameOver is set here, which
   /// stops the continue and loss flows.
   /// </summary>
   public void showFireWorks() {
      if (gameOver || runningSuccess) {
         return;
      }
      int extraFireworkScore = 0;
      int fireWorkCount = 0;
      for (int i = moves; i > 0; i--) {
         extraFireworkScore += getFireworkIncreasedScore(fireWorkCount);
         fireWorkCount++;
      }
      int finalPoints = (currentPoints) + extraFireworkScore;
      setStarsToGive(currentLevelOpen, finalPoints);

      gameData.registerLevelComplete(currentLevelOpen, finalPoints);
      gameOver = true;
      success = true;
      successTween.gameObject.SetActive(true);
      successTween.ResetToBeginning();
      successTween.PlayForward();
      Instantiate(fireWorks, new Vector3(0, 0, 10), fireWorks.transform.rotation);
      soundStorage.playSound(SoundType.FIREWORKS);
      soundStorage.playSound(SoundType.FIREWORKS2);
      Destroy(cupEffInst);
      circleCharge.fillAmount = 0;
      Destroy(flyingEmInst);
      StartCoroutine(runSuccess(1.5f));
   }

   /// <summary>
   /// The first ball back in a volley gets its eyes; smoke puffs are limited to one per .4 seconds.
   /// Outside non-stop and auto-cannon levels, the launch x moves to where the first ball of the
   /// shot came back.
   /// </summary>
   public void receiveFirstBack(GameObject go, bool doSmokePuff = true) {
      if (!receivedFirstBack) {
         go.GetComponent<Projectile>().doEyes = true;
         receivedFirstBack = true;
      }
      lastBallReturnTime = Time.time;
      if (doSmokePuff && go != null && Time.time - lastSmokePuff > .4f) {
         lastSmokePuff = Time.time;
         GameObject pooledAsset = AssetPool.getPool().getAsset(PooledAsset.SMOKE_PUFF);
         pooledAsset.transform.position = go.transform.position;
         pooledAsset.gameObject.SetActive(true);
      }

      if (ballLaunched && !currentLevel.moveMode && !currentLevel.hasAutoCannon) {
         startPos = new Vector3(go.transform.position.x, startPos.y, startPos.z);
         ballLaunched = false;
      }
      inHolding = null;
   }

   /// <summary>
   /// Flies a placeholder sprite of the type from one point to another over .15 seconds, then
   /// removes it.
   /// </summary>
   IEnumerator shiftHolding(Vector3 from, Vector3 to, ProjectileType pt) {
      GameObject toInst = null;
      if (pt == ProjectileType.BLUE_BIRD) {
         toInst = bBlank;
      }
      else if (pt == ProjectileType.RED_BIRD) {
         toInst = rbBlank;
      }
      else if (pt == ProjectileType.PANDA) {
         toInst = panBlank;
      }
      var blankInst = Instantiate(toInst, from + new Vector3(0, 0, .1f), toInst.transform.rotation);
      TweenPosition.Begin(blankInst, .15f, to);
      yield return new WaitForSeconds(.15f);
      Destroy(blankInst);
   }

   public void blockSpawnPublic() {
      StartCoroutine(blockSpawn());
   }
   /// <summary>
   /// Drops one row of blocks. In regular mode, once every owed block is destroyed and the board is
   /// clear, it starts the cannon phase via runRecall and createPlatform instead. In the cannon
   /// phase, or while blocks are still owed, it fills random free top-row columns. spawningBlocks
   /// keeps calls from overlapping.
   /// </summary>
   IEnumerator blockSpawn(bool shiftDown = true, float waitTime = 0, bool releaseTouch = true) {
      if (spawningBlocks || runningContinue || gameOver) {
         yield break;
      }
      spawningBlocks = true;
      yield return new WaitForSeconds(waitTime);
      // The state is checked again after the delay because a continue or loss may have started
      // meanwhile.
      if (runningContinue || gameOver) {
         spawningBlocks = false;
         yield break;
      }
      if (shiftDown) {
         shiftBoxesDown();
      }
      doWrapperChecks();
      trueBubbles = removeNulls(trueBubbles);
      // The board is done when, outside the cannon phase, no true bubble is left and every owed
      // block has been destroyed.
      if (currentLevel.regularMode && cannonPieces == null && trueBubbles.Count == 0 && blocksDestroyed >= (extraBubblesSpawned + currentLevel.blocksToSpawn)) {
         if (bouncesDone != 0 && !currentLevel.moveMode) {
            // The bounce bonus for the last turn is bounces to the power 1.5: 16 bounces give 64
            // points.
            int points = (int)(Mathf.Pow((float)bouncesDone, 1.5f));
            currentPoints += points;
         }
         spawningBlocks = false;
         StartCoroutine(runRecall(createPlatform));
         currentLevel.addBlock();
         blockSpawnCount++;
         explodeRun = 0;
         spawningBlocks = false;
         lastSpawned = 0f;
         yield return new WaitForSeconds(1.3f);
         touchOpen = true;
         yield break;
      }
      if (cannonPieces != null || (blocksDestroyed < (extraBubblesSpawned + currentLevel.blocksToSpawn))) {
         int posVal = 6;
         if (currentLevel.bricksAcross > 0) {
            posVal = currentLevel.bricksAcross;
         }
         List<int> brickPos = getBrickPos(posVal);
         int bricksToSpawn = currentLevel.getBlocksAcrossToSpawn();
         if (cannonPieces != null) {
            Vector2 bubblesPerWave = currentLevel.cannonBubblesPerWave;
            // Int Random.Range leaves out the top, so cannonBubblesPerWave of (2, 5) gives 2 to 4;
            // the count is capped at the columns free to spawn and raised to at least 1.
            bricksToSpawn = UnityEngine.Random.Range((int)bubblesPerWave.x, (int)bubblesPerWave.y);
            bricksToSpawn = Mathf.Min(bricksToSpawn, brickPos.Count);
            if (bricksToSpawn == 0) {
               bricksToSpawn = 1;
            }
         }
         GameObject brickInst = null;
         shuffle(brickPos);
         machineFormingList = new List<GameObject>();
         // Outside the cannon phase the loop also stops once the level has made all its blocks.
         for (int i = 0; i < bricksToSpawn && (cannonPieces != null || currentLevel.getTotalBlocks() < currentLevel.blocksToSpawn); i++) {
            // Skips a column when the cell below it, or the one beside it in the top row, holds a
            // big box.
            if (blockerCheck(boxLocs.GetLength(0) - 1, brickPos[i], false)) {
               continue;
            }
            int boxtype = UnityEngine.Random.Range(0, 8);
            if (cannonPieces != null) {
               brickInst = currentLevel.getBlock(this, blockSpawnCount, boxLocs.GetLength(0) - 1, brickPos[i], false, false);
            }
            else {
               brickInst = currentLevel.getBlock(this, blockSpawnCount, boxLocs.GetLength(0) - 1, brickPos[i], false, true);
            }

            brickInst.gameObject.transform.localScale *= sizeMod;
            if (cannonPieces != null && brickInst.GetComponent<BoxControl>() != null) {
               Vector2 strengths = currentLevel.cannonBubbleStrength;
               // The +1 makes the upper strength inclusive; a roll of 0 becomes 1.
               int value = UnityEngine.Random.Range((int)strengths.x, (int)strengths.y + 1);
               if (value == 0) {
                  value = 1;
               }
               brickInst.GetComponent<BoxControl>().setVal(value);
            }
            Vector3 finalTargetPos = Vector3.one;
            int subInt = 0;
            // Cannon bubbles sit one row below the top and grow in place after .3 seconds; other
            // blocks start 5 units above their cell and drop into it.
            if (cannonPieces != null) {
               foreach (GameObject plat in cannonPieces) {
                  if (plat != null && plat.GetComponent<CannonPlatformPart>() != null) {
                     plat.GetComponent<CannonPlatformPart>().doPowerupEffect();
                  }
               }
               StartCoroutine(formMachineBubbleDelay(brickInst, .2f));
               finalTargetPos = new Vector3(modScreenLeft + modBrickWidth * brickPos[i], modTop - modBrickHeight, 9);
               brickInst.transform.position = finalTargetPos;
               subInt = 1;
            }
            else {
               finalTargetPos = new Vector3(modScreenLeft + modBrickWidth * brickPos[i], modTop, 9);
               brickInst.transform.position = finalTargetPos + new Vector3(0f, 5f, 0f);
            }
            brickInst.transform.parent = brickParent.transform;
            quickBubbleAdd(brickInst);
            // Cannon bubbles are stored one row lower to match where they were placed.
            boxLocs[boxLocs.GetLength(0) - 1 - subInt, brickPos[i]] = brickInst;
            brickInst.GetComponent<Box>().setLocation(boxLocs.GetLength(0) - 1 - subInt, brickPos[i]);
            if (brickInst.GetComponent<MoveEndUpdate>() != null) {
               brickInst.GetComponent<MoveEndUpdate>().moveEnd();
            }
            if (!currentLevel.moveMode) {
               // Drop movers join bubbleMovers so notifyBubbleMovers can lock them during a
               // continue.
               CurveMover cm = brickInst.AddComponent<CurveMover>();
               cm.runDropDown(finalTargetPos, .3f);
               bubbleMovers.Add(cm);
            }
            else {
               // Non-stop mode moves blocks with a kinematic timed move instead of a drop.
               if (brickInst.GetComponent<Rigidbody2D>() == null) {
                  brickInst.AddComponent<Rigidbody2D>();
               }
               brickInst.GetComponent<Rigidbody2D>().gravityScale = 0f;
               brickInst.GetComponent<Rigidbody2D>().isKinematic = true;
               brickInst.GetComponent<Box>().setTimedMove(currentLevel.moveSpeed);
            }
         }
         yield return new WaitForSeconds(.3f);
      }
      blockSpawnCount++;
      explodeRun = 0;
      lastSpawned = 0f;
      yield return new WaitForSeconds(.3f);
      // Machines act after the drop; if the last live one reports that it spawned bubbles, .5
      // seconds more are given.
      if (currentLevel.regularMode) {
         bool spawnTrue = false;
         if (machines != null) {
            foreach (GameObject machine in machines) {
               if (machine != null) {
                  spawnTrue = machine.GetComponent<MoveEndUpdate>().moveEnd();
               }
            }
         }
         if (spawnTrue) {
            yield return new WaitForSeconds(.5f);
         }
      }
      if (!currentLevel.moveMode && releaseTouch) {
         touchOpen = releaseTouch;
      }
      spawningBlocks = false;
   }

   /// <summary>
   /// Spawn columns: every column outside the cannon phase, otherwise only columns whose cannon
   /// piece still stands.
   /// </summary>
   List<int> getBrickPos(int posVal) {
      List<int> brickPos = new List<int>();
      if (cannonPieces == null) {
         for (int i = 0; i < posVal; i++) {
            brickPos.Add(i);
         }
      }
      else {
         for (int i = 0; i < currentLevel.bricksAcross; i++) {
            if (cannonPieces[i] == null) {
               continue;
            }
            brickPos.Add(i);
         }
      }
      return brickPos;
   }

   /// <summary>
   /// Places the next climbing bubble in a random inner column, leaving out the edge columns, above
   /// the camera's current height, and records that height for FixedUpdate's spacing.
   /// Random.Range(1, 2) always gives 1, so one bubble is made per call.
   /// </summary>
   public IEnumerator createClimbingBubble() {
      if (climbingBubbleInst == null) {
         climbingBubbleInst = new List<GameObject>();
      }
      int posVal = 6;
      if (currentLevel.bricksAcross > 0) {
         posVal = currentLevel.bricksAcross - 1;
      }
      int bricksToSpawn = currentLevel.getBlocksAcrossToSpawn();
      List<int> brickPos = new List<int>();
      for (int i = 1; i < posVal; i++) {
         brickPos.Add(i);
      }
      shuffle(brickPos);
      int fc = UnityEngine.Random.Range(1, 2);
      for (int i = 0; i < fc; i++) {
         GameObject brickInst = currentLevel.getBlock(this, blockSpawnCount, boxLocs.GetLength(0) - 1, brickPos[i], false, true);
         brickInst.gameObject.transform.localScale *= sizeMod;
         var finalTargetPos = new Vector3(modScreenLeft + modBrickWidth * brickPos[i], Camera.main.transform.position.y + modTop + (i * 2) + 1f, 9);
         brickInst.transform.position = finalTargetPos + new Vector3(0f, 5f, 0f);
         brickInst.transform.parent = brickParent.transform;
         lastClimbingBubbleSpawnPos = Camera.main.transform.position.y + modTop + (i * 2) + 1f;
         climbingBubbleInst.Add(brickInst);
      }
      yield return null;
   }

   /// <summary>
   /// The first climbing bubble sits at (0, 3) with firstBubble set.
   /// </summary>
   void createFirstClimbingBubble() {
      GameObject brickInst = currentLevel.getBlock(this, blockSpawnCount, 0, 0, false, true);
      brickInst.gameObject.transform.localScale *= sizeMod;
      brickInst.GetComponent<ClimbingBubble>().firstBubble = true;
      var finalTargetPos = new Vector3(0f, 3f, 9);
      brickInst.transform.position = finalTargetPos;
      brickInst.transform.parent = brickParent.transform;
      lastClimbingBubbleSpawnPos = finalTargetPos.y;
      climbingBubbleInst.Add(brickInst);
   }

   /// <summary>
   /// Grows a machine-spawned bubble from zero to its scaled size over the given time, optionally
   /// adding it to the boss bubbles that runContinue explodes.
   /// </summary>
   public void formMachineBubble(GameObject go, float time = .2f, bool addToBossBubbles = false) {
      var origScale = go.transform.localScale;
      go.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
      TweenScale.Begin(go, time, origScale * sizeMod);
      if (addToBossBubbles) {
         bossBubbles.Add(go);
      }
   }

   /// <summary>
   /// Like formMachineBubble but starts .3 seconds later, and not at all if a continue or game over
   /// began; the list lets runBuyContinue finish bubbles left at zero scale.
   /// </summary>
   IEnumerator formMachineBubbleDelay(GameObject go, float time = .2f) {
      var origScale = go.transform.localScale;
      go.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
      machineFormingList.Add(go);
      machineFormingScale = origScale;

      yield return new WaitForSeconds(.3f);
      if (gameOver || runningContinue) {
         yield break;
      }
      TweenScale.Begin(go, time, origScale * sizeMod);
   }

   /// <summary>
   /// Registers a board object: every object goes in bubbles, true boxes also in trueBubbles, and
   /// on fixed levels anything below screenTop also counts as in view.
   /// </summary>
   public void quickBubbleAdd(GameObject go) {
      bubbles.Add(go);
      if (go.GetComponent<Box>().trueBox) {
         trueBubbles.Add(go);
      }
      if (currentLevel.fixedLevel) {
         if (go.transform.position.y < screenTop) {
            bubblesInView.Add(go);
         }
      }
      if (testLevelSet && RTLevelBuilder.getBuilder() != null && RTLevelBuilder.getBuilder().RTEditMode) {
         RTLevelBuilder.getBuilder().addTestPlane(go);
      }
   }

   public List<GameObject> getAllBubbles() {
      return bubbles;
   }

   /// <summary>
   /// Starts regular mode's cannon phase: the bubble bar gives way to the cannon bar, one platform
   /// piece per column drops in from 16 units above over a random 1.4 to 2.4 seconds, each with
   /// strength platformStrength or 20, and a walrus rides a random piece. Balls go back to the
   /// level's start x and cannon spawning begins after 2 seconds.
   /// </summary>
   void createPlatform() {
      platformsCreated = true;
      bubbleBar.gameObject.SetActive(false);
      cannonBar.gameObject.SetActive(true);
      cannonBar.startCannon(currentLevel.bricksAcross);
      platformCreatedTime = Time.time;
      intenseInst = soundStorage.playMusic(SoundType.INTENSE_MUSIC);
      platformsAlive = currentLevel.bricksAcross;
      cannonPieces = new GameObject[currentLevel.bricksAcross];
      for (int i = 0; i < currentLevel.bricksAcross; i++) {
         var appliedCannon = cannonPiece;
         if (i == 0) {
            appliedCannon = cannonPieceLeft;
         }
         else if (i == currentLevel.bricksAcross - 1) {
            appliedCannon = cannonPieceRight;
         }
         GameObject brickInst = Instantiate(appliedCannon);
         // cannonPause is set when the level has a secondary tutorial; activateCannons clears it.
         if (currentLevel.secondaryInteract != null) {
            cannonPause = true;
         }
         brickInst.GetComponent<CannonPlatformPart>().initCannon(i);
         brickInst.gameObject.transform.localScale *= sizeMod;
         var finalTargetPos = new Vector3(modScreenLeft + modBrickWidth * i, modTop, 9);
         brickInst.transform.position = finalTargetPos + new Vector3(0f, 16f, 0f);
         cannonPieces[i] = brickInst;
         if (!currentLevel.moveMode) {
            var tPos = TweenPosition.Begin(brickInst, 1.4f + UnityEngine.Random.Range(0f, 1f), finalTargetPos);
            tPos.animationCurve = cannonPieceCurve;
         }
         else {
            brickInst.AddComponent<Rigidbody2D>();
            brickInst.GetComponent<Rigidbody2D>().gravityScale = 0f;
            brickInst.GetComponent<Rigidbody2D>().isKinematic = true;
            brickInst.GetComponent<Box>().setTimedMove(currentLevel.moveSpeed);
         }
         int platStr = currentLevel.platformStrength;
         if (platStr == 0) {
            platStr = 20;
         }
         brickInst.GetComponent<Box>().init(platStr, this);
         boxLocs[boxLocs.GetLength(0) - 1, i] = brickInst;
         brickInst.GetComponent<Box>().setLocation(boxLocs.GetLength(0) - 1, i);
      }

      int walrusPos = UnityEngine.Random.Range(0, cannonPieces.Length);
      GameObject walrusInst = Instantiate(walrusJumper, cannonPieces[walrusPos].transform.position + new Vector3(0, .9f, 0), walrusJumper.transform.rotation);
      walrusInst.transform.parent = cannonPieces[walrusPos].GetComponent<CannonPlatformPart>().tweenScale.gameObject.transform;
      cannonPieces[walrusPos].GetComponent<CannonPlatformPart>().attachWalrus(walrusInst);

      // A cannon bubble speed of 0 falls back to .5.
      cannonSpawnedMoveSpeed = currentLevel.cannonBubbleSpeed;
      if (cannonSpawnedMoveSpeed ==0 ){
         cannonSpawnedMoveSpeed = .5f;
      }
      startPos = new Vector3(currentLevel.getStartXPos(), startPos.y, startPos.z);
      // Each ball gets a further .05 depth so they stack at the new launch point.
      foreach (GameObject go in activeBallDict[currentProjType]) {
         if (go != null) {
            zOffset = zOffset + new Vector3(0, 0, .05f);
            TweenPosition.Begin(go, .2f, startPos + zOffset);
         }
      }
      StartCoroutine(blockSpawn(true, 2f, true));
      // A level with both an interactive preview and a secondary tutorial opens that tutorial and
      // locks input.
      if (currentLevel.interactPreviewer != null && currentLevel.secondaryInteract != null) {
         HBTutorial inst = Utils.AddUIChildToParent(UIRoot, currentLevel.secondaryInteract.gameObject).GetComponent<HBTutorial>();
         inst.init(this);
         touchOpen = false;
      }
   }

   public void activateCannons() {
      for (int i = 0; i < cannonPieces.Length; i++) {
         cannonPause = false;
      }
   }

   /// <summary>
   /// Compares the lowest unmarked block's bottom with .2 below the base line: an extra ball
   /// registers a hit and held balls merge, anything else freezes time, marks the line and starts
   /// runContinue.
   /// </summary>
   void checkFail() {
      for (int i = 0; i < currentLevel.bricksAcross; i++) {
         GameObject lowest = getLowestBlock();
         lowestBlock = lowest;
         if (lowest != null) {
            if (lowest.GetComponent<Collider2D>().bounds.min.y < baseLine.transform.position.y - .2f) {
               if (lowest.gameObject.tag == "ExtraBall") {
                  lowest.GetComponent<ExtraBallControl>().registerHit();
                  transferHoldingQueue();
               }
               else {
                  Time.timeScale = 0f;
                  Instantiate(baseLine.lineHit, new Vector3(lowest.gameObject.transform.position.x, baseLine.transform.position.y, baseLine.transform.position.z), baseLine.lineHit.transform.rotation);
                  StartCoroutine(runContinue());
                  break;

               }
            }
            else {
               break;
            }
         }
      }
   }

   /// <summary>
   /// True when the cell below, right or left is filled; with all false only big boxes count.
   /// </summary>
   public bool blockerCheck(int x, int y, bool all) {
      return checkBlock(x - 1, y, all) || checkBlock(x, y + 1, all) || checkBlock(x, y - 1, all);
   }

   public bool lowerCheck(int x, int y, bool all) {
      return checkBlock(x - 1, y, all);
   }

   /// <summary>
   /// Out-of-range cells count as empty.
   /// </summary>
   public bool checkBlock(int x, int y, bool all) {
      if (x >= 0 && y >= 0 && x < boxLocs.GetLength(0) && y < boxLocs.GetLength(1) && boxLocs[x, y] != null) {
         if (all) {
            return true;
         }
         else if (boxLocs[x, y].GetComponent<Box>().big) {
            return true;
         }
      }
      return false;
   }

   /// <summary>
   /// Starts the continue flow with the line-crossed flag after the given wait.
   /// </summary>
   public void lineHit(float wait) {
      StartCoroutine(runContinue(wait, true));
   }

   /// <summary>
   /// Both the drop and the array shift are skipped during a continue.
   /// </summary>
   void shiftBoxesDown() {
      if (runningContinue) {
         return;
      }
      brickMover.runDropDown();
      moveArrayValsDown();
   }

   /// <summary>
   /// Shifts the grid one row toward row 0: a filled cell's box moves into the cell below and is
   /// nudged .1 in z, then its old cell is cleared. A box with ignoreArrayShift is not moved.
   /// </summary>
   void moveArrayValsDown() {
      for (int i = 0; i < boxLocs.GetLength(0) - 1; i++) {
         for (int j = 0; j < boxLocs.GetLength(1); j++) {
            if (boxLocs[i + 1, j] != null) {
               if (boxLocs[i + 1, j].GetComponent<Box>().ignoreArrayShift) {
                  continue;
               }
               boxLocs[i, j] = boxLocs[i + 1, j];
               boxLocs[i, j].GetComponent<Box>().setLocation(i, j);
               boxLocs[i, j].transform.position += new Vector3(0f, 0f, .1f);
            }
            boxLocs[i + 1, j] = null;
         }
      }
      lastArrayDownMove = Time.time;
   }

   /// <summary>
   /// Applies areaEffect to the boxes in all 8 cells around the given box.
   /// </summary>
   public void areaEffect(GameObject go, int val) {
      int x = go.GetComponent<Box>().x;
      int y = go.GetComponent<Box>().y;
      createEffect(x + 1, y, delegate (GameObject box) { box.GetComponent<Box>().areaEffect(val); });
      createEffect(x + 1, y + 1, delegate (GameObject box) { box.GetComponent<Box>().areaEffect(val); });
      createEffect(x + 1, y - 1, delegate (GameObject box) { box.GetComponent<Box>().areaEffect(val); });
      createEffect(x - 1, y, delegate (GameObject box) { box.GetComponent<Box>().areaEffect(val); });
      createEffect(x - 1, y + 1, delegate (GameObject box) { box.GetComponent<Box>().areaEffect(val); });
      createEffect(x - 1, y - 1, delegate (GameObject box) { box.GetComponent<Box>().areaEffect(val); });
      createEffect(x, y + 1, delegate (GameObject box) { box.GetComponent<Box>().areaEffect(val); });
      createEffect(x, y - 1, delegate (GameObject box) { box.GetComponent<Box>().areaEffect(val); });
   }

   /// <summary>
   /// Runs the effect on each true box among the 8 neighbours of bc.
   /// </summary>
   public void genAreaEffect(BoxControl bc, BoxEffect be) {
      int x = bc.x;
      int y = bc.y;
      for (int i = x - 1; i < x + 2; i++) {
         for (int j = y - 1; j < y + 2; j++) {
            if (i == x && j == y) {
               continue;
            }
            createEffect(i, j, delegate (GameObject box) { be(box.GetComponent<BoxControl>()); }, true);
         }
      }
   }

   /// <summary>
   /// Adds 1 to each box above, below, left and right of the given one that has a BoxControl, with
   /// a short bounce.
   /// </summary>
   public void giveValues(GameObject go) {
      if (go == null) {
         return;
      }
      int x = go.GetComponent<Box>().x;
      int y = go.GetComponent<Box>().y;
      createEffect(x + 1, y, doGiveValues);
      createEffect(x - 1, y, doGiveValues);
      createEffect(x, y + 1, doGiveValues);
      createEffect(x, y - 1, doGiveValues);
   }

   public void doGiveValues(GameObject go) {
      if (go.GetComponent<BoxControl>() == null) {
         return;
      }
      go.GetComponent<BoxControl>().addValue(1);
      go.GetComponent<BoxControl>().bounceText(.2f, new Vector3(.95f, .95f, .95f), midBounceCurve);
   }

   /// <summary>
   /// Calls del for an in-range filled cell; with trueBoxRequired, only when it holds a true box
   /// with a BoxControl.
   /// </summary>
   void createEffect(int xPos, int yPos, ReceiveGameObject del, bool trueBoxRequired = false) {
      if (xPos >= 0 && xPos < boxLocs.GetLength(0) && yPos >= 0 && yPos < boxLocs.GetLength(1) && boxLocs[xPos, yPos] != null) {
         if (trueBoxRequired) {
            if (boxLocs[xPos, yPos].GetComponent<BoxControl>() != null && boxLocs[xPos, yPos].GetComponent<Box>().trueBox) {
               del(boxLocs[xPos, yPos]);
            }
         }
         else {
            del(boxLocs[xPos, yPos]);
         }
      }
   }

   /// <summary>
   /// Reports every empty in-range cell of the 3 by 3 square centred on bc, the centre included.
   /// </summary>
   public void areaSearch(BoxControl bc, ReceiveCoords rc) {
      int x = bc.x;
      int y = bc.y;
      for (int i = x - 1; i < x + 2; i++) {
         for (int j = y - 1; j < y + 2; j++) {
            getEmptySlot(i, j, rc);
         }
      }
   }

   void getEmptySlot(int xPos, int yPos, ReceiveCoords del) {
      if (xPos >= 0 && xPos < boxLocs.GetLength(0) && yPos >= 0 && yPos < boxLocs.GetLength(1) && boxLocs[xPos, yPos] == null) {
         del(xPos, yPos);
      }
   }

   /// <summary>
   /// Fisher-Yates shuffle in place: each step swaps the last unshuffled item with a random one at
   /// or before it. The two overloads below do the same for their element types.
   /// </summary>
   public void shuffle<T>(List<T> list) {
      int n = list.Count;
      while (n > 1) {
         n--;
         int k = UnityEngine.Random.Range(0, n + 1);
         T value = list[k];
         list[k] = list[n];
         list[n] = value;
      }
   }

   public void shuffle(List<GameObject> list) {
      int n = list.Count;
      while (n > 1) {
         n--;
         int k = UnityEngine.Random.Range(0, n + 1);
         GameObject value = list[k];
         list[k] = list[n];
         list[n] = value;
      }
   }

   void shuffle(List<int> list) {
      int n = list.Count;
      while (n > 1) {
         n--;
         int k = UnityEngine.Random.Range(0, n + 1);
         int value = list[k];
         list[k] = list[n];
         list[n] = value;
      }
   }

   /// <summary>
   /// Physics-rate loop: camera follow in climbing mode, non-stop spawning, climbing bubble
   /// spawning, pacing a volley's launches, and forcing a return when balls stall.
   /// </summary>
   public void FixedUpdate() {
      if (currentLevel == null || !gameStarted || !canMove) {
         return;
      }
      if (currentLevel != null && currentLevel.climbingMode && climbingProj != null) {
         // The camera only follows upward, while the climber is within .5 of its highest point;
         // with a .02 second step the blend factor is .24 each step.
         if (climbingProj.transform.position.y > 0) {
            Vector3 cameraStart = Camera.main.transform.position;
            if (climbingProj.transform.position.y > highestPoint - .5f) {
               float targetPoint = Mathf.SmoothStep(cameraStart.y, climbingProj.transform.position.y, Time.deltaTime*12);
               Camera.main.transform.position = new Vector3(cameraStart.x, targetPoint, cameraStart.z);
               if (climbingProj.transform.position.y > highestPoint) {
                  highestPoint = climbingProj.transform.position.y;
               }
            }
         }
      }
      if (bubbles != null) {
         boxesCount = bubbles.Count;
      }
      // Counts mirrored into public fields for inspection.
      ballsActiveBlue = ballsActive[ProjectileType.BLUE_BIRD];
      ballCount = balls[ProjectileType.BLUE_BIRD].Count;
      if (ballsActive.ContainsKey(ProjectileType.FIRE_PENGUIN)) {
         ballsActivePanda = ballsActive[ProjectileType.FIRE_PENGUIN];
      }
      if (ballsActive.ContainsKey(ProjectileType.RED_BIRD)) {
         ballsActiveRed = ballsActive[ProjectileType.RED_BIRD];
      }
      currentTotalBalls = ballCounts[currentProjType];
      if (currentLevel.moveMode && !gameOver && gameStarted && touchOpen && bossDropOpen) {
         // Side-cannon levels fire one random cannon per interval; each shot shortens the interval
         // by sideCannonSpeedInc down to .1 seconds and raises the bubble gravity by gravInc.
         if (currentLevel.sideCannons) {
            if (Time.time - lastSpawned > currentLevel.sideCannonTime && Time.time - cannonGenTime > 1f) {
               currentLevel.sideCannonTime -= currentLevel.sideCannonSpeedInc;
               if (currentLevel.sideCannonTime < .1f) {
                  currentLevel.sideCannonTime = .1f;
               }
               currentFreeBubbleGrav += currentLevel.gravInc;
               GameObject sic = sideCannonInst[UnityEngine.Random.Range(0, sideCannonInst.Count)];
               sic.GetComponent<SideCannon>().timedUpdate(currentLevel.getBlockValue(), currentFreeBubbleGrav, this);
               lastSpawned = Time.time;
            }
         }
         else {
            // Here lastSpawned holds distance moved, not a time: it grows each step by speed over
            // 100, and a row spawns once it passes a row height, or a quarter of one on an empty
            // board. Example: speed 2 with a row height of .9 spawns every 45 steps.
            if (cannonPieces != null) {
               lastSpawned += (cannonSpawnedMoveSpeed / 100f);
            }
            else {
               lastSpawned += (currentLevel.moveSpeed * blockSpeedMod / 100f);
            }
            if (bubbles.Count == 0 && lastSpawned > modBrickHeight / 4f || lastSpawned > modBrickHeight && currentLevel.blocksToSpawn > 0) {
               StartCoroutine(blockSpawn(false));
               moveArrayValsDown();
               lastSpawned = 0f;
            }
         }
      }
      if (currentLevel.climbingMode && firstClimberHit) {
         if (blocksDestroyed >= currentLevel.blocksToSpawn) {
            StartCoroutine(fireWorkSlowDown());
            canMove = false;
         }
         else if (lastClimbingBubbleSpawnPos == 0f || highestPoint - lastClimbingBubbleSpawnPos > 3f) {
            StartCoroutine(createClimbingBubble());
            lastClimbingBubbleGenTime = Time.time;
         }
         else if (Time.time - lastClimbingBubbleGenTime > 1.25f) {
            StartCoroutine(createClimbingBubble());
            lastClimbingBubbleGenTime = Time.time;
         }
      }
      // Launches one ball per timeToWait of smoothed time. The early return skips the rest of this
      // step while waiting; with .021 and .02 second steps, a ball goes out every second step.
      if (!forcingBallReturn && startFiring && ballsLaunched < (ballsToFire - ballsRestrained)) {
         if (waited < timeToWait) {
            waited += Time.smoothDeltaTime;
            return;
         }
         waited = 0f;
         launchAngle = currentAngle;
         // Each launch resets the turn's flags, so the new volley can end its turn again.
         blocksDestThisRound = 0;
         receivedFirstBack = false;
         lastBallReturned = false;
         fireBall();
      }

      // All balls for this volley are out.
      if (ballsLaunched >= (ballsToFire - ballsRestrained)) {
         ballsLaunched = 0;
         startFiring = false;
      }
      // If balls are out with no bounce for 12 seconds in fixed or regular mode, they are called
      // back, except in the cannon phase.
      if (currentLevel.fixedLevel || currentLevel.regularMode) {
         if (!touchOpen && ballsActive[currentProjType] > 0) {
            if (Time.time - lastBounceTime > 12f && cannonPieces == null) {
               StartCoroutine(forceBallReturn());
            }
         }
      }
   }

   /// <summary>
   /// Builds two more rows of the rocket layout and adds one scroll step; rocketShifting keeps it
   /// from running twice.
   /// </summary>
   IEnumerator doRocketShift() {
      if (rocketShifting) {
         yield break;
      }
      rocketShifting = true;
      brickMover.addTargetMove();
      int fromPoint = (int)setLevelRange.y;
      int toPoint = fromPoint + 2;
      setLevelRange = new Vector2(fromPoint, toPoint);
      runSetLoop();
      rocketShifting = false;
   }

   /// <summary>
   /// Slows time to .2 for .4 seconds of scaled time, about 2 real seconds, then sends the climber
   /// to the menu and starts the win.
   /// </summary>
   IEnumerator fireWorkSlowDown() {
      Time.timeScale = .2f;
      yield return new WaitForSeconds(.4f);
      Time.timeScale = 1f;
      yield return new WaitForSeconds(.4f);

      createClimbingBird(climbingProj.transform.position, greenPenguinSprite);
      showFireWorks();
      Time.timeScale = 1f;
      canMove = false;
      Destroy(climbingProj);
   }

   /// <summary>
   /// Reuses the head of the idle queue when it is ready at the launch point, otherwise creates a
   /// new ball. One-shot projectiles use one up from the count; others count as active until
   /// returnBall.
   /// </summary>
   public void fireBall() {
      if (balls[typeToFire].Count > 0 && balls[typeToFire].Peek().GetComponent<Projectile>().inPosition) {
         GameObject go = balls[typeToFire].Dequeue();
         go.SetActive(true);
         go.transform.position = startFiringPos;

         go.GetComponent<Projectile>().launch(currentAngle, this);
         if (go.GetComponent<Projectile>().oneShot) {
            ballCounts[typeToFire]--;
         }
         else {
            ballsActive[typeToFire]++;
         }
      }
      else {
         GameObject instance = Instantiate(getProjectile(typeToFire), startFiringPos, getProjectile(typeToFire).transform.rotation);
         activeBallDict[typeToFire].Add(instance);
         instance.GetComponent<Projectile>().launch(currentAngle, this);
         if (instance.GetComponent<Projectile>().oneShot) {
            ballCounts[typeToFire]--;
         }
         else {
            ballsActive[typeToFire]++;
         }
      }

      lastLaunch = Time.time;
      lastBounceTime = Time.time;
      // Each next ball starts deeper than the last; see zChangePos.
      zChangePos = zChangePos + new Vector3(0, 0, .1f);
      startFiringPos = startFiringPos + zChangePos;
      ballsLaunched++;
      setBallLabels();
   }




   /// <summary>
   /// Plays the win: every bubble explodes worth 100, then one firework bubble per move left is
   /// launched at .1 second intervals scoring 200, 400, 600 and so on. The panel gets the points
   /// from before the fireworks plus their sum, so 5000 with 3 moves left gives 6200.
   /// </summary>
   public IEnumerator runSuccess(float yTime) {
      if (runningSuccess) {
         yield break;
      }
      runningSuccess = true;
      for (int i = 0; i < bubbles.Count; i++) {
         if (bubbles[i] != null) {
            bubbles[i].GetComponent<Box>().setExplodeScore(100, true);
            bubbles[i].GetComponent<Box>().explode();
         }
      }
      for (int i = 0; i < climbingBubbleInst.Count; i++) {
         if (climbingBubbleInst[i] != null) {
            climbingBubbleInst[i].GetComponent<ClimbingBubble>().explode();
         }
      }
      yield return new WaitForSeconds(0.8f);
      soundStorage.playMusic(SoundType.WIN_MUSIC);
      yield return new WaitForSeconds(.5f);

      int countDown = moves;
      int count = 0;
      int addPoints = 0;
      int originalPoints = currentPoints;
      while (countDown > 0) {
         soundStorage.playSound(SoundType.MAGIC_POWERUP);
         GameObject instance = AssetPool.getPool().getAsset(PooledAsset.FIREWORK_BUBBLE);
         instance.SetActive(true);
         instance.transform.position = new Vector3(0f, -4f, 9f);
         instance.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-120, 120), UnityEngine.Random.Range(370, 650)));
         instance.GetComponent<FireworkBubble>().init(getFireworkIncreasedScore(count), this);
         addPoints += getFireworkIncreasedScore(count);
         count++;
         countDown--;
         yield return new WaitForSeconds(0.1f);

      }
      if (moves > 0) {
         yield return new WaitForSeconds(0.3f);
      }
      gameLevelLabel.text = "COMPLETE!";
      yield return new WaitForSeconds(yTime);

      // Zero balls leaves nothing to show or fire once the panel is up.
      ballCounts = new Dictionary<ProjectileType, int>();
      ballCounts.Add(currentProjType, 0);
      gameOver = true;
      yield return new WaitForSeconds(.1f);
      uiTop.PlayReverse();
      shooterBar.GetComponent<TweenPosition>().PlayReverse();
      previewBall.hideLine();
      int finalPoints = originalPoints + addPoints;
      runningSuccess = false;
      createSuccessPanel();
      successPanelInst.showSuccess(this, finalPoints, currentLevel);
   }

   /// <summary>
   /// Called per firework bubble: takes one move and adds its points to the score and star bar.
   /// </summary>
   public void addFireworkPoints(int points) {
      moves--;
      currentPoints += points;
      starBar.updatePoints(currentPoints, currentLevel.goldStarBouncePoints);
      gameLevelLabel.text = "MOVES: " + moves;
   }

   /// <summary>
   /// Pooled floating score text: big text on request, the super style above 250 points, else the
   /// normal one, offset 3 in z.
   /// </summary>
   public void addScoreText(int pVal, Vector3 pos, bool bigText = false) {
      GameObject bubbleAsset = null;
      if (bigText) {
         bubbleAsset = AssetPool.getPool().getAsset(PooledAsset.BIG_TEXT);
      }
      else if (pVal > 250) {
         bubbleAsset = AssetPool.getPool().getAsset(PooledAsset.SCORE_TEXT_SUPER);
      }
      else {
         bubbleAsset = AssetPool.getPool().getAsset(PooledAsset.SCORE_TEXT);
      }
      bubbleAsset.transform.position = pos + new Vector3(0f, 0f, 3f);
      bubbleAsset.GetComponent<ScoreText>().setScore(string.Empty + pVal);
      bubbleAsset.gameObject.SetActive(true);
   }

   /// <summary>
   /// Gives three cards of the level's unlock type, shows the unlock, and waits until
   /// clearPreviewer clears doingUnlock.
   /// </summary>
   public IEnumerator showPowerupUnlock() {
      cardUnlock.gameObject.SetActive(true);
      cardUnlock.runUnlock(currentLevelOpen);
      GameData.getGameData().giveCards(gameData.getCardUnlockType(currentLevelOpen), 3);
      doingUnlock = true;
      while (doingUnlock) {
         yield return null;
      }
      cardUnlock.gameObject.SetActive(false);
   }

   /// <summary>
   /// Returns to the map; audio sources are cleared at once and the rest happens in runNextLevel.
   /// </summary>
   public void nextLevel(float delay = 0f) {
      gameLevelLabel.gameObject.SetActive(true);
      gameLevelLabel.transform.localScale = gameLevelLabel.GetComponent<TweenScale>().to;
      StartCoroutine(runNextLevel(delay));
      AudioPlayer.clearSources();
   }

   /// <summary>
   /// Hides panels, waits .5 seconds plus the delay, clears the level and shows the map at this
   /// level, then removes the success panel and background .8 seconds later.
   /// </summary>
   IEnumerator runNextLevel(float delay) {
      if (sfPanel != null) {
         sfPanel.hide();
      }
      else if (successPanelInst != null) {
         successPanelInst.hide();
      }
      yield return new WaitForSeconds(.5f);
      yield return new WaitForSeconds(delay);
      statusBar.SetActive(true);
      statusBar.GetComponent<TweenPosition>().ResetToBeginning();
      statusBar.GetComponent<TweenPosition>().PlayForward();
      
      gameStarted = false;
      clearLevelMaterial();
      platforms.gameObject.SetActive(true);
      platforms.GetComponent<PlatformLevels>().resetNested();
      gameData.goToNextLevel(currentLevelOpen);
      walls.gameObject.SetActive(false);
      uiTop.gameObject.SetActive(false);
      shooterBar.SetActive(false);
      previewBall.gameObject.SetActive(false);
      gameOver = true;
      Destroy(autoCannonInst);
      Destroy(embersInst);
      previewBall.hideLine();
      AssetPool.getPool().resetPool();
      platforms.spawnPlatforms(currentLevelOpen);
      buttonBar.SetActive(true);
      if (climbingBacks!= null) { 
         foreach (GameObject climber in climbingBacks) {
            Destroy(climber);
         }
      }
      yield return new WaitForSeconds(.8f);
      Destroy(successPanelInst);
      Destroy(levelBackground);
   }


   /// <summary>
   /// Opens the fail-or-continue panel once. Fixed levels first wait for homing and pops to settle
   /// and stop here if the penguin goal was met. Setting gameOver and locking the bubble movers
   /// freeze the board, and boss bubbles explode.
   /// </summary>
   IEnumerator runContinue(float wait = 0, bool lineCrossed = false) {
      if (gameOver) {
         yield break;
      }
      if (runningContinue) {
         yield break;
      }
      runningContinue = true;

      notifyBubbleMovers(true);

      if (currentLevel.fixedLevel) {
         while (homingFlying > 0 || Time.time - lastBubblePopped < .4f) {
            // Mirrors the waiting state into public fields.
            homingFlyingTrue = homingFlying > 0;
            timeWait = Time.time - lastBubblePopped > .4f;
            yield return null;
            if (gameOver) {
               homingFlyingTrue = false;
               yield break;
            }
         }
         if (!currentLevel.rocketLevel && penguinsRescued == currentLevel.penguinsToSave) {
            yield break;
         }
      }


      if (gameOver) {
         yield break;
      }

      gameOver = true;
      previewBall.GetComponent<PreviewControl>().hideLine();
      float st = Time.realtimeSinceStartup;
      if (currentLevel.boss.Length > 0) {
         foreach (GameObject go in bossBubbles) {
            if (go != null) {
               go.GetComponent<Box>().explode();
            }
         }
      }
      yield return new WaitForSeconds(wait);
      failContPanel.init(currentLevel, this, lineCrossed, buyContinueCount);
      failContPanel.setOpenToTouch(true);
      failContPanel.show();
      uiTop.Toggle();
      shooterBar.GetComponent<TweenPosition>().Toggle();
      platforms.statusPanel.gameObject.SetActive(true);
      platforms.statusPanel.PlayForward();
      yield return new WaitForSeconds(.3f);
   }

   /// <summary>
   /// Counts the purchase, which the fail panel receives next time, logs an analytics event and
   /// resumes play.
   /// </summary>
   public void buyGameContinue() {
      buyContinueCount++;
      gameData.googleAnalytics.LogEvent("Buy Continue", "Continue level" + (currentLevelOpen + 1), "Continue Level " + (currentLevelOpen + 1), 1);
      StartCoroutine(runBuyContinue());
      uiTop.Toggle();
      shooterBar.GetComponent<TweenPosition>().Toggle();
      platforms.statusPanel.gameObject.SetActive(false);
      platforms.statusPanel.PlayForward();
   }

   /// <summary>
   /// Resumes after a bought continue: music restarts, counting modes get 3 more moves, and in
   /// regular mode the true boxes in three rows explode, rows 7 to 9 on a 6-wide board and 6 to 8
   /// otherwise. Lists are pruned and, after .4 seconds, play and the movers unlock.
   /// </summary>
   IEnumerator runBuyContinue() {
      if (currentLevel.boss.Length > 0 || cannonPieces != null) {
         mainMusic = soundStorage.playMusic(SoundType.INTENSE_MUSIC);
      }
      else {
         mainMusic = soundStorage.getGameMusic(musicOption);
      }
      previewBall.gameObject.SetActive(true);
      baseLine.clearHitEffectOnly();
      baseLine.reset();
      float st = Time.realtimeSinceStartup;
      if (currentLevel.fixedLevel || currentLevel.regularMode) {
         moves += 3;
         gameLevelLabel.text = "MOVES: " + moves;
      }
      if (currentLevel.regularMode) {
         // This startPos is a row index, not the launch point.
         int startPos = currentLevel.bricksAcross == 6 ? 7 : 6;
         for (int i = startPos; i < startPos + 3 && i < boxLocs.GetLength(0); i++) {
            for (int j = 0; j < boxLocs.GetLength(1); j++) {
               if (boxLocs[i, j] != null && boxLocs[i, j].GetComponent<BoxControl>() != null && boxLocs[i, j].GetComponent<BoxControl>().trueBox) {
                  if (trueBubbles.Contains(boxLocs[i, j])) {
                     trueBubbles.Remove(boxLocs[i, j]);
                  }
                  boxLocs[i, j].GetComponent<Box>().explode();
               }
            }
         }
      }
      // Bubbles left at zero scale by formMachineBubbleDelay grow to full size now.
      if (machineFormingList != null) {
         for (int i = 0; i < machineFormingList.Count; i++) {
            if (machineFormingList[i] == null) {
               continue;
            }
            var go = machineFormingList[i];
            TweenScale.Begin(go, .2f, machineFormingScale * sizeMod);
         }
         machineFormingList = null;
      }
      bubbles = removeNulls(bubbles);
      trueBubbles = removeNulls(trueBubbles);
      bubblesInView = removeNulls(bubblesInView);

      // Undoes the time freeze from checkFail.
      Time.timeScale = 1f;
      yield return new WaitForSeconds(.4f);
      runningContinue = false;
      gameOver = false;

      notifyBubbleMovers(false);

      yield return new WaitForSeconds(.6f);
      // If no true box is left in regular mode, a new row is dropped, and that drop reopens input.
      bool noBlocks = true;
      for (int i = 0; i < boxLocs.GetLength(0); i++) {
         for (int j = 0; j < boxLocs.GetLength(1); j++) {
            if (boxLocs[i, j] != null && boxLocs[i, j].GetComponent<Box>() != null && boxLocs[i, j].GetComponent<Box>().trueBox) {
               noBlocks = false;
            }
         }
      }
      if (currentLevel.regularMode && cannonPieces == null && blocksDestroyed >= (extraBubblesSpawned + currentLevel.blocksToSpawn)) {
         if (noBlocks) {
            StartCoroutine(blockSpawn());
            yield break;
         }
      }
      else if (currentLevel.regularMode && noBlocks) {
         StartCoroutine(blockSpawn());
         yield break;
      }
      bouncesDone = 0;
      touchOpen = true;
   }

   /// <summary>
   /// Locks or unlocks every live mover and drops null entries from the list.
   /// </summary>
   void notifyBubbleMovers(bool val) {
      List<InputLockable> currentBubbles = new List<InputLockable>();
      for (int i = 0; i < bubbleMovers.Count; i++) {
         if (bubbleMovers[i] != null) {
            currentBubbles.Add(bubbleMovers[i]);
         }
      }
      for (int i = 0; i < currentBubbles.Count; i++) {
         currentBubbles[i].setLockInput(val, false);
      }
      bubbleMovers = currentBubbles;
   }

   /// <summary>
   /// Destroyed objects compare equal to null, so the new list holds only live ones; null in gives
   /// null out.
   /// </summary>
   List<GameObject> removeNulls(List<GameObject> setToRemove) {
      if (setToRemove == null) {
         return null;
      }
      List<GameObject> newList = new List<GameObject>();
      foreach (GameObject bubble in setToRemove) {
         if (bubble != null) {

            newList.Add(bubble);
         }
      }
      return newList;
   }

   public void runLossPub() {
      StartCoroutine(runLoss());
   }
   /// <summary>
   /// Ends the attempt once: uses a life, plays fail music, hides the HUD, clears the board and,
   /// after a second (1.5 outside climbing), shows the fail panel. With ignoreDestroy, clearing
   /// waits until the panel is up and time is restored.
   /// </summary>
   IEnumerator runLoss(bool ignoreDestroy = false) {
      if (runLossStarted) {
         yield break;
      }
      brickMover.setHold(false);

      runLossStarted = true;
      gameOver = true;
      baseLine.clearHitEffectOnly();
      gameData.UseLife(currentLevelOpen);
      previewBall.GetComponent<PreviewControl>().hideLine();
      failMusic = soundStorage.playMusic(SoundType.FAIL_MUSIC, .6f);
      previewBall.gameObject.SetActive(false);
      uiTop.PlayReverse();
      shooterBar.GetComponent<TweenPosition>().PlayReverse();
      startFiring = false;
      gameOver = true;
      if (!ignoreDestroy) {
         clearLossMats();
      }
      ballCounts = new Dictionary<ProjectileType, int>();
      ballCounts.Add(currentProjType, 0);
      if (currentLevel.climbingMode) {
         yield return new WaitForSeconds(1f);
      }
      else {
         yield return new WaitForSeconds(1.5f);
      }

      createSfPanel();
      sfPanel.showFail(this);
      if (ignoreDestroy) {
         yield return new WaitForSeconds(.2f);
         clearLossMats();
         Time.timeScale = 1f;
      }
      trueBubbles = new List<GameObject>();
      bubbles = new List<GameObject>();
   }

   /// <summary>
   /// Loss-explodes bubbles, passing each one's index, and destroys machines, hidden pieces,
   /// breakables, free bubbles and side cannons.
   /// </summary>
   void clearLossMats() {
      for (int i = 0; i < bubbles.Count; i++) {
         if (bubbles[i] != null) {
            bubbles[i].GetComponent<Box>().lossExplode(i);
         }
      }
      if (machines != null) {
         foreach (GameObject mBubb in machines) {
            Destroy(mBubb);
         }
      }
      if (coveredPieces != null) {
         foreach (GameObject piece in coveredPieces) {
            Destroy(piece);
         }
      }
      if (breakablePieces != null) {
         foreach (GameObject piece in breakablePieces) {
            Destroy(piece);
         }
      }
      if (freeBubbles != null) {
         foreach (GameObject free in freeBubbles) {
            Destroy(free);
         }
      }
      if (sideCannonInst != null) {
         foreach (GameObject cannon in sideCannonInst) {
            Destroy(cannon);
         }
      }
      if (rocketPengInst != null) {
         rocketPengInst.GetComponent<RocketPenguin>().reset();
      }
   }

   /// <summary>
   /// The panel is made a child of the UI root; its parent object is what later code destroys.
   /// </summary>
   void createSfPanel() {
      sfPanel = NGUITools.AddChild(UIRoot, prefSfPanel).GetComponentInChildren<SuccessFailPanel>(true);
   }

   void createSuccessPanel() {
      successPanelInst = NGUITools.AddChild(UIRoot, successPanelPref).GetComponentInChildren<SuccessFailPanel>(true);
   }

   /// <summary>
   /// Destroys all balls, cannon pieces, bubbles, every child under brickParent, machines, free
   /// bubbles, side cannons, panels and the rocket line, and ends any fire power-up.
   /// </summary>
   void clearLevelMaterial() {
      foreach (KeyValuePair<ProjectileType, Queue<GameObject>> pair in balls) {
         while (pair.Value.Count > 0) {
            Destroy(pair.Value.Dequeue());
         }
      }

      foreach (KeyValuePair<ProjectileType, List<GameObject>> pair in activeBallDict) {
         foreach (GameObject go in pair.Value) {
            Destroy(go);
         }
      }
      if (cannonPieces != null) {
         foreach (GameObject cannon in cannonPieces) {
            Destroy(cannon);
         }
      }
      if (bubbles != null) {

         foreach (GameObject bubble in bubbles) {
            Destroy(bubble);
         }
      }
      foreach (Transform child in brickParent.GetComponentsInChildren<Transform>()) {
         if (child.gameObject != brickParent.gameObject) {
            Destroy(child.gameObject);
         }
      }
      if (machines != null) {
         foreach (GameObject mBubb in machines) {
            Destroy(mBubb);
         }
      }
      if (freeBubbles != null) {
         foreach (GameObject free in freeBubbles) {
            Destroy(free);
         }
      }
      if (sideCannonInst != null) {
         foreach (GameObject cannon in sideCannonInst) {
            Destroy(cannon);
         }
      }
      if (successPanelInst != null) {
         Destroy(successPanelInst.gameObject.transform.parent.gameObject);
      }
      if (sfPanel != null) {
         Destroy(sfPanel.gameObject.transform.parent.gameObject);
      }
      Destroy(rocketLineInst);
      rocketLineInst = null;
      Destroy(rbsInst);
      doingPowerup = false;
      Destroy(cupEffInst);
      circleCharge.fillAmount = 0;
      Destroy(flyingEmInst);
   }

   public void aboutToReturnProj() {
      zOffset = zOffset + new Vector3(0, 0, .05f);
   }

   /// <summary>
   /// With an object, makes sure every collection has the type and counts one more owned ball; with
   /// null, it only makes sure an idle queue exists. Either way the labels are refreshed.
   /// </summary>
   public void addBall(GameObject go, ProjectileType pt) {
      zOffset = zOffset + new Vector3(0, 0, .05f);
      if (go != null) {
         if (!holdingQueue.ContainsKey(pt)) {
            holdingQueue.Add(pt, new Queue<GameObject>());
         }
         if (!balls.ContainsKey(pt)) {
            balls.Add(pt, new Queue<GameObject>());
         }
         if (!ballsActive.ContainsKey(pt)) {
            ballsActive.Add(pt, 0);
         }
         if (!ballCounts.ContainsKey(pt)) {
            ballCounts.Add(pt, 0);
         }
         balls[pt].Enqueue(go);
         ballCounts[pt] = ballCounts[pt] + 1;
      }
      setProjectile(pt);
      setBallLabels();
   }

   public void addProjectileToActiveList(ProjectileType pType, GameObject go) {
      if (!ballsActive.ContainsKey(pType)) {
         ballsActive.Add(pType, 0);
      }
      activeBallDict[pType].Add(go);
   }

   void setBallLabels() {
      powerupBar.setBallLabels(ballCounts);
   }

   public void addToBlocksDestroyed() {
      blocksDestroyed++;
   }

   /// <summary>
   /// A destroyed platform piece frees its column from spawning; the last one wins the level.
   /// </summary>
   public void registerPlatformExplode(GameObject plat, int index) {
      cannonPieces[index] = null;
      platformsAlive--;
      cannonBar.registerDestroy();
      if (platformsAlive == 0) {
         showFireWorks();
      }
   }

   /// <summary>
   /// Called for every destroyed block: updates counters, the grid, ice, score, cloud homing and
   /// the win or return checks. Climbing hits only count toward the bubble bar.
   /// </summary>
   public void registerBlockExplode(GameObject block, bool ignoreDestroyed = false, bool climbing = false, bool doCloudHoming = true) {
      blocksDestThisRound++;
      if (climbing) {
         blocksDestroyed++;
         bubbleBar.updateBubbleBar(blocksDestroyed, currentLevel.blocksToSpawn);
         return;
      }
      // Every pop during play sends clouds to the cloud bubbles.
      if (!gameOver && doCloudHoming && block != null) {
         homeOnCloudBubbles(block);
      }
      if (registerBossDestroyCount) {
         bossDestCount++;
      }
      // Only true boxes not marked ignoreRegister are scored and leave the grid.
      if (block != null && !ignoreDestroyed && !block.GetComponent<Box>().ignoreRegister && block.GetComponent<Box>().trueBox) {
         if (platformsAlive == 0) {
            blocksDestroyed++;
            bubbleBar.updateBubbleBar(blocksDestroyed, currentLevel.blocksToSpawn);
         }
         int boxX = block.GetComponent<Box>().x;
         int boxY = block.GetComponent<Box>().y;
         boxLocs[boxX, boxY] = null;
         lastDestroyLoc = block.transform.position;
         // The ice under the box breaks during play and is simply removed after game over.
         if (breakablePieces != null && breakablePieces[boxX, boxY] != null) {
            if (gameOver) {
               Destroy(breakablePieces[boxX, boxY]);
            }
            else {
               breakablePieces[boxX, boxY].GetComponent<BreakableIce>().breakPiece();
            }
         }
         giveScore(block);
      }
      // On rocket levels, a true box gone from a row within 8 above the rocket penguin, with
      // support below, leads to asking for the penguin's path; a path reaching the top row starts
      // the rocket checks.
      if (currentLevel.rocketLevel) {
         if (block != null && block.GetComponent<Box>() != null && block.GetComponent<Box>().trueBox) {
            int boxX = block.GetComponent<Box>().x;
            int boxY = block.GetComponent<Box>().y;
            if (boxLocs[boxX, boxY] == null && rocketPengInst != null && rocketPengInst.xPos < boxX && boxX < (rocketPengInst.xPos + 8) && checkSpaceBelow(boxX, boxY)) {
               List<Vector2> path = rocketPengInst.getTransitionPath(block.GetComponent<Box>().x, block.GetComponent<Box>().y);
               if (path[path.Count - 1].x >= levelArray.GetLength(0) - 1) {
                  StartCoroutine(rocketLevelChecks(false, false));
               }
            }
         }
      }
      // After game over the lists are left as they are.
      if (gameOver) {
         return;
      }
      bubbles.Remove(block);
      trueBubbles.Remove(block);
      bubblesInView.Remove(block);
      lastBubblePopped = Time.time;
      // When blue balls have nothing left to hit, the whole board in regular mode or everything in
      // view on fixed levels with no row or column clear in the last 2 seconds, the balls are
      // called back.
      if (currentProjType == ProjectileType.BLUE_BIRD) {
         if (bubbles.Count == 0) {
            if (currentLevel.regularMode) {
               StartCoroutine(forceBallReturn());
            }
         }
         if (currentLevel.fixedLevel) {
            if (bubblesInView.Count == 0) {
               if (!(Time.time - lastRowColClear < 2f)) {
                  StartCoroutine(forceBallReturn());
               }
            }
         }
      }
      // Non-stop levels win after a recall once every owed block and extra is destroyed; robot
      // levels win at once.
      if (currentLevel.moveMode && cannonPieces == null) {
         if (blocksDestroyed == (currentLevel.blocksToSpawn + extraBubblesSpawned)) {
            StartCoroutine(runRecall(showFireWorks));
         }
      }
      if (currentLevel.roboLevel && blocksDestroyed == (currentLevel.blocksToSpawn + extraBubblesSpawned)) {
         showFireWorks();
      }
   }

   /// <summary>
   /// True if the row below holds a box straight below or diagonally.
   /// </summary>
   bool checkSpaceBelow(int testX, int testY) {
      if (checkBlock(testX - 1, testY, true)) {
         return true;
      }
      if (checkBlock(testX - 1, testY + 1, true)) {
         return true;
      }
      if (checkBlock(testX - 1, testY - 1, true)) {
         return true;
      }
      return false;
   }

   public void resetScoreRun() {
      explodeRun = 0;
   }

   /// <summary>
   /// Cannon-phase blocks give 10; otherwise a preset explode score wins; else 100 plus 5 per block
   /// already in this run, so the fifth in a run gives 120.
   /// </summary>
   void giveScore(GameObject block) {
      if (!gameOver) {
         int explodeScore = block.GetComponent<Box>().explodeScore;
         int plusVal = 100;
         if (platformsCreated) {
            plusVal = 10;

         }
         else if (explodeScore > 0) {
            plusVal = explodeScore;
         }
         else {
            plusVal = 100 + (5 * explodeRun);
         }
         explodeRun++;
         currentPoints += plusVal;
         starBar.updatePoints(currentPoints, currentLevel.goldStarBouncePoints);
         addScoreText(plusVal, block.transform.position);
      }
   }

   public void addSingleScore(int pVal, Vector3 pos, bool big) {
      currentPoints += pVal;
      starBar.updatePoints(currentPoints, currentLevel.goldStarBouncePoints);
      addScoreText(pVal, pos, big);
   }

   /// <summary>
   /// Calls every ball of the current type back: returned ones tween home, others are collected
   /// over .5 seconds. After .7 seconds the volley counts are zeroed and returnBall(null) closes
   /// the turn. Skipped in the cannon phase.
   /// </summary>
   public IEnumerator forceBallReturn() {
      if (forcingBallReturn || cannonPieces != null) {
         yield break;
      }
      forcingBallReturn = true;
      startFiring = false;
      foreach (GameObject go in activeBallDict[currentProjType]) {
         if (go != null) {
            ProjectileType pt = go.GetComponent<Projectile>().projectileType;
            if (go.GetComponent<Projectile>().returned) {
               zOffset = zOffset + new Vector3(0, 0, .05f);
               TweenPosition.Begin(go, .2f, startPos + zOffset);
            }
            else {
               if (!go.GetComponent<Projectile>().collecting) {
                  go.GetComponent<Projectile>().forceCollection(.5f);
               }
            }
         }
      }
      transferHoldingQueue();
      yield return new WaitForSeconds(.7f);
      ballsReturned = 0;
      ballsToFire = 0;
      returnBall(null);
      forcingBallReturn = false;
   }

   /// <summary>
   /// Every remaining bubble takes a hit through its ExtraBallControl; if any did, held balls merge
   /// after .5 seconds. The callback then runs.
   /// </summary>
   IEnumerator runRecall(System.Action callBack) {
      bool hit = false;
      for (int i = 0; i < bubbles.Count; i++) {
         if (bubbles[i] != null) {
            bubbles[i].GetComponent<ExtraBallControl>().registerHit();
            hit = true;
         }
      }
      if (hit) {
         yield return new WaitForSeconds(.5f);
         transferHoldingQueue();
      }
      if (callBack != null) {
         callBack();
      }
   }

   public static GameController getGameController() {
      return gm;

   }

   public int getCurrentLevel() {
      return currentLevelOpen;
   }

   public int getLeftPowerupCount() {
      return leftPowerupCount;
   }

   public int getRightPowerupCount() {
      return rightPowerupCount;
   }

   public void useLeftPowerup() {
      leftPowerupCount--;
   }

   public void useRightPowerup() {
      rightPowerupCount--;
   }
   public void setProjectile(ProjectileType pt) {
      if (!balls.ContainsKey(pt)) {
         balls.Add(pt, new Queue<GameObject>());
      }
   }

   /// <summary>
   /// Switching type: non-stop mode cancels the current volley, missing dictionary keys are added,
   /// and if none of the new type is flying, one is shown at the launch point .2 lower in z, reused
   /// from the queue or newly made.
   /// </summary>
   public void setCurrentProjectile(ProjectileType pt) {
      switch (pt) {
         case ProjectileType.BLUE_BIRD:
            currentProjectile = blueBird;
            break;
         case ProjectileType.RED_BIRD:
            currentProjectile = redBird;
            break;
         case ProjectileType.PANDA:
            currentProjectile = panda;
            break;
      }
      if (currentProjType != pt) {
         if (currentLevel.moveMode) {
            ballsLaunched = 0;
            ballsToFire = 0;
            typeToFire = pt;
            touchOpen = true;
            startFiring = false;
         }
         if (!balls.ContainsKey(pt)) {
            balls.Add(pt, new Queue<GameObject>());
         }
         if (!ballsActive.ContainsKey(pt)) {
            ballsActive.Add(pt, 0);
         }
         if (!ballCounts.ContainsKey(pt)) {
            ballCounts.Add(pt, 0);
         }

         if (ballsActive[pt] == 0) {
            if (!startFiring || pt != typeToFire) {
               if (balls.ContainsKey(pt) && balls[pt].Count > 0) {
                  GameObject nGo = balls[pt].Peek();
                  inHolding = nGo;
                  nGo.GetComponent<Projectile>().inPosition = true;
                  nGo.GetComponent<Projectile>().returned = true;
                  nGo.GetComponent<Projectile>().setDisableOnReturn(false);
                  nGo.transform.position = startPos - new Vector3(0f, 0f, .2f);
                  nGo.SetActive(true);

               }
               else {
                  var instance = Instantiate(getProjectile(pt), startPos - new Vector3(0f, 0f, .2f), getProjectile(pt).transform.rotation);
                  activeBallDict[pt].Add(instance);
                  inHolding = instance;
                  instance.GetComponent<Projectile>().inPosition = true;
                  instance.GetComponent<Rigidbody2D>().velocity = new Vector3(0f, 0f);
                  balls[pt].Enqueue(instance);
               }
            }
         }

      }
      currentProjType = pt;
   }

   /// <summary>
   /// Orange penguin and climbing levels always use their own projectile; otherwise blue, red or
   /// panda by type, and null for other types.
   /// </summary>
   public GameObject getProjectile(ProjectileType pt) {
      if (currentLevel.orangePenguin) {
         return orangePenguin;
      }
      else if (currentLevel.climbingMode) {
         return greenClimbingPenguin;
      }
      switch (pt) {
         case ProjectileType.BLUE_BIRD:
            return blueBird;
         case ProjectileType.RED_BIRD:
            return redBird;
         case ProjectileType.PANDA:
            return panda;
      }
      return null;
   }

   /// <summary>
   /// coinDropChance is a percentage: a roll from 0 to 100 at or under it drops a coin, which flies
   /// to the menu coin. After game over, coins only appear on a win or as bonus coins.
   /// </summary>
   public void createCoin(Vector3 position, bool guaranteed, bool bonusCoins = false, float sizeAdd = 1f) {
      if (gameOver && !success && !bonusCoins) {
         return;
      }
      float rand = UnityEngine.Random.Range(0f, 100f);
      if (guaranteed || rand <= gameData.coinDropChance) {
         GameObject inst = NGUITools.AddChild(UITop, coinSprite);
         Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
         inst.transform.position = UICamera.currentCamera.ScreenToWorldPoint(screenPos) + new Vector3(0f, 0f, 2f);
         StartCoroutine(inst.GetComponent<SpriteHoming>().runHoming(coinOnMenu, coinOnMenu));
         if (bonusCoins) {
            TweenScale.Begin(inst, .2f, inst.transform.localScale * .9f);
         }
         inst.transform.localScale *= sizeAdd;
      }
   }

   /// <summary>
   /// Skipped in non-stop and regular modes: flies a rescue bird to the menu and counts it as
   /// homing until registerBirdRescued. birdsCreated grows by 3 per bird and is added to widget
   /// depth, so each later bird draws above the earlier ones.
   /// </summary>
   public void createBird(Vector3 position, GameObject prefab, float wait = 0, float duration = .4f) {
      if (gameOver || currentLevel.moveMode || currentLevel.regularMode) {
         return;
      }
      birdsCreated += 3;
      addHomingFlying();
      GameObject inst = NGUITools.AddChild(UITop, prefab);
      inst.transform.localScale *= sizeMod;
      Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
      inst.transform.position = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 10f));
      foreach (UIWidget widg in inst.GetComponentsInChildren<UIWidget>()) {
         widg.depth += birdsCreated;
      }
      StartCoroutine(inst.GetComponent<SpriteHoming>().runBirdHoming(birdOnMenu, birdOnMenu, registerBirdRescued, wait, duration));
   }

   public void createClimbingBird(Vector3 position, GameObject prefab) {
      if (gameOver || currentLevel.moveMode || currentLevel.regularMode) {
         return;
      }
      GameObject inst = NGUITools.AddChild(UITop, prefab);
      Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
      inst.transform.position = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
      StartCoroutine(inst.GetComponent<SpriteHoming>().runBirdHoming(birdOnMenu, birdOnMenu, registerBirdRescued, 0, .4f));
      TweenScale.Begin(inst, .2f, this.gameObject.transform.localScale*1.5f);
   }

   public void blastOffBird(Vector3 position) {
      GameObject inst = NGUITools.AddChild(NGUITools.GetRoot(UITop), blastOffBirdSprite);
      Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
      inst.transform.position = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
      StartCoroutine(inst.GetComponent<SpriteHoming>().runBlast());
   }

   public void addHomingFlying() {
      homingFlying++;
   }

   public void removeHomingFlying() {
      homingFlying--;
   }
   /// <summary>
   /// On fixed levels, rescuing the set number of penguins wins.
   /// </summary>
   public void registerBirdRescued() {
      penguinsRescued++;
      savePenguinsInView--;
      removeHomingFlying();
      penguinRescueLabel.text = string.Empty + penguinsRescued + "/" + currentLevel.penguinsToSave;
      if (currentLevel.fixedLevel && penguinsRescued == currentLevel.penguinsToSave) {
         showFireWorks();
      }
   }

   public void rocketPenguinTopReached() {
      if (rocketLineInst != null) {
         rocketLineInst.GetComponent<ParticleSystem>().Stop();
      }
      showFireWorks();
   }

   /// <summary>
   /// Builds a fixed level: loads the layout (or the test builder's), flips it so row 0 is the
   /// bottom, checks the hold rows are blank, sizes the grids, builds the first window and sets the
   /// block total. Input opens here only on restart; otherwise the caller opens it.
   /// </summary>
   IEnumerator setBlockSpawn(bool restart = false) {
      setBlockSpawnComplete = false;
      levelArray = LevelSets.getLevel(currentLevel.fixedLevelNumber);
      if (testLevelSet && RTLevelBuilder.getBuilder() != null && RTLevelBuilder.getBuilder().RTEditMode) {
         levelArray = RTLevelBuilder.builder.getTestLevelArray();
      }
      levelArray = flip(levelArray);
      if (currentLevel.rocketLevel) {
         rocketDistance.init(levelArray.GetLength(0));
      }
      for (int i = 0; i < currentLevel.fixedLevelHoldHeight; i++) {
         for (int j = 0; j < levelArray.GetLength(1); j++) {
            if (levelArray[i, j].Trim() != string.Empty) {
               Debug.LogError("Non-blank row when level hold height set!");
            }
         }
      }
      boxLocs = new GameObject[levelArray.GetLength(0), levelArray.GetLength(1)];
      matrixLocs = new GameObject[levelArray.GetLength(0), levelArray.GetLength(1)];
      if (currentLevel.breakableBoard != 0) {
         breakableArray = flip(BreakableSets.getBreakableSet(currentLevel.breakableBoard));
         breakablePieces = new GameObject[levelArray.GetLength(0), levelArray.GetLength(1)];
         coveredPieces = new GameObject[levelArray.GetLength(0), levelArray.GetLength(1)];
      }
      brickMover.reset();
      int addAmount = 0;
      if (boxLocs.GetLength(1) > 6) {
         addAmount = (boxLocs.GetLength(1) - 6);
      }
      // The first window is 14 rows plus one per column past six: 8 columns build 16.
      setLevelRange = new Vector2(0, 14 + addAmount);
      runSetLoop();
      // Robot levels keep their set block count.
      if (!currentLevel.roboLevel) {
           currentLevel.blocksToSpawn = currentLevel.getTotalBlocks();
      }
      brickMover.move();
      yield return new WaitForSeconds(.5f);
      setBlockSpawnComplete = true;
      yield return new WaitForSeconds(.7f);
      checkVisibleBubbles(0);
      if (restart) {
         touchOpen = true;
      }
   }

   /// <summary>
   /// Builds the rows in setLevelRange: creates boxes, breakable ice and hidden penguins from the
   /// cell codes and places the rocket line, then pairs portals and sets up the fat penguins,
   /// machine nodes and hidden pieces found in this window.
   /// </summary>
   void runSetLoop(float negativeDist = 0f) {
      int startPos = (int)setLevelRange.x;
      int endPos = (int)setLevelRange.y;
      int count = 1;
      List<FatPenguin> fpInstances = new List<FatPenguin>();
      List<MachineNode> mNodeInstances = new List<MachineNode>();
      List<GameObject> mCoreInstances = new List<GameObject>();
      List<DiscoLoc> iceCubes = new List<DiscoLoc>();
      List<DiscoLoc> grayIceCubes = new List<DiscoLoc>();
      // A new portal list starts when none exists or the last one already had a pair.
      if (currentBubblePortals == null || currentBubblePortals.Count > 1) {
         currentBubblePortals = new List<BubblePortal>();
      }
      // coveredPieces is rebuilt each call, so only this window's hidden pieces are set up at the
      // end.
      coveredPieces = new GameObject[levelArray.GetLength(0), levelArray.GetLength(1)];
      bool startOver = false;
      int incTo = 0;
      // After a % marker has been met, each call moves to the next ice field.
      if (okToIncIceBoard) {
         currentIceField++;
      }
      for (int i = startPos; i < levelArray.GetLength(0) && i < endPos; i++) {
         GameObject go = null;
         for (int j = 0; j < levelArray.GetLength(1); j++) {
            string cell = levelArray[i, j];
            string str = levelArray[i, j].Trim();
            int count2 = 0;
            // The rocket line goes one row above the layout's top, once.
            if (i >= (levelArray.GetLength(0) - 1) && currentLevel.rocketLevel && rocketLineInst == null) {
               rocketLineInst = Instantiate(AssetPool.getPool().topRocketLine);
               setInstance(rocketLineInst, i + 1, j, negativeDist);
               rocketLineInst.transform.localPosition += new Vector3(3f, .4f, 0f);
            }
            if (currentLevel.breakableBoard != 0) {
               string orig = breakableArray[i, j];
               // A % marker ends this build at its row: the window end becomes that row plus one.
               if (orig.Contains("%")) {
                  startOver = true;
                  okToIncIceBoard = true;
                  incTo = i;
                  break;

               }
               else if (orig.Trim() != string.Empty && orig.Trim() != "%") {
                  GameObject breakable = currentLevel.getBreakable(orig, this);
                  if (breakable == null) {
                     Debug.Log("Array check trim = " + orig.Trim());
                  }
                  GameObject br = Instantiate(breakable);
                  setInstance(br, i, j, negativeDist);
                  br.GetComponent<Breakable>().init(i, j);
                  breakablePieces[i, j] = br;
                  GameObject stuckPeng = currentLevel.getHiddenPeng(orig, this);
                  if (stuckPeng != null) {
                     DiscoLoc dl = new DiscoLoc(stuckPeng, i, j, negativeDist);
                     if (orig.Contains("4")) {
                        grayIceCubes.Add(dl);
                     }
                     else {
                        iceCubes.Add(dl);
                     }
                  }
               }
            }

            string orig2 = levelArray[i, j].Trim();
            if (str == string.Empty && testLevelSet && RTLevelBuilder.getBuilder() != null && RTLevelBuilder.getBuilder().RTEditMode) {
               GameObject testPlane = RTLevelBuilder.getBuilder().getBlankPlane(i, j);
               if(testPlane != null) { 
                  setInstance(testPlane, i, j, negativeDist);
               }
            }
            // b and R are looked up as they are. A # code is chosen by its letters and its value
            // is read from the fifth character on; any other cell is a type key up to @ with the
            // value after it, so ab@12 gives key ab and value 12.
            if (levelArray[i, j].Trim() == string.Empty) {
               continue;
            }
            else if (levelArray[i, j].Trim() == "b") {
               go = LevelControl.getBlockType(str, gm);
            }
            else if (levelArray[i, j].Trim() == "R") {
               go = LevelControl.getBlockType(str, gm);
            }
            else if (levelArray[i, j].Trim() != "b") {
               str = string.Empty;
               string checkElse = levelArray[i, j].Trim();
               if (checkElse.Length > 1 && checkElse.Contains("#")) {
                  if (levelArray[i, j].Trim().Contains("#MN")) {
                     go = matrixNode;
                  }
                  else if (levelArray[i, j].Trim().Contains("#MC")) {
                     go = matrixCore;
                  }
                  else if (levelArray[i, j].Trim().Contains("#LN")) {
                     go = lightNode;
                  }
                  else if ((levelArray[i, j].Trim().Contains("#LC"))) {
                     go = lightCore;
                  }
                  count2 = 3;
               }
               else {
                  // Gives up after 10 characters without an @.
                  while (levelArray[i, j][count2] != '@') {
                     str += levelArray[i, j][count2];
                     count2++;
                     if (count2 > 10) {
                        Debug.LogError("INCORRECT VALUE IN LEVELSET - MISSING @");
                        break;
                     }
                  }
                  go = LevelControl.getBlockType(str, gm);
               }
            }
            if (go == null) {
               continue;
            }
            GameObject buObj = Instantiate(go);
            setInstance(buObj, i, j, negativeDist);
            // A rocket penguin becomes the tracked instance and sets the highest row reached.
            if (buObj.GetComponent<RocketPenguin>() != null) {
               buObj.GetComponent<RocketPenguin>().init(i, j, this);
               rocketPengInst = buObj.GetComponent<RocketPenguin>();
               rocketPenguinMax = i;
            }
            initBox(buObj, i, j, count2, cell);
            if (buObj.GetComponent<FatPenguin>() != null) {
               fpInstances.Add(buObj.GetComponent<FatPenguin>());

            }
            if (buObj.GetComponent<MachineCore>() != null) {
               if (mCoreInstances == null) {
                  mCoreInstances = new List<GameObject>();
               }
               mCoreInstances.Add(buObj);
            }
            if (buObj.GetComponent<MachineNode>() != null) {
               if (mNodeInstances == null) {
                  mNodeInstances = new List<MachineNode>();
               }
               buObj.GetComponent<MachineNode>().setLoc(i, j);

               // The node's value is read after its code, and the node also fills matrixLocs.
               string subVal = cell.Substring(count2 + 1, cell.Length - count2 - 1);
               buObj.GetComponent<MachineNode>().setBubbleVal(int.Parse(subVal.Trim()));
               mNodeInstances.Add(buObj.GetComponent<MachineNode>());
               matrixLocs[i, j] = buObj;
            }
         }
         count++;
         if (startOver) {
            setLevelRange = new Vector2(setLevelRange.x, incTo + 1);
            break;
         }
      }
      // Hidden penguins go under a random choice of candidate ice cells: the current ice field's
      // small count from normal cells and its big count from cells marked 4.
      shuffle(iceCubes);
      shuffle(grayIceCubes);
      if (iceCubes.Count > 0) {
         for (int z = 0; z < currentLevel.iceFields[currentIceField].smallCount; z++) {
            createDiscoInst(iceCubes[z]);
         }
      }
      if (grayIceCubes.Count > 0) {
         for (int z = 0; z < currentLevel.iceFields[currentIceField].bigCount; z++) {
            createDiscoInst(grayIceCubes[z]);
         }
      }

      if (currentBubblePortals.Count > 1) {
         currentBubblePortals[0].GetComponent<BubblePortal>().setPartnerPortal(currentBubblePortals[1].gameObject);
         currentBubblePortals[1].GetComponent<BubblePortal>().setPartnerPortal(currentBubblePortals[0].gameObject);
      }

      foreach (FatPenguin fp in fpInstances) {
         fp.initFP(this);
         savePenguinsInView++;
      }
      // Three passes in order: every node learns the cores, then each finds its depth from a fresh
      // visited set, then they connect.
      foreach (MachineNode mn in mNodeInstances) {
         mn.init(this, mCoreInstances);
      }
      foreach (MachineNode mn in mNodeInstances) {
         HashSet<GameObject> visited = new HashSet<GameObject>();
         visited.Add(mn.gameObject);
         mn.findNodeDepth(visited);
      }

      foreach (MachineNode mn in mNodeInstances) {
         mn.connectNodes();
      }
      // Each hidden piece is set up with its breakable code and counted as a penguin to discover.
      for (int i = 0; i < coveredPieces.GetLength(0); i++) {
         for (int j = 0; j < coveredPieces.GetLength(1); j++) {
            if (coveredPieces[i, j] != null) {
               coveredPieces[i, j].GetComponent<Discoverable>().init(i, j, breakableArray[i, j], breakablePieces, this);
               discoverPenguinsInView++;
            }
         }
      }
   }

   /// <summary>
   /// Registers a Box at a cell. A true box's value comes after the type code, or from bubbleVal
   /// when there is no cell text, and counts as a level block. Machines get half the value rounded
   /// down, so 7 gives 3; a ! in the cell marks a penguin.
   /// </summary>
   public void initBox(GameObject go, int i, int a, int count, string orig = "", int bubbleVal = 0) {
      if (go.GetComponent<Box>() != null) {
         boxLocs[i, a] = go;
         go.GetComponent<Box>().setLocation(i, a);
         quickBubbleAdd(go);
         int spawnVal = 0;
         if (go.GetComponent<Box>().trueBox) {
            if (orig != string.Empty) {
               string sub = orig.Substring(count + 1, orig.Length - count - 1);
               spawnVal = int.Parse(sub.Trim());
               if (spawnVal == 0) {
                  Debug.LogError("BLOCK VALUE 0 FOR: " + orig);
               }
            }
            else {
               spawnVal = bubbleVal;
            }
            currentLevel.addBlock();
         }
         if (go.GetComponent<Machine>() != null) {
            go.GetComponent<Machine>().machineInit(spawnVal / 2);
            if (machines == null) {
               machines = new List<GameObject>();
               machines.Add(go);
            }
            else {
               machines.Add(go);
            }
            if (go.GetComponent<JamJar>() != null) {
               go.GetComponent<JamJar>().setRenderOrder();
            }
         }
         if (go.GetComponent<BubblePortal>() != null) {
            currentBubblePortals.Add(go.GetComponent<BubblePortal>());
         }
         if (go.GetComponent<CloudBubble>() != null) {
            cloudBubbles.Add(go);
         }
         go.GetComponent<Box>().init(spawnVal, gm);

         if (orig.Contains("!")) {
            go.GetComponent<Box>().setPenguin(true);
         }
      }
   }

   void createDiscoInst(DiscoLoc dl) {
      GameObject piece = Instantiate(dl.pref);
      coveredPieces[dl.xLoc, dl.yLoc] = piece;
      setInstance(piece, dl.xLoc, dl.yLoc, dl.neg);
   }

   public void registerDiscovered() {
      discoverPenguinsInView--;
   }

   /// <summary>
   /// Places an object at a grid cell under brickParent, scaled. Row i sits i rows above modTop
   /// with z 9 minus .1 per row plus .003 per column, starts 5 units high and is lowered by
   /// negativeDist. Save-all levels count rows from the window start: row 16 of a window from 14
   /// sits two rows up.
   /// </summary>
   void setInstance(GameObject go, int i, int a, float negativeDist) {
      go.transform.parent = brickParent.transform;
      go.gameObject.transform.localScale *= sizeMod;
      Vector3 targetPos = Vector3.zero;
      if (currentLevel.saveAllBeforeMove) {
         i -= (int)setLevelRange.x;
         targetPos = new Vector3(modScreenLeft + modBrickWidth * a, modTop + modBrickHeight * i, 9f - (.1f * i));
      }
      else {
         targetPos = new Vector3(modScreenLeft + modBrickWidth * a, modTop + modBrickHeight * i, 9f - (.1f * i));
      }
      go.transform.localPosition = targetPos + new Vector3(0f, 5f, 0f);
      go.transform.localPosition = go.transform.localPosition - new Vector3(0f, negativeDist, -a * .003f);
   }

   /// <summary>
   /// Creates and registers a box at a cell with a value, without counting it as a level block.
   /// </summary>
   public GameObject createBubblePub(GameObject pref, int xPos, int yPos, int val) {
      GameObject go = Instantiate(pref);
      setInstance(go, xPos, yPos, 0);
      if (go.GetComponent<Box>() != null) {
         boxLocs[xPos, yPos] = go;
         go.GetComponent<Box>().setLocation(xPos, yPos);
         quickBubbleAdd(go);
         go.GetComponent<Box>().init(val, gm);
      }
      return go;
   }

   /// <summary>
   /// Reverses the row order: the last row becomes row 0, columns unchanged.
   /// </summary>
   string[,] flip(string[,] flipBoard) {
      string[,] returnBoard = new string[flipBoard.GetLength(0), flipBoard.GetLength(1)];
      for (int i = 0; i < flipBoard.GetLength(0); i++) {
         for (int j = 0; j < flipBoard.GetLength(1); j++) {
            returnBoard[(flipBoard.GetLength(0) - 1 - i), j] = flipBoard[i, j];
         }
      }

      return returnBoard;
   }

   /// <summary>
   /// Clears outward both ways from the hit cell, starting one step away on each side.
   /// </summary>
   public void rowColDestroy(Vector3 pos, int x, int y, int changeX, int changeY) {
      StartCoroutine(rowDestroyInternal(pos, x + changeX, y + changeY, changeX, changeY));
      StartCoroutine(rowDestroyInternal(pos, x - changeX, y - changeY, -changeX, -changeY));
      soundStorage.playSound(SoundType.ROW_COL);
   }
   /// <summary>
   /// Highest row that row clears reach: 8 rows above the lowest block (9 on 7-wide boards), less
   /// the hold height on fixed levels, kept inside the grid. Example: lowest at row 3, 6 wide, hold
   /// 2 gives 9.
   /// </summary>
   int getMaxRange() {
      GameObject lowest = getLowestBlock();
      int firstInView;
      if (lowest == null) {
         firstInView = boxLocs.GetLength(0) - 1;
      }
      else {
         firstInView = lowest.GetComponent<Box>().x;
      }
      int modList = 8;
      if (currentLevel.bricksAcross == 7) {
         modList = 9;
      }
      if (currentLevel.fixedLevel) {
         modList -= (currentLevel.fixedLevelHoldHeight);
      }
      int rangeMax = firstInView + modList;
      if (rangeMax >= boxLocs.GetLength(0)) {
         rangeMax = (boxLocs.GetLength(0) - 1);
      }
      return rangeMax;
   }

   /// <summary>
   /// Lists boxes from a cell stepping by (changeX, changeY) until it leaves the grid or reaches
   /// getMaxRange's row.
   /// </summary>
   public List<GameObject> getRowColList(int x, int y, int changeX, int changeY) {
      List<GameObject> rowColList = new List<GameObject>();
      for (int i = getMaxRange(); x < i && x >= 0 && y < boxLocs.GetLength(1) && y >= 0; x += changeX, y += changeY) {
         if (boxLocs[x, y] != null) {
            rowColList.Add(boxLocs[x, y]);
         }
      }
      return rowColList;
   }


   /// <summary>
   /// Explodes boxes along a line for up to 8 rows from its start, one per .05 seconds, while its
   /// effect flies 9 units that way; row steps move the effect in y and column steps in x. Extra
   /// balls take a hit instead.
   /// </summary>
   IEnumerator rowDestroyInternal(Vector3 pos, int x, int y, int changeX, int changeY) {
      float rowDestStarted = Time.time;
      lastRowColClear = Time.time;
      int capVal = 8 + x;
      GameObject explodeEf = AssetPool.getPool().getAsset(PooledAsset.ROW_COL_CLEAR);
      explodeEf.transform.position = pos;
      explodeEf.gameObject.SetActive(true);
      TweenPosition.Begin(explodeEf, .3f, new Vector3(explodeEf.transform.position.x + 9 * changeY, explodeEf.transform.position.y + 9 * changeX, explodeEf.transform.position.z));
      while (x < capVal && x >= 0 && y < boxLocs.GetLength(1) && y >= 0) {
         if (x >= 0 && y >= 0 && x < boxLocs.GetLength(0) && y < boxLocs.GetLength(1) && boxLocs[x, y] != null) {
            if (boxLocs[x, y].tag == "ExtraBall") {
               boxLocs[x, y].GetComponent<ExtraBallControl>().registerHit();
            }
            else {
               boxLocs[x, y].GetComponent<Box>().explode();
            }
         }
         x += changeX;
         y += changeY;
         yield return new WaitForSeconds(0.05f);
      }
      yield return new WaitForSeconds(2f);

   }

   /// <summary>
   /// First unmarked box scanning up from row 0, left to right.
   /// </summary>
   public GameObject getLowestBlock() {
      for (int i = 0; i < boxLocs.GetLength(0); i++) {
         for (int j = 0; j < boxLocs.GetLength(1); j++) {
            if (boxLocs[i, j] != null && !boxLocs[i, j].GetComponent<Box>().marked) {
               return boxLocs[i, j];
            }
         }
      }
      return null;
   }

   /// <summary>
   /// Random filled cell of the whole grid, or null.
   /// </summary>
   public GameObject getRandomBlock() {
      List<GameObject> savedBubbles = new List<GameObject>();
      for (int i = boxLocs.GetLength(0) - 1; i >= 0; i--) {
         for (int j = boxLocs.GetLength(1) - 1; j >= 0; j--) {
            if (boxLocs[i, j] != null) {
               savedBubbles.Add(boxLocs[i, j]);
            }
         }
      }
      shuffle(savedBubbles);
      if (savedBubbles.Count > 0) {
         return savedBubbles[0];
      }
      return null;
   }

   /// <summary>
   /// Random non-null element, or null if there is none.
   /// </summary>
   public GameObject getRandomListElement(GameObject[] list) {
      List<GameObject> listCopy = new List<GameObject>();
      for (int i = 0; i < list.Length; i++) {
         listCopy.Add(list[i]);
      }
      return getRandomListElement(listCopy);
   }

   public GameObject getRandomListElement(List<GameObject> list) {
      List<GameObject> savedBubbles = new List<GameObject>();
      for (int i = 0; i < list.Count; i++) {
         if (list[i] != null) {
            savedBubbles.Add(list[i]);
         }
      }
      shuffle(savedBubbles);
      if (savedBubbles.Count > 0) {
         return savedBubbles[0];
      }
      return null;
   }

   /// <summary>
   /// Up to maxToReturn random true boxes from rows up to getMaxRange that sit no more than 2 above
   /// screenTop, leaving out marked ones when asked.
   /// </summary>
   public List<GameObject> getRandomBlockList(int maxToReturn, bool marked = false) {
      List<GameObject> savedBubbles = new List<GameObject>();
      int maxRange = getMaxRange();

      for (int i = maxRange; i >= 0; i--) {
         for (int j = boxLocs.GetLength(1) - 1; j >= 0; j--) {
            if (boxLocs[i, j] != null && boxLocs[i, j].GetComponent<Box>().trueBox) {
               if (marked && boxLocs[i, j].GetComponent<Box>().marked) {
                  continue;
               }
               if (boxLocs[i, j].transform.position.y > screenTop + 2f) {
                  continue;
               }
               savedBubbles.Add(boxLocs[i, j]);
            }
         }
      }
      shuffle(savedBubbles);
      if (savedBubbles.Count < maxToReturn) {
         maxToReturn = savedBubbles.Count;
      }
      return savedBubbles.GetRange(0, maxToReturn);
   }

   /// <summary>
   /// Gives every machine its move-end turn; the result is the last live machine's answer.
   /// </summary>
   bool checkSpawningBubbles() {
      bool spawningBubbles = false;
      if (machines != null) {
         foreach (GameObject machine in machines) {
            if (machine != null) {
               spawningBubbles = machine.GetComponent<MoveEndUpdate>().moveEnd();
            }
         }
      }
      return spawningBubbles;
   }
   /// <summary>
   /// A one-shot power-up finished: scores 4000, ends the volley so that returnBall(null) closes
   /// it, goes back to blue, uses up the power-up outside its unlock level and starts the mode's
   /// turn-end check.
   /// </summary>
   public void registerOneShotDestroy(Projectile pc) {
      currentPoints += 4000;
      starBar.updatePoints(currentPoints, currentLevel.goldStarBouncePoints);

      ballsLaunched--;
      previewExempt = false;
      ballsActive[ProjectileType.FIRE_PENGUIN] = 0;
      // Setting ballsToFire to what is already back lets the returnBall(null) below meet the end
      // condition.
      ballsToFire = (ballsReturned + ballsRestrained);
      currentProjType = ProjectileType.BLUE_BIRD;
      bool spawningBubbles = checkSpawningBubbles();
      touchOpen = false;
      if (pc.projectileType == ProjectileType.ELECTIRC_PENGUIN && currentLevelOpen != GameData.lightningUnlock) {
         gameData.useLightningPenguin();
         gameData.logEvent("Used Lightning Penguin", "Level " + (currentLevelOpen + 1), "Moves " + moves, 1);
         powerupBar.updatePowerupCounts();
      }
      if (pc.projectileType == ProjectileType.FIRE_PENGUIN && currentLevelOpen != GameData.fireUnlock) {
         gameData.useFirePenguin();
         gameData.logEvent("Used Fire Penguin", "Level " + (currentLevelOpen + 1), "Moves " + moves, 1);
         powerupBar.updatePowerupCounts();
      }

      if (currentLevel.regularMode) {
         StartCoroutine(regModeCheckActiveFinished());
      }
      else if (currentLevel.fixedLevel && !currentLevel.rocketLevel) {
         StartCoroutine(checkMoveDown(spawningBubbles));
      }
      else if (currentLevel.rocketLevel && !doingRocketLevelChecks) {
         StartCoroutine(rocketLevelChecks(spawningBubbles));
      }
      if (!currentLevel.moveMode) {
         transferHoldingQueue();
      }
      if (previewer != null) {
         previewer.notifyBallReturned();
      }
      returnBall(null);
      powerupBar.unPopPowerups();
      bpe.reset();
   }

   /// <summary>
   /// For each type, idle balls keep their order and held balls join behind them.
   /// </summary>
   void transferHoldingQueue() {
      foreach (KeyValuePair<ProjectileType, Queue<GameObject>> pair in balls) {
         List<GameObject> transferList = new List<GameObject>();
         while (pair.Value.Count > 0) {
            GameObject go = pair.Value.Dequeue();
            transferList.Add(go);
         }
         if (holdingQueue.ContainsKey(pair.Key)) {
            while (holdingQueue[pair.Key].Count > 0) {
               GameObject held = holdingQueue[pair.Key].Dequeue();
               if (held != null) {
                  transferList.Add(held);
               }
            }
         }

         for (int i = 0; i < transferList.Count; i++) {
            balls[pair.Key].Enqueue(transferList[i]);
         }
      }
   }

   public void chooseFail() {
      StartCoroutine(runLoss());
   }

   public LevelControl getLevelControl(int level) {
      if (testLevelSet) {
         if (RTLevelBuilder.getBuilder() != null && RTLevelBuilder.getBuilder().RTEditMode) {
            return loadLevel(RTLevelBuilder.getBuilder().level);
         }
         return loadLevel(testLevel);
      }
      return loadLevel(level);
   }

   /// <summary>
   /// Converts the 0-based index to the resource name, so index 0 loads Levels/Level1ngen; in test
   /// mode testLevel is taken as 1-based.
   /// </summary>
   public LevelControl loadLevel(int lev) {
      if (testLevelSet) {
         lev = testLevel - 1;
      }
      lev++;
      GameObject instance = Resources.Load("Levels/Level" + lev + "ngen") as GameObject;
      return instance.GetComponent<LevelControl>();
   }

   public void updateGemCoinLabels(int gems, int coins) {
      gemLabel.text = string.Empty + gems;
      powerupBar.currentGemCount.GetComponentInChildren<TMPro.TextMeshPro>(true).text = string.Empty + gems;
   }

   public void addBounce(int val) {
      bouncesDone += val;
      lastBounceTime = Time.time;
      int totalCount = ballCounts[ProjectileType.BLUE_BIRD];
      var ratio = bouncesDone / (float)totalCount;

   }

   /// <summary>
   /// Four explosion calls, each within a second of the last, shake the camera and add smoke, or
   /// dragon flames when set; after that none count for 2 seconds. Fire penguin shots and rocket
   /// checks are left out.
   /// </summary>
   public void addExplodeBounce(int val) {
      if (currentProjType == ProjectileType.FIRE_PENGUIN) {
         return;
      }
      if (Time.time - lastBigSmoke < 2f || (currentLevel.rocketLevel && doingRocketLevelChecks)) {
         return;
      }
      if (Time.time - lastExplodeTime > 1f) {
         explodeCounter = 0;
      }
      explodeCounter++;
      if (explodeCounter >= 4) {
         runCameraShake();
         if (dragonFlame) {
            Instantiate(dragonFlames);
         }
         else {
            Instantiate(goodSmoke);
         }
         explodeCounter = 0;
         lastExplodeTime = Time.time + .2f;
         lastBigSmoke = Time.time;
      }
      lastExplodeTime = Time.time;
   }

   public void setDrgonFlame(bool val) {
      dragonFlame = val;
   }

   /// <summary>
   /// Each call restarts the .7 second quiet timer, so a shake only starts after a pause in calls.
   /// </summary>
   public void runCameraShake() {
      if (Time.time - lastShakeTime > .7f) {

         cameraShake.ResetToBeginning();
         cameraShake.PlayForward();
      }
      lastShakeTime = Time.time;
   }

   public void restrainBall() {
      ballsRestrained++;
   }

   public void releaseBalls(int count) {
      ballsRestrained -= count;
   }

   public GameObject[,] getBoxLocs() {
      return boxLocs;
   }

   public GameObject[,] getMatrixLocs() {
      return matrixLocs;
   }

   public int getCurrentBallCount() {
      return ballCounts[ProjectileType.BLUE_BIRD];
   }

   public int getBestBounce() {
      return bestBounceCount;
   }

   public int getPenguinsRescued() {
      return penguinsRescued;
   }

   public void setCannonAutoTarget(Vector2 angle) {
      currentAngle = angle;
   }

   /// <summary>
   /// A free bubble counts as a true bubble and adds to the level's block total.
   /// </summary>
   public void addFreeBubble(GameObject go) {
      if (freeBubbles == null) {
         freeBubbles = new List<GameObject>();
      }
      freeBubbles.Add(go);
      freeBubbleCount++;
      currentLevel.totalBlocks++;
      trueBubbles.Add(go);
   }

   public void addBubble(GameObject go, int xPos, int yPos) {
      boxLocs[xPos, yPos] = go;
      quickBubbleAdd(go);
   }

   public void addBossBubble(GameObject go) {
      bossBubbles.Add(go);
   }

   public void addMachine(GameObject go) {
      if (machines == null) {
         machines = new List<GameObject>();
         machines.Add(go);
      }
      else {
         machines.Add(go);
      }
   }

   public void addWrapper(GameObject go, WrapperType wt) {
      if (wrappers == null) {
         wrappers = new Dictionary<WrapperType, List<GameObject>>();
      }
      if (!wrappers.ContainsKey(wt)) {
         wrappers.Add(wt, new List<GameObject>());
      }
      wrappers[wt].Add(go);
   }

   public float getModBrickWidth() {
      return modBrickWidth;
   }

   public float getModBrickHeight() {
      return modBrickHeight;
   }

   public Vector3 getModLeft() {
      return new Vector3(modScreenLeft, 0, 0);
   }

   /// <summary>
   /// Right edge is the left edge plus one scaled cell per column.
   /// </summary>
   public Vector3 getModRight() {
      float baseRight = modScreenLeft + (modBrickWidth * currentLevel.bricksAcross);
      return new Vector3(baseRight, 0f, 0f);
   }

   /// <summary>
   /// Creates and registers a BoxControl bubble at a position and cell; with ignoreRegister it
   /// neither counts as a level block nor scores when destroyed.
   /// </summary>
   public GameObject createBubble(GameObject pref, int xLoc, int yLoc, Vector3 pos, Transform parent, int spawnVal, bool ignoreRegister = false) {
      if (pref == null) {
         return null;
      }
      GameObject go = Instantiate(pref, pref.transform.localScale, pref.transform.rotation);
      go.transform.localScale *= sizeMod;
      go.GetComponent<BoxControl>().init(spawnVal, this);
      go.transform.position = pos;
      go.transform.parent = parent;
      go.GetComponent<Box>().x = xLoc;
      go.GetComponent<Box>().y = yLoc;
      boxLocs[xLoc, yLoc] = go;
      quickBubbleAdd(go);
      if (!ignoreRegister) {
         currentLevel.addBlock();
      }
      go.GetComponent<BoxControl>().ignoreRegister = ignoreRegister;

      if (go.GetComponent<Machine>() != null) {
         go.GetComponent<Machine>().machineInit(spawnVal / 2);
         if (machines == null) {
            machines = new List<GameObject>();
            machines.Add(go);
         }
         else {
            machines.Add(go);
         }
      }
      return go;
   }

   /// <summary>
   /// A new background every 20 levels, so index 45 loads Background2; it is moved down 1 and 600
   /// along z.
   /// </summary>
   void createBackground() {
      GameObject go = null;
      if (currentLevelOpen < 20) {
         go = getLevelBackground(0);
      }
      else {
         int backgroundType = (int)(currentLevelOpen / 20f);
         go = getLevelBackground(backgroundType);
      }
      levelBackground = Instantiate(go);
      levelBackground.transform.position -= new Vector3(0f, 1, -600);
   }

   GameObject getLevelBackground(int val) {
      return Resources.Load("LevelBackgrounds/Background" + val) as GameObject;
   }

   public void raisePowerupBar() {
      // A preview keeps the shooter bar, and so the power-ups on it, hidden until it clears.
      shooterBar.SetActive(true);
      powerupBar.raisePowerups();
   }

   public void notifyPowerupPressed() {
      if (currentLevel.interactPreviewer != null && previewer != null) {
         if (previewer.cardPreview) {
            previewer.notifyPowerupPressed();
         }
      }
   }


   public void notifyCardsOpened() {
      if (currentLevel.interactPreviewer != null && previewer != null) {
         if (FindObjectOfType<InteractPreview>().cardTut) {
            previewer.notifyPowerupPressed();
         }
      }
   }


   public void notifyCardCast() {
      if (currentLevel.interactPreviewer != null && previewer != null) {
         if (FindObjectOfType<InteractPreview>().cardTut) {
            previewer.setCardTapDone(true);
         }
      }
   }
   public void setPauseActive(bool val) {
      pauseActive = val;
   }

   public void setBlockSpeedMod(float mod) {
      blockSpeedMod = mod;
   }

   public float getBlockSpeedMod() {
      return blockSpeedMod;
   }

   public bool threeStarsReached() {
      return starBar.threeStarsHit;
   }

   public void cardCastFinished() {
      bool spawningBubbles = checkSpawningBubbles();
      if (currentLevel.regularMode) {
         StartCoroutine(regModeCheckActiveFinished());
      }
      else if (currentLevel.fixedLevel) {
         Debug.Log("Called from cardcast cast");
         StartCoroutine(checkMoveDown(spawningBubbles));
      }
      else {
         bpe.reset();
         bouncesDone = 0;
      }
   }

   /// <summary>
   /// The ice card is only offered in non-stop mode.
   /// </summary>
   public bool checkCardViable(CardType ctype) {
      if (ctype == CardType.ICE_CARD && !currentLevel.moveMode) {
         return false;
      }
      return true;

   }

   public void onPress(bool down) {
      pressedDown = down;
   }

   /// <summary>
   /// A climber that hits a bubble is counted back, sticks to it, launches from there next and uses
   /// a move.
   /// </summary>
   public void registerClimberHit(GameObject hit, GameObject proj) {
      returnBall(proj.GetComponent<Projectile>());
      firstClimberHit = true;
      touchOpen = true;
      if (hit != null) {
         startPos = hit.transform.position;
      }
      climbingProj = proj;
      climbingStuckBubble = hit;
      moves--;
      gameLevelLabel.text = "MOVES: " + moves;
      if (moves < 4) {
         gameLevelLabel.GetComponent<MovesLabel>().setLowMoves();
      }
   }

   public void touchPause() {
      touchOpen = false;
      StartCoroutine(reopenTouch());
   }

   IEnumerator reopenTouch() {
      yield return new WaitForSeconds(.2f);
      touchOpen = true;
   }

   /// <summary>
   /// Asks each bubble with a BoxControl to bounce once.
   /// </summary>
   public void bounceAll() {
      if (Time.time - lastBounceAll < .4f) {
         return;
      }
      for (int i = 0; i < bubbles.Count; i++) {
         if (bubbles[i] != null && bubbles[i].GetComponent<BoxControl>() != null) {
            bubbles[i].GetComponent<BoxControl>().singleBounce();
         }
      }
   }

   /// <summary>
   /// Each point fills .17 of the charge ring, .02 per frame: 3 points fill .51 over 26 frames.
   /// More than 4 points in total start the fire power-up and zero the count.
   /// </summary>
   public IEnumerator registerCircleCharge(int count) {
      circleCharges += count;
      Instantiate(baseCircleChargeFlare);
      yield return StartCoroutine(runChargeFill(count * .17f));


   }

   IEnumerator runChargeFill(float amount) {
      circleChargeBounce.ResetToBeginning();
      circleChargeBounce.PlayForward();
      while (amount > 0) {
         float toRemove = .02f;
         if (amount < .02f) {
            toRemove = amount;
         }
         amount -= toRemove;
         circleCharge.fillAmount = circleCharge.fillAmount + toRemove;
         yield return null;
      }
      if (circleCharges > 4) {
         circleCharges = 0;

         yield return new WaitForSeconds(.8f);
         powerChargeText.gameObject.SetActive(true);
         powerChargeText.GetComponent<TweenScale>().ResetToBeginning();
         powerChargeText.GetComponent<TweenScale>().PlayForward();
         powerChargeText.GetComponent<TweenPosition>().ResetToBeginning();
         powerChargeText.GetComponent<TweenPosition>().PlayForward();
         doFirePowerup();
      }
   }

   /// <summary>
   /// Doubles the strength of the current blue balls, locks the face in hype and adds the charge
   /// effects; runHypeText ends it at the next turn end.
   /// </summary>
   void doFirePowerup() {
      doingPowerup = true;
      if (currentProjType == ProjectileType.BLUE_BIRD) {
         foreach (GameObject go in activeBallDict[currentProjType]) {
            if (go != null) {
               go.GetComponent<ProjectileControl>().setStrength(2);
               go.GetComponent<ProjectileControl>().setCharge();
            }
         }
      }
      bpe.lockHype();
      cupEffInst = Instantiate(chargedUpEffect);
      cupEffInst.transform.parent = bpe.transform;
      cupEffInst.transform.localPosition = new Vector3(0, 65f, 0);
      flyingEmInst = Instantiate(flyingEmberPowerup);
   }

   /// <summary>
   /// Drops a selected fire or electric penguin and brings the blue balls back.
   /// </summary>
   public void resetPowerups() {
      if (currentProjType == ProjectileType.BLUE_BIRD) {
         return;
      }
      moveBackExistingOuter(false);
      firePoweurupDown = false;
      electricPowerupDown = false;
      bpe.reset();
      StartCoroutine(internalPowerupReset(currentProjType));
      currentProjType = ProjectileType.BLUE_BIRD;
   }
   /// <summary>
   /// Hides the queued power-up penguin, removes it .3 seconds later and sets its count to 0.
   /// </summary>
   IEnumerator internalPowerupReset(ProjectileType toDest) {
      GameObject go = balls[toDest].Peek();
      go.GetComponent<Projectile>().hide();
      yield return new WaitForSeconds(.3f);
      Destroy(go);
      ballCounts[toDest] = 0;
   }



   /// <summary>
   /// Selects the electric penguin. The first press slides the blue balls off and the next slides
   /// them back, and either way a new penguin is made at the launch point. Refused while input is
   /// closed without an exemption, or while balls are moving.
   /// </summary>
   public void setElectricPenguin() {
      if (((!touchOpen && !powerupBar.checkExemption()) || movingExistingAround)) {
         return;
      }

      currentProjType = ProjectileType.ELECTIRC_PENGUIN;
      if (electricPowerupDown) {
         moveBackExistingOuter(false);
         electricPowerupDown = false;
      }
      else {
         moveOffExistingOuter();
         electricPowerupDown = true;
      }
      bpe.showElectricFace();
      createPowerupPenguin(AssetPool.getPool().electricPenguin, ProjectileType.ELECTIRC_PENGUIN);
   }

   public void setFirePenguin() {
      if (((!touchOpen && !powerupBar.checkExemption()) || movingExistingAround)) {
         return;
      }
      currentProjType = ProjectileType.FIRE_PENGUIN;
      if (firePoweurupDown) {
         moveBackExistingOuter(false);
         firePoweurupDown = false;
      }
      else {
         moveOffExistingOuter();
         firePoweurupDown = true;
      }
      bpe.showFireFace();
      createPowerupPenguin(AssetPool.getPool().firePenguin, ProjectileType.FIRE_PENGUIN);
   }

   /// <summary>
   /// The penguin becomes the only ball of its type: count 1, none active.
   /// </summary>
   void createPowerupPenguin(GameObject peng, ProjectileType pt) {
      firePengInst = Instantiate(peng, startPos, peng.transform.rotation);
      Queue<GameObject> go = new Queue<GameObject>();
      go.Enqueue(firePengInst);
      if (!ballCounts.ContainsKey(pt)) {
         ballCounts.Add(pt, 1);
         balls.Add(pt, go);
         List<GameObject> list = new List<GameObject>();
         list.Add(firePengInst);
         activeBallDict.Add(pt, list);
      }
      else {
         ballCounts[pt] = 1;
         ballsActive[pt] = 0;
         balls[pt] = go;
         activeBallDict[pt].Add(firePengInst);
      }
      if (!ballsActive.ContainsKey(pt)) {
         ballsActive.Add(pt, 0);
      }
      else {
         ballsActive[pt] = 0;
      }
   }

   /// <summary>
   /// Slides the blue balls 8 units right and records the launch point to bring them back to.
   /// </summary>
   public void moveOffExistingOuter() {
      if (!touchOpen && !(currentLevelOpen == GameData.fireUnlock) && !(currentLevelOpen == GameData.lightningUnlock)) {
         return;
      }
      priorStartPos = startPos;
      for (int i = 0; i < balls.Count; i++) {
         foreach (GameObject go in balls[ProjectileType.BLUE_BIRD]) {
            TweenPosition.Begin(go, .5f, go.transform.position + new Vector3(8, 0f, 0f));
         }
      }
      StartCoroutine(moveInternal(priorStartPos + new Vector3(10, 0f, 0f), false));
   }

   public void moveBackExistingOuter(bool ovrd = false) {
      if (!touchOpen && !ovrd) {
         return;
      }
      for (int i = 0; i < balls.Count; i++) {
         foreach (GameObject go in balls[ProjectileType.BLUE_BIRD]) {
            TweenPosition.Begin(go, .5f, startPos);
         }
      }
      StartCoroutine(moveInternal(priorStartPos, true));
   }

   /// <summary>
   /// For .5 seconds the blue balls' colliders are off, input is closed and movingExistingAround
   /// blocks further toggles; input goes back to its old state only if nothing reopened it.
   /// </summary>
   public IEnumerator moveInternal(Vector3 topos, bool deparent) {
      for (int i = 0; i < balls.Count; i++) {
         foreach (GameObject go in balls[ProjectileType.BLUE_BIRD]) {
            go.GetComponent<CircleCollider2D>().enabled = false;
         }
      }
      bool origTouch = touchOpen;
      touchOpen = false;
      movingExistingAround = true;
      yield return new WaitForSeconds(.5f);
      if (!touchOpen) {
         touchOpen = origTouch;
      }
      movingExistingAround = false;
      for (int i = 0; i < balls.Count; i++) {
         foreach (GameObject go in balls[ProjectileType.BLUE_BIRD]) {
            go.GetComponent<CircleCollider2D>().enabled = true;
         }
      }
      firePoweurupDown = false;
      electricPowerupDown = false;
   }

   public void setElectricPenguinDown(bool val) {
      electricPowerupDown = val;
   }

   public void setFirePenguinDown(bool val) {
      firePoweurupDown = val;
   }

   public void notifyPreviewButtonPressed() {
      previewer.notifyButtonPressed();
   }

   public float getSizeMod() {
      return sizeMod;
   }

   /// <summary>
   /// Grants 50 star power per star above the saved best and tells the map how many stars were
   /// gained since this attempt began. Example: best 1 star and now 3 gives 100.
   /// </summary>
   public void setStarsToGive(int level, int score) {
      int starsAlreadyGive = 0;
      if (PlayerPrefs.HasKey("Level" + level)) {
         starsAlreadyGive = PlayerPrefs.GetInt("Level" + level);
      }
      int starValPrior = getStarVal(starsAlreadyGive, level);
      int starAtStart = getStarVal(startingLevelScore, level);
      int starNow = getStarVal(score, level);
      int comparePrior = starNow - starValPrior;
      if (comparePrior > 0) {
         gameData.giveStarPower(comparePrior * 50);
      }
      int compareNow = starNow - starAtStart;
      platforms.setStarsToGive(compareNow, starAtStart, level, startingStarPower);
   }

   /// <summary>
   /// The current level's gold, silver and bronze thresholds give 3, 2 or 1, else 0.
   /// </summary>
   int getStarVal(int score, int level) {
      LevelControl lc = currentLevel;
      if (score >= lc.goldStarBouncePoints) {
         return 3;
      }
      else if (score >= lc.silverStarBouncePoints) {
         return 2;
      }
      else if (score >= lc.bronzeStarBouncePoints) {
         return 1;
      }
      return 0;
   }

   public void setLockInput(bool val, bool overrideException) {
      pauseActive = val;
   }

   public void setException(bool val) {

   }

   /// <summary>
   /// 200 for the first leftover move, then 200 more for each one after.
   /// </summary>
   int getFireworkIncreasedScore(int count) {
      return 200 + (200 * count);
   }

   public void addAnimToClear(GameObject go) {
      if (animsToClear == null) {
         animsToClear = new List<GameObject>();
      }
      animsToClear.Add(go);
   }

   public void addCloudBubble(GameObject cloudBubb) {
      if (cloudBubbles == null) {
         cloudBubbles = new List<GameObject>();
      }
      cloudBubbles.Add(cloudBubb);
   }

   /// <summary>
   /// Sends a homing cloud from the popped block to each live cloud bubble whose sprite is visible,
   /// or a boss cloud to a walrus boss; each arrival strengthens its target. Destroyed entries are
   /// pruned.
   /// </summary>
   public void homeOnCloudBubbles(GameObject fromBubble) {
      if (cloudBubbles == null || cloudBubbles.Count == 0) {
         return;
      }
      List<GameObject> safeRange = new List<GameObject>();
      for (int i = 0; i < cloudBubbles.Count; i++) {
         if (cloudBubbles[i] != null) {
            safeRange.Add(cloudBubbles[i]);
            if (cloudBubbles[i].GetComponent<CloudBubble>() != null) {
               if (!cloudBubbles[i].GetComponent<CloudBubble>().sprite.gameObject.activeInHierarchy) {
                  continue;
               }
               GameObject cloudHomingInst = AssetPool.getPool().getAsset(PooledAsset.HOMING_CLOUD);
               cloudHomingInst.transform.position = fromBubble.transform.position;
               cloudHomingInst.SetActive(true);
               float distance = Vector3.Distance(cloudHomingInst.transform.position, cloudBubbles[i].gameObject.transform.position);
               float time = .6f;

               StartCoroutine(cloudHomingInst.GetComponent<BasicHoming>().runHoming(cloudHomingInst.transform.position,
                  cloudBubbles[i].transform.position, Vector3.zero, time, receiveCloudHoming, cloudBubbles[i].gameObject, 1f));
            }
            else if (cloudBubbles[i].GetComponent<WalrusBoss>() != null){
               GameObject cloudHomingInst = AssetPool.getPool().getAsset(PooledAsset.HOMING_CLOUD_BOSS);
               cloudHomingInst.transform.position = fromBubble.transform.position;
               cloudHomingInst.SetActive(true);
               GameObject toHomeOn = cloudBubbles[i];
               cloudHomingInst.GetComponent<HomingSimple>().homeDestroy(cloudBubbles[i].GetComponent<CloudCallable>().getCloudCenter(), () => {
                  receiveCloudHoming(cloudHomingInst, toHomeOn);
               }) ;

            }
         }
      }
      cloudBubbles = safeRange;
   }

   /// <summary>
   /// Strengthens the target if it still exists and ends the homing object's trail.
   /// </summary>
   public void receiveCloudHoming(GameObject homing, GameObject target) {
      if (target != null) {
         target.GetComponent<CloudCallable>().increaseStrength();
      }
      if (homing.GetComponent<BasicHoming>() != null) {
         homing.GetComponent<BasicHoming>().trailDestroy();
      }
      else {
            homing.GetComponent<HomingSimple>().trailDestroy();
      }
   }


   public void setRegisterBossDestroyCount(bool val) {
      registerBossDestroyCount = val;
      bossDestCount = 0;
   }

   /// <summary>
   /// Cell and prefab of a hidden penguin chosen in runSetLoop and placed by createDiscoInst.
   /// </summary>
   private class DiscoLoc {

      public GameObject pref;
      public int xLoc;
      public int yLoc;
      public float neg;

      public DiscoLoc(GameObject p, int x, int y, float negativeDist) {
         pref = p;
         xLoc = x;
         yLoc = y;
         neg = negativeDist;
      }
   }   
}
