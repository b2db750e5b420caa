/*
 * A machine that keeps up to three bubbles parked at its cannon spots. At each move end it fills
 * any empty slot with a fresh, kinematic, gravity-free bubble and plays a charge-up shake and
 * effect. moveEnd returns true only when it made a bubble, and false once the machine is marked.
 * Exploding marks it, explodes each held bubble, reports the explosion, shakes the camera and lets
 * the platform fall for 2 s before destroying it.
 */
using UnityEngine;
using System.Collections;

public class CannonFixedMachine : Machine, MoveEndUpdate {
	public GameObject[] cannonLocs;
	public GameObject chargeUpEffect;
	public TweenPosition shaker;
	/// <summary>
	/// Slot i pairs with cannonLocs[i], so cannonLocs needs at least three entries.
	/// </summary>
	private GameObject[] currentBubbles = new GameObject[3];

	public CannonFixedMachine() {
	}

	public bool moveEnd() {
		if(this.marked) {
			return false;
		}
		bool anyMovingBubs = false;
		for(int i = 0; i < currentBubbles.Length; i++) {
			// Unity's overloaded null check also matches destroyed bubbles, so slots whose bubble
			// popped are refilled.
			if(currentBubbles[i] == null) {
				anyMovingBubs = true;
				currentBubbles[i] = formBubble(cannonLocs[i].transform.position, tweenContent.transform, i, genVal, 0f, null, false);
				Rigidbody2D phys = currentBubbles[i].AddComponent<Rigidbody2D>();
				phys.gravityScale = 0f;
				phys.isKinematic = true;
				GameController.getGameController().formMachineBubble(currentBubbles[i], 1f, false);
			}
		}
		if(anyMovingBubs) {
			shaker.ResetToBeginning();
			shaker.PlayForward();
			GameObject effectInst = Instantiate(chargeUpEffect, transform.position, chargeUpEffect.transform.rotation);
		}
		return anyMovingBubs;
	}

	override public void explodeEffects() {
		if (destroyBox) {
			return;
		}
		textMesh.text = "";
		// Marking here makes later moveEnd calls stop refilling slots.
		marked = true;
		foreach(GameObject go in currentBubbles) {
			if(go == null) {
				continue;
			}
			go.GetComponent<BoxControl>().explode();
		}
		destroyBox = true;
		GameController gm = GameController.getGameController();
		GameObject effectInst = Instantiate(explodeEffect, transform.position, explodeEffect.transform.rotation);
		gm.registerBlockExplode(this.gameObject, false, false, true);
		gm.runCameraShake();
		StartCoroutine(collapsePlatform());
	}

	IEnumerator collapsePlatform() {
		// Gravity, a dynamic body and the removed box collider let the platform drop before it is
		// destroyed 2 s later.
		this.gameObject.GetComponent<Rigidbody2D>().gravityScale = 1f;
		GetComponent<Rigidbody2D>().isKinematic = false;
		Destroy(GetComponent<BoxCollider2D>());
		yield return new WaitForSeconds(2f);
		Destroy(gameObject);
	}
}
