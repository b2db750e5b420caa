using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// A user met online: named from the Facebook friends' JSON, with the public data read from
/// PlayFab, and the Facebook picture on the tile.
/// </summary>
public class ConnectedUser : PFUser
{
    // FriendData writes the level scores in 16 batches of 10 levels.
    private const int LEVEL_BATCHES = 16;
    private const int PICTURE_SIZE = 200;

    private string facebookId;
    private Action onDataReceived;

    /// <summary>
    /// Starts reading the user's data and reports when it is in (or failed): to FriendData's crown
    /// scores, and to onDataReceived for friends only, since FriendData counts friends only.
    /// Returns null without a PlayFabId, as there is nothing to read.
    /// </summary>
    public static PFUser CreateUser(JSONNode json, string pfId, string fbId, bool you, Action onDataReceived)
    {
        if (string.IsNullOrEmpty(pfId)) {
            return null;
        }
        ConnectedUser user = new ConnectedUser();
        user.playFabId = pfId;
        user.facebookId = fbId;
        user.you = you;
        user.onDataReceived = onDataReceived;
        user.firstName = you ? "You" : nameFrom(FacebookController.findFriend(json, fbId));
        user.setLevelScores(null);
        PlayFabControl.ReadUserData(pfId, user.dataRead, user.dataFailed);
        return user;
    }

    private static string nameFrom(JSONNode friend)
    {
        if (friend == null) {
            return "Friend";
        }
        if (!string.IsNullOrEmpty(friend["first_name"])) {
            return friend["first_name"];
        }
        string name = friend["name"];
        return string.IsNullOrEmpty(name) ? "Friend" : name.Split(' ')[0];
    }

    public override void setFriendItem(FriendItem fi)
    {
        base.setFriendItem(fi);
        if (!string.IsNullOrEmpty(facebookId)) {
            FacebookController.GetPicture(fi, fi.setProfileTexture, null, facebookId, PICTURE_SIZE, PICTURE_SIZE);
        }
    }

    private void dataRead(GetUserDataResult result)
    {
        Dictionary<int, int> scores = new Dictionary<int, int>();
        if (result.Data != null) {
            UserDataRecord rec;
            for (int i = 0; i < LEVEL_BATCHES; i++) {
                if (result.Data.TryGetValue("LB" + i, out rec) && rec != null) {
                    parseLevelBatch(rec.Value, scores);
                }
            }
            if (result.Data.TryGetValue("HBData", out rec) && rec != null) {
                homeData = parseHomeData(rec.Value);
            }
        }
        setLevelScores(scores);
        receivedPlayFabData = true;
        report();
    }

    private void dataFailed(PlayFabError error)
    {
        Debug.Log("Could not read data of " + playFabId + ": " + error.ErrorMessage);
        report();
    }

    private void report()
    {
        if (friendItem != null) {
            friendItem.setBestLevel(bestLevel);
        }
        // A newer load has replaced the list: its counts are not this user's to change.
        if (FriendData.friendData == null || FriendData.friendList == null || !FriendData.friendList.Contains(this)) {
            return;
        }
        FriendData.friendData.addUserScore(this);
        if (!you && onDataReceived != null) {
            onDataReceived();
        }
    }
}
