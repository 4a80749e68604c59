/*
 * Decides whether a small wheel-spin gold reward can become a share offer, then runs the popup and
 * the share, reports the outcome to the server and hands the caller its result. MiniGoldShare
 * stores the gold and the callback, then either goes straight to MinShareCallBack(null) or opens
 * the popup. ToShareCallBack and MinShareCallBack route the popup and share results into
 * RequestMinShareData or RequestDataCallBack. RequestDataCallBack invokes the stored callback once
 * and clears it. InitMinGoldShareInfo must run first, because until then _isMinLowerShare is false
 * and every call ends as "not shared".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 大转盘分享类
/// </summary>
public class WheelShare : CSharpSingleton<WheelShare>
{
    // 是否支持最小额度分享
    private bool _isMinLowerShare = false;
    // 最小额度分享次数
    private int _minLowerShareNum = 0;
    // 最小额度分享体力上限
    private int _minLowerShareTili = 10;
    // 最小额度分享金币倍数
    private int _minLowerShareGoldMul = 0;

    /// <summary>
    /// 最小额度分享金币倍数
    /// </summary>
    public int MinLowerShareGoldMul
    {
        get { return _minLowerShareGoldMul; }
    }

    private long _currentWheelMoney;
    private UnityAction<bool, int, long> _miniShareCallBack;

    /// <summary>
    /// 判断是否开启最小额度分享
    /// </summary>
    /// <returns></returns>
    private bool IsCanWheelShare()
    {
        // Island 1 and below never get the offer.
        if (Global.islandData.islandId <= 1)
        {
            return false;
        }
        // The offer is allowed at most once per local calendar day. The date is saved as soon as
        // this returns true, so the day is used up even if the popup switch is off or the player
        // declines.
        string todayTimestamp = DateTime.Now.ToString("yyyy-MM-dd");
        string lastTimestamp = PlayerPrefs.GetString("WheelShare");
        if (lastTimestamp.Equals(todayTimestamp))
        {
            return false;
        }
        else
        {
            PlayerPrefs.SetString("WheelShare", todayTimestamp);
            return true;
        }
    }
    /// <summary>
    /// 当转盘最小额度时候调用(给玩家加金币)
    /// 回调参数 1.是否分享有复制 2.金币乘数 3.飞行返回金币值
    /// </summary>
    public void MiniGoldShare(long gold, UnityAction<bool, int, long> miniShareCallBack)
    {
        _currentWheelMoney = gold;
        _miniShareCallBack = miniShareCallBack;
        // 最小额度分享次数为0，不做
        if (Global.IsHideShareEntry || !_isMinLowerShare || _minLowerShareNum == 0 || Global.userData.Energy.realValue >= _minLowerShareTili || !IsCanWheelShare())
        {
            MinShareCallBack(null);
            return;
        }

        // 判断是否开启弹窗开关
        bool isOpen = PlatformSocialData.Instance.GetShareDefaultStatus(TencentShareType.WheelShare);
        if (!isOpen)
        {
            MinShareCallBack(null);
            return;
        }
        PlatformSocialData.Instance.SetSocialSharetStatus();
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIWheelShare, ToShareCallBack));
    }
    /// <summary>
    /// 分享弹窗回调
    /// </summary>
    /// <param name="obj"></param>
    private void ToShareCallBack(object obj)
    {
        // A null popup result is treated as a decline.
        if (obj == null)
        {
            MinShareCallBack(null);
            return;
        }
        bool isShare = (bool)obj;
        if (!isShare)
        {
            MinShareCallBack(null);
        }
        else
        {
            ShareMgr.Instance.Share(TencentShareType.WheelShare, MinShareCallBack);
        }
    }
    /// <summary>
    /// 最小额度分享回调
    /// </summary>
    /// <param name="result"></param>
    private void MinShareCallBack(FriendShareResult result)
    {
        // 未分享
        if (result == null)
        {
            // Null means no share was attempted, so the caller is answered directly and nothing is
            // sent to the server.
            RequestDataCallBack(false);
        }
        // 分享失败，取消或者错误
        else if (!result.IsSucc)
        {
            // 未分享成功
            if (result.Flag == ShareResultFlag.Cancel)
            {
                // A cancel returns without telling the server. Other failures show a tip and post
                // share=0.
                RequestDataCallBack(false);
                return;
            }
            else
            {
                TopTip.Show(Language.GetText("Feed.false"));
            }
            // 分享错误时也通知服务器未分享成功
            CoroutineProxy.Start(RequestMinShareData(false));
        }
        // 分享成功
        else
        {
            // 没有分享额度，当作分享失败
            if (_minLowerShareNum == 0)
            {
                RequestDataCallBack(false);
                return;
            }

            CoroutineProxy.Start(RequestMinShareData(result.IsSucc));
        }
    }
    /// <summary>
    /// 请求分享数据
    /// </summary>
    /// <returns></returns>
    private IEnumerator RequestMinShareData(bool isSuccShare = false)
    {
        WWWForm form = new WWWForm();
        form.AddField("share", isSuccShare ? 1 : 0);
        var preOperation = HTTP.Submit("zhuanpan/share", form, true);
        yield return preOperation;

        LitJson.JsonData json = preOperation.GetJsonData();
        int code = JsonUtils.GetRequestRet(json);
        // The caller gets the same flag whether the request succeeds or fails. The reply's counts
        // are applied only on code 0, and only after the callback has run.
        if (code == 0)
        {
            RequestDataCallBack(isSuccShare);
            SetMinGoldShareInfo(json);
        }
        else
        {
            RequestDataCallBack(isSuccShare);
        }
    }
    /// <summary>
    /// 请求回调
    /// </summary>
    private void RequestDataCallBack(bool isSuccShare)
    {
        if (isSuccShare)
        {
            // The third value adds (multiplier − 1) more copies of the wheel gold to the current
            // balance: a balance of 1000, wheel gold 50 and multiplier 3 give 1000 + 50 × 2 =
            // 1100.
            _miniShareCallBack(true, _minLowerShareGoldMul, Global.userData.Money.realValue + _currentWheelMoney * (_minLowerShareGoldMul - 1));
        }
        else
        {
            _miniShareCallBack(false, 0, Global.userData.Money.realValue);
        }
        // Cleared after one use, so MiniGoldShare must store a new callback before the next
        // result.
        _miniShareCallBack = null;
    }
    /// <summary>
    /// 设置最小额度分享信息
    /// </summary>
    /// <param name="minJson"></param>
    public void InitMinGoldShareInfo(LitJson.JsonData minJson)
    {
        if (minJson == null)
        {
            _isMinLowerShare = false;
            return;
        }
        // Any non-null JSON turns the feature on. Missing keys read as 0: times 0 blocks offers,
        // and a limit of 0 blocks them for any non-negative energy.
        _isMinLowerShare = true;
        _minLowerShareNum = JsonUtils.GetInt(minJson, "times", 0);
        _minLowerShareTili = JsonUtils.GetInt(minJson, "limit", 0);
        _minLowerShareGoldMul = JsonUtils.GetInt(minJson, "multiple", 0);
    }
    /// <summary>
    /// 更新最小额度分享信息
    /// </summary>
    /// <param name="minJson"></param>
    public void SetMinGoldShareInfo(LitJson.JsonData minJson)
    {
        if (minJson == null)
        {
            _isMinLowerShare = false;
            return;
        }
        _isMinLowerShare = true;
        // Unlike InitMinGoldShareInfo, this does not read "limit", so the previous energy limit
        // stays.
        _minLowerShareNum = JsonUtils.GetInt(minJson, "times", 0);
        _minLowerShareGoldMul = JsonUtils.GetInt(minJson, "multiple", 0);
    }
}
