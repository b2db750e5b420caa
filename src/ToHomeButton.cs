using UnityEngine;
using TMPro;

/// <summary>
/// A button that leaves the map for the house builder, with a badge counting what is new there:
/// buildings the star power now buys and a finished building. The badge follows the star power.
/// </summary>
public class ToHomeButton : MonoBehaviour
{
	public GameObject notifier;
	public TextMeshPro notifierLabel;

	// Set while a tutorial gives star power, so that the badge does not change under it.
	public bool ignoreUpdate;

	/// <summary>
	/// Called on each spawn of the map, after GameData has dropped its listeners.
	/// </summary>
	public void init ()
	{
		ignoreUpdate = false;
		GameData.getGameData ().onCurrencyUpdate.Add (currencyUpdate);
	}

	// GameData outlives the map's scene, so the listener leaves with the button.
	void OnDestroy ()
	{
		if (GameData.getGameData () != null)
			GameData.getGameData ().onCurrencyUpdate.Remove (currencyUpdate);
	}

	private void currencyUpdate (int gems, int starPower)
	{
		if (ignoreUpdate)
			return;
		setNotifier (GameController.getGameController ().platforms.getHomeNotifierCount ());
	}

	public void setNotifier (int count)
	{
		notifier.SetActive (count > 0);
		notifierLabel.text = "" + count;
	}

	void OnClick ()
	{
		GameController.getGameController ().platforms.goToMainScene ();
	}
}
