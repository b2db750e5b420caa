/*
 * A machine block that, when exploded, clears its text, marks itself and registers the explosion
 * with the game controller. It then falls under gravity with a small random spin and is destroyed
 * two seconds later.
 */
using UnityEngine;
using System.Collections;

public class SawPlatform : Machine, MoveEndUpdate {

	public CircleCollider2D circCollider;

	public bool moveEnd() {
		return false;
    }

	public override void moveStart() {

	}


	public override void explodeEffects() {
		// destroyBox stops a second explosion from repeating the effects.
		if (this.destroyBox) {
			return;
		}

		this.textMesh.text = string.Empty;
		this.marked = true;
		this.destroyBox = true;
		
		GameController gc = GameController.getGameController();

		Instantiate(this.explodeEffect, this.transform.position, this.explodeEffect.transform.transform.rotation);
		gc.registerBlockExplode(this.gameObject, false, false, true);

		StartCoroutine(collapsePlatform());
	}


	IEnumerator collapsePlatform() {
		circCollider.enabled = false;
		gameObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
		GetComponent<Rigidbody2D>().isKinematic = false;

		Destroy(GetComponent<BoxCollider2D>());
		GetComponent<Rigidbody2D>().AddTorque(Random.Range(-0.1f, 0.1f));
		yield return new WaitForSeconds(2f);
		Destroy(gameObject);
	}
}
