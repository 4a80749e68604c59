// Stand-in for SimpleJson: object <-> JSON text, handing on to the MiniJSON stand-in (System.Text.Json).
namespace SimpleJson
{
    public static class SimpleJson
    {
        public static object DeserializeObject(string json) => MiniJSON.Json.Deserialize(json) ?? throw new System.Runtime.Serialization.SerializationException("Invalid JSON string");
        public static string SerializeObject(object json) => MiniJSON.Json.Serialize(json);
    }
}
