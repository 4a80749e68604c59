/*
 * Popup shown through a single cached instance that displays a share notice naming a wanted
 * player. On first use, Show loads and instantiates the prefab. The load request is kept in a
 * static field so that OnDestroy can unload it. Show then fills in the text and runs ShowInternal,
 * which opens the popup and sends a WindowChange event with OnCloseClick as the back handler. On
 * the Tencent platform, sharing sends a quiet message directly; on other platforms it goes through
 * ShareMgr. Each path ends in OnCloseClick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIWantedShare : MonoBehaviour
{
    private static UIWantedShare mInstance;
    private static GameAssetRequest request;

    public Popup popup;
    public Text text;
    /// <summary>
    /// 创建 UIWantedShare 实例
    /// </summary>
    public static IEnumerator Show(string wantedName)
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Share");
            yield return request;
            GameObject asset = (request.asset as GameObject);
            GameObject Bins = GameObject.Instantiate(asset) as GameObject;
            mInstance = Bins.GetComponent<UIWantedShare>();
        }
        yield return 0;
        // The shortened nick is passed as the first format argument of the localized template.
        mInstance.text.text = string.Format(Language.GetText("UI.Wanted.ShareNotice"), Utils.ShortenNick(wantedName));
        yield return mInstance.ShowInternal();
    }

    private IEnumerator ShowInternal()
    {
        yield return popup.Show();
        BackInfo backInfo = new BackInfo(name);
        backInfo.close = OnCloseClick;
        EventCenter.Invoke<BackInfo>("WindowChange", backInfo);
    }

    /// <summary>
    /// 点击关闭按扭
    /// </summary>
    public void OnCloseClick()
    {
        CoroutineProxy.Start(popup.Hide());
        BackInfo info = new BackInfo(name);
        info.isCleanList = true;
        EventCenter.Invoke<BackInfo>("CloseWindow", info);
    }


    private void OnShareTencentCallBack(bool isSucc)
    {
        // The tip appears only on success, but the window closes either way.
        if (isSucc)
        {
            TopTip.Show(Language.GetText("UI.quietMessage.tips"), 2.0f);
        }
        OnCloseClick();
    }



    public void OnShareClick()
    {
        // In the editor the success path runs at once, and the platform check below still runs
        // afterwards.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnShareTencentCallBack(true);
        }

        if (Global.platform == Platform.Tencent)
        {
            FriendSendEnergyMgr.Instance.WantedSendQuietMessage();
            OnShareTencentCallBack(true);
        }
        else
        {
            CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.WantedOrder, FBShareCallBack, null);
        }
    }

    private void FBShareCallBack(FriendShareResult result)
    {
        OnCloseClick();
    }

    void OnDestroy()
    {
        request.Unload();
    }
}
