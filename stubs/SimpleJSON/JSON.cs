// Stand-in for SimpleJSON: JSON.Parse into a JSONNode tree, handing on to the MiniJSON stand-in (System.Text.Json).
using System.Collections.Generic;
using System.Globalization;

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly object v;
        internal JSONNode(object v) { this.v = v; }

        /// <summary>
        /// A missing key gives null, not SimpleJSON's lazy node that equals null.
        /// </summary>
        public JSONNode this[string key] => v is Dictionary<string, object> d && d.TryGetValue(key, out object x) ? new JSONNode(x) : null;
        public JSONNode this[int index] => v is List<object> l && index >= 0 && index < l.Count ? new JSONNode(l[index]) : null;
        public string Value => v is string s ? s : System.Convert.ToString(v, CultureInfo.InvariantCulture);
        public override string ToString() => MiniJSON.Json.Serialize(v);
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => new JSONNode(MiniJSON.Json.Deserialize(aJSON));
    }
}
