/*
 * Orders targets by attackCount descending, then starNum descending; counts 3 and 5 put the 5
 * first.
 */
using System.Collections.Generic;

public class AttackTargetDataComparer : IComparer<AttackTargetData>
{
    public int Compare(AttackTargetData x, AttackTargetData y)
    {
        if (x.attackCount != y.attackCount)
        {
            return y.attackCount.CompareTo(x.attackCount);
        }
        return y.starNum.CompareTo(x.starNum);
    }
}
