using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the walrus bosses: a machine that hovers from side to side above the board, makes
/// bubbles on a timer that quickens over time, and wins the level when its value reaches zero.
/// </summary>
public abstract class WalrusBoss : Machine {
	public GameController gm;
	public int cannonCount;
	public float hoverSpeed;
	public float startHoverSpeed;
	/// <summary>
	/// Every rampTime seconds modSpeed grows by rampIncrease, shortening the time between bubbles.
	/// </summary>
	public float rampTime;
	public float modTimeStart;
	public float modSpeed;
	public float rampIncrease;
	/// <summary>
	/// Seconds between bubble spawns at modSpeed 0.
	/// </summary>
	public float spawnInterval = 3f;
	public int bubblesSpawned;
	public GameObject active;
	public GameObject eyes;
	public Vector3 eyeStartPos;
	public bool goingLeft;
	public float leftSideBuffer;
	public float rightSideBuffer;
	public float curY;
	public float startY;
	public float startZ;
	public float lastGen;
	public float startTime;
	public Vector3 lastGenPos;
	public UITweener rotateLeft;
	public UITweener rotateRight;

	/// <summary>
	/// The boss drops in for this long (GameController tweens it down) before it starts to move.
	/// </summary>
	const float entryTime = 1.1f;
	private bool settled;
	private bool defeated;

	public override void init(int destVal, GameController gameController) {
		base.init(destVal, gameController);
		gm = gameController;
		startHoverSpeed = hoverSpeed;
		startTime = Time.time;
		modTimeStart = Time.time;
		lastGen = Time.time;
		if (bubbleVal <= 0) {
			bubbleVal = 1;
		}
		if (eyes != null) {
			eyeStartPos = eyes.transform.localPosition;
		}
	}

	void Update() {
		if (gm == null || gm.gameOver || defeated) {
			return;
		}
		if (!settled) {
			if (Time.time - startTime < entryTime) {
				return;
			}
			settled = true;
			startY = transform.position.y;
			startZ = transform.position.z;
			curY = startY;
		}
		doBossMovement();
	}

	/// <summary>
	/// Hovers between the board's edges at hoverSpeed, turning at each edge, and spawns bubbles.
	/// </summary>
	public virtual void doBossMovement() {
		if (!gm.gameStarted) {
			return;
		}
		doBubbleSpawn();
		float left = gm.getModLeft().x + gm.getModBrickWidth() + leftSideBuffer;
		float right = gm.getModRight().x - gm.getModBrickWidth() * 2f - rightSideBuffer;
		Vector3 dest = new Vector3(goingLeft ? left : right, curY, startZ);
		transform.position = Vector3.MoveTowards(transform.position, dest, hoverSpeed / 2f);
		if (Mathf.Abs(transform.position.x - dest.x) < 0.05f) {
			goingLeft = !goingLeft;
		}
	}

	/// <summary>
	/// Makes bubbles every spawnInterval / (1 + modSpeed) seconds while the way below is clear.
	/// </summary>
	public virtual void doBubbleSpawn() {
		float interval = spawnInterval / (1f + Mathf.Max(0f, modSpeed));
		if (Time.time - lastGen < interval) {
			return;
		}
		if (!checkBubbles(goingLeft ? -1 : 1)) {
			// Try again shortly instead of waiting a whole interval.
			lastGen += 0.3f;
			return;
		}
		StartCoroutine(makeBubbles());
		lastGen = Time.time;
		lastGenPos = transform.position;
	}

	public abstract IEnumerator makeBubbles();

	/// <summary>
	/// True when no boss bubble sits within a brick of the spot just ahead of the boss in
	/// direction dir (-1 left, 1 right), so a new bubble will not land on another.
	/// </summary>
	public bool checkBubbles(int dir) {
		if (gm.bossBubbles == null) {
			return true;
		}
		Vector3 spot = transform.position + new Vector3(dir * gm.getModBrickWidth(), -gm.getModBrickHeight(), 0);
		foreach (GameObject b in gm.bossBubbles) {
			if (b == null) {
				continue;
			}
			Vector2 d = b.transform.position - spot;
			if (d.magnitude < gm.getModBrickWidth()) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The boss bursts, drops away under gravity and counts as the level's last platform, which
	/// wins the level.
	/// </summary>
	public override void explodeEffects() {
		if (destroyBox) {
			return;
		}
		destroyBox = true;
		defeated = true;
		if (textMesh != null) {
			textMesh.text = "";
		}
		GameObject fx = AssetPool.getPool().getAsset(PooledAsset.CANNON_EXPLODE);
		if (fx != null) {
			fx.transform.position = transform.position;
			fx.SetActive(true);
		}
		if (explodeEffect != null) {
			Instantiate(explodeEffect, transform.position, explodeEffect.transform.rotation);
		}
		gm = GameController.getGameController();
		gm.registerBlockExplode(gameObject, false, false, false);
		gm.runCameraShake();
		gm.registerPlatformExplode(gameObject, 0);
		StartCoroutine(fall());
	}

	IEnumerator fall() {
		foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) {
			c.enabled = false;
		}
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		if (rb == null) {
			rb = gameObject.AddComponent<Rigidbody2D>();
		}
		rb.isKinematic = false;
		rb.gravityScale = 1f;
		rb.AddTorque(Random.Range(-0.1f, 0.1f));
		yield return new WaitForSeconds(2f);
		Destroy(gameObject);
	}
}
