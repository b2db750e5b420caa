using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The live level builder of test mode (GameController.testLevelSet). In edit mode every block and
/// every empty cell of a fixed level gets a TestPlane; tapping one writes brush into that cell of
/// the builder's copy of the layout (or clears it if it already holds brush). The board is built
/// from that copy, so edits show after a restart of the level.
/// </summary>
public class RTLevelBuilder : MonoBehaviour {

	public static RTLevelBuilder builder;

	public bool RTEditMode;
	/// <summary>
	/// 0-based index of the level loaded while editing.
	/// </summary>
	public int level;
	public GameObject testPlanePrefab;
	public string brush = "n@1   ";
	public bool selecting;

	private string[,] testLevelArray;
	private int arrayLevelNumber = -1;
	private List<GameObject> planes = new List<GameObject>();

	void Awake() {
		builder = this;
	}

	public static RTLevelBuilder getBuilder() {
		return builder;
	}

	/// <summary>
	/// Counted from the edited layout with the same rule as LevelControl: one per "!" cell and one
	/// per "f" or "F" cell.
	/// </summary>
	public int penguinsToSave {
		get {
			string[,] arr = getTestLevelArray();
			if (arr == null) {
				return 0;
			}
			int count = 0;
			foreach (string cell in arr) {
				if (cell == null) {
					continue;
				}
				if (cell.Contains("!")) {
					count++;
				}
				if (cell.Contains("f") || cell.Contains("F")) {
					count++;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// The layout in authored order (top row first), as LevelSets gives it; started as a copy of
	/// the current level's layout, or blank if it has none.
	/// </summary>
	public string[,] getTestLevelArray() {
		GameController gc = GameController.getGameController();
		if (gc == null || gc.currentLevel == null) {
			return testLevelArray;
		}
		int number = gc.currentLevel.fixedLevelNumber;
		if (testLevelArray == null || arrayLevelNumber != number) {
			arrayLevelNumber = number;
			string[,] layout = LevelSets.getLevel(number);
			if (layout != null) {
				testLevelArray = (string[,])layout.Clone();
			} else {
				int across = gc.currentLevel.bricksAcross > 0 ? gc.currentLevel.bricksAcross : 6;
				testLevelArray = new string[15, across];
				for (int i = 0; i < testLevelArray.GetLength(0); i++) {
					for (int j = 0; j < across; j++) {
						testLevelArray[i, j] = "      ";
					}
				}
			}
		}
		return testLevelArray;
	}

	public void addTestPlane(GameObject go) {
		if (testPlanePrefab == null || go == null || go.GetComponent<Box>() == null) {
			return;
		}
		GameObject plane = Instantiate(testPlanePrefab, go.transform.position + new Vector3(0, 0, -1), testPlanePrefab.transform.rotation);
		plane.transform.parent = go.transform;
		TestPlane tp = plane.GetComponent<TestPlane>();
		tp.attach(go.GetComponent<Box>());
		planes.Add(plane);
	}

	/// <summary>
	/// i and j are the board's cell, whose rows count from the bottom; the caller places the plane.
	/// </summary>
	public GameObject getBlankPlane(int i, int j) {
		if (testPlanePrefab == null) {
			return null;
		}
		GameObject plane = Instantiate(testPlanePrefab);
		TestPlane tp = plane.GetComponent<TestPlane>();
		tp.setCell(i, j);
		tp.showCode(string.Empty);
		planes.Add(plane);
		return plane;
	}

	public void paint(TestPlane plane) {
		string[,] arr = getTestLevelArray();
		if (arr == null) {
			return;
		}
		Vector2 cell = plane.getCell();
		// The board flips the layout, so board row 0 is the layout's last row.
		int row = arr.GetLength(0) - 1 - (int)cell.x;
		int col = (int)cell.y;
		if (row < 0 || row >= arr.GetLength(0) || col < 0 || col >= arr.GetLength(1)) {
			return;
		}
		if (arr[row, col].Trim() == brush.Trim()) {
			arr[row, col] = "      ";
		} else {
			arr[row, col] = brush;
		}
		plane.showCode(arr[row, col]);
		Debug.Log("Level builder: row " + row + ", column " + col + " = \"" + arr[row, col] + "\"");
	}

	/// <summary>
	/// Called when the level restarts: the planes belong to the old board and are made again as the
	/// board is rebuilt.
	/// </summary>
	public void reset() {
		foreach (GameObject plane in planes) {
			if (plane != null) {
				Destroy(plane);
			}
		}
		planes.Clear();
		selecting = false;
	}
}
