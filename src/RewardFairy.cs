using UnityEngine;
using System.Collections;

/// <summary>
/// A star hovering over a structure. The reward star of a newly built structure opens a chest
/// when caught; a bonus star (on a friend's house, or "You" on your own) gives its star power.
/// It takes presses as a Pressable on its collider, tagged "BuildMarker".
/// </summary>
public class RewardFairy : MonoBehaviour, Pressable {

    /// <summary>
    /// Set on the bonus star prefabs. Your own bonus star and a reward star are both made with no
    /// friend and a value of 1, so only the prefab tells them apart.
    /// </summary>
    public bool bonusStar = false;
    public Vector3 hoverOffset = Vector3.zero;
    public float bobHeight = 0.15f;
    public float bobTime = 0.8f;
    public float vanishTime = 0.3f;

    private BuildingGroup bg;
    private int starVal;
    private FriendItem friendItem;
    private bool caught = false;

    public void init(BuildingGroup bg, GameObject target, int starVal, FriendItem fi) {
        this.bg = bg;
        this.starVal = starVal;
        this.friendItem = fi;
        // Your own bonus star is made on load even when no house stands yet.
        if (target != null) {
            transform.position = target.transform.position + hoverOffset;
        }
        TweenPosition bob = TweenPosition.Begin(gameObject, bobTime, transform.localPosition + new Vector3(0, bobHeight, 0));
        bob.from = transform.localPosition;
        bob.style = UITweener.Style.PingPong;
    }

    public void onPressed() {
        HouseBuilder hb = HouseBuilder.getHouseBuilder();
        if (caught || hb.ignoreStarPress) return;
        caught = true;
        if (bonusStar) {
            hb.addRewardStarPower(starVal, getFriendId(), friendItem);
        } else {
            hb.showChest(bg);
        }
        StartCoroutine(vanish());
    }

    /// <summary>
    /// The key the friend has in FacebookPanel.chosenUsersForBonusStars, matched as
    /// HouseBuilder.runMoveToHouse matches it. With no friend, HouseBuilder uses "You".
    /// </summary>
    private string getFriendId() {
        if (friendItem == null) return null;
        if (friendItem.getPfUser() != null) return friendItem.getPfUser().playFabId;
        return friendItem.uniqueId;
    }

    private IEnumerator vanish() {
        TweenScale.Begin(gameObject, vanishTime, Vector3.zero);
        yield return new WaitForSeconds(vanishTime);
        Destroy(gameObject);
    }
}
