/*
 * Controls a guide character. Unless it is the walrus, `Awake` starts three independent loops
 * (blinking, arm flapping and propeller frames), which run only while the serialized `blinking`
 * flag is true; if it is false at `Awake`, they end at once. The public methods drive tweens for
 * sliding in and out, free moves, text bounce and a teleporter sequence.
 */
using UnityEngine;
using System.Collections;

public class HBGuide : MonoBehaviour {
    public bool walrus = false;
    public TweenPosition moveOutTween;
    public TweenPosition moveOutCenterTween;
    public TweenPosition freeTween;
    public TweenScale textBounce;
    public TMPro.TextMeshPro panelText;

    public GameObject[] propellers;
    public GameObject curPropller;
    public TweenRotation leftArm;
    public TweenRotation rightArm;
    public UITexture eyeLids;
    public bool blinking;

    public GameObject teleporter;
    public TweenAlpha yellowPengTween;
    public GameObject teleporterEffects;

    void Awake()
    {
        if (!walrus)
        {
            StartCoroutine(blink());
            StartCoroutine(flap());
            StartCoroutine(propeller());
        }
    }

    /// <summary>
    /// Resets the text bounce to its start without playing it, then flips the slide-out tween's
    /// direction.
    /// </summary>
    public void moveOut()
    {
        textBounce.ResetToBeginning();
        moveOutTween.Toggle();
    }

    public void moveOutCenter()
    {
        textBounce.ResetToBeginning();
        moveOutCenterTween.Toggle();
    }

    public void moveBack()
    {
        // Moves relative to the current position, 500 units left over 0.5 s, so calling it twice
        // moves 1000.
        TweenPosition.Begin(gameObject, 0.5f, transform.localPosition - new Vector3(500, 0, 0));
    }

    public void moveBackCenter()
    {
        moveOutCenterTween.Toggle();
    }

    /// <summary>
    /// `from` and `to` are rebuilt from the current position on every call, so `to` is an offset
    /// rather than a target.
    /// </summary>
    public void moveFree(Vector3 to)
    {
        freeTween.from = transform.localPosition;
        freeTween.to = transform.localPosition + to;
        freeTween.Toggle();
    }

    public void bounceText()
    {
        textBounce.ResetToBeginning();
        textBounce.PlayForward();
    }

    public void setText(string text)
    {
        panelText.text = text;
        bounceText();
    }

    /// <summary>
    /// Collapses the bubble's scale to zero; `setText` makes it visible again by replaying the
    /// scale tween from its start.
    /// </summary>
    public void hideText()
    {
        textBounce.gameObject.transform.localScale = Vector3.zero;
        panelText.text = string.Empty;
    }

    
    /// <summary>
    /// Plays both arm tweens from their start together, then waits a random 2–5 s.
    /// </summary>
    IEnumerator flap()
    {
        while (blinking)
        {
            leftArm.ResetToBeginning();
            leftArm.PlayForward();
            rightArm.ResetToBeginning();
            rightArm.PlayForward();
            float blinkWait = Random.Range(2f, 5f);
            yield return new WaitForSeconds(blinkWait);
        }
        yield return null;
    }

    /// <summary>
    /// Shows one propeller frame every 0.1 s, hiding the previous one and wrapping the index. With
    /// three frames the order is 0, 1, 2, 0 and so on; the first pass hides and re-shows frame 0.
    /// `propellers` must not be empty.
    /// </summary>
    IEnumerator propeller()
    {
        int index = 0;
        curPropller = propellers[index];
        while (blinking)
        {
            curPropller.SetActive(false);
            curPropller = propellers[index];
            curPropller.SetActive(true);
            index++;
            if (index >= propellers.Length)
                index = 0;
            float blinkWait = 0.1f;
            yield return new WaitForSeconds(blinkWait);
        }
        yield return null;
    }

    /// <summary>
    /// Closes at 0.4 fill per frame (0 → 0.4 → 0.8 → 1), holds for 0.1 s, then opens at 0.45 per
    /// frame (1 → 0.55 → 0.1 → 0). It then waits 2–5 s.
    /// </summary>
    IEnumerator blink()
    {
        while (blinking)
        {

            while (eyeLids.fillAmount < 1)
            {
                eyeLids.fillAmount += 0.4f;
                if (eyeLids.fillAmount > 1f)
                    eyeLids.fillAmount = 1;
                yield return null;
            }
            eyeLids.fillAmount = 1;
            yield return new WaitForSeconds(0.1f);
            while (eyeLids.fillAmount > 0f)
            {
                eyeLids.fillAmount -= 0.45f;
                if (eyeLids.fillAmount < 0)
                    eyeLids.fillAmount = 0;
                yield return null;
            }
            float blinkWait = Random.Range(2f, 5f);
            yield return new WaitForSeconds(blinkWait);
        }
        yield return null;
    }

    public void showTeleporter()
    {
        teleporter.SetActive(true);
    }

    public void doTeleporterEffects()
    {
        teleporterEffects.SetActive(true);
        yellowPengTween.PlayForward();
    }

    /// <summary>
    /// Plays the teleporter's scale tween backwards; the teleporter object itself stays active.
    /// </summary>
    public void hideTeleporter()
    {
        teleporter.GetComponent<TweenScale>().PlayReverse();
    }
}
