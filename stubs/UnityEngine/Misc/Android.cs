// Stand-in for the Unity engine: the Android Java bridge of the phone the game is built for. The game's activity
// (com.unity3d.player.UnityPlayer's currentActivity) is a plain device whose store (AndroidStore) answers setup, lists the
// products loadProductList asks about that it sells, with its price, keeps a makePurchase unpaid until a test's own call pays
// it, and takes a paid product back on consume. Its answers reach the game a frame later, as the Java side's UnitySendMessage does, on the object that
// holds the game's AndroidNative. Every other call does nothing and returns default.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const string Player = "com.unity3d.player.UnityPlayer", Activity = "currentActivity";
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        public void Call(string methodName, params object[] args) { if (className == Activity) AndroidStore.Call(methodName, args); }
        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public T GetStatic<T>(string fieldName) =>
            className == Player && fieldName == Activity && typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(Activity) : default;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // The device's store. A purchase stays unpaid: only a test pays it (Pay), as the player would in the store's own sheet.
    public static class AndroidStore
    {
        // The object the game's AndroidNative sits on (the Login scene's GameController).
        const string Receiver = "GameController";
        // What the game sells on the store, as its developer set it up there (the money rows of the game server's shop), at US prices.
        static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            ["diamond_1"] = "$0.99", ["diamond_2"] = "$4.99", ["vip_30"] = "$9.99", ["firstPay_1"] = "$4.99",
        };
        static readonly Dictionary<string, string> unpaid = new Dictionary<string, string>();
        static readonly List<string> owned = new List<string>();

        // Purchases made and not paid (order id, product), and products paid and not yet consumed.
        public static IReadOnlyDictionary<string, string> Unpaid => unpaid;
        public static IReadOnlyList<string> Owned => owned;

        internal static void Call(string method, object[] args)
        {
            switch (method)
            {
                case "setup":
                    Send("OnSetupComplete", "0");
                    break;
                case "loadProductList":
                    Send("OnProductInfoBack", new JsonArray(((string)args[0]).Split(',').Where(prices.ContainsKey).Select(sku => (JsonNode)new JsonObject { ["sku"] = sku, ["price"] = prices[sku] }).ToArray()).ToJsonString());
                    break;
                case "makePurchase":
                    unpaid[(string)args[0]] = (string)args[1];
                    break;
                case "consume":
                    owned.Remove((string)args[0]);
                    break;
            }
        }

        // The player pays the purchase of this order: the store tells the game, with the receipt its server checks.
        public static void Pay(string orderId)
        {
            string sku = unpaid[orderId];
            unpaid.Remove(orderId);
            owned.Add(sku);
            string receipt = new JsonObject { ["orderId"] = orderId, ["productId"] = sku }.ToJsonString();
            Send("OnTransactionComplete", new JsonObject { ["originalJson"] = receipt, ["signature"] = "signed:" + orderId, ["sku"] = sku }.ToJsonString());
        }

        static void Send(string method, string param) => PlayerLoop.Post(() => GameObject.Find(Receiver)?.SendMessage(method, param));
    }
}
