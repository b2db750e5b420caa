using UnityEngine;
using System.Collections;

/// <summary>
/// A penguin stuck on a fixed-level board ("f" cells). A direct hit from a bird or penguin on its
/// "FatPenguin"-tagged collider frees it: it flies to the rescue counter. It is a grid piece but
/// not a scoring block, so it carries no value.
/// </summary>
public class FatPenguin : Box {

	public bool rescued = false;

	protected GameController gc;

	public override void init(int val, GameController gc) {
		this.gc = gc;
	}

	public void initFP(GameController gc) {
		this.gc = gc;
	}

	public virtual void fatPenguinHit() {
		if (rescued) {
			return;
		}
		explode();
	}

	public override void ballHit(int force) {
		fatPenguinHit();
	}

	// Only a direct hit frees a penguin; bombs and other area effects pass it by.
	public override void areaEffect(int val) {
	}

	/// <summary>
	/// Also reached when the board pops everything that is left, so a penguin still stuck then is
	/// freed rather than lost.
	/// </summary>
	public override void explodeEffects() {
		if (rescued) {
			return;
		}
		rescued = true;
		if (gc == null) {
			gc = GameController.getGameController();
		}
		gc.createBird(transform.position, gc.yellowPenguin, 0, 0.4f);
		gc.registerBlockExplode(gameObject, false, false, false);
		StartCoroutine(leave());
	}

	IEnumerator leave() {
		foreach (Collider2D col in GetComponentsInChildren<Collider2D>()) {
			col.enabled = false;
		}
		TweenScale.Begin(gameObject, 0.2f, Vector3.zero);
		yield return new WaitForSeconds(0.2f);
		Destroy(gameObject);
	}
}
