/*
 * Loops a tutorial demonstration until `ended` is set. Each pass resets the penguin and shows four
 * bubbles with an aim preview. The penguin slides to the first target, bubble one pops with the
 * grape effect, and 0.1 s later the other three pop together while bubble three's counter drops
 * from 10 to 5. The penguin then moves to the second location and the scene holds before the next
 * pass. `FixedUpdate` scrolls `texOffset` independently of the loop.
 */
using UnityEngine;
using System.Collections;
using Vectrosity;

public class GrapeBubbleAnimation : TutAnimation
{
    VectorLine[] vecLines = new VectorLine[1];
    public GameObject penguin;
    public GameObject lineTrail;
    public GameObject[] bubbles;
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
    Vector3 addPenguinOrigPos;
    public float texOffset = 0;
    public bool ended = false;
    public AimAssist aimAssist;

    // Use this for initialization
    void Start()
    {
        // The start position is stored before the loop begins, so every pass can put the penguin
        // back in the same place.
        origPenguinPos = penguin.transform.localPosition;
        StartCoroutine(runAnimation());
    }

    Vector3[] origScale;
    Vector3[] origPosition;
    Vector3 origPenguinPos;
    Vector3 origPengScale;

    public GameObject bubbleOne;
    public GameObject bubbleTwo;
    public GameObject bubbleThree;
    public GameObject bubbleFour;

    public GameObject bubblePop;
    public GameObject grapeBubblePop;

    public GameObject yellowPeng;
    public GameObject yellowPengBurst;

    public TMPro.TextMeshPro counterText;
    public GameObject leftSpin;
    public GameObject rightSpin;

    public GameObject addPenguin;

    public TMPro.TextMeshPro bubbleTwoText;
    public TMPro.TextMeshPro bubbleThreeText;

    IEnumerator runAnimation()
    {
        // Pop effects are added under the aim assist's parent and placed at each bubble's local
        // position.
        GameObject effectParent = aimAssist.transform.parent.gameObject;
        while (!ended)
        {
            
            bubbleThreeText.text = 10 + "";
            leftSpin.SetActive(true);
            penguin.transform.localPosition = origPenguinPos;
            aimAssist.init(penguin.transform.localPosition, moveToLocs[0].transform.localPosition);
            bubbleOne.SetActive(true);
            bubbleTwo.SetActive(true);
            bubbleThree.SetActive(true);
            bubbleFour.SetActive(true);
            // Each pass shows the aim preview from the penguin toward `moveToLocs[0]` for 1.2 s
            // before moving.
            yield return new WaitForSeconds(1.2f);

            leftSpin.SetActive(false);
            aimAssist.reset();
            // The wait matches the tween's 0.5 s duration, so bubble one pops as the penguin
            // arrives.
            TweenPosition.Begin(penguin, 0.5f, moveToLocs[0].transform.localPosition);
            yield return new WaitForSeconds(0.5f);
            //fire
            bubbleOne.SetActive(false);
            GameObject bPop = NGUITools.AddChild(effectParent, grapeBubblePop);
            bPop.transform.localPosition = bubbleOne.transform.localPosition;
            yield return new WaitForSeconds(0.1f);

            bPop = NGUITools.AddChild(effectParent, bubblePop);
            bPop.transform.localPosition = bubbleTwo.transform.localPosition;
            bubbleTwo.SetActive(false);
            bPop = NGUITools.AddChild(effectParent, bubblePop);
            bPop.transform.localPosition = bubbleThree.transform.localPosition;
            bubbleThree.SetActive(false);
            bPop = NGUITools.AddChild(effectParent, bubblePop);
            bPop.transform.localPosition = bubbleFour.transform.localPosition;
            bubbleFour.SetActive(false);
            bubbleThreeText.text = 5 + "";
            TweenPosition.Begin(penguin, 0.5f, moveToLocs[1].transform.localPosition);
            yield return new WaitForSeconds(0.5f);
            // Together with the 0.5 s move, the scene holds about 2.7 s before the next pass
            // resets everything.
            yield return new WaitForSeconds(2.2f);
            yield return null;
            
        }
    }

    /// <summary>
    /// `ended` is never cleared in this class and `Start` runs only once, so the demonstration loop
    /// is not restarted after the object has been disabled.
    /// </summary>
    void OnDisable()
    {
        ended = true;
    }

    /// <summary>
    /// Lowers the offset by 0.04 each physics step and wraps to 1 once it drops below zero, making
    /// one cycle roughly 25–26 steps. Starting from 0, the first step gives −0.04, which becomes 1.
    /// </summary>
    public void FixedUpdate()
    {
        texOffset -= 0.04f;
        if (texOffset < 0)
            texOffset = 1;
    }


    /// <summary>
    /// Only forwards the press to `GameController`.
    /// </summary>
    public void notifyButtonPressed()
    {
        GameController.getGameController().notifyPreviewButtonPressed();
    }

}
