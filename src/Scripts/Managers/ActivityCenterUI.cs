/*
 * Singleton view that builds activity buttons from the activity manager's outer and inner data
 * lists. Initialize loads and instantiates the prefab when no instance exists. Awake registers the
 * instance, follows the play-UI visibility value and rebuilds the buttons on the data-ready event,
 * or at once if data already arrived. Buttons are keyed by activity id, parented by position,
 * ordered by the order field, and given a subclass chosen by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivityCenterUI : MonoBehaviour
{
    public static ActivityCenterUI Instance { get; private set; }

    [SerializeField]
    private ActivityListSwitch _actSwitch;
    [SerializeField]
    private RectTransform _outerActRectTrans;
    [SerializeField]
    private RectTransform _innerActRectTrans;
    [SerializeField]
    private GameObject _actBtnPrefab;

    private Dictionary<string, ActButtonBase> _actBtnDict = new Dictionary<string, ActButtonBase>();

    public bool isInit { get; private set; }
    public bool IsVisible { get; private set; }
    public bool IsInnerActShow { get { return _actSwitch.IsOpen; } }
    public Transform ActSwitchTrans { get { return _actSwitch.transform; } }

    public static IEnumerator Initialize()
    {
        // The new object's own Awake assigns Instance.
        if (Instance == null)
        {
            var request = GameAssets.LoadAsync<GameObject>("ActivityCenter/UI_ActivityCenter");
            yield return request;
            Instantiate(request.asset as GameObject).name = "UI_ActivityCenter";
        }
    }

    private void Awake()
    {
        Instance = this;
        IsVisible = GameStateMgr.Instance.UIPlayVisible.Value;
        // These subscriptions are undone in OnDestroy.
        GameStateMgr.Instance.UIPlayVisible.OnValueChanged += SetVisible;
        EventCenter.AddListener("ActivityDataReady", OnActivityDataReady);
        // Covers data that arrived before this object existed, whose event it would have missed.
        if (MonoSingleton<ActivityCenterMgr>.Instance.isDataBack)
        {
            OnActivityDataReady(null);
        }
    }

    private void OnDestroy()
    {
        GameStateMgr.Instance.UIPlayVisible.OnValueChanged -= SetVisible;
        EventCenter.RemoveListener("ActivityDataReady", OnActivityDataReady);
    }

    private void OnActivityDataReady(object args)
    {
        // A rebuild destroys and recreates every button, then initialises the switch and marks the
        // view ready.
        foreach (var btn in _actBtnDict.Values)
        {
            Destroy(btn.gameObject);
        }
        _actBtnDict.Clear();
        foreach (var data in MonoSingleton<ActivityCenterMgr>.Instance.GetOuterActDataList())
        {
            InsertActButton(data);
        }
        foreach (var data in MonoSingleton<ActivityCenterMgr>.Instance.GetInnerActDataList())
        {
            InsertActButton(data);
        }
        _actSwitch.Init();
        isInit = true;
    }

    public void InsertActButton(ActivityData data)
    {
        // A repeated id only refreshes the existing button.
        if (_actBtnDict.ContainsKey(data.id))
        {
            RefreshActBtn(data.id);
            return;
        }
        // Only InnerActList goes into the inner list; every other position goes into the outer
        // one.
        RectTransform parent = data.position == ActivityType.InnerActList ? _innerActRectTrans : _outerActRectTrans;
        GameObject go = Instantiate(_actBtnPrefab, parent, false);
        go.name = data.id;
        var btn = (ActButtonBase)go.AddComponent(GetActBtnType(data.id));
        btn.actData = data;
        _actBtnDict[data.id] = btn;

        // The index counts buttons under the same parent with a lower order. Existing orders 1, 3
        // and 5 with a new order of 4 give index 2. Equal orders are not counted, so a new button
        // sits before those sharing its order.
        int index = 0;
        foreach (var other in _actBtnDict.Values)
        {
            if (other != btn && other.transform.parent == parent && other.actData.order < data.order)
            {
                index++;
            }
        }
        go.transform.SetSiblingIndex(index);
        btn.SetBtnContent();
        btn.UpdateRedPoint();
    }

    private static Type GetActBtnType(string actID)
    {
        // Ids without a dedicated subclass use the base button.
        switch (actID)
        {
            case "task":
                return typeof(TaskActBtn);
            case "unlock":
                return typeof(FucUnlockActBtn);
            case "box":
                return typeof(OnlineBoxActBtn);
            case "vip":
                return typeof(PrivilegeActBtn);
            default:
                return typeof(ActButtonBase);
        }
    }

    public void RefreshActBtn(string actID)
    {
        ActButtonBase btn;
        if (_actBtnDict.TryGetValue(actID, out btn))
        {
            btn.SetBtnContent();
            btn.UpdateRedPoint();
        }
        // The switch's red point is updated even when the id has no button.
        _actSwitch.UpdateRedPoint();
    }

    public RectTransform GetActBtnRectTrans(string actID)
    {
        ActButtonBase btn;
        // Returns null for an unknown id.
        return _actBtnDict.TryGetValue(actID, out btn) ? btn.transform as RectTransform : null;
    }

    private void SetVisible(bool visible)
    {
        IsVisible = visible;
        if (!visible)
        {
            // Hiding also collapses the inner list, and the change is broadcast either way.
            _actSwitch.HideInnerActListOnDisable();
        }
        EventCenter.Invoke("OnActivityCenterVisiableChange", visible);
    }
}
