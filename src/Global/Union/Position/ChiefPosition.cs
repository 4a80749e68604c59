/*
 * Chief rank settings: the chief may approve, modify, quit and recruit, but no handle tips are
 * shown. The four overrides answer, for a given member type, whether post, demote, fire or
 * transfer applies, based on enum comparisons.
 */
using XLua;
using UnityEngine;

[Hotfix]
public class ChiefPosition : PositionBase
{
    public ChiefPosition() : base()
    {
        Type = UnionMemberType.Chief;
        IsCanApprove = true;
        IsCanModify = true;
        IsCanQuit = true;
        IsShowHandleTips = false;
        IsRecruit = true;
        Name = Language.GetText("union.MemberType.Chief");
        Color = new Color32(198, 26, 195, 255);
        // The sprite index is one less than the enum value of the type.
        Sprite = (int)Type - 1;
    }

    public override bool Post(UnionMemberType operatorType)
    {
        // True only for types ordered above Deputy in the enum.
        return operatorType > UnionMemberType.Deputy;
    }

    public override bool Demation(UnionMemberType operatorType)
    {
        // Member is excluded explicitly, and Deputy and anything ordered above it pass.
        return (operatorType != UnionMemberType.Member && operatorType >= UnionMemberType.Deputy);
    }

    public override bool Fire(UnionMemberType operatorType)
    {
        return (operatorType == UnionMemberType.Member);
    }

    public override bool Transfer(UnionMemberType operatorType)
    {
        // Transfer is allowed only for Deputy.
        return (operatorType == UnionMemberType.Deputy);
    }
}
