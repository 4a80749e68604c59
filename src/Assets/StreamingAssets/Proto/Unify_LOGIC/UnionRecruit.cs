/*
 * Rate-limits posting a union recruitment message to global chat, and handles a player tapping
 * such a message to join. Two limits apply: a cooldown between sends and a daily send count. Both
 * are cached in fields and persisted through UserPrefs under keys ending with today's local date.
 * The constructor also subscribes to the "OpenUnion" event. Applications to unions that need
 * approval are remembered in memory, so the same union is not applied to twice while this object
 * lives.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

public class UnionRecruit
{
    /// <summary>
    /// Minimum number of seconds between two sends, compared against NewDays.LocalTimeStamp.
    /// </summary>
    private const int PerSendMaxTime = 600;
    /// <summary>
    /// Maximum number of recruitment sends allowed per local day.
    /// </summary>
    private const int PerDayCanSendCount = 5;
    private List<int> _sendApplyUnionIdList;
    private long _lastSendTimeSecond;
    private int _sendCount;
    private string _unionRecruitSendCount;
    private string _unionRecruitSendLastTime;
    private Action OnSendRecruitMsgSucce;

    public UnionRecruit()
    {
        _sendApplyUnionIdList = new List<int>();
        _unionRecruitSendCount = "UnionRecruitSendCount";
        _unionRecruitSendLastTime = "UnionRecruitSendLastTime";
        EventCenter.AddListener("OpenUnion", new UnityAction<object>(OnOpenUnion));
    }

    public event Action OnSendRecruitMsgSucceEvent
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            OnSendRecruitMsgSucce += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            OnSendRecruitMsgSucce -= value;
        }
    }

    /// <summary>
    /// Enters the union screen unless the union main panel is already showing; the event payload is
    /// ignored.
    /// </summary>
    private void OnOpenUnion(object obj)
    {
        if (!MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel))
        {
            CoroutineProxy.Start(CSharpSingleton<UnionManager>.Instance.EnterUnion(0));
        }
    }

    /// <summary>
    /// A zero field doubles as "not loaded", so today's stored value is read from UserPrefs. A
    /// stored 0 leaves the field at 0, and the next call reads it again.
    /// </summary>
    private long GetlastSendTimeSecond()
    {
        if (_lastSendTimeSecond != 0L)
        {
            return _lastSendTimeSecond;
        }
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        _lastSendTimeSecond = UserPrefs.GetInt(_unionRecruitSendLastTime + today, 0);
        return _lastSendTimeSecond;
    }

    private void SaveLastSendTimeSecond(long nowTime)
    {
        _lastSendTimeSecond = nowTime;
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        UserPrefs.SetInt(_unionRecruitSendLastTime + today, (int)_lastSendTimeSecond);
    }

    /// <summary>
    /// Same lazy load for the daily count, using the same zero-means-unloaded rule.
    /// </summary>
    private int GetSendCount()
    {
        if (_sendCount != 0)
        {
            return _sendCount;
        }
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        _sendCount = UserPrefs.GetInt(_unionRecruitSendCount + today, 0);
        return _sendCount;
    }

    private void SaveSendCount(int count)
    {
        _sendCount = count;
        string today = DateTime.Now.ToString("yyyy-MM-dd");
        UserPrefs.SetInt(_unionRecruitSendCount + today, _sendCount);
    }

    /// <summary>
    /// The cooldown is checked first, then the daily cap. For example, with a last send at 1000 and
    /// now at 1500, 500 &lt; 600 rejects the send, while at 1600 it passes. Time and count are
    /// saved before the chat send, and the +1 relies on GetSendCount having just loaded _sendCount.
    /// </summary>
    public void SendRecruitMsgToGlobalChat()
    {
        if (NewDays.LocalTimeStamp - GetlastSendTimeSecond() < PerSendMaxTime)
        {
            TopTip.Show(string.Format(Language.GetText("union.recruit.tips.frequently", true), 10), 2f, null);
            return;
        }
        if (GetSendCount() >= PerDayCanSendCount)
        {
            TopTip.Show(string.Format(Language.GetText("union.recruit.tips.Morethan", true), PerDayCanSendCount), 2f, null);
            return;
        }
        SaveLastSendTimeSecond(NewDays.LocalTimeStamp);
        SaveSendCount(_sendCount + 1);
        CSharpSingleton<AdditionalChatMgr>.Instance.SendUnionRecruit(MyChatMgr.RoomType.Global);
        TopTip.Show(Language.GetText("union.recruit.tips.sendFinish", true), 2f, null);
        if (OnSendRecruitMsgSucce != null)
        {
            OnSendRecruitMsgSucce();
        }
    }

    public void JoinUnionFromGlobalChat(ExtraInfo info)
    {
        // Rejects a join when the player is already in a union, when the feature is locked, or
        // when the member count is at or above the level's maxMember (30 of 30 counts as full).
        UnionRecruitExtra extra = (UnionRecruitExtra)info;
        if (CSharpSingleton<UnionManager>.Instance.IsJoinUnion)
        {
            TopTip.Show(Language.GetText("union.recruit.tips.stay", true), 2f, null);
            return;
        }
        if (!CSharpSingleton<UnionManager>.Instance.IsUnLock())
        {
            TopTip.Show(Language.GetText("union.recruit.tips.nounlock", true), 2f, null);
            return;
        }
        pb.FamilyLevelConfig levelConfig = CSharpSingleton<UnionConfig>.Instance.GetUnionLevelConfigByLevel(extra.Level);
        if (extra.Count >= levelConfig.maxMember)
        {
            TopTip.Show(Language.GetText("union.recruit.tips.fullMember", true), 2f, null);
            return;
        }
        // For NeedApprove or NotAllow, each union id is applied to once per object lifetime; the
        // id is recorded right after ApplyJoinUnion without waiting on any result here. Other
        // approval types apply and close the chat window instead.
        if (extra.ApproveType == UnionApproveType.NeedApprove || extra.ApproveType == UnionApproveType.NotAllow)
        {
            if (_sendApplyUnionIdList.Contains(extra.UnionId))
            {
                TopTip.Show(Language.GetText("union.recruit.tips.applyed", true), 2f, null);
                return;
            }
            CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionApply().ApplyJoinUnion(extra.UnionId);
            _sendApplyUnionIdList.Add(extra.UnionId);
        }
        else
        {
            CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionApply().ApplyJoinUnion(extra.UnionId);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.ChatCenter, null);
        }
    }
}
