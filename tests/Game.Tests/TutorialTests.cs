using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	/// <summary>The first levels saved as played, and the map's own tutorials seen, but for those named.</summary>
	static void Finished(int levels, params string[] unseen)
	{
		for (int i = 0; i < levels; i++) PlayerPrefs.SetInt("Level" + i, 100);
		foreach (string key in new[] { "HouseBuilderTutDone", "SecondaryHouseTutDone", "RatingDone", GameData.BOSS_40_TUT })
			if (!unseen.Contains(key)) PlayerPrefs.SetString(key, "true");
	}

	void Play(int level)
	{
		Random.InitState(1);
		Load("Main");
		Player.Wait(2);
		Assert.True(Player.Press("Platform" + level));
		Player.Wait(1);
		Assert.True(Player.Press("PlayButton"));
	}

	bool OnScreen(string name)
	{
		return Look(name).Split('\n').Any(l => l.StartsWith(name + " ("));
	}

	/// <summary>A tap anywhere on the level: the interactive preview takes it as "next".</summary>
	void Tap()
	{
		Player.Touch(360, 900);
		Player.Release();
		Player.Wait(0.7f);
	}

	/// <summary>A shot straight up from the launcher.</summary>
	void Shoot()
	{
		Player.Touch(360, 1000);
		Player.Move(360, 1000);
		Player.Release();
		Player.Wait(1);
	}

	[Fact]
	public void LevelOneOpensWithItsIntroduction_ItsDemo_AndTheTapStage_ThenPlays()
	{
		Random.InitState(1);
		Load("Main");
		Player.Press("Platform1");
		Player.Wait(1);
		Assert.Equal("BLOCK DROP!", Text("LevelMode"));
		Player.Press("PlayButton");
		Player.Wait(3);

		// The steps: each tap on the guide's line brings the next.
		const string first = "Welcome! Pop the bubbles before they reach the line.", second = "Each move the bubbles drop a row.";
		Assert.Equal(first, Text("GuideText"));
		Player.Press(first);
		Player.Wait(1);
		Assert.Equal(second, Text("GuideText"));
		Player.Press(second);
		Player.Wait(1.5f);

		// The looping demo, with its aim line, until its button closes it.
		Assert.Equal("BLOCK DROP", Text("DemoTitle"));
		Assert.True(OnScreen("Dot"));
		Assert.False(OnScreen("LevelLabel"));
		Player.Press("GotIt");
		Player.Wait(1.5f);
		Assert.False(OnScreen("DemoTitle"));

		// The tap stage: its lines, its three bubbles on the board, then the level.
		Assert.Equal("Now you try!", Text("PreviewText"));
		Assert.Equal(3, Engine.Objects.Count(g => g.activeInHierarchy && g.name == "blueBlock(Clone)"));
		Tap();
		Assert.Equal("Aim and fire at the new bubbles.", Text("PreviewText"));
		Tap();
		Player.Wait(2);
		Assert.False(OnScreen("PreviewText"));
		Assert.Equal("0/21", Text("BubbleCount"));
		Assert.Equal("MOVES: 21", Text("LevelLabel"));
		Shoot();
		Assert.Equal("MOVES: 20", Text("LevelLabel"));
	}

	[Fact]
	public void ADemoPanelHoldsTheLevelUntilItsButtonIsPressed()
	{
		Finished(1);
		Play(2);
		Player.Wait(5);
		Assert.Equal("BOUNCE SHOTS", Text("DemoTitle"));
		Shoot();
		Assert.False(OnScreen("LevelLabel"));
		Assert.DoesNotContain(Engine.Objects, g => g.activeInHierarchy && g.name == "blueBird(Clone)" && g.transform.position.y > -3.5f);

		Player.Press("GotIt");
		Player.Wait(1);
		Assert.False(OnScreen("DemoTitle"));
		Assert.False(OnScreen("introBacking(Clone)"));
		Assert.Equal("MOVES: 21", Text("LevelLabel"));
		Shoot();
		Assert.Equal("MOVES: 20", Text("LevelLabel"));
	}

	[Fact]
	public void TheFreePowerUpsLevelTeachesIt_TheHandPointsAtTheRaisedBar_APressLetsItFire()
	{
		// A replay: the unlock ceremony is only for the first play, the preview for every one.
		Finished(14);
		Play(14);
		Player.Wait(5);
		Assert.False(OnScreen("UnlockAnnounce"));
		Assert.Equal("The fire penguin is here!", Text("PreviewText"));
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialDone13"));
		Assert.False(OnScreen("FirePowerup"));
		Tap();
		Tap();
		Assert.Equal("Tap it below to try it for free.", Text("PreviewText"));
		Tap();
		Assert.True(OnScreen("Hand"));
		Assert.True(OnScreen("FirePowerup"));

		Player.Press("FirePowerup");
		Player.Wait(2);
		Assert.Equal("Now aim and fire!", Text("PreviewText"));
		Assert.True(OnScreen("firePenguin(Clone)"));
		// Aiming is let through while the line shows; the shot ends the preview.
		Shoot();
		Player.Wait(2);
		Assert.False(OnScreen("PreviewText"));
		Assert.False(OnScreen("firePenguin(Clone)"));
		Assert.Equal("MOVES: 20", Text("LevelLabel"));
	}

	[Fact]
	public void ADialogueGivenToThePreviewIsTappedThroughLineByLine()
	{
		Finished(14);
		Play(14);
		Player.Wait(5);
		Assert.Equal("The fire penguin is here!", Text("PreviewText"));
		DialogueNode node = new DialogueNode { text = new[] { "Ready?", "Then fire!" } };
		Object.FindObjectOfType<InteractPreview>().setDialogue(node);
		Assert.Equal("Ready?", Text("PreviewText"));
		Tap();
		Assert.Equal("Then fire!", Text("PreviewText"));
	}

	[Fact]
	public void ABossLevelsIntroductionBringsItsOneBossOnlyWhenItEnds_AfterTheUnlockCeremonyToo()
	{
		// Level 20 is also the ice card's unlock level: its ceremony comes first.
		Finished(19);
		Play(20);
		Player.Wait(10);
		Assert.Equal("ICE CARD UNLOCKED!", Text("UnlockAnnounce"));
		Player.Press("PreviewButton");
		Player.Wait(2);
		const string first = "A boss! It sends bubbles down at you.";
		Assert.Equal(first, Text("GuideText"));
		Assert.False(OnScreen("cloudBoss(Clone)"));

		Player.Press(first);
		Player.Wait(1);
		Player.Press("Pop its bubbles to hurt it.");
		Player.Wait(3);
		Assert.False(OnScreen("GuideText"));
		Assert.Single(Engine.Objects, g => g.activeInHierarchy && g.name == "cloudBoss(Clone)");
	}

	[Fact]
	public void AMapTutorialShowsOnceWhenItsLevelIsReached()
	{
		Finished(40, GameData.BOSS_40_TUT);
		Load("Main");
		Player.Wait(2);
		Assert.Equal("A boss blocks the way!", Text("GuideText"));
		// Saved as it starts, so leaving the game halfway does not bring it back either.
		Assert.Equal("true", PlayerPrefs.GetString(GameData.BOSS_40_TUT));
		Player.Press("A boss blocks the way!");
		Player.Wait(1);
		Player.Press("Pop its bubbles to beat it.");
		Player.Wait(2);
		Assert.False(OnScreen("GuideText"));
		// The map is the player's again.
		Assert.True(Player.Press("Platform41"));
		Player.Wait(1);
		Assert.Equal("LEVEL 41", Text("LevelTitle"));

		Load("Main");
		Player.Wait(2);
		Assert.False(OnScreen("GuideText"));
	}

	[Fact]
	public void TheLastLevelsTutorialEndsOnTheAllLevelsCompletePanel()
	{
		Finished(160);
		Load("Main");
		Player.Wait(3);
		Assert.Equal("You finished every level!", Text("GuideText"));
		for (int i = 0; i < 6 && OnScreen("GuideText"); i++)
		{
			Player.Press("GuideText");
			Player.Wait(1);
		}
		Assert.Contains("\"All levels complete!\"", Look("Message"));
		Assert.Empty(Engine.Exceptions);
	}
}
