// Stand-in for the Facebook SDK (Facebook.Unity): sign-in, graph queries and app requests answered from a local data file, no network.
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
        public string UserId { get; }
        public DateTime ExpirationTime { get; }
        public IEnumerable<string> Permissions { get; }
        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            // The token is the user's id: the PlayFab stand-in reads it back as the Facebook user.
            TokenString = userId;
            UserId = userId;
            ExpirationTime = DateTime.Now.AddDays(60);
            Permissions = permissions.ToList();
        }
    }

    public static class FB
    {
        static int requestCount;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>Like the real SDK, Init restores a saved session: the data file's user, unless it says "signedIn": false.</summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            FacebookCalls.Post(() =>
            {
                IsInitialized = true;
                var root = IsLoggedIn ? null : FacebookData.Load(out _);
                if (root != null && !(root["signedIn"] != null && !root["signedIn"].AsBool))
                    AccessToken.CurrentAccessToken = new AccessToken(root["me"]["id"], new[] { "public_profile", "user_friends" });
                onInitComplete?.Invoke();
            });
        }

        /// <summary>Logs in as the data file's user; without the file the login is cancelled, with a bad file it fails with an error.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            FacebookCalls.Post(() =>
            {
                var result = new FacebookResult();
                JSONNode root = null;
                string problem = "FB.Init has not been called";
                if (IsInitialized) root = FacebookData.Load(out problem);
                if (root == null)
                {
                    if (IsInitialized && Environment.GetEnvironmentVariable(FacebookData.FileVariable) == null) result.Cancelled = true;
                    else result.Error = problem;
                    result.Raw = new JSONObject();
                    result.Raw["cancelled"] = result.Cancelled;
                    Debug.Log("Facebook: login failed, " + problem);
                }
                else
                {
                    var token = new AccessToken(root["me"]["id"], permissions ?? new[] { "public_profile" });
                    AccessToken.CurrentAccessToken = token;
                    result.AccessToken = token;
                    result.Raw = new JSONObject();
                    result.Raw["user_id"] = token.UserId;
                    result.Raw["access_token"] = token.TokenString;
                    result.Raw["permissions"] = string.Join(",", token.Permissions);
                }
                callback?.Invoke(result);
            });
        }

        /// <summary>Nobody is logged in until the next login, or the next Init (which restores the file's session).</summary>
        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        /// <summary>
        /// GET queries on the signed-in user's world: "/{id}" (the user, "fields=" picks keys), "/{id}/friends" (the signed-in user's friends),
        /// "/{id}/picture" (Texture: a blank texture named after the user; width/height from the query, default 50),
        /// "/{id}/scores" (the user's "score" from the data file, if any). "me" is the signed-in user.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            FacebookCalls.Post(() =>
            {
                var result = new FacebookResult();
                try { Graph(query ?? "", method, result); }
                catch (GraphError e) { result.Error = e.Message; result.Raw = ErrorJson(e.Message); }
                callback?.Invoke(result);
            });
        }

        /// <summary>Sends to the given ids, or, with none given, to every friend (as if the user picked them all in the dialog).</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            FacebookCalls.Post(() =>
            {
                var result = new FacebookResult();
                if (!IsLoggedIn) { result.Error = "An active access token must be used"; result.Raw = ErrorJson(result.Error); }
                else
                {
                    var ids = to != null ? to.ToList() : FacebookData.FriendsOf(AccessToken.CurrentAccessToken.UserId).Select(f => (string)f["id"]).ToList();
                    if (excludeIds != null) ids = ids.Except(excludeIds).ToList();
                    if (maxRecipients.HasValue) ids = ids.Take(maxRecipients.Value).ToList();
                    if (ids.Count == 0) { result.Cancelled = true; result.Raw = new JSONObject(); result.Raw["cancelled"] = true; }
                    else
                    {
                        result.RequestID = "request" + (++requestCount);
                        result.To = ids;
                        result.Raw = new JSONObject();
                        result.Raw["request"] = result.RequestID;
                        var arr = new JSONArray();
                        foreach (var id in ids) arr.Add(id);
                        result.Raw["to"] = arr;
                        Debug.Log("Facebook: app request \"" + title + "\": \"" + message + "\" to " + string.Join(", ", ids));
                    }
                }
                callback?.Invoke(result);
            });
        }

        class GraphError : Exception { public GraphError(string m) : base(m) { } }

        static JSONNode ErrorJson(string message)
        {
            var o = new JSONObject();
            o["error"] = new JSONObject();
            o["error"]["message"] = message;
            return o;
        }

        static void Graph(string query, HttpMethod method, FacebookResult result)
        {
            if (!IsLoggedIn) throw new GraphError("An active access token must be used to query information about the current user.");
            if (method != HttpMethod.GET) throw new GraphError("Unsupported " + method + " request.");
            int q = query.IndexOf('?');
            var args = new Dictionary<string, string>();
            if (q >= 0)
                foreach (var pair in query.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0) args[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            var parts = (q >= 0 ? query.Substring(0, q) : query).Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts.Length > 2) throw new GraphError("Unsupported get request: " + query);
            string id = parts[0] == "me" ? AccessToken.CurrentAccessToken.UserId : parts[0];
            var user = FacebookData.User(id);
            if (user == null) throw new GraphError("Unsupported get request. Object with ID '" + parts[0] + "' does not exist.");
            args.TryGetValue("fields", out var fields);
            string edge = parts.Length > 1 ? parts[1] : null;
            if (edge == null) result.Raw = Pick(user, fields);
            else if (edge == "friends")
            {
                // Only the signed-in user's friend list is visible, as the real service shows only one's own.
                var arr = new JSONArray();
                if (id == AccessToken.CurrentAccessToken.UserId)
                    foreach (var f in FacebookData.FriendsOf(id)) arr.Add(Pick(f, fields));
                result.Raw = new JSONObject();
                result.Raw["data"] = arr;
                result.Raw["summary"] = new JSONObject();
                result.Raw["summary"]["total_count"] = arr.Count;
            }
            else if (edge == "picture")
            {
                int w = args.TryGetValue("width", out var ws) && int.TryParse(ws, out var wv) ? wv : 50;
                int h = args.TryGetValue("height", out var hs) && int.TryParse(hs, out var hv) ? hv : w;
                result.Texture = new Texture2D(w, h) { name = "facebook-picture-" + id };
                result.Raw = new JSONObject();
            }
            else if (edge == "scores")
            {
                var arr = new JSONArray();
                if (user["score"] != null)
                {
                    var s = new JSONObject();
                    s["score"] = user["score"].AsLong;
                    s["user"] = Pick(user, "id,name");
                    arr.Add(s);
                }
                result.Raw = new JSONObject();
                result.Raw["data"] = arr;
            }
            else throw new GraphError("Unsupported get request: " + query);
        }

        /// <summary>The user's JSON, cut down to the comma-separated fields when given ("id" always kept).</summary>
        static JSONNode Pick(JSONNode user, string fields)
        {
            var copy = JSON.Parse(user.ToString());
            if (string.IsNullOrEmpty(fields)) return copy;
            var keep = new HashSet<string>(fields.Split(',').Select(f => f.Trim())) { "id" };
            foreach (var k in copy.Keys.ToList()) if (!keep.Contains(k)) copy.Remove(k);
            return copy;
        }
    }
}
