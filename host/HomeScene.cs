using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The house builder scene "HomeBuilder": the island the main camera looks at (27 build spots, the
/// structures HouseBuilder loads from Resources "HB/..."), and over it the UI (star power, the way-out
/// button, the option panel, the chest, the friend strip and the tutorials).
/// </summary>
public static partial class Scenes
{
	// The UI lives beside the island, so that a ray through one camera never meets the other's colliders.
	static readonly Vector3 HomeUIAt = new Vector3(100, 0, 0);
	// Where the camera rests; HouseBuilder zooms back out to this view (moveToPosCustom((0,-1,0), 3.3)).
	static readonly Vector3 HomeView = new Vector3(0, -1, 0);
	const float HomeViewSize = 3.3f;
	const float HomeSpotSize = 0.4f;

	/// <summary>
	/// Each group's spot on the island: its marker and its structure variants stand there. Rows are 0.9
	/// apart so that a reward star (0.45 above its structure) never lies over another spot: a tap
	/// presses every spot under it. The name is the Resources "HB/" name HouseBuilder.getGroup loads
	/// (LAUNCH_PAD and FLOWERS have a spot but no structure).
	/// </summary>
	static readonly (BuildingGroup group, string name, float x, float y)[] HomeSpots =
	{
		(BuildingGroup.CASTLE_SPIRE_LEFT, "CastleSpireLeft", -1f, 1.7f),
		(BuildingGroup.CASTLE_UPPER, "CastleUpper", -0.5f, 1.7f),
		(BuildingGroup.CASTLE_ROOF, "CastleRoof", 0f, 1.7f),
		(BuildingGroup.CASTLE_SPIRE_RIGHT, "CastleSpireRight", 1f, 1.7f),
		(BuildingGroup.QUIRK_LEFT, "CastleQuirkLeft", -1.5f, 0.8f),
		(BuildingGroup.CASTLE_SIDE_LEFT, "CastleSideLeft", -1f, 0.8f),
		(BuildingGroup.CASTLE_MID, "CastleMid", 0f, 0.8f),
		(BuildingGroup.CASTLE_SIDE_RIGHT, "CastleSideRight", 1f, 0.8f),
		(BuildingGroup.QUIRK_RIGHT, "CastleQuirkRight", 1.5f, 0.8f),
		(BuildingGroup.WINDMILLBLADE, "WindmillBlade", -1.5f, -0.1f),
		(BuildingGroup.HILLSIDE, "Hill", -1f, -0.1f),
		(BuildingGroup.CASTLE_BASE, "CastleBase", 0f, -0.1f),
		(BuildingGroup.TOWER, "Tower", 1f, -0.1f),
		(BuildingGroup.LAUNCH_PAD, "LaunchPad", 1.5f, -0.1f),
		(BuildingGroup.WINDMILL, "Windmill", -1.5f, -1f),
		(BuildingGroup.EXTENSION, "Extension", -0.5f, -1f),
		(BuildingGroup.BASE, "Base", 0f, -1f),
		(BuildingGroup.FRONT, "Front", 0.5f, -1f),
		(BuildingGroup.SCULPTURE, "Sculpture", 1.5f, -1f),
		(BuildingGroup.FLOWERS, "Flowers", -1.5f, -1.9f),
		(BuildingGroup.FENCE, "Fence", -0.5f, -1.9f),
		(BuildingGroup.ENTRANCE, "Entrance", 0f, -1.9f),
		(BuildingGroup.PATH_TOP, "PathTop", 0.5f, -1.9f),
		(BuildingGroup.LETTERBOX, "Letterbox", 1.5f, -1.9f),
		(BuildingGroup.SLED, "Sled", -1.5f, -2.8f),
		(BuildingGroup.PATH_TOP_ORNAMENTS, "PathOrnaments", -0.5f, -2.8f),
		(BuildingGroup.PATH, "Path", 0f, -2.8f),
	};

	/// <summary>
	/// The unlock tiers: each chest opens the first tier with unopened spots (BASE is open from the
	/// start). Cheap, quick builds first; the castle in its build order. LAUNCH_PAD and FLOWERS have no
	/// structure, so they are in no tier.
	/// </summary>
	static readonly BuildingGroup[][] HomeTiers =
	{
		new[] { BuildingGroup.EXTENSION, BuildingGroup.FENCE },
		new[] { BuildingGroup.FRONT, BuildingGroup.SCULPTURE, BuildingGroup.HILLSIDE },
		new[] { BuildingGroup.LETTERBOX, BuildingGroup.PATH, BuildingGroup.SLED },
		new[] { BuildingGroup.TOWER, BuildingGroup.WINDMILL },
		new[] { BuildingGroup.WINDMILLBLADE, BuildingGroup.PATH_TOP },
		new[] { BuildingGroup.PATH_TOP_ORNAMENTS, BuildingGroup.ENTRANCE },
		new[] { BuildingGroup.CASTLE_BASE },
		new[] { BuildingGroup.CASTLE_MID },
		new[] { BuildingGroup.CASTLE_SIDE_LEFT, BuildingGroup.CASTLE_SIDE_RIGHT, BuildingGroup.CASTLE_UPPER },
		new[] { BuildingGroup.QUIRK_LEFT, BuildingGroup.QUIRK_RIGHT, BuildingGroup.CASTLE_ROOF },
		new[] { BuildingGroup.CASTLE_SPIRE_LEFT, BuildingGroup.CASTLE_SPIRE_RIGHT },
	};

	/// <summary>The built-in friends of both scenes (level panels, crowns, the strip) and their houses (group, variant); Peep is the tutorial's.</summary>
	static readonly (string id, int score, int seed, (BuildingGroup, int)[] house)[] HomeDefaultFriends =
	{
		("Peep", 15, 1, new[] { (BuildingGroup.BASE, 1), (BuildingGroup.EXTENSION, 0), (BuildingGroup.FENCE, 2), (BuildingGroup.FRONT, 1), (BuildingGroup.SCULPTURE, 0) }),
		("Pip", 30, 2, new[] { (BuildingGroup.BASE, 0), (BuildingGroup.EXTENSION, 2), (BuildingGroup.FENCE, 0), (BuildingGroup.LETTERBOX, 1) }),
		("Pingu", 45, 3, new[] { (BuildingGroup.BASE, 2), (BuildingGroup.EXTENSION, 1), (BuildingGroup.HILLSIDE, 0), (BuildingGroup.LETTERBOX, 2), (BuildingGroup.PATH, 1), (BuildingGroup.WINDMILL, 0), (BuildingGroup.WINDMILLBLADE, 1) }),
		("Waddles", 80, 37, new[] { (BuildingGroup.BASE, 0), (BuildingGroup.FENCE, 1), (BuildingGroup.TOWER, 0), (BuildingGroup.SLED, 2), (BuildingGroup.CASTLE_BASE, 1), (BuildingGroup.CASTLE_MID, 0) }),
		("Flipper", 120, 41, new[] { (BuildingGroup.BASE, 1), (BuildingGroup.PATH, 0), (BuildingGroup.PATH_TOP, 2), (BuildingGroup.PATH_TOP_ORNAMENTS, 0), (BuildingGroup.ENTRANCE, 1) }),
	};

	static void BuildHome()
	{
		// Fields whose objects the game copies (Instantiate/AddChild), should a builder leave one empty.
		AutoFill.Prefabs.UnionWith(new[] { "readyEffect", "starFairy", "bonusFriendStar", "rareFriendStar", "diamondFriendStar",
			"houseBuilderTut", "secondaryTut", "bigCloudCover", "bigCloudCoverLeft", "buildMarker", "currentlyBuildingMarker",
			"readyMarker", "friendPrefab", "inviteFriendsPanel", "loadingFacebookFriendPanel", "rewardItem" });
		RegisterHomeResources();
		HomeFriendLoad friendLoad;
		SoundStorage sound = HomePersistentObjects(out friendLoad);

		GameObject camObj = Make.Obj("Main Camera", null, HomeView.x, HomeView.y, -10);
		camObj.tag = "MainCamera";
		Camera cam = camObj.AddComponent<Camera>();
		cam.orthographicSize = HomeViewSize;
		CamMover mover = camObj.AddComponent<CamMover>();
		// Centres a chosen spot in the upper part of the view, clear of the option panel below.
		mover.selectOffset = new Vector3(0, -0.8f, 0);
		CameraEffects effects = camObj.AddComponent<CameraEffects>();
		effects.sideTween = camObj.AddComponent<TweenPosition>();
		effects.sideTween.worldSpace = true;
		effects.sideTween.from = camObj.transform.position;
		effects.sideTween.to = camObj.transform.position + new Vector3(-4, 0, 0);
		effects.sideTween.duration = 0.4f;
		effects.sideTween.enabled = false;

		Transform ui = UI(HomeUIAt);
		HouseBuilder hb = Make.Add<HouseBuilder>("HouseBuilder");
		hb.uiRoot = ui.gameObject;
		hb.mainCamera = camObj;
		hb.cam = mover;
		hb.soundStorage = sound;
		hb.groupings = new BuildingGroupGrouping[HomeTiers.Length];
		for (int i = 0; i < HomeTiers.Length; i++) hb.groupings[i] = new BuildingGroupGrouping { grouping = HomeTiers[i] };
		HomeMarkers(hb);
		HomeStars(hb);
		hb.readyEffect = Make.Prefab("BuildPuff", g => g.AddComponent<ParticleSystem>());
		hb.bounceCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.6f, 1.15f), new Keyframe(0.8f, 0.95f), new Keyframe(1, 1));

		HomeHud(hb, ui);
		hb.bop = HomeOptionPanel(ui);
		hb.chestReveal = HomeChest(ui);
		HomeFriendStrip(hb, ui);
		hb.bigCloudCover = HomeCloud("CloudCover");
		hb.bigCloudCoverLeft = HomeCloud("CloudCoverLeft");
		hb.houseBuilderTut = HomeTutorial("HouseTutorial", "HouseBuilderTutDone", new[]
		{
			HomeStep(DialogueNode.EndsOn.TAP, "Welcome to your own island! This is where your home will stand.",
				"The stars you win in levels give you star power. Spend it here to build."),
			HomeStep(DialogueNode.EndsOn.PRESS, "Tap the spot in the middle to build your house."),
			HomeStep(DialogueNode.EndsOn.BUILT, "Pick the house you like and tap Build. When it is ready, tap it!"),
			HomeStep(DialogueNode.EndsOn.STAR, "A reward star! Tap it to catch it."),
			HomeStep(DialogueNode.EndsOn.CHEST, "Your chest is full of rewards. Tap Collect to take them."),
			HomeStep(DialogueNode.EndsOn.FRIEND, "Your friends build homes too. Tap Peep to visit!"),
			HomeStep(DialogueNode.EndsOn.BACK_HOME, "What a nice house! Tap Home to go back to yours."),
			HomeStep(DialogueNode.EndsOn.TAP, "New spots open with every chest. Keep playing to build them all!"),
		});
		// The friend strip shows itself only once a player's own tile exists; the tutorial's strip holds Peep alone.
		hb.houseBuilderTut.GetComponent<HBTutorial>().steps[5].onStart.Add(new EventDelegate(hb, "showFacebookPanel"));
		// HouseBuilder writes the secondary tutorial's done key itself.
		hb.secondaryTut = HomeTutorial("BonusStarTutorial", "", new[]
		{
			HomeStep(DialogueNode.EndsOn.TAP, "Some of your friends' houses have bonus stars on them."),
			HomeStep(DialogueNode.EndsOn.PRESS, "Here is one on your own house. Tap it to catch it!"),
			HomeStep(DialogueNode.EndsOn.TAP, "Bonus stars give star power. Visit your friends to find more!"),
		});

		InputHandler input = Make.Add<InputHandler>("InputHandler");
		input.platLevels = hb.gameObject;
		input.ignoreGm = true;

		if (friendLoad != null)
		{
			friendLoad.houseBuilder = hb.gameObject;
			hb.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The persistent objects HouseBuilder and its parts find. Loaded from Main they already exist (they
	/// survive the load); opened directly, the scene makes them, and starts them as Main's map would
	/// (friendLoad: the friend data load that HouseBuilder then waits for).
	/// </summary>
	static SoundStorage HomePersistentObjects(out HomeFriendLoad friendLoad)
	{
		friendLoad = null;
		if (GameData.getGameData() == null)
		{
			GameObject g = Make.Obj("GameData");
			g.tag = "GameData";
			GameData gd = g.AddComponent<GameData>();
			gd.googleAnalytics = g.AddComponent<GoogleAnalyticsV3>();
			gd.soundVolume = 1;
			gd.musicVolume = 1;
			// What the map does on opening: the current level from the saved scores.
			gd.init();
		}
		SoundStorage sound = SoundStorage.soundStorage;
		if (sound == null)
		{
			GameObject g = Make.Obj("SoundStorage");
			g.tag = "SoundStorage";
			sound = g.AddComponent<SoundStorage>();
			sound.gd = GameData.getGameData();
			AutoFill.Fill(sound);
		}
		if (Object.FindObjectOfType<AudioPlayer>() == null) Make.Add<AudioPlayer>("AudioPlayer");
		if (FriendData.friendData == null)
		{
			FriendData fd = Make.Add<FriendData>("FriendData");
			// Lets the first load through the half-hour throttle, as on the map's first opening.
			fd.firstLoad = true;
			// The built-in friends' crowns are scored against the levels' gold scores.
			if (Resources.Load("Levels/Level1ngen") == null) Levels.Register();
			List<FriendItem> anims = new List<FriendItem>();
			foreach (GameObject f in HomeDefaultFriendPrefabs()) anims.Add(f.GetComponent<FriendItem>());
			fd.animFriends = anims.ToArray();
			friendLoad = fd.gameObject.AddComponent<HomeFriendLoad>();
		}
		return sound;
	}

	/// <summary>The 25 structures, each a BuildGroupContainer with three variants standing at its spot.</summary>
	static void RegisterHomeResources()
	{
		if (Resources.Load("PFBatchUpdator") == null)
			Make.Prefab("PFBatchUpdator", g => g.AddComponent<PlayFabBatchUpator>(), "PFBatchUpdator");
		if (Resources.Load("HB/Base") != null) return;
		foreach (var spot in HomeSpots)
		{
			if (spot.group == BuildingGroup.LAUNCH_PAD || spot.group == BuildingGroup.FLOWERS) continue;
			Make.Prefab(spot.name, g =>
			{
				BuildGroupContainer bgc = g.AddComponent<BuildGroupContainer>();
				bgc.group = new GameObject[3];
				for (int i = 0; i < 3; i++)
				{
					GameObject v = Make.Obj(spot.name + i, g.transform, spot.x, spot.y);
					v.AddComponent<SpriteRenderer>().sprite = HomeSprite(spot.name + i);
					// Plays as a new structure or a preview appears; HouseBuilder turns it off for restored ones.
					TweenScale grow = v.AddComponent<TweenScale>();
					grow.from = Vector3.zero;
					grow.to = Vector3.one;
					grow.duration = 0.4f;
					bgc.group[i] = v;
				}
			}, "HB/" + spot.name);
		}
	}

	static Sprite HomeSprite(string name)
	{
		return Sprite.Create(Make.Tex(name), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// One marker prefab per group, placed at its spot: a MarkerControl taking presses through its
	/// collider (tagged "BuildMarker"), and the three looks it puts on: open (price), building
	/// (countdown), ready.
	/// </summary>
	static void HomeMarkers(HouseBuilder hb)
	{
		hb.buildMarker = Make.Prefab("OpenSpot", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = HomeSprite("spot");
			g.AddComponent<BuildMarker>().costLabel = Make.Text("Price", g.transform, "", 0, -0.1f);
		});
		hb.currentlyBuildingMarker = Make.Prefab("Building", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = HomeSprite("scaffold");
			Make.Text("Countdown", g.transform, "", 0, -0.1f);
		});
		hb.readyMarker = Make.Prefab("Ready", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = HomeSprite("ready");
			Make.Text("ReadyLabel", g.transform, "Ready!", 0, -0.1f);
		});
		Dictionary<BuildingGroup, GameObject> m = new Dictionary<BuildingGroup, GameObject>();
		foreach (var spot in HomeSpots)
		{
			m[spot.group] = Make.Prefab(spot.name + "Marker", g =>
			{
				g.transform.position = new Vector3(spot.x, spot.y, 0);
				g.tag = "BuildMarker";
				g.AddComponent<BoxCollider>().size = new Vector3(HomeSpotSize, HomeSpotSize, 0.2f);
				g.AddComponent<MarkerControl>();
			});
		}
		hb.baseMarker = m[BuildingGroup.BASE];
		hb.extensionMarker = m[BuildingGroup.EXTENSION];
		hb.towerMarker = m[BuildingGroup.TOWER];
		hb.hillMarker = m[BuildingGroup.HILLSIDE];
		hb.frontMarker = m[BuildingGroup.FRONT];
		hb.sculptureMarker = m[BuildingGroup.SCULPTURE];
		hb.letterboxMarker = m[BuildingGroup.LETTERBOX];
		hb.pathMarker = m[BuildingGroup.PATH];
		hb.fenceMarker = m[BuildingGroup.FENCE];
		hb.windmillMarker = m[BuildingGroup.WINDMILL];
		hb.windmillBladeMarker = m[BuildingGroup.WINDMILLBLADE];
		hb.castleBaseMarker = m[BuildingGroup.CASTLE_BASE];
		hb.castleMidMarker = m[BuildingGroup.CASTLE_MID];
		hb.castleUpperMarker = m[BuildingGroup.CASTLE_UPPER];
		hb.castleRoofMarker = m[BuildingGroup.CASTLE_ROOF];
		hb.castleLeftSideMarker = m[BuildingGroup.CASTLE_SIDE_LEFT];
		hb.castleRightSideMarker = m[BuildingGroup.CASTLE_SIDE_RIGHT];
		hb.quirkLeftMarker = m[BuildingGroup.QUIRK_LEFT];
		hb.quirkRightMarker = m[BuildingGroup.QUIRK_RIGHT];
		hb.pathOrnamentMarker = m[BuildingGroup.PATH_TOP_ORNAMENTS];
		hb.pathTopMarker = m[BuildingGroup.PATH_TOP];
		hb.entranceMarker = m[BuildingGroup.ENTRANCE];
		hb.spireLeftMarker = m[BuildingGroup.CASTLE_SPIRE_LEFT];
		hb.spireRightMarker = m[BuildingGroup.CASTLE_SPIRE_RIGHT];
		hb.launchpadMarker = m[BuildingGroup.LAUNCH_PAD];
		hb.flowersMarker = m[BuildingGroup.FLOWERS];
		hb.sledMarker = m[BuildingGroup.SLED];
	}

	/// <summary>The reward star of a new structure, and the bonus stars (1, 2 rare, 3 diamond) on houses.</summary>
	static void HomeStars(HouseBuilder hb)
	{
		hb.starFairy = HomeStar("RewardStar", false);
		hb.bonusFriendStar = HomeStar("BonusStar", true);
		hb.rareFriendStar = HomeStar("RareBonusStar", true);
		hb.diamondFriendStar = HomeStar("DiamondBonusStar", true);
	}

	static GameObject HomeStar(string name, bool bonus)
	{
		return Make.Prefab(name, g =>
		{
			g.tag = "BuildMarker";
			g.AddComponent<BoxCollider>().size = new Vector3(HomeSpotSize, HomeSpotSize, 0.2f);
			g.AddComponent<SpriteRenderer>().sprite = HomeSprite(name);
			RewardFairy star = g.AddComponent<RewardFairy>();
			star.bonusStar = bonus;
			star.hoverOffset = new Vector3(0, 0.45f, 0);
			star.bobHeight = 0.05f;
		});
	}

	/// <summary>Star power at the top, the "need more" notice, and the way-out button at the bottom left.</summary>
	static void HomeHud(HouseBuilder hb, Transform ui)
	{
		GameObject container = Make.Obj("StarPower", ui, 0, 580);
		hb.starPowerContainer = container;
		hb.spd = container.AddComponent<StarPowerDisplay>();
		hb.spd.starPowerLabel = Make.Text("StarPowerLabel", container.transform);

		HouseBuilderNotifier notice = Make.Add<HouseBuilderNotifier>("Notice", ui, 0, 300);
		notice.notice = Make.Text("NoticeText", notice.transform);
		notice.scaleTween = notice.gameObject.AddComponent<TweenScale>();
		notice.scaleTween.from = Vector3.zero;
		notice.scaleTween.to = Vector3.one;
		notice.scaleTween.duration = 0.3f;
		notice.scaleTween.enabled = false;
		notice.transform.localScale = Vector3.zero;
		hb.needMoreStarPower = notice;

		GameObject path = Make.Button("PathButton", ui, -280, -450, 120, 80);
		HomeHomeButton home = path.AddComponent<HomeHomeButton>();
		home.toMapIcon = Make.Text("ToMap", path.transform, "Map").gameObject;
		home.toHomeIcon = Make.Text("ToHome", path.transform, "Home").gameObject;
		home.toHomeIcon.SetActive(false);
		hb.pathButton = path;
	}

	/// <summary>A UIButton on a box collider, whose label shows its text.</summary>
	static UIButton HomeUIButton(string name, Transform parent, string text, float x, float y, float w, float h)
	{
		GameObject g = Make.Button(name, parent, x, y, w, h);
		if (text != null) Make.Text(name + "Label", g.transform, text);
		return g.AddComponent<UIButton>();
	}

	/// <summary>The same, run through a target and method name, which a copied prefab keeps.</summary>
	static UIButton HomeUIButton(string name, Transform parent, string text, float x, float y, float w, float h, MonoBehaviour target, string method)
	{
		UIButton b = HomeUIButton(name, parent, text, x, y, w, h);
		b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	static TweenScale HomePopTween(GameObject g, float duration)
	{
		TweenScale t = g.AddComponent<TweenScale>();
		t.from = Vector3.zero;
		t.to = Vector3.one;
		t.duration = duration;
		t.enabled = false;
		g.transform.localScale = Vector3.zero;
		return t;
	}

	/// <summary>The option panel of an open spot; its buttons are wired by BuilderOptionPanel itself.</summary>
	static BuilderOptionPanel HomeOptionPanel(Transform ui)
	{
		GameObject g = Make.Obj("OptionPanel", ui, 0, -380);
		g.AddComponent<UITexture>().mainTexture = Make.Tex("optionPanel");
		BuilderOptionPanel bop = g.AddComponent<BuilderOptionPanel>();
		bop.tween = HomePopTween(g, 0.25f);
		bop.nameLabel = Make.Text("StructureName", g.transform, "", 0, 130);
		bop.costLabel = Make.Text("StructureCost", g.transform, "", 0, 90);
		bop.optionButtons = new UIButton[3];
		for (int i = 0; i < 3; i++) bop.optionButtons[i] = HomeUIButton("Option" + (i + 1), g.transform, "Style " + (i + 1), -200 + 200 * i, 0, 160, 100);
		bop.buyButton = HomeUIButton("BuildButton", g.transform, "Build", 0, -110, 220, 80);
		GameObject close = HomeUIButton("CloseOptions", g.transform, "X", 280, 140, 80, 80).gameObject;
		HomePopTween(close, 0.2f);
		close.SetActive(false);
		bop.closeButton = close;
		g.SetActive(false);
		return bop;
	}

	/// <summary>The chest a caught reward star opens: a list of rewards and a collect button.</summary>
	static ChestReveal HomeChest(Transform ui)
	{
		GameObject g = Make.Obj("Chest", ui, 0, 0);
		g.AddComponent<UITexture>().mainTexture = Make.Tex("chest");
		ChestReveal chest = g.AddComponent<ChestReveal>();
		chest.tween = HomePopTween(g, 0.3f);
		Make.Text("ChestTitle", g.transform, "Chest opened!", 0, 250);
		chest.rewardGrid = Make.Add<UIGrid>("Rewards", g.transform, 0, 150);
		chest.rewardGrid.arrangement = UIGrid.Arrangement.Vertical;
		chest.rewardGrid.cellHeight = 70;
		chest.rewardItem = Make.Prefab("Reward", p => p.AddComponent<TMPro.TextMeshPro>());
		chest.closeButton = HomeUIButton("ChestClose", g.transform, "Collect", 0, -250, 220, 80);
		g.SetActive(false);
		return chest;
	}

	static GameObject HomeCloud(string name)
	{
		return Make.Prefab(name, g => g.AddComponent<UITexture>().mainTexture = Make.Tex(name));
	}

	/// <summary>
	/// The friend strip along the bottom (slid in by fbPanelTween): a clipped grid of friend tiles that
	/// FacebookPanel fills, the connect button, and the panels it opens.
	/// </summary>
	static void HomeFriendStrip(HouseBuilder hb, Transform ui)
	{
		Vector3 shown = new Vector3(0, -560, 0), hidden = new Vector3(0, -820, 0);
		GameObject strip = Make.Obj("FriendStrip", ui, hidden.x, hidden.y);
		TweenPosition slide = strip.AddComponent<TweenPosition>();
		slide.from = hidden;
		slide.to = shown;
		slide.duration = 0.3f;
		slide.enabled = false;
		hb.fbPanelTween = slide;
		FacebookPanel fb = strip.AddComponent<FacebookPanel>();
		hb.facebookPanel = fb;

		GameObject display = Make.Obj("Friends", strip.transform);
		GameObject gridObj = Make.Obj("FriendGrid", display.transform, -260, 0);
		UIGrid grid = gridObj.AddComponent<UIGrid>();
		grid.cellWidth = 130;
		grid.cellHeight = 120;
		gridObj.AddComponent<UIPanel>();
		gridObj.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Horizontal;
		gridObj.AddComponent<UICenterOnChild>();
		HomeSet(fb, "friendsDisplay", display);
		fb.leftBound = Make.Add<UIWidget>("LeftBound", display.transform, -330, 0);
		fb.rightBound = Make.Add<UIWidget>("RightBound", display.transform, 330, 0);

		HomeSet(fb, "friendPrefab", HomeFriendTile());
		fb.defaultFriends = HomeDefaultFriendPrefabs();
		fb.defaultYou = Make.Prefab("YouFriend", g => HomeFriendItem(g, "You"));
		fb.defaultFriendInst = new List<GameObject>();

		// Hidden during the first tutorial, when the strip holds the tutorial's friend alone.
		UIButton connect = HomeUIButton("FriendsButton", strip.transform, "Connect", 270, 110, 160, 60, fb, "LoginPressed");
		fb.addFriendButton = connect.gameObject;
		HomeSet(fb, "loginButton", connect.gameObject);
		fb.inviteFriendsButtonText = connect.GetComponentInChildren<TMPro.TextMeshPro>();
		HomeSet(fb, "inviteButton", Make.Obj("InviteButton", strip.transform));
		GameObject offline = Make.Text("NoInternet", strip.transform, "No connection").gameObject;
		offline.SetActive(false);
		HomeSet(fb, "noInternet", offline);
		HomeSet(fb, "facebookConfirm", HomeFacebookConfirm(ui));
		fb.inviteFriendsPanel = Make.Prefab("InviteFriendsPanel", g =>
		{
			InviteFriendsPanel panel = g.AddComponent<InviteFriendsPanel>();
			Make.Text("InviteText", g.transform, "Invite your friends to play?", 0, 100);
			HomeUIButton("InviteYes", g.transform, "Invite", -120, -60, 200, 80, panel, "doInvites");
			HomeUIButton("InviteNo", g.transform, "Not now", 120, -60, 200, 80, panel, "declineInvites");
		});
		fb.loadingFacebookFriendPanel = Make.Prefab("FacebookLoading", g =>
		{
			FacebookLoadPanel panel = g.AddComponent<FacebookLoadPanel>();
			panel.scaleTween = g.AddComponent<TweenScale>();
			panel.scaleTween.from = Vector3.zero;
			panel.scaleTween.to = Vector3.one;
			panel.scaleTween.duration = 0.3f;
			GameObject back = Make.Obj("LoadingBacking", g.transform);
			back.AddComponent<UITexture>().mainTexture = Make.Tex("loadingBacking");
			panel.backPanelAlphaTween = back.AddComponent<TweenAlpha>();
			panel.backPanelAlphaTween.from = 1;
			panel.backPanelAlphaTween.to = 0;
			panel.backPanelAlphaTween.enabled = false;
			panel.text = Make.Text("LoadingText", g.transform);
			panel.textUpTween = panel.text.gameObject.AddComponent<TweenPosition>();
			panel.textUpTween.to = new Vector3(0, 80, 0);
			panel.textUpTween.duration = 0.3f;
			panel.textUpTween.enabled = false;
			panel.doneButton = HomeUIButton("LoadingDone", g.transform, "OK", 0, -120, 200, 80, panel, "close").gameObject;
			panel.doneButton.SetActive(false);
		});
	}

	static FacebookConfirmPanel HomeFacebookConfirm(Transform ui)
	{
		GameObject g = Make.Obj("FacebookConfirm", ui);
		FacebookConfirmPanel panel = g.AddComponent<FacebookConfirmPanel>();
		HomeSet(panel, "tween", HomePopTween(g, 0.3f));
		GameObject col = Make.Obj("ConfirmButtons", g.transform);
		HomeUIButton("ConfirmYes", col.transform, "Yes", -120, -60, 200, 80).onClick.Add(new EventDelegate(panel, "YesPressed"));
		HomeUIButton("ConfirmNo", col.transform, "No", 120, -60, 200, 80).onClick.Add(new EventDelegate(panel, "NoPressed"));
		HomeSet(panel, "col", col);
		g.SetActive(false);
		return panel;
	}

	/// <summary>
	/// A friend tile of the strip: a tap visits that friend's house (FriendItem.OnClick); selecting it
	/// lifts and enlarges its frame and shows its highlight.
	/// </summary>
	static GameObject HomeFriendTile()
	{
		return Make.Prefab("FriendTile", g =>
		{
			g.AddComponent<BoxCollider>().size = new Vector3(120, 120, 1);
			g.AddComponent<UIDragScrollView>();
			FriendItem item = HomeFriendItem(g, null);
			GameObject frame = item.profilePic.gameObject;
			item.selectedScale = frame.AddComponent<TweenScale>();
			item.selectedScale.to = Vector3.one * 1.2f;
			item.selectedScale.duration = 0.2f;
			item.selectedScale.enabled = false;
			item.selectPos = frame.AddComponent<TweenPosition>();
			item.selectPos.to = new Vector3(0, 15, 0);
			item.selectPos.duration = 0.2f;
			item.selectPos.enabled = false;
			item.highlightTween = Make.Obj("Highlight", g.transform);
			item.highlightTween.AddComponent<UITexture>().mainTexture = Make.Tex("friendHighlight");
			TweenAlpha glow = item.highlightTween.AddComponent<TweenAlpha>();
			glow.from = 0.5f;
			glow.to = 1;
			glow.style = UITweener.Style.PingPong;
			item.highlightTween.SetActive(false);
			item.sparkles = Make.Obj("Sparkles", g.transform, 0, 50);
			item.sparkles.AddComponent<UITexture>().mainTexture = Make.Tex("sparkles");
			item.sparkles.SetActive(false);
			AutoFill.Fill(item);
		});
	}

	/// <summary>A FriendItem with its picture, name and level labels.</summary>
	static FriendItem HomeFriendItem(GameObject g, string name)
	{
		FriendItem item = g.AddComponent<FriendItem>();
		item.profilePic = Make.Add<UITexture>("Picture", g.transform);
		item.profilePic.mainTexture = Make.Tex(name != null ? "friend" + name : "friendBlank");
		item.nameLabel = Make.Label("FriendName", g.transform, name ?? "", 0, -45);
		HomeSet(item, "levelLabel", Make.Text("FriendLevel", g.transform, "", 40, 40));
		HomeSet(item, "defaultTexture", Make.Tex("friendBlank"));
		item.levelScores = new int[0];
		return item;
	}

	static GameObject[] homeDefaultFriends;

	/// <summary>The built-in friends, made once: FriendData.animFriends and the strip share them.</summary>
	static GameObject[] HomeDefaultFriendPrefabs()
	{
		if (homeDefaultFriends != null) return homeDefaultFriends;
		homeDefaultFriends = new GameObject[HomeDefaultFriends.Length];
		for (int i = 0; i < HomeDefaultFriends.Length; i++)
		{
			var f = HomeDefaultFriends[i];
			homeDefaultFriends[i] = Make.Prefab(f.id, g =>
			{
				FriendItem item = HomeFriendItem(g, f.id);
				item.uniqueId = f.id;
				item.animFriend = true;
				item.animFriendScore = f.score;
				item.characterSeed = f.seed;
				item.animGroup = new BuildingGroup[f.house.Length];
				item.animGroupVals = new int[f.house.Length];
				for (int j = 0; j < f.house.Length; j++)
				{
					item.animGroup[j] = f.house[j].Item1;
					item.animGroupVals[j] = f.house[j].Item2;
				}
			});
		}
		return homeDefaultFriends;
	}

	static DialogueNode HomeStep(DialogueNode.EndsOn endsOn, params string[] text)
	{
		return new DialogueNode { endsOn = endsOn, text = text };
	}

	/// <summary>
	/// A house-builder tutorial: the guide who says each step's lines, and a full-screen collider in
	/// front of the UI that takes the taps for the lines.
	/// </summary>
	static GameObject HomeTutorial(string name, string doneKey, DialogueNode[] steps)
	{
		return Make.Prefab(name, g =>
		{
			g.transform.localPosition = new Vector3(0, 0, -5);
			g.AddComponent<BoxCollider>().size = new Vector3(Screen.width, Screen.height, 1);
			HBTutorial tut = g.AddComponent<HBTutorial>();
			tut.doneKey = doneKey;
			tut.steps = steps;
			tut.guide = HomeGuide(g.transform);
		});
	}

	static GameObject HomeGuide(Transform parent)
	{
		Vector3 inView = new Vector3(-180, 330, 0), outOfView = new Vector3(-700, 330, 0);
		GameObject g = Make.Obj("Guide", parent, outOfView.x, outOfView.y);
		g.AddComponent<UITexture>().mainTexture = Make.Tex("guide");
		HBGuide guide = g.AddComponent<HBGuide>();
		guide.blinking = true;
		guide.moveOutTween = g.AddComponent<TweenPosition>();
		guide.moveOutTween.from = outOfView;
		guide.moveOutTween.to = inView;
		guide.moveOutTween.duration = 0.4f;
		guide.moveOutTween.enabled = false;
		guide.moveOutCenterTween = g.AddComponent<TweenPosition>();
		guide.moveOutCenterTween.from = outOfView;
		guide.moveOutCenterTween.to = new Vector3(0, 330, 0);
		guide.moveOutCenterTween.duration = 0.4f;
		guide.moveOutCenterTween.enabled = false;
		guide.freeTween = g.AddComponent<TweenPosition>();
		guide.freeTween.duration = 0.4f;
		guide.freeTween.enabled = false;
		GameObject bubble = Make.Obj("GuideBubble", g.transform, 260, 60);
		guide.textBounce = HomePopTween(bubble, 0.3f);
		guide.panelText = Make.Text("GuideText", bubble.transform);
		guide.eyeLids = Make.Add<UITexture>("EyeLids", g.transform);
		guide.leftArm = Make.Add<TweenRotation>("LeftArm", g.transform, -40, 0);
		guide.rightArm = Make.Add<TweenRotation>("RightArm", g.transform, 40, 0);
		foreach (TweenRotation arm in new[] { guide.leftArm, guide.rightArm })
		{
			arm.to = new Vector3(0, 0, 20);
			arm.duration = 0.3f;
			arm.style = UITweener.Style.PingPong;
			arm.enabled = false;
		}
		guide.propellers = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			guide.propellers[i] = Make.Obj("Propeller" + i, g.transform, 0, 80);
			guide.propellers[i].SetActive(i == 0);
		}
		AutoFill.Fill(guide);
		return g;
	}

	/// <summary>Sets a private inspector field ([SerializeField]) as the scene file would.</summary>
	static void HomeSet(Component c, string field, object value)
	{
		for (System.Type t = c.GetType(); t != null; t = t.BaseType)
		{
			System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(c, value); return; }
		}
		throw new System.MissingFieldException(c.GetType().Name, field);
	}
}

/// <summary>
/// Opened without Main, the scene starts the friend data load that the map starts on its way here,
/// and starts HouseBuilder once it is done: from the map, the friend strip and its bonus stars are
/// there before HouseBuilder starts (its Start adds the "You" bonus star to them).
/// </summary>
public class HomeFriendLoad : MonoBehaviour
{
	public GameObject houseBuilder;
	// The load needs no network here; should it never end, the house still opens.
	const float MaxWait = 3f;
	float started;

	void Awake()
	{
		started = Time.time;
		if (!FriendData.friendData.created && !FriendData.loadingUsers) FriendData.friendData.loadFriends();
	}

	void Update()
	{
		if (!FriendData.friendData.created && Time.time - started < MaxWait) return;
		if (houseBuilder != null) houseBuilder.SetActive(true);
		Destroy(this);
	}
}
