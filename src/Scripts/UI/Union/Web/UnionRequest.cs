/*
 * Static helpers for the union web endpoints. Each helper fills a WWWForm with the endpoint's
 * fields and passes it to Request with a lock flag. Request either answers from locally stored
 * test data or submits through HTTP.Submit and reads the server result code. Codes 0 and 120017
 * pass the json to the callback; any other code goes to the general error handler, and the
 * callback receives null. When the lock flag is set, a loading state stays up until the request
 * coroutine finishes, and the static isRequesting flag gates repeated agree-join calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class UnionRequest
{
    /// <summary>
    /// 是否测试开关
    /// </summary>
    private static bool _isTest = false;


    /// <summary>
    /// Set only by UnionAgreeJoinRequest and cleared at the start of every non-test response
    /// handler in Request. While an agree-join is outstanding, further agree-join calls return
    /// without sending; a reply to any other request also clears the flag.
    /// </summary>
    static bool isRequesting = false;
    /// <summary>
    /// 发送请求
    /// </summary>
    /// <param name="url">Url.</param>
    /// <param name="form">Form.</param>
    /// <param name="callBack">Call back.</param>
    static void Request(string url, WWWForm form = null, UnityEngine.Events.UnityAction<JsonData> callBack = null, bool isLockRequest = false)
    {
        // Lets callers omit the form; the request is then submitted with an empty form.
        if(form == null)
        {
            form = new WWWForm();
        }
        // Test mode reads a stored response named "test2_" plus the url with slashes removed, e.g.
        // "family/begJoin" → "test2_familybegJoin". The callback then runs at once, with no HTTP
        // call and no result-code check.
        if (_isTest)
        {
            JsonData testJsonData = CSharpSingleton<UnionManager>.Instance.UUtils.ReadData("test2_" + url.Replace("/", string.Empty));
            callBack(testJsonData);
        }
        else
        {
            CSharpSingleton<UnionManager>.Instance.UnionLog.Message(UnionLogType.UnionRequest, string.Format("{0}", url));
            var coroutine = HTTP.Submit(url, form, (json, protoData) =>
            {
                // Cleared before the result is inspected, so failed replies release the agree-join
                // gate too.
                isRequesting = false;
                var ret = JsonUtils.GetRequestRet(json);
                if (ret == 0)
                {
                    if (callBack != null)
                    {
                        callBack(json);
                    }
                }
                else if (ret == 120017)
                {
                    // Result 120017 reaches the callback exactly like success, so callers receive
                    // the raw json and must read its contents themselves.
                    if (callBack != null)
                    {
                        callBack(json);
                    }
                    return;
                }
                else
                {
                    // Any other code goes through the shared error handler and is logged with the
                    // url and code; the callback then gets null, so callers must null-check, as
                    // UnionSelectRewardRequest does.
                    ErrorCodeHelper.ProcessErrorCodeGenerally(ret, "UnionRequest");
                    CSharpSingleton<UnionManager>.Instance.UnionLog.Message(UnionLogType.UnionRequest, string.Format("{0}-{1}", url, "UnionRequest Data is Error,Back Msg is " + ret));
                    if (callBack != null)
                    {
                        callBack(null);
                    }
                    return;
                }

            }, false);
            // Only locked requests hold the loading state until the coroutine completes; unlocked
            // ones leave the UI interactive.
            if (isLockRequest) GameStateUtils.ActiveLoadingUntil(coroutine);
        }
    }

    /// <summary>
    /// 主动申请入会
    /// </summary>
    /// <param name="unionId"></param>
    /// <param name="callBack"></param>
    public static void RequestApplyJoinUnion(int unionId, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        Request("family/begJoin", form, callBack, true);
    }

    /// <summary>
    /// 创建工会请求
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="callBack"></param>
    public static void CreateUnionRequest(UnionInfoData _data, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("name", _data.Name);
        form.AddField("icon", _data.Flag);
        // The approval enum is sent as its integer value.
        form.AddField("joinOption", (int)_data.ApproveType);
        form.AddField("star", _data.NeedStar);
        form.AddField("notice", _data.Notice);
        // The form is passed by ref so the helper can add its fields before submission; create,
        // task refresh and group bind do this, while modify does not.
        TencentRewardHelper.Report(ref form);
        Request("family/create", form, callBack, true);
    }

    /// <summary>
    /// 修改工会请求
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="callBack"></param>
    public static void ModifyUnionRequest(UnionInfoData _data, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", _data.UnionId);
        form.AddField("name", _data.Name);
        form.AddField("icon", _data.Flag);
        form.AddField("joinOption", (int)_data.ApproveType);
        form.AddField("star", _data.NeedStar);
        form.AddField("notice", _data.Notice);
        Request("family/modify", form, callBack,true);
    }

    /// <summary>
    /// 获得工会信息
    /// </summary>
    /// <param name="unionId"></param>
    /// <param name="callBack"></param>
    public static void GetUnionInfoRequest(int unionId, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        form.AddField("openid", Utils.ConvertNullString(Global.tencentUserData.OpenID));
        // Zone id is fixed at 1 for this request.
        form.AddField("zone_id", 1);
        form.AddField("accessToken", Utils.ConvertNullString(Global.tencentUserData.AccessTokenRealTime));
        Request("family/info", form, callBack,true);
    }

    /// <summary>
    /// 获得推荐工会列表
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="callBack"></param>
    public static void GetRecommendUnionRequest(int pageIndex, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        // An empty name plus a page index lists recommended unions; the query variant below sends
        // the search text and always asks for page 1.
        form.AddField("familyName", string.Empty);
        form.AddField("page", pageIndex);
        Request("family/familyList", form, callBack,false);
    }

    public static void GetQueryRecommendUnionRequest(string queryKey, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyName", queryKey);
        form.AddField("page", 1);
        Request("family/familyList", form, callBack,false);
    }

    /// <summary>
    /// 获得工会排行榜
    /// </summary>
    /// <param name="active"></param>
    /// <param name="callBack"></param>
    public static void GetUnionCtbRankRequest(int active, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        // The "history" value is forwarded as given; this ranking is not locked, unlike the star
        // ranking.
        form.AddField("history", active);
        Request("family/ctbRank", form, callBack, false);
    }

    /// <summary>
    /// 获得工会星星榜
    /// </summary>
    /// <param name="active"></param>
    /// <param name="callBack"></param>
    public static void GetUnionStarRankRequest(int active, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("history", active);
        Request("family/starRank", form, callBack, true);
    }

    /// <summary>
    /// 改变会员权限
    /// </summary>
    /// <param name="fuid"></param>
    /// <param name="MemberType"></param>
    /// <param name="callBack"></param>
    public static void UnionAppointRequest(int fuid, int MemberType, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", fuid);  //被修改权限id
        form.AddField("position", MemberType); //将要修改的权限
        //权限是团长时 解绑QQ群
        if (MemberType == 1)
        {
            // Position 1 (leader, per the existing comment) additionally sends unbind fields with
            // the caller's openid and token.
            form.AddField("bindType", "unBind");
            form.AddField("openid", Utils.ConvertNullString(Global.tencentUserData.OpenID));
            form.AddField("accessToken", Utils.ConvertNullString(Global.tencentUserData.AccessTokenRealTime));

            // With the platform flag set, the group number is the MD5-based id of the union id
            // string. Otherwise it comes from the group manager, together with the guild id, guild
            // name and fixed zone, platform and role values.
            if (Global.isWeiXin)
            {
                form.AddField("groupNum", Utils.GetMD5RoomId(CSharpSingleton<UnionData>.Instance.UnionId.ToString()));
            }
            else
            {
                form.AddField("guild_id", CSharpSingleton<UnionData>.Instance.MyData.UnionId);
                form.AddField("groupNum", CSharpSingleton<UnionGroupMgr>.Instance.GroupData.GroupId);
                form.AddField("zone_id", "1");
                form.AddField("platid", 1);
                form.AddField("roleid", 1);
                form.AddField("guild_name", CSharpSingleton<UnionData>.Instance.MyData.Name);
            }
        }
        Request("family/appoint", form, callBack,true);
    }

    /// <summary>
    /// 开除成员
    /// </summary>
    /// <param name="fuid"></param>
    /// <param name="unionid"></param>
    /// <param name="callBack"></param>
    public static void UnionKickingRequest(int fuid, int unionid, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", fuid);
        form.AddField("familyId", unionid);
        Request("family/kicking", form, callBack,true);
    }

    /// <summary>
    /// 申请加入列表
    /// </summary>
    /// <param name="unionid"></param>
    /// <param name="callBack"></param>
    public static void UnionMessageRequest(int unionid, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionid);
        Request("family/begJoinList", form, callBack,true);
    }

    /// <summary>
    /// 同意加入请求
    /// </summary>
    /// <param name="unionid"></param>
    /// <param name="uIdList"></param>
    /// <param name="callBack"></param>
    public static void UnionAgreeJoinRequest(int unionid, int uIdList, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        // Drops the call while an earlier agree-join is pending; see isRequesting for when the
        // gate reopens.
        if (isRequesting)
            return;
        isRequesting = true;
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionid);
        // A single int is sent under the "uidList" field.
        form.AddField("uidList", uIdList);
        Request("family/agreeJoin", form, callBack,true);
    }

    /// <summary>
    /// 拒绝加入请求
    /// </summary>
    /// <param name="unionid"></param>
    /// <param name="uIdList"></param>
    /// <param name="callBack"></param>
    public static void UnionCancelJoinRequest(int unionid, int uIdList, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionid);
        form.AddField("uidList", uIdList);
        Request("family/ignoreJoin", form, callBack,true);
    }

    /// <summary>
    /// 工会默认配置
    /// </summary>
    /// <param name="callBack"></param>
    public static void UnionDefaultConfigRequest(UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        // Sent with no fields; the server works out the config alone.
        Request("family/getConfig", form, callBack, false);
    }

    /// <summary>
    /// 退会
    /// </summary>
    /// <param name="unionId"></param>
    /// <param name="callBack"></param>
    public static void UnionQuitRequest(int unionId, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        Request("family/quit", form, callBack,true);
    }

    /// <summary>
    /// 获取工会贡献榜个人CTB
    /// </summary>
    /// <param name="callBack"></param>
    public static void UnionUserCTBRequest(int unionId, UnityEngine.Events.UnityAction<JsonData> callBack = null, bool isLading = true)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        // The caller chooses whether a loading state is shown; the default is locked.
        Request("family/userCtb", form, callBack, isLading);
    }

    /// <summary>
    /// 获取工会面条
    /// </summary>
    /// <param name="unionId"></param>
    /// <param name="callBack"></param>
    public static void UnionGetRewardRequest(int unionId, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        // Shares the dinnerReward endpoint with the yesterday variant, which differs only by
        // adding yestoday=1.
        Request("family/dinnerReward", form, callBack,true);
    }

    /// <summary>
    /// 工会往期排名
    /// </summary>
    /// <param name="familyId"></param>
    /// <param name="callBack"></param>
    public static void UnionpastRankRequest(int familyId, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", familyId);
        Request("family/pastRank", form, callBack, false);
    }

    public static void UnionYesterDayDinnerRequest(UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        // Carries no fields and is not locked.
        Request("family/yestodayDinner", form, callBack, false);
    }

    /// <summary>
    /// 工会昨日最高排名涮涮奖励
    /// </summary>
    /// <param name="unionId"></param>
    /// <param name="callBack"></param>
    public static void UnionGetYesterDayRewardRequest(int unionId, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        form.AddField("yestoday", 1);
        Request("family/dinnerReward", form, callBack, true);
    }

    /// <summary>
    /// 工会更新每日任务
    /// </summary>
    /// <param name="Uid"></param>
    /// <param name="callBack"></param>
    public static void UnionUpdateTaskRequest(int Uid, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("uid", Uid);
        TencentRewardHelper.Report(ref form);
        Request("family/refresh", form, callBack, true);
    }

    public static void UnionBindGroupRequest(string groupid, string opendid, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("bindType", "bind");
        form.AddField("groupNum", groupid);
        form.AddField("openid", opendid);
        form.AddField("accessToken", Utils.ConvertNullString(Global.tencentUserData.AccessTokenRealTime));
        TencentRewardHelper.Report(ref form);
        // Bind sends only the group, openid and token plus the report fields; unbind below also
        // sends the guild fields.
        Request("family/bindGroup", form, callBack,true);
    }

    /// <summary>
    /// 退出工会退出群
    /// </summary>
    /// <param name="opendid"></param>
    /// <param name="groupid"></param>
    /// <param name="callBack"></param>
    public static void UnionUnBindGroupRequest(string opendid, string groupid, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("bindType", "unBind");
        form.AddField("groupNum", groupid);
        form.AddField("openid", opendid);

        // Guild id and name come from the player's current union data, matching the non-platform
        // branch of UnionAppointRequest.
        form.AddField("guild_id", CSharpSingleton<UnionData>.Instance.MyData.UnionId);
        form.AddField("zone_id", "1");
        form.AddField("platid", 1);
        form.AddField("roleid", 1);
        form.AddField("guild_name", CSharpSingleton<UnionData>.Instance.MyData.Name);
        form.AddField("accessToken", Utils.ConvertNullString(Global.tencentUserData.AccessTokenRealTime));
        Request("family/bindGroup", form, callBack,true);
    }

    /// <summary>
    /// 绑定QQ群推送消息
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="callBack"></param>
    public static void UnionBindNoticeRequest(int uid, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("uid", uid);
        // Uses the default unlocked request, so no loading state is shown.
        Request("family/bindNotice", form, callBack);
    }

    /// <summary>
    /// 领取任务奖励
    /// </summary>
    /// <param name="taskid"></param>
    public static void UnionTaskGetRewardRequest(int taskid, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("index", taskid);
        Request("family/taskReward", form, callBack, true);
    }

    /// <summary>
    /// 开始绑定QQ群
    /// </summary>
    /// <param name="uid"></param>
    public static void UnionStartToBindRequest(int uid, UnityEngine.Events.UnityAction<JsonData> callBack = null)
    {
        WWWForm form = new WWWForm();
        form.AddField("uid", uid);
        Request("family_startToBind", form, callBack);
    }

    /// <summary>
    /// 领取面条奖励
    /// </summary>
    /// <param name="selectedPropertyKeySet"></param>
    /// <param name="isHistoryReward"></param>
    /// <param name="requestResultCallback"></param>
    public static void UnionSelectRewardRequest(HashSet<string> selectedPropertyKeySet, object isHistoryReward, System.Action<JsonData> requestResultCallback)
    {
        // After the loop selectedKey holds the last key enumerated: a set {"a"} sends "a", and an
        // empty set sends an empty string.
        var selectedKey = string.Empty;
        foreach (var sPK in selectedPropertyKeySet)
        {
            selectedKey = sPK;
        }

        WWWForm form = new WWWForm();
        form.AddField("props", selectedKey);
        // isHistoryReward is unboxed to bool; a non-bool value throws InvalidCastException here
        // and again in the response handler.
        form.AddField("yestoday", (bool)isHistoryReward ? 1 : 0);
        Request("family/reward", form,
            (json) =>
            {
                // A null reply means Request's error path already ran, so it is forwarded
                // untouched, with no state changes.
                if (json == null)
                {
                    requestResultCallback(json);
                    return;
                }
                // Both levels default to 0 when the reply lacks the key and are stored for
                // current-day and yesterday rewards alike.
                CSharpSingleton<UnionManager>.Instance.UnionBack.RewardDnLevel = JsonUtils.GetInt(json, "dnLevel", 0);
                CSharpSingleton<UnionManager>.Instance.UnionBack.RewardLevel = JsonUtils.GetInt(json, "level", 0);
                // Only a current-day reward moves the dinner index, rebuilds dinner data and syncs
                // properties from "data"; yesterday's reward leaves these alone.
                if(!(bool)isHistoryReward)
                {
                    CSharpSingleton<UnionData>.Instance.TaskData.SetCurrentDinnerIndex(JsonUtils.GetInt(json, "dnLevel", 0));
                    CSharpSingleton<UnionManager>.Instance.SetDinnerData();
                    MonoSingleton<RewardMgr>.Instance.SyncPropertyByRealValue(JsonUtils.GetJson(json, "data"));
                }
            
                // Runs after the state updates, so the callback sees the refreshed dinner and
                // property data.
                requestResultCallback(json);
            });
    }
}
