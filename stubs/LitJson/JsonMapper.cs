// Stand-in for LitJson: JsonMapper parses text into JsonData and writes objects as JSON, handing on to System.Text.Json.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace LitJson
{
    public class JsonException : ApplicationException
    {
        public JsonException(string message) : base(message) { }
        public JsonException(string message, Exception inner) : base(message, inner) { }
    }

    public class JsonWriter
    {
        readonly MemoryStream ms = new MemoryStream();
        Utf8JsonWriter w;

        Utf8JsonWriter W => w ??= new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });

        public void WriteObjectStart() => W.WriteStartObject();
        public void WriteObjectEnd() => W.WriteEndObject();
        public void WriteArrayStart() => W.WriteStartArray();
        public void WriteArrayEnd() => W.WriteEndArray();
        public void WritePropertyName(string name) => W.WritePropertyName(name);
        public void Write(string v) { if (v == null) W.WriteNullValue(); else W.WriteStringValue(v); }
        public void Write(bool v) => W.WriteBooleanValue(v);
        public void Write(int v) => W.WriteNumberValue(v);
        public void Write(long v) => W.WriteNumberValue(v);

        public void Write(double v)
        {
            var t = v.ToString("R", CultureInfo.InvariantCulture);
            W.WriteRawValue(t.IndexOf('.') < 0 && t.IndexOf('E') < 0 ? t + ".0" : t, true);
        }

        public override string ToString()
        {
            w?.Flush();
            return Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Length);
        }
    }

    public class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            // Null or blank text gives null in this stub, unlike LitJson, which throws on a null
            // text because the StringReader it reads through does not take null.
            if (string.IsNullOrWhiteSpace(json)) return null;
            try
            {
                using var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
                return Read(doc.RootElement);
            }
            catch (System.Text.Json.JsonException e)
            {
                throw new JsonException("Invalid JSON text: " + e.Message, e);
            }
        }

        static JsonData Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var o = new JsonData();
                    o.SetJsonType(JsonType.Object);
                    foreach (var p in e.EnumerateObject()) o[p.Name] = Read(p.Value);
                    return o;
                case JsonValueKind.Array:
                    var a = new JsonData();
                    a.SetJsonType(JsonType.Array);
                    foreach (var v in e.EnumerateArray()) a.Add(Read(v));
                    return a;
                case JsonValueKind.String: return new JsonData(e.GetString());
                case JsonValueKind.Number:
                    if (e.TryGetInt32(out var i)) return new JsonData(i);
                    if (e.TryGetInt64(out var l)) return new JsonData(l);
                    return new JsonData(e.GetDouble());
                case JsonValueKind.True: return new JsonData(true);
                case JsonValueKind.False: return new JsonData(false);
                default: return null;
            }
        }

        // JsonData is written by itself; other objects by their public fields and properties.
        public static string ToJson(object obj) => obj is JsonData j ? j.ToJson()
            : JsonSerializer.Serialize(obj, new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
    }
}
