/*
 * Runs the game's startup version check and sends the player either to an in-place update or to
 * the app store. A single persistent MonoBehaviour picks a platform update service in Awake (only
 * on Tencent Android). CheckUpdateOnStartUp first waits for that service's own check and may offer
 * its upgrade. It then queries the server (SendCheckUpdateRequest), parses versions, hot-update
 * patches and routing flags into Global, and finally offers an upgrade window or downloads
 * patches. A confirmed upgrade goes through StartDownloadNewVersion, which uses the service when
 * present and otherwise opens the app store.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using LitJson;

public class GameUpdateController : MonoBehaviour
{
    /// <summary>
    /// Set only by Awake; the getter relies on Awake running inside AddComponent to fill this.
    /// </summary>
    private static GameUpdateController _instance;
    private UpdateServiceInterface _updateService;
    /// <summary>
    /// Backing field for IsCheckUpdateSuccess, true only after a server check whose result code was
    /// 0.
    /// </summary>
    private bool dtv;

    public GameUpdateController()
    {
    }

    static GameUpdateController()
    {
    }

    public static GameUpdateController Instance
    {
        get
        {
            // A fresh GameObject is created only when no instance exists; AddComponent runs Awake
            // synchronously, which assigns _instance before the return below.
            if ((null == _instance)) 
            {
                GameObject gameObject = new GameObject("GameUpdateController");
                gameObject.AddComponent<GameUpdateController>();
            }
            
            return _instance;
        }
    }

    public bool IsUsingUpdateService
    {
        get
        {
            return null != this._updateService;
        }
    }

    public bool IsCheckUpdateSuccess
    {
        get
        {
            return this.dtv;
        }
        private set
        {
            this.dtv = value;
        }
    }

    private void Awake()
    {
        // A second component destroys only itself, not its GameObject, so the first instance stays
        // the singleton.
        if ((null != _instance))
        {
            Debug.LogError("Duplicate GameUpdateController!");
            UnityEngine.Object.Destroy(this);
            return;
        }

        _instance = this;
        this.IsCheckUpdateSuccess = false;
        // Only Tencent builds on Android get an update service; everywhere else it stays null and
        // upgrades fall back to the app store.
        if ((Global.platform == Platform.Tencent && Utils.IsAndroid()))
        {
            if ((null == DolphinUpdateService.Instance))
            {
                this.gameObject.AddComponent<DolphinUpdateService>();
            }
            
            this._updateService = DolphinUpdateService.Instance;
        }
        else
        {
            this._updateService = null;
        }

        // Keeps the controller, and the update service component added to the same object, alive
        // across scene loads.
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        return;
    }

    private VersionInfoOfUpdate ParseCheckUpdateData(JsonData data)
    {
        VersionInfoOfUpdate versionInfoOfUpdate= new VersionInfoOfUpdate();
        // The installed version and the server's "version" and "minVersion" are compared as
        // version codes. For example, with codes 100 installed, 102 for "version" and 101 for
        // "minVersion", both isNeedUpdate and isForce are true.
        int num = Utils.GetVersionCode(Global.version);
        string @string = JsonUtils.GetString(data, "version", string.Empty);
        string string2 = JsonUtils.GetString(data, "minVersion", string.Empty);
        // The displayed version prefers "newVersion" and falls back to the "version" string.
        versionInfoOfUpdate.version = JsonUtils.GetString(data, "newVersion", @string);
        versionInfoOfUpdate.DownloadUrl = (Global.UpdateUrl = JsonUtils.GetString(data, "update_url", string.Empty));
        versionInfoOfUpdate.newVersionDesc = JsonUtils.GetString(data, "update_msg", string.Empty);
        versionInfoOfUpdate.isNeedUpdate = (num < Utils.GetVersionCode(@string));
        versionInfoOfUpdate.isForce = (num < Utils.GetVersionCode(string2));
        Global.CommentUrl = JsonUtils.GetString(data, "comment_url", string.Empty);
        string string3 = JsonUtils.GetString(data, "patchUrl", string.Empty);
        JsonData[] array = JsonUtils.GetArray(data, "hotUpdate");
        // Patches are built only when both a base URL and a non-empty "hotUpdate" array exist;
        // otherwise PatchList keeps its default.
        if ((!string.IsNullOrEmpty(string3) && array != null && 0 < array.Length))
        {
            versionInfoOfUpdate.PatchList = new System.Collections.Generic.List<ResourcePatchNode>();
            for (int i = 0; i < array.Length; i++)
            {
                JsonData data2 = array[i];
                // The URL is the patchUrl prefix joined directly to fileName with no separator
                // added, so the prefix must end with its own separator.
                versionInfoOfUpdate.PatchList.Add(new ResourcePatchNode(string3 + JsonUtils.GetString(data2, "fileName", string.Empty), JsonUtils.GetString(data2, "md5", string.Empty), JsonUtils.GetInt(data2, "size", 0)));
            }
        }

        return versionInfoOfUpdate;
    }

    private void SetupCgiRouter(JsonData json)
    {
        if ((json == null))
        {
            return;
        }
        
        // An empty or missing "cgi" value leaves the current CgiBaseUrl unchanged.
        string @string = JsonUtils.GetString(json, "cgi", string.Empty);
        if ((!string.IsNullOrEmpty(@string)))
        {
            Global.CgiBaseUrl = @string;
        }

        // The review flag is set only on iPhone and only when "isReview" is exactly 1.
        Global.IsAppStoreVerify = (Utils.IsIPhone() && 1 == JsonUtils.GetInt(json, "isReview", 0));
    }

    private void OnUpdateUIClose(bool isConfirmUpdate)
    {
        if ((isConfirmUpdate))
        {
            this.StartDownloadNewVersion();
        }
    }

    private IEnumerator HandlePatchUpdate(List<ResourcePatchNode> patchList)
    {
        if ((null != patchList && 0 < patchList.Count))
        {
            List<ResourcePatchNode> memberList = new List<ResourcePatchNode>();
            int index = 0;
            while (index < patchList.Count)
            {
                if ((!ResourcePatchMgr.Instance.IsPatchDownloaded(patchList[index].md5)))
                {
                    memberList.Add(patchList[index]);
                }
                index++;
            }

            bool isOnDownloading = true;
            // Completion is signalled by the callback clearing the flag, and the wait below polls
            // it each frame.
            ResourcePatchMgr.Instance.DownloadPatchList(patchList, delegate()
            {
                isOnDownloading = false;
            });
            yield return new WaitWhile(() => isOnDownloading);
        }
    }

    public IEnumerator SendCheckUpdateRequest(Action<VersionInfoOfUpdate> onResponse)
    {
        JsonData jsonData = null;
        // Allows two attempts in total. After the first failure the count drops to 1 and the loop
        // retries; after the second it drops to 0 and the method gives up.
        int requestNum = 2;
        HTTPOperation hTTPOperation;
        while (true)
        {
            hTTPOperation = HTTP.Submit("appUpdate/check/", (WWWForm)null, false);
            yield return hTTPOperation;
            jsonData = hTTPOperation.GetJsonData();
            // A result code of 0 means success, and only that leaves the loop with usable data.
            if ((0 == JsonUtils.GetRequestRet(jsonData)))
            {
                break;
            }

            if (0 >= --requestNum)
            {
                this.IsCheckUpdateSuccess = false;
                // A null result tells the caller that the check failed; CheckUpdateOnStartUp
                // reacts by checking connectivity.
                onResponse(null);
                yield break;
            }
        }

        VersionInfoOfUpdate versionInfoOfUpdate = this.ParseCheckUpdateData(jsonData);
        this.InitOpenCustomerServiceEntrance(jsonData);
        Global.IsEnableSymCrypt = JsonUtils.GetBool(jsonData, "enableEn", false);
        // Symmetric encryption is always turned off in the macOS editor, whatever the server
        // sends.
        if ((Application.platform == RuntimePlatform.OSXEditor))
        {
            Global.IsEnableSymCrypt = false;
        }

        this.SetupCgiRouter(jsonData);
        this.IsCheckUpdateSuccess = true;
        onResponse(versionInfoOfUpdate);
        yield break;
    }

    private void InitOpenCustomerServiceEntrance(JsonData json)
    {
        if ((Global.platform == Platform.Tencent))
        {
            // On Tencent the entrance defaults to open when the key is missing; other platforms
            // always keep it closed.
            Global.OpenCustomerServiceEntrance = JsonUtils.GetBool(json, "OpenCustomerServiceEntrance", true);
        }
        else
        {
            Global.OpenCustomerServiceEntrance = false;
        }

        return;
    }

    public void StartUpdateService()
    {
        if (null != this._updateService)
        {
            this._updateService.StartCheckUpdate(null);
            return;
        }

        return;
    }

    public IEnumerator CheckUpdateOnStartUp()
    {
        if (null != this._updateService)
        {
            // Polls once per frame until the service's own check, begun by StartUpdateService, has
            // finished.
            while (this._updateService.IsOnCheckingUpdate)
            {
                yield return null;
            }

            if ((this._updateService.VersionData != null && this._updateService.VersionData.isNeedUpdate))
            {
                bool isOnConfirmUpdate = true;
                yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUpgrade, delegate(object o)
                {
                    bool isConfirmed = (bool)o;
                    this.OnUpdateUIClose(isConfirmed);
                    // The flag takes the player's choice, so a confirmation keeps startup waiting
                    // here while the download runs, and a refusal lets startup continue.
                    isOnConfirmUpdate = isConfirmed;
                }, new object[]
                {
                    this._updateService.VersionData
                });

                yield return new WaitWhile(() => isOnConfirmUpdate);
            }
        }

        VersionInfoOfUpdate versionCheckInfo = null;
        yield return this.StartCoroutine(this.SendCheckUpdateRequest(delegate(VersionInfoOfUpdate o)
        {
            versionCheckInfo = o;
        }));

        if ((null == versionCheckInfo))
        {
            Utils.CheckInternet();
        }
        else
        {
            // The server's upgrade window is shown only when no update service exists, so a
            // service-based device never gets a second upgrade prompt from this check.
            if ((null == this._updateService && versionCheckInfo.isNeedUpdate))
            {
                bool isOnConfirmUpdate2 = true;
                yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUpgrade, delegate(object o)
                {
                    this.OnUpdateUIClose((bool)o);
                    isOnConfirmUpdate2 = false;
                }, new object[]
                {
                    versionCheckInfo
                });
                yield return new WaitWhile(() => isOnConfirmUpdate2);
            }
            // Patches are downloaded after any upgrade prompt has closed.
            if ((null != versionCheckInfo.PatchList && 0 < versionCheckInfo.PatchList.Count))
            {
                yield return this.StartCoroutine(this.HandlePatchUpdate(versionCheckInfo.PatchList));
            }
        }

        yield break;
    }

    private IEnumerator UpdateDownloadProgress()
    {
        // Without a login screen there is nowhere to show progress, so nothing is tracked.
        if ((null == LoginMgr.Instance))
        {
            yield break;
        }

        LoginMgr.Instance.SetupDownloadProcess(0f, Language.GetText("Login.DownloadNewVersion", true));

        // Stops when the service finishes downloading or the login screen goes away, updating the
        // bar once per frame.
        while (this._updateService.IsOnDownloading && null != LoginMgr.Instance)
        {
            LoginMgr.Instance.SetupDownloadProcess(this._updateService.DownloadProgress, string.Empty);

            yield return null;
        }

        yield break;
    }

    public void StartDownloadNewVersion()
    {
        if (this._updateService != null)
        {
            this._updateService.StartDownloadNewVersion(null);
            base.StartCoroutine(this.UpdateDownloadProgress());
            // Game input is disabled on the Game channel while the new version downloads; it is
            // not turned back on anywhere in this class.
            GameStateMgr.Instance.InputEnabled.SetValue(false, GameStateChannel.Game);
        }
        else
        {
            Utils.ToAppStore();
        }
    }
}
