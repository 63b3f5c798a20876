// Stand-in for Facebook.MiniJSON (Facebook SDK's JSON helper), not available here: parsing is handed to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Objects become Dictionary<string, object>, arrays List<object>, numbers long or double; bad text gives null.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument t_doc = JsonDocument.Parse(json))
                {
                    return Convert(t_doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> t_dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        t_dict[p.Name] = Convert(p.Value);
                    return t_dict;
                case JsonValueKind.Array:
                    List<object> t_list = new List<object>();
                    foreach (JsonElement i in e.EnumerateArray())
                        t_list.Add(Convert(i));
                    return t_list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long t_long;
                    if (e.TryGetInt64(out t_long))
                        return t_long;
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
