/*
 * Loops a tutorial demo in which penguin and nPenguin hop through moveToLocs in three half-second
 * tweens, with the walrus eyebrows toggled at each hop and an aim line shown briefly before the
 * first hop. OnDisable sets ended, which stops the loop after its current pass, while FixedUpdate
 * scrolls texOffset on its own clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;

public class NonStopAnimation : TutAnimation {
	VectorLine[] vecLines = new VectorLine[1];
	
	public GameObject penguin;
	public GameObject nPenguin;
	public GameObject lineTrail;
	public GameObject[] bubbles;
	
	VectorLine v1;
	
	public Material lineMaterial;
	public GameObject highlightObj;
	public GameObject spinningHighlight;
	public GameObject [] moveToLocs;
	public Vector3 startPos;
	public GameObject fireExplode;
	public GameObject panel;
	public TweenPosition walrusEyeBrows;
	
	Vector3 yellowOrigPos;
	public Vector3 yellowOrigScale;
	
	Vector3 addPenguinOrigPos;
	Vector3 nPenguinOrigPos;
	
	public float texOffset;
	
	public bool ended;
	
	public GameObject bubbleOne;
	public GameObject bubbleTwo;
	
	public GameObject bubblePop;
	public GameObject yellowBubblePop;
	
	public GameObject yellowPeng;
	public GameObject yellowPengBurst;

	public TMPro.TextMeshPro counterText;	
	public GameObject leftSpin;
	public GameObject rightSpin;
	public GameObject addPenguin;
	
	public TMPro.TextMeshPro bubbleTwoText;
	
	public AimAssist aimAssist;
	
	Vector3[] origScale;
	Vector3[] origPosition;
	
	Vector3 origPenguinPos;
	Vector3 origPengScale;
	
	void Start () {
		// Both start positions are stored once, so each pass can snap back to them and small tween
		// drift does not build up.
		nPenguinOrigPos = nPenguin.transform.localPosition;
		
		origPenguinPos = penguin.transform.localPosition;
		
		StartCoroutine(runAnimation());
	}
	
	IEnumerator runAnimation(){
		
		GameObject effectParent = aimAssist.transform.parent.gameObject;
		
		// ended is read only at the top of each pass, which lasts 0.4 + 3 × 0.5 = 1.9 seconds.
		while(!ended){
			nPenguin.transform.localPosition = nPenguinOrigPos;
			penguin.transform.localPosition = origPenguinPos;
			
			// The aim line points from the penguin to the first target for 0.4 seconds and is
			// cleared before the penguin moves.
			aimAssist.init(penguin.transform.localPosition, moveToLocs[0].transform.localPosition);
			
			yield return new WaitForSeconds(0.4f);
			aimAssist.reset();
			
			// Across the three steps, penguin goes start → loc 0 → loc 1 → start, while nPenguin
			// moves into the spot penguin just left.
			TweenPosition.Begin(penguin, 0.5f, moveToLocs[0].transform.localPosition);
			TweenPosition.Begin(nPenguin, 0.5f, origPenguinPos);
			
			walrusEyeBrows.Toggle();
			
			
			yield return new WaitForSeconds(0.5f);
			TweenPosition.Begin(penguin, 0.5f, moveToLocs[1].transform.localPosition);
			TweenPosition.Begin(nPenguin, 0.5f, moveToLocs[0].transform.localPosition);
			
			
			walrusEyeBrows.Toggle();
			
			yield return new WaitForSeconds(0.5f);
			
			TweenPosition.Begin(penguin, 0.5f, origPenguinPos);
			TweenPosition.Begin(nPenguin, 0.5f, moveToLocs[1].transform.localPosition);
			
			// There are three toggles per pass, an odd count, so each pass begins from the
			// opposite eyebrow state to the one before.
			walrusEyeBrows.Toggle();
			yield return new WaitForSeconds(0.5f);
			
			
			
		}
	}
	
	void OnDisable(){
		ended = true;
	}
	
	public void FixedUpdate(){
		// texOffset drops 0.04 per fixed step and wraps to 1 once below zero; at a 0.02-second
		// fixed step, one cycle takes about half a second.
		texOffset-= 0.04f;
		if(texOffset < 0){
			texOffset = 1;
		}
	}
	
	public void notifyButtonPressed(){
		GameController.getGameController().notifyPreviewButtonPressed();
	}
}
