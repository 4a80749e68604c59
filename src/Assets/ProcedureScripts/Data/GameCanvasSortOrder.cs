//------------------------------------------------------------------------------------------
// 逻辑运行界面的层级配置,
// 注意新添加界面时必须考虑到弹出层级关系。
//------------------------------------------------------------------------------------------
using UnityEngine;

/// <summary>
/// Three layer levels ten apart, Scene 10, Content 20 and Popup 30, leaving room for values in
/// between.
/// </summary>
public static class GameCanvasSortOrder {
    public const int Scene = 10;
    public const int Content = 20;
    public const int Popup = 30;
}
