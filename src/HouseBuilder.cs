/*
 * Runs the home-building scene. It rebuilds the player's structures and markers from PlayerPrefs
 * keys and lets the player buy a building option with star power. It times each build and turns a
 * caught reward star into a chest of gems, power-ups and newly unlocked building spots. Progress
 * is kept in string keys of the form GROUP_np_marker (spot unlocked), GROUP_i_cb_marker (build
 * started, in ticks) and GROUP_i_complete, plus a comma-separated list of open spots that feeds a
 * stored count of affordable ones. Until the first tutorial is marked done, setPrefs holds writes
 * in memory instead of saving them. The same scene also shows a friend's house: runMoveToHouse
 * hides the player's objects, destroys the previous friend's, and builds the new friend's from a
 * map of group name to option index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using Facebook.Unity;

/// <summary>
/// Markers, tutorials and panels reach the single instance through the static houseBuilder and
/// hBuilder fields and getHouseBuilder; touches reach it through onPress.
/// </summary>
public class HouseBuilder : MonoBehaviour, HandleInput, InputLockable {

	public static HouseBuilder houseBuilder;
    public GameObject uiRoot;
    public GameObject testGrouping;

    [Header("Markers")]
    public GameObject baseMarker;
    public GameObject extensionMarker;
    public GameObject towerMarker;
    public GameObject hillMarker;
    public GameObject frontMarker;
    public GameObject sculptureMarker;
    public GameObject letterboxMarker;
    public GameObject pathMarker;
    public GameObject fenceMarker;
    public GameObject windmillMarker;
    public GameObject windmillBladeMarker;
    public GameObject castleBaseMarker;
    public GameObject castleMidMarker;
    public GameObject castleUpperMarker;
    public GameObject castleRoofMarker;
    public GameObject castleLeftSideMarker;
    public GameObject castleRightSideMarker;
    public GameObject quirkLeftMarker;
    public GameObject quirkRightMarker;
    public GameObject pathOrnamentMarker;
    public GameObject pathTopMarker;
    public GameObject entranceMarker;
    public GameObject spireLeftMarker;
    public GameObject spireRightMarker;
    public GameObject launchpadMarker;
    public GameObject flowersMarker;
    public GameObject sledMarker;

    [Header("Groups")]
    public BuildingGroupGrouping[] groupings;

    [Header("Misc")]
    public GameObject buildMarker;
    public GameObject currentlyBuildingMarker;
    public GameObject readyMarker;
    public GameObject readyEffect;
    public GameObject starFairy;
    public CamMover cam;
    public BuilderOptionPanel bop;

    /// <summary>
    /// Preview instance of the option picked in the panel. chooseOption replaces it, and
    /// removeSelected or purchaseSelected destroy it.
    /// </summary>
    public GameObject selectedOption;
    /// <summary>
    /// Marker whose option panel is open. While it is non-null, onPress ignores touches unless the
    /// tutorial exception is set.
    /// </summary>
    public GameObject currentMarker;
    public AnimationCurve bounceCurve;

    /// <summary>
    /// Markers that are shown or hidden together by setMarkers and by house switching.
    /// purchaseSelected takes the bought marker out so it keeps its own state.
    /// </summary>
    private List<GameObject> activeList;
    /// <summary>
    /// Build markers whose text colour is refreshed after each finished structure appears.
    /// </summary>
    private List<BuildMarker> bmList;
    public ChestReveal chestReveal;

    public GameObject starPowerContainer;
    public GameObject pathButton;
    public GameObject houseBuilderTut;
    public GameObject secondaryTut;
    private HBTutorial hbTutorial;
	public bool tutException;
    public StarPowerDisplay spd;
    public SoundStorage soundStorage;

    /// <summary>
    /// Everything that belongs to the player's own house view: structures, markers, the player's
    /// stars and previews. runMoveToHouse can then hide or show them in one pass.
    /// </summary>
    private List<GameObject> originalPlayerStructures;
    /// <summary>
    /// Structures built for the friend being visited; all of them are destroyed on every house
    /// switch.
    /// </summary>
    private List<GameObject> friendStructures;
    /// <summary>
    /// Key holding the finish time, in ticks, of the most recently started build. While that time
    /// lies in the future, getCanBuyCount reports zero.
    /// </summary>
    private const string FINISHED_BUILDING_CUR = "FinishedBuildingCurrent";
    /// <summary>
    /// Key holding a comma-separated list of unlocked spots that have not been started, for example
    /// FENCE,PATH.
    /// </summary>
    private const string OPEN_MARKERS = "OpenMarkers";
    public bool firstTutDone = false;
    public BoxCollider2D friendsPanel;
    public bool allowFriendClicks = false;
    public TweenPosition fbPanelTween;

    public bool panelActive = false;
    /// <summary>
    /// Earliest start time among the in-progress builds restored at start; checkTime keeps this
    /// field and initCBMarker in step.
    /// </summary>
    private DateTime initCBStartedTime;
    private GameObject initCBMarker;
    /// <summary>
    /// Raised when a build is restored or bought, lowered when a finished build is collected in
    /// readyPressed.
    /// </summary>
    public int buildingInProgressCount = 0;

    /// <summary>
    /// Read by onPress through getLockInput. setLockInput leaves it unchanged while the tutorial
    /// exception is set.
    /// </summary>
    private bool lockInput = false;
    /// <summary>
    /// Set once a scene load has begun, so repeated taps do not load the main scene twice.
    /// </summary>
    private bool loadedMain = false;
    /// <summary>
    /// The restored BASE structure, or null if no base option is complete. It is the target of the
    /// player's own bonus star.
    /// </summary>
    private GameObject houseBase;
    /// <summary>
    /// Maps a group name to the option index found complete at start. Only the first complete index
    /// per group is recorded.
    /// </summary>
    public static Dictionary<string, int> completedItems;
    public HouseBuilderNotifier needMoreStarPower;
    public bool tutDoneOnce = false;
    public GameObject bonusFriendStar;
    public GameObject rareFriendStar;
    public GameObject diamondFriendStar;
    /// <summary>
    /// PlayerPrefs key storing getCanBuyCount, refreshed whenever open spots or star power change.
    /// </summary>
    public static string CAN_PURCHASE_COUNT = "CanPurchaseCount";
    /// <summary>
    /// Spots unlocked by the current chest. Their markers are only created in notifyChestClosed.
    /// </summary>
    private List<BuildingGroup> locsToCreate;
    /// <summary>
    /// Bonus stars placed on a friend's house; runMoveToHouse destroys them on each switch.
    /// </summary>
    private List<GameObject> bonusStarList = new List<GameObject>();

    /// <summary>
    /// Assigned in Awake, before houseBuilder, which Start assigns; getHouseBuilder returns this
    /// one.
    /// </summary>
    public static HouseBuilder hBuilder;
    /// <summary>
    /// Friend item whose house is shown, or the player's own item after goBackToYourHouse.
    /// </summary>
    public static FriendItem currentFriend;
    public GameObject mainCamera;
    public GameObject bigCloudCover;
    public GameObject bigCloudCoverLeft;
    public GameObject peepFriend;
    public bool peepMoveDone;
    /// <summary>
    /// Tutorial registered through setTutorialNotifier. It receives friend-press and back-home
    /// notifications, separately from hbTutorial, which Start creates.
    /// </summary>
    private HBTutorial hbTut;

    /// <summary>
    /// Awake runs before any Start, so hBuilder is ready for other objects' Start methods. Giving
    /// the game data a new empty currency-update list drops any callbacks it held.
    /// </summary>
    void Awake() {
        hBuilder = this;
        if(GameData.getGameData() != null) {
            GameData.getGameData().onCurrencyUpdate = new List<GameData.CurrencyUpdate>();
        }
    }

    void Start () {
        Resources.UnloadUnusedAssets();
        spd.setStarPower();
        loadedMain = false;
        originalPlayerStructures = new List<GameObject>();
        friendStructures = new List<GameObject>();
        houseBuilder = this;
        activeList = new List<GameObject>();
        bmList = new List<BuildMarker>();
        // The base spot is written straight to PlayerPrefs rather than through setPrefs, so it is
        // saved even while the tutorial holds other writes. It must come before
        // setupBuildingAndMarkers, which only builds markers for groups that have this key.
        unlockFirstMarker(BuildingGroup.BASE);
        // Must run before the tutorial branch below, because the secondary tutorial needs
        // houseBase, which this call sets when a base option is complete.
        setupBuildingAndMarkers();
        clearHouseNumberNotifiers();
        setCanBuyCountPrefs();

        // On a first visit the main tutorial runs. Otherwise, if the secondary tutorial is flagged
        // and a base exists, it runs once and gives the player a bonus star on their own house.
        // Its flag is then swapped for a done key so it does not run again.
        if(!PlayerPrefs.HasKey("HouseBuilderTutDone")) {
            hbTutorial = Instantiate(houseBuilderTut).GetComponent<HBTutorial>();
            hbTutorial.init(this);
            allowFriendClicks = true;
        } else if(PlayerPrefs.HasKey("SecondaryHouseTutRunning") && houseBase != null) {
            hbTutorial = Instantiate(secondaryTut).GetComponent<HBTutorial>();
            addStarToYourHouse();
            hbTutorial.init(this);
            firstTutDone = true;
            PlayerPrefs.DeleteKey("SecondaryHouseTutRunning");
            PlayerPrefs.SetString("SecondaryHouseTutDone", "true");
            allowFriendClicks = false;
        } else {
            allowFriendClicks = true;
            firstTutDone = true;
        }

        // Push setup is skipped when the device reports no network at all.
        if(Application.internetReachability != NetworkReachability.NotReachable) {
            UniPushScript.init();
        }
	}

    /// <summary>
    /// For every enum value whose spot is unlocked, checkBuildingAndReady restores a finished
    /// structure or an in-progress marker. Only when it finds neither is a buyable marker made, at
    /// index 0, with the placeholder time notpurchased.
    /// </summary>
    private void setupBuildingAndMarkers() {
        completedItems = new Dictionary<string, int>();

        //Makes markers
        foreach (BuildingGroup bg in Enum.GetValues(typeof(BuildingGroup))) {
            if(PlayerPrefs.HasKey(bg.ToString() + "_np_marker")) {
                if(!checkBuildingAndReady(bg)) {
                    makeMarker(bg, 0, "notpurchased", false);
                }
            }
        }

        //Make Star
        if (PlayerPrefs.GetString("BonusStarUserIds").Contains("You")) {
            createBonusFriendStar(BuildingGroup.BASE, houseBase, null, 1, true);
        }

        // The sound storage object is looked up by tag, so the scene needs one object tagged
        // SoundStorage.
        soundStorage = GameObject.FindGameObjectWithTag("SoundStorage").GetComponent<SoundStorage>();
        soundStorage.playMusic(SoundType.HOME_MUSIC, 0.6f);
    }

    /// <summary>
    /// Locks input for the same 0.5 s the camera takes to reach the target. setLockInput leaves
    /// input unchanged while the tutorial exception is set.
    /// </summary>
    private IEnumerator focusOnTarget(GameObject go) {
        setLockInput(true);
        cam.moveToPosCustom(go, 3.5f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        setLockInput(false);
    }

    /// <summary>
    /// Tries indices 0, 1 and 2 in order and stops at the first that has either a complete key or a
    /// build-started key, so at most one structure or marker is restored per group. Example: if
    /// only FENCE_1_complete exists, option 1 is built, completedItems[FENCE] becomes 1, and the
    /// method returns true. It returns false when no index has either key.
    /// </summary>
    public bool checkBuildingAndReady(BuildingGroup bg) {
        for(int i=0; i<3; i++) {
            if(PlayerPrefs.HasKey(bg.ToString() + "_" + i + "_complete")) {
                GameObject go = makeStructure(bg, i, true);
                if(!completedItems.ContainsKey(bg.ToString())) {
                    completedItems.Add(bg.ToString(), i);
                }

                if(bg.Equals(BuildingGroup.BASE)) {
                    houseBase = go;
                }
                return true;
            } else if(PlayerPrefs.HasKey(bg.ToString() + "_" + i + "_cb_marker")) {
                // The stored value is the build start time in ticks. It goes to the marker and to
                // checkTime.
                string time = PlayerPrefs.GetString(bg.ToString() + "_" + i + "_cb_marker");
                GameObject go = makeMarker(bg, i, time, true);
                checkTime(time, go);
                buildingInProgressCount++;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps the earliest-started of the restored builds. The first call takes any time; later
    /// calls replace it only with an earlier DateTime. Convert.ToInt64 throws on a value that is
    /// not a number.
    /// </summary>
    private void checkTime(string toCheck, GameObject marker) {
        long tickVal = Convert.ToInt64(toCheck);
        DateTime dt = new DateTime(tickVal);
        if(initCBMarker == null) {
            initCBStartedTime = dt;
            initCBMarker = marker;
        } else if(dt < initCBStartedTime) {
            initCBStartedTime = dt;
            initCBMarker = marker;
        }
    }

    /// <summary>
    /// Ignored while switching houses, while a panel is up, and after the tutorial's exception
    /// purchase has set tutDoneOnce. The option panel opens only if current star power covers the
    /// cost. Example: with 350 power, FENCE (400) does nothing while EXTENSION (200) opens.
    /// </summary>
    public void attemptPurchase(BuildingGroup bg, GameObject marker, MarkerControl mc) {
        if(shifting || panelActive) return;
        if (tutDoneOnce) return;
        int starPower = GameData.getGameData().getStarPowerCount();
        int starPowerPurchase = GameData.getGameData().getStarPowerCount();
        if (getBuildingCost(bg) <= starPowerPurchase) {
            setupOptionPanel(bg, marker);
            currentMarker = mc.gameObject;
        } 
    }

    /// <summary>
    /// Replaces the preview with a new instance of option index. A prefab that has a TweenScale
    /// plays it. Otherwise a tween is added that grows the object from zero to its prefab scale
    /// over 0.4 s along bounceCurve.
    /// </summary>
    public void chooseOption(BuildingGroup bg, int index) {
        Destroy(selectedOption);
        selectedOption = makeStructure(bg, index, false);
        if(selectedOption.GetComponentInChildren<TweenScale>() != null) {
            selectedOption.GetComponentInChildren<TweenScale>().PlayForward();
        } else {
            TweenScale ts = TweenScale.Begin(selectedOption, 0.4f, selectedOption.transform.localScale);
            ts.from = Vector3.zero;
            selectedOption.transform.localScale = Vector3.zero;
            ts.animationCurve = bounceCurve;
        }
    }

    #region Make Structures and Markers

    /// <summary>
    /// Instantiates option index of the group's container prefab. On the player's own house, a
    /// saved _StarActive key respawns the uncaught reward star over it. Bonus friend stars are only
    /// placed on BASE. onStart turns off the child TweenScale so the structure appears at full size
    /// at once, which needs a TweenScale child on the prefab. The list the instance joins decides
    /// whether a house switch hides it or destroys it.
    /// </summary>
    private GameObject makeStructure(BuildingGroup bg, int index, bool onStart = false, bool friendPlace = false, bool addBonusStar = false, int starVal = 1, string friendId = null, FriendItem fi = null) {
        GameObject groupObj = getGroup(bg).group[index];
        GameObject go = Instantiate(groupObj);
        if (!friendPlace && PlayerPrefs.HasKey(bg.ToString() + "_StarActive")) {
            createRewardStar(bg, index, go);
        }
        //Check for friend star
        if (addBonusStar && bg == BuildingGroup.BASE) {
            createBonusFriendStar(bg, go, fi, starVal); 
        }

        if (onStart) {
            go.GetComponentInChildren<TweenScale>().enabled = false;
        }

        if (friendPlace) {
            friendStructures.Add(go);
        } else {
            originalPlayerStructures.Add(go);
        }
        
        return go;
    }

    /// <summary>
    /// Instantiates the group's marker prefab and passes it the time string, group, index, this
    /// builder and the purchased flag. time holds build-start ticks for in-progress markers, and
    /// notpurchased or the current ticks for buyable ones.
    /// </summary>
    private GameObject makeMarker(BuildingGroup bg, int index, string time, bool purchased) {
        GameObject go = Instantiate(getMarker(bg));
        go.GetComponent<MarkerControl>().init(time, bg, index, this, purchased);
        originalPlayerStructures.Add(go);
        return go;
    }

    #endregion

    /// <summary>
    /// Outside the tutorial exception, this shows the close button with a 0.5 s delayed scale-in,
    /// toggles the friends panel if it has loaded, and hides the path button. Inside the exception
    /// it sets tutDoneOnce instead, so attemptPurchase refuses later taps. In both cases bopOpen
    /// blocks showFacebookPanel, the markers hide, and the camera moves to the marker.
    /// </summary>
    public void setupOptionPanel(BuildingGroup bg, GameObject marker) {
        if (panelActive) return;
        if(!tutException) {
            bop.closeButton.SetActive(true);
            bop.closeButton.GetComponent<TweenScale>().ResetToBeginning();
            bop.closeButton.GetComponent<TweenScale>().delay = .5f;
            bop.closeButton.GetComponent<TweenScale>().PlayForward();
            if(houseBuilder.fbLoaded) {
                fbPanelTween.Toggle();
            }
            
            pathButton.SetActive(false);
        } else {
            tutDoneOnce = true;
        }
        bop.setup(this, bg);
        bopOpen = true;
        setMarkers(false);
        cam.moveToPosOnSelect(marker, bg);
    }

    public void setMarkers(bool val) {
        for(int i=0; i<activeList.Count; i++) {
            activeList[i].SetActive(val);
        }
    }

    /// <summary>
    /// Runs when the panel closes without a purchase. Clearing currentMarker lets onPress accept
    /// touches again.
    /// </summary>
    public void removeSelected() {
        currentMarker = null;
        Destroy(selectedOption);
    }

    /// <summary>
    /// The order matters. The preview goes first, then the build is counted and star power is spent
    /// at getBuildingCost. The marker leaves activeList before setMarkers(true), so it is not shown
    /// as a buyable marker again. It is then told to start building, and only after that is
    /// currentMarker cleared. A BASE purchase also saves the chosen index under ChosenMainHouse.
    /// </summary>
    public void purchaseSelected(BuildingGroup selectedGroup, int selectedIndex) {
        Destroy(selectedOption);
        buildingInProgressCount++;
        GameData.getGameData().useStarPower(getBuildingCost(selectedGroup));
        selectedOption = null;
        activeList.Remove(currentMarker);
        currentMarker.GetComponent<MarkerControl>().createCurrentlyBuilding(selectedGroup, selectedIndex);
        currentMarker = null;
        setMarkers(true);
        GameData.getGameData().logPurchase("House Purchase", selectedGroup.ToString(), "" + selectedIndex, 1);
        if (selectedGroup.Equals(BuildingGroup.BASE)) {
            PlayerPrefs.SetInt("ChosenMainHouse", selectedIndex);
        }
    }

    /// <summary>
    /// Ignores touches while a panel is up, and outside the tutorial exception also while a marker
    /// is selected or input is locked. The touch is converted to world space and a 100-unit ray is
    /// cast along +z, collecting every hit. Each hit tagged BuildMarker is pressed on touch-down;
    /// during the exception the tutorial is told on both down and up.
    /// </summary>
    public void onPress(bool isDown) {
        if (panelActive) return;
        if(!tutException) {
            if (currentMarker != null || getLockInput()) return;
        }
        Vector2 screenPos = UICamera.currentTouch.pos;
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(screenPos);

        RaycastHit[] hitArray = Physics.RaycastAll(worldPos, Vector3.forward, 100.0f);
        for (int i = 0; i < hitArray.Length; i++) {
            RaycastHit test = hitArray[i];
            //If we hit a gameobject with this tag
            if (test.collider.gameObject.tag == "BuildMarker") {
                Pressable pressable = test.collider.gameObject.GetComponent<Pressable>();
                if (tutException) {
                    hbTutorial.onPressed();
                }
                if (isDown) {
                    pressable.onPressed();
                }

            }
        }
    }

    /// <summary>
    /// Runs when a finished build is collected. It lowers the in-progress count, writes the
    /// complete key with the current ticks, then spawns the structure through readyInternal.
    /// </summary>
    public void readyPressed(Vector3 pos, BuildingGroup bg, int index) {
        buildingInProgressCount--;
        cam.moveToPosOnSelect(pos);
        addPurchaseToPrefs(bg, index);
        soundStorage.playSound(SoundType.STRUCTURE_BUILT);
        StartCoroutine(readyInternal(bg, index));
    }

    /// <summary>
    /// Locks input and places the ready effect half a unit below the option's prefab position. The
    /// structure then grows from zero to its prefab scale over 0.4 s after a 0.1 s delay. The 0.8 s
    /// wait outlasts that 0.5 s grow before the build markers refresh their colours and input
    /// unlocks.
    /// </summary>
    IEnumerator readyInternal(BuildingGroup bg, int index) {
        setLockInput(true);
        Instantiate(readyEffect, getGroup(bg).group[index].transform.position - new Vector3(0, .5f, 0), readyEffect.transform.rotation);
        GameObject go = makeStructure(bg, index);
        TweenScale ts = TweenScale.Begin(go, 0.4f, go.transform.localScale);
        if(hbTutorial != null) {
            hbTutorial.purchaseBuilding();
        }
        go.transform.localScale = Vector3.zero;
        ts.from = Vector3.zero;
        ts.delay = 0.1f;
        ts.animationCurve = bounceCurve;
        // The reward star saves _StarActive, so it comes back on the next start until it is
        // caught.
        createRewardStar(bg, index, go);
        yield return new WaitForSeconds(0.8f);
        notifyBuildMarkers();
        setLockInput(false);
    }

    public void addToBMList(BuildMarker bm) {
        bmList.Add(bm);
    }

    /// <summary>
    /// Build markers add themselves through addToBMList; each refreshes its text colour, for
    /// instance after star power or completions change.
    /// </summary>
    private void notifyBuildMarkers() {
        if(bmList != null) {
            foreach (BuildMarker build in bmList) {
                build.setTextColor();
            }
        }  
    }

    /// <summary>
    /// The star spawns at the prefab position of the chosen option and flies to targ with value 1
    /// and no friend. Saving _StarActive through setPrefs lets makeStructure respawn it next
    /// session until showChest deletes the key.
    /// </summary>
    private void createRewardStar(BuildingGroup bg, int index, GameObject targ) {
        GameObject star = Instantiate(starFairy, getGroup(bg).group[index].transform.position, starFairy.transform.rotation);
        star.GetComponent<RewardFairy>().init(bg, targ, 1, null);
        originalPlayerStructures.Add(star);
        setPrefs(bg.ToString() + "_StarActive", "true");
        clearHouseNumberNotifiers();
    }

    /// <summary>
    /// starVal picks the prefab: 3 gives the diamond star, 2 the rare star, and any other value the
    /// normal one. All three use the normal star's rotation and the position of the group's option
    /// 0. The player's own star joins originalPlayerStructures and is hidden on friend visits.
    /// Friend stars go to bonusStarList and are destroyed on the next switch.
    /// </summary>
    private void createBonusFriendStar(BuildingGroup bg, GameObject targ, FriendItem fi, int starVal, bool you = false) {
        GameObject star = null;
        if (starVal == 3) {
            star = Instantiate(diamondFriendStar, getGroup(bg).group[0].transform.position, bonusFriendStar.transform.rotation);
        } else if(starVal == 2) {
            star = Instantiate(rareFriendStar, getGroup(bg).group[0].transform.position, bonusFriendStar.transform.rotation);
        } else {
            star = Instantiate(bonusFriendStar, getGroup(bg).group[0].transform.position, bonusFriendStar.transform.rotation);
        }
        star.GetComponent<RewardFairy>().init(bg, targ, starVal, fi);
        if(!you) {
            bonusStarList.Add(star);
        } else {
            originalPlayerStructures.Add(star);
        }
    }

    /// <summary>
    /// Walks groupings in order and returns every group of the first grouping that still has a
    /// group without an _np_marker key. Example: with tiers {BASE} and {EXTENSION, FENCE} and only
    /// BASE unlocked, it returns EXTENSION and FENCE. Once everything is unlocked it returns an
    /// empty list.
    /// </summary>
    private List<BuildingGroup> getBuildingLocations() {
        List<BuildingGroup> toReturn = new List<BuildingGroup>();
        for(int i=0; i<groupings.Length; i++) {
            BuildingGroup[] group = groupings[i].grouping;
            bool done = false;
            for(int j=0; j<group.Length; j++) {
                if(!PlayerPrefs.HasKey(group[j].ToString() + "_np_marker")) {
                    toReturn.Add(group[j]);
                    done = true;
                }
            }
            if(done) {
                break;
            }
        }
        return toReturn;
    }
    /// <summary>
    /// Random.Range with ints excludes the maximum, so Range(2, 3) always gives 2 and Range(2, 4)
    /// gives 2 or 3. Above level 2000 the starting value of 3 is kept. Each reward is added to game
    /// data here, before the chest shows it.
    /// </summary>
    private List<ChestReward> getRewards() {
        List<ChestReward> toReturn = new List<ChestReward>();
        int gemsToAdd = 3;
		if(GameData.getGameData().currentLevel <= 30) {
			gemsToAdd = UnityEngine.Random.Range(2, 3);
		} else if(GameData.getGameData().currentLevel <= 50) {
            gemsToAdd = UnityEngine.Random.Range(2, 3);
        } else if(GameData.getGameData().currentLevel <= 80) {
            gemsToAdd = UnityEngine.Random.Range(2, 4);
        } else if(GameData.getGameData().currentLevel <= 2000) {
            gemsToAdd = UnityEngine.Random.Range(2, 4);
        }
        toReturn.Add(new ChestReward(RewardType.GEMS, gemsToAdd));
        GameData.getGameData().addGems(gemsToAdd);

        // From one level past the fire unlock, Range(0, 5) gives a 1 in 5 chance of one fire
        // power-up.
        if(GameData.getGameData().currentLevel >= GameData.fireUnlock+1) {
            int chanceOfFire = UnityEngine.Random.Range(0, 5);
            if (chanceOfFire == 0) {
                toReturn.Add(new ChestReward(RewardType.FIRE_POWERUP, 1));
                GameData.getGameData().addFire(1);
            }    
        }
        // From two levels past the lightning unlock, Range(0, 18) gives a 1 in 18 chance of one
        // lightning power-up.
        if (GameData.getGameData().currentLevel >= GameData.lightningUnlock+2) {
            int chanceOfLightning = UnityEngine.Random.Range(0, 18);
            if (chanceOfLightning == 0) {
                toReturn.Add(new ChestReward(RewardType.LIGHTNING_POWERUP, 1));
                GameData.getGameData().addLightning(1);
            }
        }

        // Each newly unlocked spot is saved, added to the open list and queued in locsToCreate,
        // which showChest must have created first. Its marker appears only when the chest closes.
        List<BuildingGroup> locs = getBuildingLocations();
        for(int i=0; i<locs.Count; i++) {
            unlockMarker(locs[i]);
            locsToCreate.Add(locs[i]);
            toReturn.Add(new ChestReward(RewardType.BUILD_UNLOCK, getNameFromBuilldingGroup(locs[i])));
        }
       
        return toReturn;
    }

    /// <summary>
    /// Runs when a reward star is caught. locsToCreate is reset before getRewards fills it.
    /// _StarActive is removed afterwards, so the star does not respawn on the next start.
    /// </summary>
    public void showChest(BuildingGroup bg) {
        if(hbTutorial != null) {
            hbTutorial.catchStar();
        }
        locsToCreate = new List<BuildingGroup>();
        List<ChestReward> rewards = getRewards();
        PlayerPrefs.DeleteKey(bg.ToString() + "_StarActive");
        if (hbTutorial == null) {
            fbPanelTween.Toggle();
            pathButton.SetActive(false);
        }
        chestReveal.revealChest(rewards, this);
        soundStorage.playSound(SoundType.DRUM_ROLL);
    }

    public void removeFromActiveList(GameObject go) {
        if (activeList.Contains(go)) {
            activeList.Remove(go);
        }
    }

    public void addToActiveList(GameObject go) {
        activeList.Add(go);
    }

    /// <summary>
    /// Writes directly to PlayerPrefs, skipping both the tutorial buffer and the open-spot list.
    /// </summary>
    public void unlockFirstMarker(BuildingGroup bg) {
        PlayerPrefs.SetString(bg.ToString() + "_np_marker", "notpurchased");
    }

    /// <summary>
    /// Unlike unlockFirstMarker, this goes through setPrefs and adds the group to the open-spot
    /// list, which also recomputes the affordable count.
    /// </summary>
    public void unlockMarker(BuildingGroup bg) {
        setPrefs(bg.ToString() + "_np_marker", "notpurchased");
        setCurrentlyOpenMarker(bg);
    }

    /// <summary>
    /// Saves the start ticks under GROUP_index_cb_marker, which checkBuildingAndReady reads on the
    /// next start. bg + "_" gives the same enum name as bg.ToString(). The finish ticks go under
    /// FINISHED_BUILDING_CUR and replace any earlier value. A timed push is set for every group but
    /// BASE, EXTENSION and FENCE, and any exception from it is only logged. The group then leaves
    /// the open-spot list.
    /// </summary>
    public void addBuildingMarkerToPrefs(BuildingGroup bg, int index, DateTime dateFinished) {
        String buildStarted = "" + DateTime.Now.Ticks;
        
        setPrefs(bg + "_" + index + "_cb_marker", buildStarted);
        PlayerPrefs.SetString(FINISHED_BUILDING_CUR, "" + dateFinished.Ticks);
        try {
            if (bg != BuildingGroup.BASE && bg != BuildingGroup.EXTENSION && bg != BuildingGroup.FENCE) {
                UniPushScript.SetupTimedPushNotification("Upgrade Ready!", "Your home upgrade is ready to complete!", dateFinished, bg);
            }
        } catch {
            Debug.Log("Caught push exception");
        }
        removeCurrentlyOpenMarker(bg);   
    }

    /// <summary>
    /// The value is the time of collection in ticks. On the next start, this key makes
    /// checkBuildingAndReady build the structure instead of a marker.
    /// </summary>
    public void addPurchaseToPrefs(BuildingGroup bg, int index) {
        setPrefs(bg.ToString() + "_" + index + "_complete", DateTime.Now.Ticks.ToString());
    }

    /// <summary>
    /// Until HouseBuilderTutDone exists, writes are held in tutLogSet and reach PlayerPrefs only
    /// when addAllTutVals runs. Dictionary.Add throws if the same key is held twice. After the
    /// tutorial, each write is saved straight away.
    /// </summary>
    public void setPrefs(string key, string val) {
        if(!PlayerPrefs.HasKey("HouseBuilderTutDone")) {
            if(tutLogSet == null) {
                tutLogSet = new Dictionary<string, string>();
            }
            tutLogSet.Add(key, val);
        } else {
            PlayerPrefs.SetString(key, val);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Copies the held writes to PlayerPrefs, except keys containing _StarActive, so stars from the
    /// tutorial do not respawn. The held dictionary itself is kept.
    /// </summary>
    public void addAllTutVals() {
        if(tutLogSet != null) {
            foreach (KeyValuePair<string, string> pair in tutLogSet) {
                if (!pair.Key.Contains("_StarActive")) {
                    PlayerPrefs.SetString(pair.Key, pair.Value);
                }
            }
            PlayerPrefs.Save();
        }
    }

    public void setIgnoreStarPress(bool val) {
        ignoreStarPress = val;
    }

    /// <summary>
    /// Drops the stored finish time once it has passed, so getCanBuyCount stops forcing zero.
    /// </summary>
    private void clearHouseNumberNotifiers() {
        if (checkCurrentBuildingFinsihed()) {
            PlayerPrefs.DeleteKey(FINISHED_BUILDING_CUR);
        }
    }

    /// <summary>
    /// Appends the group to the comma list; for example FENCE becomes FENCE,PATH. A group that is
    /// already listed is appended again.
    /// </summary>
    private void setCurrentlyOpenMarker(BuildingGroup bg) {
        if (PlayerPrefs.HasKey(OPEN_MARKERS)) {
            String toSet = PlayerPrefs.GetString(OPEN_MARKERS);
            if (toSet.Length > 0) {
                toSet = toSet + "," + bg.ToString();
            } else {
                toSet = bg.ToString();
            }
            PlayerPrefs.SetString(OPEN_MARKERS, toSet);
        } else {
            PlayerPrefs.SetString(OPEN_MARKERS, bg.ToString());
        }

        string test = PlayerPrefs.GetString(OPEN_MARKERS);
        setCanBuyCountPrefs();
    }

    /// <summary>
    /// Rebuilds the list without the group and without empty entries, then trims the trailing
    /// comma. Example: FENCE,PATH,TOWER minus PATH builds FENCE,TOWER, and ends as FENCE,TOWER.
    /// Nothing is written when the key is missing, but the count is refreshed either way.
    /// </summary>
    private void removeCurrentlyOpenMarker(BuildingGroup bg) {
        string toSet = string.Empty;

        if (PlayerPrefs.HasKey(OPEN_MARKERS)) {
            string getStr = PlayerPrefs.GetString(OPEN_MARKERS);
            if(getStr.Length > 0) {
                string[] arr = getStr.Split(new char[]{ ','});
                foreach (string str in arr) {
                    if (!str.Equals(bg.ToString()) && str.Length > 0) {
                        toSet = toSet + str + ",";
                    }
                }
            } 
            if(toSet.Length > 0) {
                toSet = toSet.Substring(0, toSet.Length-1);
            }
          
            PlayerPrefs.SetString(OPEN_MARKERS, toSet);
        }
        setCanBuyCountPrefs();
    }

    public void setCanBuyCountPrefs() {
        PlayerPrefs.SetInt(CAN_PURCHASE_COUNT, getCanBuyCount());
    }

    /// <summary>
    /// Returns 0 while a stored finish time is still in the future. Otherwise it counts open spots
    /// that current star power covers and that checkHouseRestrictions allows. Example: 600 power
    /// with FENCE,FRONT open gives 2 (costs 400 and 600), while 500 power gives 1.
    /// </summary>
    public static int getCanBuyCount() {
        if (PlayerPrefs.HasKey(FINISHED_BUILDING_CUR) && !checkCurrentBuildingFinsihed()) {
            return 0;
        }
        string getStr = PlayerPrefs.GetString(OPEN_MARKERS);
        int toReturn = 0;
        string[] arr = getStr.Split(new char[] { ',' });
        foreach(string str in arr) {
            if(str.Length > 0) {
                // Enum.Parse throws if the list holds a name that is not a BuildingGroup value.
                BuildingGroup bg = (BuildingGroup)System.Enum.Parse(typeof(BuildingGroup), str);
                if (GameData.getGameData().getStarPowerCount() >= getBuildingCost(bg) && !checkHouseRestrictions(bg)) {
                    toReturn++;
                }
            }
        }
        return toReturn;
    }

    /// <summary>
    /// True only when a finish time is stored and lies before DateTime.Now; false when there is no
    /// key.
    /// </summary>
    public static bool checkCurrentBuildingFinsihed() {
        if (PlayerPrefs.HasKey(FINISHED_BUILDING_CUR)) {
            string timerToFinish = PlayerPrefs.GetString(FINISHED_BUILDING_CUR);
            long ticks = Convert.ToInt64(timerToFinish);
            DateTime finishClock = new DateTime(ticks);
            double timeTo = (finishClock - DateTime.Now).TotalSeconds;
            if (timeTo < 0) {
                return true;
            }
        }
        return false;
    }

	/// <summary>
	/// While tutException is set, calls do nothing unless overrideException is true, so the
	/// tutorial keeps control of input.
	/// </summary>
	public void setLockInput(bool val, bool overrideException = false) {
		//Bypass tutException for showChest for rewards
		if(tutException && !overrideException) return;
		lockInput = val;
	}
	
	public void setException(bool val) {
		tutException = val;
	}
	
	public bool getLockInput() {
		return lockInput;
	}

    /// <summary>
    /// Display names for unlock rewards in the chest. The two castle sides, the two spires and the
    /// two flairs each share one name. Unlisted values log an error and return null.
    /// </summary>
    public static String getNameFromBuilldingGroup(BuildingGroup bg) {
        switch (bg) {
            case BuildingGroup.BASE:
                return "House";
            case BuildingGroup.EXTENSION:
                return "Extension";
            case BuildingGroup.FENCE:
                return "Fence";
            case BuildingGroup.FRONT:
                return "Front";
            case BuildingGroup.HILLSIDE:
                return "Hillside";
            case BuildingGroup.LETTERBOX:
                return "Letterbox";
            case BuildingGroup.PATH:
                return "Path";
            case BuildingGroup.SCULPTURE:
                return "Sculpture";
            case BuildingGroup.TOWER:
                return "Tower";
            case BuildingGroup.WINDMILL:
                return "Windmill";
            case BuildingGroup.WINDMILLBLADE:
                return "Blade";
            case BuildingGroup.SLED:
                return "Sled";
            case BuildingGroup.CASTLE_BASE:
                return "Castle";
            case BuildingGroup.CASTLE_MID:
                return "Mid";
            case BuildingGroup.CASTLE_SIDE_LEFT:
                return "Battlement";
            case BuildingGroup.CASTLE_SIDE_RIGHT:
                return "Battlement";
            case BuildingGroup.CASTLE_UPPER:
                return "Upper";
            case BuildingGroup.CASTLE_SPIRE_LEFT:
                return "Spire";
            case BuildingGroup.CASTLE_SPIRE_RIGHT:
                return "Spire";
            case BuildingGroup.CASTLE_ROOF:
                return "Roof";
            case BuildingGroup.QUIRK_LEFT:
                return "Flair";
            case BuildingGroup.QUIRK_RIGHT:
                return "Flair";
            case BuildingGroup.PATH_TOP_ORNAMENTS:
                return "Garden";
            case BuildingGroup.PATH_TOP:
                return "Path Top";
            case BuildingGroup.ENTRANCE:
                return "Entrance";
            case BuildingGroup.LAUNCH_PAD:
                return "Launch Pad";
            case BuildingGroup.FLOWERS:
                return "Flowers";
        }
        Debug.LogError("No name assigned to building group");
        return null;
    }

    /// <summary>
    /// Loads the group's container prefab from Resources/HB on every call. Groups with no branch
    /// here, such as LAUNCH_PAD, SLED's neighbours aside, FLOWERS, get null after an error is
    /// logged.
    /// </summary>
    public BuildGroupContainer getGroup(BuildingGroup bg) {
        GameObject go = null;
        if (bg.Equals(BuildingGroup.BASE)) {
            go = Resources.Load("HB/Base") as GameObject;
        } else if (bg.Equals(BuildingGroup.TOWER)) {
            go = Resources.Load("HB/Tower") as GameObject;
        } else if (bg.Equals(BuildingGroup.EXTENSION)) {
            go = Resources.Load("HB/Extension") as GameObject;
        } else if (bg.Equals(BuildingGroup.HILLSIDE)) {
            go = Resources.Load("HB/Hill") as GameObject; 
        } else if (bg.Equals(BuildingGroup.SCULPTURE)) {
            go = Resources.Load("HB/Sculpture") as GameObject;
        } else if (bg.Equals(BuildingGroup.PATH)) {
            go = Resources.Load("HB/Path") as GameObject;
        } else if (bg.Equals(BuildingGroup.LETTERBOX)) {
            go = Resources.Load("HB/Letterbox") as GameObject;
        } else if (bg.Equals(BuildingGroup.FENCE)) {
            go = Resources.Load("HB/Fence") as GameObject;
        } else if (bg.Equals(BuildingGroup.FRONT)) {
            go = Resources.Load("HB/Front") as GameObject;
        } else if (bg.Equals(BuildingGroup.WINDMILL)) {
            go = Resources.Load("HB/Windmill") as GameObject;
        } else if (bg.Equals(BuildingGroup.WINDMILLBLADE)) {
            go = Resources.Load("HB/WindmillBlade") as GameObject;
        } else if (bg.Equals(BuildingGroup.SLED)) {
            go = Resources.Load("HB/Sled") as GameObject;
        } else if (bg.Equals(BuildingGroup.CASTLE_BASE)) {
            go = Resources.Load("HB/CastleBase") as GameObject;
        } else if (bg.Equals(BuildingGroup.CASTLE_MID)) {
            go = Resources.Load("HB/CastleMid") as GameObject;
        } else if (bg.Equals(BuildingGroup.CASTLE_UPPER)) {
            go = Resources.Load("HB/CastleUpper") as GameObject;
        } else if (bg.Equals(BuildingGroup.CASTLE_ROOF)) {
            go = Resources.Load("HB/CastleRoof") as GameObject;
        } else if (bg.Equals(BuildingGroup.CASTLE_SIDE_LEFT)) {
            go = Resources.Load("HB/CastleSideLeft") as GameObject;
        } else if (bg.Equals(BuildingGroup.CASTLE_SIDE_RIGHT)) {
            go = Resources.Load("HB/CastleSideRight") as GameObject;
        } else if (bg.Equals(BuildingGroup.CASTLE_SPIRE_LEFT)) {
            go = Resources.Load("HB/CastleSpireLeft") as GameObject;
        } else if (bg.Equals(BuildingGroup.CASTLE_SPIRE_RIGHT)) {
            go = Resources.Load("HB/CastleSpireRight") as GameObject;
        } else if (bg.Equals(BuildingGroup.QUIRK_LEFT)) {
            go = Resources.Load("HB/CastleQuirkLeft") as GameObject;
        } else if (bg.Equals(BuildingGroup.QUIRK_RIGHT)) {
            go = Resources.Load("HB/CastleQuirkRight") as GameObject;
        } else if (bg.Equals(BuildingGroup.PATH_TOP_ORNAMENTS)) {
            go = Resources.Load("HB/PathOrnaments") as GameObject;
        } else if (bg.Equals(BuildingGroup.PATH_TOP)) {
            go = Resources.Load("HB/PathTop") as GameObject;
        } else if (bg.Equals(BuildingGroup.ENTRANCE)) {
            go = Resources.Load("HB/Entrance") as GameObject;
        } 
        if(go != null) {
            return go.GetComponent<BuildGroupContainer>();
        }
        Debug.LogError("No asset assigned to building group");
        return null;
    }

    public GameObject getMarker(BuildingGroup bg) {
        switch (bg) {
            case BuildingGroup.BASE:
                return baseMarker;
            case BuildingGroup.EXTENSION:
                return extensionMarker;
            case BuildingGroup.FENCE:
                return fenceMarker;
            case BuildingGroup.FRONT:
                return frontMarker;
            case BuildingGroup.HILLSIDE:
                return hillMarker;
            case BuildingGroup.LETTERBOX:
                return letterboxMarker;
            case BuildingGroup.PATH:
                return pathMarker;
            case BuildingGroup.SCULPTURE:
                return sculptureMarker;
            case BuildingGroup.TOWER:
                return towerMarker;
            case BuildingGroup.WINDMILL:
                return windmillMarker;
            case BuildingGroup.WINDMILLBLADE:
                return windmillBladeMarker;
            case BuildingGroup.SLED:
                return sledMarker;
            case BuildingGroup.CASTLE_BASE:
                return castleBaseMarker;
            case BuildingGroup.CASTLE_MID:
                return castleMidMarker;
            case BuildingGroup.CASTLE_SIDE_LEFT:
                return castleLeftSideMarker;
            case BuildingGroup.CASTLE_SIDE_RIGHT:
                return castleRightSideMarker;
            case BuildingGroup.CASTLE_UPPER:
                return castleUpperMarker;
            case BuildingGroup.CASTLE_SPIRE_LEFT:
                return spireLeftMarker;
            case BuildingGroup.CASTLE_SPIRE_RIGHT:
                return spireRightMarker;
            case BuildingGroup.CASTLE_ROOF:
                return castleRoofMarker;
            case BuildingGroup.QUIRK_LEFT:
                return quirkLeftMarker;
            case BuildingGroup.QUIRK_RIGHT:
                return quirkRightMarker;
            case BuildingGroup.PATH_TOP_ORNAMENTS:
                return pathOrnamentMarker;
            case BuildingGroup.PATH_TOP:
                return pathTopMarker;
            case BuildingGroup.ENTRANCE:
                return entranceMarker;
            case BuildingGroup.LAUNCH_PAD:
                return launchpadMarker;
            case BuildingGroup.FLOWERS:
                return flowersMarker;
           
        }
        Debug.LogError("No asset assigned to building group");
        return null;
    }

    /// <summary>
    /// Star-power price per group, used to gate a purchase, to charge it, and to count affordable
    /// spots. Unlisted values cost 0.
    /// </summary>
    public static int getBuildingCost(BuildingGroup bg) {
        switch (bg) {
            case BuildingGroup.BASE:
                return 100;
            case BuildingGroup.EXTENSION:
                return 200;
            case BuildingGroup.FENCE:
                return 400;
            case BuildingGroup.FRONT:
                return 600;
            case BuildingGroup.HILLSIDE:
                return 600;
            case BuildingGroup.LETTERBOX:
                return 800;
            case BuildingGroup.PATH:
                return 1100;
            case BuildingGroup.SCULPTURE:
                return 500;
            case BuildingGroup.TOWER:
                return 1000;
            case BuildingGroup.WINDMILL:
                return 1400;
            case BuildingGroup.WINDMILLBLADE:
                return 1100;
            case BuildingGroup.SLED:
                return 900;
            case BuildingGroup.CASTLE_BASE:
                return 2000;
            case BuildingGroup.CASTLE_MID:
                return 1200;
            case BuildingGroup.CASTLE_UPPER:
                return 1200;
            case BuildingGroup.CASTLE_ROOF:
                return 2400;
            case BuildingGroup.CASTLE_SIDE_LEFT:
                return 800;
            case BuildingGroup.CASTLE_SIDE_RIGHT:
                return 800;
            case BuildingGroup.CASTLE_SPIRE_LEFT:
                return 1200;
            case BuildingGroup.CASTLE_SPIRE_RIGHT:
                return 1200;
            case BuildingGroup.QUIRK_LEFT:
                return 1000;
            case BuildingGroup.QUIRK_RIGHT:
                return 1000;
            case BuildingGroup.PATH_TOP_ORNAMENTS:
                return 1400;
            case BuildingGroup.PATH_TOP:
                return 1200;
            case BuildingGroup.ENTRANCE:
                return 1000;
            case BuildingGroup.LAUNCH_PAD:
                return 2400;
            case BuildingGroup.FLOWERS:
                return 1200;
        }
        return 0;
    }

    /// <summary>
    /// TimeSpan arguments are hours, minutes, seconds, so BASE takes 2 seconds and EXTENSION 5
    /// minutes. LAUNCH_PAD and FLOWERS reach the default and get one hour after an error is logged.
    /// </summary>
    public static TimeSpan getBuildTime(BuildingGroup bg) {
        switch (bg) {
            case BuildingGroup.BASE:
                return new TimeSpan(0, 0, 2);
            case BuildingGroup.EXTENSION:
                return new TimeSpan(0, 5, 0);
            case BuildingGroup.FENCE:
                return new TimeSpan(0, 15, 0);
            case BuildingGroup.FRONT:
                return new TimeSpan(0, 30, 0);
            case BuildingGroup.HILLSIDE:
                return new TimeSpan(1, 0, 0);
            case BuildingGroup.LETTERBOX:
                return new TimeSpan(4, 0, 0); 
            case BuildingGroup.PATH:
                return new TimeSpan(4, 0, 0);
            case BuildingGroup.SCULPTURE:
                return new TimeSpan(4, 0, 0);
            case BuildingGroup.TOWER:
                return new TimeSpan(8, 0, 0);
            case BuildingGroup.WINDMILL:
                return new TimeSpan(8, 0, 0);
            case BuildingGroup.WINDMILLBLADE:
                return new TimeSpan(4, 0, 0);
            case BuildingGroup.SLED:
                return new TimeSpan(8, 0, 0);
            case BuildingGroup.CASTLE_BASE:
                return new TimeSpan(12, 0, 0);
            case BuildingGroup.CASTLE_MID:
                return new TimeSpan(8, 0, 0);
            case BuildingGroup.CASTLE_SIDE_LEFT:
                return new TimeSpan(4, 0, 0);
            case BuildingGroup.CASTLE_SIDE_RIGHT:
                return new TimeSpan(4, 0, 0);
            case BuildingGroup.CASTLE_UPPER:
                return new TimeSpan(12, 0, 0);
            case BuildingGroup.CASTLE_SPIRE_LEFT:
                return new TimeSpan(4, 0, 0);
            case BuildingGroup.CASTLE_SPIRE_RIGHT:
                return new TimeSpan(4, 0, 0);
            case BuildingGroup.CASTLE_ROOF:
                return new TimeSpan(12, 0, 0);
            case BuildingGroup.QUIRK_LEFT:
                return new TimeSpan(4, 0, 0);
            case BuildingGroup.QUIRK_RIGHT:
                return new TimeSpan(4, 0, 0);
            case BuildingGroup.PATH_TOP_ORNAMENTS:
                return new TimeSpan(8, 0, 0);
            case BuildingGroup.PATH_TOP:
                return new TimeSpan(8, 0, 0);
            case BuildingGroup.ENTRANCE:
                return new TimeSpan(6, 0, 0);
            default:
                Debug.LogError("Building group not assigned timespan");
                return new TimeSpan(1, 0, 0);
        }
    }

    /// <summary>
    /// Creates markers for the spots this chest unlocked, stamped with the current ticks and marked
    /// not purchased. bopOpen is set again and stays true through the 0.6 s zoom-out in
    /// waitforZoomOut, which keeps showFacebookPanel from running meanwhile.
    /// </summary>
    public void notifyChestClosed() {
        if(hbTutorial != null) {
            hbTutorial.closeChest();
        }
        if(locsToCreate != null) {
            for(int i=0; i<locsToCreate.Count; i++) {
                makeMarker(locsToCreate[i], 0, DateTime.Now.Ticks.ToString(), false);
            }
        }  
        if (hbTutorial == null) {
            fbPanelTween.Toggle();
            pathButton.SetActive(true);
        }
        FriendData.SetAllDataInBatches();
        bopOpen = true;
        StartCoroutine(waitforZoomOut());
    }

    /// <summary>
    /// Returns the first tracked object of the player's house, which may be a structure, marker or
    /// star, and falls back to activeList. Returns null when both are empty.
    /// </summary>
    public GameObject getFirstMarker() {
        if(originalPlayerStructures != null && originalPlayerStructures.Count > 0) {
            return originalPlayerStructures[0];
        } else if (activeList != null && activeList.Count > 0) {
            return activeList[0];
        }
        return null;
    }

    /// <summary>
    /// Refused while a panel is up, after a load has begun, or while the friends panel holds a
    /// loading instance. killCoroutines is set before the load starts.
    /// </summary>
    public void goToMainScene() {
        if (panelActive || loadedMain || facebookPanel.loadingFPInst != null) return;
        loadedMain = true;
        clearHouseNumberNotifiers();
        facebookPanel.killCoroutines = true;
        SceneManager.LoadScene("Main");
    }

    public static Dictionary<string, int> getCompletedItems() {
        return completedItems;
    }

    public static HouseBuilder getHouseBuilder() {
        return hBuilder;
    }

    /// <summary>
    /// Returns false if the switch is refused. left is true when the chosen friend sits to the
    /// right of the current one, and it sets the camera slide direction.
    /// </summary>
    public bool goToFriendHouse(Dictionary<string, string> vals, FriendItem fi) {
        if (panelActive || !allowFriendClicks) return false;
        if (shifting || fi == currentFriend) return false;
        bool left = false;
        if(currentFriend != null) {
            currentFriend.sizeShift();
            if(fi.gameObject.transform.localPosition.x > currentFriend.transform.localPosition.x) {
                left = true;
            }
        } 
        // currentFriend changes before the coroutine starts, so another tap on the same friend is
        // refused at once.
        currentFriend = fi;
        StartCoroutine(runMoveToHouse(vals, left, fi.you, fi));
        return true;
    }
    /// <summary>
    /// True for the whole house switch; attemptPurchase and goToFriendHouse refuse while it is set.
    /// </summary>
    public bool shifting = false;

    /// <summary>
    /// The camera first slides to one side and a cloud cover is added under uiRoot. After 0.5 s,
    /// while hidden, the scene is swapped. Friend stars and friend structures are destroyed, and
    /// the player's objects and markers are shown only when going home. The home button is
    /// switched, and for a friend the structures are rebuilt from vals. Another 0.5 s later the
    /// cloud is removed and shifting clears.
    /// </summary>
    private IEnumerator runMoveToHouse(Dictionary<string, string> vals, bool left, bool you, FriendItem fi) {
        shifting = true;
        yield return StartCoroutine(mainCamera.GetComponent<CamMover>().moveToSide(left));
        // The cloud prefab follows the slide direction: a left slide uses bigCloudCover, a right
        // slide bigCloudCoverLeft.
        GameObject cloudPref = !left ? bigCloudCoverLeft : bigCloudCover;

        GameObject cloudInst = Utils.AddUIChildToParent(uiRoot, cloudPref);
        yield return new WaitForSeconds(0.5f);
        bool setVal = false;
        if (you) {
            setVal = true;
        }
        foreach(GameObject go in bonusStarList) {
            Destroy(go);
        }
        for (int i=0; i<originalPlayerStructures.Count; i++) {
            if(originalPlayerStructures[i] != null) {
                originalPlayerStructures[i].SetActive(setVal);
            }
        }
        for(int i=0; i<activeList.Count; i++) {
            if(activeList[i] != null) {
                activeList[i].SetActive(setVal);
            }
        }

        for(int i=0; i<friendStructures.Count; i++) {
            Destroy(friendStructures[i]);
        }

        if (setVal) {
            pathButton.GetComponent<HomeHomeButton>().switchToHome();
        } else {
            pathButton.GetComponent<HomeHomeButton>().switchToFriend();
        }
        // If input is locked, the tutorial is told about the return home, whichever way the switch
        // went.
        if(getHouseBuilder().getLockInput()) {
            getHouseBuilder().notifyToHomePressed();
        }

        if (!you) {
            Dictionary<string, int> bonusUserIds = facebookPanel.chosenUsersForBonusStars;
            // Each entry maps a group name to the option index the friend built, for example TOWER
            // to "2". Enum.Parse and Int32.Parse throw on values they cannot read.
            foreach (KeyValuePair<string, string> pair in vals) {
                BuildingGroup selectedGroup = (BuildingGroup)Enum.Parse(typeof(BuildingGroup), pair.Key);
                int selectedIndex = Int32.Parse(pair.Value);
                //Check if player UUID matches and set value
                bool playerMatch = false;
                int starVal = 1;
                string toUnset = string.Empty;
                // A friend chosen for a bonus star is looked up by their account id when the item
                // has one, otherwise by uniqueId. The stored int becomes the star value, and
                // makeStructure only places the star on the BASE entry.
                if(fi.getPfUser() != null) {
                    if (facebookPanel.chosenUsersForBonusStars.ContainsKey(fi.getPfUser().playFabId)) {
                        playerMatch = true;
                        starVal = facebookPanel.chosenUsersForBonusStars[fi.getPfUser().playFabId];
                        toUnset = fi.getPfUser().playFabId;
                    }
                } else if (facebookPanel.chosenUsersForBonusStars.ContainsKey(fi.uniqueId)) {
                    playerMatch = true;
                    starVal = facebookPanel.chosenUsersForBonusStars[fi.uniqueId];
                    toUnset = fi.uniqueId;
                }
                
                makeStructure(selectedGroup, selectedIndex, true, true, playerMatch, starVal, toUnset, fi);
            }
        }
        yield return new WaitForSeconds(0.5f);
        Destroy(cloudInst);
        shifting = false;
    }

    public void moveCamerasForStore() {
        mainCamera.GetComponent<CameraEffects>().tweenToSide();
    }

    public static void setCurrentFriend(FriendItem cf) {
        currentFriend = cf;
        cf.sizeShift();
    }

    #region houseBuilder tutorial methods
    /// <summary>
    /// Turns off drag-scrolling on that friend item so it stays in place while the tutorial points
    /// at it.
    /// </summary>
    public GameObject getPeepMarker() {
        peepFriend = facebookPanel.peepFriend;
        peepFriend.GetComponent<UIDragScrollView>().enabled = false;
        return peepFriend;
    }

    public void setTutorialNotifier(HBTutorial notify) {
        hbTut = notify;
    }

    /// <summary>
    /// Scrolls the friend list so the peep item is centred. It needs getPeepMarker to have set
    /// peepFriend first.
    /// </summary>
    public void centerOnPeep() {
        peepFriend.gameObject.transform.parent.GetComponent<UICenterOnChild>().CenterOn(peepFriend.gameObject.transform);
    }

    public void notifyFriendPressed() {
        if(hbTut != null) {
            hbTut.notifyFriendPressed();
        }
    }
    #endregion
    public void setFBLoaded(bool val) {
        fbLoaded = val;
    }

    public void showFacebookPanel() {
        if (bopOpen) return;
        fbPanelTween.PlayForward();
    }

    /// <summary>
    /// Reads the player's own friend item from the panel. If that item or the current friend is
    /// missing, the slide goes left. Passing null vals with you set to true makes runMoveToHouse
    /// show the player's objects and build nothing for a friend.
    /// </summary>
    public void goBackToYourHouse() {
        youFriendItem = facebookPanel.youItem;
        if (panelActive) return;
        bool left = false;
        if(currentFriend != null) {
            currentFriend.sizeShift();
        }
        if (youFriendItem != null && currentFriend != null) {
            //Determine direction of shift
            if (youFriendItem.gameObject.transform.localPosition.x > currentFriend.transform.localPosition.x) {
                left = true;
            }
        } else {
            left = true;
        }
        currentFriend = youFriendItem;
        if(currentFriend != null) {
            youFriendItem.sizeShift();
        }

        StartCoroutine(runMoveToHouse(null, left, true, null));
    }
    #region Tut Methods
    public bool fbLoaded = false;
    public FriendItem youFriendItem;
    /// <summary>
    /// Writes held by setPrefs before the first tutorial is done; null until the first one.
    /// </summary>
    private Dictionary<string, string> tutLogSet;
    public bool ignoreStarPress = false;
    /// <summary>
    /// True while the option panel or the chest flow is up; showFacebookPanel does nothing while it
    /// is set.
    /// </summary>
    public bool bopOpen = false;
    public FacebookPanel facebookPanel;
    public void notifyToHomePressed() {
        if(hbTut != null) {
            hbTut.notifyBackToHome();
        }
    }

    #endregion

    /// <summary>
    /// Registers the player under the id You for a bonus star and puts a value-1 star on the base.
    /// It relies on houseBase already being restored.
    /// </summary>
    private void addStarToYourHouse() {
        facebookPanel.addUserToBonusStars("You");
        createBonusFriendStar(BuildingGroup.BASE, houseBase, null, 1, true);
    }

    /// <summary>
    /// Same check as checkFinished for BASE: any of option indices 0 to 2 having a complete key
    /// counts.
    /// </summary>
    public bool checkForBase() {
        BuildingGroup bg = BuildingGroup.BASE;
        for (int i = 0; i < 3; i++) {
            if (PlayerPrefs.HasKey(bg.ToString() + "_" + i + "_complete")) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A null friendItem means the player's own star, which is removed from the bonus list under
    /// You. Otherwise the friend's sparkles are hidden and friendId is removed. The affordable
    /// count is refreshed because star power grew.
    /// </summary>
    public void addRewardStarPower(int val, string friendId, FriendItem friendItem) {
        GameData.getGameData().addStarPower(val);
        if (friendItem == null) {
            friendId = "You";
        } else {
            friendItem.sparkles.SetActive(false);
        }
        facebookPanel.removeIDFromBonusStars(friendId);
        GameData.getGameData().logPurchase("Reward Star", "Star Caught", "" + val, val);
        setCanBuyCountPrefs();
    }

    /// <summary>
    /// Creates the list on demand, since other objects can add to it before Start has run.
    /// </summary>
    public void addToOriginalPlayerStructures(GameObject go) {
        if(originalPlayerStructures == null) {
            originalPlayerStructures = new List<GameObject>();
        }
        originalPlayerStructures.Add(go);
    }

    public void addToFriendStructures(GameObject go) {
        if (friendStructures == null) {
            friendStructures = new List<GameObject>();
        }
        friendStructures.Add(go);
    }

    public int getBuildingInProgressCount() {
        return buildingInProgressCount;
    }

    /// <summary>
    /// A forced close outside the tutorial exception zooms out first, and bopOpen clears after 0.6
    /// s. Otherwise bopOpen clears at once.
    /// </summary>
    public void closeBopPanel(bool forceClosed) {
        //Some buildings that were instantly purchased are going to be tutorial exceptions.
        if (!tutException && forceClosed) {
            StartCoroutine(waitforZoomOut());

        } else {
            bopOpen = false;
        }
    }

    /// <summary>
    /// Moves the camera to (0, -1, 0) with size 3.3 over 0.6 s, then clears bopOpen once the move
    /// has had time to end.
    /// </summary>
    private IEnumerator waitforZoomOut() {
        cam.moveToPosCustom(new Vector3(0, -1, 0), 3.3f, 0.6f);
        yield return new WaitForSeconds(0.6f);
        bopOpen = false;
    }

    /// <summary>
    /// Three-letter codes, the inverse of getShortFormFromBuildingGroup. Any unknown code maps to
    /// BASE.
    /// </summary>
    public static BuildingGroup getGroupFromShortForm(string name) {
        switch (name) {
            case "bas":
                return BuildingGroup.BASE;
            case "ext":
                return BuildingGroup.EXTENSION;
            case "fen":
                return BuildingGroup.FENCE;
            case "fnt":
                return BuildingGroup.FRONT;
            case "hls":
                return BuildingGroup.HILLSIDE;
            case "let":
                return BuildingGroup.LETTERBOX;
            case "pth":
                return BuildingGroup.PATH;
            case "scp":
                return BuildingGroup.SCULPTURE;
            case "twr":
                return BuildingGroup.TOWER;
            case "wnd":
                return BuildingGroup.WINDMILL;
            case "wnb":
                return BuildingGroup.WINDMILLBLADE;
            case "sld":
                return BuildingGroup.SLED;
            case "csb":
                return BuildingGroup.CASTLE_BASE;
            case "csm":
                return BuildingGroup.CASTLE_MID;
            case "csl":
                return BuildingGroup.CASTLE_SIDE_LEFT;
            case "csr":
                return BuildingGroup.CASTLE_SIDE_RIGHT;
            case "csu":
                return BuildingGroup.CASTLE_UPPER;
            case "spl":
                return BuildingGroup.CASTLE_SPIRE_LEFT;
            case "spr":
                return BuildingGroup.CASTLE_SPIRE_RIGHT;
            case "car":
                return BuildingGroup.CASTLE_ROOF;
            case "qrl":
                return BuildingGroup.QUIRK_LEFT;
            case "qrr":
                return BuildingGroup.QUIRK_RIGHT;
            case "pto":
                return BuildingGroup.PATH_TOP_ORNAMENTS;
            case "ptt":
                return BuildingGroup.PATH_TOP;
            case "ent":
                return BuildingGroup.ENTRANCE;
        }
        return BuildingGroup.BASE;
    }

    /// <summary>
    /// LAUNCH_PAD and FLOWERS have no code; they log a line and return string.Empty.
    /// </summary>
    public static string getShortFormFromBuildingGroup(BuildingGroup bg) {

        switch (bg) {
            case BuildingGroup.BASE:
                return "bas";
            case BuildingGroup.EXTENSION:
                return "ext";
            case BuildingGroup.FENCE:
                return "fen";
            case BuildingGroup.FRONT:
                return "fnt";
            case BuildingGroup.HILLSIDE:
                return "hls";
            case BuildingGroup.LETTERBOX:
                return "let";
            case BuildingGroup.PATH:
                return "pth";
            case BuildingGroup.SCULPTURE:
                return "scp";
            case BuildingGroup.TOWER:
                return "twr";
            case BuildingGroup.WINDMILL:
                return "wnd";
            case BuildingGroup.WINDMILLBLADE:
                return "wnb";
            case BuildingGroup.SLED:
                return "sld";
            case BuildingGroup.CASTLE_BASE:
                return "csb";
            case BuildingGroup.CASTLE_MID:
                return "csm";
            case BuildingGroup.CASTLE_SIDE_LEFT:
                return "csl";
            case BuildingGroup.CASTLE_SIDE_RIGHT:
                return "csr";
            case BuildingGroup.CASTLE_UPPER:
                return "csu";
            case BuildingGroup.CASTLE_SPIRE_LEFT:
                return "spl";
            case BuildingGroup.CASTLE_SPIRE_RIGHT:
                return "spr";
            case BuildingGroup.CASTLE_ROOF:
                return "car";
            case BuildingGroup.QUIRK_LEFT:
                return "qrl";
            case BuildingGroup.QUIRK_RIGHT:
                return "qrr";
            case BuildingGroup.PATH_TOP_ORNAMENTS:
                return "pto";
            case BuildingGroup.PATH_TOP:
                return "ptt";
            case BuildingGroup.ENTRANCE:
                return "ent";
        }
        Debug.Log("ERROR GETTING SHORT NAME");
        return string.Empty;
    }

    /// <summary>
    /// A group counts as finished when any of its option indices 0 to 2 has a complete key.
    /// </summary>
    public static bool checkFinished(BuildingGroup toCheck) {
        for (int i = 0; i < 3; i++) {
            if (PlayerPrefs.HasKey(toCheck.ToString() + "_" + i + "_complete")) {
                return true;
            }
        }
        return false;
    }

    public void setPanelActive(bool val) {
        panelActive = val;
    }

    /// <summary>
    /// True means the group may not be bought yet. LAUNCH_PAD and FLOWERS are always restricted.
    /// The castle parts form a chain: MID needs BASE, both SIDEs and UPPER need MID, ROOF needs
    /// UPPER, both SPIREs need ROOF, and each QUIRK needs the side on its own side. Example: with
    /// CASTLE_MID complete but not CASTLE_UPPER, CASTLE_ROOF returns true.
    /// </summary>
    public static bool checkHouseRestrictions(BuildingGroup buildingGroup) {
        if (buildingGroup.Equals(BuildingGroup.LAUNCH_PAD) 
                || buildingGroup.Equals(BuildingGroup.FLOWERS)) {
            return true;
        }
        if (buildingGroup.Equals(BuildingGroup.CASTLE_MID) && !checkFinished(BuildingGroup.CASTLE_BASE)) {
            return true;
        }
        if (buildingGroup.Equals(BuildingGroup.CASTLE_SIDE_LEFT) || buildingGroup.Equals(BuildingGroup.CASTLE_SIDE_RIGHT)) {
            if (!HouseBuilder.checkFinished(BuildingGroup.CASTLE_MID)) {
                return true;
            }
        }
        if (buildingGroup.Equals(BuildingGroup.CASTLE_UPPER) && !HouseBuilder.checkFinished(BuildingGroup.CASTLE_MID)) {
            return true;
        }
        if (buildingGroup.Equals(BuildingGroup.CASTLE_ROOF) && !HouseBuilder.checkFinished(BuildingGroup.CASTLE_UPPER)) {
            return true;
        }
        if (buildingGroup.Equals(BuildingGroup.CASTLE_SPIRE_LEFT) || buildingGroup.Equals(BuildingGroup.CASTLE_SPIRE_RIGHT)) {
            if(!HouseBuilder.checkFinished(BuildingGroup.CASTLE_ROOF)) {
                return true;
            }
        }
        if (buildingGroup.Equals(BuildingGroup.QUIRK_LEFT) && !HouseBuilder.checkFinished(BuildingGroup.CASTLE_SIDE_LEFT)) {
            return true;
        }
        if (buildingGroup.Equals(BuildingGroup.QUIRK_RIGHT) && !HouseBuilder.checkFinished(BuildingGroup.CASTLE_SIDE_RIGHT)) {
            return true;
        }
        return false;
    }
}
