using UnityEngine;

/// <summary>
/// The panda power-up: flies like a bird, but on reaching the bottom the first time it turns into
/// a smasher that heads back up hitting with smashStrength; the next time it reaches the bottom
/// it is collected.
/// </summary>
public class PandaControl : ProjectileControl {
	public int smashStrength = 10;

	private bool smashing;
	private int normalStrength;

	public override void launch(Vector3 direction, GameController gameController) {
		if (smashing) {
			strength = normalStrength;
			smashing = false;
		}
		base.launch(direction, gameController);
	}

	/// <summary>
	/// Called by the ball collector each time the panda reaches it.
	/// </summary>
	public void startSmasher() {
		if (returned || collecting) {
			return;
		}
		GameController gc = gm != null ? gm : GameController.getGameController();
		if (smashing) {
			strength = normalStrength;
			smashing = false;
			collectBall(gc, false, 0.2f);
			return;
		}
		smashing = true;
		normalStrength = strength;
		strength = smashStrength;
		// Straight back up at its flight speed, keeping its sideways drift.
		Vector2 v = rb.velocity;
		float speed = v.magnitude > 0.0001f ? v.magnitude : 5f;
		rb.velocity = new Vector2(v.x, Mathf.Abs(v.y) + 0.0001f).normalized * speed;
	}
}
