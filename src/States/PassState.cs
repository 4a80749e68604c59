/*
 * Keeps client-side state for a server-run lucky draw with the id "olTime": it fetches the
 * activity details over HTTP, parses the remaining draws, energy needed, end flag and highlighted
 * reward index, and submits draws. InitData starts the first fetch. The isDataBack flag stops
 * repeat fetches until a "NewDays" event or the energy requirement dropping to zero clears it.
 * Parse refreshes the activity center badge when that activity is shown. GetLuckReward lowers the
 * local count and reports success through a callback.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using XLua;

[Hotfix]
public class LuckRewardMgr : MonoSingleton<LuckRewardMgr> {
    public LuckRewardActivityData luckRewardActivityData = null;
    public bool isDataBack = false;
    public LitJson.JsonData rewardJson = null; //奖励的json用于特效播放完后加到背包

    public RewardData luckRewardData = null;
    private int _needEngryNum = -1;
    public int targetRewardIndex = -1; //最后奖励的物品


    private void OnEnable() {
        EventCenter.AddListener("NewDays", OnNewDay);
    }
    private void OnDisable() {
        EventCenter.RemoveListener("NewDays", OnNewDay);
    }

    /// <summary>
    /// Clearing the flag only lets the next RequestData call fetch again; it does not start a
    /// request itself.
    /// </summary>
    private void OnNewDay(object obj) {
        isDataBack = false;
    }

    public LuckRewardMgr() {
        luckRewardData = new RewardData();
    }

    /// <summary>
    /// The time string is set while the request is still pending; if both fields are missing it
    /// becomes a bare "-".
    /// </summary>
    public void InitData(LitJson.JsonData json) {
        StartCoroutine(RequestData());
        LuckRewardActTime = string.Format("{0}-{1}", JsonUtils.GetString(json, "actStart", string.Empty),
           JsonUtils.GetString(json, "actEnd", string.Empty));
    }

    [DoNotGen]
    public IEnumerator RequestData() {
        // When data is already back, the coroutine ends without sending any request.
        if (!isDataBack) {
            WWWForm form = new WWWForm();
            form.AddField("id", "olTime");
            HTTPOperation op = HTTP.Submit("action/detail/", form, true);
            yield return op;

            LitJson.JsonData json = op.GetJsonData();
            // A return code of 0 means success; on failure nothing changes and isDataBack stays
            // false, so a later call tries again.
            bool success = JsonUtils.GetRequestRet(json) == 0;
            if (success) {
                LitJson.JsonData data = JsonUtils.GetJson(json, "data");
                Parse(data);
            }
        }
    }


    private void Parse(LitJson.JsonData json) {
        if (json == null) {
            return;
        }
        luckRewardData = new RewardData(JsonUtils.GetJson(json, "reward"));
        // The server index is 1-based: worth 3 becomes index 2, and a missing field gives -1.
        WorthRewardIndex = JsonUtils.GetInt(json, "worth", 0) - 1;
        // The remaining fields come from the nested userData object, so json is reassigned here.
        json = JsonUtils.GetJson(json, "userData");
        LeftLuckRewardCount = JsonUtils.GetInt(json, "leftCount", 0);
        _needEngryNum = JsonUtils.GetInt(json, "needTili", 0);
        EndGain = JsonUtils.GetInt(json, "todayEnd", 0) == 1;
        MaxLuckRewardCount = JsonUtils.GetInt(json, "maxPlayCount", 0);
        isDataBack = true;
        //活动中心是否显示,更新角标
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("olTime")) {
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("olTime",
               LeftLuckRewardCount > 0 ? true : false, false, false);
        }
    }


    //--------剩余次数
    public int LeftLuckRewardCount {
        get { return m_leftLuckRewardCount; }
        set { m_leftLuckRewardCount = value; }
    }

    public int NextRewardNeedEngry {
        get { return _needEngryNum; }
        set {
            // The flag is cleared only when the need goes from positive to zero or less, so the
            // refetch below really sends a request.
            if (_needEngryNum > 0 && value <= 0)
                isDataBack = false;
            // Negative values clamp to 0, e.g. setting -5 stores 0.
            _needEngryNum = Mathf.Max(value, 0);
            // Setting 0 again while the need is already 0 leaves isDataBack true, so this
            // coroutine then returns without a request.
            if (_needEngryNum == 0 && MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("olTime")) {
                //体力变化大于等于需要值，重新拉取一下数据
                StartCoroutine(RequestData());
            }
        }
    }

    //是否领取了全部奖励
    public bool EndGain {
        get { return m_endGain; }
        set { m_endGain = value; }
    }

    public int MaxLuckRewardCount {
        get { return m_maxLuckRewardCount; }
        set { m_maxLuckRewardCount = value; }
    }

    public int WorthRewardIndex {
        get { return m_worthRewardIndex; }
        set { m_worthRewardIndex = value; }
    }
    public string LuckRewardActTime {
        get { return m_luckRewardActTime; }
        set { m_luckRewardActTime = value; }
    }


    public string ActRemainSecond {
        get {
            // Needs luckRewardActivityData to be assigned, since it starts as null in this class.
            if (luckRewardActivityData.showRemainSecond) {
                return Utils.SecondToHMS(luckRewardActivityData.ActivityRemainSecond);
            } else {
                return string.Empty;
            }
        }
    }

    public bool IsShowRemainSecond {
        get {
            return luckRewardActivityData.showRemainSecond;
        }
    }
    /// <summary>
    /// 摇奖
    /// </summary>
    /// <returns></returns>
    public IEnumerator GetLuckReward(Action<bool> rewardSuccCallback) {
        WWWForm form = new WWWForm();
        // Report receives the form by ref and may add fields before the id is set.
        TencentRewardHelper.Report(ref form);
        form.AddField("id", "olTime");
        HTTPOperation op = HTTP.Submit("action/reward/", form, true);
        yield return op;
        LitJson.JsonData json = op.GetJsonData();
        bool success = JsonUtils.GetRequestRet(json) == 0;
        if (success) {
            // The count only changes locally; nothing is fetched again after a draw.
            --LeftLuckRewardCount;
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("act_oltime", 1);
            // Converts the 1-based index; a missing field defaults to 1, so the result is 0.
            targetRewardIndex = JsonUtils.GetInt(json, "rewardIndex", 1) - 1;
            EndGain = JsonUtils.GetInt(json, "todayEnd", 0) == 1;
            rewardJson = JsonUtils.GetJson(json, "data"); //播放动画完后添加入背包
        }
        // The callback runs on both success and failure, with the result passed in.
        if (rewardSuccCallback != null) {
            rewardSuccCallback(success);
        }
    }
    int m_leftLuckRewardCount = 0;
    int m_maxLuckRewardCount = 0;
    int m_worthRewardIndex = 0;
    bool m_endGain = false; //是否领取了全部奖励
    string m_luckRewardActTime = null;
}
