/*
 * Builds, once, every prefab the scene needs (effects, blocks, birds, level pieces, bosses,
 * panels, tutorials, cards and map sections) and stores each under a key in P. Each builder passes
 * a setup callback to Make.Prefab that adds components, child objects and disabled tweens, and
 * then calls Fill. Fill runs AutoFill but keeps listed runtime fields empty and links fields of
 * the scene's single object types to the instances in Singletons. Build must run first and in its
 * fixed order, because later builders read entries that earlier ones stored in P.
 * PlaceholderEffect gives effect prefabs a fixed life, after which they switch off or are
 * destroyed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using TMPro;

/// <summary>
/// A placeholder particle effect: it plays for life seconds and then stops as Unity's effects do,
/// deactivating itself when pooled (AssetPool reuses inactive instances) or else destroyed.
/// </summary>
public class PlaceholderEffect : MonoBehaviour
{
	/// <summary>
	/// Seconds from the last enable until the effect ends. It is measured against Time.time, so it
	/// follows scaled game time.
	/// </summary>
	public float life = 1f;
	/// <summary>
	/// When true, the effect deactivates for reuse when its life ends; when false, it is destroyed.
	/// </summary>
	public bool pooled;
	/// <summary>
	/// The Time.time value at the most recent OnEnable.
	/// </summary>
	float started;

	/// <summary>
	/// The clock resets on every enable, so a pooled copy that is switched on again gets a full
	/// life and not what was left of its previous run.
	/// </summary>
	void OnEnable() { started = Time.time; }

	void Update()
	{
		// For example, with life 0.8 and started at 10.0, the effect keeps running every frame
		// until Time.time reaches 10.8.
		if (Time.time - started < life) return;
		// Deactivating keeps the object for reuse. OnEnable restarts its clock the next time it is
		// shown.
		if (pooled) gameObject.SetActive(false);
		else Destroy(gameObject);
	}
}

/// <summary>
/// The prefabs of scene "Main": blocks, projectiles, effects, HUD sprites and panels, and the
/// Resources "MapSections/MapSection{n}", "Lives_panel", "Store_panel" and "PFBatchUpdator".
/// Built once; the scene builder links them to its objects. Fields the game's rules depend on are
/// set here; AutoFill gives the rest their plainest value.
/// </summary>
public static class MainPrefabs
{
	/// <summary>
	/// Brick size: the breakable ice sprite is Brick by Brick units, and the three-cannon machine
	/// sets its outer cannon points Brick to either side.
	/// </summary>
	public const float Brick = 0.95f;
	/// <summary>
	/// NameToLayer is read once, when the class initialises, and gives -1 for a layer name the
	/// project does not define.
	/// </summary>
	public static readonly int BoxLayer = LayerMask.NameToLayer("BoxLayer");
	public static readonly int WallLayer = LayerMask.NameToLayer("WallLayer");
	/// <summary>The birds' layer: they bounce off blocks and walls, not off each other.</summary>
	public const int BirdLayer = 10;
	/// <summary>
	/// Unity's built-in UI layer index.
	/// </summary>
	public const int UILayer = 5;
	/// <summary>The level builder's tap planes: the only layer the world camera sends presses to.</summary>
	public const int TestPlaneLayer = 11;
	/// <summary>How far (world units) the UI camera slides aside to show the shop.</summary>
	public const float UISlide = 1.2f;

	/// <summary>
	/// Prefab registry by key. Builders read entries written by earlier builders, so a key must be
	/// stored before anything looks it up. Two keys can name the same object (fatPenguin and
	/// yellowStuckPenguin).
	/// </summary>
	public static readonly Dictionary<string, GameObject> P = new Dictionary<string, GameObject>();
	/// <summary>
	/// Makes Build run once; later calls return at once.
	/// </summary>
	static bool built;

	/// <summary>Fields the game's code assigns itself (runtime state), or never reads: left empty, not filled.</summary>
	static readonly HashSet<string> Runtime = new HashSet<string>
	{
		"GameController.gameData", "GameController.soundStorage", "GameController.sfPanel", "GameController.currentLevel",
		"GameController.previewer", "GameController.rbsInst", "GameController.loopedEffect", "GameController.truebubble1",
		"GameController.stalledObject", "GameController.rocketPengInst", "GameController.cannonPieces", "GameController.lowestBlock",
		"GameController.successPanelInst", "GameController.breakablePieces", "GameController.coveredPieces",
		"GameController.climbingProj", "GameController.climbingStuckBubble", "GameController.rbBlank", "GameController.bBlank",
		"GameController.panBlank", "LevelPanel.levCont", "LevelPanel.powerupPurchPanel",
		"PlatformLevels.livesPanel", "PlatformLevels.menuPanel", "PlatformLevels.gemShop", "PlatformLevels.facebookPanel",
		"PlatformLevels.lowest", "PlatformLevels.highest", "PlatformLevels.mainPlatform", "PlatformLevels.lowestMapSection",
		"PlatformLevels.highestMapSection", "PlatformLevels.topCloudObj", "PlatformLevels.botCloudObj", "PlatformLevels.nestedRoot",
		"PlatformLevels.giveStarMarker", "PlatformLevels.currentPlatformHighlight", "PlatformLevels.levelMarker",
		"PlatformLevels.mainHomeButton", "PlatformLevels.cloudSpawner",
		"AimAssist.top", "AimLine.top", "BaseMoodChanger.platform", "BubblePortal.partnerPortal", "CardManager.currentCard",
		"CardManager.centCard", "CardManager.leftCard", "CardControl.cardManager", "PowerupBuyButton.levelPan",
		"BossIntroduction.tidInstance", "DropDownIntroduction.tidInstance", "ExtraBallControl.gameController",
		"FacebookPanel.youItem", "FacebookPanel.peepFriend", "FacebookPanel.loadingFPInst", "FirePenguinControl.gm",
		"FriendItemShrinker.leftWidget", "FriendItemShrinker.rightWidget", "InteractPreview.id", "MachineNode.attachedBubble",
		"MachineNode.connectNode", "MachineNode.rootNode", "MapSection.linkAbove", "MapSection.linkBelow",
		"Box.attachedWrapper", "Box.testPlane", "TestPlane.box", "WalrusBoss.gm", "AttachedWrapper.parentBox",
		"WrapMaker.parentBox", "BasicHoming.targ", "HouseBuilder.selectedOption", "HouseBuilder.currentMarker",
		"HouseBuilder.peepFriend", "HouseBuilder.youFriendItem",
		// Never read by the game: left empty rather than given placeholders.
		"GameController.coinLevelLabel", "GameController.announceLabel", "GameController.coinLabel", "GameController.bestBounces",
		"GameController.chargeLabel", "GameController.announceTween", "GameController.fireCharge", "GameController.iceCharge",
		"GameController.natureCharge", "GameController.lightningCharge", "CardManager.cardPositions",
		"GemShop.coinPurchaseCollider", "GemShop.coinPurchaseLabel", "GemShop.youHaveGemLabel", "GemShop.noWifi", "GemShop.gridParent",
	};

	/// <summary>The scene's single objects: a field of one of these types is linked, never filled with a copy.</summary>
	public static readonly Dictionary<Type, Component> Singletons = new Dictionary<Type, Component>();
	/// <summary>
	/// Matched with IsAssignableFrom, so a field whose type is one of these or derives from one
	/// counts as singular. The instance is looked up in Singletons by the field's exact type.
	/// </summary>
	static readonly Type[] SingletonTypes =
	{
		typeof(GameController), typeof(PlatformLevels), typeof(GameData), typeof(SoundStorage), typeof(AudioPlayer),
		typeof(AssetPool), typeof(FriendData), typeof(Purchaser), typeof(CardManager), typeof(CardUnlock), typeof(LevelPanel),
		typeof(InputHandler), typeof(LevelControl), typeof(HouseBuilder), typeof(RTLevelBuilder),
	};

	/// <summary>
	/// AutoFill without touching runtime fields, and with the scene's single objects linked rather
	/// than copied (left empty in prefabs, where the code finds them itself).
	/// </summary>
	public static T Fill<T>(T c, int depth = 2) where T : Component
	{
		// Fields that must end up empty even though AutoFill fills them.
		var keep = new List<FieldInfo>();
		// Fields that were empty and that AutoFill may fill. Only these are descended into after
		// AutoFill runs.
		var empty = new List<FieldInfo>();
		// Walks from the runtime type up through its base classes and stops at the first one
		// outside the game's assembly. DeclaredOnly returns each field once, at its declaring
		// class, and that class's Name forms the "Class.field" key checked against Runtime.
		for (Type t = c.GetType(); t != null && t.Assembly == typeof(GameController).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Only fields Unity serializes count: public ones, or private ones marked
				// [SerializeField].
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				object v = f.GetValue(c);
				// A field the builder has already set is left alone, so Fill never overwrites
				// hand-wired parts. A zero-length array counts as empty, just like null or a
				// destroyed object.
				if (!IsNull(v) && !(v is Array a && a.Length == 0)) continue;
				Type ft = f.FieldType;
				// True when the field's type is, or derives from, one of the scene's single object
				// types.
				bool single = Array.Exists(SingletonTypes, s => s.IsAssignableFrom(ft));
				// A registered instance is linked directly, and AutoFill never sees the field
				// because it is no longer empty.
				if (single && Singletons.TryGetValue(ft, out Component s1) && s1 != null) { f.SetValue(c, s1); continue; }
				// A singleton type with no registered instance, or a listed runtime field, must
				// stay empty after AutoFill. Anything else may be filled.
				if (single || Runtime.Contains(t.Name + "." + f.Name)) keep.Add(f);
				else empty.Add(f);
			}
		// Each level is filled on its own (AutoFill depth 0), so the rules above hold for the children too.
		AutoFill.Fill(c, 0);
		// Undoes what AutoFill put into the fields that must stay empty.
		foreach (FieldInfo f in keep)
		{
			object v = f.GetValue(c);
			if (IsNull(v)) continue;
			// The objects AutoFill made are destroyed before the field is cleared, so they do not
			// linger as unused children.
			RemoveMade(c, v);
			f.SetValue(c, null);
		}
		// Depth counts the levels still to descend. The default of 2 fills this component, the
		// components AutoFill made for it, and their own made components (the last level runs with
		// depth 0, which fills and cleans but stops there).
		if (depth <= 0) return c;
		// Only newly filled fields are descended into. Components set by the builder were filled
		// by their own Fill calls.
		foreach (FieldInfo f in empty)
		{
			object v = f.GetValue(c);
			// Only the game's own components are refilled. Arrays are walked element by element.
			if (v is Component made && made.GetType().Assembly == typeof(GameController).Assembly) Fill(made, depth - 1);
			else if (v is Array arr)
				foreach (object e in arr)
					if (e is Component m && m.GetType().Assembly == typeof(GameController).Assembly) Fill(m, depth - 1);
		}
		// Returns the same component so that calls can be chained.
		return c;
	}

	/// <summary>Takes away what AutoFill made for a field that must stay empty.</summary>
	static void RemoveMade(Component owner, object v)
	{
		// Arrays are cleared one element at a time through the same rules.
		if (v is Array arr)
		{
			foreach (object e in arr) RemoveMade(owner, e);
			return;
		}
		// Accepts either a GameObject or a Component and works on the object it sits on.
		GameObject g = v as GameObject ?? (v as Component)?.gameObject;
		// Only an object parented directly under the owner is destroyed. A field that points at a
		// shared prefab or some other object is only cleared, not destroyed. The true argument
		// lets DestroyImmediate remove objects Unity treats as assets.
		if (g != null && g.transform.parent == owner.transform) UnityEngine.Object.DestroyImmediate(g, true);
	}

	static bool IsNull(object v)
	{
		// Unity's overloaded == reports a destroyed object as null, while a plain reference check
		// does not, so both cases are tested.
		return v == null || v is UnityEngine.Object o && o == null;
	}

	/// <summary>Sets an inspector field that the class keeps private ([SerializeField]).</summary>
	public static void SetField(object o, string name, object v)
	{
		// GetField without DeclaredOnly also finds public inherited fields, but not private fields
		// declared in base classes. If no field matches the name, GetField returns null and the
		// SetValue call throws.
		o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, v);
	}

	// ---- small builders ----

	public static Sprite Spr(string name, float w = 1f, float h = 1f)
	{
		// The rect is 100·w by 100·h pixels at 100 pixels per unit, so the sprite measures w by h
		// world units around its centre. For example, w = 0.9 gives 90 pixels, which is 0.9 units.
		return Sprite.Create(Make.Tex(name), new Rect(0, 0, 100 * w, 100 * h), new Vector2(0.5f, 0.5f), 100f);
	}

	public static SpriteRenderer SpriteObj(string name, Transform parent, float w, float h, float x = 0, float y = 0)
	{
		// Adds a child with a SpriteRenderer at local (x, y), with a w by h unit sprite whose
		// texture is named after the object.
		SpriteRenderer sr = Make.Add<SpriteRenderer>(name, parent, x, y);
		sr.sprite = Spr(name, w, h);
		return sr;
	}

	/// <summary>A UI texture of w by h pixels.</summary>
	public static UITexture Tex(string name, Transform parent, float x = 0, float y = 0, int w = 100, int h = 100)
	{
		// The UITexture's width and height are in UI pixels, not world units.
		UITexture t = Make.Add<UITexture>(name, parent, x, y);
		t.mainTexture = Make.Tex(name);
		t.width = w;
		t.height = h;
		return t;
	}

	public static T Tween<T>(GameObject g, float duration = 0.4f) where T : UITweener
	{
		// Every tween is created switched off. A UITweener runs while it is enabled, so each one
		// starts only when the game's code plays it.
		T t = g.AddComponent<T>();
		t.duration = duration;
		t.enabled = false;
		return t;
	}

	public static TweenPosition TPos(GameObject g, Vector3 from, Vector3 to, float duration = 0.4f)
	{
		TweenPosition t = Tween<TweenPosition>(g, duration);
		t.from = from;
		t.to = to;
		return t;
	}

	public static TweenScale TScale(GameObject g, Vector3 from, Vector3 to, float duration = 0.3f)
	{
		TweenScale t = Tween<TweenScale>(g, duration);
		t.from = from;
		t.to = to;
		return t;
	}

	public static TweenAlpha TAlpha(GameObject g, float from, float to, float duration = 0.3f)
	{
		TweenAlpha t = Tween<TweenAlpha>(g, duration);
		t.from = from;
		t.to = to;
		return t;
	}

	/// <summary>A button in a prefab: its click calls method on target (kept across copies).</summary>
	public static UIButton Btn(string name, Transform parent, MonoBehaviour target, string method, float x = 0, float y = 0, float w = 160, float h = 80)
	{
		// The button's label shows the button's own name.
		UIButton b = Make.Button(name, parent, x, y, w, h).AddComponent<UIButton>();
		Make.Label("Text", b.transform, name);
		// With a null target, the button is built without a click handler. The delegate stores the
		// target and the method name.
		if (target != null) b.onClick.Add(new EventDelegate(target, method));
		return b;
	}

	/// <summary>A placeholder effect prefab; pooled ones switch off instead of leaving.</summary>
	public static GameObject Effect(string name, float life = 0.8f, bool pooled = false, Action<GameObject> more = null)
	{
		// Each effect is a ParticleSystem plus a PlaceholderEffect that ends it after life
		// seconds.
		return Make.Prefab(name, g =>
		{
			g.AddComponent<ParticleSystem>();
			PlaceholderEffect e = g.AddComponent<PlaceholderEffect>();
			e.life = life;
			e.pooled = pooled;
			// The extra setup runs last, after the effect's own parts exist.
			more?.Invoke(g);
		});
	}

	/// <summary>A banner that shows its text for a while (the mode announcements).</summary>
	public static GameObject Banner(string name, string text, float life = 2.4f)
	{
		// Banners are not pooled, so each copy is destroyed after its life ends.
		return Effect(name, life, false, g => Make.Text("Text", g.transform, text));
	}

	// ---- the prefabs ----

	public static void Build()
	{
		// Guarded and flagged before any building, so a repeated call adds no duplicate prefabs or
		// names.
		if (built) return;
		built = true;
		string[] prefabFields =
		{
			"addBlockEffect", "addBlockPiece", "animatedPowerup", "backingPanelTween", "baseCard", "baseCircleChargeFlare",
			"baseLevelPanelCard", "basePowerupIntro", "batchPref", "bigCircle", "blastEffect", "blastOffBirdSprite",
			"blockDropAnnounce", "bonusFriendStar", "boss", "bossAnnounce", "bounceBlockPiece", "breakable", "brickBlock",
			"brightLight", "bubbleCharge", "bubblePop", "burstEffect", "candyWrapper", "cannon3Machine", "cannon3MachineGive",
			"cannonArmPrefs", "cannonExplode", "centerExplode", "chargeUpEffect", "chargedUpEffect", "climberAnnounce",
			"climbingBubble", "cloudBubble", "cloudPref", "coinBrick", "coinSprite", "comicPreview", "customPrefab",
			"diamondFriendStar", "dotObj", "dotPrefab", "dragonFireBubble", "dragonFlames", "explodeEffect", "extraBall",
			"finalExplode", "fireWorks", "flyingEmberPowerup", "friendDisplay", "frostHoming", "gemBurst", "genType",
			"giveBlock", "giveEffect", "goodSmoke", "grapeBlock", "grapeBomb", "grapeBubblePop", "greenPiece", "groupObj",
			"hand", "hitEffect", "homeTutorial", "homing", "homingNatureBall", "houseBuilderTut", "hypeEffects",
			"instructionAnnounce", "interactPreviewer", "inviteFriendsPanel", "jamMachine", "jamMachineReg", "launchBrick",
			"leftSideCannon", "levelsCompletePanel", "lineHit", "lineVaporize", "loadingFacebookFriendPanel", "markerSplash",
			"multiShotBlock", "nestedPref", "newLevelExplode", "noConnectionPanel", "nonStopAnnounce", "orangeExtraBall",
			"parachutePenguin", "peppermintAnnounce", "pinkBlock", "platformPrefab", "powerupEffect", "prefFacebook",
			"prefMenu", "prefSfPanel", "purchaseCompletePanel", "rareFriendStar", "rateUsPanel", "readyEffect",
			"redCandyWrapper", "rewardItem", "rightSideCannon", "rocketAnnounce", "rocketBaseDestroyer", "rowClearEffect",
			"saveAnnounce", "sawPlatform", "secondaryTut", "secondaryTutorial", "sideTextPanel", "slamStar", "snowEffect",
			"speedBonus", "starEnergy", "starFairy", "starSparkles", "starSplash", "successPanelPref", "testPlanePrefab",
			"tid", "tutGuide", "vanishBlock", "vanishPiece", "vanishSmoke", "vanishTwinkle", "walrusJumper", "watermelonPop",
			"wirePref", "yellowBlock", "yellowPengBurst", "boss40Tut", "boss100Tut", "boss40Tut1Shot", "bossFriendlyTut",
			"maxLevelTutorial", "dragonSectionTut", "spinStar", "fireBurstUnlock", "iceBurstUnlock",
			"natureBurstUnlock", "lightningBurstUnlock", "heartCard", "fireCard", "lightningCard", "iceCard", "natureCard",
			"fireLauncher", "iceLauncher", "heartLauncher", "lightningLauncher", "natureLauncher", "friendPrefab",
			"prefStore", "prefLivesPanel", "prefSuccess", "redBird", "panda", "blueBird", "orangePenguin",
			"greenClimbingPenguin", "yellowPenguin", "greenPenguinSprite", "portal", "rocketPenguin", "fatterPenguin",
			"yellowStuckPenguin", "yellowPenguinBlock", "redBirdBall", "matrixNode", "matrixCore", "lightNode", "lightCore",
			"jamBubble", "autoCannon", "mysterySmoke", "firstBackPuff", "fanfareEffect", "cloudHoming", "rowColClearProj",
			"blueBirdCanon", "pandaBall", "greenBlock", "lightningStandardBlock", "blackBox", "fatPenguin",
			"cannonPiece", "cannonPieceLeft", "cannonPieceRight", "flyingEmbers", "instructionBlockAnnounce",
			"lossSmoke", "firepowerupBlast", "electricPenguin", "firePenguin", "topRocketLine", "breakThroughEffect",
			"breakableIce", "disco4peng", "yelloPeng", "winFireWorks", "successFireW", "homingCloud", "homingCloudBoss",
		};
		// These names go into AutoFill.Prefabs before the first Fill call below runs.
		foreach (string n in prefabFields) AutoFill.Prefabs.Add(n);

		// Effects come first because blocks, homing pieces, launchers and cards read entries such
		// as explodeEffect, scoreText and brightLight.
		BuildEffects();
		// Blocks come before level pieces, because nodes, side cannons and the bosses use
		// blueBlock.
		BuildBlocks();
		BuildProjectiles();
		BuildLevelPieces();
		// Panels come after effects, because cards read brightLight and centerExplode.
		BuildPanels();
		// The map uses only its own platform prefab, so it can run last.
		BuildMap();
	}

	static void BuildEffects()
	{
		// These effects switch off instead of being destroyed, so the pool can reuse them.
		string[] pooled =
		{
			"pinkExplode", "yellowExplode", "bigPop", "smoke_puff", "star_burst_ui", "multi_explode", "extra_penguin",
			"homing_fireball", "rowColClear", "cannonExplodeLeft", "cannonExplodeRight", "grapeExplode", "cheapExplode",
			"dancingFirework", "portalEffect", "wrapperBreak", "redWrapperBreak", "jamBurst", "jamBurstBig",
			"breakableIceBurst", "cannonExplode", "successFireW", "cloudExplode",
		};
		// Each effect lives 0.8 s and is then deactivated.
		foreach (string n in pooled) P[n] = Effect(n, 0.8f, true);
		// Builds winFireWorks0 to winFireWorks3, each pooled with a life of 1.5 s.
		for (int i = 0; i < 4; i++) P["winFireWorks" + i] = Effect("winFireWorks" + i, 1.5f, true);
		// The loop variable is fresh on every pass in C#, so each callback sees its own name.
		foreach (string n in new[] { "scoreText", "scoreTextSuper", "bigText" })
		{
			P[n] = Make.Prefab(n, g =>
			{
				ScoreText st = g.AddComponent<ScoreText>();
				st.text = Make.Text("Text", g.transform);
				// The text pops from half size to full size in 0.2 s.
				st.scale = TScale(g, Vector3.one * 0.5f, Vector3.one, 0.2f);
				// Both ends of the move are zero here, so the tween moves nothing until its ends
				// are changed.
				st.move = TPos(g, Vector3.zero, Vector3.zero, 0.8f);
				PlaceholderEffect e = g.AddComponent<PlaceholderEffect>();
				// The 0.9 s life outlasts the 0.8 s move, so the text is pooled only after its
				// tween is done.
				e.life = 0.9f;
				e.pooled = true;
			});
		}
		// These are destroyed when they end. lineVaporize lives 30 s; every other effect in this
		// list lives 1 s.
		foreach (string n in new[] { "lossSmoke", "firepowerupBlast", "breakThroughEffect", "goodSmoke", "lineHit", "lineVaporize",
			"fireWorks", "baseCircleChargeFlare", "chargedUpEffect", "dragonFlames", "newLevelExplode",
			"markerSplash", "starSplash", "starEnergy", "gemBurst", "explodeEffect", "fireBurstUnlock", "iceBurstUnlock",
			"natureBurstUnlock", "lightningBurstUnlock", "brightLight", "centerExplode" })
			P[n] = Effect(n, n == "lineVaporize" ? 30f : 1f);
		// Kept from the charge until the charged volley ends, when the game fades it out.
		P["flyingEmberPowerup"] = Make.Prefab("flyingEmberPowerup", g =>
		{
			// No PlaceholderEffect is added, so this prefab never ends on its own.
			g.AddComponent<ParticleSystem>();
			// The Embers sprite fades from fully opaque to clear over 0.5 s when its tween is
			// played.
			TAlpha(SpriteObj("Embers", g.transform, 0.5f, 0.5f).gameObject, 1f, 0f, 0.5f);
		});
		// Builds hypeEffect0 to hypeEffect3, each destroyed after 1 s.
		for (int i = 0; i < 4; i++) P["hypeEffect" + i] = Effect("hypeEffect" + i, 1f);
		P["bubbleCharge"] = Effect("bubbleCharge", 5f);
		P["topRocketLine"] = Make.Prefab("topRocketLine", g => SpriteObj("Line", g.transform, 6, 0.05f));
		// Stored under the key "dot", although the prefab itself is named AimDot. It is 0.1 units
		// across.
		P["dot"] = Make.Prefab("AimDot", g => g.AddComponent<SpriteRenderer>().sprite = Spr("AimDot", 0.1f, 0.1f));
		foreach (var kv in new Dictionary<string, string> { { "blockDropAnnounce", "BLOCK DROP!" }, { "nonStopAnnounce", "NON-STOP!" },
			{ "saveAnnounce", "SAVE THE PENGUINS!" }, { "rocketAnnounce", "ROCKETEER!" }, { "bossAnnounce", "BOSS!" },
			{ "climberAnnounce", "CLIMB!" }, { "peppermintAnnounce", "BREAK THE ICE!" } })
			P[kv.Key] = Banner(kv.Key, kv.Value);
		// A 0.5-unit bubble whose collider radius of 0.25 matches its sprite. It falls under
		// normal gravity on the birds' layer.
		P["fireworkBubble"] = Make.Prefab("fireworkBubble", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = Spr("fireworkBubble", 0.5f, 0.5f);
			g.AddComponent<CircleCollider2D>().radius = 0.25f;
			Rigidbody2D rb = g.AddComponent<Rigidbody2D>();
			rb.gravityScale = 1f;
			g.layer = BirdLayer;
			// Fill runs after the physics parts are added, so AutoFill only sees FireworkBubble's
			// still-empty fields.
			Fill(g.AddComponent<FireworkBubble>());
		});
		P["electricPulse"] = Effect("electricPulse", 0.5f, true);
		// Homing effects that fly to a block and act there.
		P["frostHoming"] = Make.Prefab("frostHoming", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = Spr("frostHoming", 0.3f, 0.3f);
			Fill(g.AddComponent<BubbleHomingEffector>());
		});
		P["homingNatureBall"] = Make.Prefab("homingNatureBall", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = Spr("homingNatureBall", 0.3f, 0.3f);
			// Reads explodeEffect, which the loop above has already built.
			g.AddComponent<HomingBlockDestroyer>().hitEffect = P["explodeEffect"];
		});
		// A pop sends a cloud to each cloud bubble (curved flight) and to the cloud boss (straight).
		P["homingCloud"] = Make.Prefab("homingCloud", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = Spr("homingCloud", 0.4f, 0.4f);
			BasicHoming bh = g.AddComponent<BasicHoming>();
			// The root carries the flight tween, and the Curve child carries a second tween for
			// the curved part. Both start from zero and go to zero here.
			bh.tp = TPos(g, Vector3.zero, Vector3.zero);
			bh.curveTween = TPos(Make.Obj("Curve", g.transform), Vector3.zero, Vector3.zero);
			// Fill comes after the two tweens are set, so it leaves them in place.
			Fill(bh);
		});
		P["homingCloudBoss"] = Make.Prefab("homingCloudBoss", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = Spr("homingCloudBoss", 0.4f, 0.4f);
			Fill(g.AddComponent<HomingSimple>());
		});
		// UI sprites that fly to the HUD.
		foreach (string n in new[] { "coinSprite", "yellowPenguin", "greenPenguinSprite", "blastOffBirdSprite" })
			P[n] = Make.Prefab(n, g =>
			{
				// HUD textures are 60 by 60 UI pixels.
				UITexture t = g.AddComponent<UITexture>();
				t.mainTexture = Make.Tex(n);
				t.width = t.height = 60;
				Fill(g.AddComponent<SpriteHoming>());
			});
	}

	/// <summary>A board piece: sprite, collider and count on the BoxLayer, tagged as the rules read it.</summary>
	public static GameObject Block(string name, Type comp, bool trueBox = true, string tag = "Box", Action<GameObject, Box> more = null, float size = 0.9f, bool circle = false)
	{
		return Make.Prefab(name, g =>
		{
			// The tag, the layer and the collider are set before the Box component is added.
			g.tag = tag;
			g.layer = BoxLayer;
			SpriteRenderer sr = g.AddComponent<SpriteRenderer>();
			sr.sprite = Spr(name, size, size);
			// A circle collider gets radius size / 2, so it fits the sprite. For example,
			// bigCircle's size of 1.8 gives a radius of 0.9.
			if (circle) g.AddComponent<CircleCollider2D>().radius = size / 2f;
			else g.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
			// comp must derive from Box, or this cast throws.
			Box b = (Box)g.AddComponent(comp);
			b.trueBox = trueBox;
			b.explodeSoundType = SoundType.BLOCK_BREAK;
			// Count text, a content tween and explosion settings are added only for BoxControl and
			// its subtypes.
			if (b is BoxControl bc)
			{
				bc.sprite = sr;
				bc.textMesh = Make.Text("Count", g.transform);
				bc.tweenContent = Make.Obj("Content", g.transform);
				// The Content child pops from 0.85 to full size in 0.15 s.
				bc.tweenScale = TScale(bc.tweenContent, Vector3.one * 0.85f, Vector3.one, 0.15f);
				// Pink is the default explosion type. A callback can replace it, because more runs
				// after this.
				bc.explodeType = PooledAsset.PINK_EXPLODE;
				bc.explodeEffect = P["explodeEffect"];
			}
			// Runs after the defaults, so it can override them, and before Fill, so Fill keeps
			// what it sets.
			more?.Invoke(g, b);
			Fill(b);
		});
	}

	static void BuildBlocks()
	{
		P["blueBlock"] = Block("blueBlock", typeof(BoxControl));
		P["pinkBlock"] = Block("pinkBlock", typeof(BoxControl));
		// These callbacks cast to BoxControl, so the component type given must derive from it.
		P["yellowBlock"] = Block("yellowBlock", typeof(BoxControl), more: (g, b) => ((BoxControl)b).explodeType = PooledAsset.YELLOW_EXPLODE);
		P["greenBlock"] = Block("greenBlock", typeof(BoxControl));
		P["lightningStandardBlock"] = Block("lightningStandardBlock", typeof(BoxControl));
		// Not a true box, and marked inert.
		P["brickBlock"] = Block("brickBlock", typeof(BoxControl), false, more: (g, b) => ((BoxControl)b).inert = true);
		P["coinBrick"] = Block("coinBrick", typeof(BoxControl));
		P["horizBlock"] = Block("horizBlock", typeof(BoxControl), more: (g, b) => b.horizMove = true);
		P["vertBlock"] = Block("vertBlock", typeof(BoxControl), more: (g, b) => b.vertMove = true);
		// Only the tag differs from a standard block.
		P["multiShotBlock"] = Block("multiShotBlock", typeof(BoxControl), tag: "MultiShot");
		// At twice the usual size, with a round collider of radius 0.9.
		P["bigCircle"] = Block("bigCircle", typeof(BigCircleControl), more: (g, b) => b.big = true, size: 1.8f, circle: true);
		P["blackBox"] = Block("blackBox", typeof(BlackBoxControl));
		P["giveBlock"] = Block("giveBlock", typeof(GiveBlockControl));
		P["vanishBlock"] = Block("vanishBlock", typeof(VanishBlockControl), tag: "VanishBox");
		P["grapeBomb"] = Block("grapeBomb", typeof(GrapeBomb), more: (g, b) => ((BoxControl)b).explodeType = PooledAsset.GRAPE_EXPLODE);
		P["grapeBlock"] = Block("grapeBlock", typeof(BoxControl), more: (g, b) => ((BoxControl)b).explodeType = PooledAsset.GRAPE_EXPLODE);
		P["attachedWrapper"] = Wrapper("attachedWrapper", WrapperType.BLUE_WRAPPER);
		P["redWrapper"] = Wrapper("redWrapper", WrapperType.RED_WRAPPER);
		P["candyWrapper"] = Block("candyWrapper", typeof(CandyWrapper), more: (g, b) => CandyMaker(g, (CandyWrapper)b, WrapperType.BLUE_WRAPPER));
		P["redCandyWrapper"] = Block("redCandyWrapper", typeof(CandyWrapper), more: (g, b) => CandyMaker(g, (CandyWrapper)b, WrapperType.RED_WRAPPER));
		P["cloudBubble"] = Block("cloudBubble", typeof(CloudBubble), circle: true);
		P["dragonFireBubble"] = Block("dragonFireBubble", typeof(DragonFireBubble), circle: true);
		P["yellowPenguinBlock"] = Block("yellowPenguinBlock", typeof(BoxControl), more: (g, b) => b.yellowPenguin = true);
		// Extra balls are 0.5-unit triggers of radius 0.25, so a bird passes through them. Each
		// one carries the projectile type it gives.
		P["extraBall"] = Block("extraBall", typeof(ExtraBallControl), false, "ExtraBall",
			(g, b) => { ((ExtraBallControl)b).projectileType = ProjectileType.BLUE_BIRD; g.GetComponent<Collider2D>().isTrigger = true; }, 0.5f, true);
		P["redBirdBall"] = Block("redBirdBall", typeof(ExtraBallControl), false, "ExtraBall",
			(g, b) => { ((ExtraBallControl)b).projectileType = ProjectileType.RED_BIRD; g.GetComponent<Collider2D>().isTrigger = true; }, 0.5f, true);
		P["orangeExtraBall"] = Block("orangeExtraBall", typeof(ExtraBallControl), false, "ExtraBall",
			(g, b) => { ((ExtraBallControl)b).projectileType = ProjectileType.BLUE_BIRD; g.GetComponent<Collider2D>().isTrigger = true; }, 0.5f, true);
		// The penguin sticks to the turning child, which carries it round the bubble; the base line
		// destroys that child's parent.
		P["climbingBubble"] = Block("climbingBubble", typeof(ClimbingBubble), false, "Untagged", (g, b) =>
		{
			// The root's own collider is removed at once, because a deferred Destroy would leave
			// it in place during the rest of the build. Hits then land on the Spin child's
			// collider, which has the same 0.45 radius.
			UnityEngine.Object.DestroyImmediate(g.GetComponent<Collider2D>(), true);
			GameObject spin = Make.Obj("Spin", g.transform);
			spin.tag = "ClimbingBubble";
			spin.layer = BoxLayer;
			spin.AddComponent<CircleCollider2D>().radius = 0.45f;
			// The Rotator turns the Spin child, and with it anything stuck to that child.
			spin.AddComponent<Rotator>().tumble = 2f;
			b.moveSpeed = 1f;
		}, circle: true);
		// A trigger on the "Portal" tag, so birds pass through it.
		P["portal"] = Block("portal", typeof(BubblePortal), false, "Portal", (g, b) => g.GetComponent<Collider2D>().isTrigger = true, circle: true);
	}

	/// <summary>A candy wrapper: it wraps a neighbouring block at each move end, in its kind of wrapper.</summary>
	static void CandyMaker(GameObject g, CandyWrapper cw, WrapperType type)
	{
		// The wrapper and the WrapMaker it adds use the same type, so the wrapper it lays matches
		// the kind it is.
		cw.wrapperType = type;
		cw.wrapMaker = g.AddComponent<WrapMaker>();
		cw.wrapMaker.placeType = type;
	}

	/// <summary>The wrapper laid over a block: it takes the hits first, and spreads like its maker.</summary>
	static GameObject Wrapper(string name, WrapperType type)
	{
		return Make.Prefab(name, g =>
		{
			g.tag = "Wrapper";
			g.layer = BoxLayer;
			// At 0.92 it is slightly larger than a standard block's 0.9 collider, so it covers the
			// block beneath.
			g.AddComponent<BoxCollider2D>().size = new Vector2(0.92f, 0.92f);
			AttachedWrapper aw = g.AddComponent<AttachedWrapper>();
			aw.sprite = g.AddComponent<SpriteRenderer>();
			aw.sprite.sprite = Spr(name, 0.92f, 0.92f);
			aw.valueText = Make.Text("WrapValue", g.transform);
			aw.spreadValText = Make.Text("SpreadValue", g.transform, "", 0, -0.3f);
			aw.wrapMaker = g.AddComponent<WrapMaker>();
			aw.wrapMaker.placeType = type;
			// The wrapper fades in from clear over 0.2 s.
			aw.overWrap = TAlpha(g, 0f, 1f, 0.2f);
			aw.tweenScale = TScale(g, Vector3.one * 0.9f, Vector3.one, 0.15f);
			aw.mainWrapper = SpriteObj("MainWrapper", g.transform, 0.92f, 0.92f).gameObject;
			// Two halves 0.46 units wide, centred at x ±0.23, together span the full 0.92 width.
			aw.wrapperHalves = new[] { SpriteObj("WrapperLeft", g.transform, 0.46f, 0.92f, -0.23f, 0).gameObject, SpriteObj("WrapperRight", g.transform, 0.46f, 0.92f, 0.23f, 0).gameObject };
			// Filled last, after every hand-set part, so AutoFill only supplies what is still
			// empty.
			Fill(aw);
		});
	}

	static GameObject Bird(string name, Type comp, ProjectileType type, float gravity = 0f)
	{
		return Make.Prefab(name, g =>
		{
			// Birds get their tag and layer before the physics parts are added.
			g.tag = "projectile";
			g.layer = BirdLayer;
			g.AddComponent<SpriteRenderer>().sprite = Spr(name, 0.3f, 0.3f);
			Rigidbody2D rb = g.AddComponent<Rigidbody2D>();
			rb.gravityScale = gravity;
			// A new material per prefab, with full bounce and no friction, so birds keep their
			// speed as they rebound.
			rb.sharedMaterial = new PhysicsMaterial2D("Bouncy") { bounciness = 1f, friction = 0f };
			// Continuous detection keeps a fast bird from passing through thin colliders between
			// physics steps.
			rb.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
			CircleCollider2D col = g.AddComponent<CircleCollider2D>();
			// The radius of 0.15 matches half of the 0.3-unit sprite.
			col.radius = 0.15f;
			col.sharedMaterial = rb.sharedMaterial;
			// comp must derive from Projectile, or this cast throws.
			Projectile p = (Projectile)g.AddComponent(comp);
			p.projectileType = type;
			p.launchForce = 700f;
			// A new bird rests at the launcher, ready to fire, as GameController sets a bird it puts there.
			p.inPosition = true;
			p.returned = true;
			Fill(p);
		});
	}

	static GameObject PowerPenguin(string name, ProjectileType type)
	{
		// Bird has already run Fill, so the assignments below replace whatever that Fill gave
		// these fields.
		GameObject g = Bird(name, typeof(FirePenguinControl), type);
		FirePenguinControl fp = g.GetComponent<FirePenguinControl>();
		fp.oneShot = true;
		// Needs parachutePenguin, which BuildProjectiles stores before it builds the power
		// penguins.
		fp.parachutePenguin = P["parachutePenguin"];
		fp.eyes = SpriteObj("Eyes", g.transform, 0.2f, 0.08f, 0, 0.05f).gameObject;
		fp.eyeGlance = TPos(fp.eyes, Vector3.zero, Vector3.zero, 0.2f);
		// The two eye positions sit 0.03 to either side, both 0.05 up.
		fp.glancePositions = new[] { new Vector3(-0.03f, 0.05f, 0), new Vector3(0.03f, 0.05f, 0) };
		fp.eyeDistanceMod = 0.05f;
		fp.maxDistDelta = 0.01f;
		fp.core = SpriteObj("Core", g.transform, 0.3f, 0.3f).gameObject;
		// The enum member is spelled ELECTIRC_PENGUIN in the code.
		if (type == ProjectileType.ELECTIRC_PENGUIN)
		{
			ElectricPulse ep = g.AddComponent<ElectricPulse>();
			// The core bobs 0.03 up and back every 0.3 s while the tween plays.
			ep.bounce = TPos(fp.core, Vector3.zero, new Vector3(0, 0.03f, 0), 0.3f);
			ep.bounce.style = UITweener.Style.PingPong;
		}
		return g;
	}

	static void BuildProjectiles()
	{
		P["blueBird"] = Bird("blueBird", typeof(ProjectileControl), ProjectileType.BLUE_BIRD);
		P["redBird"] = Bird("redBird", typeof(ProjectileControl), ProjectileType.RED_BIRD);
		P["panda"] = Bird("panda", typeof(PandaControl), ProjectileType.PANDA);
		P["orangePenguin"] = Bird("orangePenguin", typeof(ProjectileControl), ProjectileType.BLUE_BIRD);
		// The only bird built with gravity (scale 1). Birds built without a gravity argument use 0
		// and fly straight.
		P["greenClimbingPenguin"] = Bird("greenClimbingPenguin", typeof(ClimbingPenguinControl), ProjectileType.BLUE_BIRD, 1f);
		// The power-up penguins: one shot each, blasting the blocks around the first they hit.
		P["parachutePenguin"] = Make.Prefab("parachutePenguin", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = Spr("parachutePenguin", 0.5f, 0.5f);
			// The tween runs for 2 s and ends at zero here. The object is destroyed after 2.5 s,
			// because it is not pooled.
			TPos(g, Vector3.zero, Vector3.zero, 2f);
			PlaceholderEffect e = g.AddComponent<PlaceholderEffect>();
			e.life = 2.5f;
		});
		P["firePenguin"] = PowerPenguin("firePenguin", ProjectileType.FIRE_PENGUIN);
		P["electricPenguin"] = PowerPenguin("electricPenguin", ProjectileType.ELECTIRC_PENGUIN);
	}

	static void BuildLevelPieces()
	{
		// The cannon phase: one platform per column, a walrus on one of them.
		foreach (string n in new[] { "cannonPiece", "cannonPieceLeft", "cannonPieceRight" })
			P[n] = Block(n, typeof(CannonPlatformPart), true, "Box", (g, b) =>
			{
				// The cast holds because this Block call passes CannonPlatformPart.
				CannonPlatformPart c = (CannonPlatformPart)b;
				// The piece bobs 0.1 up and back over 1 s.
				c.tpos = TPos(g, Vector3.zero, new Vector3(0, 0.1f, 0), 1f);
				c.tpos.style = UITweener.Style.PingPong;
				// Reuses the Content scale tween that Block made for BoxControl types.
				c.cannonScale = c.tweenScale;
				c.powerupEffect = P["explodeEffect"];
				// A kinematic body moves only by tween or code, never by physics forces.
				g.AddComponent<Rigidbody2D>().isKinematic = true;
			});
		P["walrusJumper"] = Make.Prefab("walrusJumper", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = Spr("walrusJumper", 0.8f, 0.8f);
			WalrusJumper w = g.AddComponent<WalrusJumper>();
			w.jumpHeight = 0.5f; w.jumpTime = 0.3f; w.fallDistance = 12f; w.fallTime = 1f;
			Fill(w);
		});
		P["jamBubble"] = Block("jamBubble", typeof(BoxControl), circle: true);
		// The size argument equals Block's default of 0.9.
		P["cannon3Machine"] = Block("cannon3Machine", typeof(CannonFixedMachine), more: (g, b) => Machine3(g, (CannonFixedMachine)b), size: 0.9f);
		P["cannon3MachineGive"] = Block("cannon3MachineGive", typeof(CannonFixedMachine), more: (g, b) => Machine3(g, (CannonFixedMachine)b), size: 0.9f);
		P["sawPlatform"] = Block("sawPlatform", typeof(SawPlatform), more: (g, b) =>
		{
			((SawPlatform)b).circCollider = g.AddComponent<CircleCollider2D>();
			((SawPlatform)b).circCollider.radius = 0.45f;
			g.AddComponent<Rigidbody2D>().isKinematic = true;
		});
		foreach (string n in new[] { "jamMachine", "jamMachineReg" })
			P[n] = Block(n, typeof(JamJar), more: (g, b) =>
			{
				JamJar jj = (JamJar)b;
				// The jam level texture sits under its own UIPanel child.
				jj.jamLevel = Make.Add<UITexture>("JamLevel", Make.Add<UIPanel>("JamPanel", g.transform).transform);
				// Reads frostHoming, which BuildEffects built.
				jj.frostHoming = P["frostHoming"];
			});
		// Stuck penguins ("f", "F" cells): a hit on the "FatPenguin"-tagged body frees them.
		P["yellowStuckPenguin"] = Penguin<FatPenguin>("yellowStuckPenguin", 0.9f);
		// Both keys point at the same prefab object.
		P["fatPenguin"] = P["yellowStuckPenguin"];
		P["fatterPenguin"] = Penguin<FatterPenguin>("fatterPenguin", 1.8f);
		P["yellowPenguinHighlight"] = Make.Prefab("yellowPenguinHighlight", g => g.AddComponent<SpriteRenderer>().sprite = Spr("yellowPenguinHighlight", 0.9f, 0.9f));
		P["matrixCore"] = Block("matrixCore", typeof(MachineCore));
		P["lightCore"] = Block("lightCore", typeof(MachineCore));
		// Must exist before Node is called, because every node reads P["wire"].
		P["wire"] = Make.Prefab("wire", g => g.AddComponent<SpriteRenderer>().sprite = Spr("wire", 1f, 0.05f));
		P["matrixNode"] = Node<MatrixNode>("matrixNode");
		P["lightNode"] = Node<LightNode>("lightNode");
		// The rocket penguin gets no collider.
		P["rocketPenguin"] = Make.Prefab("rocketPenguin", g =>
		{
			// It climbs the grid cell by cell; nothing collides with it.
			SpriteRenderer sr = g.AddComponent<SpriteRenderer>();
			sr.sprite = Spr("rocketPenguin", 0.9f, 0.9f);
			RocketPenguin rp = g.AddComponent<RocketPenguin>();
			rp.mainSprite = sr;
			rp.rocketNudge = TPos(SpriteObj("Body", g.transform, 0.9f, 0.9f).gameObject, Vector3.zero, new Vector3(0, 0.1f, 0), 0.2f);
			rp.neutralFace = Spr("rocketNeutral");
			rp.determinedFace = Spr("rocketDetermined");
			rp.excitedFace = Spr("rocketExcited");
			Fill(rp);
		});
		P["rocketBaseDestroyer"] = Make.Prefab("rocketBaseDestroyer", g =>
		{
			// Placed low on the board, and 9 units deep along z.
			g.transform.position = new Vector3(0, -4.2f, 9f);
			BoxCollider2D c = g.AddComponent<BoxCollider2D>();
			c.size = new Vector2(7f, 0.5f);
			c.isTrigger = true;
			// The kinematic body lets the 7 by 0.5 trigger report the objects that enter it.
			g.AddComponent<Rigidbody2D>().isKinematic = true;
			g.AddComponent<RocketBurster>();
		});
		// Each pass has its own n, so each cannon's callback picks its own side.
		foreach (string n in new[] { "leftSideCannon", "rightSideCannon" })
			P[n] = Make.Prefab(n, g =>
			{
				g.AddComponent<SpriteRenderer>().sprite = Spr(n, 0.6f, 0.6f);
				SideCannon sc = g.AddComponent<SideCannon>();
				sc.posTween = TPos(g, Vector3.zero, Vector3.zero);
				// The cannons stop at x ±3.78, past the walls; the muzzle is inward of them (the left
				// one is turned 90°), and acrossSpeed is a force, so the bubble flies across the board.
				sc.spawnPoint = Make.Obj("SpawnPoint", g.transform, n == "leftSideCannon" ? 0 : -1.3f, n == "leftSideCannon" ? -1.3f : 0);
				sc.acrossSpeed = 100f;
				sc.downSpeed = 0.3f;
				sc.explodeEffect = P["explodeEffect"];
				// The side cannons fire blueBlock copies.
				sc.genType = P["blueBlock"];
				Fill(sc);
			});
		// Not passed to Fill; it keeps only the fields set here.
		P["autoCannon"] = Make.Prefab("autoCannon", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = Spr("autoCannon", 0.6f, 0.6f);
			AutoCannon ac = g.AddComponent<AutoCannon>();
			ac.xParams = 1f;
			ac.yParams = 1f;
			ac.boomScale = TScale(g, Vector3.one, Vector3.one * 1.2f, 0.1f);
		});
		P["breakableIce"] = Make.Prefab("breakableIce", g =>
		{
			// The ice is Brick by Brick units, matching the block spacing.
			g.AddComponent<SpriteRenderer>().sprite = Spr("breakableIce", Brick, Brick);
			Fill(g.AddComponent<BreakableIce>());
		});
		foreach (string n in new[] { "disco4peng", "yelloPeng" })
			P[n] = Make.Prefab(n, g =>
			{
				g.AddComponent<SpriteRenderer>().sprite = Spr(n, 0.8f, 0.8f);
				Fill(g.AddComponent<Discoverable>());
			});
		// The bosses need blueBlock and scoreText, which are both built by now.
		BuildBosses();
		P["testPlane"] = Make.Prefab("testPlane", g =>
		{
			g.layer = TestPlaneLayer;
			// A 3D collider, so the taps reach it through 3D raycasts and not the 2D physics the
			// blocks use.
			g.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.1f);
			Fill(g.AddComponent<TestPlane>());
		});
	}

	/// <summary>A machine node: a wheel sprite (core) that a charge lights, wired to its neighbour.</summary>
	static GameObject Node<T>(string name) where T : MatrixNode
	{
		// T is limited to MatrixNode and its subtypes, so LightNode is assumed to derive from it.
		return Make.Prefab(name, g =>
		{
			g.layer = BoxLayer;
			g.AddComponent<SpriteRenderer>().sprite = Spr(name, 0.6f, 0.6f);
			CircleCollider2D c = g.AddComponent<CircleCollider2D>();
			c.radius = 0.3f;
			// Only light nodes are triggers. Matrix nodes have solid colliders.
			c.isTrigger = typeof(T) == typeof(LightNode);
			T node = g.AddComponent<T>();
			node.core = SpriteObj("Wheel", g.transform, 0.5f, 0.5f).gameObject;
			node.wirePref = P["wire"];
			// Nodes use blueBlock as their bubble.
			node.bubblePrefab = P["blueBlock"];
			Fill(node);
		});
	}

	static GameObject Penguin<T>(string name, float size) where T : FatPenguin
	{
		// The root holds the sprite and the FatPenguin component. Hits are taken by the tagged
		// Body child.
		return Make.Prefab(name, g =>
		{
			g.layer = BoxLayer;
			g.AddComponent<SpriteRenderer>().sprite = Spr(name, size, size);
			T p = g.AddComponent<T>();
			GameObject body = Make.Obj("Body", g.transform);
			body.tag = "FatPenguin";
			body.layer = BoxLayer;
			// The body is 90% of the sprite's size. For example, fatterPenguin at 1.8 gets a 1.62
			// box.
			body.AddComponent<BoxCollider2D>().size = new Vector2(size * 0.9f, size * 0.9f);
			if (p is FatterPenguin fp)
			{
				// Needs three hits to free, and grows to 1.1 times its size on each hit.
				fp.hitsToRescue = 3;
				fp.hitBounce = TScale(g, Vector3.one, Vector3.one * 1.1f, 0.1f);
			}
			Fill(p);
		});
	}

	/// <summary>The two walrus bosses: the seal with cannon arms and the cloud walrus that drops bubbles.</summary>
	static void BuildBosses()
	{
		// A loose bubble that falls under gravity (the cloud boss's and the side cannons' shots).
		P["freeBubble"] = Block("freeBubble", typeof(BoxControl), more: (g, b) => g.AddComponent<Rigidbody2D>().gravityScale = 0.1f);
		// The octoLeg prefab is one arm built at its root's origin.
		P["octoLeg"] = Make.Prefab("octoLeg", g => Arm(g.transform, 0, 0));
		P["sealBoss"] = Block("sealBoss", typeof(SealBrickBoss), more: (g, b) =>
		{
			SealBrickBoss sb = (SealBrickBoss)b;
			// Boss runs inside Block's callback, after Block has made the count text that it
			// tweens.
			Boss(g, sb);
			// The seal holds its place in the middle, where its arms are aimed at; at the shared
			// hover values it shook 0.13 to either side every frame.
			sb.hoverSpeed = 0f;
			// Three cannons, matching the three arms and positions built below.
			sb.cannonCount = 3;
			sb.legStrength = 10;
			sb.wallSpeed = 0.6f;
			sb.moveSpeed = 0.6f;
			sb.bubbleRowTimeDistance = 1f;
			sb.startGrav = 0.1f;
			GameObject arms = Make.Obj("Arms", g.transform);
			sb.cannonArmParent = arms;
			sb.cannonLegPos = new GameObject[3];
			sb.cannonArms = new OctoLeg[3];
			// All three entries point at the same octoLeg prefab.
			sb.cannonArmPrefs = new[] { P["octoLeg"], P["octoLeg"], P["octoLeg"] };
			// The arms sit at (-1.3, -0.9), (0, -1.3) and (1.3, -0.9), so the middle one hangs
			// lowest.
			float[] xs = { -1.3f, 0f, 1.3f }, ys = { -0.9f, -1.3f, -0.9f };
			for (int i = 0; i < 3; i++)
			{
				sb.cannonLegPos[i] = Make.Obj("LegPos" + (i + 1), arms.transform, xs[i], ys[i]);
				sb.cannonArms[i] = Arm(arms.transform, xs[i], ys[i]);
			}
			GameObject circle = SpriteObj("ProtectiveCircle", g.transform, 2.4f, 2.4f).gameObject;
			sb.protectiveCircle = circle;
			// The protective circle flickers between full and 0.3 alpha every 0.2 s.
			sb.protectiveCircleFlicker = TAlpha(circle, 1f, 0.3f, 0.2f);
			sb.protectiveCircleFlicker.style = UITweener.Style.PingPong;
			// Moves the boss 12 units up over 1 s.
			sb.moveOff = TPos(g, Vector3.zero, new Vector3(0, 12f, 0), 1f);
			sb.textBox = Make.Obj("TextBox", g.transform, 0, 1.5f);
			TScale(sb.textBox, Vector3.zero, Vector3.one);
			Make.Text("Taunt", sb.textBox.transform);
			sb.angryComments = new[] { "You'll pay for that!", "My arms!", "Now you've made me angry!" };
			// scoreText comes from BuildEffects.
			sb.speedBonus = P["scoreText"];
			sb.damagedSmoke = Make.Obj("DamagedSmoke", g.transform);
			// The smoke stays hidden until the game switches it on.
			sb.damagedSmoke.SetActive(false);
			sb.cloudCenter = Make.Obj("CloudCenter", g.transform);
		}, size: 2f);
		P["cloudBoss"] = Block("cloudBoss", typeof(CannonCloudBoss), more: (g, b) =>
		{
			CannonCloudBoss cb = (CannonCloudBoss)b;
			Boss(g, cb);
			// The cloud centre sits 0.5 above the boss, and the spawn point sits 1.2 below it.
			cb.cloudCenter = Make.Obj("CloudCenter", g.transform, 0, 0.5f);
			cb.spawnLoc = Make.Obj("SpawnLoc", g.transform, 0, -1.2f);
			cb.bigCannon = SpriteObj("BigCannon", g.transform, 0.6f, 0.6f, 0, -0.9f).gameObject;
			// It steps hoverSpeed / 2 a frame and turns on reaching its left turn point or its right
			// destination (within 0.05), so the step stays under 0.1 and no buffer lies past its destination.
			cb.hoverSpeed = 0.1f;
			cb.leftSideBuffer = 0.5f;
			cb.rightSideBuffer = 0f;
			// This runs after Boss, so these values replace Boss's shared ones, while
			// startHoverSpeed stays at 1.
			cb.walroAcrossSpeed = 1f;
			cb.startGrav = 0.1f;
			cb.gravInc = 0.002f;
			// The cloud boss drops freeBubble copies, which fall on their own.
			cb.bubblePrefab = P["freeBubble"];
		}, size: 2f);
	}

	static void Boss(GameObject g, WalrusBoss wb)
	{
		// Kinematic, so the boss moves only under its own code.
		g.AddComponent<Rigidbody2D>().isKinematic = true;
		wb.bubblePrefab = P["blueBlock"];
		// Both are set to 1. Callers that change hoverSpeed afterwards leave startHoverSpeed at 1.
		wb.hoverSpeed = wb.startHoverSpeed = 1f;
		wb.spawnInterval = 3f;
		wb.rampTime = 30f;
		wb.rampIncrease = 0.1f;
		wb.leftSideBuffer = 1.5f;
		wb.rightSideBuffer = 1.5f;
		wb.eyes = SpriteObj("Eyes", g.transform, 0.6f, 0.2f, 0, 0.4f).gameObject;
		GameObject body = Make.Obj("Tilt", g.transform);
		// Both tilt tweens act on the Tilt child and turn it 10° one way or the other in 0.3 s.
		wb.rotateLeft = Tween<TweenRotation>(body, 0.3f);
		((TweenRotation)wb.rotateLeft).to = new Vector3(0, 0, 10);
		wb.rotateRight = Tween<TweenRotation>(body, 0.3f);
		((TweenRotation)wb.rotateRight).to = new Vector3(0, 0, -10);
		// wb.textMesh is the Count text that Block made for BoxControl types, so Boss must be
		// called from inside Block's callback.
		TScale(wb.textMesh.gameObject, Vector3.one, Vector3.one * 1.3f, 0.15f);
	}

	/// <summary>One cannon arm of the seal: a block of its own that fires from its spawn point.</summary>
	static OctoLeg Arm(Transform parent, float x, float y)
	{
		// Built directly under the given parent, not as a separate prefab.
		GameObject g = Make.Obj("CannonArm", parent, x, y);
		g.tag = "Box";
		g.layer = BoxLayer;
		SpriteRenderer sr = g.AddComponent<SpriteRenderer>();
		sr.sprite = Spr("CannonArm", 0.8f, 0.8f);
		g.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		OctoLeg leg = g.AddComponent<OctoLeg>();
		// An arm is not a true box.
		leg.trueBox = false;
		leg.sprite = sr;
		leg.textMesh = Make.Text("Count", g.transform);
		leg.tweenContent = Make.Obj("Content", g.transform);
		leg.tweenScale = TScale(leg.tweenContent, Vector3.one * 0.85f, Vector3.one, 0.15f);
		leg.explodeType = PooledAsset.CANNON_EXPLODE;
		// Shots leave from 0.5 below the arm.
		leg.spawnPos = Make.Obj("SpawnPos", g.transform, 0, -0.5f);
		Fill(leg);
		return leg;
	}

	/// <summary>
	/// What the level prefabs point at (Levels leaves them to this builder): the bosses of the
	/// boss levels, the seal on every second one.
	/// </summary>
	public static void LinkLevels()
	{
		// Loads each level prefab from 1 to MAX_LEVEL by its "Levels/Level{n}ngen" path.
		for (int n = 1; n <= GameData.MAX_LEVEL; n++)
		{
			LevelControl lc = ((GameObject)Resources.Load("Levels/Level" + n + "ngen")).GetComponent<LevelControl>();
			// Only boss levels with no boss set are filled in. Level numbers divisible by 40 get
			// the seal; others get the cloud boss. For example, level 80 gets sealBoss and level
			// 60 gets cloudBoss.
			if (lc.bossVal > 0 && lc.boss.Length == 0) lc.boss = new[] { P[n % 40 == 0 ? "sealBoss" : "cloudBoss"] };
		}
	}

	static void Machine3(GameObject g, CannonFixedMachine m)
	{
		// The cannon points sit at (-0.95, 0), (0, 0.5) and (0.95, 0).
		m.cannonLocs = new[] { Make.Obj("Cannon1", g.transform, -Brick, 0), Make.Obj("Cannon2", g.transform, 0, 0.5f), Make.Obj("Cannon3", g.transform, Brick, 0) };
		// The shake moves 0.05 units to the right in 0.1 s.
		m.shaker = TPos(g, Vector3.zero, new Vector3(0.05f, 0, 0), 0.1f);
		g.AddComponent<Rigidbody2D>().isKinematic = true;
	}

	/// <summary>A panel prefab: its Panel (made by add) under a root, with a scale tween and a picture.</summary>
	public static GameObject PanelPrefab<T>(string name, Action<GameObject, T> more, bool active = false) where T : Component
	{
		return Make.Prefab(name, root =>
		{
			// The component sits on a child named name + "Panel", not on the root.
			GameObject g = Make.Obj(name + "Panel", root.transform);
			g.AddComponent<UITexture>().mainTexture = Make.Tex(name);
			T c = g.AddComponent<T>();
			// Every Panel gets a pop-in from 1% size to full size in 0.25 s.
			if (c is Panel panel) panel.tween = TScale(g, Vector3.one * 0.01f, Vector3.one, 0.25f);
			more?.Invoke(g, c);
			// Filled after the callback, so the parts set in more are kept.
			Fill(c);
			// Deactivated last, after everything is built. Only panels built with active = true
			// start visible.
			g.SetActive(active);
		});
	}

	static void BuildPanels()
	{
		P["nestedRoot"] = Make.Prefab("NestedRoot", g => g.AddComponent<UIPanel>());
		P["Lives_panel"] = PanelPrefab<LivesPanel>("Lives", (g, lp) =>
		{
			lp.timerLabel = Make.Text("Timer", g.transform, "", 0, 40);
			lp.costLabel = Make.Text("Cost", g.transform, "", 0, -40);
			Btn("BuyLives", g.transform, lp, "buyLives", -120, -140);
			Btn("CloseLives", g.transform, lp, "close", 120, -140);
		});
		// Registered under this name so it can be loaded by name later.
		Resources.Register("Lives_panel", P["Lives_panel"]);
		P["menuPanel"] = PanelPrefab<MenuPanel>("Menu", (g, mp) =>
		{
			mp.soundLabel = Make.Text("SoundLabel", g.transform, "", 0, 60);
			mp.musicLabel = Make.Text("MusicLabel", g.transform, "", 0, -20);
			Btn("SoundButton", g.transform, mp, "toggleSound", 0, 60, 300);
			Btn("MusicButton", g.transform, mp, "toggleMusic", 0, -20, 300);
			Btn("CloseMenu", g.transform, mp, "close", 0, -140);
		}, true);
		P["rateUsPanel"] = Make.Prefab("RateUs", g =>
		{
			RateUsPanel r = g.AddComponent<RateUsPanel>();
			r.ts = TScale(g, Vector3.zero, Vector3.one);
			Make.Text("Question", g.transform, "Enjoying the game? Rate us!", 0, 60);
			Btn("Rate", g.transform, r, "rate", -120, -80);
			Btn("NoThanks", g.transform, r, "noThanks", 120, -80);
		});
		P["noConnectionPanel"] = PanelPrefab<SimplePanel>("NoConnection", (g, sp) =>
		{
			// The cast holds because PanelPrefab gave the Panel a TweenScale. ts and tween are
			// then one object.
			sp.ts = (TweenScale)sp.tween;
			Make.Text("Message", g.transform, "No connection", 0, 40);
			Btn("CloseNoConnection", g.transform, sp, "closePanel", 0, -80);
		}, true);
		P["levelsCompletePanel"] = PanelPrefab<SimplePanel>("LevelsComplete", (g, sp) =>
		{
			sp.ts = (TweenScale)sp.tween;
			Make.Text("Message", g.transform, "All levels complete!", 0, 40);
			Btn("CloseLevelsComplete", g.transform, sp, "closePanel", 0, -80);
		}, true);
		P["purchaseCompletePanel"] = Make.Prefab("PurchaseComplete", g =>
		{
			PurchaseCompletePanel pc = g.AddComponent<PurchaseCompletePanel>();
			pc.purchaseTexture = Tex("PurchaseTexture", g.transform, 0, 40, 120, 120);
			pc.packTextures = Make.Texs("pack", 6);
			pc.ts = TScale(g, Vector3.zero, Vector3.one);
			Make.Text("Message", g.transform, "Purchase complete!", 0, 140);
			Btn("ClosePurchaseComplete", g.transform, pc, "close", 0, -100);
		});
		foreach (PowerupType pt in new[] { PowerupType.LIGHTNING_BEAM, PowerupType.FIRE_FORCE })
		{
			// The key comes from the powerup: LIGHTNING_BEAM gives lightningPurchasePanel, and
			// FIRE_FORCE gives firePurchasePanel.
			string n = pt == PowerupType.LIGHTNING_BEAM ? "lightningPurchasePanel" : "firePurchasePanel";
			P[n] = PanelPrefab<PowerupPurchasePanel>(n, (g, pp) =>
			{
				pp.costLabel = Make.Text("Cost", g.transform, "", 0, 0);
				Btn("BuyPowerup", g.transform, pp, "buy", -120, -120);
				Btn("ClosePowerup", g.transform, pp, "close", 120, -120);
			});
		}
		// StorePanel reads purchaseCompletePanel, which is stored above.
		P["Store_panel"] = StorePanel();
		Resources.Register("Store_panel", P["Store_panel"]);
		// The third argument gives the load path.
		P["PFBatchUpdator"] = Make.Prefab("PFBatchUpdator", g => g.AddComponent<PlayFabBatchUpator>(), "PFBatchUpdator");
		P["successPanel"] = PanelPrefab<SuccessFailPanel>("Success", (g, sf) => ResultPanel(g, sf, true));
		P["failPanel"] = PanelPrefab<SuccessFailPanel>("Fail", (g, sf) => ResultPanel(g, sf, false));
		P["facebookPanel"] = PanelPrefab<FacebookPanel>("Facebook", null);
		P["slamStar"] = Make.Prefab("slamStar", g =>
		{
			g.AddComponent<SpriteRenderer>().sprite = Spr("slamStar", 0.3f, 0.3f);
			BasicHoming bh = g.AddComponent<BasicHoming>();
			bh.tp = TPos(g, Vector3.zero, Vector3.zero);
			// Built the same way as homingCloud: a root flight tween plus a curve tween on a
			// child.
			bh.curveTween = TPos(Make.Obj("Curve", g.transform), Vector3.zero, Vector3.zero);
			Fill(bh);
		});
		foreach (string n in new[] { "leftCloud", "rightCloud" })
			P[n] = Make.Prefab(n, g => { UITexture t = g.AddComponent<UITexture>(); t.mainTexture = Make.Tex(n); t.width = 200; t.height = 120; });
		// Only this tutorial gets a done key. The others pass an empty one.
		P["homeTutorial"] = Tutorial<HBTutorial>("homeTutorial", "HouseBuilderTutDone", DialogueNode.EndsOn.GO_HOME,
			"You have star power!", "Tap the house to build your home.");
		P["secondaryTutorial"] = Tutorial<HBTutorial>("secondaryTutorial", "", DialogueNode.EndsOn.GO_HOME,
			"New buildings can be bought at home.", "Tap the house to go there.");
		P["boss40Tut"] = Tutorial<BossTutorial>("boss40Tut", "", DialogueNode.EndsOn.TAP, "A boss blocks the way!", "Pop its bubbles to beat it.");
		P["boss100Tut"] = Tutorial<BossTutorial>("boss100Tut", "", DialogueNode.EndsOn.TAP, "Another boss ahead!", "Shoot its arms off first.");
		P["bossFriendlyTut"] = Tutorial<BossTutorial>("bossFriendlyTut", "", DialogueNode.EndsOn.TAP, "The last boss is near.", "Good luck!");
		P["dragonSectionTut"] = Tutorial<BossTutorial>("dragonSectionTut", "", DialogueNode.EndsOn.TAP, "Dragon fire ahead!", "Fire bubbles burn their neighbours.");
		P["maxLevelTutorial"] = Tutorial<HBTutorial>("maxLevelTutorial", "", DialogueNode.EndsOn.TAP, "You finished every level!", "Here is some star power.");
		BuildCardPrefabs();
	}

	/// <summary>A step tutorial: a full-screen tap catcher, the guide, and its lines.</summary>
	public static GameObject Tutorial<T>(string name, string doneKey, DialogueNode.EndsOn lastStep, params string[] lines) where T : HBTutorial
	{
		return Make.Prefab(name, g =>
		{
			// A 720 by 1280 box covers the screen in UI units, so every tap lands on the tutorial.
			g.AddComponent<BoxCollider>().size = new Vector3(720, 1280, 1);
			T t = g.AddComponent<T>();
			t.doneKey = doneKey;
			// All the lines form a single step, which ends as lastStep says.
			t.steps = new[] { new DialogueNode { text = lines, endsOn = lastStep } };
			GameObject guide = Make.Obj("Guide", g.transform, 0, -300);
			HBGuide hg = guide.AddComponent<HBGuide>();
			hg.panelText = Make.Text("GuideText", guide.transform, "", 0, 120);
			// The guide rises from -900 to -300, or to the centre with the tween on the next line.
			hg.moveOutTween = TPos(guide, new Vector3(0, -900, 0), new Vector3(0, -300, 0));
			hg.moveOutCenterTween = TPos(guide, new Vector3(0, -900, 0), new Vector3(0, 0, 0));
			// A small 20-unit drift upwards from the guide's resting place.
			hg.freeTween = TPos(guide, new Vector3(0, -300, 0), new Vector3(0, -280, 0));
			hg.textBounce = TScale(hg.panelText.gameObject, Vector3.one, Vector3.one * 1.1f, 0.15f);
			hg.propellers = new[] { Make.Obj("Propeller", guide.transform) };
			hg.blinking = true;
			hg.teleporter = Make.Obj("Teleporter", guide.transform);
			TScale(hg.teleporter, Vector3.zero, Vector3.one);
			// The guide is filled before the tutorial, so Fill(t) finds guide already set and
			// leaves it.
			Fill(hg);
			t.guide = guide;
			// BossTutorial derives from HBTutorial under the type constraint, and it also gets a
			// side text panel.
			if (t is BossTutorial bt)
			{
				bt.sideTextPanel = Make.Text("SideText", g.transform, "", 200, 0).gameObject;
				TScale(bt.sideTextPanel, Vector3.zero, Vector3.one);
			}
			Fill(t);
		});
	}

	static void ResultPanel(GameObject g, SuccessFailPanel sf, bool success)
	{
		sf.titleLabel = Make.Text("ResultTitle", g.transform, "", 0, 200);
		sf.scoreLabel = Make.Text("ResultScore", g.transform, "", 0, 120);
		sf.stars = new UITexture[3];
		for (int i = 0; i < 3; i++)
		{
			// Three 60-pixel stars at x -80, 0 and 80. Each one shrinks from 1.4 times its size to
			// full size in 0.2 s.
			sf.stars[i] = Tex("ResultStar" + (i + 1), g.transform, -80 + 80 * i, 40, 60, 60);
			TScale(sf.stars[i].gameObject, Vector3.one * 1.4f, Vector3.one, 0.2f);
		}
		sf.fullStar = Make.Tex("fullStar");
		sf.emptyStar = Make.Tex("emptyStar");
		// Only the success panel gets the cloud fade, from clear to opaque in 0.5 s.
		if (success)
		{
			GameObject clouds = Make.Obj("CloudTransition", g.transform);
			sf.cloudTransition = TAlpha(clouds, 0f, 1f, 0.5f);
			clouds.AddComponent<UITexture>().mainTexture = Make.Tex("CloudTransition");
		}
	}

	static GameObject StorePanel()
	{
		return Make.Prefab("Store", root =>
		{
			// Beside the map: the UI camera slides over to it while the shop is open.
			root.transform.localPosition = new Vector3(UISlide * 640f, 0, 0);
			GameObject g = Make.Obj("StorePanel", root.transform);
			g.AddComponent<UITexture>().mainTexture = Make.Tex("Store");
			GemShop shop = g.AddComponent<GemShop>();
			// The shop slides up from 1400 below to its place in 0.3 s.
			shop.tween = TPos(g, new Vector3(0, -1400, 0), Vector3.zero, 0.3f);
			shop.gemLabel = Make.Label("ShopGems", g.transform, "", 0, 500);
			shop.buttonName = Make.Text("ViewMoreLabel", g.transform, "", 0, -450);
			Btn("ViewMore", g.transform, shop, "toggleDisplayOptions", 0, -450, 200);
			Btn("CloseShop", g.transform, shop, "closePanel", 260, 470, 100);
			shop.topPanelDropDown = TPos(Make.Obj("TopPanel", g.transform, 0, 400), new Vector3(0, 700, 0), new Vector3(0, 400, 0));
			shop.purchaseItemGrid = Make.Add<UIGrid>("PackGrid", g.transform, 0, 168);
			shop.purchaseItemGrid.cellHeight = 100;
			shop.purchaseItemGrid.arrangement = UIGrid.Arrangement.Vertical;
			shop.buttons = new List<GemPurchaseButton>();
			// One button per PackSize value, in enum order, stacked 100 apart to match the grid's
			// cell height.
			PackSize[] packs = (PackSize[])Enum.GetValues(typeof(PackSize));
			List<GameObject> first = new List<GameObject>(), second = new List<GameObject>();
			for (int i = 0; i < packs.Length; i++)
			{
				GameObject b = Make.Button(packs[i].ToString(), shop.purchaseItemGrid.transform, 0, -100 * i, 400, 90);
				GemPurchaseButton gpb = b.AddComponent<GemPurchaseButton>();
				gpb.packSize = packs[i];
				gpb.priceLabel = Make.Label("Price", b.transform, "", 120, 0);
				b.AddComponent<UIButton>().onClick.Add(new EventDelegate(gpb, "ButtonPressed"));
				shop.buttons.Add(gpb);
				(i < 3 ? first : second).Add(b);
			}
			shop.firstPanelSet = first.ToArray();
			shop.secondPanelSet = second.ToArray();
			// purchaseCompletePanel was stored earlier in BuildPanels.
			shop.purchaseCompletePanel = P["purchaseCompletePanel"];
			shop.gcp = Make.Add<GemConfirmPanel>("GemConfirm", g.transform);
			shop.gcp.tween = TScale(shop.gcp.gameObject, Vector3.zero, Vector3.one);
			// tween and tweenScale are the same TweenScale.
			shop.gcp.tweenScale = (TweenScale)shop.gcp.tween;
			shop.gcp.bp = Make.Add<BlackoutPanel>("Blackout", shop.gcp.transform);
			shop.gcp.bp.alphaTween = TAlpha(shop.gcp.bp.gameObject, 0f, 0.6f);
			// A full-screen 720 by 1280 blocker, switched off until it is needed, put into the
			// private collider field by name.
			BoxCollider blocker = shop.gcp.bp.gameObject.AddComponent<BoxCollider>();
			blocker.size = new Vector3(720, 1280, 1);
			blocker.enabled = false;
			SetField(shop.gcp.bp, "collider", blocker);
			// Inner objects are filled first, so each outer Fill finds those fields set and leaves
			// them.
			Fill(shop.gcp.bp);
			Fill(shop.gcp);
			// The confirm panel and the shop both start hidden, and only after they have been
			// filled.
			shop.gcp.gameObject.SetActive(false);
			Fill(shop);
			g.SetActive(false);
		});
	}

	/// <summary>A card: its face, count, lock and crack halves; the in-level card takes presses.</summary>
	static GameObject Card(string name, CardType type, bool pressable)
	{
		return Make.Prefab(name, g =>
		{
			// Only the pressable card gets a 120 by 160 collider to catch presses.
			if (pressable) g.AddComponent<BoxCollider>().size = new Vector3(120, 160, 1);
			CardControl cc = g.AddComponent<CardControl>();
			cc.cardType = type;
			// Fire cards map to FIRE_FORCE; every other card type maps to LIGHTNING_BEAM.
			cc.pType = type == CardType.FIRE_CARD ? PowerupType.FIRE_FORCE : PowerupType.LIGHTNING_BEAM;
			cc.main = Tex("CardFace", g.transform, 0, 0, 120, 160);
			// The face shows the card's own named texture in place of the CardFace one Tex gave
			// it.
			cc.main.mainTexture = Make.Tex(name);
			cc.visuals = Tex("Visuals", g.transform, 0, 0, 120, 160);
			cc.cardLabelHolder = Make.Obj("CountHolder", g.transform, 0, -70);
			cc.cardCountLabel = Make.Label("CardCount", cc.cardLabelHolder.transform);
			cc.cardCount = Make.Text("CardCountText", cc.cardLabelHolder.transform);
			GameObject buy = Make.Button("BuyCard", g.transform, 0, -70, 100, 40);
			cc.buyCardButton = buy.AddComponent<PowerupBuyButton>();
			buy.SetActive(false);
			cc.lockedCard = Tex("Lock", g.transform, 0, 0, 120, 160);
			cc.lockedCard.gameObject.SetActive(false);
			cc.crackedCardLeft = Tex("CrackLeft", g.transform, -30, 0, 60, 160);
			// The crack halves fly apart from ±30 to ±200 along x.
			TPos(cc.crackedCardLeft.gameObject, new Vector3(-30, 0, 0), new Vector3(-200, 0, 0));
			cc.crackedCardRight = Tex("CrackRight", g.transform, 30, 0, 60, 160);
			TPos(cc.crackedCardRight.gameObject, new Vector3(30, 0, 0), new Vector3(200, 0, 0));
			cc.lockMechanism = Tween<TweenRotation>(Make.Obj("LockMechanism", g.transform));
			cc.lockMechanism.to = new Vector3(0, 0, 90);
			// Both effects come from BuildEffects.
			cc.brightLight = P["brightLight"];
			cc.centerExplode = P["centerExplode"];
			// The root's tilt to 10° is not kept in a field.
			Tween<TweenRotation>(g).to = new Vector3(0, 0, 10);
			Fill(cc);
		});
	}

	static void BuildCardPrefabs()
	{
		// Only baseCard takes presses.
		P["baseCard"] = Card("baseCard", CardType.FIRE_CARD, true);
		P["baseLevelPanelCard"] = Card("baseLevelPanelCard", CardType.FIRE_CARD, false);
		P["fireCard"] = Card("fireCard", CardType.FIRE_CARD, false);
		P["iceCard"] = Card("iceCard", CardType.ICE_CARD, false);
		P["lightningCard"] = Card("lightningCard", CardType.LIGHTNING_CARD, false);
		P["natureCard"] = Card("natureCard", CardType.NATURE_CARD, false);
		P["heartCard"] = Card("heartCard", CardType.HEART_CARD, false);
		P["fireLauncher"] = Launcher<FireCardLauncher>("fireLauncher");
		P["iceLauncher"] = Launcher<IceCardLauncher>("iceLauncher");
		P["lightningLauncher"] = Launcher<LightningCardLauncher>("lightningLauncher");
		P["natureLauncher"] = Launcher<NatureLauncher>("natureLauncher");
		// The heart launcher uses the FireCardLauncher component.
		P["heartLauncher"] = Launcher<FireCardLauncher>("heartLauncher");
	}

	static GameObject Launcher<T>(string name) where T : CardLauncher
	{
		return Make.Prefab(name, g =>
		{
			T l = g.AddComponent<T>();
			l.burstEffect = P["explodeEffect"];
			l.starSparkles = P["explodeEffect"];
			// Only nature and ice launchers get these extra fields.
			if (l is NatureLauncher nl) nl.homingNatureBall = P["homingNatureBall"];
			if (l is IceCardLauncher il) il.snowEffect = P["explodeEffect"];
			Fill(l);
		});
	}

	public const int MapSections = 8;
	/// <summary>
	/// Integer division, so any levels beyond MapSections × LevelsPerSection add no height to a
	/// section.
	/// </summary>
	public const int LevelsPerSection = GameData.MAX_LEVEL / MapSections;
	public const float PlatformSpacing = 1.3f;

	/// <summary>The map's sections, one per 20 levels, and the platform each lays out per level.</summary>
	static void BuildMap()
	{
		P["platform"] = Make.Prefab("Platform", g =>
		{
			g.tag = "Platform";
			g.AddComponent<SpriteRenderer>().sprite = Spr("Platform", 1.2f, 0.6f);
			// A 3D collider, so presses on it go through 3D raycasts.
			g.AddComponent<BoxCollider>().size = new Vector3(1.2f, 0.8f, 0.2f);
			PlatformInfo pi = g.AddComponent<PlatformInfo>();
			pi.levelLabel = Make.Text("LevelNumber", g.transform);
			pi.stars = new GameObject[3];
			// The three stars sit at x -0.3, 0 and 0.3, 0.4 above the platform.
			for (int i = 0; i < 3; i++) pi.stars[i] = SpriteObj("PlatformStar", g.transform, 0.25f, 0.25f, -0.3f + 0.3f * i, 0.4f).gameObject;
			pi.lockIcon = SpriteObj("Lock", g.transform, 0.3f, 0.3f).gameObject;
			pi.currentHighlight = SpriteObj("CurrentLevel", g.transform, 1.4f, 0.8f).gameObject;
			pi.crown = SpriteObj("Crown", g.transform, 0.3f, 0.2f, 0, 0.6f).gameObject;
			g.AddComponent<PlatformName>();
		});
		for (int n = 1; n <= MapSections; n++)
		{
			// Zero-based, while n counts from 1.
			int index = n - 1;
			// The map stops its drag at the lowest section's origin (1 below the camera) and the
			// highest one's (1.3 above), so the first section is pivoted at its foot and the last at
			// its top, to bring levels 1 and 160 into view; the offsets keep the sections joined.
			float h = LevelsPerSection * PlatformSpacing;
			// The pivot is 0 (foot) for section 1, 1 (top) for the last section, and 0.5 (middle)
			// for every other section.
			float pivot = n == 1 ? 0f : n == MapSections ? 1f : 0.5f;
			P["MapSection" + n] = Make.Prefab("MapSection" + n, g =>
			{
				// The rect is 600 by 100·h pixels at 100 per unit, so the sprite is 6 units wide
				// and h units tall.
				g.AddComponent<SpriteRenderer>().sprite = Sprite.Create(Make.Tex("MapSection" + n), new Rect(0, 0, 600, 100 * h), new Vector2(0.5f, pivot), 100f);
				MapSection ms = g.AddComponent<MapSection>();
				ms.platformPrefab = P["platform"];
				ms.sectionIndex = index;
				// Placed above a section: bottom on its top. Placed below one: top on its foot.
				ms.negOffset = h / 2f - pivot * h;
				// Sections 1 and MapSections − 1 get −h/2; all others get 0.
				ms.posOffset = n == 1 || n == MapSections - 1 ? -h / 2f : 0f;
			}, "MapSections/MapSection" + n);
		}
	}
}

/// <summary>Names a map platform after its level ("Platform12"), so that a player can pick it by name.</summary>
public class PlatformName : MonoBehaviour
{
	void Start()
	{
		// The level must be set on PlatformInfo before Start runs. For example, level 12 gives
		// "Platform12".
		name = "Platform" + GetComponent<PlatformInfo>().level;
	}
}
