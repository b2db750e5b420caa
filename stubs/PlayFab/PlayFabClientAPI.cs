// Stand-in for PlayFab's client SDK (a game's server): login with a Facebook token, friends, user data; kept in a local file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Facebook.Unity;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SimpleJSON;

namespace PlayFab
{
    /// <summary>Each call answers on the next frame through exactly one of its two callbacks.</summary>
    public static class PlayFabClientAPI
    {
        static string loggedInId;

        public static bool IsClientLoggedIn() => loggedInId != null;
        public static void ForgetAllCredentials() { loggedInId = null; }

        /// <summary>The token is a Facebook user id known to the Facebook stand-in; finds that user's account, or makes one when CreateAccount is set.</summary>
        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            // request.TitleId is never read, and no title needs to be set, whereas the real SDK
            // throws when none is.
            Call(customData, resultCallback, errorCallback, () =>
            {
                var fbUser = FacebookData.User(request.AccessToken);
                if (fbUser == null) throw Fail(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook token", 400);
                var root = PlayFabLocalData.Load();
                string id = PlayFabLocalData.FindByFacebookId(root, request.AccessToken);
                bool created = false;
                if (id == null)
                {
                    if (request.CreateAccount != true) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found", 400);
                    id = PlayFabLocalData.NewId(root, request.AccessToken);
                    var account = new JSONObject();
                    account["facebookId"] = request.AccessToken;
                    account["displayName"] = (string)fbUser["name"];
                    account["dataVersion"] = 0;
                    account["data"] = new JSONObject();
                    root["accounts"][id] = account;
                    PlayFabLocalData.Save(root);
                    created = true;
                }
                loggedInId = id;
                // The session ticket is a made-up string built from the id, not one issued by the
                // real service.
                return new LoginResult { PlayFabId = id, SessionTicket = id + "-session", NewlyCreated = created };
            });
        }

        /// <summary>The accounts of the logged-in player's Facebook friends (those friends who have an account).</summary>
        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call(customData, resultCallback, errorCallback, () =>
            {
                var root = LoggedInRoot();
                // Friends added through PlayFab's own friend list, which the real call also
                // returns, are never listed here, only Facebook friends who have accounts.
                var friends = new List<FriendInfo>();
                if (request.IncludeFacebookFriends != false)
                    foreach (var fb in FacebookData.FriendsOf(root["accounts"][loggedInId]["facebookId"]))
                    {
                        string id = PlayFabLocalData.FindByFacebookId(root, fb["id"]);
                        if (id == null) continue;
                        friends.Add(new FriendInfo
                        {
                            FriendPlayFabId = id,
                            TitleDisplayName = root["accounts"][id]["displayName"],
                            FacebookInfo = new UserFacebookInfo { FacebookId = fb["id"], FullName = fb["name"] }
                        });
                    }
                return new GetFriendsListResult { Friends = friends };
            });
        }

        /// <summary>Another player's data shows only its public records; no PlayFabId means the logged-in player.</summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call(customData, resultCallback, errorCallback, () =>
            {
                var root = LoggedInRoot();
                string id = string.IsNullOrEmpty(request.PlayFabId) ? loggedInId : request.PlayFabId;
                var account = root["accounts"][id];
                if (account == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found: " + id, 400);
                var data = new Dictionary<string, UserDataRecord>();
                foreach (var key in account["data"].Keys)
                {
                    if (request.Keys != null && request.Keys.Count > 0 && !request.Keys.Contains(key)) continue;
                    var rec = Record(account["data"][key]);
                    if (id == loggedInId || rec.Permission == UserDataPermission.Public) data[key] = rec;
                }
                return new GetUserDataResult { Data = data, DataVersion = (uint)account["dataVersion"].AsLong };
            });
        }

        /// <summary>Writes the logged-in player's records with the request's permission (private when none); a null value or KeysToRemove deletes.</summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call(customData, resultCallback, errorCallback, () =>
            {
                var root = LoggedInRoot();
                var account = root["accounts"][loggedInId];
                if (account["data"] == null) account["data"] = new JSONObject();
                var perm = (request.Permission ?? UserDataPermission.Private).ToString();
                string now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
                if (request.Data != null)
                    foreach (var kv in request.Data)
                    {
                        if (kv.Value == null) { account["data"].Remove(kv.Key); continue; }
                        var rec = new JSONObject();
                        rec["value"] = kv.Value;
                        rec["permission"] = perm;
                        rec["lastUpdated"] = now;
                        account["data"][kv.Key] = rec;
                    }
                if (request.KeysToRemove != null)
                    foreach (var key in request.KeysToRemove) account["data"].Remove(key);
                long version = account["dataVersion"].AsLong + 1;
                account["dataVersion"] = version;
                PlayFabLocalData.Save(root);
                return new UpdateUserDataResult { DataVersion = (uint)version };
            });
        }

        static UserDataRecord Record(JSONNode n)
        {
            if (n.Tag != JSONNodeType.Object) return new UserDataRecord { Value = n.Value, Permission = UserDataPermission.Public };
            DateTime.TryParse(n["lastUpdated"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var when);
            return new UserDataRecord
            {
                Value = n["value"],
                LastUpdated = when,
                Permission = Enum.TryParse<UserDataPermission>(n["permission"], out var p) ? p : UserDataPermission.Private
            };
        }

        static JSONNode LoggedInRoot()
        {
            // Here a call made while logged out reaches errorCallback a frame later as
            // NotAuthenticated; the real SDK throws from the call itself instead.
            if (loggedInId == null) throw Fail(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method", 401);
            var root = PlayFabLocalData.Load();
            if (root["accounts"][loggedInId] == null) { loggedInId = null; throw Fail(PlayFabErrorCode.AccountNotFound, "The logged-in account no longer exists", 400); }
            return root;
        }

        class CallFailed : Exception { public readonly PlayFabError Error; public CallFailed(PlayFabError e) : base(e.ErrorMessage) { Error = e; } }

        static CallFailed Fail(PlayFabErrorCode code, string message, int http) =>
            new CallFailed(new PlayFabError { Error = code, ErrorMessage = message, HttpCode = http, HttpStatus = http == 401 ? "Unauthorized" : "BadRequest" });

        static void Call<T>(object customData, Action<T> resultCallback, Action<PlayFabError> errorCallback, Func<T> work)
        {
            PlayFabCalls.Post(() =>
            {
                T result;
                try { result = work(); }
                catch (CallFailed e) { e.Error.CustomData = customData; errorCallback?.Invoke(e.Error); return; }
                catch (Exception e) when (e is IOException || e is FormatException || e is UnauthorizedAccessException)
                {
                    errorCallback?.Invoke(new PlayFabError { Error = PlayFabErrorCode.ServiceUnavailable, ErrorMessage = e.Message, HttpCode = 503, HttpStatus = "ServiceUnavailable", CustomData = customData });
                    return;
                }
                resultCallback?.Invoke(result);
            });
        }
    }
}
