/*
 * Deputy rank settings: the deputy may approve, modify, quit and recruit, and handle tips are
 * shown. The overrides allow posting for types above Deputy, demotion only for Elder, firing only
 * for Member, and never transfer.
 */
using UnityEngine;
using XLua;

[Hotfix]
public class DeputyPosition : PositionBase
{
    public DeputyPosition() : base()
    {
        Type = UnionMemberType.Deputy;
        IsCanApprove = true;
        IsCanModify = true;
        IsCanQuit = true;
        IsShowHandleTips = true;
        IsRecruit = true;
        Name = Language.GetText("union.MemberType.Deputy");
        Color = new Color32(52, 99, 187, 255);
        Sprite = (int)Type - 1;
    }

    public override bool Post(UnionMemberType operatorType)
    {
        // Uses the same ordering test as the chief, so any type ranked above Deputy passes.
        return operatorType > UnionMemberType.Deputy;
    }

    public override bool Demation(UnionMemberType operatorType)
    {
        // Elder is the only type that passes.
        return (operatorType == UnionMemberType.Elder);
    }

    public override bool Fire(UnionMemberType operatorType)
    {
        return (operatorType == UnionMemberType.Member);
    }

    public override bool Transfer(UnionMemberType operatorType)
    {
        // Always false, whatever type is given.
        return false;
    }
}
