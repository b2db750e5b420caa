/*
 * Sets the notice text and replays the scale tween from its start, so each call pops the notice
 * again.
 */
using DG.Tweening;
using UnityEngine;

public class HouseBuilderNotifier : MonoBehaviour
{
	public TweenScale scaleTween;

	public TMPro.TextMeshPro notice;

	public void show(string msg)
	{
		notice.text = msg;
		
		scaleTween.ResetToBeginning();
		scaleTween.PlayForward();
	}
}
