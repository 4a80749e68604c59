using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class SubscriptionMgr : MonoSingleton<SubscriptionMgr>
{
    private Dictionary<SubscriptionType, bool> _statusDict = new Dictionary<SubscriptionType, bool>();

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        _statusDict.Clear();
    }

    public IEnumerator RequestData()
    {
        WWWForm form = new WWWForm();
        form.AddField("id", "WxSubscribe");
        HTTPOperation operation = HTTP.Submit("action/detail/", form, false);
        yield return operation;
        JsonData json = operation.GetJsonData();
        if (JsonUtils.GetRequestRet(json) != 0)
        {
            yield break;
        }
        _statusDict.Clear();
        foreach (JsonData item in JsonUtils.GetArray(json, "list"))
        {
            _statusDict[(SubscriptionType)JsonUtils.GetInt(item, "type", 0)] = JsonUtils.GetInt(item, "status", 0) == 1;
        }
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("WxSubscribe", _statusDict.ContainsValue(false));
    }
}
