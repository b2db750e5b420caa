// Stand-in for the Facebook SDK's result types (Facebook.Unity): what login, graph and app-request callbacks receive.
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        internal JSONNode Raw;
        public string Error { get; internal set; }
        public bool Cancelled { get; internal set; }
        public string RawResult => Raw?.ToString();
        public IDictionary<string, object> ResultDictionary => Raw is JSONObject ? (IDictionary<string, object>)ToObject(Raw) : null;
        public AccessToken AccessToken { get; internal set; }
        public Texture2D Texture { get; internal set; }
        public string RequestID { get; internal set; }
        public IEnumerable<string> To { get; internal set; }

        // Plain objects as the SDK's own JSON reader gives them: dictionaries, lists, strings, long or double, bool.
        static object ToObject(JSONNode n)
        {
            switch (n.Tag)
            {
                case JSONNodeType.Object: return n.Keys.ToDictionary(k => k, k => ToObject(n[k]));
                case JSONNodeType.Array: return n.Children.Select(ToObject).ToList();
                case JSONNodeType.String: return n.Value;
                // A whole-valued number becomes a long here even when it was written with a
                // decimal point, so 2.0 gives the long 2; Facebook's MiniJSON reader, by contrast,
                // gives a double whenever the text contains a decimal point.
                case JSONNodeType.Number: return n.AsDouble == System.Math.Floor(n.AsDouble) ? (object)n.AsLong : n.AsDouble;
                case JSONNodeType.Boolean: return n.AsBool;
                default: return null;
            }
        }
    }

    // Answers calls on the next frame, as the real service answers later and never inside the call.
    internal class FacebookCalls : MonoBehaviour
    {
        static FacebookCalls instance;
        List<System.Action> pending = new List<System.Action>();

        internal static void Post(System.Action call)
        {
            if (instance == null)
            {
                var go = new GameObject("FacebookCalls");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<FacebookCalls>();
            }
            instance.pending.Add(call);
        }

        void Update()
        {
            var now = pending;
            pending = new List<System.Action>();
            foreach (var call in now) call();
        }
    }
}
