using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A penguin hidden under the ice of a breakable board. Once every ice piece over it has broken it
/// is discovered: it pops out and flies to the rescue counter.
/// </summary>
public class Discoverable : MonoBehaviour {

	public int x;
	public int y;

	private GameController gc;
	private GameObject[,] breakables;
	private List<Vector2> coveringCells = new List<Vector2>();
	private bool discovered = false;

	/// <summary>
	/// A "4" cell holds the big penguin, which sits under the 2x2 block of ice that starts at its
	/// cell; any other cell is covered by its own piece only.
	/// </summary>
	public void init(int x, int y, string cell, GameObject[,] breakables, GameController gc) {
		this.x = x;
		this.y = y;
		this.breakables = breakables;
		this.gc = gc;
		coveringCells.Clear();
		int span = (cell != null && cell.Contains("4")) ? 2 : 1;
		for (int i = x; i < x + span; i++) {
			for (int j = y; j < y + span; j++) {
				if (breakables != null && i < breakables.GetLength(0) && j < breakables.GetLength(1) && breakables[i, j] != null) {
					coveringCells.Add(new Vector2(i, j));
				}
			}
		}
	}

	void Update() {
		if (discovered || gc == null || breakables == null) {
			return;
		}
		foreach (Vector2 c in coveringCells) {
			if (breakables[(int)c.x, (int)c.y] != null) {
				return;
			}
		}
		StartCoroutine(discover());
	}

	IEnumerator discover() {
		discovered = true;
		gc.soundStorage.playSound(SoundType.DISCOVER);
		gc.registerDiscovered();
		TweenScale.Begin(gameObject, 0.2f, transform.localScale * 1.2f);
		yield return new WaitForSeconds(0.2f);
		gc.createBird(transform.position, gc.yellowPenguin, 0, 0.4f);
		Destroy(gameObject);
	}
}
