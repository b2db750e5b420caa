/*
 * Runs the gem store panel: it shows the player's gem count, fills each purchase button's price
 * from the store, reports purchase results, and switches between two layouts of purchase items.
 * `init` (called from `onShow`) reads the gem total from `GameData`, hands this shop to every
 * `GemPurchaseButton`, subscribes `updateGemLabel` to currency changes, replays the drop-down
 * tween and opens in the compact layout. Prices come from `setupLocalizedPrices`. Both `initCheck`
 * and `WaitForWifi` fill prices only after their connection checks succeed, and set
 * `wifiCheckSuccess` when the prices resolve. `PurchaseComplete` and `PurchaseFailed` both refresh
 * prices and fire the one-shot `onPurchaseRelease`. `toggleDisplayOptions` moves the two panel
 * sets in and out of the grid through `addGemPanels`, which the `showing` flag keeps from
 * overlapping.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GemShop : Panel
{
    public List<GemPurchaseButton> buttons;
    public GameObject gridParent;
    public GameObject noWifi;

    bool runHideStarted = false;
    public PlatformLevels platform;

    public UILabel youHaveGemLabel;
    public BoxCollider coinPurchaseCollider;
    public UILabel coinPurchaseLabel;

    public GameObject[] firstPanelSet;
    public GameObject[] secondPanelSet;
    public UIGrid purchaseItemGrid;
    [SerializeField]
    UIScrollView scroll;

    /// <summary>
    /// One-shot callback: `PurchaseComplete` and `PurchaseFailed` invoke it and then clear it, so
    /// it has to be set again before every purchase.
    /// </summary>
    [HideInInspector]
    public Action onPurchaseRelease = null;

    [HideInInspector]
    public List<EventDelegate> onPurchaseComplete = new List<EventDelegate>();
    /// <summary>
    /// Seconds a single ping in `WaitForWifi` may run before it counts as failed and a new ping is
    /// started.
    /// </summary>
    const float pingWaitTime = 1.0f;

    public TweenPosition topPanelDropDown;

    /// <summary>
    /// `interruptWaitBreak` makes `runWaitBreak` give up before raising `waitBreak`; once
    /// `waitBreak` is true, `WaitForWifi` returns at its next check without marking success.
    /// </summary>
    bool interruptWaitBreak = false;
    bool refreshRegistered = false;

    bool wifiCheckSuccess = false;

    bool waitBreak = false;
    bool runningWaitBreak = false;

    public GameObject purchaseCompletePanel;

    /// <summary>
    /// The GameObject is activated first because Unity cannot start a coroutine on an inactive
    /// object. `onComplete` runs only when the connection check calls its success delegate and
    /// every button's price resolves; the failure delegate just leaves `wifiCheckSuccess` false.
    /// </summary>
    public IEnumerator initCheck(Action onComplete)
    {
        wifiCheckSuccess = false;
        gameObject.SetActive(true);
        yield return StartCoroutine(CheckConnection.checkInternetConnection(4, delegate
        {
            if (setupLocalizedPrices())
            {
                wifiCheckSuccess = true;
                onComplete();
            }
        }, delegate
        {
            wifiCheckSuccess = false;
        }, this));
    }

    /// <summary>
    /// Counts 0.5 s on `realtimeSinceStartup`, so a paused timeScale does not stretch it. If
    /// `interruptWaitBreak` is seen at any point, it ends without touching `waitBreak`; otherwise
    /// it raises `waitBreak` and clears `runningWaitBreak` 0.2 s later. `waitBreak` is only reset
    /// when this coroutine starts again.
    /// </summary>
    IEnumerator runWaitBreak()
    {
        waitBreak = false;
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - start < 0.5f)
        {
            if (interruptWaitBreak)
            {
                runningWaitBreak = false;
                yield break;
            }
            yield return null;
        }
        if (interruptWaitBreak)
        {
            runningWaitBreak = false;
            yield break;
        }
        waitBreak = true;
        yield return new WaitForSeconds(0.2f);
        runningWaitBreak = false;
    }

    bool initDone = false;
    public void init()
    {
        initDone = true;

        // The label is filled here so it shows the current total before the first currency event
        // arrives.
        gemLabel.text = "" + GameData.getGameData().getPlayerGems();
        foreach (GemPurchaseButton l in buttons)
        {
            l.Init(this);
        }

        gameObject.SetActive(true);
        GameData.getGameData().onCurrencyUpdate.Add(updateGemLabel);
    
        // Resetting before `PlayForward` makes the drop-down replay from its start every time the
        // shop opens.
        topPanelDropDown.ResetToBeginning();
        topPanelDropDown.PlayForward();
        Vector3 startPos = purchaseItemGrid.transform.localPosition;

        // The shop always opens compact, with `firstPanelSet` in the grid and the button reading
        // "View More".
        showLess();

        GameController.getGameController().soundStorage.playShopMusic(0.8f);
    
    }

    /// <summary>
    /// Three stages in order: wait for any network reachability, then for `Purchaser` to initialize
    /// (both polled every 0.1 s), then ping until one answers within `pingWaitTime`. In the ping
    /// loop, `connectionSuccess` is set true before the ping and flips false on timeout. For
    /// example, a ping still running after about 1.05 s breaks out as failed, waits 0.2 s and is
    /// retried. `waitBreak` aborts every stage.
    /// </summary>
    IEnumerator WaitForWifi()
    {
        wifiCheckSuccess = false;
        while (Application.internetReachability == NetworkReachability.NotReachable)
        {
            yield return new WaitForSeconds(0.1f);
            if (waitBreak)
                yield break;
        }
        Debug.Log("Internet reachable");
        while (!Purchaser.IsInitialized())
        {
            yield return new WaitForSeconds(0.1f);
            if (waitBreak)
                yield break;
        }
        Debug.Log("Purchaser init done");
        bool connectionSuccess = false;
        while (!connectionSuccess)
        {
            float pingStartTime = Time.time;
            Ping ping = new Ping("8.8.8.8");
            connectionSuccess = true;
            if (waitBreak)
                yield break;
            while (!ping.isDone)
            {
                yield return new WaitForSeconds(0.05f);
                if (Time.time - pingStartTime > pingWaitTime)
                {
                    connectionSuccess = false;
                    break;
                }
            }
            if (waitBreak)
                yield break;
            if (!connectionSuccess)
                yield return new WaitForSeconds(0.2f);
        }
        // A working connection alone is not enough; success also requires every price label to
        // resolve.
        if (setupLocalizedPrices())
        {
            Debug.Log("Localized prices ok");
            wifiCheckSuccess = true;
        }
    }

    /// <summary>
    /// Walks the buttons in order and stops at the first one whose product id is empty, or whose
    /// store lookup throws, returning false. Buttons before that keep their new price text. An
    /// empty `buttons` list returns true.
    /// </summary>
    bool setupLocalizedPrices()
    {
        foreach (GemPurchaseButton l in buttons)
        {
            string productId = Purchaser.GetProductId(l.packSize);
            if (productId == string.Empty)
                return false;
            try
            {
                l.priceLabel.text = Purchaser.m_StoreController.products.WithID(productId).metadata.localizedPriceString;
            }
            catch(Exception e)
            {
                Debug.Log("Button = " + l.packSize);
                Debug.Log(e.ToString());
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The completion panel is added under this panel's parent rather than under the shop itself,
    /// and it is given the pack size so it can pick its texture.
    /// </summary>
    public void PurchaseComplete(GemPurchaseButton button)
    {
        setupLocalizedPrices();
        if (onPurchaseRelease != null)
        {
            onPurchaseRelease();
            onPurchaseRelease = null;
        }


        //Show complete panel
        GameObject panel = Utils.AddUIChildToParent(transform.parent.gameObject, purchaseCompletePanel);
        PurchaseCompletePanel p = panel.GetComponent<PurchaseCompletePanel>();
        p.setPurchaseTexture(button.packSize);
    }

    /// <summary>
    /// Same refresh and one-shot release as `PurchaseComplete`, without the completion panel.
    /// </summary>
    public void PurchaseFailed(GemPurchaseButton button)
    {
        setupLocalizedPrices();
        if (onPurchaseRelease != null)
        {
            onPurchaseRelease();
            onPurchaseRelease = null;
        }
    }

    public override void onHide() { }
    public override void onShow() {
        init();
    }

    float lastClose;
    /// <summary>
    /// Debounced on scaled time: with a close at Time.time 10.0, a call at 10.4 is ignored and one
    /// at 10.7 goes through. Because `lastClose` starts at 0, any call in the first 0.6 s of game
    /// time is also ignored.
    /// </summary>
    public void closePanel()
    {
        if (Time.time - lastClose < 0.6f)
            return;

        lastClose = Time.time;
        GameController.getGameController().soundStorage.returnFromShop(0.4f);
        GameController.getGameController().platforms.showGemShop(null);
    }

    public GemConfirmPanel gcp = null;
    /// <summary>
    /// `gcp` starts null here and has to be assigned before this is called.
    /// </summary>
    public void hideConfirmPanel()
    {
        gcp.hide(null);
    }

    public void updateYouHaveLabel(int gems, int labels)
    {
    }

    bool showing = false;
    /// <summary>
    /// Objects in `moveOff` are lifted out of the grid onto its parent, deactivated and pushed 500
    /// units up, so `Reposition` lays out only the `moveOn` objects. Those are added one at a time
    /// with a 0.1 s gap, repositioning the grid after each. With three items the `showing` lock
    /// lasts about 0.3 + 0.2 = 0.5 s.
    /// </summary>
    IEnumerator addGemPanels(GameObject[] moveOn, GameObject[] moveOff, bool initialWait = false)
    {
        if (showing)
            yield break;
        showing = true;
        if (initialWait)
            yield return new WaitForSeconds(0.4f);
        for (int i = 0; i < moveOff.Length; i++)
        {
            moveOff[i].transform.parent = purchaseItemGrid.transform.parent.transform;
            moveOff[i].SetActive(false);
            moveOff[i].transform.localPosition  += new Vector3(0f, 500f, 0f);
        }
        for (int i = 0; i < moveOn.Length; i++)
        {
            moveOn[i].SetActive(true);
            moveOn[i].transform.parent = purchaseItemGrid.transform;
            purchaseItemGrid.Reposition();
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.2f);
        showing = false;
    }

    /// <summary>
    /// Ignored while a swap is still running, so layout, label and grid contents stay in step.
    /// </summary>
    public void toggleDisplayOptions()
    {
        if (showing)
            return;

        if (showingMore)
            showLess();
        else
            showMore();
    }

    bool showingMore = false;
    public TMPro.TextMeshPro buttonName;

    /// <summary>
    /// The expanded layout puts the grid at y 211 with 87.1 cell height, against 168 and 100 in
    /// `showLess`.
    /// </summary>
    void showMore()
    {
        Vector3 gridPos = purchaseItemGrid.transform.localPosition;
        purchaseItemGrid.transform.localPosition = new Vector3(gridPos.x, 211f, gridPos.z);
        purchaseItemGrid.cellHeight = 87.1f;
        buttonName.text = "View Less";
        showingMore = true;
        StartCoroutine(addGemPanels(secondPanelSet, firstPanelSet, false));
    }

    void showLess()
    {
        Vector3 gridPos = purchaseItemGrid.transform.localPosition;
        purchaseItemGrid.transform.localPosition = new Vector3(gridPos.x, 168f, gridPos.z);
        purchaseItemGrid.cellHeight = 100f;
        buttonName.text = "View More";
        showingMore = false;
        StartCoroutine(addGemPanels(firstPanelSet, secondPanelSet, false));
    }

    public UILabel gemLabel;
    public void updateGemLabel(int gems, int starPower)
    {
        gemLabel.text = "" + gems;
    }
}
