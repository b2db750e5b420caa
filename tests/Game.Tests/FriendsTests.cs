using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SimpleJSON;
using UnityEngine;
using Xunit;

public class FriendsTests : GameTest
{
	// The player is Ann. Bob and Cat play the game (they have accounts on the server), Dan does not.
	const string Friends = "[" + Bob + "," + Cat + ",{\"id\":\"1004\",\"first_name\":\"Dan\",\"name\":\"Dan Fox\"}]";
	const string Bob = "{\"id\":\"1002\",\"first_name\":\"Bob\",\"name\":\"Bob Ray\"}";
	const string Cat = "{\"id\":\"1003\",\"first_name\":\"Cat\",\"name\":\"Cat Day\"}";
	const string BobId = "B0B0000000000002", CatId = "CA70000000000003";
	const string Problem = "Problem connecting. Please check your connection!";

	/// <summary>The sign-in data: Ann and her friends; signedIn false means no session is kept on the device.</summary>
	void FacebookFile(string friends = Friends, bool signedIn = true)
	{
		string path = Path.Combine(Dir, "facebook.json");
		File.WriteAllText(path, "{\"me\":{\"id\":\"1001\",\"first_name\":\"Ann\",\"name\":\"Ann Lee\"},\"friends\":" + friends
			+ ",\"signedIn\":" + (signedIn ? "true" : "false") + "}");
		Environment.SetEnvironmentVariable("GAME_FACEBOOK_FILE", path);
	}

	static string Account(string pfId, string fbId, string data)
	{
		return "\"" + pfId + "\":{\"facebookId\":\"" + fbId + "\",\"displayName\":\"\",\"dataVersion\":1,\"data\":{" + data + "}}";
	}

	/// <summary>The server's accounts with the data their games uploaded; by default Bob's (scores and house) and Cat's (a score).</summary>
	void ServerFile(params string[] accounts)
	{
		if (accounts.Length == 0)
			accounts = new[] { Account(BobId, "1002", "\"LB0\":\"0-2500,1-3000,2-700\",\"HBData\":\"bas=2,ext=1\""), Account(CatId, "1003", "\"LB0\":\"0-2500\"") };
		File.WriteAllText(ServerPath, "{\"accounts\":{" + string.Join(",", accounts) + "}}");
	}

	static string ServerPath => Environment.GetEnvironmentVariable("GAME_PLAYFAB_FILE");

	/// <summary>The server out of reach: its data can be neither read nor written.</summary>
	static void ServerDown()
	{
		File.Delete(ServerPath);
		Directory.CreateDirectory(ServerPath);
	}

	/// <summary>The player's own data on the server: the value of each record and when it was written.</summary>
	static JSONNode MyServerData() => JSON.Parse(File.ReadAllText(ServerPath))["accounts"][PlayerPrefs.GetString("PlayFabId")]["data"];

	/// <summary>A player who has won the first levels (the house opens at level 3) and done the house tutorial.</summary>
	static void Progress(int levels = 3, int score = 1800)
	{
		for (int i = 0; i < levels; i++) PlayerPrefs.SetInt("Level" + i, score);
		PlayerPrefs.SetString("HouseBuilderTutDone", "True");
	}

	void Boot()
	{
		Load("Main");
		Player.Wait(2);
	}

	void OpenLevel1()
	{
		Player.Press("Platform1");
		Player.Wait(1);
	}

	void GoHome(string button = "HomeButton")
	{
		Player.Press(button);
		Player.Wait(3);
	}

	/// <summary>The game started again on this device: a fresh engine and game, with the prefs and the server's data saved so far.</summary>
	FriendsTests Restart()
	{
		FriendsTests next = new FriendsTests();
		foreach (string f in new[] { "prefs.json", "playfab.json" })
			if (File.Exists(Path.Combine(Dir, f))) File.Copy(Path.Combine(Dir, f), Path.Combine(next.Dir, f));
		PlayerPrefs.Reload();
		return next;
	}

	/// <summary>The texts of the objects of that name on screen, in the order listed.</summary>
	List<string> Texts(string name)
	{
		return Regex.Matches(Look(name), "^" + Regex.Escape(name) + " \\([^)]*\\) \"(.*)\"", RegexOptions.Multiline)
			.Select(m => m.Groups[1].Value).ToList();
	}

	/// <summary>The level panel's score strip: "name score", with " crown" where a crown shows.</summary>
	static List<string> PanelScores()
	{
		FriendLoader fl = UnityEngine.Object.FindObjectOfType<FriendLoader>();
		var list = new List<string>();
		for (int i = 0; i < fl.friendPanels.Length; i++)
			if (fl.friendPanels[i].activeInHierarchy)
				list.Add(fl.nameLabels[i].text + " " + fl.scoreLabels[i].text + (fl.crowns[i].activeSelf ? " crown" : ""));
		return list;
	}

	/// <summary>The tiles of the house builder's friend strip, left to right.</summary>
	static List<FriendItem> Tiles()
	{
		return UnityEngine.Object.FindObjectsOfType<FriendItem>()
			.Where(f => f.gameObject.activeInHierarchy && f.transform.parent != null && f.transform.parent.name == "FriendGrid")
			.OrderBy(f => f.transform.localPosition.x).ToList();
	}

	static List<string> Strip() => Tiles().Select(f => f.nameLabel.text).ToList();

	/// <summary>The bonus-star friends: the tiles whose sparkles show.</summary>
	static List<string> Sparkling() => Tiles().Where(f => f.sparkles.activeSelf).Select(f => f.nameLabel.text).OrderBy(n => n).ToList();

	static List<string> Logged(Action act)
	{
		var log = new List<string>();
		Action<string> listen = log.Add;
		Debug.LogWritten += listen;
		try { act(); }
		finally { Debug.LogWritten -= listen; }
		return log;
	}

	[Fact]
	public void FriendsScoresHousesAndInvitesComeFromTheSignIn()
	{
		FacebookFile();
		ServerFile();
		Progress();
		Boot();

		OpenLevel1();
		List<string> scores = PanelScores();
		Assert.Equal("Bob 2500 crown", scores[0]);
		Assert.Contains("You 1800", scores);

		GoHome("PanelHomeButton");
		List<string> strip = Strip();
		Assert.Contains("Bob", strip);
		Assert.Contains("Cat", strip);
		Assert.DoesNotContain("Dan", strip);

		Player.Press("Bob");
		Player.Wait(2);
		Assert.Equal("Home", Texts("ToHome").Single());
		Assert.NotEmpty(Look("Base2(Clone)"));
		Assert.NotEmpty(Look("Extension1(Clone)"));
		Player.Press("Home");
		Player.Wait(2);
		Assert.Empty(Look("Base2(Clone)"));
		Assert.NotEmpty(Look("BaseMarker(Clone)"));

		List<string> log = Logged(() =>
		{
			Player.Press("FriendsButton");
			Player.Press("Invite");
		});
		Assert.Contains(log, l => l.Contains("app request") && l.EndsWith("to 1002, 1003, 1004"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ProgressIsUploadedForFriendsToSee()
	{
		FacebookFile();
		ServerFile();
		Progress();
		PlayerPrefs.SetString("BASE_1_complete", DateTime.Now.Ticks.ToString());
		Boot();

		JSONNode mine = MyServerData();
		Assert.Equal("bas=1", (string)mine["HBData"]["value"]);
		Assert.Equal("Public", (string)mine["HBData"]["permission"]);
		Assert.Equal("0-1800,1-1800,2-1800", (string)mine["LB0"]["value"]);
		Assert.Equal("bas=1", PlayerPrefs.GetString("PFDataSentHBData"));
		Assert.Equal("0-1800,1-1800,2-1800", PlayerPrefs.GetString("PFLB0"));

		// Sending all the house data: each completed structure under its group.
		GoHome();
		PlayFabControl.SetAllData();
		Player.Wait(1);
		Assert.Equal("1", (string)MyServerData()["BASE"]["value"]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AUserKeepsEveryDigitOfALongId()
	{
		User ann = User.CreateUser(JSON.Parse("{\"id\":\"10155123456789017\",\"name\":\"Ann Lee\"}"));
		User bob = User.CreateUser(JSON.Parse("{\"id\":\"10155123456789016\",\"name\":\"Bob Ray\"}"));
		Assert.Equal(10155123456789017L, ann.GetUserID());
		Assert.Equal("Bob Ray", bob.GetName());
	}

	[Fact]
	public void UploadSendsFiveRecordsABatchAndOnlyWhatChanged()
	{
		FacebookFile();
		ServerFile();
		Progress(45);
		PlayerPrefs.SetString("BASE_1_complete", DateTime.Now.Ticks.ToString());
		PlayerPrefs.SetString("EXTENSION_0_complete", DateTime.Now.Ticks.ToString());
		Boot();

		// The house and 5 batches of 10 levels: 5 records go at once, the sixth 11 seconds later.
		JSONNode mine = MyServerData();
		Assert.Equal("bas=1,ext=0", (string)mine["HBData"]["value"]);
		Assert.Equal("30-1800,31-1800,32-1800,33-1800,34-1800,35-1800,36-1800,37-1800,38-1800,39-1800", (string)mine["LB3"]["value"]);
		Assert.False(mine.HasKey("LB4"));
		Player.Wait(11);
		mine = MyServerData();
		Assert.Equal("40-1800,41-1800,42-1800,43-1800,44-1800", (string)mine["LB4"]["value"]);
		string houseSent = mine["HBData"]["lastUpdated"], lb1Sent = mine["LB1"]["lastUpdated"];

		// Next start, with a better score on level 1: only its batch is sent again.
		PlayerPrefs.SetInt("Level0", 2200);
		using (FriendsTests later = Restart())
		{
			later.FacebookFile();
			later.Boot();
			mine = MyServerData();
			Assert.StartsWith("0-2200,1-1800", (string)mine["LB0"]["value"]);
			Assert.Equal(houseSent, (string)mine["HBData"]["lastUpdated"]);
			Assert.Equal(lb1Sent, (string)mine["LB1"]["lastUpdated"]);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void ConnectReportsAFailedLoginAndLogsInOnRetry()
	{
		ServerFile();
		Progress();
		Boot();
		GoHome();
		Assert.Equal(new[] { "Flipper", "Waddles", "Pingu", "Pip", "Peep", "You" }, Strip());

		// Offline, the panel says so at once.
		Application.internetReachability = NetworkReachability.NotReachable;
		Player.Press("Connect");
		Player.Wait(2);
		Assert.Equal(Problem, Texts("LoadingText").Single());
		Player.Press("OK");
		Player.Wait(1);
		Assert.Empty(Look("LoadingText"));
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Online, with no Facebook account on the device the sign-in is cancelled: the same.
		Player.Press("Connect");
		Player.Wait(2);
		Assert.Equal(Problem, Texts("LoadingText").Single());
		Assert.False(PlayerPrefs.HasKey("PlayFabId"));
		Player.Press("OK");
		Player.Wait(1);

		// Signed in to Facebook but the server out of reach: no answer comes, and after 14 s the panel can be closed.
		FacebookFile(signedIn: false);
		ServerDown();
		Player.Press("Connect");
		Player.Wait(3);
		Assert.StartsWith("Connecting to facebook", Texts("LoadingText").Single());
		Assert.Empty(Look("LoadingDone"));
		Player.Wait(12);
		Player.Press("OK");
		Player.Wait(1);
		Assert.Empty(Look("LoadingText"));
		Assert.False(PlayerPrefs.HasKey("PlayFabId"));

		// With the server back, the friends who play join the strip.
		Directory.Delete(ServerPath);
		ServerFile();
		Player.Press("Connect");
		Player.Wait(2);
		Assert.Equal("Loading done!", Texts("LoadingText").Single());
		Assert.True(PlayerPrefs.HasKey("PlayFabId"));
		Assert.Contains("Bob", Strip());
		Player.Press("OK");
		Player.Wait(1);
		Assert.Empty(Look("LoadingText"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LevelPanelCrownsTheTopScoresOfThoseWhoPlayedTheLevel()
	{
		FacebookFile();
		ServerFile();
		Progress();
		Load("Main");

		// Opened before the friends have loaded, the panel fills in once they have.
		OpenLevel1();
		Player.Wait(1);
		Assert.Equal(new[] { "Bob 2500 crown", "Cat 2500 crown", "Pip 2016", "You 1800" }, PanelScores());

		Player.Press("CloseButton");
		Player.Wait(1);
		Player.Press("Platform2");
		Player.Wait(1);
		List<string> scores = PanelScores();
		Assert.Equal("Bob 3000 crown", scores[0]);
		Assert.Equal(new[] { "Bob 3000 crown", "Pingu 2052", "Peep 2016", "Flipper 1934" }, scores);
		Assert.DoesNotContain(scores, s => s.StartsWith("Cat"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BonusStarsLastThreeHoursAndCatchingOneTakesItsStarPower()
	{
		FacebookFile();
		ServerFile();
		Progress();
		PlayerPrefs.SetString("BonusStarUserIds", "3:" + BobId + ",1:Pingu");
		PlayerPrefs.SetString("LastBonusStarTime", DateTime.Now.AddHours(-2).Ticks.ToString());
		Boot();
		GoHome();
		Assert.Equal(new[] { "Bob", "Pingu" }, Sparkling());

		// Bob's is a diamond star, worth 3, on his house.
		int power = int.Parse(Texts("StarPowerLabel").Single());
		Player.Press("Bob");
		Player.Wait(2);
		Player.Press("DiamondBonusStar(Clone)");
		Player.Wait(3);
		Assert.Equal("" + (power + 3), Texts("StarPowerLabel").Single());
		Assert.Equal(new[] { "Pingu" }, Sparkling());
		Assert.Equal("1:Pingu", PlayerPrefs.GetString("BonusStarUserIds"));

		// Three hours on, two others are drawn, never the player.
		PlayerPrefs.SetString("LastBonusStarTime", DateTime.Now.AddHours(-4).Ticks.ToString());
		using (FriendsTests later = Restart())
		{
			later.FacebookFile();
			later.Boot();
			later.GoHome();
			Assert.Equal(2, Sparkling().Count);
			Assert.DoesNotContain("You", Sparkling());
			Assert.Equal(2, PlayerPrefs.GetString("BonusStarUserIds").Split(',').Length);
		}

		// With more than eleven to draw from, three.
		using (FriendsTests many = Restart())
		{
			var fb = new List<string>();
			var accounts = new List<string>();
			for (int i = 0; i < 8; i++)
			{
				fb.Add("{\"id\":\"20" + i + "\",\"first_name\":\"F" + i + "\",\"name\":\"F" + i + " X\"}");
				accounts.Add(Account("F00000000000000" + i, "20" + i, "\"LB0\":\"0-100\""));
			}
			many.FacebookFile("[" + string.Join(",", fb) + "]");
			many.ServerFile(accounts.ToArray());
			many.Boot();
			many.GoHome();
			Assert.Equal(3, Sparkling().Count);
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void OfflineTheFriendsOfTheLastOnlineLoadComeBackFromTheCache()
	{
		FacebookFile();
		ServerFile();
		Progress();
		Boot();
		Assert.True(PlayerPrefs.HasKey("HasSavedCachedFriends"));

		// No connection: the level panel scores, the strip and a friend's house come from the cache.
		using (FriendsTests offline = Restart())
		{
			offline.FacebookFile();
			Application.internetReachability = NetworkReachability.NotReachable;
			offline.Boot();
			offline.OpenLevel1();
			Assert.Equal(new[] { "Bob 2500 crown", "Cat 2500 crown", "Pip 2016", "You 1800" }, PanelScores());
			offline.GoHome("PanelHomeButton");
			Assert.Contains("Cat", Strip());
			offline.Player.Press("Bob");
			offline.Player.Wait(2);
			Assert.NotEmpty(offline.Look("Base2(Clone)"));
		}

		// Signed out of Facebook, or the server out of reach: the same friends.
		using (FriendsTests signedOut = Restart())
		{
			signedOut.Boot();
			signedOut.GoHome();
			Assert.Contains("Bob", Strip());
		}
		using (FriendsTests noServer = Restart())
		{
			noServer.FacebookFile();
			ServerDown();
			noServer.Boot();
			noServer.GoHome();
			Assert.Contains("Bob", Strip());
			Assert.Empty(Engine.Exceptions);
		}
	}

	[Fact]
	public void WithNoFriendsWhoPlayOnlyTheBuiltInCharactersShow()
	{
		FacebookFile("[]");
		Progress();
		Boot();

		OpenLevel1();
		Assert.Equal(new[] { "Pip 2016 crown", "You 1800", "Pingu 1634", "Peep 1598" }, PanelScores());
		GoHome("PanelHomeButton");
		Assert.Equal(new[] { "Flipper", "Waddles", "Pingu", "Pip", "Peep", "You" }, Strip());
		// Signed in all the same: the player's progress is uploaded, and there is no one to cache.
		Assert.Equal("0-1800,1-1800,2-1800", (string)MyServerData()["LB0"]["value"]);
		Assert.False(PlayerPrefs.HasKey("HasSavedCachedFriends"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AfterALevelASignedInPlayerInvitesFriendsFromTheLevelPanel()
	{
		UnityEngine.Random.InitState(7);
		FacebookFile();
		ServerFile();
		Progress();
		Boot();

		// Level 4 (no introduction) played badly until the continue offer, then given up: the panel comes back for a retry.
		Player.Press("Platform4");
		Player.Wait(1);
		Player.Press("PLAY");
		Player.Wait(4);
		for (int shot = 0; shot < 25 && Commands.Find("GiveUp") == null; shot++)
		{
			Player.Touch(360, 400);
			Player.Move(300, 200);
			Player.Release();
			Player.Wait(3);
		}
		Assert.True(Player.Press("GiveUp"));
		Player.Wait(5);

		Assert.Equal("Add friends", Texts("AddFriendsLabel").Single());
		List<string> log = Logged(() => Player.Press("Add friends"));
		Assert.Contains(log, l => l.Contains("app request \"Invite friends\"") && l.EndsWith("to 1002, 1003, 1004"));
		Assert.Empty(Engine.Exceptions);
	}
}
