/*
 * Static shortcuts that show puzzle-related top tips, each for 2 seconds. Every text comes from a
 * Language key, except one that is looked up by a server error code.
 */
using UnityEngine;

public class UIPuzzleTopTip
{
    #region  拼拼乐的TopTip

    /// <summary>
    /// 腾讯分享成功
    /// </summary>
    public static void TencentCallBackSuccess()
    {
        TopTip.Show(Language.GetText("Tencent.share.Succ"), 2.0f);
    }

    /// <summary>
    /// 不是腾讯正式用户
    /// </summary>
    public static void NotOfficNotice()
    {
        // Unlike the others, this message comes from the error-code table rather than from a
        // Language key.
        TopTip.Show(ErrorCodeHelper.GetErrorMessage(123003), 2.0f);
    }

    /// <summary>
    /// 发送碎片成功
    /// </summary>
    public static void SendPuzzleSussecc()
    {
        TopTip.Show(Language.GetText("UI.Puzzle.SentToptip"), 2.0f);
    }

    /// <summary>
    /// 邀请失败
    /// </summary>
    public static void InviteFail()
    {
        TopTip.Show(Language.GetText("Tencent.invite.fail"), 2.0f);
    }

    /// <summary>
    /// 自己获得碎片数量达到上限（无法重复获得）
    /// </summary>
    public static void GetPuzzlesAtLimitMySelf()
    {
        TopTip.Show(Language.GetText("UI.Puzzle.GetPuzzlesAtLimitMySelf"), 2.0f);
    }

    #endregion
}
