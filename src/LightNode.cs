using UnityEngine;

/// <summary>
/// A light node ("#LN@value" cell): wired like a matrix node but holding no bubble. A projectile
/// passing through its trigger lights it and sends the charge to the core; the core puts the
/// light out again at the end of the move.
/// </summary>
public class LightNode : MatrixNode {
	public override GameObject formBubble(bool start = false) {
		return null;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (triggerSet || other.gameObject.tag != "projectile") {
			return;
		}
		trigger();
	}
}
