// Stand-in for the Facebook sign-in service's accounts: the signed-in user and their friends, from a local JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;

namespace Facebook.Unity
{
    /// <summary>
    /// Reads the file named by GAME_FACEBOOK_FILE, e.g.
    /// {"me":{"id":"1001","first_name":"Ann","name":"Ann Lee","score":12},"friends":[{"id":"1002","first_name":"Bob","name":"Bob Ray"}],"signedIn":true}.
    /// "signedIn": false means no session is saved on the device, so FB.Init leaves no one logged in until a login.
    /// The file is read on each use, so a test may change it or the variable between calls.
    /// </summary>
    internal static class FacebookData
    {
        internal const string FileVariable = "GAME_FACEBOOK_FILE";

        /// <summary>The file's root, or null (with the reason) when there is no usable file.</summary>
        internal static JSONNode Load(out string problem)
        {
            problem = null;
            string path = Environment.GetEnvironmentVariable(FileVariable);
            if (string.IsNullOrEmpty(path)) { problem = "no sign-in data (" + FileVariable + " is not set)"; return null; }
            try
            {
                var root = JSON.Parse(File.ReadAllText(path));
                if (root == null || root["me"] == null || string.IsNullOrEmpty(root["me"]["id"])) { problem = "sign-in data has no \"me\" with an \"id\": " + path; return null; }
                return root;
            }
            catch (Exception e) when (e is IOException || e is FormatException || e is UnauthorizedAccessException)
            {
                problem = "cannot read sign-in data " + path + ": " + e.Message;
                return null;
            }
        }

        internal static JSONNode Me => Load(out _)?["me"];

        static IEnumerable<JSONNode> Friends(JSONNode root) => root == null ? Enumerable.Empty<JSONNode>() : root["friends"].Children;

        /// <summary>The user with this id: the signed-in user or one of their friends; null when unknown.</summary>
        internal static JSONNode User(string id)
        {
            var root = Load(out _);
            if (root == null || string.IsNullOrEmpty(id)) return null;
            if (root["me"]["id"] == id) return root["me"];
            return Friends(root).FirstOrDefault(f => f["id"] == id);
        }

        /// <summary>Friendship goes both ways: the signed-in user's friends, or for a friend the signed-in user.</summary>
        internal static List<JSONNode> FriendsOf(string id)
        {
            var root = Load(out _);
            if (root == null || string.IsNullOrEmpty(id)) return new List<JSONNode>();
            if (root["me"]["id"] == id) return Friends(root).ToList();
            return Friends(root).Any(f => f["id"] == id) ? new List<JSONNode> { root["me"] } : new List<JSONNode>();
        }
    }
}
