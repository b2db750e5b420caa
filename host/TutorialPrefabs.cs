/*
 * Builds the tutorial prefabs once and attaches them where the game reads them. The shared
 * dialogue overlay goes to GameController.previewBase, each introduction goes to a level prefab's
 * interactPreviewer keyed by level number, and the cannon tutorial becomes level 1's
 * secondaryInteract. BuildPrefabs puts shared pieces into P first, because the introductions, demo
 * panels and boss prefabs read them while their build callbacks run inside Make.Prefab. Each
 * looping demo is a panel from Demo that holds a TutAnimation subclass, whose fields point at
 * placeholder pictures, spots and effects laid out on its stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static MainPrefabs;

/// <summary>
/// The tutorials shown before a level: the interactive preview (GameController.previewBase) with
/// its guide, the introductions set as the levels' interactPreviewer (a step tutorial, a looping
/// demo panel and the "now you try" stage), the card previews of the free power-up levels and the
/// cannon-phase tutorial (secondaryInteract).
/// </summary>
public static class TutorialPrefabs
{
	/// <summary>
	/// Maps a level number to its introduction prefab; Build copies every entry onto the matching
	/// level.
	/// </summary>
	static readonly Dictionary<int, GameObject> previewers = new Dictionary<int, GameObject>();
	static GameObject previewBase, cannonTutorial;

	/// <summary>Builds the prefabs once; sets them on the level prefabs and on GameController.</summary>
	public static void Build(GameController gc)
	{
		// previewBase doubles as the built-once marker, so later calls only reassign the cached
		// prefabs.
		if (previewBase == null) BuildPrefabs();
		gc.previewBase = previewBase;
		foreach (KeyValuePair<int, GameObject> kv in previewers)
			Level(kv.Key).interactPreviewer = kv.Value;
		// The first block-drop level also explains its cannon phase.
		Level(1).secondaryInteract = cannonTutorial.GetComponent<HBTutorial>();
	}

	static LevelControl Level(int n)
	{
		// Loads by level number, so Level(1) reads the resource Levels/Level1ngen; the result is
		// cast to GameObject before its LevelControl is taken.
		return ((GameObject)Resources.Load("Levels/Level" + n + "ngen")).GetComponent<LevelControl>();
	}

	static void BuildPrefabs()
	{
		previewBase = Preview();
		// These shared pieces must be in P before the demos and intros below, whose callbacks read
		// them straight away.
		P["demoPop"] = Effect("demoPop", 0.5f);
		P["demoDot"] = Make.Prefab("demoDot", g => Tex("Dot", g.transform, 0, 0, 12, 12));
		P["demoHoming"] = Make.Prefab("demoHoming", g => Tex("Homing", g.transform, 0, 0, 30, 30));
		P["introBacking"] = Make.Prefab("introBacking", g =>
		{
			UITexture t = g.AddComponent<UITexture>();
			t.mainTexture = Make.Tex("IntroBacking");
			t.width = 720;
			t.height = 1280;
			// Alpha starts at zero, so the backing is invisible until its alpha tween runs.
			t.alpha = 0f;
			TAlpha(g, 0f, 0.6f, 0.4f);
		});
		P["walrusPenguinShow"] = Make.Prefab("walrusPenguinShow", g => Tex("WalrusPenguin", g.transform, 220, -300, 160, 160));

		GameObject tap = Make.Prefab("tapToTry", g =>
		{
			TapInteractData d = g.AddComponent<TapInteractData>();
			// The single string after the array becomes a one-element text2.
			Lines(d, new[] { "Now you try!", "Aim and fire at the new bubbles." }, "Nice shot!");
			d.mainBubble = d.leftBubble = d.rightBubble = P["blueBlock"];
		});
		GameObject dropDown = Make.Prefab("dropDownIntro", g =>
		{
			DropDownIntroduction d = g.AddComponent<DropDownIntroduction>();
			d.basePowerupIntro = Tutorial<HBTutorial>("dropDownIntroSteps", "", DialogueNode.EndsOn.TAP,
				"Welcome! Pop the bubbles before they reach the line.", "Each move the bubbles drop a row.");
			d.animatedPowerup = DropDownDemo();
			d.backingPanelTween = P["introBacking"];
			d.walrusPenguinShow = P["walrusPenguinShow"];
			// Links the tap-to-try prefab built just above, so tap must be created first.
			d.tid = tap;
			// The tap stage's bubbles count toward the level's target (GameController.startLevel).
			d.mainBubble = d.leftBubble = d.rightBubble = P["blueBlock"];
		});
		previewers[1] = dropDown;

		// Each demo panel is built first as the argument, then wrapped by Simple along with the
		// shared backing.
		previewers[2] = Simple("bounceIntro", BounceDemo());
		previewers[6] = Simple("nonStopIntro", NonStopDemo());
		previewers[7] = Simple("rocketIntro", RocketDemo());
		previewers[9] = Simple("iceIntro", IceDemo());
		previewers[16] = Simple("grapeIntro", GrapeDemo());
		previewers[65] = Simple("jamIntro", JamDemo());
		previewers[120] = Simple("dragonIntro", DragonDemo());

		// The power-up is free on its unlock level (PowerupButton), where its card preview teaches it.
		previewers[GameData.fireUnlock + 1] = CardPreview("firePreview", CardType.FIRE_CARD,
			"The fire penguin is here!", "It burns the bubbles around the one it hits.", "Tap it below to try it for free.");
		// As with the fire preview, the key is one past the unlock value; an indexer assignment
		// that lands on a key already used here replaces that prefab.
		previewers[GameData.lightningUnlock + 1] = CardPreview("lightningPreview", CardType.LIGHTNING_CARD,
			"The electric penguin is here!", "Its lightning strikes a whole row.", "Tap it below to try it for free.");

		// Boss intros run a step tutorial and set dontDoAnim, and supply no demo panel.
		previewers[20] = Boss("bossIntro20", "A boss! It sends bubbles down at you.", "Pop its bubbles to hurt it.");
		previewers[80] = Boss("bossIntro80", "Another boss, a stronger one.", "Keep its bubbles off the line!");

		// Built as its own prefab rather than as a previewers entry; Build attaches its HBTutorial
		// to level 1.
		cannonTutorial = Tutorial<HBTutorial>("cannonTutorial", "", DialogueNode.EndsOn.TAP,
			"All the blocks are down: the cannons come!", "Pop the platforms before the time runs out.");
	}

	/// <summary>
	/// Both kinds of tutorial share these settings: the penguin character and the normal guide
	/// type.
	/// </summary>
	static void Lines(InteractData d, string[] text, params string[] text2)
	{
		d.text = text;
		d.text2 = text2;
		d.penguinCharacter = true;
		d.guideType = GuideType.NORMAL;
	}

	/// <summary>The dialogue overlay: the guide flies in beside the text box, covers behind, the hand for card previews.</summary>
	static GameObject Preview()
	{
		return Make.Prefab("InteractPreview", g =>
		{
			InteractPreview ip = g.AddComponent<InteractPreview>();
			ip.penguinTexture = Make.Tex("GuidePenguin");
			ip.walrusTexture = Make.Tex("GuideWalrus");
			ip.backgroundAlphaCutout = Cover("CoverCutout", g.transform);
			ip.backgroundAlphaFull = Cover("CoverFull", g.transform);
			GameObject panel = Make.Obj("PreviewPanel", g.transform);
			ip.panelTween = TPos(panel, new Vector3(0, -300, 0), Vector3.zero);
			GameObject box = Tex("TextBox", panel.transform, 60, -300, 460, 160).gameObject;
			ip.textBoxScale = TScale(box, Vector3.zero, Vector3.one, 0.25f);
			// Starts shrunk to zero, so the text box stays hidden until its scale tween runs.
			box.transform.localScale = Vector3.zero;
			ip.text = Make.Text("PreviewText", box.transform);
			UITexture guide = Tex("TutorialGuide", panel.transform, -240, -300, 140, 140);
			ip.characterTex = guide;
			TutorialGuide tg = guide.gameObject.AddComponent<TutorialGuide>();
			// The guide's fly tween runs between x -600 and its seat at -240, on the text box's
			// row at y -300.
			tg.flyOutTween = TPos(guide.gameObject, new Vector3(-600, -300, 0), new Vector3(-240, -300, 0), 0.5f);
			// The card spot sits 80 units below the guide's resting place.
			tg.cardSpot = new Vector3(-240, -380, 0);
			tg.talkTween = TScale(guide.gameObject, Vector3.one * 1.1f, Vector3.one, 0.2f);
			ip.tutGuide = tg;
			// A nested Prefab call; Make.Prefab's saved flag keeps the outer build flagged while
			// it runs.
			ip.handPointerOne = Make.Prefab("HandPointer", h => Tex("Hand", h.transform, 0, 0, 80, 80));
			ip.handPointerTwo = Make.Obj("HandSpot", g.transform, -250, -500);
			GameObject cover = Tex("CardRevealCover", g.transform, 0, 0, 720, 1280).gameObject;
			cover.GetComponent<UITexture>().alpha = 0f;
			TAlpha(cover, 0f, 0.5f);
			ip.cardRevealCoverInst = cover;
		});
	}

	static TweenAlpha Cover(string name, Transform parent)
	{
		UITexture t = Tex(name, parent, 0, 0, 720, 1280);
		t.alpha = 0f;
		// Each cover starts inactive at zero alpha, with a TweenAlpha returned for the overlay to
		// hold.
		t.gameObject.SetActive(false);
		return TAlpha(t.gameObject, 0f, 0.6f);
	}

	static GameObject Simple(string name, GameObject demo)
	{
		return Make.Prefab(name, g =>
		{
			SimpleStandardIntroduction s = g.AddComponent<SimpleStandardIntroduction>();
			s.animatedPowerup = demo;
			s.backingPanelTween = P["introBacking"];
		});
	}

	static GameObject CardPreview(string name, CardType type, params string[] lines)
	{
		return Make.Prefab(name, g =>
		{
			InteractData d = g.AddComponent<InteractData>();
			// The caller's lines become the first text; the two closing lines are the same for
			// every card preview.
			Lines(d, lines, "Well done!", "Power-ups wait in the bar below.");
			d.cardPreview = true;
			d.cardType = type;
			d.coverFull = true;
		});
	}

	static GameObject Boss(string name, params string[] lines)
	{
		return Make.Prefab(name, g =>
		{
			BossIntroduction b = g.AddComponent<BossIntroduction>();
			b.basePowerupIntro = Tutorial<HBTutorial>(name + "Steps", "", DialogueNode.EndsOn.TAP, lines);
			b.backingPanelTween = P["introBacking"];
			b.walrusPenguinShow = P["walrusPenguinShow"];
			b.dontDoAnim = true;
		});
	}

	// ---- the looping demo panels ----

	/// <summary>A demo panel: a scale tween to close it, its title, a stage for the loop and the button that ends it.</summary>
	static GameObject Demo<T>(string name, string title, Action<T, Transform> stage) where T : TutAnimation
	{
		return Make.Prefab(name, g =>
		{
			// Every panel sits 80 units up at 620 by 760, with its title near the top at 330 and
			// its button at -320.
			g.transform.localPosition = new Vector3(0, 80, 0);
			UITexture back = g.AddComponent<UITexture>();
			back.mainTexture = Make.Tex(name);
			back.width = 620;
			back.height = 760;
			TScale(g, Vector3.zero, Vector3.one, 0.4f);
			Make.Text("DemoTitle", g.transform, title, 0, 330);
			T anim = g.AddComponent<T>();
			// A fresh stage object is made for each panel and handed to the callback, which places
			// that demo's pieces under it.
			stage(anim, Make.Obj("Stage", g.transform).transform);
			GameObject ok = Make.Button("GotIt", g.transform, 0, -320, 200, 70);
			// NGUI's EventDelegate binds by method name, so renaming notifyButtonPressed in the
			// animation class breaks the button without any compile error.
			ok.AddComponent<UIButton>().onClick.Add(new EventDelegate(anim, "notifyButtonPressed"));
			Make.Label("Text", ok.transform, "GOT IT!");
		});
	}

	static GameObject Pic(string name, Transform parent, float x, float y, bool active = true)
	{
		// Every picture is a 60 by 60 texture; inactive ones start hidden.
		GameObject g = Tex(name, parent, x, y, 60, 60).gameObject;
		g.SetActive(active);
		return g;
	}

	static GameObject[] Spots(Transform parent, params float[] xy)
	{
		// Values pair as x,y; integer division drops an odd trailing value, so eight values give
		// four spots and IceDemo's fourteen give seven.
		GameObject[] spots = new GameObject[xy.Length / 2];
		for (int i = 0; i < spots.Length; i++) spots[i] = Make.Obj("Spot" + i, parent, xy[2 * i], xy[2 * i + 1]);
		return spots;
	}

	/// <summary>The dotted aim line; its parent is where the demo's pops appear.</summary>
	static AimAssist Aim(Transform parent)
	{
		AimAssist a = Make.Add<AimAssist>("AimAssist", parent);
		a.dotObj = P["demoDot"];
		a.dotList = new List<GameObject>();
		a.origPos = new List<Vector3>();
		a.spacing = 40f;
		a.speed = 0.2f;
		return a;
	}

	static GameObject DropDownDemo()
	{
		return Demo<DropDownAnimation>("dropDownDemo", "BLOCK DROP", (a, s) =>
		{
			a.penguin = Pic("Penguin", s, 0, -220);
			a.aimAssist = Aim(s);
			GameObject board = Make.Obj("Board", s);
			// The bubbles are children of the board, so this tween between its rest position and
			// 40 units lower moves both of them together.
			a.dropDown = TPos(board, Vector3.zero, new Vector3(0, -40, 0));
			a.bubbleOne = Pic("BubbleOne", board.transform, -120, 160);
			a.bubbleTwo = Pic("BubbleTwo", board.transform, 120, 160);
			a.bubblePop = P["demoPop"];
			// The first spot matches BubbleOne's position, and the second and fourth lie on the
			// penguin's row at y -220.
			a.moveToLocs = Spots(s, -120, 160, -200, -220, 120, 120, 0, -220);
			a.leftSpin = Pic("LeftSpin", s, -60, -160);
			// The right spin image starts inactive while the left one shows.
			a.rightSpin = Pic("RightSpin", s, 60, -160, false);
		});
	}

	static GameObject BounceDemo()
	{
		return Demo<BounceTipAnimation>("bounceDemo", "BOUNCE SHOTS", (a, s) =>
		{
			a.penguin = Pic("Penguin", s, 0, -220);
			a.aimAssist = Aim(s);
			a.moveToLocs = Spots(s, -260, 40, 100, 200);
			// The watermelon sits on the second spot, at 100, 200.
			a.bubbleOne = Pic("Watermelon", s, 100, 200);
			a.bubbleTwo = Pic("BubbleTwo", s, 160, 140);
			a.watermelonPop = P["demoPop"];
			a.bubblePop = P["demoPop"];
			a.rowClearEffect = P["demoHoming"];
		});
	}

	static GameObject NonStopDemo()
	{
		return Demo<NonStopAnimation>("nonStopDemo", "NON-STOP", (a, s) =>
		{
			a.penguin = Pic("Penguin", s, 0, -220);
			a.nPenguin = Pic("NextPenguin", s, -120, -240);
			a.aimAssist = Aim(s);
			a.moveToLocs = Spots(s, 120, -240, 220, -240);
			// The brows tween between y 200 and 215.
			a.walrusEyeBrows = TPos(Pic("WalrusBrows", s, 0, 200), new Vector3(0, 200, 0), new Vector3(0, 215, 0), 0.2f);
		});
	}

	static GameObject RocketDemo()
	{
		return Demo<RocketIntroAnimation>("rocketDemo", "ROCKETEER", (a, s) =>
		{
			a.penguin = Pic("Penguin", s, 0, -220);
			a.aimAssist = Aim(s);
			a.moveToLocs = Spots(s, 0, 100, 0, -220);
			a.bubbleOne = Pic("BubbleOne", s, 0, 100);
			a.bubblePop = P["demoPop"];
			a.rocketPeng = Pic("RocketPenguin", s, 0, 160);
			a.rocketLocs = Spots(s, -120, 240, 120, 300);
			a.maxMove = 12f;
			a.leftSpin = Pic("LeftSpin", s, -60, -160);
		});
	}

	static GameObject IceDemo()
	{
		return Demo<IceRevealAnimation>("iceDemo", "BREAK THE ICE", (a, s) =>
		{
			a.penguin = Pic("Penguin", s, 0, -220);
			a.aimAssist = Aim(s);
			a.moveToLocs = Spots(s, -150, 100, -200, -220, 150, 100, 0, -220, 0, 200, 0, -220, 240, 300);
			a.bubbleOne = Pic("BubbleOne", s, -150, 100);
			a.bubbleTwo = Pic("BubbleTwo", s, 150, 100);
			a.bubbleThree = Pic("BubbleThree", s, 0, 200);
			a.bubblePop = P["demoPop"];
			a.yellowPeng = Pic("YellowPenguin", s, 0, 250);
			a.yellowPengBurst = P["demoPop"];
			// The rescue counter starts at 0/1.
			a.counterText = Make.Text("Rescued", s, "0/1", 220, 300);
			a.leftSpin = Pic("LeftSpin", s, -60, -160);
			a.rightSpin = Pic("RightSpin", s, 60, -160, false);
			// RightSpin and TopSpin start inactive; only LeftSpin shows at first.
			a.topSpin = Pic("TopSpin", s, 0, -140, false);
		});
	}

	static GameObject GrapeDemo()
	{
		return Demo<GrapeBubbleAnimation>("grapeDemo", "GRAPE BUBBLES", (a, s) =>
		{
			a.penguin = Pic("Penguin", s, 0, -220);
			a.aimAssist = Aim(s);
			a.moveToLocs = Spots(s, 0, 100, 0, -220);
			a.bubbleOne = Pic("Grape", s, 0, 100);
			a.bubbleTwo = Pic("BubbleTwo", s, -80, 100);
			a.bubbleThree = Pic("BubbleThree", s, 80, 100);
			// The count is a child of bubbleThree, so it moves and hides with that picture.
			a.bubbleThreeText = Make.Text("Count", a.bubbleThree.transform, "10");
			a.bubbleFour = Pic("BubbleFour", s, 0, 180);
			a.bubblePop = P["demoPop"];
			a.grapeBubblePop = P["demoPop"];
			a.leftSpin = Pic("LeftSpin", s, -60, -160);
		});
	}

	static GameObject JamDemo()
	{
		return Demo<JamMachineAnimation>("jamDemo", "JAM MACHINE", (a, s) =>
		{
			a.penguin = Pic("Penguin", s, 0, -220);
			a.aimAssist = Aim(s);
			a.moveToLocs = Spots(s, 0, 100, 0, -220);
			a.bubbleOne = Pic("JamMachine", s, 0, 100);
			a.jamMachineText = Make.Text("Count", a.bubbleOne.transform, "5");
			a.jbr = a.bubbleOne.AddComponent<JamBladeRotator>();
			a.jbr.spinSpeed = 2f;
			a.jbr.speedMod = 8f;
			// A straight ramp from 0 to 1 over one unit of time.
			a.jbr.speedUpCurve = AnimationCurve.Linear(0, 0, 1, 1);
			// The jam bubbles are built before the spreaders because each spreader's tween target
			// is read from the matching bubble's position.
			a.jamBubbles = new[] { Pic("Jam1", s, -120, 200, false), Pic("Jam2", s, 0, 240, false), Pic("Jam3", s, 120, 200, false) };
			a.jamSpreaders = new TweenPosition[3];
			// All three spreaders start hidden at the machine's spot, 0, 100, and tween toward jam
			// bubbles 1 to 3 in order, taking index i from both arrays.
			for (int i = 0; i < 3; i++)
				a.jamSpreaders[i] = TPos(Pic("Spreader" + (i + 1), s, 0, 100, false), new Vector3(0, 100, 0), a.jamBubbles[i].transform.localPosition, 0.3f);
			a.leftSpin = Pic("LeftSpin", s, -60, -160);
		});
	}

	static GameObject DragonDemo()
	{
		return Demo<DragonFireBubbleAnimation>("dragonDemo", "DRAGON FIRE", (a, s) =>
		{
			a.penguin = Pic("Penguin", s, 0, -220);
			a.aimAssist = Aim(s);
			a.moveToLocs = Spots(s, 0, 100, 0, -220);
			a.bubbleOne = Pic("DragonBubble", s, 0, 100);
			a.otherBubbles = new[] { Pic("Other1", s, -160, 160), Pic("Other2", s, 160, 160), Pic("Other3", s, -100, 260), Pic("Other4", s, 100, 260) };
			a.bubblePop = P["demoPop"];
			a.dragonHoming = P["demoHoming"];
			// The flames start hidden on the dragon bubble's spot.
			a.dragonFlames = Pic("DragonFlames", s, 0, 100, false);
			a.leftSpin = Pic("LeftSpin", s, -60, -160);
		});
	}
}
