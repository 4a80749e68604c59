/*
 * Tracks the player's union sign-in flag and tells listeners whenever it is set. RequestSign posts
 * the union id to family/sign and keeps a loading state until the request finishes. On return code
 * 0 it shows the reward, marks the sign here and in DataUnion, refreshes level and contribution,
 * raises UnionInfoUpdate and posts a chat message. Any other code goes to the general error
 * handler.
 */
using System;
using LitJson;
using UnityEngine;

public class UnionSign
{
    /// <summary>
    /// Starts as signed, so listeners see signed until SetSignState is called.
    /// </summary>
    private bool _isSign = true;
    
    // 是否签到改变的事件
    public event Action<bool> OnUnionSignStateChangedEvent;

    public bool Sign
    {
        get { return _isSign; }
    }

    public void SetSignState(bool isSign)
    {
        _isSign = isSign;
        InvokeSignChangedEvent();
    }

    /// <summary>
    /// Returns 1 when no level config exists for the given level.
    /// </summary>
    public int GetSignLevel(int unionLevel)
    {
        var levelConfig = CSharpSingleton<UnionConfig>.Instance.GetUnionLevelConfigByLevel(unionLevel);
        return levelConfig != null ? levelConfig.signReward : 1;
    }

    public void RequestSign() {
        var unionId = CSharpSingleton<UnionData>.Instance.MyData.UnionId;
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("familyId", unionId);
        var coroutine = HTTP.Submit("family/sign", wwwForm, (json, protoData) => {
                var retCode = JsonUtils.GetRequestRet(json);
                if (retCode == 0) {
                    var rewardInfo = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data"));
                    rewardInfo.Display();
                    CSharpSingleton<DataUnion>.Instance.SetSign(true);
                    SetSignState(true);

                    // Each value falls back to the current one when the key is absent, so only the
                    // fields present in the reply change.
                    CSharpSingleton<UnionData>.Instance.MyData.SetLevel(JsonUtils.GetInt(json, "level", CSharpSingleton<UnionData>.Instance.MyData.Level));
                    CSharpSingleton<UnionData>.Instance.MyData.SetContribution(JsonUtils.GetInt(json, "contribution", CSharpSingleton<UnionData>.Instance.MyData.Contribution));
                    EventCenter.Invoke("UnionInfoUpdate", null);
                    
                    CSharpSingleton<AdditionalChatMgr>.Instance.SendNormalMsg(MyChatMgr.RoomType.Union, Language.GetText("union.sign.chat.msg", true));
                } else {
                    ErrorCodeHelper.ProcessErrorCodeGenerally(retCode, "UnionRequest", new object[0]);
                }
                // Runs after both branches, so on success listeners receive the event a second
                // time.
                SetSignState(true);
            }, false);
        // The loading state lasts until the submit coroutine finishes.
        GameStateUtils.ActiveLoadingUntil(coroutine);
    }

    private void InvokeSignChangedEvent()
    {
        if (OnUnionSignStateChangedEvent != null)
        {
            OnUnionSignStateChangedEvent(_isSign);
        }
    }
}
