using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// The in-level power-up bar: the fire and lightning penguin buttons with the counts the player
/// owns, the label of birds on hand, and the gem count shown while a power-up is bought in a level.
/// </summary>
public class PowerupBar : MonoBehaviour {

	public PowerupButton p1;
	public PowerupButton p2;
	public TextMeshPro ballLabel;
	// Shown by toggleGemCount; its TextMeshPro child holds the gem total.
	public GameObject currentGemCount;
	// Lifts the bar above a tutorial's cover.
	public TweenPosition raiseTween;

	bool exemption;

	/// <summary>
	/// GameData clears its listeners when a level starts, so the bar registers again each time.
	/// </summary>
	public void init() {
		exemption = false;
		GameData.getGameData().onPowerupUpdate.Add(new GameData.PowerupUpdate(onPowerupUpdate));
	}

	public void setupPowerups() {
		GameData gd = GameData.getGameData();
		p1.setup(this, unlocked(p1, gd));
		p2.setup(this, unlocked(p2, gd));
	}

	bool unlocked(PowerupButton pb, GameData gd) {
		return pb.powerupType == PowerupType.FIRE_FORCE ? gd.canUseFire() : gd.canUseLightning();
	}

	public void resetHard() {
		exemption = false;
		p1.unPop();
		p2.unPop();
		if (raiseTween != null) {
			raiseTween.ResetToBeginning();
			raiseTween.enabled = false;
		}
	}

	public void setBallLabels(Dictionary<ProjectileType, int> counts) {
		int blue = 0;
		counts.TryGetValue(ProjectileType.BLUE_BIRD, out blue);
		ballLabel.text = "x" + blue;
	}

	public void updatePowerupCounts() {
		p1.updateCount();
		p2.updateCount();
	}

	void onPowerupUpdate(PowerupType type, int amount) {
		updatePowerupCounts();
	}

	/// <summary>
	/// The one-shot penguin is spent, so neither button stays down.
	/// </summary>
	public void unPopPowerups() {
		p1.unPop();
		p2.unPop();
		updatePowerupCounts();
	}

	/// <summary>
	/// A card tutorial points at the bar while touch is closed; until a button is used, its press
	/// is let through anyway.
	/// </summary>
	public void raisePowerups() {
		exemption = true;
		if (raiseTween != null) {
			raiseTween.ResetToBeginning();
			raiseTween.PlayForward();
		}
	}

	public bool checkExemption() {
		return exemption;
	}

	public void endExemption() {
		exemption = false;
	}

	public void toggleGemCount() {
		currentGemCount.SetActive(!currentGemCount.activeSelf);
	}

	public PowerupButton getOther(PowerupButton pb) {
		return pb == p1 ? p2 : p1;
	}
}
