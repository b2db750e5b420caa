/*
 * Moves the object sideways in two steps. runMove first waits for the reset tween to carry it back
 * to the origin, then starts the sideways tween without waiting for it to finish.
 */
using System.Collections;
using UnityEngine;

public class SideMover : MonoBehaviour
{
	public TweenPosition sideMover;

	public TweenPosition resetTween;

	public IEnumerator runMove(bool left)
	{
		yield return StartCoroutine(resetPosition());
		StartCoroutine(goSideways(left));
	}

	public IEnumerator resetPosition()
	{
		resetTween.from = transform.position;
		resetTween.to = UnityEngine.Vector3.zero;
		resetTween.ResetToBeginning();
		resetTween.PlayForward();
		yield return new WaitForSeconds(resetTween.duration);
	}

	public IEnumerator goSideways(bool left)
	{
		// Left moves the object to x 0.75 and right moves it to x -0.75, both relative to the
		// origin.
		if (!left)
		{
			sideMover.to = new UnityEngine.Vector3(-0.75f, 0f, 0f);
		}
		else
		{
			sideMover.to = new UnityEngine.Vector3(0.75f, 0f, 0f);
		}
		sideMover.ResetToBeginning();
		sideMover.PlayForward();
		yield return new WaitForSeconds(sideMover.duration);
	}
}
