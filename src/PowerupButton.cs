using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// A button of the power-up bar. A press arms its penguin (fire or electric) at the launcher and
/// the button stays popped up until the penguin is spent; a press on a popped button puts the
/// penguin away again. It needs a penguin in GameData, except on the level that introduces it,
/// where the penguin is free.
/// </summary>
public class PowerupButton : MonoBehaviour {

	public PowerupType powerupType;
	public TextMeshPro countLabel;
	// Plays forward to pop the button up and back to lower it.
	public TweenScale popTween;
	// A PowerupBuyButton shown instead of the count when none are owned.
	public GameObject buyButton;

	public bool popped;

	PowerupBar bar;

	public void setup(PowerupBar owner, bool unlocked) {
		bar = owner;
		gameObject.SetActive(unlocked);
		unPop();
		updateCount();
	}

	public void updateCount() {
		int count = getCount();
		countLabel.text = "" + count;
		if (buyButton != null) {
			buyButton.SetActive(count <= 0 && !isFreeLevel());
		}
	}

	/// <summary>
	/// Shows the button popped up, as when its penguin is armed.
	/// </summary>
	public void activate() {
		popped = true;
		popTween.PlayForward();
	}

	public void unPop() {
		popped = false;
		popTween.PlayReverse();
	}

	void OnClick() {
		GameController gc = GameController.getGameController();
		if (gc.gameOver || gc.pauseActive) {
			return;
		}
		if (popped) {
			// Once the penguin has left the launcher it can no longer be put away.
			ProjectileType pt = getProjectileType();
			if (gc.balls.ContainsKey(pt) && gc.balls[pt].Count > 0) {
				unPop();
				gc.resetPowerups();
			}
			return;
		}
		if (getCount() <= 0 && !isFreeLevel()) {
			return;
		}
		PowerupButton other = bar.getOther(this);
		if (other.popped) {
			ProjectileType otherType = other.getProjectileType();
			if (!gc.balls.ContainsKey(otherType) || gc.balls[otherType].Count == 0) {
				return;
			}
			other.unPop();
			gc.resetPowerups();
		}
		StartCoroutine(arm(gc));
	}

	/// <summary>
	/// Waits for the birds to finish sliding back from a penguin put away just before, since
	/// GameController ignores a new penguin while they move.
	/// </summary>
	IEnumerator arm(GameController gc) {
		while (gc.movingExistingAround) {
			yield return null;
		}
		if (powerupType == PowerupType.FIRE_FORCE) {
			gc.setFirePenguin();
		}
		else {
			gc.setElectricPenguin();
		}
		if (gc.currentProjType == getProjectileType()) {
			activate();
			bar.endExemption();
			gc.notifyPowerupPressed();
		}
	}

	ProjectileType getProjectileType() {
		return powerupType == PowerupType.FIRE_FORCE ? ProjectileType.FIRE_PENGUIN : ProjectileType.ELECTIRC_PENGUIN;
	}

	int getCount() {
		GameData gd = GameData.getGameData();
		return powerupType == PowerupType.FIRE_FORCE ? gd.getFirePowerupCount() : gd.getLightningPowerupCount();
	}

	bool isFreeLevel() {
		int level = GameController.getGameController().currentLevelOpen;
		return level == (powerupType == PowerupType.FIRE_FORCE ? GameData.fireUnlock : GameData.lightningUnlock);
	}
}
