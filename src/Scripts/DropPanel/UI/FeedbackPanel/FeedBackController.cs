/*
 * Static helpers that open support, FAQ, community and gift pages through the current login
 * platform's OpenUrl. Every public method first checks IsTencent and returns without action on any
 * other platform. Pages with separate Android and iOS addresses choose by Application.platform, so
 * on any other runtime, such as the editor, nothing opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedBackController
{

    private static bool IsTencent
    {
        // Logs an error every time it returns false, so each guarded call on another platform
        // leaves one log line.
        get
        {
            if (Global.platform != Platform.Tencent)
            {
                Debug.LogError("当前平台不是腾讯平台，当前平台是：" + Global.platform);
                return false;
            }
            return true;
        }
    }

    #region URL

    public static void TencentFeedback()
    {
        if (!IsTencent)
            return;
        LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_product.html?scene_id=kf4108");
    }

    public static void OpenTencentPayFaileURL()
    {
        if (!IsTencent)
            return;

        // The two checks are separate ifs, but a runtime matches at most one of them, so at most
        // one page opens.
        if (Application.platform == RuntimePlatform.Android)
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_faq.html?scene_id=kf4110");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_faq.html?scene_id=kf4112");
    }

    public static void OpenTencentLoginFaileURL()
    {
        if (!IsTencent)
            return;

        if (Application.platform == RuntimePlatform.Android)
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_faq.html?scene_id=kf4114");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://kf.qq.com/touch/scene_faq.html?scene_id=kf4116");
    }

    public static void OpenWeiXGameCircleURL()
    {
        if (!IsTencent)
            return;

        // The second argument fills the {0} slot of the query string.
        string url = string.Format("https://game.weixin.qq.com/cgi-bin/h5/static/circle/index.html?noticeid=&appid={0}&ssid=12&auth_type=2", "WECHAT_APP_ID");
        LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl(url);
    }

    public static void OpenQQInterestTribeURL()
    {
        if (!IsTencent)
            return;

        // The Android and iOS branches open the same address.
        if (Application.platform == RuntimePlatform.Android)
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://buluo.qq.com/cgi-bin/bar/qqgame/handle_ticket?redirect_url=https%3A%2F%2Fbuluo.qq.com%2Fmobile%2Fbarindex.html%3F%26_wv%3D1027%26from%3Dgameblog_qmdz%26bid%3D380978&sourcetype=1&fix=QQ_APP_ID");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl("https://buluo.qq.com/cgi-bin/bar/qqgame/handle_ticket?redirect_url=https%3A%2F%2Fbuluo.qq.com%2Fmobile%2Fbarindex.html%3F%26_wv%3D1027%26from%3Dgameblog_qmdz%26bid%3D380978&sourcetype=1&fix=QQ_APP_ID");
    }


    public static void OnQQGiftCenter()
    {
        if (!IsTencent)
            return;
        string url = string.Format("https://imgcache.qq.com/gc/gamecenterV2/dist/index/gift/search_gift.html?_wv=1031&_wwv=4&appid={0}&apptype=1&ADTAG=game_gift_quanmindaozhu", "QQ_APP_ID");
        LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl(url);
    }

    public static void OnPublicSignal()
    {
        if (!IsTencent)
            return;
    }

    #endregion
}
