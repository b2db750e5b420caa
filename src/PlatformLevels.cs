/*
 * Drives the scrollable level map: it stacks map-section prefabs vertically around the player's
 * level, loads more sections as the camera nears either end, holds scrolling inside the stacked
 * sections, and turns vertical drags into physics forces. spawnPlatforms starts the build, and
 * LateUpdate does nothing until it has set lowestMapSection. After the build, one chain of
 * coroutines plays whatever is due: boss or max-level tutorials, star awards, the rating prompt,
 * and the climb to a newly unlocked level. The level, lives, menu, store and social panels share
 * one currentPanel slot. The pauseInput flag blocks scrolling and most panel calls while any of
 * this runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GUIAnimator;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;
using TMPro;

public class PlatformLevels : MonoBehaviour, HandleInput, InputLockable
{
	public GameController gameController;
	/// <summary>
	/// Inclusive level range for each map section, read as x to y; the array index is the section
	/// index passed to getMapSection.
	/// </summary>
	public Vector2[] sectionRanges;
	public GameData gameData;
	public GameObject cloudParent;
	public GameObject platformParent;
	public GameObject currentPlatformHighlight;
	public GameObject levelMarker;

	public Sprite[] sunSprite;
	public Sprite[] moonSprite;
	public Sprite[] star;
	public Sprite[] levStars;
	public LivesPanel livesPanel;
	public LevelPanel levelPanel;
	public MenuPanel menuPanel;
	public GemShop gemShop;
	public FacebookPanel facebookPanel;
	public PlatformInfo lowest;
	public PlatformInfo highest;
	public float levelSpacing;
	private float startYPos;
	public float xOffset;
	public float cloudOffset;
	/// <summary>
	/// Every cloud made by spawnCloudsDir, so clearClouds can destroy them all.
	/// </summary>
	private List<GameObject> spawnedClouds = new List<GameObject>();
	public bool toNewLevel;
	public GameObject mainPlatform;
	public GameObject newLevelExplode;
	public TextMeshPro newLevelAnnounce;
	public TweenPosition statusPanel;
	public GameObject cloudSpawner;
	private int startLevel;
	public AudioPlayer.Sound platformMusic;
	public GameObject lowestMapSection;
	public GameObject highestMapSection;

	/// <summary>
	/// Sections in vertical order: spawnMapUp appends at the end and spawnMapDown inserts at the
	/// front, so First is lowest and Last is highest.
	/// </summary>
	private LinkedList < GameObject > platLinks;

	/// <summary>
	/// Section indices of the current top and bottom sections; LateUpdate compares them with the
	/// ends of sectionRanges to stop loading past either end.
	/// </summary>
	private int highestMapSectIndex;

	private int lowestMapSectIndex;

	public bool levelsOpen;

	public GameObject prefFacebook;

	public GameObject prefStore;

	public GameObject prefMenu;

	public GameObject prefLivesPanel;

	public GameObject prefSuccess;

	public GameObject nestedPref;

	public GameObject uiRoot;

	public TextMeshPro homeButtonStarPower;

	public GameObject homeButton;

	public ToHomeButton[] toHomeButtons;

	public ToHomeButton mainHomeButton;

	public LiveLabel livesLabel;

	public TweenPosition levelPanelHomePanel;

	public GemUpdator gemUpdator;

	/// <summary>
	/// Saved current level, read when the map is built.
	/// </summary>
	private int gdLevel;

	/// <summary>
	/// Level the map is centred on; it can differ from gdLevel when spawnTo is given.
	/// </summary>
	private int curLevel;

	/// <summary>
	/// Level whose marker receives awarded stars, or -1 when there are none to give.
	/// </summary>
	private int giveStarLevel;

	private bool platsSpawned;

	public bool ignoreFirstMusic;

	public GameObject leftCloudParent;
	public GameObject rightCloudParent;
	public GameObject leftCloud;
	public GameObject rightCloud;
	public GameObject topCloudObj;
	public GameObject botCloudObj;
	public GameObject topCloudOriginal;
	public GameObject bottomCloudOriginal;

	/// <summary>
	/// Drag state: dragOrigin is the last mouse position used, and mouseUp makes the next frame
	/// re-anchor dragOrigin instead of applying a jump.
	/// </summary>
	private Vector3 dragOrigin;
	private bool topHasBeenFrozen;
	private bool botHasBeenFrozen;
	private Vector3 topFreeze;
	private Vector3 botFreeze;
	private bool mouseUp;

	public TweenPosition menuButton;

	/// <summary>
	/// Selects which Resources prefab resourceLoad returns.
	/// </summary>
	public enum PanelType
	{
		LIVES_PANEL,
		STORE_PANEL
	}

	/// <summary>
	/// Takes the shared GameData early; Start later reads the static GameData.gameData again.
	/// </summary>
	void Awake()
	{
		gameData = GameData.getGameData ();
	}

	// Use this for initialization
	void Start ()
	{
		// nestedRoot holds the store, menu and social panels; startGame and resetNested destroy
		// and rebuild it.
		nestedRoot = NGUITools.AddChild (uiRoot, nestedPref);
		gameData = GameData.gameData;
	}

	/// <summary>
	/// spawnTo of -1 means build around the saved current level.
	/// </summary>
	public void spawnPlatforms (int spawnTo = -1)
	{
		statusPanel.gameObject.SetActive (true);

		StartCoroutine (spawnPlatformsInternal (spawnTo));
	}

	/// <summary>
	/// Builds the map around one central section, adds one section below and one above, aligns the
	/// main platform with the camera, then starts the first due tutorial or event chain.
	/// </summary>
	public IEnumerator spawnPlatformsInternal (int spawnTo = -1)
	{
		// Start a fresh list so checkMapSectionDistance only prunes sections of this map.
		instantiatedMapSections = new List<MapSection> ();

		mainCamera.transform.position = new Vector3 (0f, 0f, -0.85f);

		runningStartGame = false;

		if (nestedRoot == null) {
			nestedRoot = NGUITools.AddChild (uiRoot, nestedPref);
		}

		if (!FriendData.createUsersDone) {
		}

		// Cloud chains restart from the template clouds, so spawnClouds extends from fixed
		// positions each time.
		topCloudObj = topCloudOriginal;
		botCloudObj = bottomCloudOriginal;
		cloudParent.transform.localPosition = new Vector3 (0f, 0f, 0f);
		leftCloudParent.gameObject.SetActive (true);
		rightCloudParent.gameObject.SetActive (true);
		spawnClouds ();
		levelsOpen = true;
		gemUpdator.active = true;

		Camera.main.orthographicSize = 5f;

		platLinks = new LinkedList < GameObject > ();

		statusPanel.gameObject.SetActive (true);

		GameData.getGameData ().init ();
		GameData.getGameData ().reset ();

		FriendData.friendData.loadFriends ();

		int hbNotifyCount = getHomeNotifierCount ();
		foreach (ToHomeButton thb in toHomeButtons) {
			thb.init ();
			thb.setNotifier (hbNotifyCount);
		}

		gemUpdator.init ();

		curLevel = 0;

		// With no stars pending, no level is marked to receive them.
		if (starsToGive == 0) {
			giveStarLevel = -1;
		}

		// Example with saved level 12: spawnTo 11 gives 12, because the level after spawnTo is the
		// saved one; spawnTo -1 gives 12; spawnTo 5 gives 5.
		if (spawnTo > -1 && gameData.getCurrentLevel () == spawnTo + 1) {
			curLevel = spawnTo + 1;
		} else if (spawnTo < 0) {
			curLevel = gameData.getCurrentLevel ();
		} else {
			curLevel = spawnTo;
		}

		gdLevel = gameData.getCurrentLevel ();
		// topSpacing moves the upper scroll limit; the map may scroll higher once the last level
		// is reached.
		if (gdLevel >= GameData.MAX_LEVEL) {
			topSpacing = 1.05f;
		} else {
			topSpacing = -0.5f;
		}

		// A level at or above MAX_LEVEL is stepped back by one before its section is looked up.
		if (curLevel >= GameData.MAX_LEVEL)
			curLevel--;

		int sectionIndex = getSectionIndex (curLevel);

		GameObject centralSpawnInst = getMapSection (sectionIndex, new Vector3 (0f, 0f, 9f));
		if (centralSpawnInst == null)
			Debug.Log ("null centspawn");

		centralSpawnInst.transform.parent = platformParent.transform;
		// initPlatforms returns the section's platforms keyed by level, so curLevel must fall
		// inside this section's range for the lookup that follows.
		Dictionary <int, GameObject > mainPlatList = centralSpawnInst.GetComponent <MapSection> ().initPlatforms (gameController, curLevel, gdLevel, giveStarLevel, this);
		checkOpenDoor (centralSpawnInst); 
	
		mainPlatform = mainPlatList [curLevel];

		lowestMapSection = centralSpawnInst;
		highestMapSection = centralSpawnInst;

		highestMapSectIndex = sectionIndex;
		lowestMapSectIndex = sectionIndex;
	
		spawnMapDown (sectionIndex - 1);

		// When a star marker has been set, its first currentStars slots already show the filled
		// sprite before new stars arrive.
		if (giveStarMarker != null) {
			GameObject[] powObjs = giveStarMarker.GetComponent <PlatformInfo> ().getStars ();
			for (int i = 0; i < currentStars; i++) {
				powObjs [i].GetComponent <SpriteRenderer> ().sprite = levStars [0];
			}
		}

		spawnMapUp (sectionIndex + 1);

		// Music starts only after the first build; the first call only sets startSceneDone.
		if (GameData.getGameData().startSceneDone)
			platformMusic = gameController.soundStorage.playMusic (SoundType.PLATFORM_MUSIC, 0.4f);

		GameData.getGameData ().startSceneDone = true;

		float mainPlaty = mainPlatform.transform.position.y;
		float currentCamy = Camera.main.transform.position.y;

		// Shifts this object so the main platform sits at camera height: platform at y 3 with the
		// camera at 0 moves the map down 3.
		transform.position -= new Vector3 (0f, mainPlaty - currentCamy, 0f);

		// When stars are being awarded and curLevel is a multiple of 20, the map shifts up a
		// further 4 units.
		if (starsToGive > 0 && giveStarLevel > 0) {
			if (curLevel % 20 == 0)
				transform.position += new Vector3 (0f, 4f, 0f);
		}

		homeButton.SetActive (gameData.homeAreaUnlocked ());

		// Only the first matching tutorial runs; each boss tutorial resumes nextEvents when it
		// ends, and without a tutorial nextEvents starts at once.
		if (starsToGive == 0 && gameData.showDragonIntro ()) {
			StartCoroutine (toBossTut (dragonSectionTut, GameData.DRAGON_INTRO_TUT));
		} else if (gameData.showBoss140 ()) {
			StartCoroutine (toBossTut (bossFriendlyTut, GameData.BOSS_140_TUT));
		} else if (gameData.showBoss40 ()) {
			StartCoroutine (toBossTut (boss40Tut, GameData.BOSS_40_TUT));
		} else if (gameData.showBoss100 ()) {
			StartCoroutine (toBossTut (boss100Tut, GameData.BOSS_100_TUT));
		} else if (gameData.toMaxTutorial ()) {
			StartCoroutine (toMaxLevelTut ());
		} else {
			if (checkRateUs ())
				runConnectionCheck ();

			StartCoroutine (nextEvents ());
		}

		yield return new WaitForSeconds (0.5f);
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// True only when no rating choice is stored and the saved level is above 25.
	/// </summary>
	bool checkRateUs ()
	{
		if (PlayerPrefs.HasKey ("RatingDone")) {
			return false;
		}

		if (gameData.getCurrentLevel () > 25)
			return true;

		return false;
	}

	bool ratingPanelOpen;

	GameObject rateUsInst;
	public GameObject rateUsPanel;

	/// <summary>
	/// Keeps its caller waiting until doRating or neverDoRating clears ratingPanelOpen.
	/// </summary>
	IEnumerator showRateUsPanel ()
	{
		ratingPanelOpen = true;

		rateUsInst = Utils.AddUIChildToParent (uiRoot, rateUsPanel);
		rateUsInst.GetComponent <RateUsPanel> ().init (this);

		while (ratingPanelOpen)
			yield return null;
	}

	/// <summary>
	/// Stores the choice so checkRateUs never prompts again; the store page is opened only outside
	/// the editor.
	/// </summary>
	public void doRating ()
	{
		PlayerPrefs.SetInt ("RatingDone", 1);
		if (!Application.isEditor) {
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.NorviVex.PopPopPenguin");
		}
		ratingPanelOpen = false;
	}

	public void neverDoRating ()
	{
		PlayerPrefs.SetInt ("RatingDone", 1);
		ratingPanelOpen = false;
	}

	/// <summary>
	/// Runs with input paused: awards pending stars, then a home tutorial, or else the optional
	/// rating prompt and the climb to a new level.
	/// </summary>
	IEnumerator nextEvents ()
	{
		pauseInput = true;

		if (mainPlatform.GetComponent <PlatformInfo> ().level > 6) {
		}

		bool starsGiven = false;

		if (starsToGive > 0) {
			starsGiven = true;
			// When the map will move to the next level, moveUp handles the camera, so the scroll
			// to the star marker is skipped.
			if (!gameData.getToNextLevel ())
				StartCoroutine (moveToPos (giveStarMarker));
		
			homeButtonStarPower.text = string.Empty + currentStarPower;
		
			yield return StartCoroutine (giveStars ());
		} else {
			homeButtonStarPower.text = string.Empty + GameData.getGameData().getStarPowerCount();
		}

		if (gameData.goToHome ())
			toHomeTutorial ();
		else if (gameData.goToSecondaryHome ())
			toSecondaryTutorial ();
		else {

			// The prompt needs stars given during this visit, eligibility from checkRateUs, and a
			// successful connection check less than 900 seconds old.
			if (starsGiven && checkRateUs () && connectionSuccessful && Time.time - lastConnectionCheck < 900f) {
				yield return StartCoroutine (showRateUsPanel ());
			}

			pauseInput = false;

			// Input stays paused through moveUp, which clears it at the end.
			if (gameData.getToNextLevel ()) {
				pauseInput = true;
				yield return StartCoroutine (moveUp ());
			}
		}

	}

	/// <summary>
	/// Loads section val above the current top and links the two; out-of-range indices and a
	/// missing top section are ignored.
	/// </summary>
	private void spawnMapUp (int val)
	{
		if (highestMapSection == null || val < 0 || val > sectionRanges.Length - 1)
			return;
		
		GameObject loadedMap = getMapSection (val, Vector3.zero);
		highestMapSection.GetComponent <MapSection> ().linkAbove = loadedMap.GetComponent <MapSection> ();
		loadedMap.GetComponent <MapSection> ().linkBelow = highestMapSection.GetComponent <MapSection> ();
		float height = loadedMap.GetComponent <Renderer> ().bounds.size.y;
		loadedMap.transform.parent = platformParent.transform;
		loadedMap.GetComponent <MapSection> ().initPlatforms (gameController, curLevel, gdLevel, giveStarLevel, this);
		// The new section's centre goes half its height above the old top's upper bound, so the
		// edges meet: old top at 10 and height 8 put the centre at 14, and negOffset then lowers
		// it.
		loadedMap.transform.position = new Vector3 (0f, highestMapSection.GetComponent <SpriteRenderer> ().bounds.max.y + (height / 2f), 9);
		loadedMap.GetComponent <MapSection> ().setSectionIndex (val);
		loadedMap.transform.position -= new Vector3 (0f, loadedMap.GetComponent <MapSection> ().negOffset, 0f);
		highestMapSection = loadedMap;
		platLinks.AddLast (highestMapSection);
		highestMapSectIndex = val;

	}

	/// <summary>
	/// Loads section val one full height below the current bottom section, raises it by its
	/// posOffset, and returns its platforms by level, or null when val is out of range or no bottom
	/// section exists.
	/// </summary>
	private Dictionary<int,GameObject> spawnMapDown (int val)
	{
		if (lowestMapSection == null || val < 0 || val > sectionRanges.Length - 1)
			return null;

		float lowestMapHeight = lowestMapSection.GetComponent <Renderer> ().bounds.max.y - lowestMapSection.GetComponent <Renderer> ().bounds.min.y;

		GameObject loadedMap = getMapSection (val, lowestMapSection.transform.position - new Vector3 (0, lowestMapHeight, 0f));

		lowestMapSection.GetComponent <MapSection> ().linkBelow = loadedMap.GetComponent <MapSection> ();
		loadedMap.GetComponent <MapSection> ().linkAbove = lowestMapSection.GetComponent <MapSection> ();
		loadedMap.GetComponent <MapSection> ().setSectionIndex (val);
		Dictionary <int, GameObject> platsSpawned = loadedMap.GetComponent <MapSection> ().initPlatforms (gameController, curLevel, gdLevel, giveStarLevel, this);

		lowestMapSection = loadedMap;
		lowestMapSection.transform.position += new Vector3 (0, lowestMapSection.GetComponent <MapSection> ().posOffset, 0f);
		lowestMapSection.transform.parent = platformParent.transform;

		platLinks.AddFirst (lowestMapSection);
		lowestMapSectIndex = val;

		return platsSpawned;
	}

	/// <summary>
	/// Returns the first section whose range holds lev. With ranges (1,20) and (21,40), level 25
	/// gives 1; a level past every range gives the last index.
	/// </summary>
	private int getSectionIndex (int lev)
	{
		for (int i = 0; i < sectionRanges.Length; i++) {
			if (sectionRanges [i].x <= lev && sectionRanges [i].y >= lev) {
				return i;
			}
		}

		return sectionRanges.Length - 1;
	}

	/// <summary>
	/// After one second, opens the level panel for the level after the saved one.
	/// </summary>
	public IEnumerator showPanel ()
	{
		yield return new WaitForSeconds (1f);
		showLevel (gdLevel + 1);
	}

	/// <summary>
	/// Scrolls over 0.6 seconds so the platform is at camera height; a platform at or below the
	/// bottom section's position is left alone.
	/// </summary>
	private IEnumerator moveToPos (GameObject platform)
	{
		if (platform.transform.position.y > lowestMapSection.transform.position.y) {
			float platY = platform.transform.position.y;
			float currentCamy = Camera.main.transform.position.y;

			Vector3 toLoc = transform.position - new Vector3 (0f, platY - currentCamy, 0f);
			TweenPosition.Begin (gameObject, 0.6f, toLoc);
			yield return new WaitForSeconds (0.6f);
		}
	}

	/// <summary>
	/// The target is worked out before the waits, from the main platform's position at the call.
	/// The map scrolls, the burst and "LEVEL n" banner play, and the level panel opens unless a
	/// tutorial holds overridePause.
	/// </summary>
	private IEnumerator moveUp ()
	{
		float mainPlaty = mainPlatform.transform.position.y;
		float currentCamy = Camera.main.transform.position.y;
		Vector3 toLoc = transform.position - new Vector3 (0f, mainPlaty - currentCamy, 0f);

		yield return new WaitForSeconds (0.2f);

		TweenPosition.Begin (gameObject, 0.4f, toLoc);

		yield return new WaitForSeconds (0.4f);

		GameObject nle = Instantiate (newLevelExplode);
		nle.transform.parent = mainPlatform.transform;
		nle.transform.localPosition = Vector3.zero + new Vector3 (0, 0, 2f);

		newLevelAnnounce.gameObject.SetActive (true);
		newLevelAnnounce.GetComponent <TweenScale> ().ResetToBeginning ();
		newLevelAnnounce.GetComponent <TweenScale> ().PlayForward ();
		newLevelAnnounce.text = "LEVEL " + mainPlatform.GetComponent <PlatformInfo> ().level;

		yield return new WaitForSeconds (1f);

		if (gameData.showDragonIntro ())
			yield return StartCoroutine (toBossTut (dragonSectionTut, GameData.DRAGON_INTRO_TUT, false));

		yield return new WaitForSeconds (0.4f);

		pauseInput = false;

		if (!overridePause) {
			showLevel (mainPlatform.GetComponent <PlatformInfo> ().level);
			newLevelAnnounce.gameObject.SetActive (false);
		}

		gameData.setToNewLevel (false);
	}

	private void spawnGradients ()
	{

	}

	/// <summary>
	/// Three clouds are chained upward from the top cloud and three downward from the bottom cloud.
	/// </summary>
	private void spawnClouds ()
	{
		rightCloudParent.SetActive (true);
		leftCloudParent.SetActive (true);

		spawnCloudsDir (1, topCloudObj, 3);
		spawnCloudsDir (-1, botCloudObj, 3);

	}

	/// <summary>
	/// Each new cloud sits cloudOffset beyond the previous one in direction dir: with offset 200
	/// and a start at 100 going up, clouds land at 300, 500 and 700. topCloudObj and botCloudObj
	/// track the extremes for checkClouds.
	/// </summary>
	private void spawnCloudsDir (int dir, GameObject pos, int spawnCount)
	{	
		for (int i = 0; i < spawnCount; i++) {
			// A start cloud with positive x grows the chain with leftCloud under leftCloudParent;
			// otherwise rightCloud under rightCloudParent is used.
			GameObject loadingCloud = pos.transform.position.x > 0f ? leftCloud : rightCloud;

			float offsetX = 350f;
			GameObject loadedCloud = null;

			if (pos.transform.position.x > 0f) {
				offsetX = -offsetX;
				loadedCloud = Utils.AddUIChildToParent (leftCloudParent, loadingCloud);
			} else {
				loadedCloud = Utils.AddUIChildToParent (rightCloudParent, loadingCloud);
			}

			loadedCloud.transform.localPosition = new Vector3 (0f, pos.transform.localPosition.y + (dir * cloudOffset), 0f);

			if (loadedCloud.transform.localPosition.y > topCloudObj.transform.localPosition.y) {
				topCloudObj = loadedCloud;
			}
			if (loadedCloud.transform.localPosition.y < botCloudObj.transform.localPosition.y) {
				botCloudObj = loadedCloud;
			}

			pos = loadedCloud;
			spawnedClouds.Add (loadedCloud);
		}
	}

	/// <summary>
	/// Adds two clouds at an end whose last cloud, shifted by cloudParent's offset, comes within
	/// 300 below or 400 above the origin.
	/// </summary>
	private void checkClouds ()
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint (Camera.main.gameObject.transform.position);
		Vector3 platformCloudPos = cloudParent.transform.localPosition;

		if (botCloudObj == null || topCloudObj == null)
			return;

		if (botCloudObj.transform.localPosition.y + platformCloudPos.y > -300) {
			spawnCloudsDir (-1, botCloudObj, 2);
		}

		if (topCloudObj.transform.localPosition.y + platformCloudPos.y < 400) {
			spawnCloudsDir (1, topCloudObj, 2);
		}
	}

	/// <summary>
	/// Keeps the camera inside the stacked sections and stops both bodies when it corrects.
	/// Example: top section at 3, topSpacing -0.5, camera at 2 gives a gap of 0.5, below 0.8, so
	/// the map rises 0.3. Returns whether a correction was made.
	/// </summary>
	private bool checkMax ()
	{
		if (highestMapSection == null || lowestMapSection == null)
			return false;
		if ((highestMapSection.gameObject.transform.position.y + topSpacing) - Camera.main.transform.position.y < 0.8f) {
			platformParent.transform.position += new Vector3 (0f, 0.8f - ((highestMapSection.gameObject.transform.position.y + topSpacing) - Camera.main.transform.position.y), 0f);
			platformParent.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
			cloudParent.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
			return true;
		}

		if (Camera.main.transform.position.y - lowestMapSection.gameObject.transform.position.y < 1f) {
			platformParent.transform.position -= new Vector3 (0f, 1f - (Camera.main.transform.position.y - lowestMapSection.gameObject.transform.position.y), 0f);
			platformParent.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
			cloudParent.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
			return true;
		}
		return false;
	}

	void LateUpdate ()
	{
		// During game over, limits and clouds are kept while input is paused.
		if (pauseInput && lowestMapSection != null && gameController.gameOver) {
			checkMax ();
			checkClouds ();
		}
		// Records whether a panel is open, then skips loading, limits and dragging while the map
		// is missing, a panel is open or input is paused.
		if (lowestMapSection == null || panelOpen () || pauseInput) {
			if (panelOpen ()) {
				panelOpenVar = true;
			} else {
				panelOpenVar = false;
			}

			return;
		}

		// A new section loads once the camera is within 6 units of an end section's position and
		// that end is not the first or last index.
		if (lowestMapSectIndex > 0) {
			if ((Camera.main.transform.position.y - lowestMapSection.gameObject.transform.position.y) < 6f) {
				spawnMapDown (lowestMapSection.GetComponent <MapSection> ().sectionIndex - 1);
			}
		}

		if (highestMapSectIndex < sectionRanges.Length - 1) {
			if ((highestMapSection.gameObject.transform.position.y - Camera.main.transform.position.y) < 6f) {
				spawnMapUp (highestMapSection.GetComponent <MapSection> ().sectionIndex + 1);
			}
		}


		// Same limits as checkMax: at least 0.8 above and 1 below the camera.
		if ((highestMapSection.gameObject.transform.position.y + topSpacing) - Camera.main.transform.position.y < 0.8f) {
			platformParent.transform.position += new Vector3 (0f, 0.8f - ((highestMapSection.gameObject.transform.position.y + topSpacing) - Camera.main.transform.position.y), 0f);
			platformParent.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
			cloudParent.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
		}
		if (Camera.main.transform.position.y - lowestMapSection.gameObject.transform.position.y < 1f) {
			platformParent.transform.position -= new Vector3 (0f, 1f - (Camera.main.transform.position.y - lowestMapSection.gameObject.transform.position.y), 0f);
			platformParent.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
			cloudParent.GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
		}
	
		checkClouds ();

		// While the climb to a new level is pending, the map loads and stays within limits but
		// ignores drags.
		if (gameData.getToNextLevel ()) {
			return;
		}

	


		// A new press, or the first frame after a release, only re-anchors dragOrigin so no jump
		// is applied.
		if (Input.GetMouseButtonDown (0) || mouseUp) {
			dragOrigin = Input.mousePosition;
			mouseUp = false;
			return;
		} else if (!Input.GetMouseButton (0)) {
			mouseUp = true;
			return;
		}

		// The frame's mouse movement becomes a viewport fraction times dragSpeed, pushed on this
		// object's body; clouds get 0.3 of that force only while platformParent moves.
		Vector3 difference = Camera.main.ScreenToViewportPoint (Input.mousePosition - dragOrigin);

		Vector3 move = new Vector3 (0, difference.y * dragSpeed, 0);

		if (platformParent.GetComponent <Rigidbody2D> ().velocity != Vector2.zero) {
			cloudParent.GetComponent <Rigidbody2D> ().AddForce (move * 0.3f);
		}

		if (platformParent.GetComponent <Rigidbody2D> ().velocity == Vector2.zero) {
			platformParent.GetComponent <Rigidbody2D> ().velocity = Vector2.zero;
		
		}

		gameObject.GetComponent <Rigidbody2D> ().AddForce (move);
	
		dragOrigin = Input.mousePosition;

		// Vertical speeds are capped at ±maxVel for the map and ±maxCloudVel for clouds; a capped
		// body also loses its horizontal speed.
		if (gameObject.GetComponent <Rigidbody2D> ().velocity.y > maxVel) {
			GetComponent <Rigidbody2D> ().velocity = new Vector2 (0, maxVel);
		}

		if (cloudParent.GetComponent <Rigidbody2D> ().velocity.y > maxCloudVel) {
			cloudParent.GetComponent <Rigidbody2D> ().velocity = new Vector2 (0, maxCloudVel);
		}

		if (gameObject.GetComponent <Rigidbody2D> ().velocity.y < -maxVel) {
			GetComponent <Rigidbody2D> ().velocity = new Vector2 (0, -maxVel);
		}

		if (cloudParent.GetComponent <Rigidbody2D> ().velocity.y < -maxCloudVel) {
			cloudParent.GetComponent <Rigidbody2D> ().velocity = new Vector2 (0, -maxCloudVel);
		}
	}

	/// <summary>
	/// Guards for the store: checkingConnection and checkingIfCanOpen block a second open while one
	/// is in progress.
	/// </summary>
	private bool gemShopOpen;

	private bool checkingConnection;

	private bool gemStoreInitDone;

	private bool checkingIfCanOpen;

	public GameObject noConnectionPanel;

	private GameObject noConnectionPanelInst;

	public TweenAlpha overlay;

	public GameObject nestedRoot;

	public bool gameActive;

	public bool runningStartGame;

	private PlatformInfo currentPress;

	public CardManager cardManager;

	/// <summary>
	/// Closes the store when it is open; otherwise starts checkIfCanOpenStore. Calls made during a
	/// check are ignored.
	/// </summary>
	public void showGemShop (EventDelegate onCloseOverride)
	{
		if (checkingIfCanOpen || checkingConnection)
			return;

		if (gemShopOpen && gemShop != null) {
			gemShop.hide (null);
			if (levelPanel.open) {
				levelPanel.friendLoader.doShow ();
			}
			moveCamerasForStore ();
			gemShopOpen = !gemShopOpen;
			pauseInput = false;
			checkingIfCanOpen = false;
			return;
		}

		if (!checkingConnection) {
			checkingConnection = true;
			StartCoroutine (checkIfCanOpenStore (onCloseOverride));
		}

	}

	public void confirmInitDone ()
	{
		gemStoreInitDone = true;

	}

	/// <summary>
	/// Flips pauseInput, lazily builds the store, and polls its init every 0.1 seconds. If
	/// confirmInitDone has not arrived within 0.54 real seconds, it shows the no-connection panel
	/// and flips pauseInput back. On success, pauseInput stays flipped until showGemShop closes the
	/// store and sets it false.
	/// </summary>
	private IEnumerator checkIfCanOpenStore (EventDelegate onCloseOverride)
	{
		if (checkingIfCanOpen)
			yield break;
		
		if (noConnectionPanelInst != null)
			Destroy (noConnectionPanelInst);

		checkingIfCanOpen = true;

		gemStoreInitDone = false;
		float start = Time.realtimeSinceStartup;
	
		pauseInput = !pauseInput;

		if (gemShop == null) {
			GameObject loadedPanel = resourceLoad (PanelType.STORE_PANEL);
			gemShop = Utils.AddUIChildToParent (nestedRoot, loadedPanel).GetComponentInChildren <GemShop> (true);
		}

		gemShop.gameObject.SetActive (true);
		StartCoroutine (gemShop.initCheck (confirmInitDone));

		while (!gemStoreInitDone) {
			yield return new WaitForSeconds (0.1f);
			if (Time.realtimeSinceStartup - start > 0.54f) {
				createNoConnectionPanel (onCloseOverride);

				checkingConnection = false;
				checkingIfCanOpen = false;
				pauseInput = !pauseInput;
				yield break;
			}
		}

		gemShop.closeOverride = onCloseOverride;
		gemStoreInitDone = false;
				
		gemShopOpen = !gemShopOpen;
		gemShop.show (null);

		levelPanel.friendLoader.doHide ();
	
		moveCamerasForStore ();

		yield return new WaitForSeconds (0.5f);

		checkingConnection = false;
		checkingIfCanOpen = false;
	}

	/// <summary>
	/// The close override is applied only when given; the label then shows Purchaser.initFailed
	/// when that text is non-empty.
	/// </summary>
	private void createNoConnectionPanel (EventDelegate onCloseOverride)
	{
		noConnectionPanelInst = Utils.AddUIChildToParent (uiRoot, noConnectionPanel);
		if (onCloseOverride != null) {
			noConnectionPanelInst.GetComponent <Panel> ().closeOverride = onCloseOverride;

			if (Purchaser.initFailed.Length > 0) {
				TextMeshPro lbl = noConnectionPanelInst.GetComponentInChildren <TextMeshPro> ();
				if (lbl != null) {
					lbl.text = Purchaser.initFailed;
				}
			}
		}
	}

	/// <summary>
	/// Used on both open and close; Toggle sends the UI camera's tween back and forth.
	/// </summary>
	private void moveCamerasForStore ()
	{
		mainCamera.GetComponent <CameraEffects> ().tweenToSide ();
		uiCamera.GetComponent <TweenPosition> ().Toggle ();
	}

	/// <summary>
	/// Opens the level panel unless input is paused, a tutorial is up, or another panel is open.
	/// With no lives left, it shows the lives panel instead, loaded once. That panel's close
	/// override calls showLevel again with the same arguments, and input stays paused.
	/// </summary>
	public void showLevel (int level, bool retry = false)
	{
		if (pauseInput || htInst != null)
			return;

		if (currentPanel != null && currentPanel.open)
			return;

		if (currentPanel == levelPanel && levelPanel.open) {
			levelPanel.hide (null);
			currentPanel = null;
			return;
		}

		if (currentPanel != levelPanel && currentPanel != null) {
			return;
		}

		if (GameData.getGameData ().GetLives () <= 0) {
			if (livesPanel == null) {
				GameObject loadedPanel = resourceLoad (PanelType.LIVES_PANEL);
				GameObject panel = Utils.AddUIChildToParent (uiRoot, loadedPanel);

				livesPanel = panel.GetComponentInChildren <LivesPanel> (true);
			}

			livesPanel.setRetry (retry);
		
			livesPanel.show (null);
		
			EventDelegate ev = new EventDelegate (() => {
				showLevel (level, retry);
			});

			livesPanel.closeOverride = ev;
			setPauseInput (true);

			return;
		}

		currentPanel = levelPanel;
		levelPanel.gameObject.SetActive (true);
		levelPanel.stars.SetActive (true);
		levelPanel.setLevel (level, retry);

		levelPanel.show (null);

		// A retry also slides the game's status bar back in.
		if (retry) {
			GameController.getGameController ().statusBar.SetActive (true);
			GameController.getGameController ().statusBar.GetComponent <TweenPosition> ().PlayForward ();
		}

	}

	/// <summary>
	/// Toggles the menu and the game's pause with it. If another panel is open, it is hidden first
	/// and the menu shows when the hide ends, but currentPanel switches to the menu at once.
	/// </summary>
	public void showMenu ()
	{
		if (pauseInput)
			return;

		if (menuPanel == null) {
			menuPanel = NGUITools.AddChild (nestedRoot, prefMenu).GetComponentInChildren <MenuPanel> ();
			menuPanel.init ();
		}

	
		if (currentPanel == menuPanel && menuPanel.open) {
			menuPanel.hide (null);
			currentPanel = null;
		
			GameController.getGameController ().setPauseActive (false);
		
			return;
		} 
		if (currentPanel != menuPanel && currentPanel != null && currentPanel.open) {
			EventDelegate ed = new EventDelegate (() => {
				GameController.getGameController ().setPauseActive (true);
				menuPanel.show (null);
			});
		
			currentPanel.hide (ed);
		
			currentPanel = menuPanel;

			return;
		}

		GameController.getGameController ().setPauseActive (true);

		currentPanel = menuPanel;
		currentPanel.show (null);
	}


	/// <summary>
	/// Same toggle and hand-over as showMenu for facebookPanel, without touching the game's pause.
	/// </summary>
	public void showFacebook ()
	{
		if (pauseInput)
			return;

		if (facebookPanel == null) {
			facebookPanel = NGUITools.AddChild (nestedRoot, prefFacebook).GetComponentInChildren <FacebookPanel> ();
		}

		if (currentPanel == facebookPanel && facebookPanel.open) {
			facebookPanel.hide (null);
			currentPanel = null;

			return;
		}
		if (currentPanel != facebookPanel && currentPanel != null && currentPanel.open) {
			EventDelegate ed = new EventDelegate (() => {
				facebookPanel.show (null);
			});

			currentPanel.hide (ed);

			currentPanel = facebookPanel;

			return;
		}

		currentPanel = facebookPanel;
		currentPanel.show (null);

	}

	public bool panelOpenVar;

	/// <summary>
	/// Blocks dragging, map loading, showLevel, showMenu and showFacebook; tutorials, the store
	/// check and star awards hold it.
	/// </summary>
	public bool pauseInput;

	public float topSpacing;

	public Panel currentPanel;

	/// <summary>
	/// Destroys every spawned cloud and hides both cloud parents; spawnClouds turns the parents
	/// back on.
	/// </summary>
	public void clearClouds ()
	{
		foreach (GameObject cloud in spawnedClouds) {
			Destroy (cloud);
		}

		rightCloudParent.SetActive (false);
		leftCloudParent.SetActive (false);

	}

	public bool panelOpen ()
	{
		if (currentPanel == null)
			return false;

		if (currentPanel.isOpen ())
			return true;

		return false;
	}

	/// <summary>
	/// Runs once per start: it hides panels, rebuilds nestedRoot so its panels are dropped, and
	/// tears down the map for the level currently shown in the level panel.
	/// </summary>
	public void startGame ()
	{
		if (gameActive || runningStartGame)
			return;

		runningStartGame = true;
	
		levelsOpen = false;
		levelPanel.ignoreMenuButton = true;
		levelPanel.hide (null);

		if (currentPanel != null)
			currentPanel.hide (null);

		levelPanel.friendLoader.clearExistingFriendPanels ();

		NGUITools.Destroy (nestedRoot);
		nestedRoot = NGUITools.AddChild (uiRoot, nestedPref);

		gemUpdator.active = false;

		StartCoroutine (runStartGame (levelPanel.getLevelShown ()));
	}

	public GameObject mainCamera;
	public GameObject uiCamera;

	/// <summary>
	/// Tells the game to start, then destroys every transform under platformParent except this
	/// object. runningStartGame is cleared 0.5 seconds later.
	/// </summary>
	IEnumerator runStartGame (int lev)
	{
		platsSpawned = false;
		statusPanel.gameObject.SetActive (false);

		gameController.startLevel (lev); 

		foreach (Transform t in platformParent.GetComponentsInChildren <Transform> ()) {
			if (t.gameObject != gameObject) {
				Destroy (t.gameObject);
			}
		}

		instantiatedMapSections = new List<MapSection> ();
		spawnedClouds = new List<GameObject> ();
		leftCloudParent.gameObject.SetActive (false);
		rightCloudParent.gameObject.SetActive (false);

		yield return new WaitForSeconds (0.5f);

		runningStartGame = false;
	}


	public CameraEffects bgParent;

	public void onPress (bool isDown)
	{
		// While a tutorial is up, presses go to it, with at most one every 0.5 seconds, and none
		// reach the map.
		if (htInst != null) {
			if (isDown && Time.time - lastPress > 0.5f) {
				lastPress = Time.time;
				htInst.OnPress (true);
			}
			return;
		}
		

		// Casts from the touch point along +z up to 100 units; every hit tagged Platform receives
		// the press or release. A press that ends over no platform releases the one held.
		RaycastHit[] rh;
		Vector3 worldPos = Camera.main.ScreenToWorldPoint (UICamera.currentTouch.pos);
		rh = Physics.RaycastAll (worldPos, Vector3.forward, 100f);

		bool foundPlat = false;
	
		for (int i = 0; i < rh.Length; i++) {
			RaycastHit hit = rh [i];

			if (hit.collider.gameObject.tag == "Platform") {
				PlatformInfo pi = hit.collider.gameObject.GetComponent <PlatformInfo> ();
				if (isDown) {
					currentPress = pi;
					pi.onMouseDown ();
				} else {
					pi.onMouseUp ();
					currentPress = null;
				}

				foundPlat = true;
			}
		}

		if (!foundPlat && currentPress != null) {
			currentPress.release ();
			currentPress = null;
		}
	}

	private float lastPress;

	private bool loadedHouse;

	/// <summary>
	/// After removal, the bottom and top sections are re-read from the ends of platLinks.
	/// </summary>
	public void removePlatform (GameObject go)
	{
		platLinks.Remove (go);
		lowestMapSection = platLinks.First.Value;
		highestMapSection = platLinks.Last.Value;
		Destroy (go);
	}

	public void resetNested ()
	{
		NGUITools.Destroy (nestedRoot);
		nestedRoot = NGUITools.AddChild (uiRoot, nestedPref);
	}

	/// <summary>
	/// Builds the store under nestedRoot on first use and initialises it there.
	/// </summary>
	public GemShop getGemShop ()
	{
		if (gemShop == null) {
			gemShop = NGUITools.AddChild (nestedRoot, resourceLoad (PanelType.STORE_PANEL)).GetComponentInChildren <GemShop> (true);
			gemShop.init ();
		}
		return gemShop;
	}

	/// <summary>
	/// Loads the home scene once; paused input blocks it unless setHomeOverride has allowed it.
	/// </summary>
	public void goToMainScene ()
	{
		if (loadedHouse || (pauseInput && !homeOverride))
			return;
		loadedHouse = true;

		FriendData.resetCrownCallbacks ();
		SceneManager.LoadScene ("HomeBuilder");
	}

	/// <summary>
	/// A smaller count than the one pending is ignored: with 3 pending, a call with 2 changes
	/// nothing.
	/// </summary>
	public void setStarsToGive (int count, int current, int level, int startingStarPower)
	{
		if (count < starsToGive)
			return;

		starsToGive = count;
		currentStars		 = current;
		currentStarPower = startingStarPower;
		giveStarLevel = level;
	}

	private GameObject lowestGrad;
	private GameObject highestGrad;
	private int gradHighIndex;
	private int gradLowIndex;

	public List<MapSection> instantiatedMapSections;

	public void setPauseInput (bool val)
	{
		pauseInput = val;
	}

	private int starsToGive;
	private int currentStars;
	private int currentStarPower;
	public GameObject spinStar;
	public GameObject houseStar;
	public GameObject slamStar;
	public GameObject giveStarMarker;
	public GameObject bubbleCharge;
	private GameObject bubbleChargeInst;
	public TweenScale starBounce;

	private int giveStarIndex;

	public GameObject starSplash;
	public GameObject markerSplash;
	public GameObject starEnergy;

	private int starsSlammed;

	/// <summary>
	/// Sends one slam star every 0.5 seconds into marker slots currentStars through currentStars +
	/// starsToGive - 1. Example: 1 held and 2 given fill slots 1 and 2, starting at x -1 and 1.
	/// Each star calls destroyAndAddStarPower on arrival; afterward both counts reset and the home
	/// notifiers refresh.
	/// </summary>
	private IEnumerator giveStars ()
	{
		starsSlammed = currentStars;

		yield return new WaitForSeconds (0.6f);

		int gs = starsToGive;
		giveStarIndex = 0;

		int totalCount = gs;

		if (gameData.homeAreaUnlocked ()) {
			bubbleChargeInst = Instantiate (bubbleCharge);
		}

		PlatformInfo pi = giveStarMarker.GetComponent <PlatformInfo> ();

		GameObject[] targets = giveStarMarker.GetComponent <PlatformInfo> ().getStars ();

		int inc = starsSlammed;
		float startPos = -2;

		while (inc < starsToGive + currentStars) {
			GameObject sps = Instantiate (slamStar);
			sps.transform.position = new Vector3 (startPos + inc, 10f, 9f);
			sps.transform.parent = targets [inc].transform;
			StartCoroutine (sps.GetComponent <BasicHoming> ().runHoming (sps.transform.position, Vector3.zero, Vector3.zero, 1f, destroyAndAddStarPower, targets [inc], 2.6f));
			yield return new WaitForSeconds (0.5f);
			totalCount--;
			startPos += 1;
			inc += 1;
		}

		starsToGive = 0;
		currentStars = 0;

		yield return null;

		yield return new WaitForSeconds (0.5f);
		if (bubbleChargeInst != null)
			bubbleChargeInst.GetComponent <ParticleSystem> ().Stop ();

		yield return new WaitForSeconds (0.6f);

		int hbNotifyCount = getHomeNotifierCount ();
		foreach (ToHomeButton thb in toHomeButtons) {
			thb.setNotifier (hbNotifyCount);
		}

		Destroy (bubbleChargeInst);
	}

	/// <summary>
	/// Fills the slot and plays a slam sound for the first three stars, counted from the stars
	/// already held. When the home area is unlocked, an energy sprite flies to the home star and
	/// adds 50 star power as its tween ends.
	/// </summary>
	public void destroyAndAddStarPower (GameObject go, GameObject star)
	{
		PlatformInfo marker = giveStarMarker.GetComponent <PlatformInfo> ();

		star.GetComponent <SpriteRenderer> ().sprite = levStars [0];
		Instantiate (markerSplash, star.transform.position, markerSplash.transform.rotation);
		Utils.AddUIChildToParent (houseStar, starSplash);

		starBounce.ResetToBeginning ();
		starBounce.PlayForward ();

		
		if (starsSlammed == 0) {
			gameController.soundStorage.playSound (SoundType.STAR_SLAM1);
		}
		if (starsSlammed == 1) {
			gameController.soundStorage.playSound (SoundType.STAR_SLAM2);
		}
		if (starsSlammed == 2) {
			gameController.soundStorage.playSound (SoundType.STAR_SLAM3);
		}

		starsSlammed++;

		if (!gameData.homeAreaUnlocked ()) {
			Destroy (go);
			return;
		}


		GameObject se = Instantiate (starEnergy);
		if (se == null)
			Debug.Log ("Star energy inst null...");

		if (UICamera.mainCamera == null)
			Debug.Log ("Current camera null...");

		// The marker's world position goes through screen space to the UI camera, so the energy
		// starts over the marker.
		Vector3 pos = Camera.main.WorldToScreenPoint (giveStarMarker.transform.position);
		se.transform.position = UICamera.mainCamera.ScreenToWorldPoint (new Vector3 (pos.x, pos.y, 10f));

		TweenPosition tp = TweenPosition.Begin (se, 0.5f, houseStar.transform.position);
		EventDelegate ed = new EventDelegate (() => {
			currentStarPower += 50;
			homeButtonStarPower.text = string.Empty + currentStarPower;
		});

		EventDelegate.Add (tp.onFinished, ed);
		Destroy (go);
	}

	/// <summary>
	/// Star power is clamped to 150 through 450 before the home tutorial: 90 becomes 150 and 600
	/// becomes 450.
	/// </summary>
	private void toHomeTutorial ()
	{
		setPauseInput (true);
		overridePause = true;

		int starPower = gameData.getStarPowerCount ();

		if (starPower > 450) {
			starPower = 450;
		}

		if (starPower < 150) {
			starPower = 150;
		}

		gameData.setStarPower (starPower);

		homeButtonStarPower.text = "" + gameData.getStarPowerCount ();
		htInst = Instantiate (homeTutorial).GetComponent <HBTutorial> ();
		htInst.init (this);


	}

	/// <summary>
	/// Both preference keys are written before the tutorial opens.
	/// </summary>
	private void toSecondaryTutorial ()
	{
		Debug.Log ("Calling secondary tut");
		PlayerPrefs.SetString ("SecondaryHouseTutDone", "true");
		PlayerPrefs.SetString ("SecondaryHouseTutRunning", "true");
		setPauseInput (true);
		overridePause = true;

		homeButtonStarPower.text = "" + gameData.getStarPowerCount ();
		htInst = Instantiate (secondaryTutorial).GetComponent <HBTutorial> ();
		htInst.init (this);


	}

	public GameObject homeTutorial;
	public GameObject secondaryTutorial;

	public GameObject boss40Tut;
	public GameObject boss100Tut;
	public GameObject boss40Tut1Shot;
	public GameObject bossFriendlyTut;

	public GameObject maxLevelTutorial;

	public GameObject dragonSectionTut;

	private HBTutorial htInst;
	private bool overridePause;
	public GameObject levelsCompletePanel;

	/// <summary>
	/// Awards pending stars first, freezes home-button updates, grants 200 star power and records
	/// the tutorial key. After waiting until the tutorial is gone or input is unpaused, it shows
	/// the levels-complete panel and unpauses.
	/// </summary>
	private IEnumerator toMaxLevelTut ()
	{
		if (starsToGive > 0) {
			homeButtonStarPower.text = "" + currentStarPower;
			yield return StartCoroutine (giveStars ());
		}

		foreach (ToHomeButton thb in toHomeButtons) {
			thb.ignoreUpdate = true;
		}

		GameData.getGameData ().giveStarPower (200);

		PlayerPrefs.SetString (GameData.MAX_LEVEL + "TutorialDone", "true");

		GameObject toInst = maxLevelTutorial;
		GameData.getGameData ().setToNewLevel (false);

		htInst = Instantiate (toInst).GetComponent <HBTutorial> ();
		htInst.init (this);

		while (htInst != null && pauseInput) {
			yield return null;
		}

		Panel pan = NGUITools.AddChild (nestedRoot, levelsCompletePanel).GetComponentInChildren <Panel> ();
		pan.show (null);

		overridePause = false;
		pauseInput = false;
	}

	/// <summary>
	/// Records setString in preferences, runs the tutorial, and waits until it is gone or input is
	/// unpaused. It may then run the max-level tutorial, and continues with nextEvents only when
	/// showNext is true; moveUp passes false.
	/// </summary>
	private IEnumerator toBossTut (GameObject toInst, string setString, bool showNext = true)
	{
		PlayerPrefs.SetString (setString, "true");
		setPauseInput (true);
		overridePause = true;
		htInst = Instantiate (toInst).GetComponent <HBTutorial> ();
		htInst.init (this);

		EventDelegate ed = new EventDelegate (() => {
			statusPanel.PlayForward ();
		});

		htInst.setCustomNotify (ed);
		
		while (htInst != null && pauseInput) {
			yield return null;
		}

		overridePause = false;
		if (gameData.toMaxTutorial ()) {
			yield return StartCoroutine (toMaxLevelTut ());
		}

		if (showNext) {
			yield return StartCoroutine (nextEvents ());
		}
	}

	public GameObject purchaseCompletePanel;

	private bool homeOverride;

	public void setHomeOverride (bool val)
	{
		homeOverride = val;
	}

	private PowerupPurchasePanel ppp;
	private PowerupType curType;

	public GameObject pathButton;

	#region HandleInput implementation

	/// <summary>
	/// Only pauses or unpauses input; overrideException is not used.
	/// </summary>
	public void setLockInput (bool val, bool overrideException = true)
	{
		setPauseInput (val);
	}

	#endregion

	public float maxVel;
	public float maxCloudVel;
	public float dragSpeed = 2f;

	#region InputLockable implementation

	public void setException (bool val)
	{

	}

	public bool connectionSuccessful;
	public float lastConnectionCheck;

	private static Action wa;

	#endregion

	/// <summary>
	/// The game's pause is set even when a purchase panel already exists and the call returns. The
	/// lightning type picks its own prefab, and every other type uses the fire prefab.
	/// </summary>
	public void openPurchasePanel (PowerupType pType)
	{
		LevelPanel lp = levelPanel;

		GameController.getGameController ().setPauseActive (true);

		if (ppp != null)
			return;

		if (pType == PowerupType.LIGHTNING_BEAM) {
			ppp = Utils.AddUIChildToParent (lp.UIRoot, lp.lightningPurchasePanel.gameObject).GetComponentInChildren <PowerupPurchasePanel> (true);
		} else {
			ppp = Utils.AddUIChildToParent (lp.UIRoot, lp.firepurchasePanel.gameObject).GetComponentInChildren <PowerupPurchasePanel> (true);
		}

		GameController.getGameController ().powerupBar.toggleGemCount ();

		ppp.init (lp, pType, false);
		ppp.show (null);
	}

	/// <summary>
	/// Spends 14 gems, refills lives and shows the confirmation panel.
	/// </summary>
	public void buyLife ()
	{
		gameData.spendGems (14); 

		gameData.RefillLives ();
		showPurchaseCompletePanel ();
	}

	public PurchaseCompletePanel showPurchaseCompletePanel ()
	{
		PurchaseCompletePanel pcp = Utils.AddUIChildToParent (nestedRoot, purchaseCompletePanel).GetComponent <PurchaseCompletePanel> ();
		pcp.transform.localPosition = Vector3.zero;
		return pcp;
	}

	/// <summary>
	/// Section index 0 loads MapSection1, since prefab names count from 1. Each load is registered
	/// and then checkMapSectionDistance runs, with unused assets unloaded only when it destroyed
	/// something.
	/// </summary>
	public GameObject getMapSection (int index, Vector3 pos)
	{
		index++;
		GameObject loadedAsset = Resources.Load ("MapSections/MapSection" + index) as GameObject;
		GameObject loadedMap = Instantiate (loadedAsset);
		loadedMap.transform.position = pos;
		checkOpenDoor (loadedMap);
		instantiatedMapSections.Add (loadedMap.GetComponent <MapSection> ());
		if (checkMapSectionDistance ()) {
			Resources.UnloadUnusedAssets ();
		}
		return loadedMap;
	}

	/// <summary>
	/// Rebuilds the list without null entries and without sections whose checkSectionDistance is
	/// true, which are destroyed; returns whether any were.
	/// </summary>
	private bool checkMapSectionDistance ()
	{
		List<MapSection> temp = new List<MapSection> ();
		int removed = 0;
		for (int i = 0; i < instantiatedMapSections.Count; i++) {
			if (instantiatedMapSections [i] != null) {
				if (instantiatedMapSections [i].checkSectionDistance ()) {
					removed++;
					Destroy (instantiatedMapSections [i].gameObject);
				} else {
					temp.Add (instantiatedMapSections [i]);
				}
			}
		}

		instantiatedMapSections = temp;

		return removed > 0;
	}

	public void setGiveStarMarker (GameObject go)
	{
		giveStarMarker = go;
	}

	public void startMusic ()
	{
		platformMusic = gameController.soundStorage.playMusic (SoundType.PLATFORM_MUSIC, 0.4f);

	}

	private GameObject resourceLoad (PanelType pt)
	{
		GameObject loadedPanel = null;

		if (pt == PanelType.LIVES_PANEL) {
			loadedPanel = Resources.Load ("Lives_panel") as GameObject;
		}

		if (pt == PanelType.STORE_PANEL) {
			loadedPanel = Resources.Load ("Store_panel") as GameObject;
		}

		return loadedPanel;
	}

	/// <summary>
	/// On success it records the time for nextEvents' 900-second rating window; the failure
	/// callback does nothing.
	/// </summary>
	private void runConnectionCheck ()
	{
		StartCoroutine (CheckConnection.checkInternetConnection (2f, () => {
			connectionSuccessful = true;
			lastConnectionCheck = Time.time;
		}, () => {
			}, this));
	}

	/// <summary>
	/// Only second sections have a door; it is hidden once the saved level passes levelEnd, so
	/// levelEnd 40 hides it at level 41 and shows it at 40.
	/// </summary>
	public void checkOpenDoor (GameObject toCheck)
	{
		MapSection ms = toCheck.GetComponent <MapSection> ();
		if (ms.secondSection) {
			if (ms.levelEnd < GameData.getGameData ().getCurrentLevel ()) {
				ms.door.SetActive (false);
			} else {
				ms.door.SetActive (true);
			}
		}
	}

	public void refreshCrowns ()
	{
		if (instantiatedMapSections == null)
			return;

		foreach (MapSection ms in instantiatedMapSections) {
			if (ms != null)
				ms.reapplyCrowns ();
		}
	}

	/// <summary>
	/// Counts purchases now possible beyond the stored count, plus one for a finished building.
	/// With 5 possible and 3 stored, a finished building makes 3; a stored count above 5
	/// contributes 0.
	/// </summary>
	public int getHomeNotifierCount ()
	{
		int notifierCount = 0;

		int canBuyCount = HouseBuilder.getCanBuyCount ();
		int initCount = 0;

		if (PlayerPrefs.HasKey (HouseBuilder.CAN_PURCHASE_COUNT)) {
			initCount = PlayerPrefs.GetInt (HouseBuilder.CAN_PURCHASE_COUNT);
		}

		if (canBuyCount > initCount) {
			notifierCount = canBuyCount - initCount;
		}


		if (HouseBuilder.checkCurrentBuildingFinsihed ())
			notifierCount++;


		return notifierCount;
	}

	public void setNewHighest (GameObject go, int nHighestIndex)
	{
		highestMapSection = go;
		highestMapSectIndex = nHighestIndex;
	}

	public void setNewLowest (GameObject go, int nLowestIndex)
	{
		lowestMapSection = go;
		lowestMapSectIndex = nLowestIndex;
	}
}
