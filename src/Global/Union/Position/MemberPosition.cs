using XLua;
using UnityEngine;

[Hotfix]
public class MemberPosition : PositionBase
{
    /// <summary>
    /// Base rank settings: a member can quit but cannot approve, modify or recruit, and no handle
    /// tips are shown. Every action check returns false for every input.
    /// </summary>
    public MemberPosition() : base()
    {
        Type = UnionMemberType.Member;
        IsCanApprove = false;
        IsCanModify = false;
        IsCanQuit = true;
        IsShowHandleTips = false;
        IsRecruit = false;
        Name = Language.GetText("union.MemberType.Member");
        Color = new Color32(189, 87, 11, 255);
        // The sprite index is one less than the enum value, as in the other positions.
        Sprite = (int)Type - 1;
    }

    public override bool Post(UnionMemberType operatorType)
    {
        return false;
    }

    public override bool Demation(UnionMemberType operatorType)
    {
        return false;
    }

    public override bool Fire(UnionMemberType operatorType)
    {
        return false;
    }

    public override bool Transfer(UnionMemberType operatorType)
    {
        return false;
    }
}
