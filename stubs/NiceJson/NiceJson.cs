// Stand-in for the NiceJson library (stubs/NiceJson), parsing with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace NiceJson
{
    public abstract class JsonNode
    {
        public static JsonNode ParseJsonString(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
                return FromElement(doc.RootElement);
        }

        private static JsonNode FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject())
                        obj[p.Name] = FromElement(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JsonArray();
                    foreach (JsonElement item in e.EnumerateArray())
                        arr.Add(FromElement(item));
                    return arr;
                case JsonValueKind.String:
                    return new JsonBasic(e.GetString());
                case JsonValueKind.Number:
                    if (e.TryGetInt64(out long l))
                        return new JsonBasic(l);
                    return new JsonBasic(e.GetDouble());
                case JsonValueKind.True:
                    return new JsonBasic(true);
                case JsonValueKind.False:
                    return new JsonBasic(false);
                default:
                    return new JsonBasic(null);
            }
        }

        public virtual JsonNode this[string key]
        {
            get { throw new InvalidOperationException("Not a JSON object."); }
            set { throw new InvalidOperationException("Not a JSON object."); }
        }

        // The primitive value of a leaf (string, long, double, bool or null).
        internal virtual object RawValue { get { throw new InvalidCastException("Not a JSON primitive."); } }

        // Conversions of a null node (e.g. a missing key) give the type's default.
        public static explicit operator string(JsonNode node)
        {
            if (node is null)
                return null;
            object v = node.RawValue;
            return v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public static explicit operator int(JsonNode node)
        {
            return node is null ? 0 : Convert.ToInt32(node.RawValue, CultureInfo.InvariantCulture);
        }
    }

    public class JsonBasic : JsonNode
    {
        private readonly object value;

        public JsonBasic(object value)
        {
            this.value = value;
        }

        internal override object RawValue { get { return value; } }

        public override string ToString()
        {
            return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public class JsonObject : JsonNode
    {
        private readonly Dictionary<string, JsonNode> items = new Dictionary<string, JsonNode>();

        // A missing key gives null.
        public override JsonNode this[string key]
        {
            get { return items.TryGetValue(key, out JsonNode n) ? n : null; }
            set { items[key] = value; }
        }
    }

    public class JsonArray : JsonNode, IEnumerable
    {
        private readonly List<JsonNode> list = new List<JsonNode>();

        public void Add(JsonNode node)
        {
            list.Add(node);
        }

        // Yields the element nodes themselves, not converted values.
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }
}
