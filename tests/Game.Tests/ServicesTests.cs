using System;
using System.Collections.Generic;
using System.Linq;
using Notifications;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest, IDisposable
{
	// The launcher sits at the bottom middle of the 720 by 1280 screen.
	const float Middle = 360f, Up = 1000f;
	const string StoreUrl = "OpenURL: https://play.google.com/store/apps/details?id=";

	readonly List<string> log = new List<string>();

	public ServicesTests()
	{
		Debug.LogWritten += log.Add;
	}

	void IDisposable.Dispose()
	{
		Debug.LogWritten -= log.Add;
		Dispose();
	}

	static bool Shown(string name)
	{
		return GameObject.Find(name) != null;
	}

	/// <summary>The source playing the named clip, if one is.</summary>
	static AudioSource Playing(string clip)
	{
		return UnityEngine.Object.FindObjectsOfType<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip != null && s.clip.name.StartsWith(clip));
	}

	void Fire(float x, float y)
	{
		Player.Touch(x, y);
		Player.Release();
		Player.Wait(4);
	}

	void Play(string platform)
	{
		Player.Press(platform);
		Player.Wait(1);
		Player.Press("PlayButton");
		Player.Wait(3);
	}

	/// <summary>Shoots until the level is won and its panel offers the replay and the way back to the map.</summary>
	void Win(Action shoot)
	{
		for (int i = 0; i < 20 && !Shown("SuccessPanel"); i++) shoot();
		for (int i = 0; i < 10 && !Shown("ExitButton"); i++) Player.Wait(1);
		Assert.True(Shown("ExitButton"));
	}

	/// <summary>The source of the named clip once it starts within the time, else null.</summary>
	AudioSource Heard(string clip, float seconds)
	{
		for (float t = 0; t < seconds && Playing(clip) == null; t += 0.05f) Player.Wait(0.05f);
		return Playing(clip);
	}

	/// <summary>A saved game with the first levels won, the house tutorials done.</summary>
	static void SaveProgress(int levels)
	{
		PlayerPrefs.SetString("FirstAmountsGiven", "true");
		PlayerPrefs.SetInt("GemCount", 30);
		for (int i = 0; i < levels; i++) PlayerPrefs.SetInt("Level" + i, 1);
		PlayerPrefs.SetString("HouseBuilderTutDone", "true");
		PlayerPrefs.SetString("SecondaryHouseTutDone", "true");
	}

	/// <summary>Flicks the map down until the platform is on screen.</summary>
	void ScrollTo(string platform)
	{
		for (int i = 0; i < 12 && !Look(platform + " (").Contains("[press]"); i++)
		{
			Player.Touch(Middle, 100);
			foreach (float y in new[] { 300f, 600f, 900f, 1100f }) Player.Move(Middle, y);
			Player.Release();
			Player.Wait(1);
		}
		Player.Wait(2);
	}

	/// <summary>Back on the map after a won level: the stars fly in, then the rate prompt may show.</summary>
	void BackToMap()
	{
		Player.Press("ExitButton");
		for (int i = 0; i < 20 && !Shown("Question"); i++) Player.Wait(0.5f);
	}

	[Fact]
	public void MapAndLevelMusicPlayAndTheMenuSwitchesMusicAndSoundOff()
	{
		UnityEngine.Random.InitState(18);
		SaveProgress(2);
		Load("Main");
		AudioSource music = Playing("platformMusic");
		Assert.NotNull(music);
		Assert.Equal(0.45f, music.volume, 3);

		Player.Press("MenuButton");
		Player.Wait(1);
		Assert.Equal("Music on", Text("MusicLabel"));
		Player.Press("MusicButton");
		Assert.Equal("Music off", Text("MusicLabel"));
		Assert.Equal(0, GameData.getGameData().musicVolume);
		Assert.Equal(0f, music.volume);
		Player.Press("MusicButton");
		Assert.Equal("Music on", Text("MusicLabel"));
		Assert.Equal(0.45f, music.volume, 3);
		Player.Press("SoundButton");
		Assert.Equal("Sound off", Text("SoundLabel"));
		Assert.Equal(0, GameData.getGameData().soundVolume);
		Player.Press("CloseMenu");
		Player.Wait(1);

		// A level plays one of the game tracks in place of the map's, and its hits are heard at no volume.
		Play("Platform3");
		Assert.NotNull(Playing("gameMusic"));
		Assert.Null(Playing("platformMusic"));
		// The fixed board scrolls in before the launcher takes aim.
		Player.Wait(3);
		Vector3 block = Camera.main.WorldToScreenPoint(GameObject.Find("blueBlock(Clone)").transform.position);
		Player.Touch(block.x, block.y);
		Player.Release();
		AudioSource hit = Heard("ballHit", 2);
		Assert.NotNull(hit);
		Assert.Equal(0f, hit.volume);
	}

	[Fact]
	public void ASoundIsNotStackedWithinItsLockAndPlaysAtItsVolumeTimesTheSetting()
	{
		Load("Main");
		Player.Press("MenuButton");
		Player.Wait(1);
		SoundStorage sounds = SoundStorage.soundStorage;
		Assert.NotNull(sounds.playSound(SoundType.BALL_HIT));
		Assert.Null(sounds.playSound(SoundType.BALL_HIT));
		Assert.NotNull(sounds.playSound(SoundType.BLOCK_BREAK));
		Assert.NotNull(sounds.playSound(SoundType.MAGIC_POWERUP));
		Player.Wait(0.05f);
		Assert.NotNull(sounds.playSound(SoundType.BALL_HIT));
		Assert.Null(sounds.playSound(SoundType.MAGIC_POWERUP));
		Player.Wait(0.1f);
		Assert.NotNull(sounds.playSound(SoundType.MAGIC_POWERUP));

		AudioSource hit = Playing("ballHit"), music = Playing("platformMusic");
		Assert.Equal(0.3f, hit.volume, 3);
		// The sound setting reaches the effects already playing, not the music.
		Player.Press("SoundButton");
		Assert.Equal(0f, hit.volume);
		Assert.Equal(0.45f, music.volume, 3);
		Player.Press("SoundButton");
		Assert.Equal(0.3f, hit.volume, 3);
	}

	[Fact]
	public void TheConnectionCheckAnswersFromReachabilityAndGivesUpAfterItsTimeout()
	{
		Load("Main");
		MonoBehaviour host = GameData.getGameData();
		int ok = 0, fail = 0;
		host.StartCoroutine(CheckConnection.checkInternetConnection(2f, () => ok++, () => fail++, host));
		Player.Wait(0.1f);
		Assert.Equal((1, 0), (ok, fail));

		Application.internetReachability = NetworkReachability.NotReachable;
		host.StartCoroutine(CheckConnection.checkInternetConnection(2f, () => ok++, () => fail++, host));
		Player.Wait(1.5f);
		Assert.Equal((1, 0), (ok, fail));
		Player.Wait(1f);
		Assert.Equal((1, 1), (ok, fail));

		// Back online within the timeout: the same wait answers yes.
		host.StartCoroutine(CheckConnection.checkInternetConnection(2f, () => ok++, () => fail++, host));
		Player.Wait(1f);
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Player.Wait(3f);
		Assert.Equal((2, 1), (ok, fail));
	}

	[Fact]
	public void UtilsFindsAnInactiveChildsComponentOnlyWhenAskedTo()
	{
		GameObject parent = new GameObject("Parent");
		GameObject child = new GameObject("Child");
		child.transform.parent = parent.transform;
		AudioSource source = child.AddComponent<AudioSource>();
		child.SetActive(false);
		Assert.Null(Utils.GetComponentInChildren<AudioSource>(parent, false));
		Assert.Null(Utils.GetComponentInChildren<AudioSource>(parent.transform, false));
		Assert.Same(source, Utils.GetComponentInChildren<AudioSource>(parent, true));
	}

	[Fact]
	public void AfterAWinPastLevel25TheRatePromptOpensTheStore()
	{
		UnityEngine.Random.InitState(19);
		SaveProgress(26);
		Load("Main");
		ScrollTo("Platform3");
		Play("Platform3");
		Win(() => Fire(710, 300));
		Assert.Equal("Level Complete / Complete Level 3 / Level 3 / " + PlayerPrefs.GetInt("Level2"), GoogleAnalyticsV3.Events.Last().ToString());
		BackToMap();
		Assert.Equal("Enjoying the game? Rate us!", Text("Question"));

		Player.Press("Rate");
		Player.Wait(1);
		Assert.Contains(log, l => l.StartsWith(StoreUrl));
		Assert.Equal(1, PlayerPrefs.GetInt("RatingDone"));
		Assert.Null(GameObject.Find("Question"));
	}

	[Fact]
	public void TheRatePromptWaitsForAConnectionAndNoThanksIsFinal()
	{
		UnityEngine.Random.InitState(19);
		SaveProgress(26);
		Application.internetReachability = NetworkReachability.NotReachable;
		Load("Main");
		ScrollTo("Platform3");
		Play("Platform3");
		Win(() => Fire(710, 300));
		BackToMap();
		Assert.Null(GameObject.Find("Question"));

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Play("Platform5");
		Win(() => Fire(10, 300));
		BackToMap();
		Player.Press("NoThanks");
		Player.Wait(1);
		Assert.Null(GameObject.Find("Question"));
		Assert.Equal(1, PlayerPrefs.GetInt("RatingDone"));
		Assert.DoesNotContain(log, l => l.StartsWith(StoreUrl));
	}

	[Fact]
	public void ALostLevelIsRecordedAndSchedulesTheLivesFullReminder()
	{
		UnityEngine.Random.InitState(20);
		SaveProgress(2);
		Load("Main");
		Play("Platform3");
		// Straight up the middle the moves run out.
		for (int i = 0; i < 14 && !Shown("GiveUp"); i++) Fire(Middle, Up);
		Player.Press("GiveUp");
		Player.Wait(2);

		Assert.Equal("Level Fail / Fail Level 3 / Level 3 / 0", GoogleAnalyticsV3.Events.Last().ToString());
		Assert.Equal(4, PlayerPrefs.GetInt("lives"));
		ScheduledNotification reminder = Assert.Single(LocalNotifications.scheduled);
		Assert.Equal("Lives full", reminder.title);
		Assert.Equal(new DateTime(long.Parse(PlayerPrefs.GetString("lost_live"))) + TimeSpan.FromMinutes(30), reminder.fireTime);
	}

	[Fact]
	public void TheLivesFullReminderMovesWithEachLostLifeAtMostOnceInTwelveMinutes()
	{
		Load("Main");
		GameData gd = GameData.getGameData();
		gd.UseLife(0);
		DateTime lost = new DateTime(long.Parse(PlayerPrefs.GetString("lost_live")));
		Assert.Equal(lost + TimeSpan.FromMinutes(30), Assert.Single(LocalNotifications.scheduled).fireTime);

		gd.UseLife(0);
		Assert.Equal(lost + TimeSpan.FromMinutes(30), Assert.Single(LocalNotifications.scheduled).fireTime);

		long set = long.Parse(PlayerPrefs.GetString("LastHeartNotificationSetTime"));
		PlayerPrefs.SetString("LastHeartNotificationSetTime", (set - TimeSpan.FromMinutes(13).Ticks).ToString());
		gd.UseLife(0);
		// Three lives lost: full again three waits after the first was lost.
		Assert.Equal(lost + TimeSpan.FromMinutes(90), Assert.Single(LocalNotifications.scheduled).fireTime);
		Assert.Equal(3, GoogleAnalyticsV3.Events.Count(e => e.Category == "Level Fail"));
	}

	/// <summary>Moves a saved time (ticks of the clock) into the past, as if that long had gone by.</summary>
	void Build(string spot)
	{
		Player.Press(spot);
		Player.Wait(0.5f);
		Player.Press("BuildButton");
		Player.Wait(0.5f);
	}

	[Fact]
	public void ABuildSchedulesItsReadyReminderExceptForTheExtension()
	{
		// A house past its tutorial with two spots open and star power for both.
		for (int level = 0; level < GameData.HomeLevelOpen; level++) PlayerPrefs.SetInt("Level" + level, 1000);
		PlayerPrefs.SetString("HouseBuilderTutDone", "true");
		PlayerPrefs.SetString("BASE_np_marker", "notpurchased");
		PlayerPrefs.SetString("BASE_1_complete", DateTime.Now.Ticks.ToString());
		PlayerPrefs.SetString("EXTENSION_np_marker", "notpurchased");
		PlayerPrefs.SetString("FRONT_np_marker", "notpurchased");
		PlayerPrefs.SetString("OpenMarkers", "EXTENSION,FRONT");
		PlayerPrefs.SetString("FirstAmountsGiven", "true");
		PlayerPrefs.SetInt("StarPowerCount", 5000);
		Load("HomeBuilder");
		Player.Wait(1.5f);

		Build("ExtensionMarker(Clone)");
		Assert.True(PlayerPrefs.HasKey("EXTENSION_0_cb_marker"));
		Assert.Empty(LocalNotifications.scheduled);

		// Six minutes on the extension is done, and the front goes up with its reminder.
		Age("EXTENSION_0_cb_marker", TimeSpan.FromMinutes(6));
		Age("FinishedBuildingCurrent", TimeSpan.FromMinutes(6));
		Build("FrontMarker(Clone)");
		ScheduledNotification reminder = Assert.Single(LocalNotifications.scheduled);
		Assert.Equal(100 + (int)BuildingGroup.FRONT, reminder.id);
		Assert.Equal("Upgrade Ready!", reminder.title);
		Assert.Equal(new DateTime(long.Parse(PlayerPrefs.GetString("FinishedBuildingCurrent"))), reminder.fireTime);
	}

	[Fact]
	public void TestModePaintsACellThatTheRestartedLevelBuilds()
	{
		UnityEngine.Random.InitState(22);
		Program.Open("Main", 3);
		Play("Platform1");
		Player.Wait(3);
		// Once the launcher takes aim, a tap on the empty cell in the middle of the fifth row paints it, and fires nothing.
		Player.Touch(Middle, 724);
		Player.Release();
		Player.Wait(1);
		Assert.Contains("codeText (0, 0.66) \"n@1\"", Look("(0, 0.66)"));
		Assert.Equal("MOVES: 12", Text("LevelLabel"));

		// Aimed from below the planes, shots fly; the won level restarts with the painted block.
		Win(() =>
		{
			Player.Touch(Middle, 137);
			Player.Move(300, Up);
			Player.Release();
			Player.Wait(4);
		});
		Player.Press("PlayButton");
		Player.Wait(4);
		Assert.Contains("blueBlock(Clone) (0, 0.66)", Look("(0, 0.66)"));
	}

	[Fact]
	public void ATestPlaneTapWritesTheFlippedLayoutRowAndASecondTapClearsIt()
	{
		Program.Open("Main", 3);
		Play("Platform1");
		string[,] layout = RTLevelBuilder.getBuilder().getTestLevelArray();
		Assert.Equal(13, layout.GetLength(0));

		// The board counts rows from the bottom, the layout from the top: the board's fifth row is
		// the layout's ninth of 13.
		Player.Touch(Middle, 724);
		Player.Release();
		Assert.Equal("n@1   ", layout[8, 3]);
		Assert.Equal("", layout[4, 3].Trim());
		Player.Touch(Middle, 724);
		Player.Release();
		Assert.Equal("", layout[8, 3].Trim());
		Assert.Contains("codeText (0, 0.66) \"\"", Look("(0, 0.66)"));
	}
}
