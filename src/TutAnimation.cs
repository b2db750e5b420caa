using UnityEngine;

/// <summary>
/// Base of the looping demo panels a level introduction shows (animatedPowerup). Each subclass
/// runs its own loop and closes through its button; a panel may also bring in the guide to talk
/// over the demo.
/// </summary>
public class TutAnimation : MonoBehaviour {

	/// <summary>
	/// A guide (HBGuide) placed in the panel at its prefab position; without one no guide shows.
	/// </summary>
	public GameObject tutGuide;
	public string tutGuideText;
	public bool addedTutGuide;

	public void addTutGuide() {
		addedTutGuide = true;
		if (tutGuide == null) return;
		HBGuide g = Utils.AddUIChildToParent(gameObject, tutGuide).GetComponent<HBGuide>();
		g.moveOut();
		if (!string.IsNullOrEmpty(tutGuideText)) {
			g.setText(tutGuideText);
		}
	}
}
