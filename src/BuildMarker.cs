using UnityEngine;

/// <summary>
/// The price shown on an open build spot, coloured by whether the player can buy it now.
/// </summary>
public class BuildMarker : MonoBehaviour {

    public TMPro.TextMeshPro costLabel;
    public Color affordableColor = Color.white;
    public Color unaffordableColor = Color.red;

    private BuildingGroup bg;
    private bool initialised = false;

    public void init(BuildingGroup bg, HouseBuilder hb) {
        this.bg = bg;
        initialised = true;
        costLabel.text = "" + HouseBuilder.getBuildingCost(bg);
        hb.addToBMList(this);
        setTextColor();
    }

    void OnEnable() {
        // Open spots are hidden while the option panel is open and shown again after a purchase,
        // which changes the star power.
        if (initialised) {
            setTextColor();
        }
    }

    /// <summary>
    /// Uses the same test as HouseBuilder.getCanBuyCount: affordable and not held back by the
    /// castle's build order.
    /// </summary>
    public void setTextColor() {
        // HouseBuilder keeps markers in its list after they are destroyed.
        if (costLabel == null) return;
        bool canBuy = GameData.getGameData().getStarPowerCount() >= HouseBuilder.getBuildingCost(bg)
            && !HouseBuilder.checkHouseRestrictions(bg);
        costLabel.color = canBuy ? affordableColor : unaffordableColor;
    }
}
