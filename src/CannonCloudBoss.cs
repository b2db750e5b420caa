/*
 * A cloud boss that patrols sideways and fires bubbles from a cannon, with each shot falling
 * harder and being pushed a little further. Each frame doBossMovement first tries a spawn. Then,
 * if a live projectile of the current type exists, the boss tracks it with its eyes and moves at
 * full speed toward the wall on the far side from it. Otherwise it patrols between turn points at
 * half speed. Each spawn runs a coroutine that turns a cannon, waits, then launches a physics
 * bubble sideways. startGrav grows by gravInc on each successful spawn.
 */
using UnityEngine;
using System.Collections;

public class CannonCloudBoss : WalrusBoss, CloudCallable {
	public GameObject cloudCenter;
	public float startGrav;
	public float gravInc;
	public GameObject bigCannon;
	public GameObject spawnLoc;
	public float walroAcrossSpeed;
	
	void Awake() {
		// Passing false turns collision between the box and wall layers back on.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("BoxLayer"),LayerMask.NameToLayer("WallLayer"),false);	
		GameController.getGameController().addCloudBubble(this.gameObject);
		// A startGrav of zero falls back to 0.075.
		if(startGrav == 0f) {
			startGrav = 0.075f;
		}
	}

	public void increaseStrength() {
		val += 2;
		textMesh.text = "" + val;
		bounceText(0.3f, new Vector3(1.1f, 1.1f, 1.1f), null);
	}

	public override void doBossMovement() {
		if(gm != null && gm.gameStarted) {
			// active is cleared each frame so a ball tracked on an earlier frame is not reused.
			active = null;
			doBubbleSpawn();
			if(gm.activeBallDict.ContainsKey(gm.currentProjType)) {
				// Only the first ball in the list for the current type is tracked, and a ball
				// already marked returned counts as none.
				active = gm.activeBallDict[gm.currentProjType][0];
				if(active != null && active.GetComponent<Projectile>().returned) {
					active = null;
				}
				if(active != null) {
					Vector3 pos =(active.transform.position);
					// The eyes are recomputed from eyeStartPos each frame, so they sit at most
					// 0.04 units from rest and lean toward a point 4 units below the ball.
					eyes.transform.localPosition = Vector3.MoveTowards(eyeStartPos, pos - new Vector3(0f, 4f, 0f), 0.04f);
				}
			}
			if(active == null) {
				if(goingLeft) {
					// The left turn point is one brick width in from the left edge, shifted by
					// leftSideBuffer, with 0.05 tolerance. On arrival y becomes 2 and a new patrol
					// height is picked between startY-1 and startY+2.
					if(Mathf.Abs(transform.position.x + leftSideBuffer - (gm.getModLeft().x + gm.getModBrickWidth() * 1f)) < 0.05f) {
						y = 2;
						goingLeft = false;
						curY = startY + Random.Range(-1f, 2f);
					} else {
						Vector3 dest = new Vector3(gm.getModLeft().x, curY, startZ);
						transform.position = Vector3.MoveTowards(transform.position, dest, hoverSpeed / 2f); 
					}
				} else {
					// The right turn point is two brick widths in from the right edge, and y
					// becomes bricksAcross-2, mirroring the 2 used on the left.
					if(Mathf.Abs(transform.position.x - rightSideBuffer - (gm.getModRight().x - gm.getModBrickWidth() * 2f)) < 0.05f) {
						y = gm.currentLevel.bricksAcross - 2;
						goingLeft = true;
						curY = startY + Random.Range(-1f, 2f);
					} else {
						Vector3 dest = new Vector3(gm.getModRight().x - gm.getModBrickWidth() * 2f, curY, startZ);
						transform.position = Vector3.MoveTowards(transform.position, dest, hoverSpeed / 2f); 
					}
				}
			} else if(active.transform.position.x > transform.position.x) {
				// A ball to the right sends the boss toward the left side at the full hoverSpeed,
				// which is twice the patrol speed.
				transform.position = Vector3.MoveTowards(transform.position, new Vector3(gm.getModLeft().x + (gm.getModBrickWidth() * 1f), curY, startZ), hoverSpeed);
			} else {
				transform.position = Vector3.MoveTowards(transform.position, new Vector3(gm.getModRight().x - (gm.getModBrickWidth() * 2f), curY, startZ), hoverSpeed);
			}
		}
	}
	
	/// <summary>
	/// The spawn interval shrinks by 0.01 s per second of play, for example 2 s at the start and 1
	/// s after 100 s, down to the 0.4 s that one shot's turn and fire take.
	/// </summary>
	public override void doBubbleSpawn() {
		if(Time.time - lastGen > Mathf.Max(0.4f, 2f - (Time.time - startTime) / 100f)) {
			
			// checkBubbles gets -1 while heading left and 1 while heading right.
			bool noObstruct = checkBubbles(goingLeft ? -1 : 1);
			if(noObstruct) {
				// Gravity grows only on successful spawns, so each launched bubble falls more
				// steeply than the last.
				startGrav += gravInc;
				StartCoroutine(makeBubbles());
				lastGen = Time.time;
				lastGenPos = transform.position;
			}
			else{
				// When the path is blocked, lastGen is pushed 0.3 s later, so the next try comes
				// about 0.3 s on rather than on the next frame.
				lastGen = lastGen + 0.3f;
			}
		}
	}
	
	public override IEnumerator makeBubbles() {
		// A rampTime of zero defaults to 15 s.
		if(rampTime == 0f) {
			rampTime = 15f;
		}
		// modSpeed rises by rampIncrease at most once per call, and only after rampTime has passed
		// since the last rise. The clock then restarts.
		if(Time.time - modTimeStart > rampTime) {
			modSpeed += rampIncrease;
			modTimeStart = Time.time;
		}
		// Integer Random.Range excludes the upper bound, so choice is 0 or 1 with even odds.
		int choice = Random.Range(0, 2);
		if(choice == 0) {
			rotateLeft.ResetToBeginning();
			rotateLeft.PlayForward();
			yield return new WaitForSeconds(0.2f);
			shootBubble(true);
		} else {
			rotateRight.ResetToBeginning();
			rotateRight.PlayForward();
			yield return new WaitForSeconds(0.2f);
			shootBubble(false);
		}
		yield return new WaitForSeconds(0.2f);
	}
	
	private void shootBubble(bool left) {
		GameObject go = formBubble(spawnLoc.transform.position, null, 2, bubbleVal, 0f, null, false);
		gm.formMachineBubble(go, 0.2f, true);
		go.GetComponent<Box>().ignoreRegister = false;
		GameObject explosion = null;
		if(left) {
			explosion = AssetPool.getPool().getAsset(PooledAsset.CANNON_EXPLODE_LEFT);
		} else {
			explosion = AssetPool.getPool().getAsset(PooledAsset.CANNON_EXPLODE_RIGHT);
		}
		
		explosion.transform.position = spawnLoc.transform.position;
		explosion.gameObject.SetActive(true); 
		Vector3 origScale = go.transform.localScale;
		// These settings make the bubble a solid dynamic body: the trigger is off, collision is
		// continuous with interpolation for fast movement, and sleeping is disabled so it keeps
		// simulating.
		go.GetComponent<Collider2D>().isTrigger = false;
		Rigidbody2D phys = go.AddComponent<Rigidbody2D>();
		go.GetComponent<Rigidbody2D>().collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		go.GetComponent<Rigidbody2D>().interpolation = RigidbodyInterpolation2D.Interpolate;
		phys.gravityScale = startGrav;
		
		phys.mass = 1f;
		phys.sleepMode = RigidbodySleepMode2D.NeverSleep;
		// The push is 0.8 to 1.1 times walroAcrossSpeed plus 90*gravInc. For example, a speed of
		// 100 with gravInc 0.01 gives 80.9 to 110.9. Left-cannon shots push toward +x and
		// right-cannon shots toward -x.
		float shotSpeed = Random.Range(walroAcrossSpeed * 0.8f, walroAcrossSpeed * 1.1f);
		if(left) {
			phys.AddForce(new Vector2(shotSpeed + (90f * gravInc), 0f));
		} else {
			phys.AddForce(new Vector2(-(shotSpeed + (90f * gravInc)), 0f));
		}
		return;
		
	}
	
	public GameObject getCloudCenter() {
		return cloudCenter;
	}
}
