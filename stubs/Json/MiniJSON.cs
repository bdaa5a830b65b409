// Stand-in for MiniJSON: Json.Deserialize hands the text on to System.Text.Json and returns MiniJSON's plain objects.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON {
    public static class Json {
        // List<object>, Dictionary<string, object>, long, double, string, bool or null; null for text that is not JSON (as MiniJSON).
        public static object Deserialize(string json) {
            if (json == null) return null;
            try {
                using (var doc = JsonDocument.Parse(json)) {
                    return ToPlain(doc.RootElement);
                }
            } catch (JsonException) {
                return null;
            }
        }

        static object ToPlain(JsonElement e) {
            switch (e.ValueKind) {
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in e.EnumerateArray()) list.Add(ToPlain(item));
                    return list;
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) dict[p.Name] = ToPlain(p.Value);
                    return dict;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    var raw = e.GetRawText();
                    if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l)) return l;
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
