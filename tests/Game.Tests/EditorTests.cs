/*
 * Opens the level editor scene and runs its "Create fields" menu command to build the grid. The
 * test then paints fields with a drag and a key, and saves, reads and exports the level. It checks
 * the files written under Dir/editor and the field count after each step.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
	LevelGenerator Editor()
	{
		Load("LevelEditor");
		Player.Menu("LevelGenerator", "Create fields");
		return Object.FindObjectOfType<LevelGenerator>();
	}

	static LGenSelector[] Fields(LevelGenerator gen)
	{
		return gen.grid.GetComponentsInChildren<LGenSelector>();
	}

	[Fact]
	public void EditorPaintsSavesReadsAndExportsALevel()
	{
		LevelGenerator gen = Editor();
		// 80 fields are the 8 by 10 grid, matching the width and height in the saved JSON.
		Assert.Equal(80, Fields(gen).Length);

		// A drag from the first field selects the fields it passes over; key "2" makes them yellow.
		LGenSelector[] fields = Fields(gen);
		Vector3 a = Commands.ScreenPointOf(fields[0].gameObject), b = Commands.ScreenPointOf(fields[1].gameObject), c = Commands.ScreenPointOf(fields[2].gameObject);
		Player.Touch(a.x, a.y);
		Player.Move(b.x, b.y);
		Player.Move(c.x, c.y);
		Player.Key("2");
		Player.Release();
		Player.Press("Save");
		string saved = File.ReadAllText(Path.Combine(Dir, "editor", "LevelSets", "Level-1.json"));
		// The nodes list fields in order; here fields 1 and 2 hold "c@0" and fields 0 and 3 are
		// empty.
		Assert.StartsWith("{\"level\":0,\"width\":8,\"height\":10,\"nodes\":[\"\",\"c@0\",\"c@0\",\"\",", saved);

		Player.Press("Add Column");
		// Adding a column gives one more column of 10 fields.
		Assert.Equal(90, Fields(gen).Length);
		Player.Press("Read");
		Assert.Equal(80, Fields(gen).Length);
		Assert.Equal("Yellow", Fields(gen)[1].setString);

		Player.Press("Export");
		string export = File.ReadAllText(Path.Combine(Dir, "editor", "ProperLevels", "Level1.txt"));
		// The export ends one line with "}," for each of the 10 rows.
		Assert.Equal(10, export.Split('\n').Count(l => l.EndsWith("},")));
	}
}
