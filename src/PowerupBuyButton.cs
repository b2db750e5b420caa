using UnityEngine;

/// <summary>
/// The buy button on a power-up card with none left. On the level panel's cards (levelPan set) it
/// opens the purchase through the level panel; on the cards in a level, through the map.
/// </summary>
public class PowerupBuyButton : MonoBehaviour
{
	public PowerupType powerupType;
	public LevelPanel levelPan;

	void OnClick ()
	{
		if (levelPan != null) {
			levelPan.addPowerup (powerupType);
		} else {
			GameController.getGameController ().platforms.openPurchasePanel (powerupType);
		}
	}
}
