/*
 * Loops a tutorial demo until the component is disabled. Each pass restores the rocket and penguin
 * to the poses captured in Start and shows an aim guide. It then tweens the penguin through two
 * waypoints, popping a bubble on the way, and steers the rocket through each rocketLocs point in
 * turn. OnDisable sets ended, so the coroutine stops at its next loop check.
 */
using UnityEngine;
using System.Collections;

public class RocketIntroAnimation : TutAnimation {

	public GameObject penguin;
	public GameObject lineTrail;
	public GameObject[] bubbles;

	private Vectrosity.VectorLine v1;
	public Material lineMaterial;

	public GameObject highlightObj;
	public GameObject spinningHighlight;
	public GameObject[] moveToLocs;

	public Vector3 startPos;

	public GameObject fireExplode;
	public GameObject panel;

	Vectrosity.VectorLine[] vecLines = new Vectrosity.VectorLine[1];
	Vector3 rocketOrigPos;
	public Vector3 yellowOrigScale;

	public float texOffset;
	public bool ended;

	public AimAssist aimAssist;

	Vector3[] origScale;
	Vector3[] origPosition;
	private Vector3 origPenguinPos;
	private Vector3 origPengScale;

	public GameObject bubbleOne;
	public GameObject bubbleTwo;
	public GameObject bubblePop;

	public GameObject rocketPeng;
	public GameObject rocketPengBurst;
	public GameObject leftSpin;
	public GameObject[] rocketLocs;
	public float maxMove;
	Quaternion originalRot;

	void Start() {
		origPenguinPos = penguin.transform.localPosition;

		rocketOrigPos = rocketPeng.transform.localPosition;
		yellowOrigScale = rocketPeng.transform.localScale;

		// Captured once so each pass can restore the rocket's heading after it has been turned
		// toward waypoints.
		originalRot = rocketPeng.transform.rotation;

		StartCoroutine(runAnimation());
	}

	IEnumerator runAnimation() {

		GameObject effectParent = rocketPeng.transform.parent.gameObject;

		while(!ended) {

			leftSpin.SetActive(true);
			rocketPeng.transform.rotation = originalRot;
			rocketPeng.transform.localPosition = rocketOrigPos;
			rocketPeng.transform.localScale = yellowOrigScale;
			rocketPeng.GetComponent<UITexture>().enabled = true;

			penguin.transform.localPosition = origPenguinPos;
			aimAssist.init(penguin.transform.localPosition, moveToLocs[0].transform.localPosition);

			bubbleOne.SetActive(true);

			yield return new WaitForSeconds(1.2f);
			
			leftSpin.SetActive(false);
			aimAssist.reset();

			TweenPosition.Begin(penguin, 0.5f, moveToLocs[0].transform.localPosition);

			// The wait equals the 0.5 second tween, so the penguin arrives before the bubble pops.
			yield return new WaitForSeconds(0.5f);

			bubbleOne.SetActive(false);
			GameObject bPop = NGUITools.AddChild(effectParent, bubblePop);
			bPop.transform.localPosition = bubbleOne.transform.localPosition;

			TweenPosition.Begin(penguin, 0.5f, moveToLocs[1].transform.localPosition);
			
			yield return new WaitForSeconds(0.5f);

			for (int i = 0; i < rocketLocs.Length; i++) {
				GameObject cur = rocketLocs[i];
				Vector3 pengLoc = rocketPeng.transform.localPosition;
				Vector3 rTo = cur.transform.localPosition;

			
				Vector3 dir = rTo - pengLoc;
				dir.Normalize();
				
				// Atan2 gives the travel angle, and subtracting 90 aligns the sprite's up axis
				// with it; e.g. a target straight to the right gives 0 and a Z rotation of -90.
				float rot_z = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg; 
				Quaternion targRotation = Quaternion.Euler(0f, 0f, rot_z - 90);

				while(Vector3.Distance(pengLoc, rTo) > 0.01f) {

					// Turns at most 6 degrees per frame.
					rocketPeng.transform.rotation = Quaternion.RotateTowards(rocketPeng.transform.rotation, targRotation, 6f);
					// maxMove is the step per frame, so a leg takes about distance divided by
					// maxMove frames; the loop ends within 0.01 units.
					rocketPeng.transform.localPosition = Vector3.MoveTowards(pengLoc, rTo, maxMove);

					yield return null;
					pengLoc = rocketPeng.transform.localPosition;
				}
			}

			yield return new WaitForSeconds(2f);

			yield return null;
		}
	}

	void OnDisable() {
		ended = true;
	}

	public void FixedUpdate() {

		// Counts down by 0.04 per physics step and wraps to 1 once below zero, repeating about
		// every 26 steps.
		texOffset -= 0.04f;
		if (texOffset < 0)
			texOffset = 1f;
	}

	public void notifyButtonPressed() {
		GameController.getGameController().notifyPreviewButtonPressed();
	}
}
