using UnityEngine;

/// <summary>
/// Ice under a block: the board breaks it when the block above it pops. A hidden penguin
/// (Discoverable) is freed once all the ice over it is gone.
/// </summary>
public class BreakableIce : Breakable {

	private bool broken = false;

	public void breakPiece() {
		if (broken) {
			return;
		}
		broken = true;
		GameController.getGameController().soundStorage.playSound(SoundType.PEPPERMINT_BREAK);
		GameObject burst = AssetPool.getPool().getAsset(PooledAsset.BREAKABLE_ICE);
		burst.transform.position = transform.position + new Vector3(0, 0, -1);
		burst.SetActive(true);
		// Discoverable watches the board's breakablePieces cells, which read null once this is gone.
		Destroy(gameObject);
	}
}
