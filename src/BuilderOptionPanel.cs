using UnityEngine;

/// <summary>
/// The panel for buying a structure on an open spot: one button per variant (each shows its
/// preview on the spot), the price, a buy button and, outside the tutorial, a close button.
/// HouseBuilder.setupOptionPanel opens it.
/// </summary>
public class BuilderOptionPanel : Panel {

    /// <summary>
    /// Cancels the purchase. HouseBuilder shows it with its TweenScale, except in the tutorial.
    /// </summary>
    public GameObject closeButton;
    public UIButton[] optionButtons;
    public UIButton buyButton;
    public TMPro.TextMeshPro nameLabel;
    public TMPro.TextMeshPro costLabel;

    private HouseBuilder hb;
    private BuildingGroup bg;
    private int selectedIndex;
    // What setupOptionPanel hid when it opened this panel, to show again on close.
    private bool restorePathButton;
    private bool restoreFriendPanel;

    void Awake() {
        for (int i = 0; i < optionButtons.Length; i++) {
            int index = i;
            EventDelegate.Add(optionButtons[i].onClick, new EventDelegate.Callback(() => selectOption(index)));
        }
        EventDelegate.Add(buyButton.onClick, new EventDelegate.Callback(purchase));
        EventDelegate.Add(closeButton.GetComponent<UIButton>().onClick, new EventDelegate.Callback(cancel));
    }

    public void setup(HouseBuilder hb, BuildingGroup bg) {
        this.hb = hb;
        this.bg = bg;
        restorePathButton = !hb.tutException;
        restoreFriendPanel = !hb.tutException && hb.fbLoaded;
        nameLabel.text = HouseBuilder.getNameFromBuilldingGroup(bg);
        costLabel.text = "" + HouseBuilder.getBuildingCost(bg);
        int variants = hb.getGroup(bg).group.Length;
        for (int i = 0; i < optionButtons.Length; i++) {
            optionButtons[i].gameObject.SetActive(i < variants);
        }
        show();
        // The first variant is previewed at once, so buying always has a choice.
        selectOption(0);
    }

    private void selectOption(int index) {
        if (!isOpen()) return;
        selectedIndex = index;
        hb.chooseOption(bg, index);
    }

    /// <summary>
    /// The price is checked again here, at the moment of buying.
    /// </summary>
    private void purchase() {
        if (!isOpen()) return;
        int cost = HouseBuilder.getBuildingCost(bg);
        int starPower = GameData.getGameData().getStarPowerCount();
        if (starPower < cost) {
            hb.needMoreStarPower.show("You need " + (cost - starPower) + " more star power");
            return;
        }
        hb.purchaseSelected(bg, selectedIndex);
        close();
    }

    private void cancel() {
        if (!isOpen()) return;
        hb.removeSelected();
        hb.setMarkers(true);
        close();
    }

    private void close() {
        hide();
        closeButton.SetActive(false);
        if (restoreFriendPanel) {
            hb.fbPanelTween.Toggle();
        }
        if (restorePathButton) {
            hb.pathButton.SetActive(true);
        }
        hb.closeBopPanel(true);
    }

    public override void onShow() {
    }

    public override void onHide() {
    }
}
