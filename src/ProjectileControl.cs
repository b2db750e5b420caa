using UnityEngine;
using System.Collections;

/// <summary>
/// The ordinary bird (blue, and red as an extra ball). It flies at a steady speed under physics,
/// bouncing off walls and blocks; every contact is a bounce, and blocks, wrappers and black boxes
/// it touches take its strength. At the bottom the ball collector sends it back to the launcher.
/// </summary>
public class ProjectileControl : Projectile {
	/// <summary>
	/// Damage per hit; 2 while the charged power-up runs.
	/// </summary>
	public int strength = 1;
	/// <summary>
	/// Shown while charged.
	/// </summary>
	public GameObject chargeEffect;
	/// <summary>
	/// Shown only on the projectile at the head of the launcher (doEyes).
	/// </summary>
	public GameObject eyes;
	/// <summary>
	/// Below this share of its speed going up or down, a flight is nudged so it cannot run flat
	/// between the walls forever.
	/// </summary>
	public float minVerticalShare = 0.15f;

	protected GameController gm;
	protected Rigidbody2D rb;
	private Collider2D col;
	private float flightSpeed;
	private bool disableOnReturn;
	private bool trapped;
	private Vector3 normalScale;

	void Awake() {
		rb = GetComponent<Rigidbody2D>();
		col = GetComponent<Collider2D>();
		normalScale = transform.localScale;
		// A new projectile rests at the launcher until it is fired.
		rb.isKinematic = true;
	}

	public override void launch(Vector3 direction, GameController gameController) {
		gm = gameController;
		returned = false;
		inPosition = false;
		collecting = false;
		trapped = false;
		doEyes = false;
		flightSpeed = 0;
		transform.localScale = normalScale;
		col.enabled = true;
		rb.isKinematic = false;
		rb.WakeUp();
		rb.velocity = Vector2.zero;
		rb.AddForce(new Vector2(direction.x, direction.y).normalized * launchForce);
	}

	public void setStrength(int val) {
		strength = val;
	}

	public void setCharge() {
		if (chargeEffect != null) {
			chargeEffect.SetActive(true);
		}
	}

	public void resetCharge() {
		if (chargeEffect != null) {
			chargeEffect.SetActive(false);
		}
	}

	public override void collectBall(GameController gc, bool justSpawned = false, float retTime = 0.2f, bool doSizeMod = false) {
		StartCoroutine(collect(gc, justSpawned, retTime, false));
	}

	public override void forceCollection(float retTime) {
		if (!gameObject.activeInHierarchy) {
			return;
		}
		StartCoroutine(collect(gm != null ? gm : GameController.getGameController(), false, retTime, true));
	}

	public override void setDisableOnReturn(bool val) {
		disableOnReturn = val;
	}

	/// <summary>
	/// Flies the projectile to the launcher. A just-spawned one (an extra ball) joins the
	/// launcher's balls; any other reports its return. Only a natural landing may move the
	/// launcher (receiveFirstBack).
	/// </summary>
	IEnumerator collect(GameController gc, bool justSpawned, float retTime, bool forced) {
		if (collecting || (returned && !justSpawned)) {
			yield break;
		}
		collecting = true;
		returned = true;
		inPosition = false;
		trapped = false;
		col.enabled = false;
		rb.velocity = Vector2.zero;
		rb.isKinematic = true;
		transform.localScale = normalScale;
		if (!justSpawned && !forced) {
			gc.receiveFirstBack(gameObject, true);
		}
		gc.aboutToReturnProj();
		TweenPosition.Begin(gameObject, retTime, gc.getReturnPos());
		// The extra 0.02 s lets the tween land before the collider is back.
		yield return new WaitForSeconds(retTime + 0.02f);
		col.enabled = true;
		inPosition = true;
		collecting = false;
		if (justSpawned) {
			gc.addBall(gameObject, projectileType);
		} else {
			gc.returnBall(this);
		}
		if (disableOnReturn) {
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Held inside a black box: still and hidden until the box breaks.
	/// </summary>
	void trapIn(BlackBoxControl box) {
		trapped = true;
		rb.velocity = Vector2.zero;
		rb.isKinematic = true;
		col.enabled = false;
		transform.position = box.transform.position;
		TweenScale.Begin(gameObject, 0.1f, Vector3.zero);
		box.addBirdToList(gameObject);
	}

	/// <summary>
	/// The black box holding it broke: it reappears and drops out in a random downward direction.
	/// </summary>
	public void releaseFromBlackBox() {
		if (!trapped) {
			return;
		}
		trapped = false;
		TweenScale.Begin(gameObject, 0.1f, normalScale);
		col.enabled = true;
		rb.isKinematic = false;
		Vector2 dir = new Vector2(Random.Range(-1f, 1f), -1f).normalized;
		rb.velocity = dir * (flightSpeed > 0 ? flightSpeed : 5f);
	}

	void OnCollisionEnter2D(Collision2D other) {
		if (returned || collecting || trapped || inPosition) {
			return;
		}
		GameObject hit = other.collider != null ? other.collider.gameObject : other.gameObject;
		if (gm == null) {
			gm = GameController.getGameController();
		}
		gm.addBounce(1);
		onHit(hit);
	}

	/// <summary>
	/// What the projectile does to the thing it bounced off.
	/// </summary>
	protected virtual void onHit(GameObject hit) {
		if (hit.tag == "Wrapper") {
			AttachedWrapper aw = hit.GetComponent<AttachedWrapper>();
			if (aw != null && aw.parentBox != null) {
				aw.applyForce(strength);
				gm.soundStorage.playSound(SoundType.BALL_HIT);
			}
			return;
		}
		if (hit.tag == "FatPenguin") {
			FatPenguin fp = hit.transform.parent != null ? hit.transform.parent.GetComponent<FatPenguin>() : null;
			if (fp != null) {
				fp.fatPenguinHit();
			}
			return;
		}
		Box box = hit.GetComponent<Box>();
		if (box == null) {
			return;
		}
		BlackBoxControl blackBox = box as BlackBoxControl;
		// The bird is held before the hit lands, so a hit that breaks the box also frees it.
		if (blackBox != null && !blackBox.destroyBox && !blackBox.inert && blackBox.val > 0) {
			trapIn(blackBox);
		}
		box.ballHit(strength);
		gm.soundStorage.playSound(SoundType.BALL_HIT);
	}

	/// <summary>
	/// Whether the flight keeps one speed; a projectile that falls under gravity does not.
	/// </summary>
	protected virtual bool steadyFlight {
		get { return true; }
	}

	void FixedUpdate() {
		if (!steadyFlight || returned || inPosition || trapped || rb.isKinematic) {
			return;
		}
		Vector2 v = rb.velocity;
		float speed = v.magnitude;
		if (speed < 0.0001f) {
			return;
		}
		// The first moving step sets the flight speed; after that bounces never slow the bird.
		if (flightSpeed <= 0) {
			flightSpeed = speed;
		}
		Vector2 dir = v / speed;
		if (Mathf.Abs(dir.y) < minVerticalShare) {
			dir = new Vector2(dir.x, dir.y >= 0 ? minVerticalShare : -minVerticalShare).normalized;
		}
		rb.velocity = dir * flightSpeed;
	}

	void Update() {
		if (eyes != null && eyes.activeSelf != doEyes) {
			eyes.SetActive(doEyes);
		}
	}
}
