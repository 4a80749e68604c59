using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Runs one social share at a time, from config through the share window, the platform share and
/// the server reward. Config objects passed to ParseShareData fill a dictionary keyed by share id.
/// Show stores the type and caller callback, builds the window text and opens the window.
/// Confirming in the window starts a platform share, and a successful share requests the reward and
/// displays it. Every failure path ends in the stored callback with false, and the daily show count
/// lives in UserPrefs under SocialShare plus the id.
/// </summary>
public class SocialShareMgr : MonoSingleton<SocialShareMgr>
{
    /// <summary>
    /// Title and text of the current share, rebuilt by SetShowInfo on each Show.
    /// </summary>
    private SocailShareShowInfo _showInfo;
    /// <summary>
    /// Id of the share in progress; later callbacks read it, so a new Show before the flow ends
    /// changes what they act on.
    /// </summary>
    private string _shareType;
    private Action<bool> _shareCallBack;
    /// <summary>
    /// Config per share id; a later object with the same id replaces the earlier one.
    /// </summary>
    private Dictionary<string, SocailShareData> _shareDataDic;

    public SocialShareMgr()
    {
        _shareDataDic = new Dictionary<string, SocailShareData>();
    }

    /// <summary>
    /// Stores the parsed settings under their id; the wheelShare object is also handed to
    /// WheelShare for its reward setup.
    /// </summary>
    public void ParseShareData(JsonData json)
    {
        SocailShareData data = new SocailShareData(json);
        _shareDataDic[data.id] = data;
        //设置轮盘分享奖励
        if (JsonUtils.GetString(json, "id", string.Empty) == "wheelShare")
        {
            WheelShare.Instance.InitMinGoldShareInfo(json);
        }
    }

    /// <summary>
    /// Builds _showInfo for _shareType; apart from PicPiece, each listed type indexes the
    /// dictionary directly, so its config must already be parsed or the lookup throws.
    /// </summary>
    private void SetShowInfo()
    {
        string title = string.Empty;
        string share = string.Empty;
        switch (_shareType)
        {
            case SocailShareType.OlTime:
                int num = _shareDataDic[_shareType].olTimeRewardNum;
                title = Language.GetText("UISocialShare.olTime.title", true);
                // The OlTime text takes the drawTime count as placeholder 0; for example a count
                // of 3 fills the template with 3.
                share = string.Format(Language.GetText("UISocialShare.olTime.share", true), num);
                break;
            case SocailShareType.StealShare:
                title = Language.GetText("UISocialShare.steal.title", true);
                share = string.Format(Language.GetText("UISocialShare.steal.share", true),
                    _shareDataDic[_shareType].multiple);
                break;
            case SocailShareType.ShieldShare:
                title = Language.GetText("UISocialShare.shield.title", true);
                share = string.Format(Language.GetText("UISocialShare.shield.share", true),
                    _shareDataDic[_shareType].multiple);
                break;
            case SocailShareType.PicPiece:
                title = Language.GetText("UISocialShare.puzzlePiece.title", true);
                share = Language.GetText("UISocialShare.puzzlePiece.share", true);
                break;
            case SocailShareType.DungeonShare:
                title = Language.GetText("UISocialShare.dungeon.title", true);
                share = string.Format(Language.GetText("UISocialShare.dungeon.share", true),
                    _shareDataDic[_shareType].multiple);
                break;
            case SocailShareType.AngryBird:
                title = Language.GetText("UISocialShare.angrybird.title", true);
                share = string.Format(Language.GetText("UISocialShare.angrybird.share", true),
                    _shareDataDic[_shareType].multiple);
                break;
        }

        // Ids outside the switch still get show info, with an empty title and share text.
        _showInfo = new SocailShareShowInfo(_shareType, title, share);
    }

    /// <summary>
    /// Returns null for an id that has no parsed config.
    /// </summary>
    public SocailShareData GetShareDicData(string shareType)
    {
        return !_shareDataDic.ContainsKey(shareType) ? null : _shareDataDic[shareType];
    }

    /// <summary>
    /// Daily gate on automatic prompts: false during a guide or for an unknown id, otherwise counts
    /// one more showing for today.
    /// </summary>
    public bool CanSocialShare(string id)
    {
        if (GuideMgr.Instance.IsGuideing)
            return false;

        if (!_shareDataDic.ContainsKey(id))
            return false;

        // The stored value has the form today's date, an underscore, then the count.
        string key = string.Format("SocialShare{0}", id);
        string localSaveStr = UserPrefs.GetString(key, string.Empty);
        string time = DateTime.Now.ToString("yyyy-MM-dd");
        string timeLocalsave = GetPrefix(localSaveStr);

        // The first call on a new day, or with nothing saved, writes count 1 and returns true
        // without looking at showLimit.
        if (timeLocalsave != time)
        {
            UserPrefs.SetString(key, time + "_" + 1);
            return true;
        }

        // Only the last character is read as the count digit.
        int times = localSaveStr[localSaveStr.Length - 1] - '0';
        // Example with showLimit 3: a saved count of 2 becomes 3 and returns true; the next call
        // sees 3 and returns false.
        if (times == _shareDataDic[id].showLimit)
            return false;
        times++;
        UserPrefs.SetString(key, time + "_" + times);
        return true;
    }

    /// <summary>
    /// Returns the date part before the first underscore, or empty for a null or empty string.
    /// </summary>
    private string GetPrefix(string localStr)
    {
        if (string.IsNullOrEmpty(localStr))
            return string.Empty;
        return localStr.Split('_')[0];
    }

    /// <summary>
    /// Starts a share; isAuto only sets the open type that gets reported.
    /// </summary>
    public void Show(string type, Action<bool> shareCallBack = null, bool isAuto = true)
    {
        // If there is no type, an app-store review flag is set, or the entry is hidden on Tencent,
        // the callback gets false at once and no state changes.
        if (type == null || (Global.IsAppStoreVerify) ||
            (Global.IsHideShareEntry && Global.platform == Platform.Tencent))
        {
            if (shareCallBack != null)
                shareCallBack(false);

            return;
        }
        _shareType = type;
        _shareCallBack = shareCallBack;
        SetShowInfo();
        // For the limited types this check also sets the platform share status, before the user
        // has confirmed anything.
        if (CanOpenShare())
        {
            PlatformShareReportRecord.Instance.ReportOpenType(GetTencentShareType(),
                isAuto ? ShareOpenType.Auto : ShareOpenType.Initiative);
            // The window reports its result through the object overload of ShareCallBack.
            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UISocialShare, ShareCallBack, _showInfo));
        }
        else
        {
            // Calls the bool overload, so the caller gets false when the limit is reached.
            ShareCallBack(false);
        }
    }

    private bool CanOpenShare()
    {
        bool canShare = true;
        // Only StealShare, ShieldShare, AngryBird and PicPiece count toward the platform share
        // limit; every other type may always open.
        if (IsSocialWheelAboutShare())
        {
            canShare = !PlatformSocialData.Instance.IsExceedShareLimit(GetTencentShareType());
            if (canShare)
            {
                PlatformSocialData.Instance.SetSocialSharetStatus();
            }
        }

        return canShare;
    }

    private bool IsSocialWheelAboutShare()
    {
        return _shareType == SocailShareType.StealShare || _shareType == SocailShareType.ShieldShare ||
               _shareType == SocailShareType.AngryBird || _shareType == SocailShareType.PicPiece;
    }

    /// <summary>
    /// Result from the share window: null or false ends the flow with false, and true starts the
    /// platform share for the current type.
    /// </summary>
    private void ShareCallBack(object obj)
    {
        if (obj == null)
        {
            // A bool argument picks the bool overload, so this is a call to the caller's callback,
            // not recursion.
            ShareCallBack(false);
        }
        else
        {
            bool succ = (bool)obj;
            if (succ)
                ShareMgr.Instance.Share(GetTencentShareType(), ShareClickCallBack, null);
            else
                ShareCallBack(false);
        }
    }
    
    /// <summary>
    /// Maps the current string id to the platform enum; any other id, wheelShare included, gives
    /// None.
    /// </summary>
    private TencentShareType GetTencentShareType()
    {
        TencentShareType type = TencentShareType.None;
        switch (_shareType)
        {
            case SocailShareType.AngryBird:
                type = TencentShareType.AngryBird;
                break;
            case SocailShareType.DungeonShare:
                type = TencentShareType.DungeonShare;
                break;
            case SocailShareType.OlTime:
                type = TencentShareType.OlTimeShare;
                break;
            case SocailShareType.PicPiece:
                type = TencentShareType.PicPiece;
                break;
            case SocailShareType.ShieldShare:
                type = TencentShareType.ShieldShare;
                break;
            case SocailShareType.StealShare:
                type = TencentShareType.StealShare;
                break;
        }
        return type;
    }

    /// <summary>
    /// Platform share result: null or failure ends with false, and success goes on to request the
    /// reward.
    /// </summary>
    private void ShareClickCallBack(FriendShareResult result)
    {
        if (result == null)
        {
            ShareCallBack(false);
            return;
        }
        
        if (!result.IsSucc)
        {
            // A cancel fails silently, while any other failure shows a tip for 2 seconds first.
            if(result.Flag == ShareResultFlag.Cancel)
                ShareCallBack(false);
            else
            {
                TopTip.Show(Language.GetText("Feed.false", true), 2f, null);
                ShareCallBack(false);
            }
            return;
        }

        // The reward request uses _shareType as it is when the platform answers.
        StartCoroutine(RequestShareReward(_shareType));
    }
    /// <summary>
    /// Posts the id as field type to share/reward; a nonzero result code goes to ErrorCode, zero
    /// goes on to parsing and display.
    /// </summary>
    private IEnumerator RequestShareReward(string id)
    {
        // An empty id stops here without calling the caller's callback.
        if (string.IsNullOrEmpty(id))
        {
            Debug.LogWarning("[SocialShare] Request argument is NULL");
            yield break;
        }

        WWWForm form = new WWWForm();
        form.AddField("type", id);
        var http = HTTP.Submit("share/reward", form, false);
        yield return http;

        JsonData data = http.GetJsonData();
        int ret = JsonUtils.GetRequestRet(data);
        if (ret != 0)
            ErrorCode(ret);
        else
        {
            ParaseShareReward(data);
            RewardSucc(data);
        }
    }

    private void ErrorCode(int ret)
    {
        ErrorCodeHelper.ProcessErrorCodeGenerally(ret, null, new object[0]);
        ShareCallBack(false);
    }

    /// <summary>
    /// Extra draws granted by the last OlTime reward, from leftDrawTimes.
    /// </summary>
    private int olTimeShareReward;
    private void ParaseShareReward(JsonData json)
    {
        if (json == null)
            return;
        // A response without leftDrawTimes sets 0; a null response keeps the earlier value.
        olTimeShareReward = JsonUtils.GetInt(json, "leftDrawTimes", 0);
    }

    /// <summary>
    /// Applies the reward for the current type, then uses up today's showings for it.
    /// </summary>
    private void RewardSucc(JsonData json)
    {
        switch (_shareType)
        {
            case SocailShareType.OlTime:
                // Adds the granted draws and fires OlTimeShareRewardRefresh; the flag that
                // ShareRewardDone reads is set only when the count is nonzero.
                MonoSingleton<LuckRewardMgr>.Instance.LeftLuckRewardCount += olTimeShareReward;
                EventCenter.Invoke("OlTimeShareRewardRefresh", null);
                if (olTimeShareReward != 0)
                    UserPrefs.SetInt(string.Format("SocialShareRewars{0}", _shareType), 1);
                break;
            case SocailShareType.AngryBird:
                // AngryBird shows the data rewards plainly, and the other four types show them
                // with box3; in both, the caller gets true once the display completes.
                MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data"))
                    .SetCompleteCallback(() =>
                    {
                        ShareCallBack(true);
                    }).Display();
                break;
            case SocailShareType.ShieldShare:
            case SocailShareType.StealShare:
            case SocailShareType.PicPiece:
            case SocailShareType.DungeonShare:
                RewardDisplayInfo rewardViewData = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data"));
                rewardViewData.SetCompleteCallback(()=>
                {
                    ShareCallBack(true);
                });
                rewardViewData.MultipleWithBox(string.Empty, "box3").Display();
                break;
        }

        // Writes showLimit as today's count so CanSocialShare returns false for this id for the
        // rest of the day.
        if (GetShareDicData(_shareType) != null)
        {
            UserPrefs.SetString(String.Format("SocialShare{0}", _shareType),
                DateTime.Now.ToString("yyyy-MM-dd") + "_" + _shareDataDic[_shareType].showLimit);
        }
    }

    /// <summary>
    /// True when the share entry is hidden or the SocialShareRewars flag is set for the type; only
    /// the OlTime branch of RewardSucc sets that flag.
    /// </summary>
    public bool ShareRewardDone(string shareType)
    {
        return Global.IsHideShareEntry || UserPrefs.GetInt(String.Format("SocialShareRewars{0}", shareType), 0) > 0;
    }

    /// <summary>
    /// Passes the result to the callback given to Show, if there is one.
    /// </summary>
    private void ShareCallBack(bool succ)
    {
        if (_shareCallBack != null)
            _shareCallBack(succ);
    }
}
