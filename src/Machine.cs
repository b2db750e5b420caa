using UnityEngine;

/// <summary>
/// A block that acts at the end of every move (GameController keeps it in machines and calls
/// moveEnd) and can make bubbles of its own.
/// </summary>
public class Machine : BoxControl, MoveEndUpdate {
	/// <summary>
	/// Value given to the bubbles this machine makes; machineInit sets it to half the machine's value.
	/// </summary>
	public int genVal;
	public int bubbleVal;
	/// <summary>
	/// Bubble made when formBubble is given no prefab; the level's blue block when unset.
	/// </summary>
	public GameObject bubblePrefab;

	public void machineInit(int val) {
		genVal = Mathf.Max(1, val);
		bubbleVal = genVal;
	}

	/// <summary>
	/// Hook for machines that react as a move begins.
	/// </summary>
	public virtual void moveStart() {
	}

	/// <summary>
	/// A plain machine makes nothing; returns whether bubbles are being made.
	/// </summary>
	public bool moveEnd() {
		return false;
	}

	/// <summary>
	/// Makes a bubble of spawnVal at pos that does not count toward the level's totals until the
	/// caller says otherwise (ignoreRegister); it joins the board's bubble list so it is popped
	/// and cleared with the rest.
	/// </summary>
	public GameObject formBubble(Vector3 pos, Transform parent, int xVal, int spawnVal, float lateralSpeed, GameObject prefab, bool miniBoss) {
		GameController gc = GameController.getGameController();
		if (prefab == null) {
			prefab = bubblePrefab != null ? bubblePrefab : gc.blueBlock;
		}
		if (spawnVal <= 0) {
			spawnVal = 1;
		}
		GameObject bubble = Instantiate(prefab, pos, prefab.transform.rotation);
		if (parent != null) {
			bubble.transform.parent = parent;
		}
		Box box = bubble.GetComponent<Box>();
		box.init(spawnVal, gc);
		box.setLocation(xVal, 0);
		box.ignoreRegister = true;
		if (lateralSpeed != 0) {
			box.setLateralMove(lateralSpeed);
		}
		gc.quickBubbleAdd(bubble);
		return bubble;
	}
}
