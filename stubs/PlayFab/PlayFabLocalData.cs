// Stand-in for PlayFab's servers (PlayFab.Internal): the accounts and user data, kept in a local JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace PlayFab.Internal
{
    /// <summary>
    /// The file named by GAME_PLAYFAB_FILE (default playfab-data.json in the current directory), e.g.
    /// {"accounts":{"5F1A0C0D2E3B4A59":{"facebookId":"1002","displayName":"Bob Ray","dataVersion":1,
    ///   "data":{"LB0":{"value":"0-120","permission":"Public","lastUpdated":"2024-01-01T00:00:00Z"},"HBData":"BASE=1"}}}}
    /// A record may be a plain string (public). It is read on each call and written after each change.
    /// </summary>
    public static class PlayFabLocalData
    {
        public const string FileVariable = "GAME_PLAYFAB_FILE";
        public static string FilePath
        {
            get { var p = Environment.GetEnvironmentVariable(FileVariable); return string.IsNullOrEmpty(p) ? "playfab-data.json" : p; }
        }

        internal static JSONNode Load()
        {
            var root = File.Exists(FilePath) ? JSON.Parse(File.ReadAllText(FilePath)) : null;
            if (root == null) root = new JSONObject();
            if (root["accounts"] == null) root["accounts"] = new JSONObject();
            return root;
        }

        internal static void Save(JSONNode root) => File.WriteAllText(FilePath, root.ToString());

        internal static string FindByFacebookId(JSONNode root, string facebookId) =>
            root["accounts"].Keys.FirstOrDefault(k => root["accounts"][k]["facebookId"] == facebookId);

        /// <summary>A 16-hex-digit id like the real ones, the same for the same Facebook id in a fresh file.</summary>
        internal static string NewId(JSONNode root, string facebookId)
        {
            ulong h = 14695981039346656037;
            foreach (char c in facebookId) h = (h ^ c) * 1099511628211;
            while (root["accounts"].HasKey(h.ToString("X16"))) h++;
            return h.ToString("X16");
        }
    }

    // Answers calls on the next frame, as the real server answers later and never inside the call.
    internal class PlayFabCalls : MonoBehaviour
    {
        static PlayFabCalls instance;
        List<Action> pending = new List<Action>();

        internal static void Post(Action call)
        {
            if (instance == null)
            {
                var go = new GameObject("PlayFabCalls");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PlayFabCalls>();
            }
            instance.pending.Add(call);
        }

        void Update()
        {
            var now = pending;
            pending = new List<Action>();
            foreach (var call in now) call();
        }
    }
}
