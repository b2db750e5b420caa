using UnityEngine;

/// <summary>
/// The penguin of climbing mode. It flies under gravity; touching a climbing bubble it sticks to
/// it (as a child of the bubble's tagged collider) and the move ends there, so the next shot
/// starts from that bubble. It bounces off everything else like a bird.
/// </summary>
public class ClimbingPenguinControl : ProjectileControl {
	/// <summary>
	/// Set by its first launch; a launched penguin carried off the bottom on a bubble loses the level.
	/// </summary>
	public bool hasBeenLaunched;

	private GameObject leftBubble;

	protected override bool steadyFlight {
		get { return false; }
	}

	public override void launch(Vector3 direction, GameController gameController) {
		// The bubble it leaves must not catch it again on the way out.
		leftBubble = transform.parent != null ? transform.parent.gameObject : null;
		transform.parent = null;
		hasBeenLaunched = true;
		base.launch(direction, gameController);
	}

	protected override void onHit(GameObject hit) {
		if (hit.tag == "ClimbingBubble") {
			if (hit != leftBubble) {
				stickTo(hit);
			}
			return;
		}
		base.onHit(hit);
	}

	void stickTo(GameObject bubble) {
		returned = true;
		inPosition = true;
		rb.velocity = Vector2.zero;
		rb.isKinematic = true;
		transform.parent = bubble.transform;
		ClimbingBubble cb = bubble.GetComponentInParent<ClimbingBubble>();
		gm.registerClimberHit(cb != null ? cb.gameObject : bubble, gameObject);
	}
}
