/*
 * Loops a tutorial preview in which the penguin aims, launches along two waypoints, pops the first
 * bubble and sets off dragon flames that send homing shots at the other bubbles. runAnimation
 * repeats the cycle until OnDisable sets ended. popAllBubbles runs alongside it and launches one
 * shot per bubble through createPHoming, which hides the target and spawns a pop effect when its
 * tween ends.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DigitalRuby.FastLineRenderer;

public class DragonFireBubbleAnimation : TutAnimation {

	public GameObject penguin;

	public GameObject[] bubbles;

	public GameObject[] moveToLocs;

	public Vector3 startPos;
	public GameObject fireExplode;
	public GameObject panel;
	private Vector3 yellowOrigPos;
	public Vector3 yellowOrigScale;

	private Vector3 addPenguinOrigPos;
	public float texOffset;

	public bool ended;
	public AimAssist aimAssist;

	private Vector3[] origScale;
	private Vector3[] origPosition;

	private Vector3 origPenguinPos;

	private Vector3 origPengScale;

	public GameObject bubbleOne;
	public GameObject bubblePop;
	public GameObject leftSpin;

	public GameObject dragonHoming;
	public GameObject dragonFlames;

	public GameObject[] otherBubbles;

	void Start ()
	{
		origPenguinPos = penguin.transform.localPosition;

		StartCoroutine (runAnimation ());
	}

	IEnumerator runAnimation(){	
		GameObject effectParent = aimAssist.transform.parent.gameObject;

		// One pass lasts 1.2 + 0.5 + 0.4 + 2.2 = 4.3 seconds plus a frame. Each pass starts by
		// restoring the penguin and re-showing every bubble the previous pass hid.
		while (!ended) {
			leftSpin.SetActive (true);
			penguin.transform.localPosition = origPenguinPos;
			aimAssist.init (penguin.transform.localPosition, moveToLocs[0].transform.localPosition);
			bubbleOne.SetActive (true);
			for (int i = 0; i  < otherBubbles.Length; i++) {
				otherBubbles [i].SetActive (true);

			}

			yield return new WaitForSeconds (1.2f);
			leftSpin.SetActive (false);
			aimAssist.reset ();

			TweenPosition.Begin (penguin, 0.5f, moveToLocs [0].transform.localPosition);

			yield return new WaitForSeconds (0.5f);

			TweenPosition.Begin (penguin, 0.5f, moveToLocs [1].transform.localPosition);
			bubbleOne.SetActive (false);
			dragonFlames.SetActive (true);
			// Started as its own coroutine so the shots keep launching while this loop turns the
			// flames off 0.4 s later.
			StartCoroutine (popAllBubbles ());
			yield return new WaitForSeconds (0.4f);
			dragonFlames.SetActive (false);
			yield return new WaitForSeconds (2.2f);

			yield return null;
		}
	}

	IEnumerator popAllBubbles(){
		GameObject effectParent = aimAssist.transform.parent.gameObject;
		for (int i = 0; i < otherBubbles.Length; i++) {
			createPHoming (effectParent, dragonHoming, bubbleOne.transform.localPosition, otherBubbles [i]);
			// Waits only after even indices. i=0 leaves alone, i=1 and 2 leave together 0.1 s
			// later, then 3 and 4, and so on.
			if (i % 2 == 0) {
				yield return new WaitForSeconds (0.1f);
			}
		}
	}

	private GameObject createPHoming(GameObject parent, GameObject pref, Vector3 pos, GameObject targ){
		GameObject phoming = NGUITools.AddChild (parent, pref);
		phoming.transform.localPosition = pos;
		GameObject effectParent = aimAssist.transform.parent.gameObject;
		// Runs when the 0.4 s tween ends. It reads targ's position at that moment for the pop
		// effect, then hides the bubble and destroys the shot.
		EventDelegate finEv = new EventDelegate (() => {
			GameObject bPop = NGUITools.AddChild (effectParent, bubblePop);
			bPop.transform.localPosition = targ.transform.localPosition;
			targ.SetActive(false);
			Destroy (phoming);
			
		});

		TweenPosition tp = TweenPosition.Begin (phoming, 0.4f, targ.transform.localPosition);
		EventDelegate.Add (tp.onFinished, finEv);
		return phoming;
	}

	void OnDisable(){
		ended = true;
	}

	public void FixedUpdate(){
		// Drops by 0.04 per physics step and wraps to 1 once below 0, so it cycles within 0..1.
		texOffset -= 0.04f;

		if (texOffset < 0) {
			texOffset = 1;
		}
	}

	public void notifyButtonPressed(){
		GameController.getGameController ().notifyPreviewButtonPressed ();
	}
}
