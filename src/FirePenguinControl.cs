/*
 * Handles a launched projectile that stops when it hits a box, a multi-shot or any object with a
 * Box component. It then moves onto the struck box, pulls in and explodes every true box in the
 * 3x3 grid cells around it, spawns a blast and a parachuting penguin, hands the controller back to
 * the blue bird, and destroys itself. Collection instead tweens it back to the controller's start
 * position and returns it there. Update drives random eye glances and a failsafe that nudges slow
 * vertical speeds, and FixedUpdate turns the eyes toward the velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirePenguinControl : Projectile {
	public GameObject eyes;
	public Vector3 eyeStartPos;
	public float eyeDistanceMod;
	public float maxDistDelta;
	public GameObject parachutePenguin;
	public GameObject core;
	public GameObject flamePref;
	public GameController gm;
	private bool fDestroyCalled;
	public TweenPosition eyeGlance;
	private float lastEyes;
	private float glanceWait;
	public Vector3[] glancePositions;
	private float launchStartTime;
	private Rigidbody2D rb2;
	
	
	/// <summary>
	/// Caches the controller and body, and starts the glance timer so the first glance comes about
	/// four seconds after waking.
	/// </summary>
	void Awake () {
		gm = GameController.getGameController();
		rb2 = GetComponent<Rigidbody2D>();
		glanceWait = 4;
		doEyes = true;
		lastEyes = Time.time;
	}
	
	/// <summary>
	/// Always passes false for justSpawned, so a projectile that has already returned is never
	/// collected again, and returnBall always runs at the end.
	/// </summary>
	public override void collectBall(GameController gc, bool justSpawned = false, float retTime = 0.2f, bool doSizeMod = false){
		StartCoroutine(collectBallInternal(gc, false, retTime, doSizeMod));
	}

	public override void forceCollection (float retTime)
	{
		
	}


	/// <summary>
	/// Stamps the launch time that the failsafe in Update measures from; the force is the direction
	/// scaled by launchForce and is applied once.
	/// </summary>
	public override void launch (Vector3 direction, GameController gameController)
	{
		returned = false;
		inPosition = false;
		launchStartTime = Time.time;
		gm = gameController;
		Vector2 force = direction * launchForce;
		GetComponent<Rigidbody2D>().AddForce(force);
	}
	
	public override void setDisableOnReturn (bool val)
	{
		
	}

	/// <summary>
	/// Continued contact with a box counts as a new hit on every physics step; fireDestroy's
	/// fDestroyCalled guard makes every call after the first do nothing.
	/// </summary>
	void OnCollisionStay2D (Collision2D other){
		if(other.gameObject.tag == "Box"){
			OnCollisionEnter2D(other);
		}
	}

	void OnCollisionEnter2D(Collision2D other){

		// This branch alone does not stop the projectile; it only notifies the FatPenguin
		// component on the collider's parent object.
		if(other.gameObject.tag == "FatPenguin"){
			other.gameObject.transform.parent.gameObject.GetComponent<FatPenguin>().fatPenguinHit();
		}

		// Zeroing the velocity and setting returned stops Update's failsafe and blocks collection
		// before the blast coroutine starts.
		if(other.gameObject.tag == "Box" || other.gameObject.tag == "MultiShot" ||
		   other.gameObject.GetComponent<Box>() != null){
			Rigidbody2D rb2 = GetComponent<Rigidbody2D>();
			rb2.velocity = Vector2.zero;
			returned = true;
			StartCoroutine(fireDestroy(other.gameObject.GetComponent<Box>(), other.gameObject));
			GameController.getGameController().soundStorage.playSound(SoundType.FIRE_EXPLODE);
		}

		// A wrapper hit is redirected to the box it is attached to, but only when the wrapper has
		// an AttachedWrapper with a parent box.
		if(other.gameObject.tag == "Wrapper"){
			if(other.gameObject.GetComponent<AttachedWrapper>() != null && 
				other.gameObject.GetComponent<AttachedWrapper>().parentBox != null){
				Box b = other.gameObject.GetComponent<AttachedWrapper>().parentBox;
				StartCoroutine(fireDestroy(b, b.gameObject));
			}
		}


	}

	/// <summary>
	/// Runs the blast in timed stages: 0.1 s to move onto the struck box, 0.2 s to pull its
	/// neighbours in, 0.2 s before the blast, and 0.3 s before self-destruction.
	/// </summary>
	IEnumerator fireDestroy(Box bc, GameObject other){
		// Only the first call gets past this point; the flag is set once and is never cleared,
		// because the object is destroyed at the end.
		if (fDestroyCalled) {
			yield break;
		}
		fDestroyCalled = true;
		GameController.getGameController().soundStorage.playSound(SoundType.BALL_HIT);
		Vector3 otherPos = other.transform.position;
		GetComponent<Collider2D>().enabled = false;
		GameObject[,] boxLocs = gm.getBoxLocs();
		// The struck box's grid coordinates centre the 3x3 scan; with bX 4 and bY 7 it checks x 3
		// to 5 and y 6 to 8, which includes the struck box itself when it is a true box.
		int bX = bc.x;
		int bY = bc.y;
		List<GameObject> suckedIn = new List<GameObject>();
		GetComponent<CircleCollider2D>().enabled = false;

		other.transform.parent = null;
		TweenPosition.Begin(gameObject, 0.1f, other.transform.position);
		TweenScale.Begin(gameObject, 0.3f, gameObject.transform.localScale * 1.4f);
		yield return new WaitForSeconds(0.1f); 
		core.SetActive(false);
		for(int i = -1;i<2;i++){
			for(int j = -1;j<2;j++){
				GameObject cellBox = checkVal(bX + i, bY + j, boxLocs);
				if(cellBox != null){
					suckedIn.Add(cellBox);
				}
			}
		}
		for(int i = 0;i<suckedIn.Count;i++){
			// Each box is unparented and shrinks to zero while moving to the impact point, over
			// the same 0.2 s that the next wait covers.
			suckedIn[i].transform.parent = null;
			TweenPosition.Begin(suckedIn[i], 0.2f, otherPos);
			TweenScale.Begin(suckedIn[i], 0.2f, Vector3.zero);
		}
		yield return new WaitForSeconds(0.2f); 
		for(int i = 0;i<suckedIn.Count;i++){
			// Boxes destroyed during the wait compare equal to null, so explode runs only on those
			// still present.
			if(suckedIn[i] != null){
				suckedIn[i].GetComponent<Box>().explode();
			}
		}
		yield return new WaitForSeconds(0.2f);
		//special explosion
		GameObject asset = AssetPool.getPool().firepowerupBlast;

		Instantiate(asset, transform.position, asset.transform.rotation);
		gm.moveBackExistingOuter(true);
		gm.movingExistingAround = false;
		//parachute penguin
		GameObject penguin = Instantiate(parachutePenguin, transform.position,
		                                          parachutePenguin.transform.rotation);
		TweenPosition tp = penguin.GetComponent<TweenPosition>();
		tp.from = penguin.transform.position;
		// The parachute penguin falls 11 units and drifts 1.5 to 2.5 units to a random side; with
		// select 1 and xVal 2, it ends 2 units left of and 11 below its spawn point.
		int select = Random.Range(0,2);
		float xVal = 0;
		if(select == 0){
			xVal = Random.Range(-1.5f,-2.5f);
		} else {
			xVal = Random.Range(1.5f,2.5f);
		}
		tp.to = penguin.transform.position - new Vector3(xVal,11,0);
		tp.PlayForward();
		gm.setCurrentProjectile(ProjectileType.BLUE_BIRD);
		gm.setFirePenguinDown(false);
		yield return new WaitForSeconds(0.3f); 
		gm.registerOneShotDestroy(this);
		Destroy(gameObject);
   
	}
  
	/// <summary>
	/// Physics is stopped and the collider disabled during the return tween; both are restored at
	/// the start position after retTime plus 0.02 s.
	/// </summary>
	IEnumerator collectBallInternal(GameController gc, bool justSpawned, 
	                       float retTime, bool doSizeMod){
		// Quits if a collection is already running, or if the projectile has returned (as after
		// any box hit) and justSpawned is false.
		if(collecting || (returned && !justSpawned)){
			yield break;
		}
		collecting = true;
		returned = true;
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);
		GetComponent<Rigidbody2D>().Sleep();
		gc.receiveFirstBack(gameObject, true);
		TweenPosition.Begin (gameObject, retTime, gc.startPos);
		yield return new WaitForSeconds(retTime + 0.02f);
		GetComponent<Collider2D>().enabled = true;
		inPosition = true;
		if(!justSpawned){
			gc.returnBall(this);
		}
		collecting = false;
	}

	/// <summary>
	/// Returns the object at cell x, y only when the cell is inside both array bounds, holds an
	/// object, and that object's Box is a true box; otherwise it returns null. This lets the 3x3
	/// scan run past grid edges: in a 10-wide grid, x of -1 or 10 gives null.
	/// </summary>
	public GameObject checkVal(int x, int y, GameObject[,] boxLocs){
		if(x >= 0 && y >= 0 && x < boxLocs.GetLength(0) && y < boxLocs.GetLength(1)){
			if(boxLocs[x,y] != null && boxLocs[x,y].GetComponent<Box>().trueBox){
				return boxLocs[x,y];
			} else {
				return null;
			}
		} else {
			return null;
		}
	}

	void FixedUpdate(){
		if(eyes != null){
			// The eyes are pulled toward eyeStartPos plus the normalised velocity times
			// eyeDistanceMod, at most maxDistDelta per step; at zero velocity they drift back to
			// the start position.
			Vector3 dir = GetComponent<Rigidbody2D>().velocity;
		
			dir = dir.normalized;
			dir *= eyeDistanceMod;
			eyes.transform.localPosition = Vector3.MoveTowards(eyes.transform.localPosition, eyeStartPos + dir,maxDistDelta);
		}
	}
	// Update is called once per frame
	void Update () {
		//wobble eyes
		if(eyeGlance != null && doEyes && Time.time - lastEyes > glanceWait){
			eyeGlance.to = glancePositions[Random.Range(0,glancePositions.Length)];
			eyeGlance.ResetToBeginning();
			eyeGlance.PlayForward();
			// The int overload of Random.Range excludes its upper bound, so the next glance waits
			// 3 or 4 seconds.
			glanceWait = Random.Range(3,5);
			lastEyes = Time.time;
		}
		if(returned){
			return;
		}

		if(!inPosition){
			if(Time.time - launchStartTime > 2){ //failsafe

				// After two seconds in flight, a vertical speed between -1 and 1 is pushed 0.8
				// further from zero each frame: 0.5 becomes 1.3 and -0.2 becomes -1.0, and zero
				// counts as upward.
				if(rb2.velocity.y >= 0){
					if(rb2.velocity.y < 1){
						rb2.velocity = new Vector2(rb2.velocity.x, rb2.velocity.y + 0.8f);
					}
				} else {
					if(rb2.velocity.y >= -1){ 
						rb2.velocity = new Vector2(rb2.velocity.x, rb2.velocity.y - 0.8f);
					}
				}
			}
		}
	}
}
