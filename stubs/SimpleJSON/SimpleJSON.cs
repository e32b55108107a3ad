// Stand-in for the SimpleJSON library (stubs/SimpleJSON), parsing with System.Text.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Returns null when the text is empty or not valid JSON.
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            try
            {
                var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
                using (JsonDocument doc = JsonDocument.Parse(text, options))
                    return FromElement(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static JSONNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj[p.Name] = FromElement(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                        arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JSONData(e.GetString());
                case JsonValueKind.Number:
                    return new JSONData(e.GetRawText(), JSONData.Kind.Number);
                case JsonValueKind.True:
                    return new JSONData(true);
                case JsonValueKind.False:
                    return new JSONData(false);
                default:
                    return new JSONData(null, JSONData.Kind.Null);
            }
        }
    }

    public class JSONNode
    {
        public virtual JSONNode this[string key]
        {
            get { return new JSONMissing(); }
            set { }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONMissing(); }
        }

        public virtual string Value { get { return null; } }

        // True for a missing node and for a JSON null literal.
        internal virtual bool IsNullLike { get { return false; } }

        public int AsInt
        {
            get
            {
                string v = Value;
                if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                    return i;
                // Real SimpleJSON gives 0 when int.TryParse fails, but here a decimal text is
                // truncated instead, so "3.7" gives 3.
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                    return (int)d;
                return 0;
            }
        }

        public bool AsBool
        {
            get
            {
                string v = Value;
                if (bool.TryParse(v, out bool b))
                    return b;
                // Real SimpleJSON returns true for any non-empty text other than true or false.
                // Here only a non-zero number does, so "0" and "yes" both give false.
                return double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) && d != 0;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb)
        {
            sb.Append("null");
        }

        internal static void WriteNode(StringBuilder sb, JSONNode node)
        {
            if (node is null)
                sb.Append("null");
            else
                node.Write(sb);
        }

        // Writes open, the count items separated by commas, then close.
        internal static void WriteItems(StringBuilder sb, char open, char close, int count, Action<int> writeItem)
        {
            sb.Append(open);
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                writeItem(i);
            }
            sb.Append(close);
        }

        // A leaf gives its value, an object or array an empty string (ToString gives its JSON text), a missing
        // node null.
        public static implicit operator string(JSONNode node)
        {
            return node is null ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
                return true;
            bool aNull = a is null || a.IsNullLike;
            bool bNull = b is null || (b is JSONNode n && n.IsNullLike);
            if (aNull || bNull)
                return aNull && bNull;
            return a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (IsNullLike)
                return obj is null || (obj is JSONNode n && n.IsNullLike);
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return IsNullLike ? 0 : base.GetHashCode();
        }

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
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20)
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    // What indexing a missing key or index gives: equals null, AsInt 0, string null.
    internal sealed class JSONMissing : JSONNode
    {
        internal override bool IsNullLike { get { return true; } }
    }

    public class JSONData : JSONNode
    {
        public enum Kind { String, Number, Bool, Null }

        private readonly string value;
        private readonly Kind kind;

        public JSONData(string value) : this(value, Kind.String) { }
        public JSONData(int value) : this(value.ToString(CultureInfo.InvariantCulture), Kind.Number) { }
        public JSONData(bool value) : this(value ? "true" : "false", Kind.Bool) { }

        internal JSONData(string value, Kind kind)
        {
            this.value = value;
            this.kind = value == null ? Kind.Null : kind;
        }

        public override string Value { get { return value; } }
        internal override bool IsNullLike { get { return kind == Kind.Null; } }

        internal override void Write(StringBuilder sb)
        {
            // Numbers and bools are written bare here, so 5 comes out as 5. Real SimpleJSON's
            // JSONData quotes every value it writes, so 5 would come out as "5" there.
            if (kind == Kind.String)
                WriteString(sb, value);
            else if (kind == Kind.Null)
                sb.Append("null");
            else
                sb.Append(value);
        }
    }

    public class JSONClass : JSONNode
    {
        // Keys keep their insertion order.
        private readonly List<string> keys = new List<string>();
        private readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

        public override JSONNode this[string key]
        {
            // Real SimpleJSON returns a placeholder node here whose assignments create the key in
            // this object. This stub's JSONMissing ignores assignments, so n["a"]["b"] = x on a
            // missing "a" stores nothing.
            get { return items.TryGetValue(key, out JSONNode n) ? n : new JSONMissing(); }
            set { Add(key, value); }
        }

        // Adds the key, or replaces the value when the key is already there.
        public void Add(string key, JSONNode node)
        {
            if (!items.ContainsKey(key))
                keys.Add(key);
            items[key] = node;
        }

        public override string Value { get { return string.Empty; } }

        internal override void Write(StringBuilder sb)
        {
            WriteItems(sb, '{', '}', keys.Count, i =>
            {
                WriteString(sb, keys[i]);
                sb.Append(':');
                WriteNode(sb, items[keys[i]]);
            });
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> list = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < list.Count ? list[index] : new JSONMissing(); }
        }

        public void Add(JSONNode node)
        {
            list.Add(node);
        }

        public override string Value { get { return string.Empty; } }

        internal override void Write(StringBuilder sb)
        {
            WriteItems(sb, '[', ']', list.Count, i => WriteNode(sb, list[i]));
        }
    }
}
