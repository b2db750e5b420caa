/*
 * Shows a running count of destroyed items against a target, such as 3/8, and replays its scale
 * tweens each time it is enabled.
 */
using UnityEngine;
using TMPro;

public class CannonBar : MonoBehaviour {
	public UIGrid cannonGrid;
	public Texture brightTex;
	public TweenScale tween;
	public TweenScale textTween;
	public TextMeshPro countText;
	public int noDest;
	private int acrossCount;

	/// <summary>
	/// Call this before registerDestroy so the total is set. It also resets the count to zero.
	/// </summary>
	public void startCannon(int accrossCount) {
		this.acrossCount = accrossCount;
		noDest = 0;
		countText.text = "0/" + accrossCount;
	}

	public void OnEnable() {
		textTween.ResetToBeginning();
		textTween.PlayForward();
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	public void registerDestroy() {
		noDest++;
		countText.text = "" + noDest + "/" + acrossCount;
	}
}
