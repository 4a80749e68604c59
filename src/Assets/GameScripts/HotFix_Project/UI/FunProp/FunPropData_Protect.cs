/*
 * Holds the protect prop's state: a status kind and a timeout timestamp, set from server JSON or
 * by RefreshTypeForStatus, plus an item count kept in Global.userData. Status compares that state
 * with the local clock. A protect-kind status counts only while its timeout is still ahead of now;
 * otherwise the result falls back to whether the island data is empty.
 */
using UnityEngine;
using LitJson;

public class FunPropData_Protect : FunPropData
{
    #region 属性

    /// <summary>
    /// The integer values match the "type" JSON field, which the constructor casts directly into
    /// this enum.
    /// </summary>
    public enum StatusType
    {
        NotInUse = 0,
        BeProtected = 1,
        ProtectingFriend = 2,
    }

    private StatusType _statusType;
    #endregion

    public FunPropData_Protect(JsonData json) : base(json)
    {
        type = FunPropType.Protect;

        // A missing "type" field yields NotInUse.
        _statusType = (StatusType)JsonUtils.GetInt(json, "type", (int)StatusType.NotInUse);
    }

    /// <summary>
    /// Builds a default instance with no expiry (long.MaxValue) and limits copied from the Protect
    /// data FunPropMgr already holds, so the manager must have that entry first.
    /// </summary>
    public FunPropData_Protect()
    {
        type = FunPropType.Protect;
        _statusType = StatusType.NotInUse;
        timeoutTimestamp = long.MaxValue;
        maxEffectiveCount = MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Protect).maxEffectiveCount;
        maxEffectiveSecond = MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Protect).maxEffectiveSecond;
    }

    public override int ItemNum
    {
        get { return Global.userData.FunProp_Protect.ValueInt; }
    }

    public override FunPropStatus Status
    {
        get
        {
            // The checks run in a fixed order, so a live protect timer wins over the empty-island
            // check. Example: ProtectingFriend with timeout 100 gives Using at now 90, but at now
            // 100 it falls through to the island check.
            long now = NewDays.LocalTimeStamp;

            //正在保护朋友
            if (_statusType == StatusType.ProtectingFriend && timeoutTimestamp > now)
            {
                return FunPropStatus.Using;
            }
            //正处于朋友的保护buff状态 SOS
            else if (_statusType == StatusType.BeProtected && timeoutTimestamp > now)
            {
                return FunPropStatus.BeUsed;
            }
            //状态不可用
            else if (Global.islandData.IsEmpty)
            {
                return FunPropStatus.Unavailable;
            }
            //状态不在使用中
            else
            {
                return FunPropStatus.NotInUse;
            }
        }
    }

    public override void SetupData(JsonData json)
    {
        base.SetupData(json);

        // A missing "num" field keeps the current count.
        Global.userData.FunProp_Protect.Value = JsonUtils.GetInt(json, "num", Global.userData.FunProp_Protect.ValueInt);
    }

    /// <summary>
    /// 根据保护类型，刷新状态
    /// </summary>
    public void RefreshTypeForStatus(StatusType newType, int leftSecond = 0)
    {
        _statusType = newType;
        // Status compares this value with LocalTimeStamp, so leftSecond must use the same unit.
        // With the default 0 the state counts as expired at once, because Status requires timeout
        // > now.
        timeoutTimestamp = NewDays.LocalTimeStamp + leftSecond;
    }
}
