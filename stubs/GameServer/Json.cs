// Stand-in for the game's server: JSON in and out. Request bodies become Dictionary<string, object>
// (integers as long, as the client's MiniJSON reads them); answers are written from dictionaries,
// lists and plain values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public static class Json
    {
        public static Dictionary<string, object> ParseObject(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) {
                return new Dictionary<string, object>();
            }
            try {
                using (var doc = JsonDocument.Parse(text)) {
                    return Convert(doc.RootElement) as Dictionary<string, object> ?? new Dictionary<string, object>();
                }
            }
            catch (JsonException) {
                return new Dictionary<string, object>();
            }
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind) {
            case JsonValueKind.Object:
                var d = new Dictionary<string, object>();
                foreach (var p in e.EnumerateObject()) { d[p.Name] = Convert(p.Value); }
                return d;
            case JsonValueKind.Array:
                var l = new List<object>();
                foreach (var x in e.EnumerateArray()) { l.Add(Convert(x)); }
                return l;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number:
                long n;
                if (e.TryGetInt64(out n)) { return n; }
                return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
            }
        }

        public static string Write(object value)
        {
            var sb = new StringBuilder();
            Write(sb, value);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, object v)
        {
            if (v == null) { sb.Append("null"); return; }
            if (v is string) { sb.Append(JsonSerializer.Serialize((string)v)); return; }
            if (v is bool) { sb.Append((bool)v ? "true" : "false"); return; }
            if (v is Enum) { sb.Append(System.Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            if (v is float || v is double) { sb.Append(System.Convert.ToDouble(v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (v is IConvertible && !(v is char)) { sb.Append(System.Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture)); return; }
            var dict = v as IDictionary;
            if (dict != null) {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry kv in dict) {
                    if (!first) { sb.Append(','); }
                    first = false;
                    sb.Append(JsonSerializer.Serialize(kv.Key.ToString()));
                    sb.Append(':');
                    Write(sb, kv.Value);
                }
                sb.Append('}');
                return;
            }
            var list = v as IEnumerable;
            if (list != null) {
                sb.Append('[');
                bool first = true;
                foreach (var x in list) {
                    if (!first) { sb.Append(','); }
                    first = false;
                    Write(sb, x);
                }
                sb.Append(']');
                return;
            }
            sb.Append(JsonSerializer.Serialize(v.ToString()));
        }
    }
}
