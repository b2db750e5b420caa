/*
 * Loops a tutorial demo in which a penguin is aimed and tweened through three bubbles, popping
 * each one. It then releases a yellow penguin that shrinks away while the counter goes from 0/1 to
 * 1/1. Start records the transforms that each cycle restores and then starts the loop coroutine.
 * OnDisable sets ended, which the loop checks only between cycles. FixedUpdate separately scrolls
 * texOffset.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;
using System.Collections.Generic;
using DG.Tweening;

public class IceRevealAnimation : TutAnimation 
{
	public GameObject penguin;
	public GameObject lineTrail;

	public GameObject[] bubbles;
    VectorLine v1;

    public Material lineMaterial;
    public GameObject highlightObj;
    public GameObject spinningHighlight;

    /// <summary>
    /// runAnimation reads indices 0 to 6, so this needs at least seven entries. Entries 0, 2 and 4
    /// are where bubbles pop, 1 and 3 are the moves after a pop, 5 is the penguin's exit and 6 is
    /// the yellow penguin's destination.
    /// </summary>
    public GameObject[] moveToLocs;

	public Vector3 startPos;
	public GameObject fireExplode;
    public GameObject panel;
	Vector3 yellowOrigPos;
    public Vector3 yellowOrigScale;

    public float texOffset;
	public bool ended;

    public AimAssist aimAssist;

    Vector3[] origScale;
    Vector3[] origPosition;
    Vector3 origPenguinPos;
    Vector3 origPengScale;

    VectorLine[] vecLines = new VectorLine[1];

    public GameObject bubbleOne;
    public GameObject bubbleTwo;
    public GameObject bubbleThree;

    public GameObject bubblePop;

    public GameObject yellowPeng;
    public GameObject yellowPengBurst;

    public TMPro.TextMeshPro counterText;

    public GameObject leftSpin;
    public GameObject rightSpin;
    public GameObject topSpin;

	// Use this for initialization
	void Start () 
	{
        origPenguinPos = penguin.transform.localPosition;
        yellowOrigPos = yellowPeng.transform.localPosition;
        yellowOrigScale = yellowPeng.transform.localScale;

        StartCoroutine(runAnimation());
        if(!addedTutGuide)
        	addTutGuide();
	}

	IEnumerator runAnimation()
	{
        // Pops and the burst are spawned as children of the yellow penguin's parent, so the copied
        // local positions line up in the same space.
        GameObject effectParent = yellowPeng.transform.parent.gameObject;
        while (!ended)
        {
            
            // Each pass first restores what the previous pass changed: the counter, the spin
            // hints, the yellow penguin's transform and visibility, the penguin's position and all
            // three bubbles.
            counterText.text = "0/1";
            leftSpin.SetActive(true);
            rightSpin.SetActive(false);
            topSpin.SetActive(false);
            yellowPeng.transform.localPosition = yellowOrigPos;
            yellowPeng.transform.localScale = yellowOrigScale;
            yellowPeng.GetComponent<UITexture>().enabled = true;
            penguin.transform.localPosition = origPenguinPos;
            // Each aim phase points the aim assist from the penguin to the next target while a
            // spin hint shows, then resets it before the penguin moves.
            aimAssist.init(penguin.transform.localPosition,moveToLocs[0].transform.localPosition);
            bubbleOne.SetActive(true);
            bubbleTwo.SetActive(true);
            bubbleThree.SetActive(true);
            
            yield return new WaitForSeconds(1.2f);
            leftSpin.SetActive(false);
            aimAssist.reset();
            TweenPosition.Begin(penguin,0.5f,moveToLocs[0].transform.localPosition);
            yield return new WaitForSeconds(0.5f);
            bubbleOne.SetActive(false);
            var bPop = NGUITools.AddChild(effectParent,bubblePop);
            bPop.transform.localPosition = bubbleOne.transform.localPosition;

            TweenPosition.Begin(penguin,0.5f,moveToLocs[1].transform.localPosition);
            yield return new WaitForSeconds(0.5f);

            aimAssist.init(penguin.transform.localPosition,moveToLocs[2].transform.localPosition);
            rightSpin.SetActive(true);
            yield return new WaitForSeconds(2.0f);
            rightSpin.SetActive(false);
            aimAssist.reset();
            
            TweenPosition.Begin(penguin,0.4f,moveToLocs[2].transform.localPosition);
            yield return new WaitForSeconds(0.4f);
            bubbleTwo.SetActive(false);
            bPop = NGUITools.AddChild(effectParent,bubblePop);
            bPop.transform.localPosition = bubbleTwo.transform.localPosition;

            TweenPosition.Begin(penguin,0.4f,moveToLocs[3].transform.localPosition);
            yield return new WaitForSeconds(0.4f);

            aimAssist.init(penguin.transform.localPosition,moveToLocs[4].transform.localPosition);
            topSpin.SetActive(true);
            yield return new WaitForSeconds(2.0f);
            topSpin.SetActive(false);
            aimAssist.reset();
            
            TweenPosition.Begin(penguin,0.4f,moveToLocs[4].transform.localPosition);
            yield return new WaitForSeconds(0.4f);
            bubbleThree.SetActive(false);
            bPop = NGUITools.AddChild(effectParent,bubblePop);
            bPop.transform.localPosition = bubbleThree.transform.localPosition;

            bPop = NGUITools.AddChild(effectParent,yellowPengBurst);
            bPop.transform.localPosition = yellowPeng.transform.localPosition;

            TweenPosition.Begin(penguin,0.4f,moveToLocs[5].transform.localPosition);
            // This is a two-step shrink. The second tween reads the scale reached by then, so from
            // scale 1 it grows to 1.2 and then heads to about 0.48.
            TweenScale.Begin(yellowPeng,0.2f,yellowPeng.transform.localScale*1.2f);
            yield return new WaitForSeconds(0.2f);
            TweenPosition.Begin(yellowPeng,0.5f,moveToLocs[6].transform.localPosition);
            TweenScale.Begin(yellowPeng,0.5f,yellowPeng.transform.localScale*0.4f);
            yield return new WaitForSeconds(0.5f);

            yellowPeng.GetComponent<UITexture>().enabled = false;
            yellowPeng.transform.localPosition = yellowOrigPos;
            yellowPeng.transform.localScale = yellowOrigScale;
            counterText.text = "1/1";
            // One pass waits about 9.7 s in total (1.2+0.5+0.5+2+0.4+0.4+2+0.4+0.4+0.2+0.5+1.2),
            // plus a frame.
            yield return new WaitForSeconds(1.2f);

            yield return null;
        }
	}

    

	void OnDisable()
	{
		// Nothing shown clears this flag, so once it is set the loop ends at its next top-of-loop
		// check.
		ended = true;
	}
	
	public void FixedUpdate () 
	{
		// Starting at 1, it drops 0.04 per fixed step and snaps back to 1 once below 0, so it
		// cycles about every 25 to 26 steps.
		texOffset -= 0.04f;
		if(texOffset < 0)
		{
			texOffset = 1;
		}
	}
	
	public void notifyButtonPressed()
	{
		GameController.getGameController().notifyPreviewButtonPressed();
	}

}
