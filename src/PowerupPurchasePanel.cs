using UnityEngine;
using TMPro;

/// <summary>
/// Sells one fire or lightning power-up for gems (GameData.FIRE_COST, LIGHTNING_COST). Opened
/// from the level panel, whose close override shows that panel again, or in a level, where the
/// game stays paused until it closes. It removes its copy when closed.
/// </summary>
public class PowerupPurchasePanel : Panel
{
	public TextMeshPro costLabel;

	private LevelPanel levelPanel;
	private PowerupType powerupType;
	private bool fromLevelPanel;
	private bool closing;

	public void init (LevelPanel levelPanel, PowerupType powerupType, bool fromLevelPanel)
	{
		this.levelPanel = levelPanel;
		this.powerupType = powerupType;
		this.fromLevelPanel = fromLevelPanel;
		updateCost ();
	}

	public override void onShow ()
	{
		updateCost ();
	}

	public override void onHide ()
	{
	}

	private int getCost ()
	{
		return powerupType == PowerupType.FIRE_FORCE ? GameData.FIRE_COST : GameData.LIGHTNING_COST;
	}

	private void updateCost ()
	{
		costLabel.text = "" + getCost ();
	}

	public void buy ()
	{
		if (!open || closing)
			return;

		GameData gd = GameData.getGameData ();
		int cost = getCost ();
		if (!gd.canSpendGems (cost)) {
			toGemShop ();
			return;
		}

		gd.spendGems (cost);
		if (powerupType == PowerupType.FIRE_FORCE) {
			gd.addFire (1);
		} else {
			gd.addLightning (1);
		}
		close ();
	}

	public void close ()
	{
		if (!open || closing)
			return;
		closing = true;

		hide (new EventDelegate (() => {
			if (!fromLevelPanel) {
				GameController gc = GameController.getGameController ();
				gc.setPauseActive (false);
				gc.powerupBar.toggleGemCount ();
			}
			Destroy (getCopyRoot ());
		}));
	}

	/// <summary>
	/// Not enough gems: the shop opens, and closing it brings this panel back.
	/// </summary>
	private void toGemShop ()
	{
		PlatformLevels platforms = GameController.getGameController ().platforms;
		EventDelegate keep = closeOverride;
		closeOverride = null;
		hide (null);

		platforms.showGemShop (new EventDelegate (() => {
			closeOverride = keep;
			show (null);
			// The shop lifts the map's pause on closing, which the level panel's purchase holds.
			if (fromLevelPanel)
				platforms.setPauseInput (true);
		}));
	}

	/// <summary>
	/// The panel was copied under the level panel's UIRoot, maybe inside a parent of its own; the
	/// whole copy goes.
	/// </summary>
	private GameObject getCopyRoot ()
	{
		for (Transform t = transform; t.parent != null; t = t.parent) {
			if (t.parent.gameObject == levelPanel.UIRoot)
				return t.gameObject;
		}
		return gameObject;
	}
}
