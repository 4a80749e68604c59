/*
 * Tracks invite state: the daily send counts and limits for the two send methods, the rewards for
 * those sends, the list of invite-success reward steps, and an optional downloaded inset picture.
 * Server replies pass through ParseInviteSendData and ParseInviteStepData, which overwrite the
 * stored counters and the step list. The step list then drives the invite red dot through
 * RefreshActivityNotice. Send counters are zeroed on every NewDays event and on account clear,
 * while limits and rewards stay until the next parse. Claims go over HTTP and update state in
 * their callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 邀请系统的Invite功能相关的管理类
/// </summary>
public class InviteMgr : MonoSingleton<InviteMgr>
{
    /// <summary>
    /// 邀请好友插图
    /// </summary>
    private Sprite _inviteInsetSprite;

    #region 发送相关的数据
    /// <summary>
    /// 已发送邀请对话的次数
    /// </summary>
    private int _sendDialogueTimes = 0;

    /// <summary>
    /// 最大可发送邀请对话奖励的次数
    /// </summary>
    private int _maxDialogueRewardTimes = 0;

    /// <summary>
    /// 发送邀请对话奖励
    /// </summary>
    public RewardData SendDialogueReward { get; private set; }

    /// <summary>
    /// 能否发送邀请对话
    /// </summary>
    public bool CanGetDialogueReward
    {
        get
        {
            // Both values are 0 until the first parse, so claims are refused until server data
            // arrives.
            return _sendDialogueTimes < _maxDialogueRewardTimes;
        }
    }

    /// <summary>
    /// 已发送邀请分享的次数
    /// </summary>
    private int _sendShareTimes = 0;

    /// <summary>
    /// 最大可发送邀请分享的次数
    /// </summary>
    private int _maxShareRewardTimes = 0;

    /// <summary>
    /// 发送邀请分享奖励
    /// </summary>
    public RewardData SendShareReward { get; private set; }

    /// <summary>
    /// 能否发送邀请分享
    /// </summary>
    public bool CanGetShareReward
    {
        get
        {
            return _sendShareTimes < _maxShareRewardTimes;
        }
    }
    #endregion

    #region 邀请成功奖励相关的数据
    /// <summary>
    /// 是否正在请求邀请成功奖励的数据
    /// </summary>
    private bool _isRequestingStepData = false;

    /// <summary>
    /// 获取当前邀请奖励列表中的阶段记录
    /// </summary>
    private int _inviteStepPage = 0;

    /// <summary>
    /// 邀请好友的奖励阶段数据列表
    /// </summary>
    public List<InviteStepData> inviteStepList = new List<InviteStepData>();
    #endregion

    /// <summary>
    /// The NewDays listener is added once here; ClearDataAndStatus does not remove it.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

		EventCenter.AddListener("NewDays", OnNewDays);
    }

	public override void ClearDataAndStatus()
	{
		base.ClearDataAndStatus();

        // Clearing the flag lets a new RequestInviteStepData start after an account switch, even
        // if an earlier request was still running.
        _isRequestingStepData = false;
        ResetSendData();
	}

    private void OnNewDays(object obj)
    {
        ResetSendData();
    }

    /// <summary>
    /// 重置发送数据
    /// </summary>
    private void ResetSendData()
    {
        _sendDialogueTimes = 0;
        _sendShareTimes = 0;
    }

	#region 发送邀请相关
	/// <summary>
	/// 解析并存储发送邀请相关的数据 
	/// </summary>
	/// <param name="json">Json.</param>
	public void ParseInviteSendData(JsonData json)
    {
		if (json == null)
		{
			return;
		}

        // Each key falls back to its current value, so a partial reply such as one holding only
        // "group" updates just that counter.
        _sendDialogueTimes = JsonUtils.GetInt(json, "group", _sendDialogueTimes);
        _sendShareTimes = JsonUtils.GetInt(json, "moment", _sendShareTimes);
        _maxDialogueRewardTimes = JsonUtils.GetInt(json, "groupLimit", _maxDialogueRewardTimes);
        _maxShareRewardTimes = JsonUtils.GetInt(json, "momentLimit", _maxShareRewardTimes);

        // Both rewards are replaced only when "reward" is present; otherwise the previous ones
        // stay, and before the first such reply both are null.
        if (json.Keys.Contains("reward"))
        {
            JsonData rewardJson = JsonUtils.GetJson(json, "reward");
            SendDialogueReward = new RewardData(JsonUtils.GetJson(rewardJson, "groupReward"));
            SendShareReward = new RewardData(JsonUtils.GetJson(rewardJson, "momentReward"));
        }

        // The picture download runs only when the key exists.
        if (json.Keys.Contains("invitePic"))
        {
            LoadInviteInset(json);
        }
    }

    /// <summary>
    /// 获取发送邀请对话对话的奖励
    /// </summary>
    /// <param name="resultCallback">请求回调（是否成功）</param>
    public void GetSendDialogueInviteReward(System.Action<bool> resultCallback)
    {
        // The limit is checked locally first; when it is reached, a tip is shown and
        // resultCallback is not invoked at all.
        if (!CanGetDialogueReward)
        {
            TopTip.Show(Language.GetText("invite.InviteFriend.desc1"), 2); // 你已经达到了领取奖励的上限值
            return;
        }
        GetSendInviteReward("group", resultCallback);
    }

    /// <summary>
    /// 获取发送邀请分享的奖励
    /// </summary>
    /// <param name="resultCallback">请求回调（是否成功）</param>
    public void GetSendShareInviteReward(System.Action<bool> resultCallback)
    {
        if (!CanGetShareReward)
        {
            TopTip.Show(Language.GetText("invite.InviteFriend.desc1"), 2); // 你已经达到了领取奖励的上限值
            return;
        }
        GetSendInviteReward("moment", resultCallback);
    }

    /// <summary>
    /// 获取发送邀请的奖励
    /// </summary>
    /// <param name="inviteType">发送方式（发送对话、发送分享）</param>
    /// <param name="resultCallback">请求回调（是否成功）</param>
    private void GetSendInviteReward(string inviteType, System.Action<bool> resultCallback)
    {
        // The same local timestamp goes into the "type" field and into the MD5 "sign", which is
        // computed from the timestamp joined to a fixed string.
        WWWForm form = new WWWForm();
        long daysTimestamp = NewDays.LocalTimeStamp;
        form.AddField("sign", Utils.StringToMD5(daysTimestamp + "SIGN_SALT_PLACEHOLDER"));
        form.AddField("type", daysTimestamp.ToString());
        form.AddField("inviteType", inviteType);
		TencentRewardHelper.Report(ref form);

        HTTP.Submit("userinvite/sendReward", form, (json, protoData) => 
        {
			// A null reply reports failure and leaves every counter as it was.
			if (json == null)
			{
				if (resultCallback != null)
				{
					resultCallback(false);
				}
				return;
			}

            // Parsing comes before the code check, so counters and limits from any non-null reply
            // are applied even when the code is nonzero.
            ParseInviteSendData(json);
            int code = JsonUtils.GetRequestRet(json);

            if (resultCallback != null)
            {
                // The callback gets true only for code 0, and it runs before the reward display.
                resultCallback(0 == code);
            }

            if (code == 0)
            {
                ShortCutManager.Instance.DisableAutoShowQuickPay();
                MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).MultipleWithBox("", "box3").Display();
                // If this claim used up both limits, a second tip announces the cap after the
                // reward display.
                if (HasGetAllSendReward())
                {
                    TopTip.Show(Language.GetText("invite.InviteFriend.desc1"), 2); // 你已经达到了领取奖励的上限值
                }
            }
            else if (100066 == code)
            {
                // 调用好友互动场景
                CSharpSingleton<PlatformSocialMgr>.Instance.OpenInviteUI();
            }
            else
            {
                // Codes other than 0 and 100066 go to the generic error handler.
                ErrorCodeHelper.ProcessErrorCodeGenerally(code);
            }
        }, false);
    }
	#endregion
	#region 邀请成功相关
    /// <summary>
    /// 请求邀请成功奖励数据
    /// </summary>
    public IEnumerator RequestInviteStepData()
    {
        // The flag makes an overlapping call end at once, without waiting for the running request.
        if (_isRequestingStepData)
        {
            yield break;
        }

        _isRequestingStepData = true;

        WWWForm form = new WWWForm();
        form.AddField("id", "invite");
        HTTPOperation operation = HTTP.Submit("action/detail/", form, false);
        yield return operation;
        JsonData json = operation.GetJsonData();

        // On a nonzero code the list and page keep their earlier values, but the flag below is
        // still cleared.
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            ParseInviteStepData(json);
        }

        _isRequestingStepData = false;
    }

    /// <summary>
    /// 解析并存储邀请奖励步骤数据
    /// </summary>
    /// <param name="json">Json.</param>
    private void ParseInviteStepData(JsonData json)
    {
        // The page is kept for later claim requests; a missing page gives 0.
        _inviteStepPage = JsonUtils.GetInt(json, "page", 0);

        // The list is rebuilt in full, and each step gets its array position as its index.
        inviteStepList.Clear();
        JsonData[] dataArray = JsonUtils.GetArray(json, "data");
        for (int index = 0, count = dataArray.Length; index < count; index++)
        {
            inviteStepList.Add(new InviteStepData(index, dataArray[index]));
        }

        RefreshActivityNotice();
    }

    /// <summary>
    /// 获取邀请成功的奖励
    /// </summary>
    /// <param name="data">邀请成功阶段数据</param>
    /// <param name="getRewardSuccessCallback">获取奖励成功回调</param>
    public void GetInviteSuccessReward(InviteStepData data, System.Action getRewardSuccessCallback)
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "invite");
        form.AddField("step", data.step);
        // The claim sends the step together with the page from the last parse.
        form.AddField("page", _inviteStepPage);
        var ret = HTTP.Submit("action/reward/", form, (json, protoData) =>
        {
            int code = JsonUtils.GetRequestRet(json);
            // Nonzero codes are ignored here without feedback, and the callback does not run.
            if (code == 0)
            {
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("friendComing", 1);
                data.hasGetReward = true;
                MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).Display();
                if (getRewardSuccessCallback != null)
                {
                    getRewardSuccessCallback();
                }

                bool includeNewList = json.Keys.Contains("list");
                if (includeNewList)
                {
                    ParseInviteStepData(JsonUtils.GetJson(json, "list"));
                }
                // The event argument tells listeners whether the list was rebuilt.
                EventCenter.Invoke("GetInviteRewardSuccess", includeNewList);
                // This runs whether or not the list was rebuilt, so the red dot reflects the local
                // hasGetReward change.
                RefreshActivityNotice();
            }
        }, true);
        // The loading state stays active until the submitted request finishes.
        GameStateUtils.ActiveLoadingUntil(ret);
    }

    /// <summary>
    /// 刷新邀请活动按钮上的红点提醒
    /// </summary>
    public void RefreshActivityNotice()
    {
        // The red dot turns on if any step can be claimed; an empty list gives false.
        bool notice = false;
        for (int i = 0, max = inviteStepList.Count; i < max; i++)
        {
            if (inviteStepList[i].CanGetReward())
            {
                notice = true;
                break;
            }
        }

        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("invite", notice, false, false);
    }

    /// <summary>
    /// 获取是否已得到所有发送奖励了
    /// </summary>
    /// <returns></returns>
    public bool HasGetAllSendReward()
    {
        // True only when both send methods have reached their limits.
        return !CanGetDialogueReward && !CanGetShareReward;
    }

    /// <summary>
    /// 获取当前邀请成功的次数
    /// </summary>
    /// <returns></returns>
    public int GetInviteSuccessNum()
    {
        // Counts claimed steps rather than raw invites; three steps with two claimed gives 2.
        int successNum = 0;
        for (int i = 0, max = inviteStepList.Count; i < max; i++)
        {
            if (inviteStepList[i].hasGetReward)
            {
                successNum ++;
            }
        }
        return successNum;
    }
	#endregion

    /// <summary>
    /// 解析图片地址，并下载图片
    /// </summary>
    /// <param name="json"></param>
    private void LoadInviteInset(JsonData json)
    {
        JsonData[] picPathArray = JsonUtils.GetArray(json, "invitePic");

        // An empty or missing array means no download, and SetupInset keeps using the localized
        // default.
        if (picPathArray.Length <= 0)
        {
            return;
        }

        // One entry is picked at random; with 3 paths the integer Random.Range returns 0, 1 or 2,
        // because its upper bound is excluded. The URL is the CDN root, then "config/", then that
        // entry.
        string picPath = string.Format("{0}config/{1}", Global.CdnUrl, picPathArray[Random.Range(0, picPathArray.Length)]);
        DownloadHelper.Instance.DownloadTexture(picPath, (loadedTexture) =>
        {
            // A failed download leaves any earlier sprite in place.
            if (null == loadedTexture)
            {
                return;
            }

            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            _inviteInsetSprite = Sprite.Create(loadedTexture, new Rect(0, 0, loadedTexture.width, loadedTexture.height), Vector2.zero);
        }, 10);
    }

    /// <summary>
    /// 设置插图
    /// </summary>
    /// <param name="insetTrans"></param>
    public void SetupInset(Transform insetTrans)
    {
        // The localized default sprite is used until a download succeeds.
        if (null == _inviteInsetSprite)
        {
            insetTrans.GetComponent<LocalizationSprite>().SetSprite("InviteFriendInset", false);
        }
        else
        {
            insetTrans.GetComponent<UnityEngine.UI.Image>().sprite = _inviteInsetSprite;
        }
    }

    /// <summary>
    /// 设置插图标题
    /// </summary>
    /// <param name="insetTrans"></param>
    public void SetupInsetTitle(Transform insetTrans)
    {
        if (Global.IsInternationalVersion)
        {
            insetTrans.gameObject.SetActive(true);
            // Title variant 0 is shown when InviteRewardSwitch is 0, and variant 1 otherwise.
            insetTrans.GetComponent<LocalizationSprite>().SetSprite(string.Format("InviteFriendInsetTitle{0}", 0 == DynamicConfig.GetInt(DynamicConfigKeys.InviteRewardSwitch) ? 0 : 1 ), true);
        }
        else
        {
            // Outside the international version the title is hidden.
            insetTrans.gameObject.SetActive(false);
        }
    }
}
