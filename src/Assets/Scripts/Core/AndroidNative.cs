/*
 * Bridges Unity to the Android activity. Static methods get the current activity through
 * UnityPlayer and call its Java methods. Instance methods such as OnSetupComplete,
 * OnProductInfoBack and OnTransactionComplete receive string callbacks and republish the results
 * through EventCenter. The component removes itself when not on Android, and otherwise it survives
 * scene loads; on Start it runs PaymentInit and then SetupPayment unless the platform is Tencent.
 * Product queries share static state: isSupported holds -1 until the setup callback sets it, and
 * products caches the last reply for the comma-joined id list kept in pids.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNative : MonoBehaviour
{
    /// <summary>
    /// Raw locale string read by GetSystemLanguage, which lower-cases it and maps only "in_id" and
    /// "id_id" to a language.
    /// </summary>
    public static string language = "Unknown";
    /// <summary>
    /// True only once the setup callback has reported code 0; it is false both while setup is
    /// pending (-1) and after a failure.
    /// </summary>
    public static bool IsSupported
    {
        get
        {
            return isSupported == 0;
        }
    }

    /// <summary>
    /// Exposes the raw setup code: -1 before OnSetupComplete runs, and afterwards the integer the
    /// native side sent.
    /// </summary>
    public static int SupportCode
    {
        get
        {
            return isSupported;
        }
    }

    /// <summary>
    /// Parsed product reply for the id list in pids; it is cleared when a different list is
    /// requested.
    /// </summary>
    private static JsonData products;
    private static string pids;
    private static string registrationId;
    /// <summary>
    /// -1 means setup has not answered yet; WaitForSetup checks this value each frame.
    /// </summary>
    private static int isSupported = -1;
    /// <summary>
    /// Set before the native init call, so an init that throws is not tried again.
    /// </summary>
    private static bool isBluePayInited;

    /// <summary>
    /// Off Android this destroys only this component, not its GameObject; on Android the object is
    /// kept across scene loads so its callback methods stay reachable.
    /// </summary>
    private void Awake()
    {
        if (!Utils.IsAndroid())
        {
            UnityEngine.Object.Destroy(this);
            return;
        }
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        // Skipped on Platform.Tencent, which leaves isSupported at -1, so QueryProductInfo there
        // waits in WaitForSetup until a setup code arrives.
        if (Global.platform != Platform.Tencent)
        {
            PaymentInit();
            SetupPayment();
        }
    }

    /// <summary>
    /// Asks the activity's shareText method to share the text; any Java-side failure is logged, not
    /// rethrown.
    /// </summary>
    public static void ShareText(string subject, string body)
    {
        if (Utils.IsAndroid())
        {
            try
            {
                //获取Unity 当前activity
                AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");

                aUnityActivityObj.Call("shareText", subject, body);

            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            }
        }
    }

    private void PaymentInit()
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity PaymentInit]");
            try
            {
                bool sandBoxTest = true;
                AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");

                aUnityActivityObj.Call("init", sandBoxTest);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Native callback that carries the setup code as text. int.Parse throws on non-numeric input
    /// and leaves isSupported unchanged. Any nonzero code also stops a pending WaitForSetup without
    /// querying.
    /// </summary>
    public void OnSetupComplete(string result)
    {
        isSupported = int.Parse(result);
        if (isSupported != 0)
        {
            Debug.LogError("[AndroidNative]Setup Failed.");
        }
    }

    private void SetupPayment()
    {
        if (Utils.IsAndroid())
        {
            try
            {
                Debug.Log("[Unity SetupPayment]");

                AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");

                aUnityActivityObj.Call("setup");
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Joins ids with commas to form the cache key, so {"a","b"} becomes "a,b". Asking again for
    /// the same list replays the cached products through ProductInfoBack without a native call,
    /// while a new list drops the cache.
    /// </summary>
    public static void QueryProductInfo(string[] ids)
    {
        string temp = string.Join(",", ids);
        if (AndroidNative.pids != temp) products = null;
        AndroidNative.pids = temp;

        if (products != null)
        {
            EventCenter.Invoke("ProductInfoBack", products);
            return;
        }
        // Queries at once when setup succeeded; otherwise a coroutine waits for the setup outcome.
        if (isSupported == 0)
        {
            Query(pids);
        }
        else
        {
            CoroutineProxy.Start(WaitForSetup(pids));
        }
    }

    /// <summary>
    /// Yields one frame at a time while the code is -1. Once the code is 0 the loop exits and Query
    /// runs; any other code ends the coroutine, so no ProductInfoBack event is raised.
    /// </summary>
    private static IEnumerator WaitForSetup(string pids)
    {
        while (isSupported != 0)
        {
            if (isSupported == -1)
            {
                yield return 0;
            }
            else
            {
                yield break;
            }
        }
        Query(pids);
    }

    /// <summary>
    /// Sends the comma-joined id string to the activity's loadProductList; OnProductInfoBack is the
    /// callback that stores and publishes product data.
    /// </summary>
    private static void Query(string ids)
    {
        if (Utils.IsAndroid())
        {
            try
            {
                AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");
                aUnityActivityObj.Call("loadProductList", ids);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            }
        }
    }

    public void OnProductInfoBack(string param)
    {
        if (Utils.IsAndroid())
        {
            try
            {
                Debug.Log("[Unity OnProductInfoBack]" + param);
                // Overwrites the cache even if pids changed after the request was sent; a parse
                // failure skips both the cache update and the event.
                products = JsonMapper.ToObject(param);
                EventCenter.Invoke("ProductInfoBack", products);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            }
        }
    }

    public void OnMessage(string message)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity]OnMessage Param:" + message);
        }
    }

    public static void BluePayInit()
    {
        if (Utils.IsAndroid())
        {
            if (isBluePayInited)
            {
                return;
            }
            try
            {
                isBluePayInited = true;
                AndroidJavaClass aClass = new AndroidJavaClass("com.brarolia.bulepaylibrary.BluePayPlugin");
                aClass.CallStatic("init");
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            }
        }
    }


    /// <summary>
    /// Returns silently unless both the orderId and sku keys exist. The values are cast to string
    /// before the try block, so a value of any other type throws out of this method.
    /// </summary>
    public static void PayGoogle(Hashtable ht)
    {
        if (!ht.ContainsKey("orderId") || !ht.ContainsKey("sku"))
        {
            return;
        }

        string orderId = (string)ht["orderId"];
        string sku = (string)ht["sku"];

        Debug.Log("[Unity Buy]orderId:" + orderId + ",sku:" + sku);

        try
        {
            AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");
            // Also sends the user's uid as text and the user's channel along with the order id and
            // sku.
            aUnityActivityObj.Call("makePurchase", orderId, sku, Global.userData.uid.ToString(), Global.userData.channel);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }
    }

    /// <summary>
    /// Has no Android check of its own. With a token URL it sends the pid and the URL; otherwise it
    /// sends only BuyNum as text.
    /// </summary>
    public static void PayTencent(ShopListItem item,string goodsTokenUrl="")
    {
        Debug.Log("[Unity Buy]" + item.pid);

        try
        {

            AndroidJavaClass aClass = new AndroidJavaClass("com.tencent.tmgp.calvotec.MainActivity");
            AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");
            if (!string.IsNullOrEmpty(goodsTokenUrl))
            {
                aUnityActivityObj.Call("Pay", item.pid, goodsTokenUrl);
            }
            else
            {
                aUnityActivityObj.Call("Pay", item.BuyNum.ToString());
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }
    }

    /// <summary>
    /// Parses the native JSON and publishes it as PaymentDelivery. Unlike OnProductInfoBack there
    /// is no try block, so malformed JSON throws out of this callback.
    /// </summary>
    public void OnTransactionComplete(string param)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity OnTransactionComplete]" + param);
            EventCenter.Invoke("PaymentDelivery", JsonMapper.ToObject(param));
        }
    }

    public void Log(string message)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Android]" + message);
        }
    }

    /// <summary>
    /// Passes the pid to the activity's consume method.
    /// </summary>
    public static void FinishTransaction(string pid)
    {
        if (Utils.IsAndroid())
        {
            Debug.Log("[Unity FinishTransaction]pid:" + pid);
            try
            {
                AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");
                aUnityActivityObj.Call("consume", pid);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message + "\n" + ex.StackTrace);
            }
        }
    }

    public void OnRegisterError(string error)
    {
        if (Utils.IsAndroid())
        {
            Debug.LogError(error);
        }
    }

    /// <summary>
    /// On Platform.Tencent the account is registered through the activity. On every other platform
    /// the account argument is ignored and Firebase messaging is initialized instead.
    /// </summary>
    public static void RegisterNotify(string account = "")
    {
        if (Utils.IsAndroid())
        {
            if (Global.platform == Platform.Tencent)
            {
                Debug.Log("[Unity RegisterXG]" + account);
                try
                {

                    AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");
                    aUnityActivityObj.Call("RegisterXGWithAccout", account);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex.Message + "\n" + ex.StackTrace);
                }
            }
            else
            {
                //firebase initialize
                FireBaseMessageHelper.InitializeService();

            }
        }
    }

    public static void DisposePush()
    {
        if (Utils.IsAndroid() && Global.platform != Platform.Tencent)
        {
        }
    }

    /// <summary>
    /// Returns false when not on Android or when the Java call throws, so false does not tell
    /// absence apart from failure.
    /// </summary>
    public static bool IsAppInstalled(string packageName)
    {
        if (Utils.IsAndroid())
        {
            try
            {
                AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");
                bool result = aUnityActivityObj.Call<bool>("isAppInstalled", packageName);
                return result;
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Same fallback as IsAppInstalled: false off Android or on an exception, as well as when
    /// notifications are off.
    /// </summary>
    public static bool IsPushPermissionOn()
    {
        if (Utils.IsAndroid())
        {
            try
            {
                AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");
                bool result = aUnityActivityObj.Call<bool>("isNotificationEnabled");
                return result;
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
        }
        return false;
    }

    public static void OpenPushAuthUI()
    {
        if (Utils.IsAndroid())
        {
            try
            {
                AndroidJavaClass aClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");
                aUnityActivityObj.Call("requestPermission");
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    /// <summary>
    /// Recognizes only the two Indonesian codes, in any letter case because of ToLower; for example
    /// "ID_ID" becomes "id_id" and maps to Indonesian. Every other value, and every run off
    /// Android, yields Unknown.
    /// </summary>
    public static SystemLanguage GetSystemLanguage()
    {
        SystemLanguage language = SystemLanguage.Unknown;
        if (Utils.IsAndroid())
        {
            var str = AndroidNative.language.ToLower();
            switch (str)
            {
                case "in_id":
                case "id_id":
                    language = SystemLanguage.Indonesian;
                    break;
            }
        }
        return language;
    }

    /// <summary>
    /// Has no Android check; zoneid and both test flags are forwarded unchanged to the activity's
    /// MidasInit.
    /// </summary>
    public static void MidasInit(string zoneid, bool isMidasEnvTest, bool isServerEnvTest)
    {
        try
        {

            AndroidJavaClass aClass = new AndroidJavaClass("com.tencent.tmgp.calvotec.MainActivity");
            AndroidJavaObject aUnityActivityObj = aClass.GetStatic<AndroidJavaObject>("currentActivity");
            aUnityActivityObj.Call("MidasInit", zoneid, isMidasEnvTest, isServerEnvTest);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }
    }

    /// <summary>
    /// Calls a static Java method rather than the activity instance. Returns empty when not on
    /// Android or on an exception, but a null Java result is passed back as is.
    /// </summary>
    public static string GetNetworkType()
    {
        if (!Utils.IsAndroid())
        {
            return string.Empty;
        }
        try
        {

            AndroidJavaClass aClass = new AndroidJavaClass("com.tencent.tmgp.calvotec.MainActivity");
            return aClass.CallStatic<string>("GetNetworkType");
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }
        return string.Empty;
    }


    /// <summary>
    /// Unlike GetNetworkType, this also maps a null Java result to an empty string, so callers
    /// never receive null.
    /// </summary>
    public static string GetOperatorName()
    {
        if (!Utils.IsAndroid())
        {
            return string.Empty;
        }
        try
        {

            AndroidJavaClass aClass = new AndroidJavaClass("com.tencent.tmgp.calvotec.MainActivity");
            var result = aClass.CallStatic<string>("GetOperatorName");
            return result == null ? string.Empty : result;
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message + "\n" + ex.StackTrace);
        }
        return string.Empty;
    }
}
