/*
 * Holds the weekly response and makes the two server calls behind the weekly window. Request
 * fetches and caches the protobuf response, and RequestReward claims the share reward. Both are
 * coroutines the caller has to start.
 */
using System.Collections;
using LitJson;
using pb;
using UnityEngine;
using UnityEngine.Events;

public class WeeklyData
{
    public bool IsDataBack = false;
    public WeeklyPaperRsp PbData;

    /// <summary>
    /// 请求数据
    /// </summary>
    /// <param name="callback">终止时调用，并传递是否成功状态</param>
    /// <returns></returns>
    public IEnumerator Request(UnityAction<bool> callback)
    {
        HTTPOperation webOP = HTTP.Submit("weeklypaper/get/", true);
        yield return webOP;

        object data = webOP.GetProtoData();
        if (data == null)
        {
            callback(false);
            yield break;
        }

        // PbData is stored even when ret is nonzero, but only ret 0 sets IsDataBack, so the caller
        // fetches again next time.
        PbData = (WeeklyPaperRsp)data;

        if (PbData.ret == 0)
        {
            IsDataBack = true;
        }

        callback(PbData.ret == 0);
    }

    /// <summary>
    /// 请求领取分享奖励
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator RequestReward(UnityAction<JsonData> callback)
    {
        HTTPOperation httpOp = HTTP.Submit("weeklypaper/share/");
        yield return httpOp;
        JsonData jsonObj = httpOp.GetJsonData();
        // The callback runs only when the result code is 0; any other result ends without calling
        // it.
        if (JsonUtils.GetRequestRet(jsonObj) == 0)
        {
            callback(JsonUtils.GetJson(jsonObj, "data"));
        }
    }
}
