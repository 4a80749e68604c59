/*
 * Holds a public array of UICronyItem rows; InitData has an empty body.
 */
using UnityEngine;

[XLua.Hotfix]
public class UICronyGroup : MonoBehaviour
{
    public UICronyItem[] items;

    public void InitData(TaskCenterContentCrony contentCrony, System.Collections.Generic.List<CronyFriendData> datas, bool[] isSelects)
    {

    }
}
