/*
 * Acts as the base button for one fun prop. Awake wires the "Icon" button, "Num" text and "Name"
 * visibility from the direct children, then calls OnAwake so subclasses can set Type and finish
 * setup. SetStatus, called from outside, reads the prop data from FunPropMgr and updates the
 * count. It calls the matching SetStatus_ hook only when the status changed. Clicks go to the
 * OnClick_ hooks using the last stored status. The base status hooks only toggle the "UsingEffect"
 * child, and the base click hooks do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FunPropEntrance : MonoBehaviour
{
    protected Transform _transform;
    private Text _propNumText;
    protected FunPropData _data;
    /// <summary>
    /// Holds the last status applied. SetStatus compares against it so hooks run only on a change,
    /// and OnClick reads it.
    /// </summary>
    private FunPropStatus _currentStatus;
    private GameObject _usingEffectGO;

	public GameObject CachedGameObject { get; protected  set; }
	public FunPropType Type { get; protected set; }

    protected virtual void OnAwake()
    {   
        // Relies on _transform, which InitUI sets before Awake calls this method.
        _usingEffectGO = _transform.FindChild("UsingEffect").gameObject;
    }

    protected virtual void SetStatus_NotInUse()
    {
        SwitchUsingEffect(false);
    }
    protected virtual void SetStatus_Using()
    {
        SwitchUsingEffect(true);
    }
    protected virtual void SetStatus_BeUsed()
    {
        SwitchUsingEffect(true);
    }
    protected virtual void SetStatus_Unavailable()
    {
        SwitchUsingEffect(false);
    }

    protected virtual void OnClick_NotInUse()
    {
    }
    protected virtual void OnClick_Using()
    {
    }
    protected virtual void OnClick_BeUsed()
    {
    }
    protected virtual void OnClick_Unavailable()
    {
    }

    #region 初始化与注册
    private void Awake()
    {
        // InitUI must run before OnAwake, because the OnAwake overrides look up children through
        // _transform.
        CachedGameObject = gameObject;

        // 注册按钮函数
        InitUI();

        OnAwake();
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
                case "Icon":
                    child.GetComponent<Button>().onClick.AddListener(OnClick);
                    break;
                case "Num":
                    _propNumText = child.GetComponent<Text>();
                    break;
                case "Name":
                    // The name label is hidden in the international version.
                    child.gameObject.SetActive(!Global.IsInternationalVersion);
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// 根据当前FunProp的状态设置提示语、图标
    /// </summary>
    public void SetStatus()
    {
        // For a closed prop nothing is touched: the count text and stored status keep their
        // previous values.
        if (!MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(Type, false))
        {
            return;
        }
        _data = MonoSingleton<FunPropMgr>.Instance.GetFunPropData(Type);
        // The count is refreshed on every call, even when the status has not changed.
        _propNumText.text = _data.ItemNum.ToString();

        FunPropStatus curStatus = _data.Status;
        if (_currentStatus == curStatus)
        {
            return;
        }

        _currentStatus = curStatus;
        switch (_currentStatus)
        {
            case FunPropStatus.NotInUse:
                SetStatus_NotInUse();
                break;
            case FunPropStatus.Using:
                SetStatus_Using();
                break;
            case FunPropStatus.BeUsed:
                SetStatus_BeUsed();
                break;
            case FunPropStatus.Unavailable:
                SetStatus_Unavailable();
                break;
        }
    }

    /// <summary>
    /// Dispatches on the status stored by the last SetStatus, not on fresh data.
    /// </summary>
    private void OnClick()
    {
        switch (_currentStatus)
        {
            case FunPropStatus.NotInUse:
                OnClick_NotInUse();
                break;
            case FunPropStatus.Using:
                OnClick_Using();
                break;
            case FunPropStatus.BeUsed:
                OnClick_BeUsed();
                break;
            case FunPropStatus.Unavailable:
                OnClick_Unavailable();
                break;
        }
    }

    private void SwitchUsingEffect(bool active)
    {
        // Calls SetActive only when the state actually differs.
        if (active != _usingEffectGO.activeSelf)
        {
            _usingEffectGO.SetActive(active);
        }
    }
}
