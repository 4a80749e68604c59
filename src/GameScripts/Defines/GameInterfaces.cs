/*
 * Contracts between game systems and their implementations: i18n config parsing, resource bundles
 * and retrieval, login platforms, interaction panels, update checking and wheel behaviour.
 * Long-running work is exposed as IEnumerator for coroutines. Results come back through callbacks
 * typed Action<bool, string, ...> rather than through return values.
 */
using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public interface IFriendData
{
    FriendData FriendData { get; }
}

public interface II18NConfParser : IDisposable
{
    /// <summary>
    /// Both overloads return the parser type, which lets ParseConf be chained into InflateConf. The
    /// text overload's onComplete defaults to null.
    /// </summary>
    II18NConfParser ParseConf(byte[] rawBytes, Action<bool, string, object> onComplete);
    II18NConfParser ParseConf(string confText, Action<bool, string, object> onComplete = null);
    /// <summary>
    /// InflateConf takes a retriever from (object, string) to string, the same shape
    /// GetValueRetriever returns, together with an Action over I18NConfItem values.
    /// </summary>
    II18NConfParser InflateConf(Func<object, string, string> valueRetriever, Action<I18NConfItem> iterator);
    Func<object, string, string> GetValueRetriever();
}

public interface II18NRes
{
    string Name { get; set; }
    string FilePath { get; set; }
    int RefCount { get; set; }
    II18NResourceBundle ResBundle { get; set; }
    /// <summary>
    /// RefCount can be set directly, while DecreaseRefCount returns an int. DestroyRes exists both
    /// here and on the bundle, where it takes the resource to destroy.
    /// </summary>
    int DecreaseRefCount();
    object Parse();
    byte[] GetBytes();
    void LoadFromFile(string filePath);
    void DestroyRes();
}

public interface II18NResourceBundle : IDisposable
{
    bool ContainsResource(string path);
    bool TQuery<T>(out object result, string key);
    IEnumerator UnpackResourceBundle(byte[] resourceBytes, Action<bool, string, object> onComplete);
    IEnumerator TryGetResource(string path, Action<bool, string, object> onComplete);
    IEnumerator ParseMetaConf();
    void DestroyRes(II18NRes cachedObject);
}

public interface II18NResourceRetriever : IDisposable
{
    IEnumerator RetriveResourceByPath(string resourcePath, bool readWriteCache, Action<bool, string, byte[]> onComplete);
}

public interface ILoginPlatform
{
    int LoginPlatformType { get; }
    string GetLoginFailTipsKey(bool isCancel);
    void InitializePlatform();
    void DestroyPlatform();
    /// <summary>
    /// Login reports through onSuccess, which takes the user data, and onFail, which takes a bool
    /// and a string. isUseLocalRecord defaults to true when omitted.
    /// </summary>
    void Login(UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isUseLocalRecord = true);
    void PostProcessLoginFail();
    void Logout();
    WWWForm CreateLoginForm(LoginUserDataBase userData);
    void FulfilLoginRequestForm(WWWForm form);
    void OpenUrl(string url);
    void StoreUserData(LoginUserDataBase userData);
    bool IsGuest();
    void Freeze();
    void Unfreeze();
    LoginUserDataBase RetrieveUserData();
}

public interface InteractResultService
{
    EmojiStatus GetEmojiStatus();
    ConfirmParms GetConfirmParms();
}

public interface InteractTargetPanelService
{
    int GetListCount();
    int GetMultiple();
    void SetTabButton();
    int GetItemPrefabIndex(int index);
    void Show(AttackTargetData data);
    void OnRequestItem(VirtualListItem vItem);
    void SetupCurrentDataList();
    IEnumerator SwitchTarget(AttackTargetData targetData, int tab);
}

public interface UpdateServiceInterface
{
    bool IsOnCheckingUpdate { get; }
    bool IsOnDownloading { get; }
    float DownloadProgress { get; }
    VersionInfoOfUpdate VersionData { get; }
    /// <summary>
    /// The start methods report through callbacks, while the two flags and DownloadProgress can be
    /// polled in between.
    /// </summary>
    void StartCheckUpdate(Action<VersionInfoOfUpdate> onCheckFinish);
    void StartDownloadNewVersion(Action<bool> onDownloadFinish);
}

public interface WheelActionInterface
{
    void OnInit();
    IEnumerator LoadAsset(object args);
    void OnNewIsland();
    void OnRotateFinish(int rewardIndex);
    void DisposeData(JsonData json);
    void OnSwitch(WheelType type);
    HTTPOperation FormatOperation();
}

public interface WheelDestinyEffectService
{
    IEnumerator PlayEffect();
}
