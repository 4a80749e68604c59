using System;
using UnityEngine;

/// <summary>
/// 放Assembly-CSharp的逻辑
/// </summary>
public partial class CSBridge
{
    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void StartBootStrap(System.Action<bool, string> requestAddressCallback)
    {
        StartDownloadServerInfo();
    }

    /// <summary>
    /// 播放转盘特效
    /// </summary>
    public virtual void PlayWheelDestinyEffect()
    {
        EventHelper.Trigger(EventKey.OnWheelDestinyNtf);
    }
}
