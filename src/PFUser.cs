using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player in the friend list: a friend's public PlayFab data (house and best level scores) or the
/// player's own, whose scores come from the local game data since those are the newest.
/// </summary>
public abstract class PFUser
{
    public string playFabId;
    /// <summary>
    /// The level the user is on, one-based, as the player's own tile shows it.
    /// </summary>
    public int bestLevel;
    public bool you;
    public string firstName;
    public bool receivedPlayFabData;

    // BuildingGroup name to the chosen index, as HouseBuilder.goToFriendHouse takes it.
    protected Dictionary<string, string> homeData = new Dictionary<string, string>();
    // Zero-based level to score.
    protected Dictionary<int, int> levelScores = new Dictionary<int, int>();
    protected FriendItem friendItem;

    public bool IsYou()
    {
        return you;
    }

    public virtual void setFriendItem(FriendItem fi)
    {
        friendItem = fi;
        fi.setBestLevel(bestLevel);
    }

    public int getLevelScore(int lev)
    {
        if (you) {
            GameData gd = GameData.getGameData();
            return gd != null && gd.getLevelScore(lev) >= 0 ? gd.getLevelScore(lev) : 0;
        }
        return levelScores.ContainsKey(lev) ? levelScores[lev] : 0;
    }

    public bool hasLevel(int lev)
    {
        if (you) {
            GameData gd = GameData.getGameData();
            return gd != null && gd.getLevelScore(lev) >= 0;
        }
        return levelScores.ContainsKey(lev);
    }

    public Dictionary<string, string> getPlayFabHomeData()
    {
        return homeData;
    }

    public Dictionary<int, int> getLevelScores()
    {
        return levelScores;
    }

    protected void setLevelScores(Dictionary<int, int> scores)
    {
        levelScores = scores ?? new Dictionary<int, int>();
        if (you) {
            GameData gd = GameData.getGameData();
            bestLevel = (gd != null ? gd.getCurrentLevel() : 0) + 1;
            return;
        }
        // Progress runs up to the first level without a score, as the player's own does.
        int done = 0;
        while (levelScores.ContainsKey(done)) {
            done++;
        }
        bestLevel = done + 1;
    }

    /// <summary>
    /// Reads an "HBData" value, "short=index,..." as FriendData writes it. Entries that name no
    /// building group or no index 0 to 2 are dropped, since the house builder parses every entry.
    /// </summary>
    protected static Dictionary<string, string> parseHomeData(string hbData)
    {
        Dictionary<string, string> home = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(hbData)) {
            return home;
        }
        foreach (string entry in hbData.Split(',')) {
            string[] pair = entry.Split('=');
            int index;
            if (pair.Length != 2 || !int.TryParse(pair[1].Trim(), out index) || index < 0 || index > 2) {
                continue;
            }
            BuildingGroup bg;
            if (!groupFromShortForm(pair[0].Trim(), out bg)) {
                continue;
            }
            home[bg.ToString()] = index.ToString();
        }
        return home;
    }

    private static Dictionary<string, BuildingGroup> shortForms;

    private static bool groupFromShortForm(string name, out BuildingGroup bg)
    {
        if (shortForms == null) {
            shortForms = new Dictionary<string, BuildingGroup>();
            foreach (BuildingGroup g in Enum.GetValues(typeof(BuildingGroup))) {
                // These two can never be built, and have no short form.
                if (g == BuildingGroup.LAUNCH_PAD || g == BuildingGroup.FLOWERS) {
                    continue;
                }
                shortForms[HouseBuilder.getShortFormFromBuildingGroup(g)] = g;
            }
        }
        if (shortForms.TryGetValue(name, out bg)) {
            return true;
        }
        // Full group names are taken too.
        return Enum.IsDefined(typeof(BuildingGroup), name) && Enum.TryParse(name, out bg);
    }

    /// <summary>
    /// Adds the scores of an "LB&lt;n&gt;" value, "level-score,..." as FriendData writes it.
    /// </summary>
    protected static void parseLevelBatch(string batch, Dictionary<int, int> into)
    {
        if (string.IsNullOrEmpty(batch)) {
            return;
        }
        foreach (string entry in batch.Split(',')) {
            string[] pair = entry.Split('-');
            int level, score;
            if (pair.Length == 2 && int.TryParse(pair[0].Trim(), out level) && int.TryParse(pair[1].Trim(), out score) && level >= 0) {
                into[level] = score;
            }
        }
    }
}
