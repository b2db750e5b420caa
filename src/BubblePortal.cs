using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One of a pair of portal bubbles ("O" cells). A projectile entering its trigger leaves from the
/// partner portal with the same velocity. It is a grid piece without a value.
/// </summary>
public class BubblePortal : Box {

	public GameObject partnerPortal;

	/// <summary>
	/// Projectiles just sent here by the partner; they are ignored until they leave this trigger, or
	/// they would bounce straight back.
	/// </summary>
	private HashSet<GameObject> arriving = new HashSet<GameObject>();

	private bool destroyed = false;

	// A portal has no value to show.
	public override void init(int val, GameController gc) {
	}

	public void setPartnerPortal(GameObject partner) {
		partnerPortal = partner;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (destroyed || other.gameObject.tag != "projectile" || partnerPortal == null) {
			return;
		}
		if (arriving.Contains(other.gameObject)) {
			return;
		}
		BubblePortal partner = partnerPortal.GetComponent<BubblePortal>();
		if (partner == null || partner.destroyed) {
			return;
		}
		partner.arriving.Add(other.gameObject);
		showEffect(transform.position);
		Vector3 exit = partnerPortal.transform.position;
		other.gameObject.transform.position = new Vector3(exit.x, exit.y, other.gameObject.transform.position.z);
		showEffect(exit);
	}

	void OnTriggerExit2D(Collider2D other) {
		arriving.Remove(other.gameObject);
	}

	void showEffect(Vector3 pos) {
		GameObject effect = AssetPool.getPool().getAsset(PooledAsset.PORTAL_EFFECT);
		if (effect == null) {
			return;
		}
		effect.transform.position = pos + new Vector3(0, 0, -1);
		effect.SetActive(true);
	}

	/// <summary>
	/// A portal reaching the base line takes its partner with it, since one alone leads nowhere.
	/// </summary>
	public void destroyPortals() {
		if (partnerPortal != null) {
			partnerPortal.GetComponent<BubblePortal>().explode();
		}
		explode();
	}

	// Portals carry no value, so hits and area effects pass through them.
	public override void ballHit(int force) {
	}

	public override void areaEffect(int val) {
	}

	public override void explodeEffects() {
		if (destroyed) {
			return;
		}
		destroyed = true;
		showEffect(transform.position);
		GameController.getGameController().registerBlockExplode(gameObject, false, false, false);
		Destroy(gameObject);
	}
}
