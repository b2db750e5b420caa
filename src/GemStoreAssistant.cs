/*
 * Animates an idle shop character. `Start` begins an endless blink loop, and `Update` fires the
 * eye glance, the arm raise and the bounce, each on its own randomly redrawn interval.
 */
using UnityEngine;
using System.Collections;

public class GemStoreAssistant : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        blinking = true;
        StartCoroutine(blink());
    }

    /// <summary>
    /// All timers start at 0, so on the first frame every animation fires at once before its waits
    /// are drawn. `Random.Range` with ints excludes the maximum, giving a glance every 4–8 s and an
    /// arm raise or bounce every 8–11 s. Only `eyeGlance` may be left unassigned.
    /// </summary>
    float glanceWait = 0;
    public TweenPosition eyeGlance;
    public TweenRotation raisedArm;
    public TweenScale bounce;
    public UITexture eyelids;
    public GameObject[] eyelashes;
    public Vector3[] glancePositions;
    float lastEyes = 0;
    float lastArmRaise = 0;
    float armWait = 0;
    
    
    float bounceTime = 0;
    float lastBounce = 0;

    // Update is called once per frame
    void Update()
    {
        if (eyeGlance != null && Time.time - lastEyes > glanceWait)
        {
            eyeGlance.Toggle();
            glanceWait = Random.Range(4, 9);
            lastEyes = Time.time;
        }
        if (Time.time - lastArmRaise > armWait)
        {
            raisedArm.Toggle();
            armWait = Random.Range(8, 12);
            lastArmRaise = Time.time;
        }
        if (Time.time - lastBounce > bounceTime)
        {
            bounce.ResetToBeginning();
            bounce.PlayForward();
            bounceTime = Random.Range(8, 12);
            lastBounce = Time.time;
        }

    }
    /// <summary>
    /// Blinking
    /// </summary>
    
    bool blinking = false;
    /// <summary>
    /// Closes the eyelids at 0.5 fill per frame (two frames), holds for 0.1 s, then opens at 0.55
    /// per frame (1 → 0.45 → 0). After that it waits a float 5–9 s. `blinking` is only set true in
    /// this class, so the loop runs for as long as the object keeps it.
    /// </summary>
    IEnumerator blink()
    {
        while (blinking)
        {

            while (eyelids.fillAmount < 1)
            {
                eyelids.fillAmount += 0.5f;
                if (eyelids.fillAmount > 1f)
                    eyelids.fillAmount = 1;
                yield return null;
            }
            eyelids.fillAmount = 1;
            yield return new WaitForSeconds(0.1f);
            while (eyelids.fillAmount > 0f)
            {
                eyelids.fillAmount -= 0.55f;
                if (eyelids.fillAmount < 0)
                    eyelids.fillAmount = 0;
                yield return null;
            }
            float blinkWait = Random.Range(5f, 9f);
            yield return new WaitForSeconds(blinkWait);
        }
        yield return null;
    }
}
