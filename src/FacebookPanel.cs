/*
 * Builds the friend strip of the house screen: the built-in default friends and the loaded friend
 * list are merged into MixUser entries, sorted by descending score, turned into FriendItem tiles
 * in a UIGrid, and the grid is then slid so the player's own tile is centred. The panel also picks
 * a few friends each period for bonus stars, saving the picks and a timestamp in PlayerPrefs and
 * reshuffling when a three-hour window runs out. The build needs FriendData to be loaded, so it
 * runs straight from Awake when the data is ready and otherwise through FriendData.notifyLoaded.
 * FriendItem is the tile itself, and clicking one opens that friend's house through HouseBuilder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using TMPro;
using System.Linq;

public class FacebookPanel : Panel {
    [SerializeField] private GameObject friendsDisplay;
    [SerializeField] private GameObject friendPrefab;
    [SerializeField] private GameObject loginButton;
    [SerializeField] private GameObject inviteButton;
    [SerializeField] private GameObject noInternet;
    [SerializeField] private FacebookConfirmPanel facebookConfirm;
    private const float pingWaitTime = 3;
    /// <summary>
    /// Length of one bonus-star period; saved picks older than this are reshuffled.
    /// </summary>
    private TimeSpan STAR_REFRESH_TIME = new TimeSpan(3,0,0);
    UIGrid _grid;
    /// <summary>
    /// Looks up the grid under friendsDisplay on first use and caches it, so later uses skip the
    /// search.
    /// </summary>
    private UIGrid grid { get { return _grid == null ? _grid = Utils.GetComponentInChildren<UIGrid>(friendsDisplay, true) : _grid; } set { _grid = value; } }
    List<bool> waiting;
    private List<FriendItem> allItems;
    bool shown;
    private Action<bool> onLoad;
    public GameObject[] defaultFriends;
    public List<GameObject> defaultFriendInst;
    public GameObject defaultYou;
    public GameObject addFriendButton;
    public UIWidget leftBound;
    public UIWidget rightBound;
    public bool killCoroutines;
    public GameObject inviteFriendsPanel;
    public TextMeshPro inviteFriendsButtonText;
    public GameObject loadingFacebookFriendPanel;
    public GameObject loadingFPInst;
	public List<FriendItem> currentFriendItems;
    private int createdCount;
    private PFUser youUser;
    public FriendItem youItem;
    private GameObject peepMarker;
    public GameObject peepFriend;
    private Vector3 moveToPos;
    /// <summary>
    /// Maps an id (a friend's playFabId or a default friend's uniqueId) to its bonus value, 1 to 3.
    /// Tiles show sparkles for the ids in it.
    /// </summary>
    public Dictionary<string,int> chosenUsersForBonusStars;

    private void Awake() {
        this.shown = false;
        killCoroutines = false;
		this.allItems = new List<FriendItem>();
        if (friendPrefab.GetComponent<FriendItem>() == null) Debug.LogError("There must be a FriendItem script attached to friend prefab");
        // Builds at once only when the friend data is created and the list exists; otherwise the
        // build waits for the load notification.
        if(FriendData.friendData != null && FriendData.friendData.created && FriendData.friendList != null) {
            sortAndCreateFriendProfiles();
        }
        else {
            FriendData.notifyLoaded.Add(sortAndCreateFriendProfiles);
        }
        defaultFriendInst = new List<GameObject>();
        if(FacebookController.isLoggedIn && Facebook.Unity.FB.IsInitialized && inviteFriendsButtonText != null) {
            inviteFriendsButtonText.text = "Add friends";
        }
    }

    public void LoginPressed() {
        // Ignored while another panel is open, while friend clicks are blocked, or while a loading
        // panel from an earlier press still exists.
        if (HouseBuilder.houseBuilder.panelActive || !HouseBuilder.houseBuilder.allowFriendClicks ) return;
        if(loadingFPInst != null) return;
        // When logged in, the button opens the invite panel, and its close callback clears the
        // panel-active flag. Otherwise it shows a loading panel and checks the connection, then
        // either loads friends or marks the loading panel as failed.
        if(FacebookController.isLoggedIn && Facebook.Unity.FB.IsInitialized) {
            Debug.Log("Returning in login pressed");
            HouseBuilder.getHouseBuilder().setPanelActive(true);
            GameObject inviteFriendsInst = Utils.AddUIChildToParent(HouseBuilder.houseBuilder.uiRoot,inviteFriendsPanel);
            inviteFriendsInst.GetComponent<InviteFriendsPanel>().init(FriendData.friendData.inviteFriends,()=>{HouseBuilder.getHouseBuilder().setPanelActive(false);});
        }
        else {
            HouseBuilder.getHouseBuilder().setPanelActive(true);
            this.loadingFPInst = Utils.AddUIChildToParent(HouseBuilder.houseBuilder.uiRoot,loadingFacebookFriendPanel);
            loadingFPInst.GetComponent<FacebookLoadPanel>().init(true);
            // The failure callback checks loadingFPInst again because the loading panel may be
            // gone by the time the check finishes.
            StartCoroutine(CheckConnection.checkInternetConnection(1,LoadFriendsDisplay,()=>{if(loadingFPInst != null) loadingFPInst.GetComponent<FacebookLoadPanel>().loadFailed(); },this));
        }
    }

    void LoadFriendsDisplay() {
        // The rebuild is registered before activeInit starts, so it runs when the load reports
        // success; failures go to notifyLoadFailed instead.
        FriendData.notifyLoaded.Add(sortAndCreateFriendProfiles);
        FriendData.friendData.activeInit(notifyLoadFailed);
    }

    public void notifyLoadFailed() {
        if(loadingFPInst != null) {
            loadingFPInst.GetComponent<FacebookLoadPanel>().loadFailed();
        }
    }

    /// <summary>
    /// Countdown passed to FriendItem.Init as its full-load action; the strip is rebuilt only when
    /// createdCount reaches exactly zero.
    /// </summary>
    void registerDone() {
        this.createdCount--;
        Debug.Log("Created count = " + createdCount);
        if(createdCount == 0) {
            Debug.Log("Sort and create from register");
            sortAndCreateFriendProfiles();
        }
    }

    public void sortAndCreateFriendProfiles() {
        currentFriendItems = new List<FriendItem>();
        
        // Before the tutorial key exists, only the single tutorial tile is added. The grid is not
        // cleared and the add-friend button is hidden.
        if(!PlayerPrefs.HasKey("HouseBuilderTutDone")) {
            setupPeep();
            PlayerPrefs.SetString("PeepSetupDone","True");
            addFriendButton.SetActive(false);
            loadBonusStars();
        }
        else {
            // Must run before the tiles are built, because the sparkle checks below read
            // chosenUsersForBonusStars, which this call creates.
            loadBonusStars();
            // Removes the old tiles one at a time. This depends on each destroy taking the child
            // out of the grid at once; otherwise childCount would never drop.
            while(this.grid.transform.childCount > 0) {
                NGUITools.Destroy(this.grid.transform.GetChild(0).gameObject);
            }
            defaultFriendInst = new List<GameObject>();
            youItem = null;
            List<PFUser> friendList = FriendData.friendList;
            List<MixUser> mixUsers = new List<MixUser>();
            // Unlike getMixUserList, this includes every default friend and the player's own
            // entry, because those tiles are drawn.
            foreach(GameObject g in defaultFriends) {
                mixUsers.Add(new MixUser(g.GetComponent<FriendItem>(),null));
            }
            if(friendList != null && friendList.Count > 0) {
                foreach(PFUser f in friendList) {
                    mixUsers.Add(new MixUser(null,f));
                }
            }
            // Keys are negated to sort in descending order: default friends by animFriendScore,
            // real friends by bestLevel. For scores 12, 30 and 5 the order is 30, 12, 5. OrderBy
            // is stable, so on a tie a default friend stays ahead of a real friend.
            List<MixUser> mixUsersSorted = mixUsers.OrderBy(o=>{if(o.fi != null) return -o.fi.animFriendScore; return -o.u.bestLevel; }).ToList();
            int youIndex = 0;
            int friendIndex = 0;
            foreach(MixUser mu in mixUsersSorted) {
                GameObject profileInst = NGUITools.AddChild(this.grid.gameObject,this.friendPrefab);
                FriendItemShrinker shrinker = profileInst.AddComponent<FriendItemShrinker>();
                shrinker.init(this.leftBound,this.rightBound);
                FriendItem item = profileInst.GetComponent<FriendItem>();
                currentFriendItems.Add(item);
                FriendItem temp = mu.fi;
                // A null user means a default friend. Its tile takes its score and id from the
                // template, then copies the picture, name and house groups from it.
                if(mu.u == null) {
                    item.InitDefault(mu.fi.animFriendScore,mu.fi.uniqueId,false,this);
                    item.setFromPref(mu.fi);
                    if(chosenUsersForBonusStars.ContainsKey(mu.fi.uniqueId)) {
                        item.sparkles.gameObject.SetActive(true);
                    }
                }
                else {
                    item.Init(mu.u,this, registerDone);
                    
                    mu.u.setFriendItem(item);
                    // youIndex is the player's position in the sorted order, which is also the
                    // order of the tiles in the grid.
                    if(mu.u.IsYou()) {
                        youItem = item;
                        youIndex = friendIndex;
                    }
                    if(chosenUsersForBonusStars.ContainsKey(mu.u.playFabId)) {
                        item.sparkles.gameObject.SetActive(true);
                    }
                }
                friendIndex++;
            }
            
            // When the player's tile is first the strip is shifted by -100, and when it is last by
            // +140; otherwise there is no shift. youIndex stays 0 when there is no player tile,
            // but centring is then skipped.
            int specialShift = 0;
            if(youIndex == 0) {
                specialShift = -100;
            }
            else if(youIndex == mixUsers.Count-1) {
                specialShift = 140;
            }
            this.grid.Reposition();
            HouseBuilder.setCurrentFriend(youItem);

            // The clip rect is 130 wide per tile, so 5 tiles give 650. The grid is repositioned
            // again after the resize.
            int count = this.grid.transform.childCount;
            this.grid.GetComponent<UIPanel>().SetRect(20.3f,-1.2f,130*count,120.1f);
            this.grid.Reposition();
            // In this class the loaded flag and the panel reveal happen only inside
            // centerAndSwitchOff, so without a player tile neither happens here.
            if(youItem != null) {
                StartCoroutine(centerAndSwitchOff(specialShift));
            }
            if(this.loadingFPInst != null) {
                loadingFPInst.GetComponent<FacebookLoadPanel>().loadDone();
            }
            if(FacebookController.isLoggedIn && Facebook.Unity.FB.IsInitialized && inviteFriendsButtonText != null) {
                inviteFriendsButtonText.text = "Invite friends";
            }
        }

    }

    /// <summary>
    /// Builds the one tutorial tile from defaultFriends[0], so that array must not be empty. The
    /// tile is kept in peepFriend.
    /// </summary>
    void setupPeep() {
        //for the initial first tutorial
        GameObject profileInst = NGUITools.AddChild(this.grid.gameObject,this.friendPrefab);
        FriendItemShrinker shrinker = profileInst.AddComponent<FriendItemShrinker>();
        shrinker.init(this.leftBound,this.rightBound);
        FriendItem item = profileInst.GetComponent<FriendItem>();
        FriendItem peepPrefab = defaultFriends[0].GetComponent<FriendItem>();
        item.InitDefault(peepPrefab.animFriendScore,peepPrefab.uniqueId,false,this);
        item.setFromPref(peepPrefab);
        peepFriend = profileInst;
        grid.Reposition();
    }

    /// <summary>
    /// Waits 0.3 s for the grid layout, then moves the grid so the player's tile sits at the
    /// panel's zero point plus shiftPos. The clipOffset is set to the negated grid x so the
    /// clipping follows. Example: tile x 390, grid x 0, shift 0 gives grid x -390 and clipOffset
    /// 390.
    /// </summary>
    IEnumerator centerAndSwitchOff(int shiftPos) {
        this.grid.Reposition();
        yield return new WaitForSeconds(.3f);
        moveToPos = this.youItem.transform.localPosition +  this.grid.transform.localPosition;
        Vector3 testPos = this.grid.transform.localPosition;
        this.grid.gameObject.transform.localPosition += new Vector3(-1 * moveToPos.x + shiftPos,0,0);
        this.grid.GetComponent<UIPanel>().clipOffset = new Vector2(-this.grid.transform.localPosition.x,0);
        yield return new WaitForSeconds(.1f);
        HouseBuilder.getHouseBuilder().setFBLoaded(true);
        HouseBuilder.getHouseBuilder().showFacebookPanel();
        yield return new WaitForSeconds(.2f);
    }

    public override void onHide() {
    }
    public override void onShow() {
    }
    public GameObject getYouItem() {
        return youItem != null ? youItem.gameObject : null;
    }

    public void SetOnLoad(Action<bool> onLoad) {
        this.onLoad = onLoad;
    }

    /// <summary>
    /// If the saved timestamp is still inside the window, the saved picks are restored and the
    /// refresh waits for the remaining time (started in checkIfStarsStillValid). Otherwise new
    /// picks are made and timed from now.
    /// </summary>
    public void loadBonusStars() {
                string getTime = string.Empty;
                if(PlayerPrefs.HasKey("LastBonusStarTime")) {
                    getTime = PlayerPrefs.GetString("LastBonusStarTime");
                    if(checkIfStarsStillValid(getTime)) {
                        loadPreviousStars();
                        return;
                    }
                }
                else {
                    getTime = System.DateTime.Now.Ticks.ToString();
                }
                setupNewBonusStars();
                StartCoroutine(waitforRefresh(System.DateTime.Now));
    }

    /// <summary>
    /// The timestamp is stored as DateTime ticks in a string; Convert.ToInt64 throws if the string
    /// is not numeric. Example: saved one hour ago leaves two hours, so the method returns true and
    /// also starts a waiter from the saved time.
    /// </summary>
    bool checkIfStarsStillValid(string time) {
                long stampedTime = Convert.ToInt64(time);
                DateTime lastTime = new DateTime(stampedTime);
                TimeSpan duration = STAR_REFRESH_TIME;
                TimeSpan timeLeft = lastTime+duration-System.DateTime.Now;
                double totalSeconds = timeLeft.TotalSeconds;
                if(totalSeconds < 0) {
                    //refresh the stars
                    return false;
                }
                StartCoroutine(waitforRefresh(lastTime));
                return true;
    }

    /// <summary>
    /// Checks the remaining time every 2 s, so a refresh can come up to 2 s late. The loop also
    /// ends when killCoroutines is set, and in that case no refresh happens.
    /// </summary>
    IEnumerator waitforRefresh(DateTime startTime) {
        TimeSpan duration = STAR_REFRESH_TIME;
        TimeSpan timeLeft = startTime+duration-System.DateTime.Now;
        while(timeLeft.TotalSeconds > 0 && this.gameObject != null && !killCoroutines) {
            yield return new WaitForSeconds(2f);
            timeLeft = startTime+duration-System.DateTime.Now;
        }
        if(killCoroutines){
            yield break;
        }
        refreshStars();
    }

    /// <summary>
    /// Makes new picks, then turns each tile's sparkles on or off. Friend tiles are matched by
    /// playFabId and default tiles by uniqueId. Finally a new waiter is timed from now.
    /// </summary>
    public void refreshStars(){
        if(killCoroutines) {
            return;
        }
        setupNewBonusStars();
        //adjust the index from FriendList to what is showing
        for(int i = 0;i < currentFriendItems.Count;i++) {
            PFUser curUser = currentFriendItems[i].getPfUser();
            if(curUser != null) {
                if(chosenUsersForBonusStars.ContainsKey(curUser.playFabId)) {
                    currentFriendItems[i].sparkles.SetActive(true);
                }
                else {
                    currentFriendItems[i].sparkles.SetActive(false);
                }
            }
            else {
                if(chosenUsersForBonusStars.ContainsKey(currentFriendItems[i].uniqueId)) {
                    currentFriendItems[i].sparkles.SetActive(true);
                }
                else {
                    currentFriendItems[i].sparkles.SetActive(false);
                }
            }   
        }
        StartCoroutine(waitforRefresh(System.DateTime.Now));
    }

    /// <summary>
    /// With fewer than 2 candidates the picks stay empty and nothing is saved, so the stored
    /// timestamp is not renewed. Otherwise 2 picks are made, or 3 when there are more than 11
    /// candidates; with 12 candidates, the first 3 after the shuffle win.
    /// </summary>
    void setupNewBonusStars() {
                List<MixUser> addedAndFriends = getMixUserList();
                Utils.shuffle<MixUser>(addedAndFriends);
                this.chosenUsersForBonusStars = new Dictionary<string,int>();
                if(addedAndFriends.Count < 2) {
                    return;
                }
                int starCount = 2;
                if(addedAndFriends.Count > 11) {
                    starCount += 1;
                }
                for(int i = 0;i < starCount;i++) {
                    addUserIdToChosen(addedAndFriends[i],getRandomStarChance());
                }
                this.setChosenUsersAsPrefs();
    }

    /// <summary>
    /// Range(int, int) excludes its upper bound. The chance of 3 is therefore 1 in 100; otherwise 2
    /// comes up 1 time in 50 (about 1.98% overall), and the rest give 1.
    /// </summary>
    int getRandomStarChance() {
        if(UnityEngine.Random.Range(0,100) == 99)
            return 3;
        if(UnityEngine.Random.Range(0,50) == 49) {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// Keys by playFabId for friends and by uniqueId for default friends, matching the sparkle
    /// checks. Dictionary.Add throws on a repeated key.
    /// </summary>
    void addUserIdToChosen(MixUser mu,int val) {
                    if(mu.u != null) {
                        chosenUsersForBonusStars.Add(mu.u.playFabId,val);
                    }
                    else {
                        chosenUsersForBonusStars.Add(mu.fi.uniqueId,val);
                    }
    }

    /// <summary>
    /// Reads "value:id" entries separated by commas, so "2:abc,1:def" gives abc→2 and def→1. Only
    /// the first character is read as the value. If the first entry has no colon, every entry is
    /// taken as a plain id worth 1. An empty string leaves the picks empty.
    /// </summary>
    private void loadPreviousStars() {
        List<MixUser> addedAndFriends = getMixUserList();
        this.chosenUsersForBonusStars = new Dictionary<string, int>();
        string chosen = PlayerPrefs.GetString("BonusStarUserIds");
        if(chosen.Length > 0){
            string[] splitString = chosen.Split(',');
            if (splitString[0].Contains(":")){
                foreach(string s in splitString){
                    string substring = s.Substring(0, 2);
                    string idNum = s.Substring(2, s.Length-2);
                    int bonus = int.Parse(substring.Substring(0, 1));
                    chosenUsersForBonusStars.Add(idNum,bonus);
                }
            }else{
                foreach(string s in splitString){
                    chosenUsersForBonusStars.Add(s,1);
                }
            }
            
        }
    }

    /// <summary>
    /// Saving also rewrites LastBonusStarTime to now, so any change restarts the saved window for
    /// the next load.
    /// </summary>
    public void removeIDFromBonusStars(string idToRemove) {
        if(chosenUsersForBonusStars != null && chosenUsersForBonusStars.ContainsKey(idToRemove)) {
            chosenUsersForBonusStars.Remove(idToRemove);
            setChosenUsersAsPrefs();
        }
    }

    public void addUserToBonusStars(string addVal) {
        if(chosenUsersForBonusStars == null) chosenUsersForBonusStars = new Dictionary<string, int>();
        // Dictionary.Add throws if this id is already chosen.
        chosenUsersForBonusStars.Add(addVal,1);
        setChosenUsersAsPrefs();
    }

    /// <summary>
    /// Writes each pick as "value:id" and trims the trailing comma, so {abc:2, def:1} becomes
    /// "2:abc,1:def". An empty dictionary is saved as an empty string.
    /// </summary>
    void setChosenUsersAsPrefs() {
        string prefString = string.Empty;
        foreach(KeyValuePair<string,int> entry in chosenUsersForBonusStars) {
            prefString += entry.Value + ":" + entry.Key + ",";
        }
        if(prefString.Length > 0)prefString = prefString.Substring(0,prefString.Length-1);
        PlayerPrefs.SetString("LastBonusStarTime",System.DateTime.Now.Ticks.ToString());
        PlayerPrefs.SetString("BonusStarUserIds",prefString);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Bonus-star candidates: default friends (leaving out "Peep" until the tutorial is done) and
    /// every friend except the player. Unlike the build above, friendList is not null-checked, so a
    /// null list throws here.
    /// </summary>
    public List<MixUser> getMixUserList() {
        List<PFUser> friendList = FriendData.friendList;
        List<MixUser> mixUsers = new List<MixUser>();
        foreach(GameObject g in defaultFriends) {
            //ignore peep during intro
            if(PlayerPrefs.HasKey("HouseBuilderTutDone") || g.GetComponent<FriendItem>().uniqueId != "Peep") {
            mixUsers.Add(new MixUser(g.GetComponent<FriendItem>(),null));
            }
        }
        foreach(PFUser f in friendList) {
            if(f.you)continue;
            mixUsers.Add(new MixUser(null,f));
        }
        return mixUsers;
    }
}

/// <summary>
/// Holds either a template FriendItem or a PFUser. Each method uses the user when one is set and
/// otherwise the template.
/// </summary>
public class MixUser {
    public PFUser u;
    public FriendItem fi;

    internal MixUser(FriendItem fi, PFUser user) {
        this.u = user;
        this.fi = fi;
    }

    public int getLevelScore(int lev) {
        if(this.u != null) {
            return u.getLevelScore(lev);
        }
        else {
            // A default friend's score comes from the gold score for that level, scaled in
            // FriendItem.getLevelScore.
            return fi.getLevelScore(lev,FriendData.friendData.getGoldScore(lev));
        }
    }

    public bool hasLevel(int lev) {
        if(this.u != null) {
            return u.hasLevel(lev);
        }
        else {
            // A default friend counts as having every level below its score; a score of 10 covers
            // levels 0 to 9.
            return fi.animFriendScore > lev;
        }
    }

    public bool isYou() {
        if(this.u != null && u.you) {
            return true;
        }
        if(this.fi != null && fi.you) {
            return true;
        }
        return false;
    }

    public string getName() {
        if(this.u != null) return u.firstName;
        else return fi.uniqueId;
    }
}


public class FriendItem : MonoBehaviour {
    public string uniqueId;
    [SerializeField] public UITexture profilePic;
    [SerializeField] private TextMeshPro levelLabel;
    [SerializeField] public UILabel nameLabel;
    [SerializeField] private Texture defaultTexture;
    private User user;
    public UI2DSprite profilePic2;
    private PFUser pfUser;
    private bool picReceived;
    private bool dataReceived;
    public bool animFriend;
    public int animFriendScore;
    /// <summary>
    /// Parallel to animGroupVals: entry i of each pair forms one key/value of the house data sent
    /// when the tile is clicked.
    /// </summary>
    public BuildingGroup[] animGroup;
    public int[] animGroupVals;
    public GameObject sparkles;
    private FacebookPanel fbPanel;
    public bool you;
    private Action onFullLoad;
    private float lastPress;
    private bool movedOnPeep;
    public TweenScale selectedScale;
    public TweenPosition selectPos;
    public GameObject highlightTween;
    public int[] levelScores;
    public int characterSeed;


    /// <summary>
    /// The player's tile shows "You" and the current level plus one, capped at MAX_LEVEL; current
    /// level 4 shows "5". onFullLoad is only stored here.
    /// </summary>
    public void Init(PFUser u,FacebookPanel fbp,Action onFullLoad) {
        pfUser = u;
        fbPanel = fbp;
        if(u.you) {
            you = true;
            nameLabel.text = "You";
            levelLabel.text = "" + ((GameData.getGameData().getCurrentLevel()+1));
            if(GameData.getGameData().getCurrentLevel()+1 > GameData.MAX_LEVEL) {
                levelLabel.text = "" + GameData.MAX_LEVEL;
            }
        }
        else {
            nameLabel.text = u.firstName;
        }
        this.onFullLoad = onFullLoad;
    }

    public void Init(User u, System.Action<int> setScore, int place) {
        user = u;
        LoadFromUser(setScore);
    }

    public void InitDefault(int val, string uniqueId,bool isYou = false, FacebookPanel fbp = null) {
        if(isYou) {
            you = true;
            nameLabel.text = "You";
        }
        setBestLevel(val);
        fbPanel = fbp;
        this.uniqueId = uniqueId;

    }

    /// <summary>
    /// GetProfilePicture returns null when the picture is not cached yet; it then arrives later
    /// through setProfileTexture.
    /// </summary>
    void LoadFromUser(System.Action<int> setScore) {
        nameLabel.text = user.GetFirstName();
        profilePic.mainTexture = user.GetProfilePicture(this, this);
    }

    public void setProfileTexture(Texture2D tex){
        this.profilePic.mainTexture = tex;
        this.profilePic.enabled = false;
        this.profilePic.enabled = true;
    }

    /// <summary>
    /// For the player's tile bestLev is ignored and the current level is shown instead. Other tiles
    /// show bestLev capped at MAX_LEVEL.
    /// </summary>
    public void setBestLevel(int bestLev) {
        if(you) {
            levelLabel.text = "" + ((GameData.getGameData().getCurrentLevel()+1));
            if(GameData.getGameData().getCurrentLevel()+1 > GameData.MAX_LEVEL) {
                levelLabel.text = "" + GameData.MAX_LEVEL;
            }
        }
        else {
            if(bestLev >= GameData.MAX_LEVEL) {
                bestLev = GameData.MAX_LEVEL;
            }
            levelLabel.text = "" + bestLev;
        }
    }
    public void setName(string name) {
        if(you) {
            nameLabel.text = "You";
        }
        else {
            nameLabel.text = name;
        }
    }
        

    public User GetUser() {
        return user;
    }

    public void OnClick() {
        // Once the tutorial click has moved to a friend's house, this tile ignores every later
        // click.
        if(movedOnPeep) {
            return;
        }
        // During the first tutorial the first click is used for the guided move: it notifies
        // HouseBuilder and sets peepMoveDone, so later clicks take the normal branch.
        if(!HouseBuilder.getHouseBuilder().firstTutDone && !HouseBuilder.getHouseBuilder().peepMoveDone) {
            movedOnPeep = true;
            HouseBuilder.getHouseBuilder().notifyFriendPressed();
            HouseBuilder.getHouseBuilder().peepMoveDone = true;
            Dictionary<string,string> userData = new Dictionary<string, string>();
            if(pfUser == null) {
                for(int i = 0;i < animGroup.Length;i++) {
                    userData.Add(this.animGroup[i].ToString(),this.animGroupVals[i] + "");
                }
            }
            if(HouseBuilder.getHouseBuilder().goToFriendHouse(userData,this)) {
                sizeShift();
                lastPress = Time.time;
            }
        }
        else {
            // Presses less than 0.3 s after the last successful one are dropped.
            if(Time.time - lastPress < .3f) {
                return;
            }
            Dictionary<string,string> userData = new Dictionary<string, string>();
                // Default friends send their group pairs, and friends send their PlayFab home data
                // once it has arrived. Otherwise the house is opened with an empty dictionary.
                if(pfUser == null) {
                    for(int i = 0;i < animGroup.Length;i++) {
                        userData.Add(this.animGroup[i].ToString(),this.animGroupVals[i] + "");
                    }
                }
                else if(pfUser.receivedPlayFabData) {
                    userData = pfUser.getPlayFabHomeData();
                }
            GameObject youItem = fbPanel.getYouItem();
            if(HouseBuilder.getHouseBuilder().goToFriendHouse(userData,this)) {
                sizeShift();
                lastPress = Time.time;
            }
        }
    }

    /// <summary>
    /// Each call flips the highlight, so a second call undoes the first. The child tweens are reset
    /// first so they replay from the start.
    /// </summary>
    public void sizeShift() {
            foreach(UITweener tt in this.highlightTween.GetComponentsInChildren<UITweener>()) {
                tt.ResetToBeginning();
            }
            this.selectedScale.Toggle();
            this.selectPos.Toggle();
            this.highlightTween.SetActive(!this.highlightTween.activeInHierarchy);
    }

    public void setDataDone(bool val) {
        this.dataReceived = val;
        this.picReceived = val;
    }

    /// <summary>
    /// The arrays are shared with the template, not copied, so a change through either object shows
    /// in both.
    /// </summary>
    public void setFromPref(FriendItem fi) {
        profilePic.mainTexture = fi.profilePic.mainTexture;
        nameLabel.text = fi.nameLabel.text;
        animGroup = fi.animGroup;
        animGroupVals = fi.animGroupVals;
    }

    /// <summary>
    /// A default friend's score reseeds Unity's shared generator with characterSeed + curLevel, so
    /// a given level always gives the same result. The result is the gold score times a factor from
    /// 0.7 to 1.1, cut to an int; gold 1000 gives 700 to 1100. Friend tiles read levelScores and
    /// return 0 past its end.
    /// </summary>
    public int getLevelScore(int curLevel,int goldLevelScore) {
        if(this.pfUser == null) {
            UnityEngine.Random.seed = characterSeed + curLevel;
            float randomMultiplier = UnityEngine.Random.Range(0.7f,1.1f);
            float levelScore = randomMultiplier * goldLevelScore;
            return (int)levelScore;
        }
        else {
            if(levelScores.Length > curLevel) {
                return levelScores[curLevel];
            }
            else {
                return 0;
            }
        }
    }

    public PFUser getPfUser() {
        return this.pfUser;
    }
}
