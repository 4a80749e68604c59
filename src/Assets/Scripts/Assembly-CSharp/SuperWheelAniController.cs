/*
 * Switches the super wheel's Animator between states in response to the SuperWheelAniStatusChange
 * event. It subscribes on Awake and unsubscribes on OnDestroy, and each status received sets one
 * named trigger.
 */
using UnityEngine;
using UnityEngine.Events;
using XLua;

public class SuperWheelAniController : MonoBehaviour
{
    public Animator animator;

    private void Awake()
    {
        EventCenter.AddListener("SuperWheelAniStatusChange", new UnityAction<object>(this.SuperWheelStatusChange));
    }

    private void OnDestroy()
    {
        // A new delegate built from the same method and target compares equal to the registered
        // one, so this removes the Awake listener.
        EventCenter.RemoveListener("SuperWheelAniStatusChange", new UnityAction<object>(this.SuperWheelStatusChange));
    }

    private void SuperWheelStatusChange(object status)
    {
        // The payload must be a boxed int; any other type throws InvalidCastException here.
        SuperWheelAniStatus superWheelAniStatus = (SuperWheelAniStatus)((int)status);
        SuperWheelAniStatus superWheelAniStatus2 = superWheelAniStatus;
        // Status values not listed set no trigger. HideEvnt maps to the "Hide" trigger, and the
        // trigger name is turned into an ID before SetTrigger.
        switch (superWheelAniStatus2)
        {
            case SuperWheelAniStatus.Show:
                this.animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Show"));
                break;
            case SuperWheelAniStatus.HideEvnt:
                this.animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Hide"));
                break;
            case SuperWheelAniStatus.Loop:
                this.animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Loop"));
                break;
            case SuperWheelAniStatus.Rotate:
                this.animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Rotate"));
                break;
            case SuperWheelAniStatus.RotateFinish:
                this.animator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("RotateFinish"));
                break;
        }
    }
}
