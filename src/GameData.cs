/*
 * Keeps the player's saved progress and currencies in PlayerPrefs and mirrors the counts in fields
 * on one persistent GameData object, which other code reaches through the static gameData field.
 * Awake keeps the first instance alive across scene loads, destroys later copies, creates the
 * callback lists and then loads the counts from storage. init later works out the current level
 * from the saved per-level scores. The methods that change gems, star power or powerups write
 * PlayerPrefs and invoke the registered callbacks, and most then save. Lives are stored as a count
 * plus a lost_live timestamp in ticks, from which one life comes back every thirty minutes and a
 * lives-full notification is scheduled.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class GameData : MonoBehaviour
{
	public const string VERSION = "8.6";
	public GoogleAnalyticsV3 googleAnalytics;
	public const int MAX_LEVEL = 160;
	public static int FIRE_COST = 24;
	public static int LIGHTNING_COST = 32;
	public const int MAX_LIVES = 5;
	public const int TIME_MOVE_COST = 9;
	public const int LIVES_COST = 14;


	/// <summary>
	/// Time to regain one life; GetLives, GetLifeIncrement, GetTimeToLife and the notification time
	/// all count in whole multiples of it.
	/// </summary>
	private static readonly TimeSpan LIFE_WAIT_TIME = new TimeSpan(0,30,0);
	private static string PLAYER_COINS = "PlayerCoins";
	private static string PLAYER_GEMS = "PlayerGems";
	/// <summary>
	/// Static, so it outlives the destroyed duplicates and records that a GameData has already
	/// taken the singleton role.
	/// </summary>
	private static bool instantiated = false;


	public int currentLevel;
	public static string BOSS_40_TUT = "Boss40Tut";
	public static string BOSS_100_TUT = "Boss100Tut";
	public static string DRAGON_INTRO_TUT = "DragonIntroTut";
	public static string BOSS_140_TUT = "Boss140Tut";
	public float coinDropChance;
	public int soundVolume;
	public int musicVolume;
	private bool toNextLevel;
	private int applyBonusLevel;
	/// <summary>
	/// Listeners told the new life count after UseLife and RefillLives; Awake replaces the list, so
	/// anything added before it is dropped.
	/// </summary>
	public static List<LifeUpdate> lifeUpdateList = new List<LifeUpdate>();
	public delegate void CurrencyUpdate(int gems, int coins);
	public delegate void PowerupUpdate (PowerupType type, int amount);

	/// <summary>
	/// Subscribers invoked with (gemCount, starPowerCount) on each gem or star power change; the
	/// loops here walk it by index, so it must exist before any of them run.
	/// </summary>
	[HideInInspector]
	public List<CurrencyUpdate> onCurrencyUpdate ;
	[HideInInspector]
	public List<PowerupUpdate> onPowerupUpdate;

	/// <summary>
	/// Zero-based level indices, compared against currentLevel and against the level passed to
	/// registerLevelComplete.
	/// </summary>
	public static int fireUnlock = 13;
	public static int lightningUnlock = 69;
	public static int iceUnlock = 19;
	public static int heartUnlock = 40;
	public static int natureUnlock = 60;

	public static string FIRE_UNLOCKED = "FireUnlocked";
	public static string ICE_UNLOCKED = "IceUnlocked";
	public static string LIGHTNING_UNLOCKED = "LightningUnlocked";
	public static string HEART_UNLOCKED = "HeartUnlocked";
	public static string NATURE_UNLOCKED = "NatureUnlocked";

	int gemCount;
	int coinCount;
	int starPowerCount;
	int pandaCount;
	int redBirdCount;
	public int fireCount;
	int iceCardCount;
	int lightningCount;
	int heartCardCount;
	int natureCardCount;
	public int TEST_FIRE_CARDS;
	public int TEST_ICE_CARDS;
	public int TEST_LIGHT_CARDS;
	public int TEST_HEART_CARDS;
	public int TEST_NATURE_CARDS;


	public static GameData gameData;

	private void Awake()
	{
		Application.targetFrameRate = 60;
		DontDestroyOnLoad(this);
		// A GameData from an earlier scene already exists, so this copy removes itself and its
		// object instead of replacing the stored instance.
		if (instantiated)
		{
			Destroy (gameObject);
			Destroy (this);
		}
		else
		{

			instantiated = true;
			
			gameData = this;
			
			onCurrencyUpdate = new List<CurrencyUpdate>();
			onPowerupUpdate = new List<PowerupUpdate>();

			
			lifeUpdateList = new List<LifeUpdate>();

			if(!PlayerPrefs.HasKey("VERSION"+VERSION))
				PlayerPrefs.SetString("VERSION"+VERSION,VERSION);
      
			// Runs once per install: the FirstAmountsGiven flag stops the starting 30 gems and
			// zero star power from being granted again.
			if (!PlayerPrefs.HasKey("FirstAmountsGiven"))
			{
				PlayerPrefs.SetInt("GemCount", 30);
				PlayerPrefs.SetInt("StarPowerCount", 0);
				PlayerPrefs.SetString("FirstAmountsGiven", "true");
				PlayerPrefs.Save();
			}
			// Must follow the creation of the callback lists, because StoreInitialised iterates
			// onCurrencyUpdate.
			StoreInitialised();
			
			Screen.orientation = ScreenOrientation.Portrait;
		}
	}
	
	public void initStat()
	{
	}
	
	
	public static GameData getGameData()
	{
		return gameData;
	}

	public bool startSceneDone;
	public bool initDone = false;
	/// <summary>
	/// Works out currentLevel from saved scores once per instance; the initDone flag makes later
	/// calls return at once.
	/// </summary>
	public void init()
	{
		if (initDone)
		{
			return;
		}

		initDone = true;
		
		toNextLevel = false;
		applyBonusLevel = -1;
		currentLevel = -1;
		GameController gameController = GameController.getGameController();
		// Walks Level0, Level1 and so on, stopping at the first missing key, so currentLevel ends
		// as the last level of the unbroken completed run. Example: keys for 0, 1 and 2 but not 3
		// give 2, then 3 after the increment; no keys give -1, then 0.
		for (int i = 0; i < GameData.MAX_LEVEL; i++)
		{
			if (PlayerPrefs.HasKey ("Level" + i))
			{
				currentLevel = i;
			}
			else
			{
				break;
			}
		}
		currentLevel += 1; //one further then the completed level.
		
		gameData = this; 
		// Fresh lists drop every callback registered before init ran.
		onCurrencyUpdate = new List<CurrencyUpdate>();
		onPowerupUpdate = new List<PowerupUpdate>();

	}
	
	/// <summary>
	/// Reloads gems, star power and powerup counts from storage and tells subscribers; it also
	/// picks up values written by setGems or setPowerups, which touch only PlayerPrefs.
	/// </summary>
	public void StoreInitialised()
	{
		LoadGemCounts();
		LoadPowerupCounts();
		for (int i=0;i<onCurrencyUpdate.Count;i++)
		{
			
			// Star power goes in the delegate's coins slot, as in every currency callback loop in
			// this class.
			onCurrencyUpdate[i].Invoke (gemCount, starPowerCount);
		}
	}
	
	private void LoadGemCounts()
	{
		gemCount=PlayerPrefs.GetInt("GemCount");
		starPowerCount = PlayerPrefs.GetInt("StarPowerCount");
		if(GameController.getGameController()!=null)
			GameController.getGameController().updateGemCoinLabels(gemCount, starPowerCount);
		
	}



	private void LoadPowerupCounts()
	{
		// A missing key leaves the field at its current value instead of resetting it to zero.
		if (PlayerPrefs.HasKey("FirePowerupCount"))
		{
			fireCount = PlayerPrefs.GetInt("FirePowerupCount");
		}
		
		if (PlayerPrefs.HasKey("LightningPowerupCount"))
		{
			lightningCount = PlayerPrefs.GetInt("LightningPowerupCount");
		}
	}
	
	/// <summary>
	/// Records a finished level: marks a first-time completion for the next-level flow, stores the
	/// score when it advances progress or beats the saved one, grants one-time tutorial rewards and
	/// logs the event.
	/// </summary>
	public void registerLevelComplete(int level, int score)
	{

		if (!PlayerPrefs.HasKey ("Level" + level))
		{
			// Only a level with no saved score yet arms applyBonusLevel and toNextLevel, which
			// goToNextLevel checks.
			applyBonusLevel = level;
			toNextLevel=true;
		}
		// Finishing the frontier level moves currentLevel up by one and saves its score as is; on
		// a replay the saved score is overwritten only by a strictly higher one.
		if (level == currentLevel)
		{
			
			currentLevel += 1;
			
			PlayerPrefs.SetInt("Level" + level, score);
			PlayerPrefs.Save();
		}
		else if (PlayerPrefs.HasKey ("Level" + level) && score > PlayerPrefs.GetInt ("Level" + level))
		{
			PlayerPrefs.SetInt ("Level" + level, score);
			PlayerPrefs.Save();
		}


		// The TutRewardGiven flags make each grant of 2 powerups happen once, even if the unlock
		// level is completed again.
		if (level == fireUnlock && !PlayerPrefs.HasKey("FireTutRewardGiven"))
		{
			PlayerPrefs.SetString("FireTutRewardGiven", "True");
			addFire (2);
		}

		if (level == lightningUnlock && !PlayerPrefs.HasKey("LightningTutRewardGiven"))
		{
			PlayerPrefs.SetString("LightningTutRewardGiven", "True");
			addLightning(2);
		}

		PlayerPrefs.Save();

		// Levels are zero-based here, so the analytics text uses level+1; level 0 is reported as
		// Level 1.
		googleAnalytics.LogEvent("Level Complete", "Complete Level " + (level+1), "Level " + (level+1), score);
		
		clearHeartsPush();
	}

	public int getLevelScore(int lev)
	{
		if (PlayerPrefs.HasKey("Level"+lev))
		{
			return PlayerPrefs.GetInt("Level" + lev);
		}
		// -1 marks a level with no saved score.
		return -1;
	}

	/// <summary>
	/// True only with three stars and no BonusAppliedLevel key for that level; the key itself is
	/// not written here.
	/// </summary>
	public bool canApplyBonusCoins(int level, GameController gm)
	{
		if (gm.threeStarsReached() && !PlayerPrefs.HasKey("BonusAppliedLevel" + level))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True only for the level that registerLevelComplete marked as first-time, and only while
	/// toNextLevel is still set.
	/// </summary>
	public bool goToNextLevel(int level)
	{
		if (level == applyBonusLevel && toNextLevel)
		{
			return true;
		}
		return false;
	}

	public bool getToNextLevel()
	{
		return toNextLevel;
	}
	/// <summary>
	/// Each tutorial check is a currentLevel window plus a not-yet-seen PlayerPrefs key: 40 to 59
	/// here, exactly 140, 100 to 101 and 120 to 121 below.
	/// </summary>
	public bool showBoss40()
	{
		if (currentLevel >= 40 && currentLevel < 60 && !PlayerPrefs.HasKey (BOSS_40_TUT)) //go to the boss level.
		{
			return true;
		}
		return false;
	}

	public bool showBoss140()
	{
		if (currentLevel >= 140 && currentLevel < 141 && !PlayerPrefs.HasKey (BOSS_140_TUT))
		{
			return true;
		}
		return false;
	}

	public bool showBoss100()
	{
		if (currentLevel >= 100 && currentLevel < 102 && !PlayerPrefs.HasKey (BOSS_100_TUT))
		{
			return true;
		}
		return false;
	}

	public bool showDragonIntro()
	{
		if (currentLevel >= 120 && currentLevel < 122 && !PlayerPrefs.HasKey (DRAGON_INTRO_TUT))
		{
			return true;
		}
		return false;
	}

	public void setToNewLevel		(bool val)
	{
		toNextLevel = val;
	}


	/// <summary>
	/// Changes the in-memory count and writes that value back, unlike addGems, which adds to the
	/// stored value; subscribers get the new total tagged FIRE_FORCE.
	/// </summary>
	public void addFire(int add)
	{
		fireCount += add;
		
		PlayerPrefs.SetInt("FirePowerupCount", fireCount);

		for (int i = 0; i < onPowerupUpdate.Count; i++)
		{
			onPowerupUpdate[i].Invoke(PowerupType.FIRE_FORCE, fireCount);
		}

		PlayerPrefs.Save();

	}

	
	public void addLightning(int add)
	{
		lightningCount += add;
		PlayerPrefs.SetInt("LightningPowerupCount", lightningCount);

		for (int i = 0; i < onPowerupUpdate.Count; i++)
		{
			onPowerupUpdate[i].Invoke(PowerupType.LIGHTNING_BEAM, lightningCount);
		}
		
		PlayerPrefs.Save();
	}

	public void addGems(int gems)
	{
		// The stored total is computed from the saved GemCount rather than from gemCount, so
		// storage and field each move by the same amount; subscribers see the field value.
		int savedGems = PlayerPrefs.GetInt("GemCount");
		int total = savedGems + gems; 
		PlayerPrefs.SetInt("GemCount", total);
		gemCount += gems;
		
		
		for (int i = 0; i < onCurrencyUpdate.Count; i++)
		{
			
			onCurrencyUpdate[i].Invoke(gemCount, starPowerCount);
		}
		PlayerPrefs.Save();
	}
	public void spendGems(int amountToSpend)
	{
		int savedGems = PlayerPrefs.GetInt("GemCount");
		int total = savedGems - amountToSpend; 
		PlayerPrefs.SetInt("GemCount", total);
		gemCount -= amountToSpend;
		
		
		for (int i = 0; i < onCurrencyUpdate.Count; i++)
		{
			
			onCurrencyUpdate[i].Invoke(gemCount, starPowerCount);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Also refreshes the GameController labels when one exists; giveStarPower makes the same
	/// change without that refresh.
	/// </summary>
	public void addStarPower(int sp)
	{
		starPowerCount += sp;

		for (int i = 0; i < onCurrencyUpdate.Count; i++)
		{
			
			onCurrencyUpdate[i].Invoke(gemCount, starPowerCount);
		}
		PlayerPrefs.SetInt("StarPowerCount", starPowerCount);
		if(GameController.getGameController()!=null)
			GameController.getGameController().updateGemCoinLabels(gemCount, starPowerCount);
		PlayerPrefs.Save();
	}

	public void setStarPower(int amount)
	{
		PlayerPrefs.SetInt("StarPowerCount", amount);
		PlayerPrefs.Save();
		starPowerCount = amount;
		for (int i = 0; i < onCurrencyUpdate.Count; i++)
		{
			onCurrencyUpdate[i].Invoke(gemCount, starPowerCount);
		}
	}

	/// <summary>
	/// Writes storage only; gemCount and subscribers stay unchanged until LoadGemCounts runs
	/// through StoreInitialised.
	/// </summary>
	public void setGems(int amount)
	{
		PlayerPrefs.SetInt("GemCount", amount);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets both stored powerup counts to the same amount; the fields change only when
	/// LoadPowerupCounts runs.
	/// </summary>
	public void setPowerups(int amount)
	{
		PlayerPrefs.SetInt("FirePowerupCount", amount);
		PlayerPrefs.SetInt("LightningPowerupCount", amount);
		PlayerPrefs.Save();
	}

	public void useStarPower(int sp)
	{
		starPowerCount -= sp;

		for (int i = 0; i < onCurrencyUpdate.Count; i++)
		{
			
			onCurrencyUpdate[i].Invoke(gemCount, starPowerCount);
		}
		PlayerPrefs.SetInt("StarPowerCount", starPowerCount);
		if(GameController.getGameController()!=null)
			GameController.getGameController().updateGemCoinLabels(gemCount, starPowerCount);
		PlayerPrefs.Save();
	}

	public void giveStarPower(int spCount)
	{
		starPowerCount+=spCount;
		PlayerPrefs.SetInt("StarPowerCount",starPowerCount);
		for (int i = 0; i < onCurrencyUpdate.Count; i++)
		{
			
			onCurrencyUpdate[i].Invoke(gemCount, starPowerCount);
		}
		PlayerPrefs.Save();
	}

	public int getHomeUnlockLevel()
	{
		return HomeLevelOpen;
	}

	public bool canPurchaseBuilding(BuildingGroup bg)
	{
		return true;
	}

	public bool canSpendCoins(int amount)
	{
		return (amount <= coinCount);
	}

	public bool canSpendGems(int amount)
	{
		return (amount <= gemCount);
	}


	/// <summary>
	/// A continue costs TIME_MOVE_COST plus the extra, so addGems 3 spends 12.
	/// </summary>
	public void buyContinue(int addGems)
	{
		spendGems(TIME_MOVE_COST + addGems);
	}

	void updateGems()
	{
		for (int i = 0; i < onCurrencyUpdate.Count; i++)
		{
			
			onCurrencyUpdate[i].Invoke(gemCount, starPowerCount);
		}
	}

	public void giveCards(CardType ctype, int amount)
	{
		LoadPowerupCounts();
	}
	
	public void useCard(CardType ctype)
	{
	}

	/// <summary>
	/// Takes one fire powerup from the field and storage, then notifies powerup subscribers.
	/// </summary>
	public void useFirePenguin()
	{
		fireCount--;
		PlayerPrefs.SetInt("FirePowerupCount", fireCount);
		for (int i = 0; i < onPowerupUpdate.Count; i++)
		{
			onPowerupUpdate[i].Invoke(PowerupType.FIRE_FORCE, fireCount);
		}
		PlayerPrefs.Save();
	}
	public void useLightningPenguin()
	{
		lightningCount--;
		PlayerPrefs.SetInt("LightningPowerupCount", lightningCount);

		for (int i = 0; i < onPowerupUpdate.Count; i++)
		{
			onPowerupUpdate[i].Invoke(PowerupType.LIGHTNING_BEAM, lightningCount);
		}
		PlayerPrefs.Save();
	}


	private void SaveCurrency()
	{
		PlayerPrefs.Save();
	}

	public int getRedBirdCount()
	{
		return redBirdCount;
	}

	public int getPandaCount()
	{
		return pandaCount;
	}

	public int getPlayerCoins()
	{
		return coinCount;
	}

	public int getPlayerGems()
	{
		return gemCount;
	}

	public int getFirePowerupCount()
	{
		return fireCount;
	}

	public int getLightningPowerupCount()
	{
		return lightningCount;
	}

	public int getGemCount()
	{
		return gemCount;
	}

	public int getStarPowerCount()
	{
		return starPowerCount;
	}

	public void reset()
	{
		onCurrencyUpdate = new List<CurrencyUpdate>();
		
		onPowerupUpdate = new List<PowerupUpdate>();
	}

	public int getCurrentLevel()
	{
		return currentLevel;
	}

	public int getSoundVolume()
	{
		return soundVolume;
	}

	public int getMusicVolume()
	{
		return musicVolume;
	}

	/// <summary>
	/// Applies any time-based recovery before returning, so a call can also rewrite lives and
	/// lost_live in PlayerPrefs.
	/// </summary>
	public int GetLives()
	{
		if (!PlayerPrefs.HasKey("lives"))
		{
			// The first call on an install starts the player at MAX_LIVES.
			PlayerPrefs.SetInt("lives", MAX_LIVES);
			PlayerPrefs.Save();
			return MAX_LIVES;
		}

		int lifeAmount = PlayerPrefs.GetInt("lives");

		if (lifeAmount < MAX_LIVES)
		{
			if(PlayerPrefs.HasKey("lost_live"))
			{
				//Calculate lives increment
				int lifeIncrement = GetLifeIncrement();

				lifeAmount += lifeIncrement;
				
				// Reaching the cap ends the recovery timer, so the next UseLife starts a new one.
				if (lifeAmount >= MAX_LIVES)
				{
					//Ok, sweet, they have more than max lives
					PlayerPrefs.DeleteKey("lost_live");
					lifeAmount = MAX_LIVES;
				}
				else
				{
					//Adjust the time, such as, couple the time, last time went to the next time
					DateTime SavedTime = new DateTime(Convert.ToInt64(PlayerPrefs.GetString("lost_live")));
					
					//We need to update our "lost_live" date/time so the restore time works...
					TimeSpan span = new TimeSpan(GetLifeWaitTime().Ticks * lifeIncrement);
					DateTime newTime = SavedTime + span;
					PlayerPrefs.SetString("lost_live", Convert.ToString(newTime.Ticks));
				}
				
				PlayerPrefs.SetInt("lives", lifeAmount);
				PlayerPrefs.Save();
				return lifeAmount;
			}
			else
			{
				//Something is VERY VERY bad...
				Debug.LogError("Something horrendously bad happened, this should not be possible");
				// With no lost_live timer no recovery can be worked out, so lives are reset to
				// full.
				PlayerPrefs.SetInt("lives", MAX_LIVES);
				PlayerPrefs.Save();
				return MAX_LIVES;
			}
		}
		// Stored counts at or above MAX_LIVES are reported as exactly MAX_LIVES.
		return MAX_LIVES;
	}

	private TimeSpan GetLifeWaitTime()
	{
		return LIFE_WAIT_TIME;
	}

	/// <summary>
	/// Counts whole wait intervals since lost_live by repeated subtraction.
	/// </summary>
	private int GetLifeIncrement()
	{
		if (!PlayerPrefs.HasKey("lost_live"))
		{
			return 0;
		}

		long lastLifeSaved = Convert.ToInt64(PlayerPrefs.GetString("lost_live"));
		
		DateTime lastLifeSavedTime = new DateTime(lastLifeSaved);
		
		TimeSpan timeOfSaveToNow = DateTime.Now - lastLifeSavedTime;
		
		int lifeIncrement = 0;
		while (timeOfSaveToNow.Ticks > 0)
		{
			timeOfSaveToNow -= GetLifeWaitTime();
			lifeIncrement++;
		}
		
		// The loop yields the number of intervals rounded up, so after subtracting one a 65-minute
		// gap gives 2 and exactly 60 minutes gives 1; a zero or negative gap gives -1, clamped to
		// 0.
		lifeIncrement--;
		
		if (lifeIncrement < 0)
		{
			lifeIncrement = 0;
		}

		return lifeIncrement;
	}

	/// <summary>
	/// Time left until the next life, or zero when no timer is running.
	/// </summary>
	public TimeSpan GetTimeToLife()
	{
		if (!PlayerPrefs.HasKey("lost_live"))
		{
			return new TimeSpan(0,0,0);
		}

		long lastLifeSaved = Convert.ToInt64(PlayerPrefs.GetString("lost_live"));
		
		DateTime lastLifeSavedTime = new DateTime(lastLifeSaved);
		TimeSpan timeOfSaveToNow = DateTime.Now - lastLifeSavedTime;

		if (timeOfSaveToNow.Ticks < 0) //less than 0, something weird happened, in this case we are returning max time of min lives left.
		{
			// A lost_live in the future returns its distance from now plus one full wait.
			TimeSpan absoluteTime = new TimeSpan(Math.Abs(timeOfSaveToNow.Ticks));
			return (absoluteTime + GetLifeWaitTime());
		}
		
		
		// Reduces the gap to its remainder within one interval. Example: 65 minutes ends at -25,
		// adding 30 gives 5, so 25 minutes are returned; exactly 60 minutes returns zero.
		while (timeOfSaveToNow.Ticks > 0)
		{
			timeOfSaveToNow -= GetLifeWaitTime();
		}
		timeOfSaveToNow += GetLifeWaitTime();
		return GetLifeWaitTime() - timeOfSaveToNow;
	}
	
	/// <summary>
	/// Spends a life if one is left and returns whether it did; the level argument is used only in
	/// the analytics text. Example: with 3 lives before the call, 2 remain and the notification is
	/// set for lost_live plus three waits, 90 minutes.
	/// </summary>
	public bool UseLife(int level)
	{
		// GetLives runs first so recovered lives are counted before one is taken.
		int lifeAmount = GetLives();
		level += 1; //Time for backward compatability, for some reason, the old system produced a setup where the current level was one less then
		//both game data and the analytics actual current level
		
		if (lifeAmount <= 0)
		{
			Debug.Log("Returning false in use lives");
			return false; //FAIL!
		}

		//Add the lost_live key if it doesn't exist
		if (!PlayerPrefs.HasKey("lost_live"))
		{
			// The timer is set only when none is running, so recovery counts from the first life
			// lost since the lives were last full.
			long timeLost = DateTime.Now.Ticks;
			PlayerPrefs.SetString("lost_live", Convert.ToString(timeLost));
		}
		
		//Set save the lives
		PlayerPrefs.SetInt("lives", lifeAmount - 1);
		PlayerPrefs.Save();
		// The lives-full reminder: one life back per wait from lost_live.
		doHeartsPush(new DateTime(Convert.ToInt64(PlayerPrefs.GetString("lost_live"))) + new TimeSpan(GetLifeWaitTime().Ticks * (MAX_LIVES - lifeAmount + 1)));
		
		// Each listener's GetLives call may run recovery again before it reads the count.
		foreach (LifeUpdate lifeUpdate in lifeUpdateList)
		{
			lifeUpdate.updateLife(GetLives());
		}
		
		googleAnalytics.LogEvent("Level Fail", "Fail Level " + (level), "Level " + (level), 0);

		return true;
	}

	/// <summary>
	/// Schedules the lives-full notification through UniPushScript and stores its time and when it
	/// was set; an existing schedule is replaced only if it was set more than 12 minutes ago.
	/// </summary>
	void doHeartsPush(DateTime recoverTime)
	{

		//Using Datetime and PlayerPrefs preferentially over Playerprefs pushes here because they always return true in the editor. While PlayerPrefs DateTimes
		//do not, and cause errors in the editor. For testing, this is the best case.
		try
		{
			if (PlayerPrefs.HasKey("HeartPushNotificationSet"))
			{
				string savedRecoverTimeTicks = PlayerPrefs.GetString("HeartPushNotificationSet");
				long ticks = Convert.ToInt64(savedRecoverTimeTicks);
				DateTime lastPushRecTime = new DateTime(ticks);
				TimeSpan recTimeCheck = lastPushRecTime - DateTime.Now;
				{
					string lastSet = PlayerPrefs.GetString("LastHeartNotificationSetTime");
					long lastSetTicks = Convert.ToInt64(lastSet);
					DateTime lastSetDate = new DateTime(lastSetTicks);
					if ((DateTime.Now - lastSetDate).TotalMinutes > 12)
					{
						UniPushScript.SetupHeartNotification ("Lives full", "Your lives are back, come and play!", recoverTime);
						PlayerPrefs.SetString("HeartPushNotificationSet", recoverTime.Ticks.ToString());
						PlayerPrefs.SetString("LastHeartNotificationSetTime", DateTime.Now.Ticks.ToString());
					}
				}
			}
			else
			{
				UniPushScript.SetupHeartNotification ("Lives full", "Your lives are back, come and play!", recoverTime);
				PlayerPrefs.SetString("HeartPushNotificationSet", recoverTime.Ticks.ToString());
				PlayerPrefs.SetString("LastHeartNotificationSetTime", DateTime.Now.Ticks.ToString());
			}
		}
		catch (Exception ex)
		{
			// A failure, such as stored ticks that do not parse, is logged and ends the call
			// without rescheduling.
			Debug.Log("exception in hearts push " + ex.ToString());
		}
	}

	public void clearHeartsPush()
	{
	}

	/// <summary>
	/// Deleting lost_live stops recovery timing, so GetLives reads the stored full count directly.
	/// </summary>
	public void RefillLives()
	{
		//Remove the lost_live key
		PlayerPrefs.DeleteKey("lost_live");
		PlayerPrefs.SetInt("lives", MAX_LIVES);
		PlayerPrefs.Save();

		googleAnalytics.LogEvent("Refill Lives", "Life Refill", "Life Refill", 1);
		
		foreach (LifeUpdate lifeUpdate in lifeUpdateList)
		{
			lifeUpdate.updateLife(GetLives());
		}
	}

	/// <summary>
	/// Tested in order against the unlock levels; with the current values at most one of them
	/// matches.
	/// </summary>
	public CardType getCardUnlockType(int lev)
	{
		if (lev == fireUnlock)
		{
			return CardType.FIRE_CARD;
		}
		if (lev == iceUnlock)
		{
			return CardType.ICE_CARD;
		}
		if (lev == lightningUnlock)
		{
			return CardType.LIGHTNING_CARD;
		}

		if (lev == heartUnlock)
		{
			return CardType.HEART_CARD;
		}

		if (lev == natureUnlock)
		{
			return CardType.NATURE_CARD;
		}

		return CardType.NONE;
	}

	/// <summary>
	/// Strictly greater, so a card counts as unlocked only once currentLevel has passed its unlock
	/// level: fire at 14, not 13. canUseFire and canUseLightning accept the unlock level itself.
	/// </summary>
	public bool checkUnlocked(CardType ctype)
	{
		if (ctype == CardType.FIRE_CARD)
		{
			return (currentLevel > fireUnlock);
		}

		if (ctype == CardType.HEART_CARD)
		{
			return (currentLevel > heartUnlock);
		}

		if (ctype == CardType.ICE_CARD)
		{
			return (currentLevel > iceUnlock);
		}
		if (ctype == CardType.LIGHTNING_CARD)
		{
			return (currentLevel > lightningUnlock);
		}

		if (ctype == CardType.NATURE_CARD)
		{
			return (currentLevel > natureUnlock);
		}
		return false;
	}

	/// <summary>
	/// Only fire and lightning entries are filled, from the in-memory counts.
	/// </summary>
	public Dictionary<CardType, CardValue> getCardCounts()
	{
		Dictionary<CardType, CardValue> toRet = new Dictionary<CardType, CardValue>();
		toRet.Add(CardType.FIRE_CARD, new CardValue(fireCount, CardType.FIRE_CARD));
		toRet.Add(CardType.LIGHTNING_CARD, new CardValue(lightningCount, CardType.LIGHTNING_CARD));
		return toRet;

	}

	public bool canUseFire()
	{
		return (currentLevel >= fireUnlock);
	}
	
	public bool canUseLightning()
	{
		return (currentLevel >= lightningUnlock);
	}

	public const int HomeLevelOpen = 3; //The final level to be reached before the initiation of the home tutorial.
	private const int SecondaryHomeLevel = 9; //The level you need to reach to play the secondary house tutorial
	public bool homeAreaUnlocked()
	{
		if (currentLevel >= HomeLevelOpen)
		{
			return true;
		}
		return false;
	}

	public bool goToHome()
	{
		if (currentLevel >= HomeLevelOpen && !PlayerPrefs.HasKey("HouseBuilderTutDone"))
		{
			return true;
		}

		return false;
	}

	public bool goToSecondaryHome()
	{
		
		// Requires the first house tutorial to be done, which goToHome requires not to be, so the
		// two never both return true.
		if (currentLevel >= SecondaryHomeLevel && PlayerPrefs.HasKey("HouseBuilderTutDone") && !PlayerPrefs.HasKey("SecondaryHouseTutDone"))
		{
			return true;
		}
		return false;
	}

	public bool toMaxTutorial()
	{
		// The done key is built from the number, so it reads 160TutorialDone.
		if (currentLevel >= MAX_LEVEL && !PlayerPrefs.HasKey(MAX_LEVEL + "TutorialDone"))
		{
			return true;
		}
		return false;
	}
	
	//Analytics
	public void logPurchase(string category, string action, string label, int value)
	{
		// The event is sent with the current level as its label; the label argument is not used.
		googleAnalytics.LogEvent(category, action, "Current Level " + currentLevel, value);
	}

	public void logEvent(string category, string action, string label, int value)
	{
		googleAnalytics.LogEvent (category, action, label, value);
	}
}
