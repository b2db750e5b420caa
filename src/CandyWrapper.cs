/*
 * A box that registers itself with the game controller as a wrapper and hands wrap placement to
 * its WrapMaker, which init links back to this box along with the starting value. When it explodes
 * it spawns a pooled effect, reports the explosion, hides its content and destroys itself.
 */
using UnityEngine;

public class CandyWrapper : BoxControl, Wrappable {
	public WrapperType wrapperType;
	private int initialVal;
	public WrapMaker wrapMaker;

	public CandyWrapper() {
	}

	public override void init(int destVal, GameController gameController) {
		initialVal = destVal;
		gameController.addWrapper(gameObject, wrapperType);
		wrapMaker.initialVal = destVal;
		wrapMaker.parentBox = this;
		// Set before base.init runs, so the flag is already in place during base initialization.
		this.ignoreWrapper = true;
		base.init (destVal, gameController);
	}


	override public void explodeEffects() {
		// After the first explosion, later calls return here and do nothing.
		if (destroyBox) {
			return;
		}
		destroyBox = true;
		GameController gm = GameController.getGameController();
		// The purple type spawns the grape explosion asset rather than its own pooled asset.
		if(explodeType == PooledAsset.PURPLE) {
			GameObject newExplosion = AssetPool.getPool().getAsset(PooledAsset.GRAPE_EXPLODE);
			newExplosion.transform.position = transform.position + new Vector3(0, 0, 10);
			newExplosion.gameObject.SetActive(true);
		} else {
			GameObject newExplosion = AssetPool.getPool().getAsset(explodeType);
			newExplosion.transform.position = transform.position + new Vector3(0, 0, 10);
			newExplosion.SetActive(true);
		}
		gm.registerBlockExplode(gameObject, false, false, true);
		tweenContent.SetActive(false);
		Destroy(gameObject);
	}
	
	public bool checkAndPlaceWraps() {
		return wrapMaker.runCheckAndPlace();
	}
}
