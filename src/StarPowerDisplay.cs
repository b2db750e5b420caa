using UnityEngine;

/// <summary>
/// The player's star power in the house builder.
/// </summary>
public class StarPowerDisplay : MonoBehaviour {

    public TMPro.TextMeshPro starPowerLabel;

    public void setStarPower() {
        GameData gd = GameData.getGameData();
        starPowerLabel.text = "" + gd.getStarPowerCount();
        // Spending, reward stars and chests change star power through GameData, which tells its
        // currency listeners.
        if (!gd.onCurrencyUpdate.Contains(currencyUpdate)) {
            gd.onCurrencyUpdate.Add(currencyUpdate);
        }
    }

    private void currencyUpdate(int gems, int starPower) {
        starPowerLabel.text = "" + starPower;
    }

    void OnDestroy() {
        // GameData outlives the scene; a listener left behind would write to a destroyed label.
        if (GameData.getGameData() != null && GameData.getGameData().onCurrencyUpdate != null) {
            GameData.getGameData().onCurrencyUpdate.Remove(currencyUpdate);
        }
    }
}
