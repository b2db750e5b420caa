using System;
using UnityEngine;
using Xunit;

public class HouseTests : GameTest
{
	/// <summary>
	/// What a player has saved after the house tutorial: three levels won (the map shows its home
	/// button from level 3 on), the house (style 2) and the spots opened since.
	/// </summary>
	static void SaveHouse(int starPower, params string[] openSpots)
	{
		for (int level = 0; level < GameData.HomeLevelOpen; level++) PlayerPrefs.SetInt("Level" + level, 1000);
		PlayerPrefs.SetString("HouseBuilderTutDone", "true");
		PlayerPrefs.SetString("BASE_np_marker", "notpurchased");
		PlayerPrefs.SetString("BASE_1_complete", DateTime.Now.Ticks.ToString());
		foreach (string g in openSpots) PlayerPrefs.SetString(g + "_np_marker", "notpurchased");
		PlayerPrefs.SetString("OpenMarkers", string.Join(",", openSpots));
		SaveBalance(starPower);
	}

	/// <summary>A player past the first start (which sets 30 gems and no star power) with this star power.</summary>
	static void SaveBalance(int starPower)
	{
		PlayerPrefs.SetString("FirstAmountsGiven", "true");
		PlayerPrefs.SetInt("GemCount", 30);
		PlayerPrefs.SetInt("StarPowerCount", starPower);
	}

	/// <summary>Moves a saved time (ticks of the clock) into the past, as if that long had gone by.</summary>
	void OpenHome()
	{
		Load("HomeBuilder");
		// The scene waits for the friend data before the house builder starts.
		Player.Wait(1.5f);
	}

	/// <summary>The text the spot shows: its price, countdown or "Ready!".</summary>
	static string ShownOn(string spot)
	{
		foreach (Transform t in GameObject.Find(spot).GetComponentsInChildren<Transform>())
			if (Commands.TextOf(t.gameObject) != null) return Commands.TextOf(t.gameObject);
		return null;
	}

	[Fact]
	public void HouseBuilderBuildsCollectsAndOpensNewSpots()
	{
		UnityEngine.Random.InitState(14);
		SaveHouse(250, "EXTENSION", "FENCE");
		OpenHome();
		Assert.Contains("Base1(Clone)", Look("Base1"));
		Assert.Equal("250", Text("StarPowerLabel"));

		Player.Press("ExtensionMarker(Clone)");
		Player.Wait(0.5f);
		Assert.Equal("Extension", Text("StructureName"));
		Assert.Equal("200", Text("StructureCost"));
		Player.Press("BuildButton");
		Player.Wait(0.5f);
		Assert.Equal("50", Text("StarPowerLabel"));
		Assert.Equal("5:00", Text("Countdown"));
		Assert.Equal(50, PlayerPrefs.GetInt("StarPowerCount"));

		// Off to the map while it builds; six minutes later the home button's badge tells it is done.
		Player.Press("PathButton");
		Player.Wait(1);
		Assert.Contains("Platform1", Look("Platform1"));
		Age("EXTENSION_0_cb_marker", TimeSpan.FromMinutes(6));
		Age("FinishedBuildingCurrent", TimeSpan.FromMinutes(6));
		// The game opened again then, on its map.
		Load("Main");
		Player.Wait(1);
		Assert.Contains("NotifierCount", Look("\"1\""));

		Player.Press("HomeButton");
		Player.Wait(1);
		Assert.Equal("Ready!", Text("ReadyLabel"));
		Player.Press("ExtensionMarker(Clone)");
		Player.Wait(1);
		Assert.Contains("Extension0(Clone)", Look("Extension0"));
		Assert.True(PlayerPrefs.HasKey("EXTENSION_0_complete"));

		Player.Press("RewardStar(Clone)");
		Player.Wait(3);
		string chest = Look("Reward");
		Assert.Contains("\"+2 Gems\"", chest);
		Assert.Contains("\"New: Front\"", chest);
		Assert.Contains("\"New: Hillside\"", chest);
		Assert.Equal(32, PlayerPrefs.GetInt("GemCount"));
		Player.Press("ChestClose");
		Player.Wait(1);
		Assert.Contains("FrontMarker(Clone)", Look("FrontMarker"));
		Assert.Contains("SculptureMarker(Clone)", Look("SculptureMarker"));
		Assert.Contains("HillMarker(Clone)", Look("HillMarker"));

		Player.Press("PathButton");
		Player.Wait(1);
		Assert.Contains("Platform1", Look("Platform1"));
	}

	/// <summary>A tap on the tutorial's line; a tap counts only once the line has been up 0.5 s.</summary>
	void TapLine()
	{
		Player.Wait(1);
		Player.Press("HouseTutorial(Clone)");
	}

	[Fact]
	public void HouseTutorialRunsToItsEndAndIsDone()
	{
		// The map's home tutorial tops star power up to at least 150 before it sends the player here.
		SaveBalance(150);
		OpenHome();
		TapLine();
		TapLine();
		Assert.Equal("Tap the spot in the middle to build your house.", Text("GuideText"));
		Player.Press("BaseMarker(Clone)");
		Player.Wait(0.5f);
		Player.Press("Option2");
		Player.Press("BuildButton");
		// The way out to the map stays shut until the tutorial is done: the spend is saved, the build not yet.
		Player.Press("PathButton");
		Player.Wait(1);
		Assert.Equal("Pick the house you like and tap Build. When it is ready, tap it!", Text("GuideText"));
		// The house takes 2 s of the clock, held in memory until the tutorial ends: nothing saved to move back.
		System.Threading.Thread.Sleep(2100);
		Player.Wait(0.1f);
		Assert.Equal("Ready!", ShownOn("BaseMarker(Clone)"));
		Player.Press("BaseMarker(Clone)");
		Player.Wait(1);
		Assert.Equal("A reward star! Tap it to catch it.", Text("GuideText"));
		Player.Press("RewardStar(Clone)");
		Player.Wait(3);
		Player.Press("ChestClose");
		Player.Wait(1.5f);
		Assert.Equal("Your friends build homes too. Tap Peep to visit!", Text("GuideText"));
		Player.Press("Peep");
		Player.Wait(2);
		Assert.Equal("Home", Text("ToHome"));
		Player.Press("PathButton");
		Player.Wait(2);
		// Until its last line the tutorial saves nothing.
		Assert.False(PlayerPrefs.HasKey("HouseBuilderTutDone"));
		Assert.False(PlayerPrefs.HasKey("BASE_1_complete"));
		TapLine();
		Player.Wait(1);

		Assert.Equal("true", PlayerPrefs.GetString("HouseBuilderTutDone"));
		Assert.Null(GameObject.Find("HouseTutorial(Clone)"));
		// The tutorial's purchase, held back until now, is saved: the house stands on the next visit.
		Assert.True(PlayerPrefs.HasKey("BASE_1_complete"));
		Assert.Equal(50, PlayerPrefs.GetInt("StarPowerCount"));
	}

	[Fact]
	public void SpotsShowTheirPriceAndRefuseTooLittleStarPower()
	{
		SaveHouse(250, "EXTENSION", "FENCE");
		OpenHome();
		Assert.Equal("200", ShownOn("ExtensionMarker(Clone)"));
		Assert.Equal("400", ShownOn("FenceMarker(Clone)"));
		// Only the spots the star power pays for count for the map's badge.
		Assert.Equal(1, PlayerPrefs.GetInt(HouseBuilder.CAN_PURCHASE_COUNT));

		Player.Press("FenceMarker(Clone)");
		Player.Wait(0.5f);
		Assert.Equal("You need 150 more star power", Text("NoticeText"));
		Assert.Null(GameObject.Find("OptionPanel"));
		Assert.Equal(250, PlayerPrefs.GetInt("StarPowerCount"));
		Assert.False(PlayerPrefs.HasKey("FENCE_0_cb_marker"));
	}

	[Fact]
	public void BuildsTakeTheirGroupsTimeFromTheSavedStart()
	{
		SaveHouse(5000, "EXTENSION");
		DateTime now = DateTime.Now;
		PlayerPrefs.SetString("TOWER_np_marker", "notpurchased");
		PlayerPrefs.SetString("TOWER_0_cb_marker", (now - TimeSpan.FromMinutes(8 * 60 - 1.5)).Ticks.ToString());
		PlayerPrefs.SetString("FENCE_np_marker", "notpurchased");
		PlayerPrefs.SetString("FENCE_2_cb_marker", (now - TimeSpan.FromMinutes(16)).Ticks.ToString());
		PlayerPrefs.SetString("FinishedBuildingCurrent", (now + TimeSpan.FromMinutes(1.5)).Ticks.ToString());
		OpenHome();
		// A tower takes 8 hours, a fence 15 minutes.
		Assert.Matches("^1:(29|30)$", ShownOn("TowerMarker(Clone)"));
		Assert.Equal("Ready!", ShownOn("FenceMarker(Clone)"));
		// While the last build runs, no open spot counts as buyable, though the star power pays for one.
		Assert.Equal(0, PlayerPrefs.GetInt(HouseBuilder.CAN_PURCHASE_COUNT));

		Player.Press("FenceMarker(Clone)");
		Player.Wait(1);
		Assert.Contains("Fence2(Clone)", Look("Fence2"));
		Assert.True(PlayerPrefs.HasKey("FENCE_2_complete"));
	}

	[Fact]
	public void AVisitStartedJustBeforeCollectingABuildArrivesAndTheWayHomeStaysOpen()
	{
		SaveHouse(5000);
		PlayerPrefs.SetString("FENCE_np_marker", "notpurchased");
		PlayerPrefs.SetString("FENCE_2_cb_marker", (DateTime.Now - TimeSpan.FromMinutes(16)).Ticks.ToString());
		OpenHome();
		// The collected build holds input while the visit's cloud comes down, with no tutorial to tell.
		Player.Press("Pingu");
		Player.Press("FenceMarker(Clone)");
		Player.Wait(2);
		Assert.Empty(Engine.Exceptions);
		Assert.Null(GameObject.Find("CloudCoverLeft(Clone)"));
		Player.Press("PathButton");
		Player.Wait(2);
		Assert.Equal("Map", Text("ToMap"));
	}

	[Fact]
	public void TheCastleGoesUpInItsBuildOrder()
	{
		SaveHouse(5000, "CASTLE_MID");
		OpenHome();
		Player.Press("CastleMidMarker(Clone)");
		Player.Wait(0.5f);
		Assert.Equal("Build the part below it first", Text("NoticeText"));
		Assert.Null(GameObject.Find("OptionPanel"));
		Assert.Equal(0, PlayerPrefs.GetInt(HouseBuilder.CAN_PURCHASE_COUNT));

		PlayerPrefs.SetString("CASTLE_BASE_2_complete", "1");
		Assert.False(HouseBuilder.checkHouseRestrictions(BuildingGroup.CASTLE_MID));
		Assert.True(HouseBuilder.checkHouseRestrictions(BuildingGroup.CASTLE_SIDE_LEFT));
		Assert.True(HouseBuilder.checkHouseRestrictions(BuildingGroup.CASTLE_UPPER));
		PlayerPrefs.SetString("CASTLE_MID_0_complete", "1");
		Assert.False(HouseBuilder.checkHouseRestrictions(BuildingGroup.CASTLE_SIDE_RIGHT));
		Assert.False(HouseBuilder.checkHouseRestrictions(BuildingGroup.CASTLE_UPPER));
		Assert.True(HouseBuilder.checkHouseRestrictions(BuildingGroup.CASTLE_ROOF));
		PlayerPrefs.SetString("CASTLE_UPPER_0_complete", "1");
		Assert.False(HouseBuilder.checkHouseRestrictions(BuildingGroup.CASTLE_ROOF));
		Assert.True(HouseBuilder.checkHouseRestrictions(BuildingGroup.CASTLE_SPIRE_LEFT));
		PlayerPrefs.SetString("CASTLE_ROOF_0_complete", "1");
		Assert.False(HouseBuilder.checkHouseRestrictions(BuildingGroup.CASTLE_SPIRE_RIGHT));
		// Each quirk stands on the side of its own name.
		PlayerPrefs.SetString("CASTLE_SIDE_LEFT_0_complete", "1");
		Assert.False(HouseBuilder.checkHouseRestrictions(BuildingGroup.QUIRK_LEFT));
		Assert.True(HouseBuilder.checkHouseRestrictions(BuildingGroup.QUIRK_RIGHT));
		// Spots with no structure are never sold.
		Assert.True(HouseBuilder.checkHouseRestrictions(BuildingGroup.LAUNCH_PAD));
	}

	[Fact]
	public void TheRightQuirkIsNamedAsItsLeftPair()
	{
		SaveHouse(5000, "QUIRK_RIGHT");
		PlayerPrefs.SetString("CASTLE_SIDE_RIGHT_0_complete", "1");
		OpenHome();
		Player.Press("CastleQuirkRightMarker(Clone)");
		Player.Wait(0.5f);
		Assert.Equal("Flair", Text("StructureName"));
		Assert.Equal(HouseBuilder.getNameFromBuilldingGroup(BuildingGroup.QUIRK_LEFT), Text("StructureName"));
	}
}
