/*
 * Sends union create and modify requests to the server as form posts and handles the replies.
 * Creating posts the name, icon, join option, star requirement and notice to "family/create". On a
 * zero result code it updates the diamond count, fires the join and open events and a tip, then
 * raises OnCreateUnionSuccessEvent. Modifying posts the same fields plus the union id to
 * "family/modify". On success it stores the submitted data as the player's union info and raises
 * OnModfiyUnionSuccessEvent. Any nonzero code goes to the shared error handler.
 */
using System;
using UnityEngine;
using XLua;
using LitJson;

[Hotfix]
public class UnionCreateModfiy
{
    public event Action OnCreateUnionSuccessEvent;
    public event Action OnModfiyUnionSuccessEvent;

    public void CreateUnionRequest(UnionInfoData infoData)
    {
        WWWForm form = new WWWForm();

        form.AddField("name", infoData.Name);
        form.AddField("icon", infoData.Flag);
        form.AddField("joinOption", (int)infoData.ApproveType);
        form.AddField("star", infoData.NeedStar);
        form.AddField("notice", infoData.Notice);

        // Runs before the submit, so anything it adds to the form is sent with the create request.
        TencentRewardHelper.Report(ref form);

        HTTP.Submit("family/create", form, OnCreateUnionResponse);
    }

    private void OnCreateUnionResponse(JsonData json, object protoData)
    {
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            CreateUnionCallBack(json);
            if (OnCreateUnionSuccessEvent != null)
            {
                OnCreateUnionSuccessEvent();
            }
        }
        else
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret, "UnionRequest");
        }
    }

    private void CreateUnionCallBack(JsonData json)
    {
        JsonData data = JsonUtils.GetJson(json, "data");
        int familyid = JsonUtils.GetInt(data, "familyId", 0);

        // When the reply has no "diamond" field, the player's current diamond count is passed, so
        // the value stays as it was.
        CSharpSingleton<UnionManager>.Instance.SetDiamaond(JsonUtils.GetInt(data, "diamond", Global.userData.Diamond.ValueInt));

        EventCenter.Invoke("UnionJoin", familyid);
        EventCenter.Invoke("OpenUnion");
        TopTip.Show(Language.GetText("UI.union.create.succ"), 2);
    }

    public void ModefiyUnionRequest(UnionInfoData infoData)
    {
        WWWForm form = new WWWForm();
        form.AddField("familyId", infoData.UnionId);
        form.AddField("name", infoData.Name);
        form.AddField("icon", infoData.Flag);
        form.AddField("joinOption", (int)infoData.ApproveType);
        form.AddField("star", infoData.NeedStar);
        form.AddField("notice", infoData.Notice);

        HTTP.Submit("family/modify", form, (json, protoData) =>
        {
            int ret = JsonUtils.GetRequestRet(json);
            if (ret == 0)
            {
                TopTip.Show(Language.GetText("UI.union.modify.succ"), 2);
                // The infoData captured from the request, not data from the reply, becomes the
                // stored union info, replacing the previous MyData object.
                CSharpSingleton<UnionData>.Instance.SetMyUnionInfoData(infoData);
                EventCenter.Invoke("UnionModify");
                if (OnModfiyUnionSuccessEvent != null)
                {
                    OnModfiyUnionSuccessEvent();
                }
            }
            else
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(ret, "UnionRequest");
            }
        });
    }
}
