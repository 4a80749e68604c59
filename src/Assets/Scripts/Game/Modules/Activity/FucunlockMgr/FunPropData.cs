/*
 * Holds the state of a usable prop parsed from JSON: uses left, expiry time and the caps shown in
 * its detail text. The JSON constructor calls SetupData to fill the shared fields. The Mercy and
 * Police subclasses also store the owned item count in Global.userData and read it back through
 * ItemNum. RefreshData updates only uses and expiry, then raises FunProp_DetailRefresh with the
 * instance.
 */
using System;
using System.Linq;
using XLua;

public class FunPropData
{
    public FunPropType type;
    public int maxEffectiveCount;
    public long maxEffectiveSecond; // 秒
    public int effectiveCount;      // 有效次数：       0 - 无效， > 0 - 有效
    public long timeoutTimestamp;   // 有效时间： < 本地时间 - 无效，> = 本地时间 - 有效
    public bool isOpen = false;

	public virtual int ItemNum
	{
		get
		{
            return 0;
		}
	}

    public FunPropData(LitJson.JsonData json)
    {
        SetupData(json);
    }

    public FunPropData()
    {
    }

	public virtual FunPropStatus Status
	{
		get
		{
            // A prop is in use only while at least one use remains and the expiry is not yet past;
            // reaching either limit makes it NotInUse.
            return effectiveCount <= 0 || timeoutTimestamp < NewDays.LocalTimeStamp ? FunPropStatus.NotInUse : FunPropStatus.Using;
		}
	}

    public virtual void SetupData(LitJson.JsonData json)
    {
        effectiveCount = JsonUtils.GetInt(json, "times", 0);
        // The JSON gives a duration in seconds, which becomes an absolute local timestamp; e.g.
        // time 600 expires 600 seconds from now, and a missing key expires now.
        timeoutTimestamp = NewDays.LocalTimeStamp + JsonUtils.GetInt(json, "time", 0);
        // Both caps are read from JSON only while still non-positive, so the first positive value
        // received stays for the object's life.
        maxEffectiveCount = maxEffectiveCount <= 0 ? JsonUtils.GetInt(json, "maxTimes", 0) : maxEffectiveCount;
        maxEffectiveSecond = maxEffectiveSecond <= 0 ? JsonUtils.GetLong(json, "expire", 0) : maxEffectiveSecond;
    }

    public string GetCountdownString()
    {
        return Utils.GetCountdownString(UnityEngine.Mathf.Max(0, (int)(timeoutTimestamp - NewDays.LocalTimeStamp)));
    }

    public string GetMaxEffectiveTime()
    {
        TimeSpan ts = new TimeSpan(0, 0, UnityEngine.Mathf.Max(0, (int)maxEffectiveSecond));
        string et = string.Format(Language.GetText("FunProp.Detail.effectiveTime.format", true), ts.TotalHours + ts.Minutes / 60);
        return et;
    }

    public string GetMaxEffectiveCount()
    {
        string ec = string.Format(Language.GetText("FunProp.Detail.effectiveCount.format", true), maxEffectiveCount);
        return ec;
    }

    public string GetEffectiveCount()
    {
        string ec = this.effectiveCount.ToString() + "/" + this.maxEffectiveCount.ToString();
        return ec;
    }
}


public class FunPropData_Mercy : FunPropData
{
	/// <summary>
	/// base(json) runs SetupData, including the override below, before type is assigned here.
	/// </summary>
	public FunPropData_Mercy(LitJson.JsonData json) : base(json)
	{
        type = FunPropType.Mercy;
	}

	public override int ItemNum
	{
		get
		{
            return Global.userData.FunProp_Mercy.ValueInt;
		}
	}

	/// <summary>
	/// 设置数据
	/// </summary>
	/// <param name="json"></param>
    public override void SetupData(LitJson.JsonData json)
    {
        base.SetupData(json);
        // Item count changes only when the JSON carries num; otherwise the stored value is written
        // back unchanged.
        Global.userData.FunProp_Mercy.Value = JsonUtils.GetInt(json, "num", Global.userData.FunProp_Mercy.ValueInt);
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="json"></param>
    public void RefreshData(LitJson.JsonData json)
    {
        // Unlike SetupData, the duration here comes from the expire key, and caps and item count
        // are left as they are.
        timeoutTimestamp = NewDays.LocalTimeStamp + JsonUtils.GetInt(json, "expire", 0);
        effectiveCount = JsonUtils.GetInt(json, "times", 0);

        EventCenter.Invoke("FunProp_DetailRefresh", this);
    }
}

public class FunPropData_Police : FunPropData
{
	public FunPropData_Police(LitJson.JsonData json) : base(json)
	{
		type = FunPropType.Police;
	}

	public override int ItemNum
	{
		get
		{
			return Global.userData.FunProp_Police.ValueInt;
		}
	}


	/// <summary>
	/// 设置数据
	/// </summary>
	/// <param name="json"></param>
    public override void SetupData(LitJson.JsonData json)
    {
        base.SetupData(json);
        Global.userData.FunProp_Police.Value = JsonUtils.GetInt(json, "num", Global.userData.FunProp_Police.ValueInt);
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="json"></param>
    public void RefreshData(LitJson.JsonData json)
    {
        timeoutTimestamp = NewDays.LocalTimeStamp + JsonUtils.GetInt(json, "expire", 0);
        effectiveCount = JsonUtils.GetInt(json, "times", 0);

        EventCenter.Invoke("FunProp_DetailRefresh", this);
    }
}
