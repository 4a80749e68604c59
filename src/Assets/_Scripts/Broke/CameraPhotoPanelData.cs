/*
 * Carries a share type and an arbitrary data object for a camera photo panel, both set only
 * through the constructor.
 */
using UnityEngine;

/// <summary>
/// 相机拍照面板数据
/// </summary>
public class CameraPhotoPanelData
{
    public CameraPhotoPanelData(TencentShareType shareType , object obj)
    {
        ShareType = shareType;
        DataObj = obj;
    }

    //分享类型
    public TencentShareType ShareType { get; private set; }

    /// <summary>
    /// 数据对象
    /// </summary>
    public object DataObj { get; private set; }
}
