/*
 * Normalises rotation angles and clamps speeds to configured limits.
 */
using System;

using UnityEngine;

public class UnionCompetitionFrameUtil
{
    /// <summary>
    /// 将角色角度修正到0-360度
    /// </summary>
    public static int RectifyRotation(int rot)
    {
        // For example, -90 becomes 270; inputs below -360 still come out negative.
        return (rot + 360) % 360;
    }

    /// <summary>
    /// 修正速度
    /// </summary>
    public static long RectifySpeed(long speed)
    {    
        return Math.Max(UnionCompetitionFrameConst.SpeedMin, Math.Min(UnionCompetitionFrameConst.SpeedMax, speed));        
    }
}
