/*
 * Holds the resource path of the aerial view UI screen.
 */
using UnityEngine;

public class MapConstDefine
{
    /// <summary>
    /// 鸟瞰界面UI
    /// </summary>
    public const string MapAerialViewUiPath = "Map/UIMapAerialView";
}
