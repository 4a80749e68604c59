/*
 * Points a finger at the octopus pet's skill option and reports the guide, exiting early when the
 * pet has no data, cannot use its skill, or has no option in the skill selector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UseOctopusGuide : ForceGuideBase
{
    public UseOctopusGuide() : base(GuideID.Usectopus){ }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        PetData data = PetMgr.Instance.GetData(PetID.octopus);
        if (data == null || !data.CanUseSkill)
        {
            Exit();
        }
        else
        {
            Transform target = UISkillSelector.GetOptionByID(PetID.octopus);
            if (target == null)
            {
                Exit();
            }
            else
            {
                // The finger target is the option's first child, not the option itself.
                target = target.GetChild(0);
                GuideMgr.Instance.SetTarget(GuideTargetID.PetOctopus, target, GuideTargetType.UI);
                // The mask is hidden for the out-of-mask finger step and restored before
                // reporting.
                SetMaskActive(false);
                yield return ShowFingerOutMask(GuideTargetID.PetOctopus, "PetGuide_EnergyEnough4Octopus.mp3");
                SetMaskActive(true);
                GuideMgr.Instance.ReportGuide(this._type);
            }
        }
    }
}
