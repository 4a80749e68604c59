/*
 * Runs a forced tutorial step: once the skill selector is active, a check-style finger points at
 * the first child of option 6 while the mask is off. Listening for "AttackSelect" lets the
 * player's choice end the guide at any point. Exit removes that listener.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;


public class AttackFriendsGuide : ForceGuideBase
{
    public AttackFriendsGuide():base(GuideID.AttackFriend)
    {
    }

    protected override IEnumerator MainGuide()
    {
        // This is registered before the guide starts, so an "AttackSelect" event at any step calls
        // Exit.
        EventCenter.AddListener("AttackSelect",OnClose);
        yield return Guide();
        yield return base.MainGuide();
    }

    public override void Exit()
    {
        EventCenter.RemoveListener("AttackSelect", OnClose);
        base.Exit();
    }

    void OnClose(object obj)
    {
        Exit();
    }

    IEnumerator Guide()
    {
        // If pet 6 can't use its skill, the guide ends before it is reported or shown.
        if (false == PetMgr.Instance.GetData(6).CanUseSkill)
        {
            Exit();
            yield break;
        }
        GuideMgr.Instance.ReportGuide(GuideID.AttackFriend);
        yield return WaitForTime(0.5f);
        
        yield return WaitForUISkillActive();
        yield return WaitForTime(0.5f);
        Transform trans = UISkillSelector.GetOptionByID(6);
        if (null == trans)
        {
            Exit();
            yield break;
        }
        // The highlight target is the option's first child. If that child isn't a RectTransform,
        // the cast gives null.
        trans = trans.GetChild(0);
        // The mask is hidden while the finger is shown outside it, and turned back on after the
        // finger step finishes.
        SetMaskActive(false);
        GuideMgr.Instance.SetTarget(GuideTargetID.SelectSharkSkill, trans as RectTransform);
        yield return ShowFingerOutMask(GuideTargetID.SelectSharkSkill, string.Empty, fingerType: GuideMgr.TYPE_CHECK);
        SetMaskActive(true);
    }

    IEnumerator WaitForUISkillActive()
    {
        // This polls once per frame until the selector becomes active. It has no timeout.
        while (true)
        {
            if (UISkillSelector.active)
            {
                break;
            }
            yield return 0;
        }
    }
}
