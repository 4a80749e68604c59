/*
 * Task-list activity button that reveals its AttachingPoint child with a scale-in animation one
 * second after the activity center becomes visible. The point is hidden again when the center or
 * the button hides. Visibility arrives through OnActivityCenterVisiableChange, subscribed only
 * while the button is enabled, and through OnShow and OnHide.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class TaskActBtn : ActButtonBase
{
    private Transform _attachingPointTrans;
    private Coroutine _activeAttachingPointCoroutine;
    public Transform AttachingPointTrans
    {
        get { return _attachingPointTrans; }
    }

    protected override void OnAwake()
    {
        // The point starts hidden and appears only through SetupAttachingPointVisible.
        _attachingPointTrans = transform.Find("AttachingPoint").transform;
        _attachingPointTrans.gameObject.SetActive(false);
    }

    protected override void OnActBtnEnable()
    {
        base.OnActBtnEnable();
        EventCenter.AddListener(EventName.OnActivityCenterVisiableChange, (SetupAttachingPointVisible));
    }
    protected override void OnActBtnDisEnable()
    {
        base.OnActBtnDisEnable();
        EventCenter.RemoveListener(EventName.OnActivityCenterVisiableChange, (SetupAttachingPointVisible));
    }

    public override void UpdateRedPoint()
    {
        // The red point follows the activity center's task-list entry state, not this button's own
        // data.
        actData.IsNotice = MonoSingleton<ActivityCenterMgr>.Instance.IsEntryRedPoint(ActivityType.TaskList);
        redPointGo.SetActive(actData.IsNotice);
    }

    public override void OnShow()
    {
        base.OnShow();
        if(ActivityCenterUI.Instance.IsVisible)
        {
            SetupAttachingPointVisible(true);
        }
    }
    public override void OnHide()
    {
        base.OnHide();
        SetupAttachingPointVisible(false);
    }

    /// <summary>
    /// The event argument must be a bool. Hiding stops a pending reveal so it cannot appear after
    /// the one-second wait. Showing starts a reveal only if none is running, so repeated show calls
    /// do not stack.
    /// </summary>
    public void SetupAttachingPointVisible(object args)
    {
        var bValue = (bool)args;
        if (null != _attachingPointTrans)
        {
            if (false == bValue)
            {
                if(IsActivingAttachingPoint)
                {
                    StopCoroutine(_activeAttachingPointCoroutine);
                    IsActivingAttachingPoint = false;
                }
                _attachingPointTrans.gameObject.SetActive(false);
                return;
            }


            if(false == IsActivingAttachingPoint)
                _activeAttachingPointCoroutine = StartCoroutine(ToActiveAttachingPoint());
        }
    }


    private bool bActivingAttachingPoint;
    public bool IsActivingAttachingPoint
    {
        get { return bActivingAttachingPoint; }
        private set { bActivingAttachingPoint = value; }
    }
    IEnumerator ToActiveAttachingPoint()
    {
        IsActivingAttachingPoint = true;
        yield return new WaitForSeconds(1);
        _attachingPointTrans.gameObject.SetActive(true);
        // Earlier tweens on the transform are killed before the scale restarts from (0,1,0) and
        // grows to full size over 0.3 seconds.
        DOTween.Kill(_attachingPointTrans, false);
        _attachingPointTrans.localScale = new Vector3(0, 1, 0);
        _attachingPointTrans.DOScale(Vector3.one, 0.3f);
        var tip = _attachingPointTrans.GetComponentInChildren<MainMissionTips>();
        if(null != tip)
        {
            tip.OnAttachingPointActive();
        }
        IsActivingAttachingPoint = false;
    }
}
