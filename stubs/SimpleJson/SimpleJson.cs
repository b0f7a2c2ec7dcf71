// Stand-in for the SimpleJson library (namespace SimpleJson): DeserializeObject, SerializeObject,
// JsonObject and JsonArray. Parsing is handed to System.Text.Json: objects become JsonObject,
// arrays JsonArray, integers long, other numbers double, then strings, bools and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
    public static class SimpleJson
    {
        private static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        /// <summary>T is JsonObject, JsonArray or object; a value of another shape throws InvalidCastException.</summary>
        public static T DeserializeObject<T>(string json)
        {
            // The root value is only cast here, so a class type throws. SimpleJson instead fills
            // an object of the requested class from the matching JSON members.
            using (JsonDocument doc = JsonDocument.Parse(json, ReadOptions))
                return (T)Convert(doc.RootElement);
        }

        /// <summary>Compact JSON of dictionaries, lists, strings, numbers, bools and null.</summary>
        public static string SerializeObject(object value)
        {
            using (var stream = new MemoryStream())
            {
                var options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
                using (var writer = new Utf8JsonWriter(stream, options))
                    Write(writer, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JsonObject();
                    foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Convert(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JsonArray();
                    foreach (JsonElement item in e.EnumerateArray()) arr.Add(Convert(item));
                    return arr;
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) return l;
                    return e.GetDouble();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }

        /// <summary>
        /// Any other object is written as its string form in this stub, whereas SimpleJson writes
        /// the public fields and properties of a plain object as a JSON object.
        /// </summary>
        private static void Write(Utf8JsonWriter w, object v)
        {
            if (v == null) w.WriteNullValue();
            else if (v is string s) w.WriteStringValue(s);
            else if (v is bool b) w.WriteBooleanValue(b);
            else if (v is float f) w.WriteNumberValue(f);
            else if (v is double d) w.WriteNumberValue(d);
            else if (v is decimal m) w.WriteNumberValue(m);
            else if (v is ulong u) w.WriteNumberValue(u);
            else if (v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long)
                w.WriteNumberValue(System.Convert.ToInt64(v, CultureInfo.InvariantCulture));
            else if (v is Enum) w.WriteNumberValue(System.Convert.ToInt64(v, CultureInfo.InvariantCulture));
            else if (v is IDictionary<string, object> dict)
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> kv in dict) { w.WritePropertyName(kv.Key); Write(w, kv.Value); }
                w.WriteEndObject();
            }
            else if (v is IEnumerable list)
            {
                w.WriteStartArray();
                foreach (object item in list) Write(w, item);
                w.WriteEndArray();
            }
            else w.WriteStringValue(System.Convert.ToString(v, CultureInfo.InvariantCulture));
        }
    }

    public class JsonObject : Dictionary<string, object>
    {
        public override string ToString() { return SimpleJson.SerializeObject(this); }

        private object Raw(string key)
        {
            object v;
            return TryGetValue(key, out v) ? v : null;
        }

        /// <summary>A nested object or array comes back as its JSON text, a bool as "true"/"false".</summary>
        public string GetString(string key)
        {
            object v = Raw(key);
            if (v == null || v is string) return (string)v;
            if (v is bool b) return b ? "true" : "false";
            if (v is JsonObject || v is JsonArray) return v.ToString();
            return System.Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        public int GetInt(string key) { object v = Raw(key); return v == null ? 0 : System.Convert.ToInt32(v, CultureInfo.InvariantCulture); }
        public long GetLong(string key) { object v = Raw(key); return v == null ? 0L : System.Convert.ToInt64(v, CultureInfo.InvariantCulture); }
        public float GetFloat(string key) { object v = Raw(key); return v == null ? 0f : System.Convert.ToSingle(v, CultureInfo.InvariantCulture); }
        public double GetDouble(string key) { object v = Raw(key); return v == null ? 0d : System.Convert.ToDouble(v, CultureInfo.InvariantCulture); }

        /// <summary>Strings may be "true"/"false" or a number; numbers are true when not zero.</summary>
        public bool GetBoolean(string key)
        {
            object v = Raw(key);
            if (v == null) return false;
            if (v is string s)
            {
                bool b;
                if (bool.TryParse(s.Trim(), out b)) return b;
                return double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture) != 0d;
            }
            return System.Convert.ToBoolean(v, CultureInfo.InvariantCulture);
        }
    }

    public class JsonArray : List<object>
    {
        public override string ToString() { return SimpleJson.SerializeObject(this); }
    }
}
