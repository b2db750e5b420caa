/*
 * Turns a hit on this block into an extra projectile. A trigger from a projectile or the base line
 * registers the hit once, spawns a pooled effect and a new projectile of projectileType here, adds
 * it to the active list and has it collected, then calls explode. explodeEffects, guarded by
 * readyToDest, reports the explosion, plays the ball sound and destroys the object.
 */
using UnityEngine;
using DigitalRuby.FastLineRenderer;

public class ExtraBallControl : Box {

	public GameController gameController;
	public GameObject explodeEffect;
	public GameObject coreStuff;
	public GameObject spriteVersion;

	private bool readyToDest;
	public ProjectileType projectileType;
	public bool registered;

	public UITweener sizeMod;

	public override void init(int val, GameController gc)
	{
		gameController = gc;
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "projectile" || other.gameObject.tag == "BaseLine") {
			registerHit();
		}
	}

	public virtual void registerHit(){
		// registered stops a second trigger, in the same or a later frame, from spawning another
		// projectile.
		if (registered) {
			return;
		}
		registered = true;
		runReturn ();
	}

	void runReturn(){
		GameObject effect = AssetPool.getPool().getAsset(PooledAsset.EXTRA_PENGUIN);
		effect.transform.position = transform.position;
		effect.gameObject.SetActive (true);
		GameObject go = Instantiate(gameController.getProjectile(projectileType), transform.transform.position, gameController.getProjectile(projectileType).transform.rotation
		);
		
		gameController.addProjectileToActiveList(projectileType, go);
		
		go.GetComponent<ProjectileControl>().collectBall(gameController, true, 0.25f, false);
		explode ();
	}

	public override void explodeEffects(){
		if (readyToDest) {
			return;
		}
		readyToDest = true;
		gameController.registerBlockExplode(this.gameObject, false, false, true);
		GameController.getGameController ().soundStorage.playSound (SoundType.GET_BALL);
		Destroy (gameObject);
	}

	public override void ballHit(int force)
	{
	}

	public override void areaEffect(int val)
	{
	}
}
