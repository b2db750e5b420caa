using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelPlayTests : GameTest
{
	static GameController Game => GameController.getGameController();
	readonly System.Text.StringBuilder trace = new System.Text.StringBuilder();

	/// <summary>The HUD after a shot, for the message of a long play that fails.</summary>
	void Note()
	{
		trace.AppendLine(string.Join(" | ", new[] { "LevelLabel", "Points", "BubbleCount", "CannonCount", "PenguinsRescued", "FailText" }.Select(Text)) + " | t=" + Time.time);
	}

	/// <summary>
	/// Earlier levels saved as played and the map's tutorials seen; taps the level's platform, then
	/// PLAY. The level panel reseeds Random (friends' scores), so the seed is set after it opens.
	/// </summary>
	void StartFromMap(int level, int seed = 1)
	{
		for (int i = 0; i < level - 1; i++) PlayerPrefs.SetInt("Level" + i, 1);
		foreach (string key in new[] { "HouseBuilderTutDone", "SecondaryHouseTutDone", "RatingDone", GameData.BOSS_40_TUT })
			PlayerPrefs.SetString(key, "true");
		Load("Main");
		Player.Wait(2);
		Assert.True(Player.Press("Platform" + level));
		Player.Wait(1);
		Random.InitState(seed);
		Assert.True(Player.Press("PlayButton"));
	}

	void Aim(Vector3 world)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(world);
		Player.Touch(s.x, s.y);
		Player.Move(s.x, s.y);
	}

	void Shoot(Vector3 world)
	{
		Aim(world);
		Player.Release();
		Player.Wait(0.1f);
	}

	void ShootAt(GameObject target)
	{
		Assert.True(target != null, "a piece to aim at");
		Shoot(target.transform.position);
	}

	/// <summary>Waits until the launcher takes aim again (at most 30 s of game time), or the level is over.</summary>
	bool WaitForAim()
	{
		for (float t = 0; t < 30 && !Game.touchOpen && !Game.gameOver; t += 0.25f) Player.Wait(0.25f);
		return Game.touchOpen;
	}

	/// <summary>The lowest board piece over the play area: where a player aims to keep the board off the line.</summary>
	static GameObject Lowest()
	{
		return Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<Box>() != null && g.GetComponentInChildren<Collider2D>() != null
				&& g.transform.position.y > -3 && g.transform.position.y < 5 && Mathf.Abs(g.transform.position.x) < 2.6f)
			.OrderBy(g => g.transform.position.y).ThenBy(g => g.transform.position.x).FirstOrDefault();
	}

	/// <summary>On a fixed board a player frees the lowest stuck penguin first, then clears the lowest block.</summary>
	static GameObject Target()
	{
		GameObject penguin = Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<FatPenguin>() != null
				&& g.transform.position.y > -3 && InView(g))
			.OrderBy(g => g.transform.position.y).FirstOrDefault();
		return penguin ?? Lowest();
	}

	static Dictionary<GameObject, int> Counts()
	{
		return Engine.Objects.Where(g => g.activeInHierarchy && g.name == "Count" && g.transform.parent.GetComponent<Box>() != null
				&& int.TryParse(Commands.TextOf(g), out _) && InView(g))
			.ToDictionary(g => g, g => int.Parse(Commands.TextOf(g)));
	}

	static List<GameObject> PiecesOnScreen()
	{
		return Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<Box>() != null && InView(g)).ToList();
	}

	static List<GameObject> OnScreen(string name)
	{
		return Engine.Objects.Where(g => g.activeInHierarchy && g.name == name && InView(g)).ToList();
	}

	static bool InView(GameObject g)
	{
		Vector3 v = Camera.main.WorldToViewportPoint(g.transform.position);
		return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
	}

	static string CountOn(GameObject g)
	{
		Transform count = g.transform.Find("Count");
		return count != null ? Commands.TextOf(count.gameObject) : null;
	}

	void Shots(int n, System.Func<GameObject> target)
	{
		for (int shot = 0; shot < n && WaitForAim(); shot++)
		{
			GameObject t = target();
			Shoot(t != null ? t.transform.position : new Vector3(0, 2, 9));
			Player.Wait(1);
		}
	}

	/// <summary>The pieces on the board at one row's height, left to right: name, and count if it shows one.</summary>
	static string BoardRow(float y)
	{
		return string.Join(" ", GameObject.Find("Board").GetComponentsInChildren<Transform>()
			.Where(t => t.parent != null && t.parent.name == "Board" && Mathf.Abs(t.position.y - y) < 0.1f && t.GetComponent<SpriteRenderer>() != null)
			.OrderBy(t => t.position.x)
			.Select(t => t.name.Replace("(Clone)", "") + (CountOn(t.gameObject) != null ? "@" + CountOn(t.gameObject) : "")));
	}

	[Fact]
	public void BlockDropLevelPlaysFromFirstAimToTheWin()
	{
		StartFromMap(4, 4);
		Player.Wait(5);
		Assert.Equal("MOVES: 21", Text("LevelLabel"));
		Assert.Equal("0/18", Text("BubbleCount"));
		Assert.Equal("0", Text("Points"));

		// Aiming shows the dotted line; a flat bank shot off the walls fires the bird up from the launcher.
		GameObject first = Counts().Keys.First().transform.parent.gameObject;
		float firstY = first.transform.position.y;
		Aim(first.transform.position);
		Assert.NotEmpty(Look("AimDot").Trim());
		Aim(new Vector3(2.5f, -3.6f, 9f));
		Player.Release();
		Player.Wait(0.3f);
		Assert.Contains(Engine.Objects, g => g.name == "blueBird(Clone)" && g.transform.position.y > -3.5f);
		Assert.Equal("MOVES: 20", Text("LevelLabel"));
		// Its bounces made the hype text, shown for a moment; the block it hit popped and scored;
		// the board dropped a row and a new row came in at the top.
		string hype = null;
		for (float t = 0; t < 30 && !Game.touchOpen; t += 0.1f, Player.Wait(0.1f)) hype = Text("HypeText") ?? hype;
		Assert.Equal("GREAT!", hype);
		Assert.Equal("1/18", Text("BubbleCount"));
		Assert.Equal("100", Text("Points"));
		Assert.True(Lowest().transform.position.y < firstY - 0.7f);
		Assert.Contains(Counts().Keys, c => Mathf.Abs(c.transform.position.y - firstY) < 0.1f);
		bool lowered = false, cannons = false, starLit = false;
		for (int shot = 0; shot < 40 && GameObject.Find("ResultTitle") == null; shot++)
		{
			if (!WaitForAim()) break;
			Dictionary<GameObject, int> before = Counts();
			ShootAt(Lowest());
			Note();
			for (int i = 0; i < 16 && !Game.touchOpen; i++)
			{
				Player.Wait(0.25f);
				lowered |= before.Any(kv => kv.Key != null && kv.Key.activeInHierarchy && int.TryParse(Commands.TextOf(kv.Key), out int now) && now < kv.Value);
			}
			cannons |= Text("CannonCount") != null && Look("cannonPiece").Length > 0;
			starLit |= GameObject.Find("Star1").GetComponent<UITexture>().mainTexture.name == "fullStar";
		}
		Assert.True(lowered, "a hit lowered a block's count without popping it");
		Assert.True(starLit, "the score lit the first star");
		Assert.True(cannons, "every block popped brought the cannon platforms");
		Player.Wait(6);
		Assert.True("LEVEL 4\nCOMPLETE!" == Text("ResultTitle"), trace.ToString() + Look());
		Assert.Equal("7/7", Text("CannonCount"));
	}

	[Theory]
	[InlineData(15, "rocket")]
	[InlineData(13, "non-stop with side cannons")]
	[InlineData(10, "climbing")]
	[InlineData(60, "cloud boss")]
	[InlineData(40, "seal boss")]
	[InlineData(17, "breakable ice")]
	[InlineData(18, "robo")]
	[InlineData(8, "orange penguin")]
	[InlineData(11, "auto cannon")]
	public void EachModesLevelStartsFromTheMapAndPlaysInItsMode(int level, string mode)
	{
		StartFromMap(level);
		Assert.True(WaitForAim(), mode);
		switch (mode)
		{
			case "rocket":
			{
				// The rocket penguin climbs through the cells its column opens; the counter shows the rows left.
				TMPro.TextMeshPro distance = GameObject.Find("RocketDistance").GetComponentInChildren<TMPro.TextMeshPro>();
				Assert.Equal("13", distance.text);
				Assert.Null(GameObject.Find("BaseLine"));
				GameObject rocket = OnScreen("rocketPenguin(Clone)").Single();
				float y = rocket.transform.position.y;
				System.Func<GameObject> above = () => Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<Box>() != null && Mathf.Abs(g.transform.position.x - rocket.transform.position.x) < 0.3f
					&& g.transform.position.y > rocket.transform.position.y).OrderBy(g => g.transform.position.y).FirstOrDefault();
				// Each shot up its column: the rocket stays on the board and climbs.
				for (int shot = 0; shot < 2; shot++)
				{
					Assert.True(Game.touchOpen);
					Shots(1, above);
					Player.Wait(2);
					Assert.True(InView(rocket) && rocket.transform.position.y > y + 0.5f, "shot " + shot + ": " + rocket.transform.position);
					y = rocket.transform.position.y;
				}
				Assert.True(int.Parse(distance.text) < 13, distance.text);
				break;
			}
			case "non-stop with side cannons":
			{
				// No moves: the side cannons at the edges fire blocks across the board without any shot,
				// and shots pop them.
				Assert.Null(Text("LevelLabel"));
				Assert.Equal(4, Engine.Objects.Count(g => g.name.EndsWith("SideCannon(Clone)")));
				Assert.Equal("0/20", Text("BubbleCount"));
				Player.Wait(4);
				Assert.Contains(OnScreen("blueBlock(Clone)"), b => Mathf.Abs(b.transform.position.x) < 2f);
				// Each shot varies around the cannon's speed, which stays as it was set.
				Assert.All(Engine.Objects.Where(g => g.name.EndsWith("SideCannon(Clone)")), g => Assert.Equal(100f, g.GetComponent<SideCannon>().acrossSpeed));
				Shots(3, Lowest);
				Player.Wait(2);
				Assert.NotEqual("0/20", Text("BubbleCount"));
				break;
			}
			case "climbing":
			{
				// The penguin flies from the launcher onto the bubble above and hangs there; the view climbs with it.
				GameObject bubble = OnScreen("climbingBubble(Clone)").Single();
				Assert.Single(OnScreen("greenClimbingPenguin(Clone)"));
				Assert.Equal(0f, Camera.main.transform.position.y);
				Shoot(bubble.transform.position);
				Player.Wait(2);
				Assert.True(Camera.main.transform.position.y > 1);
				Assert.Null(GameObject.Find("ResultTitle"));
				// Shot 2 aims from the bubble through the penguin, which goes round it: released on
				// top, it rises onto a bubble coming down, and the bubble it left counts.
				GameObject penguin = OnScreen("greenClimbingPenguin(Clone)").Single();
				Player.Touch(360, 1100);
				for (float t = 0; t < 4 && (Mathf.Abs(penguin.transform.position.x - bubble.transform.position.x) > 0.15f
					|| penguin.transform.position.y < bubble.transform.position.y); t += 0.02f) Player.Wait(0.02f);
				float y = penguin.transform.position.y;
				Player.Release();
				Player.Wait(0.5f);
				Assert.True(penguin.transform.position.y > y + 1);
				Assert.Equal("1/10", Text("BubbleCount"));
				Player.Wait(3);
				Assert.NotNull(penguin.GetComponentInParent<ClimbingBubble>());
				break;
			}
			case "cloud boss":
			case "seal boss":
			{
				// The boss comes down with its count; the cloud walrus takes hits itself, while the
				// seal's circle shields it and the shots go on its cannon arms.
				Player.Wait(1.5f);
				GameObject boss = OnScreen(mode == "cloud boss" ? "cloudBoss(Clone)" : "sealBoss(Clone)").Single();
				Assert.Equal(mode == "cloud boss" ? "70" : "55", CountOn(boss));
				List<GameObject> arms = OnScreen("CannonArm");
				if (mode == "seal boss")
				{
					// The arms' bubbles fall towards the line.
					Player.Wait(3);
					Transform pink = OnScreen("pinkBlock(Clone)").First().transform;
					float y = pink.position.y;
					Player.Wait(1);
					Assert.True(pink.position.y < y - 0.1f);
				}
				Shots(3, Lowest);
				if (mode == "cloud boss")
				{
					Assert.True(int.Parse(CountOn(boss)) < 70);
					// The walrus patrols: it crosses the board and turns at the side.
					List<float> xs = new List<float>();
					for (int i = 0; i < 20; i++, Player.Wait(0.1f)) xs.Add(boss.transform.position.x);
					float[] steps = xs.Zip(xs.Skip(1), (a, b) => b - a).Where(d => Mathf.Abs(d) > 0.01f).ToArray();
					Assert.True(xs.Max() - xs.Min() > 2 && steps.Zip(steps.Skip(1), (a, b) => a * b < 0).Any(turn => turn), string.Join(" ", xs));
				}
				else
				{
					Assert.Equal(3, arms.Count);
					Assert.Equal("55", CountOn(boss));
					Assert.Contains(arms, a => a == null || int.Parse(CountOn(a)) < 10);
				}
				break;
			}
			case "breakable ice":
			{
				// Ice covers the board and hides a penguin; pops under the ice break it.
				int ice = OnScreen("breakableIce(Clone)").Count;
				Assert.Single(OnScreen("yelloPeng(Clone)"));
				Assert.Equal("0/2", Text("PenguinsRescued"));
				Shots(3, Lowest);
				Assert.True(OnScreen("breakableIce(Clone)").Count < ice);
				break;
			}
			case "robo":
			{
				// A network of nodes and wires runs from two cores; a core that goes takes its network.
				Assert.Equal(2, OnScreen("matrixCore(Clone)").Count);
				int nodes = OnScreen("matrixNode(Clone)").Count;
				Shots(3, Lowest);
				Assert.Single(OnScreen("matrixCore(Clone)"));
				Assert.True(OnScreen("matrixNode(Clone)").Count < nodes);
				break;
			}
			case "orange penguin":
			{
				// Orange penguins are shot in place of the blue birds.
				Assert.Single(OnScreen("orangePenguin(Clone)"));
				Assert.Empty(OnScreen("blueBird(Clone)"));
				Shots(2, Lowest);
				Assert.NotEqual("0/18", Text("BubbleCount"));
				Assert.Empty(OnScreen("blueBird(Clone)"));
				break;
			}
			case "auto cannon":
			{
				// The cannon sweeps by itself and aims the shot wherever the player taps.
				Transform cannon = OnScreen("autoCannon(Clone)").Single().transform;
				Quaternion turn = cannon.rotation;
				Player.Wait(0.5f);
				Assert.NotEqual(turn, cannon.rotation);
				Shots(2, () => null);
				Assert.NotEqual("0/18", Text("BubbleCount"));
				// Back at the cannon, not where they landed.
				Assert.True(WaitForAim());
				Assert.All(OnScreen("blueBird(Clone)"), b => Assert.Equal(cannon.position.x, b.transform.position.x, 1));
				break;
			}
		}
	}

	[Fact]
	public void FireAndElectricPenguinsBlastTheBoardAndBouncesFillTheChargeMeter()
	{
		PlayerPrefs.SetInt("FirePowerupCount", 1);
		PlayerPrefs.SetInt("LightningPowerupCount", 1);
		StartFromMap(73);
		Assert.True(WaitForAim());
		Assert.Equal("1", CountOn(GameObject.Find("FirePowerup")));
		Assert.Equal("1", CountOn(GameObject.Find("LightningPowerup")));

		// A press arms the penguin at the launcher; its shot blasts the blocks around the one it hits.
		foreach (string power in new[] { "Fire", "Lightning" })
		{
			int points = int.Parse(Text("Points"));
			int blocks = PiecesOnScreen().Count;
			Player.Press(power + "Powerup");
			Player.Wait(0.5f);
			string penguin = power == "Fire" ? "firePenguin(Clone)" : "electricPenguin(Clone)";
			Assert.Single(OnScreen(penguin));
			ShootAt(Lowest());
			Player.Wait(1);
			Assert.Empty(OnScreen(penguin));
			Assert.NotEmpty(OnScreen("parachutePenguin(Clone)"));
			Assert.True(int.Parse(Text("Points")) >= points + 4000);
			Assert.True(PiecesOnScreen().Count < blocks - 2);
			// Spent: the count is 0 (and saved), and the button offers to buy one.
			Assert.Equal("0", CountOn(GameObject.Find(power + "Powerup")));
			Assert.Equal(0, PlayerPrefs.GetInt(power + "PowerupCount"));
			Assert.NotNull(GameObject.Find("Buy" + power + "Powerup"));
			Assert.True(WaitForAim());
		}

		// Bank shots off the walls make bounces; each hype fills the charge ring.
		UITexture ring = GameObject.Find("CircleCharge").GetComponent<UITexture>();
		Assert.Equal(0f, ring.fillAmount);
		bool charged = false;
		float filled = 0;
		for (int shot = 0; shot < 12 && !charged && WaitForAim(); shot++)
		{
			float x = OnScreen("blueBird(Clone)").OrderBy(b => b.transform.position.y).First().transform.position.x;
			Shoot(new Vector3(x > 0 ? -2.9f : 2.9f, -3.6f, 9f));
			for (int i = 0; i < 16 && !Game.touchOpen && !charged; i++)
			{
				Player.Wait(0.25f);
				filled = Mathf.Max(filled, ring.fillAmount);
				charged = GameObject.Find("PowerChargeText") != null;
			}
			Note();
		}
		// Five charges fill the ring (0.17 each) and charge the birds.
		Assert.True(charged, trace.ToString());
		Assert.True(filled > 0.5f);
		Assert.Equal("CHARGED!", Text("PowerChargeText"));
		// The charged volley flies and ends: the ring empties for the next charge.
		Assert.True(WaitForAim());
		Shoot(new Vector3(0, 2, 9));
		Assert.True(WaitForAim());
		Assert.Equal(0f, ring.fillAmount);
	}

	[Fact]
	public void FixedLevelScrollsRescuesPenguinsOffersAContinueAndIsWon()
	{
		StartFromMap(3);
		Assert.True(WaitForAim());
		// The two lowest rows of level 3's layout, its bottom row held empty.
		Assert.Equal("blueBlock@1 blueBlock@1 blueBlock@1 yellowStuckPenguin blueBlock@1 blueBlock@1 blueBlock@1", BoardRow(-1.79f));
		Assert.Equal("blueBlock@1 blueBlock@1 grapeBomb@1 blueBlock@1 grapeBomb@1 blueBlock@1 blueBlock@1", BoardRow(-0.97f));
		Assert.Equal("0/5", Text("PenguinsRescued"));
		Assert.Equal("MOVES: 12", Text("LevelLabel"));
		List<GameObject> start = PiecesOnScreen();

		for (int shot = 0; shot < 12 && GameObject.Find("BuyContinue") == null; shot++)
		{
			Assert.True(WaitForAim());
			ShootAt(Lowest());
			Note();
			Player.Wait(1);
		}
		Player.Wait(2);
		// Cleared rows scrolled the board down: rows from above the screen came into view.
		Assert.Contains(PiecesOnScreen(), g => !start.Contains(g));
		Assert.Equal("4/5", Text("PenguinsRescued"));
		Assert.Equal("Out of moves!", Text("FailText"));
		Assert.Equal("3 extra moves", Text("Info"));
		Assert.Equal("9", Text("RetryCost"));

		Player.Press("BuyContinue");
		Player.Wait(3);
		Assert.Equal("MOVES: 3", Text("LevelLabel"));
		for (int shot = 0; shot < 3 && WaitForAim() && Target() != null; shot++)
		{
			ShootAt(Target());
			Note();
			Player.Wait(1);
		}
		Player.Wait(6);
		Assert.Equal("5/5", Text("PenguinsRescued"));
		Assert.Equal("LEVEL 3\nCOMPLETE!", Text("ResultTitle"));
	}

	[Fact]
	public void AFixedLevelsLayoutCodesAndValuesBecomeItsBoard()
	{
		StartFromMap(15);
		Assert.True(WaitForAim());
		// Level 15's lowest rows: "n@3 ... R ...", "n@3 n@3 b n@3 b ...", "n@3 c@1 n@3 g@3 n@3 c@1 n@3".
		Assert.Equal("blueBlock@3 blueBlock@3 blueBlock@3 rocketPenguin blueBlock@3 blueBlock@3 blueBlock@3", BoardRow(-1.79f));
		Assert.Equal("blueBlock@3 blueBlock@3 extraBall blueBlock@3 extraBall blueBlock@3 blueBlock@3", BoardRow(-0.97f));
		Assert.Equal("blueBlock@3 coinBrick@1 blueBlock@3 grapeBomb@3 blueBlock@3 coinBrick@1 blueBlock@3", BoardRow(-0.16f));
		// The first code that a cell contains wins: "RW" before "W", "BP" (a machine part) before "B".
		Assert.Same(Game.redCandyWrapper, LevelControl.getBlockType("RW@2  ", Game));
		Assert.Same(Game.candyWrapper, LevelControl.getBlockType("W@2   ", Game));
		Assert.Null(LevelControl.getBlockType("BP@1  ", Game));
		Assert.Same(Game.bigCircle, LevelControl.getBlockType("B@2   ", Game));
		Assert.Null(LevelControl.getBlockType("      ", Game));
		Assert.Null(LevelControl.getBlockType("x@1   ", Game));
	}

	[Fact]
	public void AHitLowersABlocksCountByItsStrengthAndAtZeroItPopsAndScoresOnce()
	{
		StartFromMap(5);
		Assert.True(WaitForAim());
		// Level 5's second row holds blocks of 2.
		BoxControl[] row = PiecesOnScreen().Where(g => Mathf.Abs(g.transform.position.y + 0.97f) < 0.1f && g.name == "blueBlock(Clone)")
			.Select(g => g.GetComponent<BoxControl>()).ToArray();
		BoxControl a = row[0], b = row[1];
		Assert.Equal("2", CountOn(a.gameObject));
		a.registerHit(1);
		Assert.Equal("1", CountOn(a.gameObject));
		Assert.Equal("0", Text("Points"));
		a.registerHit(1);
		Assert.Equal("100", Text("Points"));
		// A blow stronger than the count pops the block as well; the next pop of the run scores 5 more.
		b.registerHit(5);
		Assert.Equal("205", Text("Points"));
		b.registerHit(1);
		Player.Wait(0.1f);
		Assert.Equal("205", Text("Points"));
		Assert.True(a == null && b == null);
		// A brick (an inert block) takes no damage.
		BoxControl brick = Object.Instantiate(Game.brickBlock).GetComponent<BoxControl>();
		brick.init(3, Game);
		brick.registerHit(2);
		Assert.Equal(3, brick.val);
	}

	[Fact]
	public void ANonStopLevelAfterAFixedOneCountsNoMovesIntoItsWinBonus()
	{
		for (int i = 0; i < 12; i++) PlayerPrefs.SetInt("Level" + i, 1);
		PlayerPrefs.SetString("HouseBuilderTutDone", "true");
		PlayerPrefs.SetString("SecondaryHouseTutDone", "true");
		Load("Main");
		Player.Wait(2);
		// Level 3 (12 moves), one shot, then back to the map as its panels do.
		Game.startLevel(3);
		Assert.True(WaitForAim());
		ShootAt(Lowest());
		Assert.True(WaitForAim());
		Assert.Equal("MOVES: 11", Text("LevelLabel"));
		Game.nextLevel();
		Player.Wait(3);

		Assert.True(Player.Press("Platform13"));
		Player.Wait(1);
		Assert.True(Player.Press("PlayButton"));
		Assert.True(WaitForAim());
		// The win, as popping the level's quota brings it: nothing popped, and no fireworks for moves.
		Game.showFireWorks();
		Player.Wait(6);
		Assert.Empty(OnScreen("fireworkBubble(Clone)"));
		Assert.Equal("0", Text("ResultScore"));
	}

	[Fact]
	public void ADragonFireBubbleBurnsTheBoardAndCountsOnce()
	{
		StartFromMap(4, 4);
		Player.Wait(5);
		Assert.Equal("0/18", Text("BubbleCount"));
		int blocks = Counts().Count;
		Assert.True(blocks > 0);
		// Its flames fly to every block on the board; the next row comes once the board is empty.
		GameObject dragon = Game.createBubblePub(Game.dragonFireBubble, 0, 0, 1);
		dragon.GetComponent<BoxControl>().registerHit(1);
		Player.Wait(2.5f);
		Assert.Empty(Counts());
		Assert.Equal(blocks + 1 + "/18", Text("BubbleCount"));
	}

	[Fact]
	public void TheFirePenguinsFailsafeBendsAFlatFlightOnlyAfterTwoSeconds()
	{
		PlayerPrefs.SetInt("FirePowerupCount", 1);
		StartFromMap(73);
		Assert.True(WaitForAim());
		Player.Press("FirePowerup");
		Player.Wait(0.5f);
		FirePenguinControl fire = OnScreen("firePenguin(Clone)").Single().GetComponent<FirePenguinControl>();
		Rigidbody2D body = fire.GetComponent<Rigidbody2D>();
		// A flight too flat for the aim line, bouncing between the walls under the blocks.
		fire.launch(new Vector3(0.9995f, 0.03f, 0f), Game);
		Player.Wait(1.9f);
		Assert.InRange(body.velocity.y, 0.2f, 0.9f);
		Player.Wait(0.25f);
		Assert.True(body.velocity.y >= 1f);
	}

	[Fact]
	public void APowerUpTakenWhileTheLaunchersFaceShowsLeavesItsFacesWorkingAfterTheVolley()
	{
		PlayerPrefs.SetInt("FirePowerupCount", 1);
		StartFromMap(73);
		Assert.True(WaitForAim());
		BasePenguinEmoter emoter = Object.FindObjectOfType<BasePenguinEmoter>();
		emoter.showHappy();
		Player.Wait(0.5f);
		Player.Press("FirePowerup");
		Player.Wait(1.5f);
		ShootAt(Lowest());
		Assert.True(WaitForAim());
		emoter.showHappy();
		for (float t = 0; t < 3 && emoter.face.mainTexture != emoter.happyFace; t += 0.1f) Player.Wait(0.1f);
		Assert.Same(emoter.happyFace, emoter.face.mainTexture);
	}

	[Fact]
	public void TheRocketIntroTurnsTheRocketTowardEachLegOfItsFlight()
	{
		StartFromMap(7);
		float most = 0;
		for (int frame = 0; frame < 600; frame++)
		{
			Player.Wait(1f / 60);
			GameObject rocket = GameObject.Find("RocketPenguin");
			if (rocket == null) continue;
			float z = Mathf.DeltaAngle(0, rocket.transform.rotation.eulerAngles.z);
			most = Mathf.Max(most, Mathf.Abs(z));
		}
		// The first leg heads up and to the left, 56° from straight up.
		Assert.InRange(most, 50f, 90f);
	}
}
