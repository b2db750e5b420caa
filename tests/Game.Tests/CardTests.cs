/*
 * Drives the main scene through the card power-ups by pressing buttons and reading what shows on
 * screen. Owned writes the prefs for played levels, seen tutorials and fire and lightning counts,
 * so it must run before Play loads the scene. Play seeds Random, then presses a level platform and
 * Play. The tests then press the strip's cards and check the screen text, the power-up counts in
 * the prefs and the CardManager's current card.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CardTests : GameTest
{
	/// <summary>The first levels saved as played, the map's tutorials seen, and the fire and lightning penguins owned.</summary>
	static void Owned(int levels, int fire, int lightning = 0)
	{
		// Levels 0 to levels-1 each get a score of 100, so Owned(60, 2) writes Level0 through
		// Level59.
		for (int i = 0; i < levels; i++) PlayerPrefs.SetInt("Level" + i, 100);
		foreach (string key in new[] { "HouseBuilderTutDone", "SecondaryHouseTutDone", "RatingDone", GameData.BOSS_40_TUT })
			PlayerPrefs.SetString(key, "true");
		PlayerPrefs.SetInt("FirePowerupCount", fire);
		PlayerPrefs.SetInt("LightningPowerupCount", lightning);
	}

	void Play(int level, float wait = 12)
	{
		// A fixed seed makes the level's random choices the same on every run, so block counts and
		// card slots repeat.
		Random.InitState(1);
		Load("Main");
		Player.Wait(2);
		Assert.True(Player.Press("Platform" + level));
		Player.Wait(1);
		Assert.True(Player.Press("PlayButton"));
		// The 12-second default leaves time for the unlock ceremony to show before the first
		// check; tests that only look at the strip pass shorter waits.
		Player.Wait(wait);
	}

	/// <summary>The label on the named button.</summary>
	static string Label(string button)
	{
		return Commands.TextOf(GameObject.Find(button).transform.Find("Text").gameObject);
	}

	bool OnScreen(string name)
	{
		// A match needs the name followed by " (", so "0 card" matches a line starting "0 card ("
		// but not "0 cards (".
		return Look(name).Split('\n').Any(l => l.StartsWith(name + " ("));
	}

	/// <summary>A card of the level's strip pressed twice: the first opens the big cards, the second casts it.</summary>
	void Cast(string card)
	{
		Player.Press(card);
		Player.Wait(0.5f);
		Player.Press(card);
		Player.Wait(4);
	}

	[Fact]
	public void AnUnlockLevelOpensWithItsCeremony_ThenACardIsCastFromTheStrip()
	{
		Owned(60, 2);
		Play(61);
		Assert.Equal("NATURE CARD UNLOCKED!", Text("UnlockAnnounce"));
		Assert.Equal("CONTINUE", Label("PreviewButton"));
		Player.Press("PreviewButton");
		Player.Wait(2);
		Assert.False(OnScreen("UnlockAnnounce"));
		Assert.False(OnScreen("PreviewButton"));

		// Counts the active objects whose Box has trueBox set; the count after the cast must be
		// lower, showing the fire card destroyed blocks.
		int blocks = Engine.Objects.Count(g => g.activeInHierarchy && g.GetComponent<Box>() != null && g.GetComponent<Box>().trueBox);
		Player.Press("0 card");
		Player.Wait(0.5f);
		Assert.True(OnScreen("HideCards"));
		// No lightning penguin owned: no second card.
		Assert.False(OnScreen("1 card"));
		Player.Press("0 card");
		Player.Wait(4);
		Assert.False(OnScreen("0 card"));
		// Owned gave two fire power-ups, so one cast leaves 1.
		Assert.Equal(1, PlayerPrefs.GetInt("FirePowerupCount"));
		Assert.True(Engine.Objects.Count(g => g.activeInHierarchy && g.GetComponent<Box>() != null && g.GetComponent<Box>().trueBox) < blocks);
	}

	[Fact]
	public void BeforeLevelFiveTheStripHoldsNoCard_EvenWithPowerUpsOwned()
	{
		Owned(3, 2, 2);
		Play(4, 4);
		Assert.True(OnScreen("LevelLabel"));
		Assert.False(OnScreen("0 card"));
	}

	[Fact]
	public void CastingTheSecondCardLeavesTheFirstAtTheFront()
	{
		Owned(61, 2, 2);
		Play(62, 6);
		Assert.Equal(CardType.LIGHTNING_CARD, GameObject.Find("1 card").GetComponent<CardControl>().cardType);
		Cast("1 card");
		Assert.Equal(1, PlayerPrefs.GetInt("LightningPowerupCount"));
		Assert.False(OnScreen("1 card"));
		CardManager cards = Object.FindObjectOfType<CardManager>();
		// With "1 card" cast, the manager's current card falls back to slot 0; after that one is
		// cast too, it is null.
		Assert.Same(GameObject.Find("0 card"), cards.currentCard);

		Cast("0 card");
		Assert.Equal(1, PlayerPrefs.GetInt("FirePowerupCount"));
		Assert.Null(cards.currentCard);
	}

	[Fact]
	public void EachUnlockLevelGivesItsOwnCard_TheHeartsToo()
	{
		Owned(40, 0);
		Play(41);
		GameData gd = GameData.getGameData();
		Assert.Equal(CardType.FIRE_CARD, gd.getCardUnlockType(GameData.fireUnlock));
		Assert.Equal(CardType.HEART_CARD, gd.getCardUnlockType(40));
		Assert.Equal(CardType.NATURE_CARD, gd.getCardUnlockType(60));
		// Level 41 itself unlocks nothing, although it opens with the heart card's ceremony
		// because level 40 was just passed.
		Assert.Equal(CardType.NONE, gd.getCardUnlockType(41));
		Assert.Equal("HEART CARD UNLOCKED!", Text("UnlockAnnounce"));
		Assert.Equal("CONTINUE", Label("PreviewButton"));
	}
}
