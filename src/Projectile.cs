using UnityEngine;

/// <summary>
/// Anything the launcher fires. GameController launches it, reads its state flags while it flies
/// and is handed it back through returnBall once it is at the launcher again.
/// </summary>
public abstract class Projectile : MonoBehaviour {
	/// <summary>
	/// Set once the projectile has been collected (or is being flown back) in this volley.
	/// </summary>
	public bool returned;
	/// <summary>
	/// Resting at the launcher and ready to be fired.
	/// </summary>
	public bool inPosition;
	public bool collecting;
	/// <summary>
	/// A one-shot projectile is used up when fired instead of coming back (the power-up penguins).
	/// </summary>
	public bool oneShot;
	/// <summary>
	/// Only the projectile at the head of the launcher shows its eyes.
	/// </summary>
	public bool doEyes;
	public float launchForce;
	public ProjectileType projectileType;

	public abstract void launch(Vector3 direction, GameController gc);

	public abstract void collectBall(GameController gc, bool justSpawned = false, float retTime = 0.2f, bool doSizeMod = false);

	/// <summary>
	/// Flies the projectile back without waiting for it to reach the collector.
	/// </summary>
	public abstract void forceCollection(float retTime);

	public abstract void setDisableOnReturn(bool val);

	/// <summary>
	/// Shrinks the projectile away; the caller destroys it shortly after.
	/// </summary>
	public virtual void hide() {
		Collider2D col = GetComponent<Collider2D>();
		if (col != null) {
			col.enabled = false;
		}
		TweenScale.Begin(gameObject, 0.25f, Vector3.zero);
	}
}
