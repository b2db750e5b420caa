/*
 * Loops a cannon in and out. After initialWait, Update starts the move-in-and-fire coroutine. From
 * then on, every moveInWait seconds, it alternates between toggling the cannon back out and
 * starting another shot. The coroutine toggles the tweens in and shows a sparking fuse. After the
 * move-in time plus 3 s, it spawns a blast effect and a brick launched up and to the left.
 */
using UnityEngine;
using System.Collections;

public class CannonFire : MonoBehaviour {
	public float moveInWait;
	public float initialWait;
	private float startTime;
	public TweenPosition moveIn;
	private bool movedIn;
	private float waitTime;
	public TweenPosition fireCover;
	public GameObject launchBrick;
	public GameObject launchBrickStartPos;
	public GameObject cannonBlastPos;
	public GameObject spark;
	public GameObject cannonExplode;

	void Awake() {
		waitTime = initialWait;
		startTime = Time.time;
	}


	void Update () {
		if(Time.time - startTime > waitTime) {
			// movedIn is set true at the start of the coroutine, so the next timeout toggles out
			// based only on elapsed time.
			if(this.movedIn) {
				this.movedIn = false;
				moveIn.Toggle();
				fireCover.Toggle();
				startTime = Time.time;
			} else {
				StartCoroutine(moveInAndFire());
				startTime = Time.time;
			}
			// Only the first wait uses initialWait, and every later wait uses moveInWait.
			this.waitTime = moveInWait;
		}
	}

	IEnumerator moveInAndFire() {
		this.movedIn = true;
		fireCover.Toggle();
		moveIn.Toggle();
		spark.SetActive(true);
		spark.GetComponent<TweenPosition>().ResetToBeginning();
		spark.GetComponent<TweenPosition>().PlayForward();	
		yield return new WaitForSeconds(moveIn.duration + 3f);
		spark.SetActive(false);
		GameObject cannonExInst = Instantiate(cannonExplode, cannonBlastPos.transform.position, cannonExplode.transform.rotation);
		// Both spawned objects are placed under this object's parent.
		cannonExInst.transform.parent = transform.parent.transform;
		GameObject brick = Instantiate(launchBrick, launchBrickStartPos.transform.position, launchBrick.transform.rotation);
		// The force (-600, 300) pushes the brick left and upward.
		brick.GetComponent<Rigidbody2D>().AddForce(new Vector3(-600f, 300, 0f));
		brick.transform.parent = transform.parent.transform;
	}

	
}
