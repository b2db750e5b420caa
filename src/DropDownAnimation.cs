/*
 * Loops a tutorial preview of the drop-down effect. The penguin aims and bounces through two
 * bubbles along four waypoints, and after each bubble the dropDown tween lowers its object by 40
 * units. runAnimation repeats until OnDisable sets ended. It snaps dropDown back to zero at the
 * start of each pass, so the two 40-unit drops start again from the top.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using DigitalRuby.FastLineRenderer;
using Vectrosity;

public class DropDownAnimation : TutAnimation {

	public GameObject penguin;
	public GameObject lineTrail;

	public GameObject[] bubbles;

	private VectorLine v1;
	public Material lineMaterial;
	public GameObject highlightObj;
	public GameObject spinningHighlight;
	public GameObject[] moveToLocs;

	public Vector3 startPos;
	public GameObject fireExplode;
	public GameObject panel;
	private Vector3 yellowOrigPos;
	public TweenPosition dropDown;
	public Vector3 yellowOrigScale;

	public float texOffset;

	public bool ended;
	public AimAssist aimAssist;
	private VectorLine[] vecLines = new VectorLine[1];
	private Vector3[] origScale;
	private Vector3[] origPosition;

	private Vector3 origPenguinPos;

	private Vector3 origPengScale;

	public GameObject bubbleOne;
	public GameObject bubbleTwo;
	public GameObject bubblePop;
	public GameObject yellowPeng;
	public GameObject yellowPengBurst;
	public GameObject leftSpin;
	public GameObject rightSpin;

	void Start ()
	{
		origPenguinPos = penguin.transform.localPosition;

		StartCoroutine (runAnimation ());
	}

	IEnumerator runAnimation(){	
		GameObject effectParent = bubbleOne.transform.parent.gameObject;

		// A pass takes 1.2 + 0.5 + 0.5 + 0.5 + 2.0 + 0.4 + 0.5 + 0.2 + 1.2 = 7.0 seconds plus one
		// frame.
		while (!ended) {
			
			dropDown.gameObject.transform.localPosition = Vector3.zero;	
			leftSpin.SetActive (true);
			rightSpin.SetActive (false);
			penguin.transform.localPosition = origPenguinPos;
			aimAssist.init (penguin.transform.localPosition, moveToLocs[0].transform.localPosition);
			bubbleOne.SetActive (true);
			bubbleTwo.SetActive (true);
			yield return new WaitForSeconds (1.2f);
			leftSpin.SetActive (false);
			aimAssist.reset ();

			TweenPosition.Begin (penguin, 0.5f, moveToLocs [0].transform.localPosition);

			yield return new WaitForSeconds (0.5f);

			bubbleOne.SetActive (false);
			// The pop effect is placed from the hidden bubble's transform, which keeps its
			// position after SetActive(false).
			GameObject bPop = NGUITools.AddChild (effectParent, bubblePop);
			bPop.transform.localPosition = bubbleOne.transform.localPosition;
			TweenPosition.Begin (penguin, 0.5f, moveToLocs [1].transform.localPosition);
			yield return new WaitForSeconds (0.5f);
			// from and to are set before ResetToBeginning, so the replay starts at the new from
			// value. Here the object moves from 0 to -40.
			dropDown.from = Vector3.zero;
			dropDown.to = new Vector3 (0, -40, 0);
			dropDown.ResetToBeginning ();
			dropDown.PlayForward ();
			yield return new WaitForSeconds (0.5f);
			// Both aim points are raised by 40, the distance dropDown has just moved, for the
			// second shot.
			aimAssist.init (penguin.transform.localPosition + new Vector3 (0, 40, 0), moveToLocs [2].transform.localPosition + new Vector3 (0, 40, 0));

			rightSpin.SetActive (true);

			yield return new WaitForSeconds (2.0f);
			rightSpin.SetActive (false);
			aimAssist.reset ();

			TweenPosition.Begin (penguin, 0.4f, moveToLocs [2].transform.localPosition);
			yield return new WaitForSeconds (0.4f);
			bubbleTwo.SetActive (false);
			bPop = NGUITools.AddChild (effectParent, bubblePop);
			bPop.transform.localPosition = bubbleTwo.transform.localPosition;
			TweenPosition.Begin (penguin, 0.4f, moveToLocs [3].transform.localPosition);
			yield return new WaitForSeconds (0.5f);
			// The second drop continues from -40 to -80, and the next pass snaps it back to zero.
			dropDown.from = new Vector3 (0, -40, 0);
			dropDown.to = new Vector3 (0, -80, 0);
			dropDown.ResetToBeginning ();
			dropDown.PlayForward ();
			yield return new WaitForSeconds (0.2f);
			yield return new WaitForSeconds (1.2f);

			yield return null;
		}
	}

	void OnDisable(){
		ended = true;
	}

	public void notifyButtonPressed(){
		GameController.getGameController ().notifyPreviewButtonPressed ();
	}
}
