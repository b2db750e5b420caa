/*
 * Registers four scene builders by name with SceneManager and defines how each one lays out its
 * objects. UI is the shared base: an orthographic camera carrying UICamera, plus a UIRoot scaled
 * to pixel units, placed at a given offset. The Examples builder fills an item database and wires
 * the equipment demos and a line renderer. The level editor builder prepares its working folder, a
 * selector-field prefab, a grid and a LevelGenerator with one button per editing action.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using DigitalRuby.FastLineRenderer;

/// <summary>The scenes, built in code as the scene files would have laid them out.</summary>
public static partial class Scenes
{
	public static void Register()
	{
		SceneManager.Register("Main", BuildMain);
		SceneManager.Register("HomeBuilder", BuildHome);
		SceneManager.Register("Examples", BuildExamples);
		SceneManager.Register("LevelEditor", BuildLevelEditor);
	}

	/// <summary>A UI camera with NGUI's press dispatch, over a UIRoot whose units are screen pixels.</summary>
	public static Transform UI(Vector3 at)
	{
		Camera cam = Make.Add<Camera>("UICamera", null, at.x, at.y);
		// Ten units behind the root on z, so the camera faces the UI plane.
		cam.transform.position = at + new Vector3(0, 0, -10);
		cam.orthographicSize = 1;
		cam.gameObject.AddComponent<UICamera>();
		GameObject root = Make.Obj("UI Root", null, at.x, at.y);
		root.AddComponent<UIRoot>();
		// With orthographicSize 1 the camera spans two units vertically, so a scale of 2 over the
		// screen height makes one UI unit one pixel: at a height of 1280 the scale is 1/640, and
		// 1280 units fill the view.
		root.transform.localScale = Vector3.one * (2f / Screen.height);
		return root.transform;
	}

	/// <summary>The example scripts: equipment given at start and a random item on each tap, and the line renderer demo.</summary>
	static void BuildExamples()
	{
		Transform ui = UI(new Vector3(100, 0, 0));
		InvDatabase db = Make.Add<InvDatabase>("Item Database", ui);
		string[] names = { "Sword", "Shield", "Armor", "Boots" };
		InvBaseItem.Slot[] slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body, InvBaseItem.Slot.Boots };
		// Ids run from 0 to 3 in array order, so the itemIDs {0, 1} below refer to the sword and
		// the shield.
		for (int i = 0; i < names.Length; i++) db.items.Add(new InvBaseItem { id16 = i, name = names[i], slot = slots[i] });
		GameObject hero = Make.Obj("Hero", ui);
		InvEquipment equipment = hero.AddComponent<InvEquipment>();
		hero.AddComponent<EquipItems>().itemIDs = new[] { 0, 1 };
		Make.Button("Equip Random Item", ui, 0, -200).AddComponent<EquipRandomItem>().equipment = equipment;
		GameObject lines = Make.Obj("Line Demo");
		lines.AddComponent<FastLineRendererDemoList>().LineRenderer = Make.Add<FastLineRenderer>("Line Renderer");
	}

	/// <summary>The level editor: a grid of selector fields; its files go under the folder GAME_EDITOR_DIR names.</summary>
	static void BuildLevelEditor()
	{
		string dir = Environment.GetEnvironmentVariable("GAME_EDITOR_DIR");
		// An unset or empty variable falls back to an editor folder in the current directory.
		if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "editor");
		Directory.CreateDirectory(Path.Combine(dir, "LevelSets"));
		Directory.CreateDirectory(Path.Combine(dir, "IceSets"));
		Directory.CreateDirectory(Path.Combine(dir, "ProperLevels"));
		// This changes the process's current directory, so relative paths used afterwards resolve
		// under dir.
		Directory.SetCurrentDirectory(dir);
		Transform ui = UI(new Vector3(100, 0, 0));
		GameObject field = Make.Prefab("Field", g =>
		{
			// A 60 by 60 press area inside the 64 by 64 grid cells set below.
			g.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
			LGenSelector sel = g.AddComponent<LGenSelector>();
			sel.lab = Make.Label("Value", g.transform);
			sel.selectLab = Make.Label("Type", g.transform);
			sel.but = Make.Add<UIButton>("Button", g.transform);
			sel.upl = g.AddComponent<UIPopupList>();
			sel.textures = Make.Texs("cell", 23);
			sel.mainTex = Make.Add<UITexture>("Icon", g.transform);
			sel.highlightTex = Make.Add<UITexture>("Highlight", g.transform);
			sel.originalScale = Vector3.one;
			sel.bigSize = Vector3.one * 2;
			sel.bigOffset = new Vector3(30, -30, 0);
			HoverSelector hover = g.AddComponent<HoverSelector>();
			hover.selector = sel;
			hover.button = sel.but;
		});
		UIGrid grid = Make.Add<UIGrid>("Grid", ui, -300, 500);
		grid.cellWidth = 64;
		grid.cellHeight = 64;
		LevelGenerator gen = Make.Add<LevelGenerator>("LevelGenerator", ui);
		gen.grid = grid;
		gen.inputField = field;
		gen.across = 8;
		gen.down = 10;
		gen.level = 1;
		gen.initString = "Pink";
		gen.initVal = 1;
		gen.assignVal = 5;
		string[] names = { "Save", "Read", "Export", "Assign Value", "Add Column", "Delete Column", "Delete Column Left", "Add Row", "Delete Row", "Add Row Above", "Delete Row Above" };
		EventDelegate.Callback[] actions = { gen.saveFields, () => gen.readFields(), gen.writeLevelProper, gen.assignValToSelected, gen.addCol, gen.delCol, gen.delColLeft, gen.addRow, gen.delRow, gen.addRowAbove, gen.deleteRowAbove };
		// Names and actions pair by index and must keep the same length and order; rows step 70
		// down from 560, so the eleventh button sits at -140.
		for (int i = 0; i < names.Length; i++) Make.Button(names[i], ui, actions[i], 300, 560 - i * 70);
	}
}
