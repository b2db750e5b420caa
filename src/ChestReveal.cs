using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The chest a caught reward star opens: it shows the rewards one by one, then offers its close
/// button; closing hands back to HouseBuilder.notifyChestClosed. The rewards were granted before
/// it opened.
/// </summary>
public class ChestReveal : Panel {

    public UIGrid rewardGrid;
    /// <summary>
    /// One reward's line, with a TextMeshPro for its text.
    /// </summary>
    public GameObject rewardItem;
    public UIButton closeButton;
    public float revealDelay = 0.5f;

    private HouseBuilder hb;
    private List<ChestReward> rewards;
    private List<GameObject> shownItems = new List<GameObject>();

    void Awake() {
        EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(closeChest));
    }

    public void revealChest(List<ChestReward> rewards, HouseBuilder hb) {
        this.hb = hb;
        this.rewards = rewards;
        // The chest is modal: no spot, friend or way-out button takes a press while it is open.
        hb.setPanelActive(true);
        closeButton.gameObject.SetActive(false);
        show(new EventDelegate(startReveal));
    }

    private void startReveal() {
        StartCoroutine(reveal());
    }

    private IEnumerator reveal() {
        foreach (ChestReward reward in rewards) {
            GameObject item = NGUITools.AddChild(rewardGrid.gameObject, rewardItem);
            item.GetComponentInChildren<TMPro.TextMeshPro>().text = describe(reward);
            shownItems.Add(item);
            rewardGrid.Reposition();
            TweenScale pop = TweenScale.Begin(item, 0.3f, item.transform.localScale);
            pop.from = Vector3.zero;
            item.transform.localScale = Vector3.zero;
            yield return new WaitForSeconds(revealDelay);
        }
        closeButton.gameObject.SetActive(true);
    }

    private static string describe(ChestReward reward) {
        switch (reward.type) {
            case RewardType.GEMS:
                return "+" + reward.amount + (reward.amount == 1 ? " Gem" : " Gems");
            case RewardType.FIRE_POWERUP:
                return "+" + reward.amount + " Fire";
            case RewardType.LIGHTNING_POWERUP:
                return "+" + reward.amount + " Lightning";
            case RewardType.BUILD_UNLOCK:
                return "New: " + reward.name;
        }
        return string.Empty;
    }

    private void closeChest() {
        if (!isOpen()) return;
        closeButton.gameObject.SetActive(false);
        hide(new EventDelegate(closed));
    }

    private void closed() {
        foreach (GameObject item in shownItems) {
            NGUITools.Destroy(item);
        }
        shownItems.Clear();
        hb.setPanelActive(false);
        hb.notifyChestClosed();
    }

    public override void onShow() {
    }

    public override void onHide() {
    }
}
