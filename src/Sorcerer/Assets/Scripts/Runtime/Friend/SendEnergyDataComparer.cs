/*
 * Orders claimable entries first, then sendable ones, then by friend star from highest down;
 * comparing y to x gives the descending order.
 */
using System.Collections.Generic;

public class SendEnergyDataComparer : IComparer<FriendSendEnergyData>
{
    public int Compare(FriendSendEnergyData x, FriendSendEnergyData y)
    {
        if (x.canClaim != y.canClaim)
        {
            return y.canClaim.CompareTo(x.canClaim);
        }
        if (x.canSend != y.canSend)
        {
            return y.canSend.CompareTo(x.canSend);
        }
        return y.FriendData.star.CompareTo(x.FriendData.star);
    }
}
