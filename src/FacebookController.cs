using System;
using System.Collections.Generic;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game's side of the Facebook SDK: sign-in, the PlayFab login made with the Facebook token,
/// the friends who play, pictures, user data, scores and invites. Every answer arrives later
/// through a callback.
/// </summary>
public static class FacebookController
{
    /// <summary>
    /// Set by PlayFabControl once the backend has accepted the Facebook token.
    /// </summary>
    public static bool isLoggedIn;

    public enum Failure { CANCELLED, ERROR }

    // Reading the friend list needs user_friends besides the public profile.
    private static readonly List<string> readPermissions = new List<string> { "public_profile", "user_friends" };

    public static bool IsInitialized()
    {
        return FB.IsInitialized;
    }

    public static void Init(Action onInitDone)
    {
        if (FB.IsInitialized) {
            onInitDone();
            return;
        }
        FB.Init(() => onInitDone());
    }

    public static void LoginReadPublic(Action onLoggedIn, Action<Failure> onFailed)
    {
        if (FB.IsLoggedIn) {
            onLoggedIn();
            return;
        }
        FB.LogInWithReadPermissions(readPermissions, (ILoginResult result) =>
        {
            if (result.Error != null) {
                Debug.Log("Facebook login error: " + result.Error);
                onFailed(Failure.ERROR);
            } else if (result.Cancelled || result.AccessToken == null) {
                Debug.Log("Facebook login cancelled");
                onFailed(Failure.CANCELLED);
            } else {
                onLoggedIn();
            }
        });
    }

    /// <summary>
    /// Logs into PlayFab with the Facebook token, keeps the PlayFabId, then hands on the Facebook
    /// friends' JSON with the Facebook and PlayFab ids of the friends who have an account, in the
    /// same order. Both id lists are null when no friend plays, since FriendData then has no data
    /// to wait for.
    /// </summary>
    public static void doPlayFabLogin(Action<JSONNode, List<string>, List<string>> onUsers, Action onFail)
    {
        AccessToken token = AccessToken.CurrentAccessToken;
        if (token == null) {
            onFail();
            return;
        }
        PlayFabControl.LoginWithFacebook(token.TokenString, (LoginResult login) =>
        {
            PlayerPrefs.SetString("PlayFabId", login.PlayFabId);
            PlayerPrefs.Save();
            PlayFabControl.getFriendList(token.TokenString, (GetFriendsListResult friendsRes) =>
            {
                FB.API("/me/friends?fields=id,name,first_name", HttpMethod.GET, (IGraphResult graph) =>
                {
                    if (graph.Error != null) {
                        Debug.Log("Facebook friends error: " + graph.Error);
                        onFail();
                        return;
                    }
                    JSONNode json = JSON.Parse(graph.RawResult);
                    List<string> fbIds = new List<string>();
                    List<string> pfIds = new List<string>();
                    if (friendsRes.Friends != null) {
                        foreach (FriendInfo f in friendsRes.Friends) {
                            // Only friends that both services list can be named and read.
                            if (f.FacebookInfo == null || string.IsNullOrEmpty(f.FriendPlayFabId) || findFriend(json, f.FacebookInfo.FacebookId) == null) {
                                continue;
                            }
                            fbIds.Add(f.FacebookInfo.FacebookId);
                            pfIds.Add(f.FriendPlayFabId);
                        }
                    }
                    if (fbIds.Count == 0) {
                        onUsers(json, null, null);
                    } else {
                        onUsers(json, fbIds, pfIds);
                    }
                });
            }, (PlayFabError error) => onFail());
        }, (PlayFabError error) => onFail());
    }

    /// <summary>
    /// The friend's entry in the "data" list of a friends JSON, or null.
    /// </summary>
    public static JSONNode findFriend(JSONNode json, string fbId)
    {
        if (json == null || string.IsNullOrEmpty(fbId)) {
            return null;
        }
        foreach (JSONNode friend in json["data"].Children) {
            if ((string)friend["id"] == fbId) {
                return friend;
            }
        }
        return null;
    }

    public static string GetCurrentUserId()
    {
        AccessToken token = AccessToken.CurrentAccessToken;
        return token == null ? string.Empty : token.UserId;
    }

    /// <summary>
    /// Sends an app request; with no recipients the player picks among all friends.
    /// </summary>
    public static void Invite(string title, string message, IEnumerable<string> to = null, FacebookDelegate<IAppRequestResult> callback = null)
    {
        FB.AppRequest(message, to, null, null, null, "", title, (IAppRequestResult result) =>
        {
            if (result.Error != null) {
                Debug.Log("Invite error: " + result.Error);
            } else if (result.Cancelled) {
                Debug.Log("Invite cancelled");
            }
            if (callback != null) {
                callback(result);
            }
        });
    }

    /// <summary>
    /// The picture lands on the next frames; it is dropped if owner was destroyed by then.
    /// </summary>
    public static void GetPicture(MonoBehaviour owner, PictureCallback onPicture, Action onFailed, string id, int width, int height)
    {
        FB.API("/" + id + "/picture?width=" + width + "&height=" + height, HttpMethod.GET, (IGraphResult result) =>
        {
            if (owner == null) {
                return;
            }
            if (result.Error != null || result.Texture == null) {
                Debug.Log("Picture error for " + id + ": " + result.Error);
                if (onFailed != null) {
                    onFailed();
                }
                return;
            }
            onPicture(result.Texture);
        });
    }

    public static void GetUser(string id, Action<JSONNode> onUser)
    {
        FB.API("/" + id + "?fields=id,name,first_name", HttpMethod.GET, (IGraphResult result) =>
        {
            if (result.Error != null) {
                Debug.Log("User error for " + id + ": " + result.Error);
                return;
            }
            onUser(JSON.Parse(result.RawResult));
        });
    }

    /// <summary>
    /// Hands on the raw "/{id}/scores" answer: {"data":[{"score":..,"user":{..}}]}.
    /// </summary>
    public static void GetScore(string id, StringCallback onScore)
    {
        FB.API("/" + id + "/scores", HttpMethod.GET, (IGraphResult result) =>
        {
            if (result.Error != null) {
                Debug.Log("Score error for " + id + ": " + result.Error);
                return;
            }
            onScore(result.RawResult);
        });
    }
}
