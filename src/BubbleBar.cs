using UnityEngine;
using TMPro;

/// <summary>
/// Progress toward the level's quota of destroyed blocks, shown on block-drop, non-stop and
/// climbing levels, with the icon of the level's mode.
/// </summary>
public class BubbleBar : MonoBehaviour {

	public UITexture fill;
	public TextMeshPro countLabel;
	public UITexture modeIcon;
	public Texture blockDropIcon;
	public Texture nonStopIcon;
	public Texture climbingIcon;

	public void setMode(LevelControl lc) {
		if (lc.climbingMode) {
			modeIcon.mainTexture = climbingIcon;
		}
		else if (lc.moveMode) {
			modeIcon.mainTexture = nonStopIcon;
		}
		else {
			modeIcon.mainTexture = blockDropIcon;
		}
		updateBubbleBar(0, lc.blocksToSpawn);
	}

	public void updateBubbleBar(int destroyed, int total) {
		int shown = Mathf.Min(destroyed, total);
		fill.fillAmount = total > 0 ? shown / (float)total : 0f;
		countLabel.text = shown + "/" + total;
	}
}
