/*
 * Loops a tutorial demo of the jam machine until disabled: the penguin aims, moves to two marked
 * spots, the blade speeds up, spreaders play and jam bubbles appear, while a counter shows 5, 4,
 * 3. Start records the penguin's position so every pass restarts from it. FixedUpdate scrolls
 * texOffset on its own.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;
using TMPro;

public class JamMachineAnimation : TutAnimation {

	public GameObject penguin;
	
	public GameObject lineTrail;
	
	public GameObject[] bubbles;

	VectorLine[] vecLines = new VectorLine[1];
	
	VectorLine v1;
	
	public Material lineMaterial;

	public GameObject highlightObj;

	public GameObject spinningHighlight;

	public GameObject[] moveToLocs;
	
	public Vector3 startPos;
	
	public GameObject fireExplode;
	
	public GameObject panel;
	
	Vector3 yellowOrigPos;

	public Vector3 yellowOrigScale;


	private Vector3 addPenguinOrigPos;
	
	public float texOffset;
	
	public bool ended;

	public AimAssist aimAssist;
	
	Vector3[] origScale;
	
	Vector3[] origPosition;

	private Vector3 origPenguinPos;

	private Vector3 origPengScale;

	public GameObject bubbleOne;

	public TextMeshPro jamMachineText;

	public GameObject bubbleTwo;

	public GameObject bubblePop;

	public GameObject yellowBubblePop;

	public GameObject yellowPeng;

	public GameObject yellowPengBurst;

	public TextMeshPro counterText;

	public GameObject leftSpin;

	public GameObject rightSpin;

	public GameObject addPenguin;

	public JamBladeRotator jbr;

	public GameObject[] jamBubbles;

	public TweenPosition[] jamSpreaders;

	public TextMeshPro bubbleTwoText;
	
	// Use this for initialization
	void Start () {
		origPenguinPos = penguin.transform.localPosition;
		StartCoroutine(runAnimation());
	}

	IEnumerator runAnimation(){
		GameObject effectParent = aimAssist.transform.parent.gameObject;
		// ended is checked once per pass, at the top of the loop.
		while(!ended)
		{
			// Each pass resets the bubbles, the counter text and the penguin position before
			// replaying; one pass waits 1.2 + 0.5 + 0.5 + 0.3 + 2.5 = 5 seconds plus a frame.
			leftSpin.SetActive(true);
			foreach(GameObject go in jamBubbles)
			{
				go.SetActive(false);
			}
			jamMachineText.text = "5";
			penguin.transform.localPosition = origPenguinPos;
			aimAssist.init(penguin.transform.localPosition, moveToLocs[0].transform.localPosition);
			bubbleOne.SetActive(true);
			yield return new WaitForSeconds(1.2f);
			leftSpin.SetActive(false);
			aimAssist.reset();
			TweenPosition.Begin(penguin, 0.5f, moveToLocs[0].transform.localPosition);
			yield return new WaitForSeconds(0.5f);
			jamMachineText.text = "4";
			TweenPosition.Begin(penguin, 0.5f, moveToLocs[1].transform.localPosition);
			yield return new WaitForSeconds(0.5f);
			jbr.doSpeedUp();
			jamMachineText.text = "3";
			foreach(TweenPosition tp in jamSpreaders)
			{
				tp.gameObject.SetActive(true);
				tp.ResetToBeginning();
				tp.PlayForward();
			}
			yield return new WaitForSeconds(0.3f);
			foreach(GameObject go in jamBubbles)
			{
				go.SetActive(true);
			}
			// The spreaders are rewound and hidden once the bubbles are shown.
			foreach(TweenPosition tp in jamSpreaders)
			{
				tp.ResetToBeginning();
				tp.gameObject.SetActive(false);
			}
			yield return new WaitForSeconds(2.5f);
			
			yield return null;
		}
	}
	
	void OnDisable(){
		ended = true;
	}
	
	
	public void FixedUpdate () {
		
		// Counts down by 0.04 per fixed step and wraps to 1 below zero, a cycle of about 25 steps.
		texOffset -= 0.04f;
		if(texOffset < 0){
			texOffset = 1f;
		}
			
	}
	
	
	public void notifyButtonPressed(){
		// Forwards the press to the game controller.
		GameController.getGameController().notifyPreviewButtonPressed();
	}
	

}
