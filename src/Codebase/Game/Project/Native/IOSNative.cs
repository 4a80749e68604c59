using System.Collections;
using System.Text.RegularExpressions;
using Firebase;
using UnityEngine;
using LitJson;
using Firebase.Messaging;
using System.Threading.Tasks;

public class IOSNative : MonoBehaviour
{
    public static string deviceName;
    public static string deviceModel;
    public static string language;

    public static string GetVersion()
    {
        return __getVersion();
    }

    public static void QueryProductInfo(string[] ids)
    {
        _QueryProductInfo(string.Join(",", ids));
    }

    public static void Buy(string productId)
    {
        _Buy(productId);
    }

    public static void FinishTransaction(string key)
    {
        _FinishTransaction(key);
    }

    public void OnProductInfoBack(string param)
    {
        if (Utils.IsIPhone())
        {
            EventCenter.Invoke("ProductInfoBack", JsonMapper.ToObject(param));
        }
    }

    private string _needResubmittedOrder;
    private Coroutine _resubmittedOrderCoroutine;

    public void OnTransactionComplete(string param)
    {
        if (Utils.IsIPhone())
        {
            if (Global.gameStatus == GameStatus.Playing) {
                Debug.Log("[IOSPay] Order at playing");
                EventCenter.Invoke("PaymentDelivery", JsonMapper.ToObject(param));
            } else {
                Debug.Log("[IOSPay] Order before playing, add to resubmitted order queue");
                _needResubmittedOrder = param;
                if (_resubmittedOrderCoroutine == null) { //avoid multi-start
                    _resubmittedOrderCoroutine = CoroutineProxy.StartWithoutStop(WaitLoginForResubmittedOrder());
                }
            }
        }
    }

    IEnumerator WaitLoginForResubmittedOrder() {
        Debug.Log("[IOSPay] Begin WaitLoginForResubmittedOrder");
        while (Global.gameStatus != GameStatus.Playing) //yes ,for now, "Playing" equal "login"
            yield return null;
        Debug.Log("[IOSPay] WaitLoginForResubmittedOrder : wait done, invoke order = " + _needResubmittedOrder);
        EventCenter.Invoke("PaymentDelivery", JsonMapper.ToObject(_needResubmittedOrder));
    }

    public static bool IsPushPermissionOn()
    {
        return _IsPushPermissionOn();
    }

    public static void OpenPushAuthUI()
    {
        _OpenPushAuthUI();
    }

    public static void RegisterNotifyOnLogin()
    {
        if(!IsPushPermissionOn())
            return;

        RegisterPushToSystem();
        CoroutineProxy.StartWithoutStop(ReportToken());
    }

    public static void RegisterPushToSystem() {
        RegisterFirebase();        
    }

    public static IEnumerator ReportToken() {
        while(string.IsNullOrEmpty(s_token))
        {
            yield return null;
        }
        int retryTime = 0;
        while(retryTime < 4)
        {
            WWWForm form = new WWWForm();
            form.AddField("token", s_token);
            HTTPOperation op = HTTP.Submit("report/token/", form, false);
            yield return op;
            JsonData node = op.GetJsonData();
            int ret = JsonUtils.GetRequestRet(node);
            if (ret == 0) {
                Debug.Log("Report Token success:" + s_token);
                break;
            }
            Debug.Log("Report Token failed. ret:" + ret);
            retryTime++;
            yield return new WaitForSeconds(4.5f);
        }            
    }
    
    public static bool IsAppInstalled(string appName) {
        if (string.IsNullOrEmpty(appName))
        {
            return false;
        }

        return IsAppInstall(appName);
    }

    private static IOSNative s_instance;
    public static IOSNative Instance {
        get {
            return s_instance;
        }
        private set {
            s_instance = value;
        }
    }   
    private static string s_token;

    private void Awake() {
        if (!Utils.IsIPhone()) {
            deviceName = "";
            deviceModel = "";
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
        string info = getDiveceInfo();
        JsonData json = JsonMapper.ToObject(info);
        deviceName = JsonUtils.GetString(json, "deviceName");
        deviceModel = JsonUtils.GetString(json, "deviceModel");
        language = JsonUtils.GetString(json, "Language");

        if (deviceName.Length > 0) {
            deviceName = IOSDeviceName(deviceName);
        }
        Instance = this;

        EventCenter.AddListener("Logout", OnLogout);
    }
    
    private void OnLogout(object args) {
        if (null != _resubmittedOrderCoroutine) {
            CoroutineProxy.Stop(_resubmittedOrderCoroutine);
            _resubmittedOrderCoroutine = null;
        }
    }

    public static string IOSDeviceName(string deviceName) {
        string[] regexs = new string[]{
            "^\"(?<name>.*)\"'s\\s+" + deviceModel + "$", 
            "^(?<name>.*)'s\\s+" + deviceModel + "$", 
            "^\"(?<name>.*)\"的\\s*" + deviceModel + "$",
            "^“(?<name>.*)”的\\s*" + deviceModel + "$",
            "^(?<name>.*)的\\s*" + deviceModel + "$",
            "^" + deviceModel + "(\\s+)(of|de)(?<name>.*)$",
        };
        
        string name = string.Empty;
        for (int i = 0, l = regexs.Length; i < l; ++i) {
            Regex regex = new Regex(regexs[i]);
            Match match = regex.Match(deviceName);
            if (match.Success) {
                name =  (match.Groups["name"]).Value;
                if (name != deviceName) {
                    break;
                }
            }
        }
        if (string.IsNullOrEmpty(name)) {
            name = deviceName;
        }
        return name;
    }

#region firebase push

    private static void RegisterFirebase()
    {
        Debug.Log("[FCM] RegisterFirebase");
            // Is everything set up for us to use FirebaseMessaging?
        Task<DependencyStatus> dependencyTask = FirebaseApp.CheckAndFixDependenciesAsync();
        dependencyTask.ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                // It is! Subscribe to the message received and registration token received events
                FirebaseMessaging.MessageReceived += OnFcmMessageReceived;
                FirebaseMessaging.TokenReceived += OnFcmTokenReceived;
            }
            else
            {
                // Dependencies are not yet in place or may not be available on this device
                Debug.LogError("[FCM] Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    static void OnFcmTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("[FCM] Received Registration Token: " + token.Token);
        s_token = token.Token;
    }

    static void OnFcmMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        if(Debug.enabled)
        {
            Debug.Log("[fcm]:OnMessageReceived");
        }
    }
    
    
#endregion

    public void Log(string message) {
        if (Utils.IsIPhone()) { 
            Debug.Log("[iOS]" + message); 
        }
    }

    /// <summary>
    /// Recieves the message.
    /// </summary>
    /// <param name="param">Parameter.</param>
    public void OnMessage(string param) {
        if (Utils.IsIPhone()) { 
            Debug.Log("[Unity]OnMessage Param:" + param);
        }
    }

#if UNITY_IPHONE
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string __getVersion();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern string getDiveceInfo();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _OpenPushAuthUI();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern bool _IsPushPermissionOn();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern bool IsAppInstall(string appName);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _QueryProductInfo(string id);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _Buy(string id);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _FinishTransaction(string key);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _SetXGAccount(string userid);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _RegisterXGToSystem();

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern bool _InitMidasPay(string offerid, string zoneid, bool isDev);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _BuyProductByID(string offerid, string productid, string diamondCount);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _BuyDirectProduct(string offerid, string productid, string price, string itemCount);

    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void _BuySubscribeProduct(string offerid, string productid, string dayCount);
#else    
    private static string __getVersion() {
        return Application.version;
    }

    private static string getDiveceInfo() {
        return string.Empty;
    }

    private static void _OpenPushAuthUI() {
    }

    private static bool _IsPushPermissionOn() {
        return false;
    }

    private static bool IsAppInstall(string appName)
    {
        return false;
    }

    private static void _QueryProductInfo(string ids) {
    }

    private static void _Buy(string id) {        
    }

    private static void _FinishTransaction(string key) {
    }

    private static void _SetXGAccount(string userid) {
        
    }

    private static void _RegisterXGToSystem() {
        
    }

    private static bool _InitMidasPay(string offerid, string zoneid, bool isDev)
    {
        return false;
    }

    private static void _BuyProductByID(string offerid, string productid, string diamondCount)
    {

    }

    private static void _BuyDirectProduct(string offerid, string productid, string price, string itemCount)
    {

    }

    private static void _BuySubscribeProduct(string offerid, string productid, string dayCount)
    {

    }

#endif
}
