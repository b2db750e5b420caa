/*
 * Keeps a TextMeshPro gem counter matching `GameData`'s currency event: `init` subscribes and sets
 * the current count, and `OnDestroy` unsubscribes. `openGemPanel` opens the shop only while the
 * levels view is open. `addGems` and `bounce` are a count-up animation and a burst effect that
 * share the `bouncing` flag, since `addGems` ending is what stops `bounce`.
 */
using UnityEngine;
using System.Collections;

public class GemUpdator : MonoBehaviour
{
    public TMPro.TextMeshPro gemLabel;
    public bool firstInitDone = false;
    public int current = 0;
    public TweenScale ts;
    public GameObject gemBurst;
    public bool active = false;
    bool bouncing = false;
    public PlatformLevels platLevels;


    public void init()
    {
        // Removing before adding leaves exactly one subscription, however many times `init` runs.
        GameData.getGameData().onCurrencyUpdate.Remove(currencyUpdate);
        GameData.getGameData().onCurrencyUpdate.Add(currencyUpdate);
        gemLabel.text = GameData.getGameData().getGemCount() + "";
    }


    public void currencyUpdate(int gems, int coins)
    {
        gemLabel.text = "" + gems;
    }

    /// <summary>
    /// Counts the label up from `current` in steps of 1, of 4 above a 100 difference, or of 8 above
    /// 500, at 0.02 s per step. For example, 0 to 300 uses steps of 4: 75 steps of about 1.5 s,
    /// then the exact 300. A zero or negative difference skips straight to the final value.
    /// </summary>
    IEnumerator addGems(int nGems)
    {
        int diff = nGems - current;
        int inc = 1;
        if (diff > 100)
            inc = 4;
        if (diff > 500)
            inc = 8;
        for (int i = 0; i < diff; i+=inc)
        {
            gemLabel.text = "" + (current + i);
            yield return new WaitForSeconds(0.02f);
        }
        gemLabel.text = "" + nGems;
        bouncing = false;
        current = nGems;
    }

    /// <summary>
    /// Spawns the burst at the scale tween's position and replays the tween every 0.17 s until
    /// `addGems` clears `bouncing`. It then stops the particles from looping, gives them 1 s to
    /// finish and destroys the burst.
    /// </summary>
    IEnumerator bounce()
    {
        GameObject gBurst = Instantiate(gemBurst, ts.gameObject.transform.position, gemBurst.transform.rotation);
        while (bouncing)
        {
            ts.ResetToBeginning();
            ts.PlayForward();
            yield return new WaitForSeconds(0.17f);
        }
        gBurst.GetComponent<ParticleSystem>().loop = false;
        yield return new WaitForSeconds(1f);
        Destroy(gBurst);
    }

    void OnDisable()
    {
    }

    // GameData outlives the scene, and its list would keep calling this label once it is gone.
    void OnDestroy()
    {
        GameData.getGameData().onCurrencyUpdate.Remove(currencyUpdate);
    }

    public void openGemPanel()
    {
        if (!platLevels.levelsOpen)
            return;
        platLevels.showGemShop(null);
    }
}
