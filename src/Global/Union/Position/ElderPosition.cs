/*
 * Elder rank settings: the elder may approve, quit and recruit but not modify, and handle tips are
 * shown. The overrides allow posting and firing only for Member, and never demotion or transfer.
 */
using XLua;
using UnityEngine;

[Hotfix]
public class ElderPosition : PositionBase
{
    public ElderPosition() : base()
    {
        Type = UnionMemberType.Elder;
        IsCanApprove = true;
        IsCanModify = false;
        IsCanQuit = true;
        IsShowHandleTips = true;
        IsRecruit = true;
        Name = Language.GetText("union.MemberType.Elder");
        Color = new Color32(255, 102, 17, 255);
        Sprite = (int)Type - 1;
    }

    public override bool Post(UnionMemberType operatorType)
    {
        // Member is the only type that passes.
        return (operatorType == UnionMemberType.Member);
    }

    public override bool Demation(UnionMemberType operatorType)
    {
        // Always false, whatever type is given.
        return false;
    }

    public override bool Fire(UnionMemberType operatorType)
    {
        // Member is the only type that passes.
        return (operatorType == UnionMemberType.Member);
    }

    public override bool Transfer(UnionMemberType operatorType)
    {
        return false;
    }
}
