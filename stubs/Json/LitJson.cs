// Stand-in for LitJson: JsonMapper and JsonData, handing on to System.Text.Json (fields included).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson {
    public class JsonData {
        private readonly JsonElement element;

        internal JsonData(JsonElement element) {
            this.element = element;
        }

        // The property names of a JSON object, in document order.
        public ICollection<string> Keys {
            get {
                if (element.ValueKind != JsonValueKind.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                var keys = new List<string>();
                foreach (var p in element.EnumerateObject()) keys.Add(p.Name);
                return keys;
            }
        }

        public JsonData this[string key] {
            get {
                if (element.ValueKind != JsonValueKind.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
                JsonElement value;
                if (!element.TryGetProperty(key, out value)) throw new KeyNotFoundException(key);
                return new JsonData(value);
            }
        }

        public static explicit operator string(JsonData data) {
            if (data.element.ValueKind != JsonValueKind.String) throw new InvalidCastException("Instance of JsonData doesn't hold a string");
            return data.element.GetString();
        }
    }

    public class JsonMapper {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static JsonData ToObject(string json) {
            using (var doc = JsonDocument.Parse(json)) {
                return new JsonData(doc.RootElement.Clone());
            }
        }

        public static T ToObject<T>(string json) {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj) {
            if (obj == null) return "null";
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }
    }
}
