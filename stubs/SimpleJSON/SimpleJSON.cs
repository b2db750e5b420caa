// Stand-in for the SimpleJSON library: a JSON node tree parsed with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public enum JSONNodeType { Array, Object, String, Number, NullValue, Boolean, None }

    public abstract class JSONNode : IEnumerable<JSONNode>
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public abstract JSONNodeType Tag { get; }
        /// <summary>
        /// Setting an index, key or Value, or calling Add, on a node that has none throws
        /// NotSupportedException here; SimpleJSON ignores such writes.
        /// </summary>
        public virtual JSONNode this[int index] { get => JSONMissing.Instance; set => throw new NotSupportedException("not an array"); }
        public virtual JSONNode this[string key] { get => JSONMissing.Instance; set => throw new NotSupportedException("not an object"); }
        public virtual string Value { get => ""; set => throw new NotSupportedException("not a value"); }
        public virtual int Count => 0;
        public virtual IEnumerable<JSONNode> Children => Enumerable.Empty<JSONNode>();
        public virtual IEnumerable<string> Keys => Enumerable.Empty<string>();
        public virtual bool HasKey(string key) => false;
        public virtual void Add(string key, JSONNode item) => throw new NotSupportedException("not a container");
        public void Add(JSONNode item) => Add(null, item);
        public virtual JSONNode Remove(string key) => null;

        public virtual double AsDouble => double.TryParse(Value, NumberStyles.Float, Inv, out var d) ? d : 0;
        public virtual long AsLong => long.TryParse(Value, NumberStyles.Integer, Inv, out var l) ? l : (long)AsDouble;
        public int AsInt => (int)AsLong;
        public float AsFloat => (float)AsDouble;
        public virtual bool AsBool => bool.TryParse(Value, out var b) ? b : !string.IsNullOrEmpty(Value);
        public JSONArray AsArray => this as JSONArray;
        public JSONObject AsObject => this as JSONObject;

        public IEnumerator<JSONNode> GetEnumerator() => Children.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() { var sb = new StringBuilder(); Write(sb); return sb.ToString(); }
        internal abstract void Write(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // A missing key, a missing index and an explicit JSON null all compare equal to null, so callers can test json["x"] == null.
        static bool IsNullLike(object o) => o is null || o is JSONNull || o is JSONMissing;
        /// <summary>
        /// A string is matched against any node's Value, so the number 5 equals "5"; any other
        /// right-hand side, including a number or another node with the same value, is equal only
        /// if it is the same object, whereas SimpleJSON's string and number nodes compare by value.
        /// </summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (IsNullLike(a) || IsNullLike(b)) return IsNullLike(a) && IsNullLike(b);
            if (b is string s) return a.Value == s;
            return false;
        }
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => ReferenceEquals(this, obj);
        public override int GetHashCode() => base.GetHashCode();

        public static implicit operator JSONNode(string s) => s == null ? new JSONNull() : new JSONString(s);
        public static implicit operator string(JSONNode d) => d == null ? null : d.Value;
        public static implicit operator JSONNode(double n) => new JSONNumber(n);
        public static implicit operator double(JSONNode d) => d == null ? 0 : d.AsDouble;
        public static implicit operator JSONNode(float n) => new JSONNumber(n);
        public static implicit operator float(JSONNode d) => d == null ? 0 : d.AsFloat;
        public static implicit operator JSONNode(int n) => new JSONNumber(n);
        public static implicit operator int(JSONNode d) => d == null ? 0 : d.AsInt;
        public static implicit operator JSONNode(long n) => new JSONNumber(n);
        public static implicit operator long(JSONNode d) => d == null ? 0 : d.AsLong;
        public static implicit operator JSONNode(bool b) => new JSONBool(b);
        public static implicit operator bool(JSONNode d) => d != null && d.AsBool;

        public static JSONNode Parse(string text) => JSON.Parse(text);
    }

    public class JSONObject : JSONNode
    {
        readonly OrderedDictionary<string, JSONNode> items = new OrderedDictionary<string, JSONNode>();
        public override JSONNodeType Tag => JSONNodeType.Object;
        public override JSONNode this[string key]
        {
            // A missing key reads as the shared JSONMissing, and assigning through it, as in
            // o["a"]["b"] = x, throws here, where SimpleJSON's lazy creator would add "a" as a new
            // object.
            get => key != null && items.TryGetValue(key, out var n) ? n : JSONMissing.Instance;
            set => items[key] = value ?? new JSONNull();
        }
        public override JSONNode this[int index]
        {
            get => index >= 0 && index < items.Count ? items.GetAt(index).Value : JSONMissing.Instance;
            // An index outside 0 to Count-1 throws here through OrderedDictionary.SetAt, where
            // SimpleJSON ignores the write.
            set => items.SetAt(index, value ?? new JSONNull());
        }
        public override int Count => items.Count;
        public override IEnumerable<JSONNode> Children => items.Values;
        public override IEnumerable<string> Keys => items.Keys;
        public override bool HasKey(string key) => key != null && items.ContainsKey(key);
        public override void Add(string key, JSONNode item) => items[key ?? Guid.NewGuid().ToString()] = item ?? new JSONNull();
        public override JSONNode Remove(string key) => items.Remove(key, out var n) ? n : null;
        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            bool first = true;
            foreach (var kv in items)
            {
                if (!first) sb.Append(',');
                first = false;
                WriteString(sb, kv.Key);
                sb.Append(':');
                kv.Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();
        public override JSONNodeType Tag => JSONNodeType.Array;
        public override JSONNode this[int index]
        {
            get => index >= 0 && index < items.Count ? items[index] : JSONMissing.Instance;
            set { if (index >= 0 && index < items.Count) items[index] = value ?? new JSONNull(); else Add(value); }
        }
        public override JSONNode this[string key] { get => JSONMissing.Instance; set => Add(value); }
        public override int Count => items.Count;
        public override IEnumerable<JSONNode> Children => items;
        public override void Add(string key, JSONNode item) => items.Add(item ?? new JSONNull());
        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++) { if (i > 0) sb.Append(','); items[i].Write(sb); }
            sb.Append(']');
        }
    }

    public class JSONString : JSONNode
    {
        string data;
        public JSONString(string data) { this.data = data ?? ""; }
        public override JSONNodeType Tag => JSONNodeType.String;
        public override string Value { get => data; set => data = value ?? ""; }
        internal override void Write(StringBuilder sb) => WriteString(sb, data);
    }

    public class JSONNumber : JSONNode
    {
        double data;
        public JSONNumber(double data) { this.data = data; }
        public override JSONNodeType Tag => JSONNodeType.Number;
        public override string Value
        {
            get => data.ToString("R", CultureInfo.InvariantCulture);
            // Text that is not a number throws FormatException here; SimpleJSON keeps the old
            // number.
            set => data = double.Parse(value, CultureInfo.InvariantCulture);
        }
        public override double AsDouble => data;
        public override long AsLong => (long)data;
        public override bool AsBool => data != 0;
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONBool : JSONNode
    {
        bool data;
        public JSONBool(bool data) { this.data = data; }
        public override JSONNodeType Tag => JSONNodeType.Boolean;
        /// <summary>
        /// Text other than true or false throws FormatException here; SimpleJSON keeps the old
        /// value.
        /// </summary>
        public override string Value { get => data ? "true" : "false"; set => data = bool.Parse(value); }
        public override bool AsBool => data;
        public override double AsDouble => data ? 1 : 0;
        internal override void Write(StringBuilder sb) => sb.Append(Value);
    }

    public class JSONNull : JSONNode
    {
        public override JSONNodeType Tag => JSONNodeType.NullValue;
        public override string Value { get => "null"; set { } }
        public override bool AsBool => false;
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }

    // What an absent key or index reads as: equal to null, and indexing it again gives itself, so chained reads don't throw.
    sealed class JSONMissing : JSONNode
    {
        internal static readonly JSONMissing Instance = new JSONMissing();
        public override JSONNodeType Tag => JSONNodeType.None;
        public override bool AsBool => false;
        internal override void Write(StringBuilder sb) => sb.Append("null");
    }

    public static class JSON
    {
        static readonly JsonDocumentOptions Options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        /// <summary>Null for empty text; FormatException for text that is not JSON.</summary>
        public static JSONNode Parse(string text)
        {
            // SimpleJSON's own parser is lenient, accepting unquoted values for example, and
            // throws a plain Exception; System.Text.Json rejects anything outside standard JSON
            // except comments and trailing commas.
            if (string.IsNullOrWhiteSpace(text)) return null;
            try
            {
                using var doc = JsonDocument.Parse(text, Options);
                return From(doc.RootElement);
            }
            catch (JsonException e) { throw new FormatException("JSON Parse: " + e.Message, e); }
        }

        static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JSONObject();
                    foreach (var p in e.EnumerateObject()) o[p.Name] = From(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JSONArray();
                    foreach (var v in e.EnumerateArray()) a.Add(From(v));
                    return a;
                case JsonValueKind.String: return new JSONString(e.GetString());
                case JsonValueKind.Number: return new JSONNumber(e.GetDouble());
                case JsonValueKind.True: return new JSONBool(true);
                case JsonValueKind.False: return new JSONBool(false);
                default: return new JSONNull();
            }
        }
    }
}
