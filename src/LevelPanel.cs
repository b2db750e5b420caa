/*
 * Prepares and animates the pre-level panel for a 1-based level number. setLevel picks the mode
 * art, star display, friend scores and which buttons appear. onShow and onHide then drive the
 * blackout, button bar, status panel and base tweens. The retry flag is kept in retrySet for
 * onShow. The nextPressed, retryPressed and hidden flags stop repeated taps or hides from acting
 * twice, and setLevel and onShow reset them. Powerup count changes reach the cards in currentCards
 * through the updateLabels listener.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using Facebook.Unity;

/*
 * The panel that is shown with either your current score,
 * or the l:evel goal score
 */
public class LevelPanel : Panel
{
	public TweenAlpha blackout;
	public PlatformLevels platLevels;
	public PowerupPurchasePanel powerupPurchPanel;
	public GameObject stars;
	public TextMeshPro label; //label for the level
	private GameController gameController;
	private int levelShown; //the last level that shown up
	private EventDelegate currentEv;
	public GameObject statusBar;

	public LevelPanelBase levelPanelBase;

	public TweenPosition starPos;
	public TweenPosition buttonPos;

	public GameObject powerupPanel;
	public GameObject pandaPowerup;
	public UILabel pandaPowerLabel;
	public GameObject redbirdPowerup;
	public UILabel redbirdPowerLabel;

	public UIGrid grid;
	public GameObject plusButtonPand;
	public GameObject plusButtonRed;

	public LevelControl levCont;
	public LevelPowerupPanel levelPowerupPanel;

	public GameObject powerupLabel;

	public TextMeshPro levelMode;

	public GameObject retryButton;
	public GameObject exitButton;
	public GameObject retryExitButton;

	public bool currentStateIsRetry;
	public bool ignoreMenuButton;

	public UITweener[] bounces;
	public GameObject[] goldStars;
	public Texture fullStar;
	public Texture emptyStar;
	public TweenPosition[] shutters;

	public UITexture mainModeImage;
	public UITexture modeText;

	public Texture[] mainTextures;
	public Texture[] nameTextures;

	public GameObject shineSpin;

	public GameObject hardLevelSet;

	public FriendLoader friendLoader;

	bool retrySet;
	public GameObject levelPanelFamily;



	/**
     * The number for the current level that will be shown
     * once I'm set to show again.
     * 
     * If retry is true, then I know I should show different buttons.
     */
	public void setLevel(int level, bool retry)
	{
        // GameData.reset empties the powerup update listeners at each level start, so the panel
        // registers again for each showing.
        init ();
		retrySet = retry;
		retryPressed = false;
		nextPressed = false;
		currentStateIsRetry = retry;
        currentCards = new List<CardControl> ();

		levelShown = level;
		label.text = "LEVEL " + level;

        stars.SetActive (true);

		label.gameObject.SetActive (true);

		buttonPos.gameObject.transform.localPosition = buttonPos.from;

		// level is 1-based here, while level controls, scores and friend data are indexed from 0,
		// hence level-1.
		levCont = GameController.getGameController().getLevelControl(level-1);


		// levelType indexes mainTextures and nameTextures, so both need entries 0 to 5. A boss
		// sets 1, or 5 beyond level 150. A breakable board, rocket or fixed level then overrides
		// that, so a fixed boss level 160 ends up as 4.
		int levelType = 0;
		if ((levCont).boss.Length > 0) { 
            if (level > 150) {
                levelType = 5;
            } else {
                levelType = 1;
            }
		}
		if ((levCont).breakableBoard != BreakableBoard.NONE) {
			levelType = 2;
		} else if ((levCont).rocketLevel) {
			levelType = 3;
		} else if ((levCont).fixedLevel) {
			levelType = 4;
		}
		if((levCont).hardLevel)
		{
			hardLevelSet.SetActive (true);
		}
		else
		{
			hardLevelSet.SetActive (false);
		}

		// Only the plain type 0 puts the spinning shine lower, at y 125.5 instead of 151.3.
		UnityEngine.Vector3 pos = shineSpin.transform.localPosition;
		if (levelType == 0) {
			shineSpin.transform.localPosition = new UnityEngine.Vector3 (pos.x, 125.5f, pos.z);
		} else {
			shineSpin.transform.localPosition = new UnityEngine.Vector3 (pos.x, 151.3f, pos.z);
		}
		mainModeImage.mainTexture = mainTextures [levelType];
		modeText.mainTexture = nameTextures [levelType];
		// The mode's name as the level announces it (GameController.runAnnounce).
		levelMode.text = levCont.rocketLevel ? "ROCKETEER!" : levCont.fixedLevel ? "MOVE MODE!" : levCont.moveMode ? "NON-STOP!" : levCont.climbingMode ? "CLIMB!" : "BLOCK DROP!";

		GameController.getGameController().platforms.statusPanel.gameObject.SetActive (true);

		// The onClick list is replaced rather than added to, so repeated setLevel calls leave
		// exactly one handler. That handler is retryButtonPressed on a retry and
		// platLevels.startGame otherwise.
		if (retry) {
			exitButton.gameObject.SetActive (false);
			retryExitButton.gameObject.SetActive (true);
			retryButton.GetComponent<UIButton>().onClick = new List<EventDelegate> ();

			EventDelegate.Add (retryButton.GetComponent<UIButton>().onClick, new EventDelegate.Callback(retryButtonPressed));
		} else {
			exitButton.gameObject.SetActive (true);
			retryExitButton.gameObject.SetActive (false);

			retryButton.GetComponent<UIButton>().onClick = new List<EventDelegate> ();
			EventDelegate.Add (retryButton.GetComponent<UIButton>().onClick, new EventDelegate.Callback(platLevels.startGame));
		}

		grid.Reposition ();

        base.gameObject.SetActive (true);
        // A coroutine can only start on an active object, so the panel is activated first. The
        // card row is then rebuilt by that coroutine.
        StartCoroutine (levelPowerupPanel.init (levCont));



		LevelControl levelInfo = (levCont);
		int score = GameData.getGameData().getLevelScore(level-1);

		// All stars are hidden first, then each one is lit against its own threshold, so a score
		// at or above the gold points lights all three. goldStars needs at least three entries.
		for(int i=0; i<goldStars.Length; i++)
		{
			goldStars [i].gameObject.SetActive (false);
		}
		if( score >= levelInfo.bronzeStarBouncePoints )
		{
			goldStars [0].gameObject.SetActive (true);
		}
		if( score >= levelInfo.silverStarBouncePoints )
		{
			goldStars [1].gameObject.SetActive (true);
		}
		if( score >= levelInfo.goldStarBouncePoints )
		{
			goldStars [2].gameObject.SetActive (true);

		}
		friendLoader.initFromLevelPanel (level-1, GameData.getGameData().getLevelScore(level-1), FriendData.friendData.getGoldScore(level-1), retry);

		// The panel sits higher (y 14) once the home area is unlocked and lower (y -35) otherwise.
		Vector3 pos2 = base.transform.localPosition;
		if (GameData.getGameData ().homeAreaUnlocked ()) {
			base.transform.localPosition = new Vector3 (pos2.x, 14f, pos2.z);
		} else {
			base.transform.localPosition = new Vector3 (pos2.x, -35f, pos2.z);
		}

	}

    public void init()
    {
        // Removing before adding keeps updateLabels registered only once, however often init runs.
        GameData.getGameData().onPowerupUpdate.Remove(updateLabels);
        GameData.getGameData().onPowerupUpdate.Add(new GameData.PowerupUpdate(updateLabels));
    }

	public void reInit()
	{
	}

	/**
     * Gets the level for the number currently showing.
     */
	public int getLevelShown()
	{
		return levelShown;
	}

	public override void onShow()
	{
		// The press guards and the hidden flag are cleared so this showing can be acted on and
		// hidden again.
		retryPressed = false;
		nextPressed = false;
        hidden = false;
        blackout.PlayForward();
        GameController.getGameController().buttonBar.GetComponent<TweenPosition>().PlayForward();
        // The status panel tween gets a delay of 0 here and 0.4 in onHide. It starts at once on
        // show and after 0.4 seconds on hide.
        GameController.getGameController().platforms.statusPanel.delay = 0;
		GameController.getGameController().platforms.statusPanel.PlayReverse();
        Vector3 pos = base.transform.localPosition;
		if (GameData.getGameData ().homeAreaUnlocked ()) {
			levelPanelBase.show (retrySet);
			// When a retry can't show the friends button (not logged in, or FB not initialized),
			// LevelPanelBase.show leaves the base untouched. The family group is moved down 26
			// units instead.
			if (retrySet && (!FacebookController.isLoggedIn || !FB.IsInitialized)) {
				levelPanelFamily.transform.localPosition = new Vector3 (0, -26f, 0);
			} else {
				levelPanelFamily.transform.localPosition = new Vector3 (0, 0, 0);
			}
		}
		resetAndBounce ();
    }

	void resetAndBounce()
	{
		// Each tween is rewound before playing, so every showing plays the full bounce.
		for (int i = 0; i < bounces.Length; i++) {
			bounces [i].ResetToBeginning ();
			bounces [i].PlayForward ();
		}
	}

	/// <summary>
	/// Guards onHide so the tweens are reversed only once per showing.
	/// </summary>
	bool hidden=false;
	/**
     * Hides the level panel along with its blackout and bars.
     */
	public override void onHide()
	{
        if (hidden) {
            return;
        }
		hidden = true;
		blackout.PlayReverse();
		// ignoreMenuButton acts once: when set, it skips reversing the menu button for one hide
		// and then clears itself.
		if (ignoreMenuButton) {
			ignoreMenuButton = false;
		} else {
			platLevels.menuButton.PlayReverse ();
		}
        GameController.getGameController().buttonBar.GetComponent<TweenPosition>().PlayReverse();

		GameController.getGameController().platforms.statusPanel.delay = 0.4f;
		GameController.getGameController().platforms.statusPanel.PlayForward ();
		if (GameData.getGameData ().homeAreaUnlocked ()) {
			levelPanelBase.hide ();
		}
		friendLoader.doHide ();

    }

    public Panel lightningPurchasePanel;
    public Panel firepurchasePanel;
    public GameObject UIRoot;

    public List<CardControl> currentCards;

	bool nextPressed;
	bool retryPressed;
	public void retryExitButtonPressed()
	{
		// nextPressed ignores further taps until setLevel or onShow clears it.
		if (nextPressed) {
			return;
		}
		nextPressed = true;
		Debug.Log ("retryexitbuttonpressed");
		hide (null);
		GameController.getGameController ().nextLevel (0.4f);
		retryExitButton.SetActive (false);
		exitButton.SetActive (true);
	}
    public void addPowerup(PowerupType ct)
    {
        PowerupPurchasePanel ppp=null;
        // LIGHTNING_BEAM opens a copy of the lightning purchase panel, and every other type opens
        // the fire one. Input stays paused while it is open, and this panel hides meanwhile.
        // closeOverride shows this panel again and resumes input.
        if (ct == PowerupType.LIGHTNING_BEAM) {
            ppp = Utils.AddUIChildToParent(UIRoot, lightningPurchasePanel.gameObject).GetComponentInChildren<PowerupPurchasePanel>(true);
        } else {
            ppp = Utils.AddUIChildToParent(UIRoot, firepurchasePanel.gameObject).GetComponentInChildren<PowerupPurchasePanel>(true);
        }
        platLevels.setPauseInput(true);
        ppp.init(this, ct, true);
        ppp.closeOverride = new EventDelegate (delegate {
            show(null);
            platLevels.setPauseInput(false);
        });
        ppp.show (null);
        hide (null);
    }
    public void birdsAdded()
    {
        redbirdPowerLabel.text = "" + GameData.getGameData().getRedBirdCount();
        plusButtonRed.SetActive(false);
    }

    public void pandasAdded()
    {
        pandaPowerLabel.text = "" + GameData.getGameData().getPandaCount();
        plusButtonPand.SetActive(false);
    }

    public void updateLabels(PowerupType type, int amount)
    {
        // currentCards is null until the first setLevel, so earlier updates are ignored. Each card
        // of the matching type gets the new count. Its colour is reset when the count rises from
        // 0, and it is darkened when the count is 0.
        if (currentCards == null) {
            return;
        }
        foreach (CardControl cc in currentCards) {
            if (cc.pType == type) {
                if (cc.cardCountVal == 0 && amount > 0) {
                    cc.resetCardCol();
                }
                cc.cardCountVal = amount;
                cc.cardCountLabel.text = "" + amount;
                if (cc.cardCountVal == 0) {
                    cc.setCardDark();
                }
            }
        }
    }

	public void retryButtonPressed()
	{
		
		// retryPressed blocks a second restart from repeated taps until the panel is shown again.
		if (retryPressed) {
			return;
		}
		retryPressed = true;
		hide (null);

		GameController.getGameController().restart ();
	}
}
