/*
 * Popup with a single cached instance that shows a use notice for a target player and submits that
 * use to the "tongji/use/" endpoint. Show loads the prefab on first use, stores the target uid and
 * name on the instance and opens it. OnUseClick posts the uid while a loading state is active.
 * UseWanted handles a few result codes: it updates the local Wanted count, notifies listeners, and
 * closes the popup when the flow is finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIWantedUse : MonoBehaviour
{
    private static UIWantedUse mInstance;

    public Popup popup;
    public Text text;
    private string wanteduid = string.Empty;
    private string wantedName = string.Empty;

    private static GameAssetRequest request;

    [SerializeField]
    private Animator animator;

    /// <summary>
    /// 创建 UIWantedUse 实例
    /// </summary>
    public static IEnumerator Show(string uid, string tName)
    {
        if (mInstance == null)
        {
            yield return 0;

            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Use");
            yield return request;

            GameObject asset = (request.asset as GameObject);
            GameObject Bins = GameObject.Instantiate(asset) as GameObject;
            mInstance = Bins.GetComponent<UIWantedUse>();

        }
        yield return 0;

        // These values live on the shared instance, so each Show call replaces the previous
        // target.
        mInstance.wanteduid = uid;
        mInstance.wantedName = tName;

        mInstance.text.text = string.Format(Language.GetText("UI.Wanted.UseNotice"), Utils.ShortenNick(mInstance.wantedName));

        yield return mInstance.ShowInternal();
    }

    private IEnumerator ShowInternal()
    {
        yield return popup.Show();
        BackInfo backInfo = new BackInfo(name);
        backInfo.close = OnCloseClick;
        EventCenter.Invoke<BackInfo>("WindowChange", backInfo);
    }

    public void OnCloseClick()
    {
        PlayHideAnimation();
        StartCoroutine(popup.Hide());
        BackInfo info = new BackInfo(name);
        info.isCleanList = true;
        EventCenter.Invoke<BackInfo>("CloseWindow", info);
    }

    public void OnUseClick()
    {
        WWWForm form = new WWWForm();
        form.AddField("puid", wanteduid);
        GameStateUtils.ActiveLoadingUntil(UseWanted(form));
    }

    private IEnumerator UseWanted(WWWForm form)
    {
        // A pass that returns none of the three handled codes counts as a failed attempt. Three
        // such passes leave requestTimes at 0 and trigger BadNetwork. Any handled code breaks out
        // early and leaves requestTimes above 0.
        int requestTimes = 3;
        while (requestTimes > 0)
        {
            HTTPOperation op = HTTP.Submit("tongji/use/", form, false);
            yield return op;
            UIBadman.canRequest = true;
            JsonData data = op.GetJsonData();
            int ret = JsonUtils.GetRequestRet(data);
            // For this code only a tip is shown, and the popup stays open.
            if (ret == 128202)
            {
                TopTip.Show(Language.GetText("UI.BadGuys.tip.onWanted"));
                break;
            }
            else if (ret == 128213)
            {
                // For this code the local count is zeroed, a UIWantedBuy window is started, and
                // this popup closes.
                Global.userData.Wanted.Value = 0;
                TopTip.Show(Language.GetText("UI.BadGuys.tip.noWanted"));
                CoroutineProxy.Start(UIWantedBuy.Show(new ReportModules(ReportPrimaryModuleID.msgCenter)));
                this.OnCloseClick();
                break;
            }
            else if (ret == 0)
            {
                // The count is replaced by the response's "tongjiling" field, and the current
                // value is kept if that field is missing.
                Global.userData.Wanted.Value = JsonUtils.GetInt(data, "tongjiling", Global.userData.Wanted.ValueInt);
                EventCenter.Invoke<string>("OnWantedUse", wanteduid);
                OnCloseClick();
                CSharpSingleton<QuietMgr>.Instance.SendQuietList(
                    "WantedSend",
                    MonoSingleton<FriendMgr>.Instance.GetFriendListByType(FriendType.FBandTencent));

                // The daily mission is recorded one frame after the close and the quiet-list send.
                yield return 0;
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("useWanted");
                break;
            }
            --requestTimes;
        }
        if (requestTimes == 0)
        {
            NetUtils.BadNetwork();
        }
    }

    void OnDestroy()
    {
        request.Unload();
    }

    private void PlayHideAnimation()
    {
        animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("xiaoshi"));
    }
}
