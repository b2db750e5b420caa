/*
 * Keeps one persistent instance that builds the player's friend list and the per-level crown
 * leaders. loadFriends is throttled after its first call; it either logs in through Facebook and
 * PlayFab to create connected users or falls back to users rebuilt from the local cache. When
 * users are ready, the actions in notifyLoaded run once and are cleared, and crown scores fill
 * topList until every user is scored, which fires crownCallbacks. Separately, SetAllDataInBatches
 * groups changed house and level progress into batches of up to five keys for a PlayFab batch
 * updater.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using SimpleJSON;


public class FriendData : MonoBehaviour {
	public static int TOTAL_LEVEL_COUNT = 100;
	private bool initDone;
	public bool created;
	private bool setAllDataDone;
	public static List<System.Action> notifyLoaded = new List<System.Action>();
	public static bool crownLoadingDone;
	public static Dictionary<int, HashSet<MixUser>> topList;
	public static List<PFUser> friendList;
	public static FriendData friendData;
	public static bool loadingUsers;
	public bool connectFriendsLoaded;
	public FriendItem[] animFriends;
	public float lastLoadFriendsCall;
	public bool firstLoad;
	public static bool createUsersDone;
	private int createdCount;
	public static bool cachedFriendsLoaded;
	private float lastLoadTime;
	private static Queue<Dictionary<string,string>> dataBatches = new Queue<Dictionary<string,string>>();
	private static PlayFabBatchUpator pfu;
	public int scoresAdded;
	public MixUser youMixUser;
	public static List<System.Action> crownCallbacks = new List<System.Action>();
	private static System.Action tn;
	private Dictionary<int,int> goldScoreDict = new Dictionary<int, int>();


	/// <summary>
	/// Keeps the first instance alive across scene loads; any later copy destroys its own object.
	/// </summary>
	void Awake(){
		if (friendData != null && friendData != this) {
			Destroy(gameObject);
			return;
		} else {
			friendData = this;
		}
		DontDestroyOnLoad(gameObject);
	}
	/// <summary>
	/// Empties any leftover batch queue and makes the next loadFriends skip its throttle.
	/// </summary>
	public void launch(){
		dataBatches = new Queue<Dictionary<string,string>>();
		firstLoad = true;
		if(!connectFriendsLoaded){
			loadFriends();
		}
	}

	public void loadFriends(){
		// After the first load, calls within 1800 s of the previous one are ignored;
		// realtimeSinceStartup is not affected by time scale.
		if(!firstLoad){
			if(Time.realtimeSinceStartup - lastLoadFriendsCall < 1800 ){
				return;
			}
		}
		initDone = true;
		lastLoadFriendsCall = Time.realtimeSinceStartup;
		firstLoad = false;
		//check for internet connection, otherwise run load cached friends
		StartCoroutine(CheckConnection.checkInternetConnection(1,passiveInit, loadCachedFriends, this));
	}

	private void passiveInit(){
		if(loadingUsers){
			return;
		}
		// Set before starting login so a second call returns early while this one is in flight,
		// and a load that completes at once (the cached friends) can clear it.
		loadingUsers = true;
		if (FacebookController.IsInitialized()) {
			runPfLogin(true);
		} else {
			FacebookController.Init(() => 
			                        {
				runPfLogin(true);
			});
		}
	}

	/// <summary>
	/// Unlike passiveInit, this does not return early when a load is running; it starts a
	/// read-permission login, and onFail runs only after the login fails, once cached friends have
	/// been loaded.
	/// </summary>
	public void activeInit(System.Action onFail){
		if (FacebookController.IsInitialized()) {
			startActiveLogin(onFail);
		} else {
			
			FacebookController.Init(() => 
			                        {
				startActiveLogin(onFail);
			});
		}
		loadingUsers = true;
	}

	private void startActiveLogin(System.Action onFail){
		FacebookController.LoginReadPublic(()=>
		                                   {
			FacebookController.doPlayFabLogin(createUsersInternal, ()=>{
				loadCachedFriends();
			});
		},(FacebookController.Failure failure) =>
		{
			loadCachedFriends();
			onFail.Invoke();
		});
	}



	/// <summary>
	/// initCall stamps lastLoadTime and initDone; with no Facebook session, it goes straight to the
	/// cached friends.
	/// </summary>
	public void runPfLogin(bool initCall){
		if(initCall){
			lastLoadTime = Time.realtimeSinceStartup;
			initDone = true;
		}
		if (FB.IsLoggedIn)
		{		
			FacebookController.doPlayFabLogin(createUsersInternal, ()=>{
				loadCachedFriends();
			});
		} else {
			loadCachedFriends();
		}
	}



	/// <summary>
	/// fbIds and pfIds are read at the same index, so pfIds needs at least as many entries as
	/// fbIds. createdCount counts the friends created, and each friend's dataReceived call counts
	/// it back down.
	/// </summary>
	public void createUsersInternal(JSONNode json, List<string> fbIds, List<string> pfIds){
		createdCount = 0;
		clearUsers();
		connectFriendsLoaded = true;

		//set all data if not already done so
		if(!setAllDataDone){
			setAllDataDone = true;
			SetAllDataInBatches();		
		}

		//create various PFUsers

		if(fbIds != null){
			for(int i = 0;i<fbIds.Count;i++){
				PFUser p = ConnectedUser.CreateUser(json, pfIds[i], fbIds[i], false, dataReceived);
				if(p != null){
					addPFUser(p);
					createdCount++;
				}
			}
		}
		// The current user uses the id saved under PlayFabId, or an empty id if none is saved, and
		// is not counted in createdCount.
		string fbId = FacebookController.GetCurrentUserId();
		string pfId = string.Empty;
		if(PlayerPrefs.HasKey("PlayFabId")){
			pfId = PlayerPrefs.GetString("PlayFabId");
		} 
		PFUser you = ConnectedUser.CreateUser(json, pfId, fbId, true, dataReceived);
		if(you != null){
			addPFUser(you);
		}
		createUsersDone = true;
		// With a null id list no friend data is awaited, so the callbacks run now; otherwise
		// dataReceived runs them when the count reaches zero.
		if(fbIds == null){
			runCallbacks();
			loadingUsers = false;
		}


	}

	/// <summary>
	/// When the last friend's data arrives, every friend other than you is written to the cache
	/// after DataWriter.reset, then the callbacks run and loadingUsers is cleared.
	/// </summary>
	private void dataReceived(){
		createdCount--;
		if(createdCount == 0){
			if(friendList != null){
				if(friendList.Count > 0){
					DataWriter.reset();
					foreach(PFUser p in friendList){
						if(p.you == false){
							DataWriter.AddUserToDataList(p);
						}
					}
					DataWriter.WriteAllData();
				}
			}
			runCallbacks();
			loadingUsers = false;

		}
	}

	/// <summary>
	/// Runs at most once, since cachedFriendsLoaded is never cleared in this class. Cached friends
	/// are used only when both the HasSavedCachedFriends and PlayFabId keys exist; otherwise the
	/// list holds just a local You user.
	/// </summary>
	public void loadCachedFriends(){
		if(cachedFriendsLoaded){
			return;
		}
		clearUsers();
		cachedFriendsLoaded = true;
		PFUser you = null;
		if(PlayerPrefs.HasKey("HasSavedCachedFriends") && PlayerPrefs.HasKey("PlayFabId")){
			UserData user = DataWriter.GetCachedVals();

			if(user == null){ //just self
				
				you = CacheUser.CreateCacheUser(null, null, string.Empty, "You", true, false);
				addPFUser(you);
			} else {
				string pfId = PlayerPrefs.GetString("PlayFabId");
				foreach(KeyValuePair<string, string> entry in user.names){
					string dictPfId = entry.Key;
					string dictName = entry.Value;
					Dictionary<string,string> dictHome = null;
					Dictionary<int, int> dictPlayer = null;
					// Your own cached entry is skipped here and re-added after the loop; a friend
					// missing either home data or player data is left out entirely.
					if(dictPfId != pfId){
						if(user.homeData.ContainsKey(dictPfId)){
							dictHome = user.homeData[dictPfId];
						} else {
							continue;
						}
						if(user.playerData.ContainsKey(dictPfId)){
							dictPlayer = user.playerData[dictPfId];
						} else {
							continue;
						}

						addPFUser(CacheUser.CreateCacheUser(dictHome, dictPlayer, dictPfId, dictName, false, true));
					}
				}
				//end for
				you = CacheUser.CreateCacheUser(null, null, pfId, "You", true, true);
				addPFUser(you);
			}
		} else {
			you = CacheUser.CreateCacheUser(null, null, string.Empty, "You", true, false);
			addPFUser(you);

		}

		//generate crown scores
		cachedFriendsLoaded = true;
		// Every user gets a crown score, and addUserScore fires the crown callbacks once the
		// number of scored users equals the list size.
		foreach (PFUser p in friendList) {
			addUserScore(p);
		}
		runCallbacks();
		loadingUsers = false;
	}
	/// <summary>
	/// Each waiting action runs once and the list is then replaced, so actions added later wait for
	/// the next load.
	/// </summary>
	public void runCallbacks(){
		foreach(System.Action ac in notifyLoaded){
			ac();
		}
		created = true;
		notifyLoaded = new List<System.Action>();
	}
	public void Update () {
		
	}
	/// <summary>
	/// Does nothing when not logged in or while an earlier queue is still pending;
	/// refreshDataBatches, passed to the updater as its callback, empties that queue.
	/// </summary>
	public static void SetAllDataInBatches(){
		if (!PlayFabControl.isLoggedIn) {
			return;
		}
		if(dataBatches.Count > 0){
			return;
		}
		Dictionary<string,int> cItems = HouseBuilder.getCompletedItems();
		Dictionary<string,string> dataSet = new Dictionary<string, string>();


		string lastHouse = string.Empty;
		if(PlayerPrefs.HasKey("PFDataSentHBData")){
			lastHouse = PlayerPrefs.GetString("PFDataSentHBData");
		}
		//update completed house items
		string hBComplete = string.Empty;
		int hbItemCount = 0;
		foreach(BuildingGroup bg in System.Enum.GetValues(typeof(BuildingGroup))){
			for(int i = 0;i<3;i++){
				if(PlayerPrefs.HasKey(bg.ToString() + "_" + i + "_complete")){
					hBComplete += HouseBuilder.getShortFormFromBuildingGroup(bg) + "=" + i + ",";
					hbItemCount++;
				}
			}
		}
		// House items form short-form=index pairs joined by commas, and are sent only when they
		// differ from the string saved under PFDataSentHBData; the comparison adds a comma to the
		// saved string because the trailing comma is not yet cut.
		if(hbItemCount > 0 && !hBComplete.Equals(lastHouse + ",")){
			hBComplete = hBComplete.Substring(0,hBComplete.Length-1);
			dataSet = addToDataSet(dataSet, "HBData", hBComplete);
		}
		//level batches
		for(int i = 0;i<16;i++){
			string levelBatch = string.Empty;
			if(GameData.getGameData().getCurrentLevel() >= i*10){

				levelBatch = getLevelBatch(i);
				
				if(!PlayerPrefs.HasKey("PFLB" + i) || PlayerPrefs.GetString("PFLB" + i) != levelBatch){
					if(levelBatch.Length > 0){
						dataSet = addToDataSet(dataSet, "LB" + i, levelBatch);
					}
				}
			}
		}
		// Any keys left below the five-key threshold form the last batch.
		if(dataSet.Count > 0){
			dataBatches.Enqueue(dataSet);
		}
	
		GameObject batchPref = Resources.Load("PFBatchUpdator") as GameObject;
		GameObject batchUpdater = Instantiate(batchPref);
		batchUpdater.GetComponent<PlayFabBatchUpator>().processBatch(dataBatches, refreshDataBatches);
	}


	public static void refreshDataBatches(){
		dataBatches = new Queue<Dictionary<string, string>>();
	}


	/// <summary>
	/// On reaching five entries, the full set is queued and a fresh dictionary is returned, so
	/// callers must keep the return value; a duplicate key throws.
	/// </summary>
	static Dictionary<string, string> addToDataSet(Dictionary<string, string> current, string key, string val){
		current.Add(key,val);
		if(current.Count >= 5){
			dataBatches.Enqueue(current);
			current = new Dictionary<string, string>();
		}
		return current;
	}

	/// <summary>
	/// Builds level-score pairs for the saved levels in one block of ten; with Level10 at 300 and
	/// Level12 at 150, block 1 gives 10-300,12-150. Unsaved levels are skipped and a trailing comma
	/// is removed, so an empty string means no level in the block is saved.
	/// </summary>
	public static string getLevelBatch(int startVal){
		string levelBatch = string.Empty;
		startVal *= 10;
		for(int i = startVal;i<startVal+10;i++){
			int val = 0;
			if(PlayerPrefs.HasKey("Level" + i)){
				val = PlayerPrefs.GetInt("Level" + i);
			} else {
				continue;
			}
			if(i >= startVal + 9){
				levelBatch += i + "-" + val;
			} else {
				levelBatch += i + "-" + val + ",";
			}
		}
		if(levelBatch.Length > 0){
			if(levelBatch[levelBatch.Length-1] == ','){
				levelBatch = levelBatch.Substring(0,levelBatch.Length-1);
			}
		}
		return levelBatch;
	}

	 
	public void inviteFriends(){ 
		FacebookController.Invite("Invite friends", "Come and play Pop Pop Penguin with me!");
	}
	

	/// <summary>
	/// friendList is null until clearUsers creates it, so clearUsers must run first.
	/// </summary>
	public void addPFUser(PFUser pf){
		friendList.Add(pf);
	}

	public void addUserScore(PFUser pf){
		scoresAdded++;
		addScore (null, pf);
		if(scoresAdded == friendList.Count){
			notifyCrownCallbacks();
		}
	}

	/// <summary>
	/// Level by level from 0, the user joins a level's leaders when tied with one of them, or
	/// replaces them all when scoring higher than one of them. The scan stops at the first level
	/// the user lacks; with leaders at 500, a 600 becomes the sole leader and a 500 joins them.
	/// </summary>
	private void addScore(FriendItem fi, PFUser pf){
		MixUser current = new MixUser(fi, pf);
		if(current.isYou()){
			youMixUser = current;
		}
		for(int i = 0;i<GameData.MAX_LEVEL;i++){
			if(!current.hasLevel(i)){
				return;
			}
			if(!topList.ContainsKey(i)){
				topList.Add (i, new HashSet<MixUser>());
				topList[i].Add(current);
			} else {
				bool EqualOnLevel = false;
				bool HigherThanLevel = false;
				foreach(MixUser holder in topList[i]){
					if(current.getLevelScore(i) == holder.getLevelScore(i)){
						EqualOnLevel = true;
					} else if(current.getLevelScore(i) > holder.getLevelScore(i)){
						HigherThanLevel = true;
					}
				}
				if(EqualOnLevel){
					topList[i].Add (current);
				} else if(HigherThanLevel){
					topList[i] = new HashSet<MixUser>();
					topList[i].Add (current);
				}
			}
		
		}
	}

	/// <summary>
	/// Friend-item scores enter topList only here, after all users have been scored; the callbacks
	/// then run once and are cleared.
	/// </summary>
	private void notifyCrownCallbacks(){
		addAnimFriendScores();
		foreach(System.Action ac in crownCallbacks){
			ac();
		}
		crownCallbacks = new List<System.Action>();
		crownLoadingDone = true;
	}

	public static void resetCrownCallbacks(){
		crownCallbacks = new List<System.Action>();
	}
	public void addAnimFriendScores(){
		for(int i = 0;i<animFriends.Length;i++){
			addScore(animFriends[i], null);
		}
	}
	public void setCrownLoading(bool val){
		crownLoadingDone = val;
	}
	public void clearUsers(){
		friendList = new List<PFUser>();
		scoresAdded = 0;
		crownLoadingDone = false;
		topList = new Dictionary<int, HashSet<MixUser>>();
	}
	public List<PFUser> getFriendList(){
		return friendList;
	}
	/// <summary>
	/// lev is zero-based while the level assets are one-based, so lev 0 loads Levels/Level1ngen;
	/// each result is cached so each asset is loaded only once.
	/// </summary>
	public int getGoldScore(int lev){
		lev++;
		if(goldScoreDict.ContainsKey(lev)){
			return goldScoreDict[lev];
		}
		GameObject level = Resources.Load("Levels/Level" + lev + "ngen") as GameObject;
		LevelControl lc = level.GetComponent<LevelControl>();
		goldScoreDict.Add(lev, lc.goldStarBouncePoints);
		return lc.goldStarBouncePoints;

	}
}
