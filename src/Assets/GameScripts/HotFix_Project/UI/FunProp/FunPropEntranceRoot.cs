/*
 * On Awake, collects the Police, Mercy and Protect entrances found among the direct children.
 * While enabled, a coroutine asks every collected entrance to refresh its status once a second.
 * RefreshOpenStatus separately shows or hides each entrance's object, depending on whether
 * FunPropMgr reports its prop type open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FunPropEntranceRoot : MonoBehaviour
{
    private Transform _transform;

    /// <summary>
    /// Filled once in Awake in child order. Children with other names are skipped.
    /// </summary>
    private List<FunPropEntrance> _entranceList = new List<FunPropEntrance>();

    #region 初始化与注册
    private void Awake()
    {
        InitUI();
    }

    /// <summary>
    /// 注册表现组件
    /// </summary>
    private void InitUI()
    {
        _transform = transform;
        for (int i = 0; i < _transform.childCount; i++)
        {
            var child = _transform.GetChild(i);

            switch (child.name)
            {
                case "Police":
                    _entranceList.Add(child.GetComponent<FunPropEntrance_Police>());
                    break;
                case "Mercy":
                    _entranceList.Add(child.GetComponent<FunPropEntrance_Mercy>());
                    break;
                case "Protect":
                    _entranceList.Add(child.GetComponent<FunPropEntrance_Protect>());
                    break;
            }
        }
    }
    #endregion

    private void OnEnable()
    {
        // Each enable starts a new refresh loop on this component.
        StartCoroutine(SetupStatusEachSecond());
    }

    IEnumerator SetupStatusEachSecond()
    {
        // Skips one frame before the first refresh pass.
        yield return null;

        while (true)
        {
            for (int i = 0; i < _entranceList.Count; i++)
            {
                _entranceList[i].SetStatus();
            }

            // Waits one second between passes. The loop never exits by itself and ends only when
            // the coroutine stops.
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// 特殊道具开启状态满足，刷来新显示状态
    /// </summary>
    public void RefreshOpenStatus()
    {
        for (int i = 0; i < _entranceList.Count; i++)
        {
            // Uses each entrance's Type, which the entrance sets in its own OnAwake.
            bool isOpen = MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(_entranceList[i].Type, false);

            // Toggles the object only when its active state differs from the open flag.
            if (isOpen != _entranceList[i].CachedGameObject.activeSelf)
            {
                _entranceList[i].CachedGameObject.SetActive(isOpen);
            }
        }
    }
}
