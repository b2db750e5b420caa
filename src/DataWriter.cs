using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Keeps the friends of the last online load (names, houses, level scores) in PlayerPrefs, so that
/// the friend strip and the crowns work offline.
/// </summary>
public static class DataWriter
{
    private const string DATA_KEY = "CachedFriendsData";
    private const string SAVED_KEY = "HasSavedCachedFriends";

    private static List<PFUser> pending = new List<PFUser>();

    public static void reset()
    {
        pending = new List<PFUser>();
    }

    public static void AddUserToDataList(PFUser user)
    {
        pending.Add(user);
    }

    /// <summary>
    /// Replaces the saved friends with the listed ones. A friend whose data never came is saved by
    /// name only, which the offline load leaves out.
    /// </summary>
    public static void WriteAllData()
    {
        JSONObject names = new JSONObject();
        JSONObject homeData = new JSONObject();
        JSONObject playerData = new JSONObject();
        foreach (PFUser user in pending) {
            names[user.playFabId] = user.firstName;
            if (!user.receivedPlayFabData) {
                continue;
            }
            JSONObject home = new JSONObject();
            foreach (KeyValuePair<string, string> entry in user.getPlayFabHomeData()) {
                home[entry.Key] = entry.Value;
            }
            homeData[user.playFabId] = home;
            JSONObject levels = new JSONObject();
            foreach (KeyValuePair<int, int> entry in user.getLevelScores()) {
                levels[entry.Key.ToString()] = entry.Value;
            }
            playerData[user.playFabId] = levels;
        }
        JSONObject root = new JSONObject();
        root["names"] = names;
        root["homeData"] = homeData;
        root["playerData"] = playerData;
        PlayerPrefs.SetString(DATA_KEY, root.ToString());
        PlayerPrefs.SetString(SAVED_KEY, "True");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The saved friends, or null when none are saved or the saved text cannot be read.
    /// </summary>
    public static UserData GetCachedVals()
    {
        if (!PlayerPrefs.HasKey(DATA_KEY)) {
            return null;
        }
        JSONNode root;
        try {
            root = JSON.Parse(PlayerPrefs.GetString(DATA_KEY));
        } catch (System.FormatException) {
            return null;
        }
        if (root == null || root["names"] == null) {
            return null;
        }
        UserData data = new UserData();
        data.names = new Dictionary<string, string>();
        data.homeData = new Dictionary<string, Dictionary<string, string>>();
        data.playerData = new Dictionary<string, Dictionary<int, int>>();
        foreach (string pfId in root["names"].Keys) {
            data.names[pfId] = root["names"][pfId];
        }
        foreach (string pfId in root["homeData"].Keys) {
            Dictionary<string, string> home = new Dictionary<string, string>();
            foreach (string group in root["homeData"][pfId].Keys) {
                home[group] = root["homeData"][pfId][group];
            }
            data.homeData[pfId] = home;
        }
        foreach (string pfId in root["playerData"].Keys) {
            Dictionary<int, int> levels = new Dictionary<int, int>();
            foreach (string level in root["playerData"][pfId].Keys) {
                int lev;
                if (int.TryParse(level, out lev)) {
                    levels[lev] = root["playerData"][pfId][level].AsInt;
                }
            }
            data.playerData[pfId] = levels;
        }
        return data;
    }
}
