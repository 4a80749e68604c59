/*
 * Super wheel version of the wheel rotation: the slot count comes from the current wheel type's
 * config, material effects are turned off, and spin start and finish are broadcast as energy and
 * status events.
 */
using DG.Tweening;
using UnityEngine;
using XLua;

[Hotfix]
public class SuperWheelRotate : WheelRotate
{
    protected override void InitItemCount()
    {
        _indexNum = (int)Global.superWheelConfigs.CurrentWheelTypeItemCount;
    }

    /// <summary>
    /// With perAngle 45, index 2 gives initialAngle + 270; a negative index picks a random
    /// whole-slot angle without initialAngle.
    /// </summary>
    public override float GetAngle(int index)
    {
        return index >= 0
            ? initialAngle + (360 - index * perAngle) % 360
            : 360f / _indexNum * Random.Range(0, _indexNum);
    }

    protected override void SetMaterialEffect(float percent)
    {
    }

    protected override void CustomEvent()
    {
        base.CustomEvent();
        // Announces the stored remaining count minus one as the spin starts.
        EventCenter.Invoke(EventName.SuperWheelEnergyChange, Global.wheelData.superWheelData.remainSpinCount - 1);
        EventCenter.Invoke(EventName.SuperWheelAniStatusChange, SuperWheelAniStatus.Rotate);
    }

    protected override void OnRotateFinish()
    {
        base.OnRotateFinish();
        EventCenter.Invoke(EventName.SuperWheelAniStatusChange, SuperWheelAniStatus.RotateFinish);
    }
}
