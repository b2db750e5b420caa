using UnityEngine;

/// <summary>
/// A bubble of climbing mode. The climbing penguin sticks to it (as a child of its
/// "ClimbingBubble"-tagged collider) and is fired on from it. Bubbles sink at moveSpeed; the first
/// one waits until the penguin has reached it. Once the penguin leaves, the bubble pops and counts
/// as one bubble climbed.
/// </summary>
public class ClimbingBubble : Box {

	public bool firstBubble = false;
	public PooledAsset popEffect = PooledAsset.BIG_POP;

	private bool held = false;
	private bool destroyed = false;

	// Climbing bubbles are made off the grid and carry no value.
	public override void init(int val, GameController gc) {
	}

	void Update() {
		GameController gc = GameController.getGameController();
		if (gc == null || gc.gameOver) {
			return;
		}
		if (!timedMove && (!firstBubble || gc.firstClimberHit)) {
			setTimedMove(moveSpeed);
		}
		bool holding = GetComponentInChildren<ClimbingPenguinControl>() != null;
		if (holding) {
			held = true;
		} else if (held) {
			explode();
		}
	}

	// The penguin sticks rather than hits, and climbing bubbles are off the board grid.
	public override void ballHit(int force) {
	}

	public override void areaEffect(int val) {
	}

	public override void explodeEffects() {
		if (destroyed) {
			return;
		}
		destroyed = true;
		GameObject effect = AssetPool.getPool().getAsset(popEffect);
		if (effect != null) {
			effect.transform.position = transform.position + new Vector3(0, 0, -1);
			effect.SetActive(true);
		}
		GameController.getGameController().registerBlockExplode(gameObject, false, true);
		Destroy(gameObject);
	}
}
