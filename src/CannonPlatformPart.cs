/*
 * A platform segment that sways on a position tween with slightly randomized timing and direction.
 * When exploded, it acts only once: it awards 250 points, reports its index to the game
 * controller, stops its tweens and collider, makes any attached walrus jump, and falls with a
 * small random spin before being destroyed after 2 s. doPowerupEffect plays a scale pulse and
 * spawns a power-up effect.
 */
using UnityEngine;
using System.Collections;

public class CannonPlatformPart : BoxControl {
	public TweenPosition tpos;
	public int index;
	public GameObject powerupEffect;
	public TweenScale cannonScale;
	public bool platformExploded;
	private GameObject walrusWal;

	public void initCannon(int ind) {
		index = ind;
		// This adds up to 0.2 s either way to the tween duration, and repeated calls add to the
		// change.
		tpos.duration += Random.Range(-0.2f, 0.2f);
		// The integer range gives 0 or 1, so parts start forward or in reverse with even odds and
		// sway out of step.
		int tDir = UnityEngine.Random.Range(0, 2);
		if(tDir == 0) {
			tpos.PlayForward();
		} else {
			tpos.PlayReverse();
		}
	}

	override public void explodeEffects() {
		if(destroyBox) {
			return;
		}
		platformExploded = true;
		textMesh.text = "";
		destroyBox = true;
		GameController gm = GameController.getGameController();
		GameObject effect = AssetPool.getPool().getAsset(PooledAsset.CANNON_EXPLODE);
		effect.SetActive(true);
		effect.transform.position = this.transform.position;
		// The 250 points are awarded once, since the destroyBox guard above stops repeat
		// explosions.
		gm.addSingleScore(250, transform.position, true);
		gm.registerPlatformExplode(gameObject, index);
		StartCoroutine(collapsePlatform());
	}

	IEnumerator collapsePlatform() {
		foreach(TweenPosition tween in GetComponentsInChildren<TweenPosition>()) {
			tween.enabled = false;
		}
		GetComponentInChildren<BoxCollider2D>().enabled = false;
		if(walrusWal != null) {
			// The walrus linked by attachWalrus jumps when its platform collapses.
			StartCoroutine(walrusWal.GetComponent<WalrusJumper>().jump(false));
		}
		this.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
		GetComponent<Rigidbody2D>().isKinematic = false;
		Destroy(GetComponent<BoxCollider2D>());
		// A small random torque gives each falling part a slightly different spin.
		GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(-0.1f, 0.1f));
		yield return new WaitForSeconds(2f);
		Destroy(gameObject);
	}

	public void doPowerupEffect() {
		cannonScale.ResetToBeginning();
		cannonScale.PlayForward();
		GameObject effect = Instantiate(powerupEffect, transform.position, transform.rotation);
	}

	public void attachWalrus(GameObject walrus) {
		this.walrusWal = walrus;
	}


}
