/*
 * Builds the Main scene in code: the level map and level play with their UI, the persistent
 * objects, and the wiring of each component's fields to prefabs, sibling objects and tweens.
 * BuildMain first makes sure the level prefabs exist and empties the Singletons table. It then
 * registers each shared component in that table as it is created, so later builders can read it
 * back; BuildMap, for instance, reads CardManager and LevelPanel from it. The Build* helpers run
 * in a fixed order because later ones read fields that earlier ones set. Fill runs over the
 * finished components, and a MainBoot object added last opens the map at scene start.
 */
using UnityEngine;
using TMPro;
using static MainPrefabs;

/// <summary>
/// Opens the map once the scene has woken, as the game's missing boot script would: friends load
/// (FriendData.launch), the map is spawned on the saved level and its music starts.
/// </summary>
public class MainBoot : MonoBehaviour
{
	/// <summary>
	/// Set by the last line of BuildMain to the scene's PlatformLevels object; Start dereferences
	/// it, so a MainBoot without it throws.
	/// </summary>
	public PlatformLevels platforms;

	/// <summary>
	/// Friends are launched before the platforms spawn, and the music starts only once the map has
	/// been spawned.
	/// </summary>
	void Start()
	{
		FriendData.friendData.launch();
		platforms.spawnPlatforms();
		platforms.startMusic();
	}
}

/// <summary>Scene "Main": the level map and level play side by side, with the persistent objects.</summary>
public static partial class Scenes
{
	/// <summary>Set by the --test option: Main starts in GameController's test mode on this level.</summary>
	public static int TestLevel;

	/// <summary>
	/// Builds the whole scene in one call; the builders below it depend on the order of its steps.
	/// </summary>
	static void BuildMain()
	{
		// Levels.Register makes every level prefab and background in one pass, so a load of the
		// first level prefab is enough to tell whether they were already registered; without this
		// check a second build would register them all again.
		if (Resources.Load("Levels/Level1ngen") == null) Levels.Register();
		MainPrefabs.Build();
		LinkLevels();
		// Emptied before any entry is set, so a rebuild keeps no component from an earlier build
		// of the scene.
		Singletons.Clear();
		// Birds on the same layer pass through one another and only collide with other layers,
		// such as the walls.
		Physics2D.IgnoreLayerCollision(BirdLayer, BirdLayer, true);

		// The persistent objects.
		GameData gameData = Make.Add<GameData>("GameData");
		gameData.tag = "GameData";
		gameData.soundVolume = 1;
		gameData.musicVolume = 1;
		gameData.coinDropChance = 10f;
		// The analytics component sits on the GameData object itself and is reached through this
		// field.
		gameData.googleAnalytics = gameData.gameObject.AddComponent<GoogleAnalyticsV3>();
		Singletons[typeof(GameData)] = gameData;
		SoundStorage sound = Make.Add<SoundStorage>("SoundStorage");
		sound.tag = "SoundStorage";
		sound.gd = gameData;
		sound.gameMusic = new[] { AudioClip.Create("gameMusic0", 60f), AudioClip.Create("gameMusic1", 60f), AudioClip.Create("gameMusic2", 60f) };
		// Each singleton is registered under its own type, so one instance per type is possible; a
		// second assignment under the same type would replace the first.
		Singletons[typeof(SoundStorage)] = sound;
		Singletons[typeof(AudioPlayer)] = Make.Add<AudioPlayer>("AudioPlayer");
		AssetPool pool = Make.Add<AssetPool>("AssetPool");
		// Only public GameObject fields whose names have an entry are assigned; any other field
		// stays as AssetPool leaves it.
		foreach (System.Reflection.FieldInfo f in typeof(AssetPool).GetFields())
			if (f.FieldType == typeof(GameObject) && P.TryGetValue(f.Name, out GameObject asset)) f.SetValue(pool, asset);
		// Array fields are skipped by the loop above, because it matches only fields of type
		// GameObject, so the four fireworks are set here by index.
		pool.winFireWorks = new[] { P["winFireWorks0"], P["winFireWorks1"], P["winFireWorks2"], P["winFireWorks3"] };
		Singletons[typeof(AssetPool)] = pool;
		FriendData friends = Make.Add<FriendData>("FriendData");
		// The built-in characters, the same as the house strip's: their animFriendScore is the level they have reached.
		friends.animFriends = System.Array.ConvertAll(HomeDefaultFriendPrefabs(), f => f.GetComponent<FriendItem>());
		Singletons[typeof(FriendData)] = friends;
		Singletons[typeof(Purchaser)] = Make.Add<Purchaser>("Purchaser");

		// GameController comes before NGUI's camera, so that in the frame of the tap that starts a
		// level its aiming still sees touch closed (a touch is still counted in its release frame).
		GameController gc = Make.Add<GameController>("GameController");
		Singletons[typeof(GameController)] = gc;

		// Cameras: the world one (map and level) and NGUI's, which also slides aside for the shop.
		Camera main = Make.Add<Camera>("Main Camera", null, 0, 0);
		main.tag = "MainCamera";
		main.orthographic = true;
		main.orthographicSize = 5f;
		main.transform.position = new Vector3(0, 0, -0.85f);
		CameraEffects camFx = main.gameObject.AddComponent<CameraEffects>();
		// The side tween keeps y and z and moves only x, from 0 to 8 over 0.4 seconds, the same
		// duration as the UI camera's slide below.
		camFx.sideTween = TPos(main.gameObject, new Vector3(0, 0, -0.85f), new Vector3(8f, 0, -0.85f), 0.4f);
		// The UI root is placed 100 units to the side, away from the map and the board around the
		// world origin.
		Transform ui = UI(new Vector3(100, 0, 0));
		ui.gameObject.layer = UILayer;
		// Relies on the UI root built just above holding a UICamera; FindObjectOfType returns the
		// first one found.
		Camera uiCam = UnityEngine.Object.FindObjectOfType<UICamera>().cachedCamera;
		// The returned tween is not stored. It moves the UI camera by UISlide from its current
		// local position over 0.4 seconds.
		TPos(uiCam.gameObject, uiCam.transform.localPosition, uiCam.transform.localPosition + new Vector3(UISlide, 0, 0), 0.4f);

		// These four are registered before the Build* calls, because BuildMap reads CardManager
		// and LevelPanel back from Singletons.
		PlatformLevels map = Make.Add<PlatformLevels>("PlatformLevels");
		Singletons[typeof(PlatformLevels)] = map;
		CardManager cards = Make.Add<CardManager>("CardManager", ui);
		Singletons[typeof(CardManager)] = cards;
		CardUnlock unlock = Make.Add<CardUnlock>("CardUnlock", ui);
		Singletons[typeof(CardUnlock)] = unlock;
		LevelPanel levelPanel = Make.Add<LevelPanel>("LevelPanel", ui);
		Singletons[typeof(LevelPanel)] = levelPanel;

		// BuildMap must run before BuildLevelPanel, which reads map.homeButton to fill
		// map.toHomeButtons.
		BuildLevelPlay(gc, map, ui);
		BuildMap(map, gc, ui, main.gameObject, uiCam.gameObject);
		BuildLevelPanel(levelPanel, map, ui);
		BuildCards(cards, unlock, ui);
		TutorialPrefabs.Build(gc);
		// Zero, the default, builds the normal scene; any positive level also adds the run-time
		// level builder and the extra UICamera.
		if (TestLevel > 0)
		{
			gc.testLevelSet = true;
			gc.testLevel = TestLevel;
			RTLevelBuilder builder = Make.Add<RTLevelBuilder>("RTLevelBuilder");
			builder.testPlanePrefab = P["testPlane"];
			// The builder counts levels from zero while GameController counts from one. For
			// example, --test 5 gives testLevel 5 and builder.level 4.
			builder.level = TestLevel - 1;
			builder.RTEditMode = true;
			Singletons[typeof(RTLevelBuilder)] = builder;
			// NGUI presses on the world's tap planes; taps elsewhere still fall through to the map and the level.
			main.gameObject.AddComponent<UICamera>().eventReceiverMask = 1 << TestPlaneLayer;
		}

		// Presses that no collider takes go to the map and the level (UICamera.fallThrough).
		InputHandler input = Make.Add<InputHandler>("InputHandler");
		// The input handler gets the map's GameObject, not the PlatformLevels component.
		input.platLevels = map.gameObject;

		// Fill runs only after every builder has finished, so each component already has all of
		// its built fields when Fill reaches it.
		Fill(gameData);
		Fill(sound);
		Fill(pool);
		Fill(friends);
		Fill(cards);
		Fill(unlock);
		Fill(gc);
		Fill(map);
		Fill(levelPanel);
		// The true argument also includes inactive children, such as the hidden panels and bars.
		// The assembly test keeps library components, like NGUI's, out and passes only the game's
		// own scripts to Fill.
		foreach (Component c in ui.GetComponentsInChildren<MonoBehaviour>(true))
			if (c.GetType().Assembly == typeof(GameController).Assembly) Fill(c);

		// Last, so that its Start runs after every other Start.
		Make.Add<MainBoot>("Boot").platforms = map;
	}

	/// <summary>GameController, its board, walls, base line, collector and HUD.</summary>
	static void BuildLevelPlay(GameController gc, PlatformLevels map, Transform ui)
	{
		// The values below are in world units. The launcher start, preview spawn and side cannons
		// all share z = 9 with the board and the walls.
		gc.platforms = map;
		gc.UIRoot = ui.gameObject;
		gc.startPos = new Vector3(0, -4.0f, 9f);
		// The left edge of the board lies two and a half brick widths left of centre.
		gc.screenLeft = -2.5f * Brick;
		gc.screenTop = 3.4f;
		gc.brickWidth = Brick;
		gc.brickHeight = Brick;
		gc.gameWindowBot = -3.7f;
		gc.gameWindowTop = 5.4f;
		// Fixed boards are built from screenTop + 1, five units up; this brings their bottom (held)
		// row down to just above the launcher.
		gc.fixedLevelToVector = new Vector3(0, -12f, 9f);
		gc.previewBubbleSpawnPos = new Vector3(0, 1f, 9f);
		gc.sideCannonLocs = new[] { new Vector3(-2.7f, 3f, 9f), new Vector3(2.7f, 2f, 9f), new Vector3(-2.7f, 1f, 9f), new Vector3(2.7f, 0f, 9f) };

		// The board: everything spawned for a level moves with it.
		GameObject board = Make.Obj("Board", null, 0, 0, 9f);
		// Both endpoints of this position tween are the board's current position.
		gc.brickParent = TPos(board, board.transform.localPosition, board.transform.localPosition);
		gc.brickMover = board.AddComponent<BrickMover>();

		// Walls and top, on the wall layer; birds bounce off them.
		GameObject walls = Make.Obj("Walls", null, 0, 0, 9f);
		gc.walls = walls;
		// The side walls are 0.5 wide at x = ±3.1, so their inner faces are at ±2.85. The top
		// wall's lower face is at 5.65 - 0.25 = 5.4, which equals gameWindowTop.
		gc.leftWall = Wall("LeftWall", walls.transform, -3.1f, 0f, 0.5f, 14f);
		gc.rightWall = Wall("RightWall", walls.transform, 3.1f, 0f, 0.5f, 14f);
		gc.topWall = Wall("TopWall", walls.transform, 0f, 5.65f, 7f, 0.5f).gameObject;
		// The second position, y = 3.4, equals screenTop.
		gc.topWallPos = new[] { new Vector3(0f, 5.65f, 0f), new Vector3(0f, 3.4f, 0f) };
		// Deactivating the Walls root also disables the base line, collector and climbing
		// collider, which are built under it.
		walls.SetActive(false);

		// The line blocks must not cross, and the collector under the launcher that sends birds back.
		GameObject line = Make.Obj("BaseLine", walls.transform, 0, -3.4f);
		line.tag = "BaseLine";
		line.AddComponent<SpriteRenderer>().sprite = Spr("BaseLine", 6f, 0.04f);
		// The base line is a thin trigger, so objects crossing it raise trigger events instead of
		// bouncing off it.
		BoxCollider2D lc = line.AddComponent<BoxCollider2D>();
		lc.size = new Vector2(6f, 0.1f);
		lc.isTrigger = true;
		// The kinematic body gives the trigger a rigidbody without letting physics move it.
		line.AddComponent<Rigidbody2D>().isKinematic = true;
		TPos(line, new Vector3(0, -3.4f, 0f), new Vector3(0, -3.8f, 0f));
		BaseLine baseLine = line.AddComponent<BaseLine>();
		baseLine.gameController = gc;
		baseLine.lineHit = P["lineHit"];
		baseLine.lineVaporize = P["lineVaporize"];
		baseLine.ta = TAlpha(line, 1f, 0.3f);
		gc.baseLine = baseLine;
		// The collector's top is at -4.6 + 0.3 = -4.3, just below the launcher start at y = -4.0.
		// Unlike the base line it is a solid collider on the wall layer.
		GameObject collector = Make.Obj("BallCollector", walls.transform, 0, -4.6f);
		collector.AddComponent<BoxCollider2D>().size = new Vector2(7f, 0.6f);
		collector.layer = WallLayer;
		collector.AddComponent<BallCollector>().gameController = gc;
		gc.ballCollector = collector;
		// This collider lies lower still, with its top at -5.2 + 0.25 = -4.95.
		GameObject climb = Make.Obj("ClimbingCollider", walls.transform, 0, -5.2f);
		climb.AddComponent<BoxCollider2D>().size = new Vector2(7f, 0.5f);
		climb.layer = WallLayer;
		gc.climbingCollider = climb;

		PreviewControl aim = Make.Add<PreviewControl>("AimLine");
		aim.dotPrefab = P["dot"];
		gc.previewBall = aim;
		GameObject shake = Make.Obj("CameraShake");
		gc.cameraShake = TPos(shake, Vector3.zero, new Vector3(0.05f, 0.05f, 0f), 0.15f);

		// Prefabs the level spawns: each field gets the prefab of its name.
		foreach (System.Reflection.FieldInfo f in typeof(GameController).GetFields())
			if (f.FieldType == typeof(GameObject) && f.GetValue(gc) == null && P.TryGetValue(f.Name, out GameObject prefab)) f.SetValue(gc, prefab);
		gc.hypeEffects = new[] { P["hypeEffect0"], P["hypeEffect1"], P["hypeEffect2"], P["hypeEffect3"] };
		// These two copy fields that the loop has just filled by name, so they must stay after it.
		gc.pandaBall = gc.panda;
		gc.blueBirdCanon = gc.blueBird;
		// These two field names differ from their prefab names, so the loop cannot match them and
		// they are set here.
		gc.successPanelPref = P["successPanel"];
		gc.prefSfPanel = P["failPanel"];

		BuildHud(gc, ui);
	}

	static BoxCollider2D Wall(string name, Transform parent, float x, float y, float w, float h)
	{
		GameObject g = Make.Obj(name, parent, x, y);
		g.layer = WallLayer;
		BoxCollider2D c = g.AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		// Each wall gets its own material. A bounciness of 1 and a friction of 0 let a bird
		// rebound off a wall without losing speed.
		c.sharedMaterial = new PhysicsMaterial2D("Wall") { bounciness = 1f, friction = 0f };
		return c;
	}

	/// <summary>The level's HUD in the UI: top bar with moves, score and stars, the shooter bar with the power-ups.</summary>
	static void BuildHud(GameController gc, Transform ui)
	{
		GameObject top = Make.Obj("UITop", ui, 0, 560);
		gc.UITop = top;
		// The top bar slides down 200 units, from 760 to 560, and stays inactive until a level
		// shows it.
		gc.uiTop = TPos(top, new Vector3(0, 760, 0), new Vector3(0, 560, 0));
		top.SetActive(false);
		GameObject status = Make.Obj("StatusBar", top.transform);
		gc.statusBar = status;
		TPos(status, new Vector3(0, 200, 0), Vector3.zero);
		GameObject levelLabelParent = Make.Obj("LevelLabelParent", top.transform, -220, 0);
		gc.levelLabelParent = TScale(levelLabelParent, Vector3.one, Vector3.one * 1.2f, 0.2f);
		TextMeshPro levelLabel = Make.Text("LevelLabel", levelLabelParent.transform);
		gc.gameLevelLabel = levelLabel;
		TScale(levelLabel.gameObject, Vector3.one, Vector3.one * 1.2f, 0.2f);
		levelLabel.gameObject.AddComponent<MovesLabel>().movesPosition = Vector3.zero;
		GameObject bounceCenter = Make.Obj("BounceCenter", top.transform, 0, -60);
		gc.bounceCenter = bounceCenter;
		BounceLabel bounceLabel = Make.Add<BounceLabel>("BounceLabel", bounceCenter.transform);
		bounceLabel.label = Make.Label("Bounces", bounceLabel.transform);
		bounceLabel.tsBounce = TScale(bounceLabel.gameObject, Vector3.one, Vector3.one * 1.3f, 0.1f);
		bounceLabel.tsOut = TScale(bounceLabel.gameObject, Vector3.one, Vector3.zero, 0.2f);
		gc.bounceLabel = bounceLabel;
		GameObject pointBar = Make.Obj("PointBar", top.transform, 150, 0);
		gc.pointBar = pointBar;
		TPos(pointBar, new Vector3(150, 0, 0), new Vector3(150, -60, 0));
		StarBar starBar = Make.Add<StarBar>("StarBar", pointBar.transform);
		// The fill is 200 wide and centred on the bar, which matches barStartX -100 and barEndX
		// 100. Star3, at x = 100, sits at the bar's end.
		starBar.fill = Tex("StarFill", starBar.transform, 0, 0, 200, 20);
		starBar.pointsLabel = Make.Text("Points", starBar.transform, "0", 0, 30);
		starBar.stars = new[] { Tex("Star1", starBar.transform, -60, 0, 30, 30), Tex("Star2", starBar.transform, 20, 0, 30, 30), Tex("Star3", starBar.transform, 100, 0, 30, 30) };
		starBar.fullStar = Make.Tex("fullStar");
		starBar.emptyStar = Make.Tex("emptyStar");
		starBar.barStartX = -100;
		starBar.barEndX = 100;
		gc.starBar = starBar;
		bounceLabel.starBar = starBar;
		// The bubble bar, cannon bar and rocket distance all sit at the same spot, y = -110 under
		// the top bar.
		BubbleBar bubbleBar = Make.Add<BubbleBar>("BubbleBar", top.transform, 0, -110);
		bubbleBar.fill = Tex("BubbleFill", bubbleBar.transform, 0, 0, 200, 16);
		bubbleBar.countLabel = Make.Text("BubbleCount", bubbleBar.transform, "", 0, 20);
		bubbleBar.modeIcon = Tex("ModeIcon", bubbleBar.transform, -130, 0, 30, 30);
		gc.bubbleBar = bubbleBar;
		CannonBar cannonBar = Make.Add<CannonBar>("CannonBar", top.transform, 0, -110);
		cannonBar.tween = TScale(cannonBar.gameObject, Vector3.zero, Vector3.one);
		cannonBar.textTween = TScale(Make.Obj("CannonText", cannonBar.transform), Vector3.one, Vector3.one * 1.2f);
		cannonBar.countText = Make.Text("CannonCount", cannonBar.textTween.transform);
		// The cannon bar starts hidden; its scale tween grows it from zero.
		cannonBar.gameObject.SetActive(false);
		gc.cannonBar = cannonBar;
		RocketeerDistance rocket = Make.Add<RocketeerDistance>("RocketDistance", top.transform, 0, -110);
		gc.rocketDistance = rocket;
		gc.penguinRescueLabel = Make.Text("PenguinsRescued", top.transform, "", 220, -60);
		GameObject birdOnMenu = Tex("BirdOnMenu", top.transform, 170, -60, 40, 40).gameObject;
		gc.birdOnMenu = birdOnMenu;
		gc.coinOnMenu = Tex("CoinOnMenu", top.transform, -170, -60, 40, 40).gameObject;
		gc.gemLabel = Make.Text("GemCount", top.transform, "", 250, 0);
		// The level's banners go with the top bar, so they leave the screen with the level.
		Transform texts = Make.Obj("LevelTexts", top.transform, 0, -560).transform;
		// Under LevelTexts these y values are measured from the UI centre, because the top bar's
		// 560 and the container's -560 cancel out.
		gc.hypeText = Make.Text("HypeText", texts, "", 0, 200);
		// The banner rises 60 units over 1 second while its 2-second scale tween pops it in and
		// out, and then it is hidden until the game shows it.
		ShowAndGo(gc.hypeText.gameObject, 2f);
		TPos(gc.hypeText.gameObject, new Vector3(0, 200, 0), new Vector3(0, 260, 0), 1f);
		gc.hypeText.gameObject.SetActive(false);
		gc.perfectText = Make.Text("PerfectText", texts, "", 0, 100).gameObject;
		ShowAndGo(gc.perfectText, 2f);
		TPos(gc.perfectText, new Vector3(0, 100, 0), new Vector3(0, 140, 0), 1f);
		gc.perfectText.SetActive(false);
		gc.perfectBonusText = Make.Text("PerfectBonus", texts, "", 0, 40).gameObject;
		ShowAndGo(gc.perfectBonusText, 2f);
		TPos(gc.perfectBonusText, new Vector3(0, 40, 0), new Vector3(0, 80, 0), 1f);
		gc.perfectBonusText.SetActive(false);
		// The field keeps the TweenScale that ShowAndGo returns, and its GameObject starts
		// inactive.
		gc.successTween = ShowAndGo(Make.Text("Success", texts, "COMPLETE!", 0, 300).gameObject, 2f);
		gc.successTween.gameObject.SetActive(false);

		GameObject shooter = Make.Obj("ShooterBar", ui, 0, -580);
		gc.shooterBar = shooter;
		// The shooter bar slides up from -780 to -580. The button bar at 406 has the same
		// endpoints reversed.
		TPos(shooter, new Vector3(0, -780, 0), new Vector3(0, -580, 0));
		shooter.SetActive(false);
		GameObject buttons = Make.Obj("ButtonBar", ui, 0, -580);
		gc.buttonBar = buttons;
		TPos(buttons, new Vector3(0, -580, 0), new Vector3(0, -780, 0));
		buttons.SetActive(false);
		PowerupBar bar = Make.Add<PowerupBar>("PowerupBar", shooter.transform);
		bar.ballLabel = Make.Text("BallCount", bar.transform, "", 0, 40);
		bar.p1 = PowerupButtonObj("FirePowerup", bar.transform, PowerupType.FIRE_FORCE, -250);
		bar.p2 = PowerupButtonObj("LightningPowerup", bar.transform, PowerupType.LIGHTNING_BEAM, 250);
		bar.currentGemCount = Make.Obj("CurrentGemCount", bar.transform, 0, 100);
		// Shown while a power-up is bought in a level; active from the start, as its count is
		// looked up among active children.
		Make.Text("Gems", bar.currentGemCount.transform);
		// Raises the power-up bar 100 units above its place.
		bar.raiseTween = TPos(bar.gameObject, Vector3.zero, new Vector3(0, 100, 0));
		gc.powerupBar = bar;
		BasePenguinEmoter bpe = Make.Add<BasePenguinEmoter>("PenguinFace", shooter.transform, -120, 0);
		bpe.bouncer = TScale(bpe.gameObject, Vector3.one, Vector3.one * 1.1f, 0.15f);
		bpe.face = Tex("Face", bpe.transform, 0, 0, 80, 80);
		gc.bpe = bpe;
		gc.circleCharge = Tex("CircleCharge", shooter.transform, 120, 0, 80, 80);
		gc.circleChargeBounce = TScale(gc.circleCharge.gameObject, Vector3.one, Vector3.one * 1.2f, 0.15f);
		// Built under LevelTexts, so it sits 300 units below the UI centre and drifts up by 50.
		GameObject charge = Make.Text("PowerChargeText", texts, "CHARGED!", 0, -300).gameObject;
		ShowAndGo(charge, 4f);
		TPos(charge, new Vector3(0, -300, 0), new Vector3(0, -250, 0));
		charge.SetActive(false);
		gc.powerChargeText = charge;
		GameObject previewButton = Make.Button("PreviewButton", ui, 0, -400, 200, 80);
		previewButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(gc.clearPreviewer));
		Make.Label("Text", previewButton.transform, "CONTINUE");
		TScale(previewButton, Vector3.zero, Vector3.one);
		previewButton.SetActive(false);
		gc.previewButton = previewButton;

		// The continue offer and its buttons.
		FailContinuePanel fail = Make.Add<FailContinuePanel>("FailContinuePanel", ui);
		fail.tween = TScale(fail.gameObject, Vector3.one * 0.01f, Vector3.one, 0.25f);
		fail.retryCost = Make.Text("RetryCost", fail.transform, "", 0, -60);
		fail.failText = Make.Text("FailText", fail.transform, "", 0, 120);
		fail.infoLabel = Make.Text("Info", fail.transform, "", 0, 40);
		// An empty array, not null, so code that loops over the bounces simply finds none.
		fail.bounces = new TweenScale[0];
		fail.gameObject.AddComponent<UITexture>().mainTexture = Make.Tex("FailPanel");
		Make.Button("BuyContinue", fail.transform, fail.BuyContinue, -120, -160);
		// The give-up button is wired to Retry.
		Make.Button("GiveUp", fail.transform, fail.Retry, 120, -160);
		fail.gameObject.SetActive(false);
		gc.failContPanel = fail;
	}

	/// <summary>A banner's scale tween: it pops up, holds, shrinks away and hides, each time the game plays it.</summary>
	static TweenScale ShowAndGo(GameObject g, float duration)
	{
		TweenScale t = TScale(g, Vector3.zero, Vector3.one, duration);
		// With a duration of 2, the banner grows from 0 to full size in 0.3 seconds, holds for 1.4
		// seconds and shrinks back to 0 in the last 0.3 seconds.
		t.animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.15f, 1), new Keyframe(0.85f, 1), new Keyframe(1, 0));
		// Once the tween finishes, the banner's object is deactivated, so the game must reactivate
		// it before each replay.
		t.onFinished.Add(new EventDelegate(() => g.SetActive(false)));
		return t;
	}

	static PowerupButton PowerupButtonObj(string name, Transform parent, PowerupType type, float x)
	{
		GameObject g = Make.Button(name, parent, x, 0, 100, 100);
		PowerupButton pb = g.AddComponent<PowerupButton>();
		pb.powerupType = type;
		pb.countLabel = Make.Text("Count", g.transform, "", 0, -50);
		pb.popTween = TScale(g, Vector3.one, Vector3.one * 1.2f, 0.15f);
		// The buy button sits 60 units above its power-up button and starts hidden.
		pb.buyButton = Make.Button("Buy" + name, g.transform, 0, 60, 80, 40);
		pb.buyButton.AddComponent<PowerupBuyButton>().powerupType = type;
		pb.buyButton.SetActive(false);
		return pb;
	}

	/// <summary>The level map: its sections stream in around the camera; the status panel and clouds in the UI.</summary>
	static void BuildMap(PlatformLevels map, GameController gc, Transform ui, GameObject mainCam, GameObject uiCam)
	{
		// The map root is also platformParent: drags push its body, and a level start clears it.
		map.platformParent = map.gameObject;
		// With zero gravity and a small mass, a drag's push moves the map freely, and a drag of 4
		// slows it to rest afterwards. Rotation is frozen so that pushes cannot turn the map.
		Rigidbody2D body = map.gameObject.AddComponent<Rigidbody2D>();
		body.gravityScale = 0f;
		body.mass = 0.01f;
		body.drag = 4f;
		body.freezeRotation = true;
		map.gameController = gc;
		map.uiRoot = ui.gameObject;
		map.mainCamera = mainCam;
		map.uiCamera = uiCam;
		map.bgParent = mainCam.GetComponent<CameraEffects>();
		map.sectionRanges = new Vector2[MapSections];
		// Section i spans levels i·L through i·L + L - 1 inclusive, where L is LevelsPerSection,
		// so consecutive sections do not overlap; for i = 2 that is 2L through 3L - 1.
		for (int i = 0; i < MapSections; i++) map.sectionRanges[i] = new Vector2(i * LevelsPerSection, i * LevelsPerSection + LevelsPerSection - 1);
		map.xOffset = 1.1f;
		map.levelSpacing = PlatformSpacing;
		map.cloudOffset = 350f;
		map.maxVel = 12f;
		map.maxCloudVel = 4f;
		map.dragSpeed = 30f;
		map.levStars = new[] { Spr("fullStar", 0.3f, 0.3f), Spr("fullStar2", 0.3f, 0.3f) };
		map.nestedPref = P["nestedRoot"];
		map.rateUsPanel = P["rateUsPanel"];
		map.noConnectionPanel = P["noConnectionPanel"];
		map.purchaseCompletePanel = P["purchaseCompletePanel"];
		map.prefMenu = P["menuPanel"];
		map.levelsCompletePanel = P["levelsCompletePanel"];
		map.newLevelExplode = P["newLevelExplode"];
		map.bubbleCharge = P["bubbleCharge"];
		map.slamStar = P["slamStar"];
		map.starSplash = P["starSplash"];
		map.markerSplash = P["markerSplash"];
		map.starEnergy = P["starEnergy"];
		map.homeTutorial = P["homeTutorial"];
		map.secondaryTutorial = P["secondaryTutorial"];
		map.boss40Tut = P["boss40Tut"];
		map.boss100Tut = P["boss100Tut"];
		// The one-shot tutorial for the level-40 boss reuses the same prefab as the ordinary
		// level-40 boss tutorial.
		map.boss40Tut1Shot = P["boss40Tut"];
		map.bossFriendlyTut = P["bossFriendlyTut"];
		map.dragonSectionTut = P["dragonSectionTut"];
		map.maxLevelTutorial = P["maxLevelTutorial"];
		map.prefFacebook = P["facebookPanel"];
		map.leftCloud = P["leftCloud"];
		map.rightCloud = P["rightCloud"];
		// These casts rely on BuildMain having registered both components before it calls
		// BuildMap.
		map.cardManager = (CardManager)Singletons[typeof(CardManager)];
		map.levelPanel = (LevelPanel)Singletons[typeof(LevelPanel)];

		// Clouds beside the map, in the UI; they drift with the drag.
		GameObject clouds = Make.Obj("Clouds", ui);
		// The cloud body matches the map's gravity, mass and drag, so the clouds slow down at the
		// map's pace. Unlike the map, its rotation is not frozen.
		Rigidbody2D cloudBody = clouds.AddComponent<Rigidbody2D>();
		cloudBody.gravityScale = 0f;
		cloudBody.mass = 0.01f;
		cloudBody.drag = 4f;
		map.cloudParent = clouds;
		map.leftCloudParent = Make.Obj("LeftClouds", clouds.transform);
		map.rightCloudParent = Make.Obj("RightClouds", clouds.transform);
		map.topCloudOriginal = Make.Obj("TopCloud", clouds.transform, 250, 0);
		map.bottomCloudOriginal = Make.Obj("BottomCloud", clouds.transform, -250, 0);

		// The status panel over the map: gems (opens the shop), lives, the house button and the menu.
		GameObject status = Make.Obj("StatusPanel", ui, 0, 560);
		// Like the HUD top bar, the status panel moves between 760 and 560.
		map.statusPanel = TPos(status, new Vector3(0, 760, 0), new Vector3(0, 560, 0));
		GameObject gems = Make.Button("GemCounter", status.transform, -220, 0, 160, 70);
		GemUpdator gu = gems.AddComponent<GemUpdator>();
		gu.gemLabel = Make.Text("Gems", gems.transform, "", 20, 0);
		gu.ts = TScale(gems, Vector3.one, Vector3.one * 1.15f, 0.08f);
		gu.gemBurst = P["gemBurst"];
		gu.platLevels = map;
		// The gem counter opens the shop through GemUpdator.openGemPanel.
		gems.AddComponent<UIButton>().onClick.Add(new EventDelegate(gu.openGemPanel));
		map.gemUpdator = gu;
		GameObject lives = Make.Obj("Lives", status.transform, -40, 0);
		LiveLabel ll = lives.AddComponent<LiveLabel>();
		ll.label = Make.Text("LivesCount", lives.transform);
		map.livesLabel = ll;
		ToHomeButton home = HomeButton("HomeButton", status.transform, 120, 0);
		map.homeButton = home.gameObject;
		map.homeButtonStarPower = Make.Text("StarPower", home.transform, "", 0, -40);
		map.houseStar = Tex("HouseStar", home.transform, 40, 0, 40, 40).gameObject;
		map.starBounce = TScale(map.houseStar, Vector3.one, Vector3.one * 1.3f, 0.15f);
		GameObject menu = Make.Button("MenuButton", status.transform, 280, 0, 80, 70);
		// The menu button moves between 160 units above its place and its place.
		map.menuButton = TPos(menu, new Vector3(280, 160, 0), new Vector3(280, 0, 0));
		menu.AddComponent<UIButton>().onClick.Add(new EventDelegate(map.showMenu));
		map.newLevelAnnounce = Make.Text("NewLevelAnnounce", ui, "", 0, 300);
		TScale(map.newLevelAnnounce.gameObject, Vector3.zero, Vector3.one, 0.4f);
		map.newLevelAnnounce.gameObject.SetActive(false);
		map.overlay = TAlpha(Make.Obj("Overlay", ui), 0f, 0.6f);
		map.levelPanelHomePanel = TPos(Make.Obj("LevelPanelHomePanel", ui), Vector3.zero, Vector3.zero);
	}

	/// <summary>
	/// Used twice, once for the map's status panel and once for the level panel's base, and both
	/// results are listed in map.toHomeButtons.
	/// </summary>
	public static ToHomeButton HomeButton(string name, Transform parent, float x, float y)
	{
		GameObject g = Make.Button(name, parent, x, y, 100, 80);
		ToHomeButton thb = g.AddComponent<ToHomeButton>();
		// The notifier sits at the button's upper right, with the count label inside it.
		thb.notifier = Tex("Notifier", g.transform, 40, 30, 30, 30).gameObject;
		thb.notifierLabel = Make.Text("NotifierCount", thb.notifier.transform);
		return thb;
	}

	/// <summary>The level panel the map opens for a platform: level, mode, stars, friends' scores, play.</summary>
	static void BuildLevelPanel(LevelPanel lp, PlatformLevels map, Transform ui)
	{
		lp.tween = TScale(lp.gameObject, Vector3.one * 0.01f, Vector3.one, 0.25f);
		lp.platLevels = map;
		lp.UIRoot = ui.gameObject;
		// The blackout is a 720 by 1280 texture whose alpha tween runs from 0 to 0.6; the alpha is
		// set to 0 here so that it starts invisible.
		lp.blackout = TAlpha(Tex("Blackout", ui, 0, 0, 720, 1280).gameObject, 0f, 0.6f);
		lp.blackout.GetComponent<UITexture>().alpha = 0f;
		lp.gameObject.AddComponent<UITexture>().mainTexture = Make.Tex("LevelPanel");
		lp.label = Make.Text("LevelTitle", lp.transform, "", 0, 220);
		lp.levelMode = Make.Text("LevelMode", lp.transform, "", 0, 170);
		lp.stars = Make.Obj("Stars", lp.transform, 0, 100);
		lp.goldStars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// The stars sit at x = -80, 0 and 80 and start hidden.
			lp.goldStars[i] = Tex("GoldStar" + (i + 1), lp.stars.transform, -80 + 80 * i, 0, 60, 60).gameObject;
			lp.goldStars[i].SetActive(false);
		}
		lp.fullStar = Make.Tex("fullStar");
		lp.emptyStar = Make.Tex("emptyStar");
		lp.mainModeImage = Tex("ModeImage", lp.transform, 0, 30, 200, 100);
		lp.modeText = Tex("ModeName", lp.transform, 0, -30, 200, 40);
		// Six textures are made for each of the two sets.
		lp.mainTextures = Make.Texs("mode", 6);
		lp.nameTextures = Make.Texs("modeName", 6);
		lp.shineSpin = Make.Obj("ShineSpin", lp.transform, 0, 125.5f);
		lp.hardLevelSet = Make.Text("HardLevel", lp.transform, "HARD LEVEL", 0, 260).gameObject;
		lp.starPos = TPos(lp.stars, new Vector3(0, 100, 0), new Vector3(0, 100, 0));
		GameObject buttons = Make.Obj("Buttons", lp.transform, 0, -200);
		lp.buttonPos = TPos(buttons, new Vector3(0, -200, 0), new Vector3(0, -200, 0));
		lp.grid = buttons.AddComponent<UIGrid>();
		lp.grid.cellWidth = 220;
		UIButton play = Make.Button("PlayButton", buttons.transform, null, 0, 0);
		Make.Label("Text", play.transform, "PLAY");
		lp.retryButton = play.gameObject;
		// The close button calls hide with a null argument.
		UIButton close = Make.Button("CloseButton", lp.transform, () => lp.hide(null), 250, 250);
		lp.exitButton = close.gameObject;
		UIButton exit = Make.Button("ExitButton", buttons.transform, lp.retryExitButtonPressed, 0, 0);
		Make.Label("Text", exit.transform, "MAP");
		lp.retryExitButton = exit.gameObject;
		lp.bounces = new UITweener[] { TScale(play.gameObject, Vector3.one * 0.8f, Vector3.one, 0.2f) };
		lp.shutters = new TweenPosition[0];

		// The friends' scores under the panel and the house button beside it.
		GameObject family = Make.Obj("LevelPanelFamily", ui, 0, -420);
		// The true flag keeps the world position the family object got under the UI, at y = -420,
		// after it moves under the level panel.
		family.transform.SetParent(lp.transform, true);
		lp.levelPanelFamily = family;
		FriendLoader fl = Make.Add<FriendLoader>("FriendLoader", family.transform);
		fl.tween = TPos(fl.gameObject, new Vector3(0, -300, 0), Vector3.zero);
		// Four friend slots, at x = -240, -80, 80 and 240.
		int n = 4;
		fl.friendPanels = new GameObject[n];
		fl.nameLabels = new TextMeshPro[n];
		fl.scoreLabels = new TextMeshPro[n];
		fl.crowns = new GameObject[n];
		for (int i = 0; i < n; i++)
		{
			GameObject panel = Make.Obj("Friend" + (i + 1), fl.transform, -240 + 160 * i, 0);
			fl.friendPanels[i] = panel;
			fl.nameLabels[i] = Make.Text("FriendName", panel.transform, "", 0, 30);
			fl.scoreLabels[i] = Make.Text("FriendScore", panel.transform, "", 0, -30);
			fl.crowns[i] = Tex("Crown", panel.transform, 0, 60, 40, 30).gameObject;
		}
		lp.friendLoader = fl;
		LevelPanelBase lpb = Make.Add<LevelPanelBase>("LevelPanelBase", family.transform, 0, -120);
		lpb.tween = TPos(lpb.gameObject, new Vector3(0, -300, 0), new Vector3(0, -120, 0));
		// Shown after a level to a signed-in player: invites the Facebook friends.
		lpb.addFriendsButton = Make.Button("AddFriends", lpb.transform, -120, 0);
		Make.Text("AddFriendsLabel", lpb.addFriendsButton.transform, "Add friends");
		InviteButton invite = lpb.addFriendsButton.AddComponent<InviteButton>();
		HomeSet(invite, "inviteTitle", "Invite friends");
		HomeSet(invite, "message", "Come and play Pop Pop Penguin with me!");
		lpb.addFriendsButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(invite.invite));
		lpb.homeButton = HomeButton("PanelHomeButton", lpb.transform, 120, 0).gameObject;
		lpb.gameObject.SetActive(false);
		lp.levelPanelBase = lpb;
		// This reads map.homeButton, which BuildMap set, so BuildMap must run first.
		map.toHomeButtons = new[] { map.homeButton.GetComponent<ToHomeButton>(), lpb.homeButton.GetComponent<ToHomeButton>() };

		GameObject powerups = Make.Obj("PowerupPanel", lp.transform, 0, -100);
		lp.powerupPanel = powerups;
		LevelPowerupPanel lpp = powerups.AddComponent<LevelPowerupPanel>();
		lpp.grid = Make.Add<UIGrid>("Grid", powerups.transform);
		lpp.grid.cellWidth = 140;
		lpp.levelPanel = lp;
		lpp.baseLevelPanelCard = P["baseLevelPanelCard"];
		foreach (string c in new[] { "fireCard", "iceCard", "lightningCard", "natureCard", "heartCard" })
			typeof(LevelPowerupPanel).GetField(c).SetValue(lpp, P[c]);
		lp.levelPowerupPanel = lpp;
		lp.pandaPowerLabel = Make.Label("PandaCount", powerups.transform, "", -200, 0);
		lp.redbirdPowerLabel = Make.Label("RedBirdCount", powerups.transform, "", 200, 0);
		lp.plusButtonPand = Make.Obj("PlusPanda", powerups.transform, -200, 40);
		lp.plusButtonRed = Make.Obj("PlusRedBird", powerups.transform, 200, 40);
		// Passing true lets GetComponentInChildren find the purchase panel even on inactive
		// children of the prefab.
		lp.lightningPurchasePanel = P["lightningPurchasePanel"].GetComponentInChildren<PowerupPurchasePanel>(true);
		lp.firepurchasePanel = P["firePurchasePanel"].GetComponentInChildren<PowerupPurchasePanel>(true);
		// The level panel stays hidden until the map opens it for a platform.
		lp.gameObject.SetActive(false);
	}

	/// <summary>The card strip of a level and the unlock ceremony of the unlock levels.</summary>
	static void BuildCards(CardManager cards, CardUnlock unlock, Transform ui)
	{
		// The card strip rests at y = -450; centralTween moves from there to the UI centre.
		cards.transform.localPosition = new Vector3(0, -450, 0);
		cards.grid = Make.Add<UIGrid>("CardGrid", cards.transform);
		cards.grid.cellWidth = 130;
		// The big grid hangs directly under the UI root, not under the card strip, and starts
		// hidden.
		cards.bigGrid = Make.Add<UIGrid>("BigCardGrid", ui);
		cards.bigGrid.cellWidth = 220;
		cards.bigGrid.gameObject.SetActive(false);
		cards.baseCard = P["baseCard"];
		// Ten fields are looked up by name, the five cards and then the five launchers; each name
		// must exist on both CardManager and the lookup.
		foreach (string c in new[] { "fireCard", "iceCard", "lightningCard", "natureCard", "heartCard",
			"fireLauncher", "iceLauncher", "lightningLauncher", "natureLauncher", "heartLauncher" })
			typeof(CardManager).GetField(c).SetValue(cards, P[c]);
		cards.centralTween = TPos(Make.Obj("CentralCards", ui), new Vector3(0, -450, 0), new Vector3(0, 0, 0));
		// The hide button slides between y = -800 and -600, and it closes the big grid.
		cards.hidebutton = TPos(Make.Button("HideCards", ui, 0, -800, 200, 60), new Vector3(0, -800, 0), new Vector3(0, -600, 0));
		cards.hidebutton.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(cards.hideBigGrid));
		GameObject backing = Tex("CardBacking", ui, 0, 0, 720, 1280).gameObject;
		cards.backingTransp = TAlpha(backing, 0f, 0.7f);
		backing.SetActive(false);
		cards.alphaBackingTween = backing;
		cards.centPos = new Vector3(0, 0, 0);
		cards.centScale = Vector3.one * 1.6f;
		cards.toScale = Vector3.one;

		unlock.cardManager = cards;
		unlock.fireBurstUnlock = P["fireBurstUnlock"];
		unlock.iceBurstUnlock = P["iceBurstUnlock"];
		unlock.natureBurstUnlock = P["natureBurstUnlock"];
		unlock.lightningBurstUnlock = P["lightningBurstUnlock"];
		unlock.grid = Make.Add<UIGrid>("UnlockGrid", unlock.transform);
		// The unlock grid rises from 700 units below over 0.6 seconds.
		TPos(unlock.grid.gameObject, new Vector3(0, -700, 0), Vector3.zero, 0.6f);
		unlock.announceLabel = Make.Text("UnlockAnnounce", unlock.transform, "", 0, 300);
		unlock.announceLabel.gameObject.SetActive(false);
		unlock.labelAnnounceTween = TScale(unlock.announceLabel.gameObject, Vector3.zero, Vector3.one, 1.42f);
		UITexture unlockBacking = Tex("UnlockBacking", unlock.transform, 0, 0, 720, 1280);
		// The backing starts fully transparent, and its alpha tween goes up to 0.7.
		unlockBacking.alpha = 0f;
		unlock.alphaBacking = TAlpha(unlockBacking.gameObject, 0f, 0.7f);
		unlock.baseLevelPanelCard = P["baseLevelPanelCard"];
	}
}
