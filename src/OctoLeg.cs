using UnityEngine;

/// <summary>
/// One cannon arm of the seal boss: a block of its own that fires the boss's bubbles from
/// spawnPos until it is shot down, then tells its boss.
/// </summary>
public class OctoLeg : BoxControl {
	public RegisterDestroy octo;
	public GameObject spawnPos;
	public bool dead;

	public void init(int strength) {
		dead = false;
		base.init(strength, GameController.getGameController());
	}

	/// <summary>
	/// Legs are not board cells, so they neither score nor free a cell; they burst and report.
	/// </summary>
	public override void explodeEffects() {
		if (destroyBox) {
			return;
		}
		destroyBox = true;
		dead = true;
		GameObject fx = AssetPool.getPool().getAsset(cheapExplode ? PooledAsset.CHEAP_EXPLODE : explodeType);
		if (fx != null) {
			fx.transform.position = transform.position;
			fx.SetActive(true);
		}
		GameController.getGameController().runCameraShake();
		if (octo != null) {
			octo.registerDestroy();
		}
		Destroy(gameObject);
	}
}
