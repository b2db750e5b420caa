/*
 * A coroutine slides a text banner in, holds it for 2.9 seconds, slides it back out over one
 * second, then destroys its own object.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class LevelInstructions : MonoBehaviour {

    public TextMeshPro label;
    public TweenPosition tp;

    public IEnumerator showText(string text)
    {
        gameObject.transform.position = tp.from;
        label.text = text;
        tp.PlayForward ();
        yield return new WaitForSeconds (2.9f);
        tp.PlayReverse ();
        yield return new WaitForSeconds (1f);
        Destroy (this.gameObject);
    }
}
