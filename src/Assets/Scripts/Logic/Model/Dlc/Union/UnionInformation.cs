/*
 * Requests one union's information from the server and, on success, stores it in the shared
 * UnionData singleton. It then refreshes the union's level-up check and sign-in state before
 * raising OnMyUnionInfoChangedEvent. Failures go to the general error-code handler instead, and no
 * event is raised.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Logic;

public class UnionInformation
{
    /// <summary>
    /// 我的成员数据
    /// </summary>
    private UnionMemberData _selfMemberData;
    private UnionInfoData _myUnionInfo;
    public UnionInformation()
    {
        _selfMemberData = new UnionMemberData();
        _myUnionInfo = new UnionInfoData();
    }

    public event Action OnMyUnionInfoChangedEvent;
    public event Action OnMyUnionMemberListChangedEvent;
    public event Action OnMyMemberPostionChangedEvent;

    /// <summary>
    /// 获取自己的军团数据
    /// </summary>
    /// <returns></returns>
    public UnionInfoData GetMyUnionData()
    {
        // Reads from the UnionData singleton rather than from a field of this object.
        return CSharpSingleton<UnionData>.Instance.MyData;
    }

    /// <summary>
    /// 获取军团信息
    /// </summary>
    public void GetUnionInfo(int unionId)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", unionId);
        form.AddField("openid", Utils.ConvertNullString(Global.tencentUserData.OpenID));
        // Sends a fixed zone_id of 1 with every request.
        form.AddField("zone_id", 1);
        form.AddField("accessToken", Utils.ConvertNullString(Global.tencentUserData.AccessTokenRealTime));

        var routine = HTTP.Submit(
            "family/info",
            form,
            OnGetUnionInfoCallBack,
            false);
        // Hands the request routine to GameStateUtils.ActiveLoadingUntil, so the loading state is
        // tied to this call.
        GameStateUtils.ActiveLoadingUntil(routine);
    }

    /// <summary>
    /// 获取军团信息返回
    /// </summary>
    /// <param name="json"></param>
    private void OnGetUnionInfoCallBack(JsonData json,object protoData)
    {
        // A return code of 0 means success; any other value is an error code.
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            // Stored first so that the level-up check below reads the new Level.
            CSharpSingleton<UnionData>.Instance.SetMyUnionDataByJson(json);
            JsonData data = JsonUtils.GetJson(json, "data");
            //设置军团升级提示
            CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionLevelUp().CheckLevelUp(CSharpSingleton<UnionData>.Instance.MyData.Level);
            //设置军团签到状态
            CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionSign().SetSignState(
                JsonUtils.GetInt(data, "isSigned") == 1);
            // Raised last, after data, level-up and sign state are updated, so listeners see
            // consistent state.
            if (OnMyUnionInfoChangedEvent != null)
                OnMyUnionInfoChangedEvent();
        }
        else
        {
            // Tags the error with "UnionRequest" for the general handler.
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret, "UnionRequest");
        }
    }

    /// <summary>
    /// 获得自己的数据
    /// </summary>
    /// <returns>The self union member data.</returns>
    public UnionMemberData GetMyMemberData()
    {
        return null;
    }

    /// <summary>
    /// 获取所有成员列表
    /// </summary>
    /// <returns>The all member list.</returns>
    public List<UnionMemberData> GetAllMemberList()
    {
        return null;
    }


}
