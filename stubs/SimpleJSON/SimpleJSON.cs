// Stand-in for the SimpleJSON library (JSON.Parse, JSONNode), not available here: parsing is handed to System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        // Exactly one of these is set: an object's members, an array's items, or a value's text.
        readonly Dictionary<string, JSONNode> _members;
        readonly List<JSONNode> _items;
        readonly string _value;
        readonly bool _isString;

        JSONNode(Dictionary<string, JSONNode> pMembers, List<JSONNode> pItems, string pValue, bool pIsString)
        {
            _members = pMembers;
            _items = pItems;
            _value = pValue;
            _isString = pIsString;
        }

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, JSONNode> t_members = new Dictionary<string, JSONNode>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        t_members[p.Name] = From(p.Value);
                    return new JSONNode(t_members, null, null, false);
                case JsonValueKind.Array:
                    List<JSONNode> t_items = new List<JSONNode>();
                    foreach (JsonElement i in e.EnumerateArray())
                        t_items.Add(From(i));
                    return new JSONNode(null, t_items, null, false);
                case JsonValueKind.String:
                    return new JSONNode(null, null, e.GetString(), true);
                case JsonValueKind.Null:
                    return new JSONNode(null, null, "null", false);
                default:
                    return new JSONNode(null, null, e.GetRawText(), false);
            }
        }

        // A missing member or item reads as an empty node, as SimpleJSON's lazy creator does.
        public JSONNode this[string aKey]
        {
            get
            {
                JSONNode t_node;
                if (_members != null && _members.TryGetValue(aKey, out t_node))
                    return t_node;
                return new JSONNode(null, null, "", true);
            }
        }

        public IEnumerable<string> Keys
        {
            get { return _members != null ? _members.Keys : new List<string>(); }
        }

        public string Value
        {
            get { return _value ?? ""; }
        }

        public int AsInt
        {
            get
            {
                double t_number;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out t_number) ? (int)t_number : 0;
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public override string ToString()
        {
            if (_members != null)
            {
                List<string> t_parts = new List<string>();
                foreach (KeyValuePair<string, JSONNode> p in _members)
                    t_parts.Add(JsonSerializer.Serialize(p.Key) + ":" + p.Value.ToString());
                return "{" + string.Join(",", t_parts) + "}";
            }
            if (_items != null)
                return "[" + string.Join(",", _items) + "]";
            return _isString ? JsonSerializer.Serialize(_value) : _value;
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            // Blank text gives null, as SimpleJSON's own parser does.
            if (string.IsNullOrWhiteSpace(aJSON))
                return null;
            JsonDocumentOptions t_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            // Text that is not strict JSON, such as unquoted keys, makes JsonDocument.Parse throw
            // a JsonException in this stub, while SimpleJSON's own parser reads unquoted tokens.
            using (JsonDocument t_doc = JsonDocument.Parse(aJSON, t_options))
            {
                return JSONNode.From(t_doc.RootElement);
            }
        }
    }
}
