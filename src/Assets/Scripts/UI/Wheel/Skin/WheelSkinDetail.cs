/*
 * Holds one owned wheel skin, turning a remaining-seconds count into an absolute local expiry
 * timestamp at construction; -1 marks a skin that never expires.
 */
using UnityEngine;

/****
 * 用户皮肤数据
 ***/
public class WheelSkinDetail
{
    /// <summary>
    /// 没有时间限制的skin
    /// </summary>
    private const int NoTimeLimitFlag = -1;

    /// <summary>
    /// 新皮肤
    /// </summary>
    public bool isNew;

    /// <summary>
    /// leftSecond counts from now: with LocalTimeStamp 1000 and leftSecond 3600, ExpireTimestamp
    /// becomes 4600.
    /// </summary>
    public WheelSkinDetail(int id,int leftSecond = NoTimeLimitFlag,bool newSkin = false)
    {
        Id = id;
        isNew = newSkin;
        //check 转轮的剩余时间
        ExpireTimestamp = leftSecond != NoTimeLimitFlag ? NewDays.LocalTimeStamp + leftSecond : NoTimeLimitFlag;
    }

    public int Id { get; private set; }
    /// <summary>
    /// 过期时间戳 单位:s
    /// </summary>
    public long ExpireTimestamp { get; private set; }

    /// <summary>
    /// 有无剩余时间
    /// </summary>
    public bool HasTimeLimit()
    {
        return NoTimeLimitFlag != ExpireTimestamp;
    }
    /// <summary>
    /// 剩余时间显示字符串
    /// </summary>
    public string LeftTimeText()
    {
        // Remaining seconds are recomputed from the current local timestamp on each call; for
        // unlimited skins this difference is negative, so it only makes sense when HasTimeLimit is
        // true.
        return string.Format(Language.GetText("WheelSkin.LeftTime"), Utils.GetLeftTimeStringRoughly((int)(ExpireTimestamp - NewDays.LocalTimeStamp)));
    }
}
