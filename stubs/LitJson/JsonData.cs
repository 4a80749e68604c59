// Stand-in for LitJson: a JSON value (object, array or scalar) with LitJson's typing, indexers, conversions and ToJson.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace LitJson
{
    public enum JsonType { None, Object, Array, String, Int, Long, Double, Boolean }

    /// <summary>
    /// This interface holds only the type and ToJson members. LitJson's IJsonWrapper also extends
    /// IList and IOrderedDictionary and declares a Get and Set method for each scalar type.
    /// </summary>
    public interface IJsonWrapper
    {
        bool IsArray { get; }
        bool IsObject { get; }
        JsonType GetJsonType();
        void SetJsonType(JsonType type);
        string ToJson();
        void ToJson(JsonWriter writer);
    }

    /// <summary>
    /// Unlike LitJson's JsonData, this class implements no IList or IDictionary. It can't be
    /// enumerated with foreach or cast to either interface. Its keys and items are reached only
    /// through Keys, Count and the two indexers.
    /// </summary>
    public class JsonData : IJsonWrapper, IEquatable<JsonData>
    {
        JsonType type;
        OrderedDictionary<string, JsonData> obj;
        List<JsonData> list;
        string s;
        long l;
        double d;
        bool b;

        public JsonData() { }
        public JsonData(bool v) { type = JsonType.Boolean; b = v; }
        public JsonData(double v) { type = JsonType.Double; d = v; }
        public JsonData(int v) { type = JsonType.Int; l = v; }
        public JsonData(long v) { type = JsonType.Long; l = v; }
        public JsonData(string v) { type = JsonType.String; s = v; }
        public JsonData(object v)
        {
            switch (v)
            {
                case bool x: type = JsonType.Boolean; b = x; break;
                case int x: type = JsonType.Int; l = x; break;
                case long x: type = JsonType.Long; l = x; break;
                case double x: type = JsonType.Double; d = x; break;
                case float x: type = JsonType.Double; d = x; break;
                case string x: type = JsonType.String; s = x; break;
                default: throw new ArgumentException("Unable to wrap the given object with JsonData");
            }
        }

        public bool IsObject => type == JsonType.Object;
        public bool IsArray => type == JsonType.Array;
        public bool IsString => type == JsonType.String;
        public bool IsInt => type == JsonType.Int;
        public bool IsLong => type == JsonType.Long;
        public bool IsDouble => type == JsonType.Double;
        public bool IsBoolean => type == JsonType.Boolean;

        public JsonType GetJsonType() => type;

        public void SetJsonType(JsonType t)
        {
            if (type == t) return;
            type = t;
            obj = t == JsonType.Object ? new OrderedDictionary<string, JsonData>() : null;
            list = t == JsonType.Array ? new List<JsonData>() : null;
            s = null; l = 0; d = 0; b = false;
        }

        OrderedDictionary<string, JsonData> Dict()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Object);
            if (type != JsonType.Object) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
            return obj;
        }

        List<JsonData> List()
        {
            if (type == JsonType.None) SetJsonType(JsonType.Array);
            if (type != JsonType.Array) throw new InvalidOperationException("Instance of JsonData is not a list");
            return list;
        }

        static JsonData Wrap(object v) => v == null ? null : v as JsonData ?? new JsonData(v);

        public int Count => type == JsonType.Object ? obj.Count : type == JsonType.Array ? list.Count
            : throw new InvalidOperationException("Instance of JsonData is not a collection");

        public ICollection<string> Keys => Dict().Keys;

        public JsonData this[string key]
        {
            get => Dict()[key];
            set => Dict()[key] = value;
        }

        public JsonData this[int index]
        {
            get => type == JsonType.Object ? obj.GetAt(index).Value : List()[index];
            set
            {
                if (type == JsonType.Object) obj.SetAt(index, value);
                else List()[index] = value;
            }
        }

        public int Add(object value)
        {
            List().Add(Wrap(value));
            return list.Count - 1;
        }

        public static implicit operator JsonData(bool v) => new JsonData(v);
        public static implicit operator JsonData(double v) => new JsonData(v);
        public static implicit operator JsonData(int v) => new JsonData(v);
        public static implicit operator JsonData(long v) => new JsonData(v);
        public static implicit operator JsonData(string v) => new JsonData(v);

        public static explicit operator bool(JsonData data) => data.type == JsonType.Boolean ? data.b
            : throw new InvalidCastException("Instance of JsonData doesn't hold a boolean");
        public static explicit operator double(JsonData data) => data.type == JsonType.Double ? data.d
            : throw new InvalidCastException("Instance of JsonData doesn't hold a double");
        public static explicit operator int(JsonData data) => data.type == JsonType.Int ? (int)data.l
            : throw new InvalidCastException("Instance of JsonData doesn't hold an int");
        public static explicit operator long(JsonData data) => data.type == JsonType.Long || data.type == JsonType.Int ? data.l
            : throw new InvalidCastException("Instance of JsonData doesn't hold a long");
        /// <summary>
        /// A null JsonData casts to a null string in this stub. LitJson reads the type of the value
        /// it is given, so a null there throws a NullReferenceException instead.
        /// </summary>
        public static explicit operator string(JsonData data) => data == null ? null : data.type == JsonType.String ? data.s
            : throw new InvalidCastException("Instance of JsonData doesn't hold a string");

        public bool Equals(JsonData x)
        {
            if (x == null || x.type != type) return false;
            switch (type)
            {
                case JsonType.Object: return obj == x.obj;
                case JsonType.Array: return list == x.list;
                case JsonType.String: return s == x.s;
                case JsonType.Double: return d == x.d;
                case JsonType.Boolean: return b == x.b;
                default: return l == x.l;
            }
        }

        public override bool Equals(object o) => o is JsonData j && Equals(j);

        public override int GetHashCode() => type switch
        {
            JsonType.Object => obj.GetHashCode(),
            JsonType.Array => list.GetHashCode(),
            JsonType.String => s.GetHashCode(),
            JsonType.Double => d.GetHashCode(),
            JsonType.Boolean => b.GetHashCode(),
            _ => l.GetHashCode()
        };

        public override string ToString() => type switch
        {
            JsonType.Object => "JsonData object",
            JsonType.Array => "JsonData array",
            JsonType.String => s,
            JsonType.Double => d.ToString(),
            JsonType.Boolean => b.ToString(),
            JsonType.None => "Uninitialized JsonData",
            _ => l.ToString()
        };

        public string ToJson()
        {
            var w = new JsonWriter();
            ToJson(w);
            return w.ToString();
        }

        public void ToJson(JsonWriter w)
        {
            switch (type)
            {
                case JsonType.Object:
                    w.WriteObjectStart();
                    foreach (var kv in obj)
                    {
                        w.WritePropertyName(kv.Key);
                        if (kv.Value == null) w.Write(null); else kv.Value.ToJson(w);
                    }
                    w.WriteObjectEnd();
                    break;
                case JsonType.Array:
                    w.WriteArrayStart();
                    foreach (var v in list)
                    {
                        if (v == null) w.Write(null); else v.ToJson(w);
                    }
                    w.WriteArrayEnd();
                    break;
                case JsonType.String: w.Write(s); break;
                case JsonType.Double: w.Write(d); break;
                case JsonType.Boolean: w.Write(b); break;
                case JsonType.None: w.Write(null); break;
                default: w.Write(l); break;
            }
        }
    }
}
