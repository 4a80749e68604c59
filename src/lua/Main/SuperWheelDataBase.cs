/*
 * Client state of the super wheel, filled from server JSON. Parse updates energy, spin count,
 * wheel and reward types and the guide flag, and also passes the same JSON to
 * Global.superWheelConfigs. RequestTrigger posts to magicWheel/trigger/ and parses the reply's
 * data on success. IsOn and FullEnergy derive status from these fields.
 */
using System;
using System.Collections;
using LitJson;

public class SuperWheelDataBase
{
    public int currentEnergy;
    public int maxEnergy;
    public int remainSpinCount;
    public string wheelType = string.Empty;
    public string rewardType = string.Empty;

    public bool NeedGuide { get; private set; }

    public static bool NeedGuideClick
    {
        get { return !GuideMgr.Instance.IsGuideFinish(GuideID.ChangeSuperWheel); }
    }

    public bool IsOn
    {
        get { return remainSpinCount > 0 && !string.IsNullOrEmpty(wheelType); }
    }

    public bool FullEnergy
    {
        // A maxEnergy of 0 never counts as full, even when currentEnergy is also 0.
        get { return maxEnergy > 0 && currentEnergy >= maxEnergy; }
    }

    public bool IsPlatformOasis
    {
        get { return Global.IsOasisPlatform; }
    }

    public void Parse(JsonData json)
    {
        // Each read falls back to the current value, so keys missing from a partial update keep
        // their old values.
        currentEnergy = JsonUtils.GetInt(json, "currentEnergy", currentEnergy);
        maxEnergy = JsonUtils.GetInt(json, "maxEnergy", maxEnergy);
        remainSpinCount = JsonUtils.GetInt(json, "remainSpinCount", remainSpinCount);
        wheelType = JsonUtils.GetString(json, "wheelType", wheelType);
        rewardType = JsonUtils.GetString(json, "rewardType", rewardType);
        // needGuide is read as an integer; only 1 sets the flag, and a missing key keeps the
        // previous state.
        NeedGuide = JsonUtils.GetInt(json, "needGuide", NeedGuide ? 1 : 0) == 1;
        Global.superWheelConfigs.Parse(json);
    }

    public void ParseGuideData(JsonData json)
    {
        Parse(JsonUtils.GetJson(json, "data"));
        // The flag is cleared after parsing, so it ends false whatever needGuide said.
        NeedGuide = false;
    }

    /// <summary>
    /// 能量满后开启超级转盘
    /// </summary>
    public IEnumerator RequestTrigger(Action onSuccess)
    {
        var op = HTTP.Submit("magicWheel/trigger/", true);
        yield return op;
        JsonData json = op.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            Parse(JsonUtils.GetJson(json, "data"));
            onSuccess();
        }
        else
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
        }
    }
}
