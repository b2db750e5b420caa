using UnityEngine;

/// <summary>
/// The house builder's way-out button: at home it leaves for the level map once the first tutorial
/// is done; at a friend's house it brings the player back home.
/// </summary>
public class HomeHomeButton : MonoBehaviour {

    public GameObject toMapIcon;
    public GameObject toHomeIcon;

    private bool atFriend = false;

    public void switchToHome() {
        atFriend = false;
        toMapIcon.SetActive(true);
        toHomeIcon.SetActive(false);
    }

    public void switchToFriend() {
        atFriend = true;
        toMapIcon.SetActive(false);
        toHomeIcon.SetActive(true);
    }

    void OnClick() {
        HouseBuilder hb = HouseBuilder.getHouseBuilder();
        // goBackToYourHouse has no guard of its own against a second switch while one runs.
        if (hb.shifting) return;
        if (atFriend) {
            hb.goBackToYourHouse();
        } else if (hb.firstTutDone) {
            // The first tutorial holds its build back until it ends, while the spend is already saved.
            hb.goToMainScene();
        }
    }
}
