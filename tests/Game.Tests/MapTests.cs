/*
 * Drives the map scene and its levels with simulated touches, presses and waits, then checks both
 * what the screen shows and what is saved in PlayerPrefs. The helpers do three jobs. Some seed a
 * saved state (finished levels, a gem balance, a timestamp in the past). Some open a platform's
 * panel, start a level with a fixed random seed, or fire shots. Shows and OnScreen read the text
 * that Look returns. Each test writes the preferences it needs before the Load, press or call that
 * must react to them. Several tests call GameData and GameController directly to check pricing,
 * lives and scoring rules without playing them out.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
	// The launcher sits at the bottom middle of the 720 by 1280 screen.
	const float Up = 1200f, Middle = 360f;

	/// <summary>What the named object on screen shows, or null when none is there.</summary>
	string Shows(string name)
	{
		// The pattern matches one line (Multiline) that starts with the escaped name. It is
		// followed by a space, a bracketed part with no closing bracket inside, a space and a
		// quoted text, and may end with " [press]". The lazy capture stops at the quote before the
		// optional suffix, so Gems (0, 1) "30" [press] yields 30. Escaping keeps any regex
		// characters in the name literal.
		Match m = Regex.Match(Look(name), "^" + Regex.Escape(name) + @" \([^)]*\) ""(.*?)""( \[press\])?$", RegexOptions.Multiline);
		// A name with no matching line gives null, which the declined purchase test relies on with
		// Assert.Null.
		return m.Success ? m.Groups[1].Value : null;
	}

	bool OnScreen(string name)
	{
		// Only the name and an opening bracket are required, so an object that shows no quoted
		// text still counts as on screen.
		return Regex.IsMatch(Look(name), "^" + Regex.Escape(name) + " \\(", RegexOptions.Multiline);
	}

	/// <summary>A player who has finished the first levels: each saved with a score.</summary>
	static void Finished(int levels, int score = 100)
	{
		// Keys are zero-based: finishing n levels writes Level0 to Level(n-1), so Finished(136)
		// leaves level 137 as the next one to play.
		for (int i = 0; i < levels; i++) PlayerPrefs.SetInt("Level" + i, score);
		PlayerPrefs.SetString("HouseBuilderTutDone", "true");
		PlayerPrefs.SetString("SecondaryHouseTutDone", "true");
	}

	static void Gems(int gems)
	{
		// The first-run test, which sets neither key, starts at 30 gems; tests that need another
		// balance set this flag together with their own count.
		PlayerPrefs.SetString("FirstAmountsGiven", "true");
		PlayerPrefs.SetInt("GemCount", gems);
	}

	static string MinutesAgo(double minutes)
	{
		// Saved times are DateTime ticks stored as text; MinutesAgo(10) gives the local time ten
		// minutes before the call.
		return DateTime.Now.AddMinutes(-minutes).Ticks.ToString();
	}

	void Open(int level)
	{
		Load("Main");
		// Platforms are named by one-based level number; the wait lets the panel open before
		// anything is read.
		Player.Press("Platform" + level);
		Player.Wait(1);
	}

	/// <summary>The level panel's first buy button, then the purchase panel's buy.</summary>
	void BuyFirstCard()
	{
		// At level 15 this costs 24 gems and leaves 6 of the starting 30.
		Player.Press("BuyCard");
		Player.Wait(1);
		Player.Press("BuyPowerup");
		Player.Wait(1);
	}

	void Play(int level)
	{
		// Seeding Unity's generator before the scene loads lets shots at fixed points play out the
		// same on every run.
		UnityEngine.Random.InitState(1);
		Open(level);
		Player.Press("PlayButton");
		Player.Wait(4);
	}

	void Fire(float x, float y, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			// A touch released at the same point fires one shot toward it; the wait lets the shot
			// finish before the next.
			Player.Touch(x, y);
			Player.Release();
			Player.Wait(4);
		}
	}

	/// <summary>Level 137 shot straight up its empty middle column: the moves run out.</summary>
	void RunOutOfMoves()
	{
		Finished(136);
		Play(137);
		// Twelve is the level's whole move count, as the retry later reads MOVES: 12.
		Fire(Middle, Up, 12);
		Player.Wait(2);
	}

	static Sprite[] StarsOf(string platform)
	{
		// The sprite names PlatformStar and fullStar let the win test tell empty stars from filled
		// ones.
		return GameObject.Find(platform).GetComponent<PlatformInfo>().getStars().Select(s => s.GetComponent<SpriteRenderer>().sprite).ToArray();
	}

	[Fact]
	public void FirstRunOpensTheMapOnLevelOneWithThirtyGemsAndItsMusic()
	{
		Load("Main");
		Player.Wait(1);

		// With no saved preferences the map starts at 30 gems and 5 lives, and the 30 is also
		// written to GemCount.
		Assert.Equal("30", Shows("Gems"));
		Assert.Equal("5", Shows("LivesCount"));
		Assert.Equal(30, PlayerPrefs.GetInt("GemCount"));
		// Level 1 is the current one, in the middle of the screen; level 2 is locked.
		PlatformInfo current = GameObject.Find("CurrentLevel").GetComponentInParent<PlatformInfo>();
		Assert.Equal(1, current.level);
		Assert.InRange(current.transform.position.y, -1f, 1f);
		Assert.True(GameObject.Find("Platform2").GetComponent<PlatformInfo>().lockIcon.activeSelf);
		// The map music is found by clip name among every audio source that is playing.
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "platformMusic");
	}

	[Fact]
	public void DraggingTheMapScrollsItButNotBelowTheFirstLevel()
	{
		Load("Main");
		float start = GameObject.Find("Platform1").transform.position.y;

		// Dragging from screen y 300 down to 100 pulls the map down and brings Platform6 into
		// view.
		Player.Touch(Middle, 300);
		Player.Move(Middle, 200);
		Player.Move(Middle, 100);
		Player.Release();
		Player.Wait(2);
		float dragged = GameObject.Find("Platform1").transform.position.y;
		Assert.True(dragged < start - 1f, "the map followed the finger down: " + dragged);
		Assert.True(OnScreen("Platform6"));

		Player.Touch(Middle, 100);
		// The second drag runs upward from 100 to 1200 in steps of 100, well past the start; the
		// map stops with Platform1 within 0.05 of where it began.
		for (int y = 200; y <= 1200; y += 100) Player.Move(Middle, y);
		Player.Release();
		Player.Wait(2);
		Assert.InRange(GameObject.Find("Platform1").transform.position.y, start - 0.05f, start + 0.05f);
	}

	[Fact]
	public void TappingAPlatformOpensItsLevelPanel_WithNoLivesTheLivesPanel()
	{
		PlayerPrefs.SetInt("Level0", 1300);
		Open(1);

		Assert.Equal("LEVEL 1", Shows("LevelTitle"));
		Assert.Equal("mode0", GameObject.Find("ModeImage").GetComponent<UITexture>().mainTexture.name);
		// 1300 is level 1's silver score: two of the three stars.
		Assert.True(OnScreen("GoldStar2"));
		Assert.False(OnScreen("GoldStar3"));
		// Patterns are used because each line also holds the object's position before the quoted
		// text.
		Assert.Matches("FriendName .*\"Pip\"", Look("FriendName"));
		Assert.Matches("FriendScore .*\"2016\"", Look("FriendScore"));
		Player.Press("CloseButton");
		Player.Wait(1);
		Assert.False(OnScreen("LevelTitle"));

		// With no lives and the last one lost a minute ago, none has come back, so a platform tap
		// opens the lives panel instead of the level.
		PlayerPrefs.SetInt("lives", 0);
		PlayerPrefs.SetString("lost_live", MinutesAgo(1));
		Player.Press("Platform2");
		Player.Wait(1);
		Assert.True(OnScreen("LivesPanel"));
		Assert.False(OnScreen("LevelTitle"));
	}

	[Fact]
	public void AWinSavesTheScoreAndStarPower_TheMapSlamsTheStarsAndOpensTheNextLevel()
	{
		Finished(2);
		Play(3);
		// Shots at the right edge repeat, at most 12 times, until the win writes Level2, the
		// zero-based key for level 3.
		for (int i = 0; i < 12 && !PlayerPrefs.HasKey("Level2"); i++) Fire(710, 300);
		Player.Wait(6);

		Assert.Equal("LEVEL 3 COMPLETE!", Shows("ResultTitle"));
		string score = Shows("ResultScore");
		Assert.Equal(int.Parse(score), PlayerPrefs.GetInt("Level2"));
		// 150 is three stars at 50 each, the same 50 a single extra star gives in the replay test.
		Assert.Equal(150, PlayerPrefs.GetInt("StarPowerCount"));

		Player.Press("ExitButton");
		// 1.3 seconds after leaving, the counter still reads 0 and the stars are empty; three
		// seconds later they are filled and the counter shows 150.
		Player.Wait(1.3f);
		Assert.Equal("0", Shows("StarPower"));
		Assert.All(StarsOf("Platform3"), s => Assert.Equal("PlatformStar", s.name));
		Player.Wait(3);
		Assert.All(StarsOf("Platform3"), s => Assert.Equal("fullStar", s.name));
		Assert.Equal("150", Shows("StarPower"));
		Player.Wait(3);
		// Level 4 is now the current level, at the middle of the screen, and its panel is open.
		Assert.Equal(4, GameObject.Find("CurrentLevel").GetComponentInParent<PlatformInfo>().level);
		Assert.InRange(GameObject.Find("Platform4").transform.position.y, -0.3f, 0.3f);
		Assert.Equal("LEVEL 4", Shows("LevelTitle"));
		// Level 3's banners have gone by the time level 4 starts.
		Player.Press("PlayButton");
		Player.Wait(1);
		Assert.All(new[] { "Success", "HypeText", "PerfectText", "PerfectBonus", "PowerChargeText" }, b => Assert.False(OnScreen(b), b));
	}

	[Fact]
	public void AContinueIsBoughtWithGems_WithoutEnoughTheShopOpens_GivingUpCostsALife_RetryPlaysAgain()
	{
		Gems(15);
		RunOutOfMoves();
		Assert.Equal("Out of moves!", Shows("FailText"));
		// The first continue costs 9: with 15 gems it is bought, leaving 6, and three moves are
		// added.
		Assert.Equal("9", Shows("RetryCost"));

		Player.Press("BuyContinue");
		Player.Wait(2);
		Assert.Equal("MOVES: 3", Shows("LevelLabel"));
		Assert.Equal(6, PlayerPrefs.GetInt("GemCount"));

		Fire(Middle, Up, 3);
		Player.Wait(2);
		// After one continue the price rises by two to 11; 6 gems are not enough, so the shop
		// opens showing the balance and nothing is spent.
		Assert.Equal("11", Shows("RetryCost"));
		Player.Press("BuyContinue");
		Player.Wait(2);
		Assert.Equal("6", Shows("ShopGems"));
		Player.Press("CloseShop");
		Player.Wait(2);
		Assert.Equal("11", Shows("RetryCost"));

		Player.Press("GiveUp");
		Player.Wait(4);
		Assert.Equal("LEVEL 137 FAILED", Shows("ResultTitle"));
		// Giving up takes one of the five lives but no gems.
		Assert.Equal(4, PlayerPrefs.GetInt("lives"));
		Assert.Equal(6, PlayerPrefs.GetInt("GemCount"));

		Player.Press("PlayButton");
		Player.Wait(4);
		Assert.Equal("MOVES: 12", Shows("LevelLabel"));
		Assert.False(OnScreen("ResultTitle"));
	}

	[Fact]
	public void WithNoLivesTheLivesPanelCountsDownAndSellsLivesForGems()
	{
		PlayerPrefs.SetInt("lives", 0);
		PlayerPrefs.SetString("lost_live", MinutesAgo(10));
		Load("Main");
		Assert.Equal("0", Shows("LivesCount"));

		Player.Press("Platform1");
		Player.Wait(1);
		// Ten minutes after a loss, about 20 minutes remain until the 30-minute mark; 19:xx is
		// allowed for the seconds the test itself takes.
		Assert.Matches("^(19:[0-5]\\d|20:00)$", Shows("Timer"));
		Assert.Equal("14", Shows("Cost"));

		Player.Press("BuyLives");
		Player.Wait(1);
		Assert.Equal("Purchase complete!", Shows("Message"));
		Assert.Equal("LEVEL 1", Shows("LevelTitle"));
		Assert.Equal(5, PlayerPrefs.GetInt("lives"));
		// Refilling costs 14 gems, so 30 - 14 = 16, and the saved loss time is removed.
		Assert.Equal(16, PlayerPrefs.GetInt("GemCount"));
		Assert.False(PlayerPrefs.HasKey("lost_live"));
	}

	[Fact]
	public void TheGemShopShowsPrices_ADeclinedPurchaseGivesNothing_AnApprovedOneCreditsTheGems()
	{
		Load("Main");
		Player.Press("GemCounter");
		Player.Wait(1);
		Assert.Equal("30", Shows("ShopGems"));
		// Each quoted price is collected in screen order.
		Assert.Equal(new[] { "$0.99", "$4.99", "$9.99" }, Regex.Matches(Look("Price"), "\"(.*)\"").Select(m => m.Groups[1].Value));

		Player.Press("GEMS_20");
		Player.Wait(1);
		Assert.Equal("30", Shows("ShopGems"));
		Assert.Null(Shows("Message"));

		// Before this flag is set, pressing GEMS_20 changes nothing and shows no message;
		// afterwards GEMS_110 adds 110 to the 30.
		UnityEngine.Purchasing.StandInStore.ApprovePurchases = true;
		Player.Press("GEMS_110");
		Player.Wait(1);
		Assert.Equal("140", Shows("ShopGems"));
		Assert.Equal("Purchase complete!", Shows("Message"));
		Assert.Equal(140, PlayerPrefs.GetInt("GemCount"));

		Player.Press("ClosePurchaseComplete");
		Player.Press("CloseShop");
		Player.Wait(1);
		Assert.Equal("140", Shows("Gems"));
	}

	[Fact]
	public void PowerUpsAreBoughtWithGemsFromTheLevelPanel()
	{
		Finished(14);
		Open(15);
		Player.Press("BuyCard");
		Player.Wait(1);
		Assert.Equal("24", Shows("Cost"));
		Assert.False(OnScreen("LevelTitle"));

		Player.Press("BuyPowerup");
		Player.Wait(1);
		Assert.Equal(6, PlayerPrefs.GetInt("GemCount"));
		Assert.Equal(1, PlayerPrefs.GetInt("FirePowerupCount"));
		Assert.Equal("LEVEL 15", Shows("LevelTitle"));
		Assert.Equal("1", Shows("CardCount"));

		Player.Press("PlayButton");
		Player.Wait(4);
		// The level's own counter is read from the Count child of FirePowerup; with one power-up
		// held, its buy button is hidden.
		Assert.Equal("1", Commands.TextOf(GameObject.Find("FirePowerup").transform.Find("Count").gameObject));
		Assert.False(OnScreen("BuyFirePowerup"));
	}

	[Fact]
	public void APowerUpBoughtFromTheLevelPanelShowsOnItsOwnCard()
	{
		Gems(40);
		Finished(80);
		Open(81);
		BuyFirstCard();
		Assert.Equal(1, PlayerPrefs.GetInt("LightningPowerupCount"));
		Assert.Equal("1", Shows("CardCount"));
		// Assert.Single requires exactly one line beginning with BuyCard.
		Assert.Single(Regex.Matches(Look("BuyCard"), "^BuyCard ", RegexOptions.Multiline));
	}

	[Fact]
	public void AfterAPlayedLevelTheLevelPanelsPurchaseStillShowsOnItsCard()
	{
		Gems(60);
		RunOutOfMoves();
		Player.Press("GiveUp");
		Player.Wait(3);
		BuyFirstCard();
		Assert.Equal(1, PlayerPrefs.GetInt("LightningPowerupCount"));
		Assert.Equal("1", Shows("CardCount"));
	}

	[Fact]
	public void LivesComeBackOneEveryHalfHourFromTheSavedTime()
	{
		PlayerPrefs.SetInt("lives", 2);
		string lost = MinutesAgo(65);
		PlayerPrefs.SetString("lost_live", lost);
		Load("Main");
		GameData gd = GameData.getGameData();

		// Two whole half hours: two lives back, and the clock moves on by an hour, not to now.
		Assert.Equal("4", Shows("LivesCount"));
		long moved = long.Parse(PlayerPrefs.GetString("lost_live"));
		Assert.Equal(new DateTime(long.Parse(lost)).AddMinutes(60).Ticks, moved);
		// 65 minutes holds two whole 30-minute periods with 5 left over, so the next life is 30 -
		// 5 = 25 minutes away; the range allows for time the test takes.
		Assert.InRange(gd.GetTimeToLife().TotalMinutes, 24.5, 25.01);

		// A life used while the clock runs leaves it running.
		Assert.True(gd.UseLife(0));
		Assert.True(gd.UseLife(0));
		Assert.True(gd.UseLife(0));
		Assert.True(gd.UseLife(0));
		Assert.Equal("0", Shows("LivesCount"));
		Assert.Equal(moved, long.Parse(PlayerPrefs.GetString("lost_live")));
		Assert.False(gd.UseLife(0));

		// The lives panel closes by itself when the next life is back, and the level opens.
		Player.Press("Platform1");
		Player.Wait(1);
		Assert.True(OnScreen("LivesPanel"));
		// Moving the loss 31 minutes back lets one life return while the panel is open.
		PlayerPrefs.SetString("lost_live", MinutesAgo(31));
		Player.Wait(1.5f);
		Assert.False(OnScreen("LivesPanel"));
		Assert.Equal("LEVEL 1", Shows("LevelTitle"));
		Assert.Equal(1, PlayerPrefs.GetInt("lives"));

		// Once full, the clock stops.
		PlayerPrefs.SetString("lost_live", MinutesAgo(300));
		// 300 minutes is ten periods, more than enough to go from 1 life to 5.
		Assert.Equal(5, gd.GetLives());
		Assert.False(PlayerPrefs.HasKey("lost_live"));
		Assert.Equal(TimeSpan.Zero, gd.GetTimeToLife());
	}

	[Fact]
	public void GemsAreSpentUpToTheBalance_BeyondItTheShopOpensAndNothingIsSpent()
	{
		Gems(14);
		PlayerPrefs.SetInt("lives", 0);
		PlayerPrefs.SetString("lost_live", MinutesAgo(1));
		Load("Main");
		GameData gd = GameData.getGameData();
		// Spending exactly the balance is allowed; one gem more is not.
		Assert.True(gd.canSpendGems(14));
		Assert.False(gd.canSpendGems(15));

		gd.spendGems(1);
		Assert.Equal("13", Shows("Gems"));
		Assert.Equal(13, PlayerPrefs.GetInt("GemCount"));

		// Lives cost 14: the shop opens instead, and closing it brings the lives panel back.
		Player.Press("Platform1");
		Player.Wait(1);
		Player.Press("BuyLives");
		Player.Wait(1);
		Assert.Equal("13", Shows("ShopGems"));
		Assert.Equal(0, PlayerPrefs.GetInt("lives"));
		Player.Press("CloseShop");
		Player.Wait(1);
		Assert.True(OnScreen("LivesPanel"));
		Assert.Equal(13, PlayerPrefs.GetInt("GemCount"));
	}

	[Fact]
	public void OnlyABetterScoreIsSaved_AndStarPowerOnlyForStarsBeyondTheBest()
	{
		Finished(3);
		PlayerPrefs.SetInt("Level3", 1300);
		Play(4);
		GameData gd = GameData.getGameData();
		GameController gc = GameController.getGameController();

		// Level 4 stars: 500, 1300, 2000. Two are held; a replay for three gives one star's power.
		gc.setStarsToGive(3, 600);
		Assert.Equal(0, PlayerPrefs.GetInt("StarPowerCount"));
		gc.setStarsToGive(3, 2000);
		Assert.Equal(50, PlayerPrefs.GetInt("StarPowerCount"));

		// Indexes are zero-based, so 3 is level 4; the saved score only ever rises, so 600 leaves
		// 1300 and 2000 replaces it.
		gd.registerLevelComplete(3, 600);
		Assert.Equal(1300, gd.getLevelScore(3));
		gd.registerLevelComplete(3, 2000);
		Assert.Equal(2000, gd.getLevelScore(3));
		// Only the next level to play moves progress on; one past it is not saved.
		gd.registerLevelComplete(5, 900);
		// -1 is what getLevelScore returns for a level with no saved score.
		Assert.Equal(-1, gd.getLevelScore(5));
		gd.registerLevelComplete(4, 900);
		Assert.Equal(900, gd.getLevelScore(4));
		Assert.Equal(5, gd.getCurrentLevel());
	}

	/// <summary>The continue offer as the level opens it when the moves run out, after n continues.</summary>
	static void OfferContinue(GameController gc, int n)
	{
		// The panel is set up for the current level before it is made touchable and shown.
		gc.gameOver = true;
		gc.failContPanel.init(gc.currentLevel, gc, false, n);
		gc.failContPanel.setOpenToTouch(true);
		gc.failContPanel.show();
	}

	[Fact]
	public void TheContinuePriceGrowsByTwoAndIsWhatIsSpent()
	{
		Finished(3);
		Gems(13);
		Play(4);
		GameController gc = GameController.getGameController();
		int moves = gc.moves;

		OfferContinue(gc, 2);
		Player.Wait(1);
		// The price is 9 plus 2 for each earlier continue: n = 2 gives 13, exactly the 13 gems
		// held, leaving 0.
		Assert.Equal("13", Shows("RetryCost"));
		Player.Press("BuyContinue");
		Player.Wait(2);
		Assert.Equal(0, PlayerPrefs.GetInt("GemCount"));
		Assert.Equal(moves + 3, gc.moves);

		OfferContinue(gc, 0);
		Player.Wait(1);
		// With n = 0 the price is back to 9, but 0 gems open the store and the move count stays
		// where it was.
		Assert.Equal("9", Shows("RetryCost"));
		Player.Press("BuyContinue");
		Player.Wait(1);
		Assert.True(OnScreen("StorePanel"));
		Assert.Equal(moves + 3, gc.moves);
	}

	[Fact]
	public void ALevelStartedFromTheMapShowsTheGemsInItsBars_AfterAPurchaseOnTheMapToo()
	{
		Finished(14);
		Open(15);
		BuyFirstCard();
		Player.Press("PlayButton");
		Player.Wait(4);
		// GemCount is the level's bar and Gems the map counter; both show 30 - 24 = 6.
		Assert.Equal("6", Shows("GemCount"));
		Assert.Equal("6", Shows("Gems"));
	}

	[Fact]
	public void StarPowerChangesLeaveTheMapsGemCounterShowingTheGems()
	{
		// At level 4 the house tutorial first sets the star power.
		for (int i = 0; i < 3; i++) PlayerPrefs.SetInt("Level" + i, 100);
		Load("Main");
		Player.Wait(1);
		Assert.Equal(150, PlayerPrefs.GetInt("StarPowerCount"));
		Assert.Equal("30", Shows("Gems"));
	}

	[Fact]
	public void StarPowerBoughtOrSpentTellsTheListenersTheRealGemCount()
	{
		Finished(3);
		Play(4);
		GameData gd = GameData.getGameData();
		int told = -1;
		// The listener keeps the gem value passed with each currency update.
		gd.onCurrencyUpdate.Add((gems, starPower) => told = gems);

		gd.addStarPower(50);
		Assert.Equal(30, told);
		told = -1;
		// Star power goes 0 + 50 - 20 = 30, while the gems reported stay 30 both times.
		gd.useStarPower(20);
		Assert.Equal(30, told);
		Assert.Equal(30, PlayerPrefs.GetInt("StarPowerCount"));
	}
}
