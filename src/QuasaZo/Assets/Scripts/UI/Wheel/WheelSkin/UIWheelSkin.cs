/*
 * Window for choosing and equipping a wheel skin. It creates one item per skin when it awakes. On
 * every open it fills the items from WheelSkinMgr, unlocked skins first and then locked ones.
 * While enabled it follows the selection that items broadcast on OnSelectedWheelIcon. The Use
 * button equips the selected skin only after WheelSkinMgr has cached it behind a loading screen,
 * then closes this window and the profile window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using XLua;
using pb;

public class UIWheelSkin : UIWin
{
    [SerializeField]
    private GameObject _itemPrefab;
    [SerializeField]
    private Transform _itemParentTrans;

    [SerializeField]
    private Button _changeButton;

    private WheelSkinData _data;
    /// <summary>
    /// Selected skin id, which differs from the equipped one until Use succeeds.
    /// </summary>
    private int _currentId;

    private List<UIWheelSkinItem> _itemList = new List<UIWheelSkinItem>();

    // Use this for initialization
    protected override void OnAwake()
    {
        base.OnAwake();
        _data = MonoSingleton<WheelSkinMgr>.Instance.skinData;

        Transform ContainerTransform = transform.FindChild("Container");

        Button closeButton = ContainerTransform.FindChild("Head/Close").GetComponent<Button>();
        closeButton.onClick.AddListener(() =>
        {
            Close(null);
        });
        _changeButton = ContainerTransform.FindChild("Use").GetComponent<Button>();
        _changeButton.onClick.AddListener(OnClickChangeWheel);
        LoadItems();
    }

    /// <summary>
    /// The number of items is fixed here from TotalCount; SetItems only reuses these objects.
    /// </summary>
    private void LoadItems()
    {
        for (int i = 0, max = _data.TotalCount; i < max; i++)
        {
            Transform itemTransform = Instantiate(_itemPrefab).transform;
            itemTransform.SetParent(_itemParentTrans, false);
            _itemList.Add(itemTransform.GetComponent<UIWheelSkinItem>());
        }
    }

    /// <summary>
    /// Listening only while enabled keeps a hidden window from reacting to item clicks.
    /// </summary>
    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        EventCenter.AddListener("OnSelectedWheelIcon", new UnityAction<object>(OnSelected));
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("OnSelectedWheelIcon", new UnityAction<object>(OnSelected));
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _currentId = MonoSingleton<WheelSkinMgr>.Instance.GetCurrentId();
        SetItems();
        SetupButtonStatus();
    }

    /// <summary>
    /// Unlocked skins fill the first slots and locked ids the rest, offset by the unlocked count:
    /// with 3 unlocked, i = 3 shows lockList[0]. Slots past TotalCount are hidden.
    /// </summary>
    private void SetItems()
    {
        for (int i = 0, max = _itemList.Count; i < max; i++)
        {
            if (i >= _data.TotalCount)
            {
                _itemList[i].gameObject.SetActive(false);
                continue;
            }
            _itemList[i].gameObject.SetActive(true);
            if (i < _data.unlockList.Count)
            {
                _itemList[i].SetItem(_data.unlockList[i], _currentId == _data.unlockList[i].Id);
            }
            else
            {
                int id = _data.lockList[i - _data.unlockList.Count];
                _itemList[i].SetItem(id, _currentId == id);
            }
        }
    }

    /// <summary>
    /// The grey state follows whether the selection is the equipped skin.
    /// </summary>
    private void SetupButtonStatus()
    {
        GameObject changeButtonGO = _changeButton.gameObject;
        Utils.SetGreyStatusRecursively(changeButtonGO, !IsCurrentSkin());
    }

    private bool IsCurrentSkin()
    {
        return _currentId == MonoSingleton<WheelSkinMgr>.Instance.GetCurrentId();
    }

    private void OnSelected(object args)
    {
        // The payload is the clicked item's skin id.
        _currentId = (int)args;
        SetupButtonStatus();
    }

    private void OnClickChangeWheel()
    {
        // Equipping is refused for the equipped skin and while the carnival wheel is active.
        if (IsCurrentSkin())
        {
            TopTip.Show(Language.GetText("WheelSkin.isCurrentSkin"));
            return;
        }
        if (Wheel.IsCarnivalWheel)
        {
            TopTip.Show(Language.GetText("WheelSkin.isCarnival"));
            return;
        }
        // The loading screen stays up on the value Cache returns, and OnLoadWheelFinish receives
        // the load result.
        GameStateUtils.ActiveLoadingUntil(MonoSingleton<WheelSkinMgr>.Instance.Cache(_currentId, OnLoadWheelFinish));
    }

    private void OnLoadWheelFinish(bool isSuccess)
    {
        if (isSuccess)
        {
            CoroutineProxy.Start(Wheel.Instance.SwitchSkin(_currentId, null, 1));

            MonoSingleton<UIManager>.Instance.CloseWin(WinID.WheelSkinChange);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIProfile);
        }
        else
        {
            TopTip.Show(Language.GetText("WheelSkin.changeFail"));
        }
    }
}
