using UnityEngine;
using System;

/// <summary>
/// A build spot of the house builder. It is open (its price shows; a tap starts a purchase),
/// building (a countdown to the end of the build) or ready (a tap collects the structure). It
/// takes presses as a Pressable on its collider, tagged "BuildMarker".
/// </summary>
public class MarkerControl : MonoBehaviour, Pressable {

    private enum MarkerState { OPEN, BUILDING, READY, COLLECTED }

    private MarkerState state;
    private BuildingGroup bg;
    private int index;
    private HouseBuilder hb;
    private DateTime finishTime;
    private GameObject display;
    private TMPro.TextMeshPro timerLabel;
    private int shownSeconds;

    /// <summary>
    /// For a purchased spot, time is the build start in ticks as addBuildingMarkerToPrefs saved it;
    /// for an open spot it is not read.
    /// </summary>
    public void init(string time, BuildingGroup bg, int index, HouseBuilder hb, bool purchased) {
        this.bg = bg;
        this.index = index;
        this.hb = hb;
        if (purchased) {
            startBuilding(new DateTime(Convert.ToInt64(time)));
        } else {
            state = MarkerState.OPEN;
            setDisplay(hb.buildMarker).GetComponentInChildren<BuildMarker>(true).init(bg, hb);
        }
        hb.addToActiveList(gameObject);
    }

    /// <summary>
    /// Called by HouseBuilder.purchaseSelected once the star power is spent. It had taken this
    /// marker out of its active list and hidden it with the option panel open.
    /// </summary>
    public void createCurrentlyBuilding(BuildingGroup bg, int index) {
        this.bg = bg;
        this.index = index;
        DateTime now = DateTime.Now;
        hb.addBuildingMarkerToPrefs(bg, index, now + HouseBuilder.getBuildTime(bg));
        gameObject.SetActive(true);
        startBuilding(now);
        hb.addToActiveList(gameObject);
    }

    private void startBuilding(DateTime started) {
        finishTime = started + HouseBuilder.getBuildTime(bg);
        state = MarkerState.BUILDING;
        // The marker may be hidden (friend visit, option panel) when a restored or new build starts.
        timerLabel = setDisplay(hb.currentlyBuildingMarker).GetComponentInChildren<TMPro.TextMeshPro>(true);
        shownSeconds = -1;
        updateTimer();
    }

    void Update() {
        if (state == MarkerState.BUILDING) {
            updateTimer();
        }
    }

    /// <summary>
    /// Saved times are DateTime ticks, so the countdown runs on the clock, as
    /// HouseBuilder.checkCurrentBuildingFinsihed does, and also while the scene is closed.
    /// </summary>
    private void updateTimer() {
        TimeSpan left = finishTime - DateTime.Now;
        if (left.TotalSeconds <= 0) {
            state = MarkerState.READY;
            setDisplay(hb.readyMarker);
            return;
        }
        int seconds = (int)Math.Ceiling(left.TotalSeconds);
        if (seconds != shownSeconds) {
            shownSeconds = seconds;
            timerLabel.text = formatTime(seconds);
        }
    }

    private static string formatTime(int seconds) {
        int h = seconds / 3600;
        int m = (seconds / 60) % 60;
        int s = seconds % 60;
        if (h > 0) {
            return h + ":" + m.ToString("00") + ":" + s.ToString("00");
        }
        return m + ":" + s.ToString("00");
    }

    private GameObject setDisplay(GameObject prefab) {
        if (display != null) {
            Destroy(display);
        }
        display = NGUITools.AddChild(gameObject, prefab);
        return display;
    }

    public void onPressed() {
        if (state == MarkerState.OPEN) {
            pressOpen();
        } else if (state == MarkerState.READY) {
            state = MarkerState.COLLECTED;
            hb.removeFromActiveList(gameObject);
            hb.readyPressed(transform.position, bg, index);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// HouseBuilder.attemptPurchase silently ignores a spot the player cannot afford, so the
    /// reason is shown here. A spot held back by the castle's build order is not sold, as
    /// getCanBuyCount does not count it.
    /// </summary>
    private void pressOpen() {
        if (HouseBuilder.checkHouseRestrictions(bg)) {
            hb.needMoreStarPower.show("Build the part below it first");
            return;
        }
        int cost = HouseBuilder.getBuildingCost(bg);
        int starPower = GameData.getGameData().getStarPowerCount();
        if (starPower < cost) {
            hb.needMoreStarPower.show("You need " + (cost - starPower) + " more star power");
            return;
        }
        hb.attemptPurchase(bg, gameObject, this);
    }
}
