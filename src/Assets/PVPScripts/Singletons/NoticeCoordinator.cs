/*
 * Decides which notice panels appear after login. On game start, ShowNoticeByOrderOnGameStart
 * checks that the notice config is already loaded and limits the automatic news panel to
 * LimitedShowTimes per day through counters in UserPrefs. It picks one message from the first
 * config entry that matches the current short version and time window, waits until the game can
 * show it, opens the panel and waits for it to close. Every path through that coroutine then ends
 * with UINoticeBoard.ShowNotice. The activity-button path fetches the config itself and skips all
 * daily limits.
 */
using System;
using System.Collections;
using UnityEngine;
using Org.BouncyCastle.Utilities.Date;

/// <summary>
/// 协调 与 公告 有关的所有事件显示 (一般是在登录流程完成之后)
/// 公告: 游戏启动后展示, 每天有次数限制, 也可从活动按钮打开
/// </summary>
public class NoticeCoordinator : CSharpSingleton<NoticeCoordinator>
{
    public void RequestNoticeNewsConfig()
    {
        // The returned config is not used here.
        MonoSingleton<ConfigCenterMgr>.Instance.GetConfig(ConfKeyNoticeNews);
    }
    
    /// <summary>
    /// 游戏启动后, 依次按情况弹出公告
    /// </summary>
    public IEnumerator ShowNoticeByOrderOnGameStart()
    {
        // 1. 这个协程一定是在登录完成后才会被调用, 故直接判断配置中心的窗口是否拉去完成
        if (MonoSingleton<ConfigCenterMgr>.Instance.IsConfigLoaded(ConfKeyNoticeNews))
        {
            // 2. 每天第一次启动游戏会重置计数, 上一次弹出的天为 ShowDayOnGameStart, 当前天为now
            //    如果 ShowDayOnGameStart 为0, 说明第一次安装游戏
            int latestShowOfficial = UserPrefs.GetInt(PrefKeyShowDayOnGameStart, 0);
            // The stored value is a day of month (1 to 31), so 0 can only mean nothing was stored
            // yet; a different day resets today's count to 0.
            if (latestShowOfficial == 0 || DateTime.Now.Day != latestShowOfficial)
            {
                UserPrefs.SetInt(PrefKeyShowDayOnGameStart, DateTime.Now.Day);
                UserPrefs.SetInt(PrefKeyTodayShowTimes, 0);
            }
            // 3. 游戏启动时, 每天最多弹3次公告面板
            int showToday = UserPrefs.GetInt(PrefKeyTodayShowTimes, 0);
            // For example, with LimitedShowTimes at 3, the fourth launch on the same day skips the
            // panel and goes straight to the notice board.
            if (showToday < LimitedShowTimes)
            {
                // GetNoticeNewsOpenParam also advances the rotation index stored in UserPrefs, so
                // each call may pick the next message.
                pb.IslandNewsMsg msg = GetNoticeNewsOpenParam(MonoSingleton<ConfigCenterMgr>.Instance.GetConfig(ConfKeyNoticeNews) as pb.IslandNewsConfigAry);
                if (msg != null)    // 没有合法的活动配置则直接越过面板窗口
                {
                    // 3.1 先记录状态, 再弹出窗口. 这样如果弹出窗口后异常而客户端退出了游戏...下次进入也不会再弹窗了
                    ++ showToday;
                    UserPrefs.SetInt(PrefKeyTodayShowTimes, showToday);
                    
                    // 3.2 等待玩家处于可展示公告的状态(且不在新手引导中), 稍作延迟后弹出公告面板
                    while (!(GameStateMgr.Instance.ContentEnabled && Global.Camera.IsAlmostPlayOrIsland && !GuideMgr.Instance.IsGuideing))
                        yield return 0;

                    yield return new WaitForSeconds(0.5f);
                    // Stays true until the callback passed to OpenWin sets it to false; the loop
                    // below waits on that.
                    bool showFinished = true;
                    yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UINoticeNews, param => showFinished = false, msg);

                    // 3.2.1 用户关闭面板之前程序不会往下执行
                    while (showFinished)
                        yield return null;

                    // 3.3 公告面板关闭后, 再显示服务器通知
                    yield return UINoticeBoard.ShowNotice();
                    
                    // Ends here so the notice board below is not shown a second time.
                    yield break;
                }
            }
            
            // 4. 没有要弹出的公告面板, 直接显示服务器通知
            yield return UINoticeBoard.ShowNotice();
        }
        else
        {
            // 5. 既然配置中心不能返回 那么就在此处 "安全" 的弹出服务器通知
            yield return UINoticeBoard.ShowNotice();
        }
    }
    
    private pb.IslandNewsMsg GetNoticeNewsOpenParam(pb.IslandNewsConfigAry confArr)
    {
        if (confArr != null)
        {
            var valid = FindValidConfig(confArr);
            // A matching config with no messages returns null, so the panel is skipped.
            if (valid != null && valid.msg.Count > 0)
            {
                int latestShowDay = UserPrefs.GetInt(PrefKeyLatestShowDay, 0);
                int todayShowIndex = UserPrefs.GetInt(PrefKeyTodayShowIndex, -1);
                int latestConfigCount = UserPrefs.GetInt(PrefKeyTotalCount, 0);

                // The default of -1 makes the first pick index 0; otherwise this moves one past
                // the last shown message. For example, with 3 messages and a stored index of 1,
                // this launch shows msg[2], and the next launch wraps 3 back to 0.
                ++ todayShowIndex;
                
                // 1. 如果todayShowIndex在下标之外 重置下标
                if (todayShowIndex >= valid.msg.Count)
                    todayShowIndex = 0;
                
                // 2. 如果当前版本配置数和上次不通 重置进度
                if (latestConfigCount != valid.msg.Count)
                {
                    // A changed message count restarts the rotation at the first message and
                    // stores the new count.
                    UserPrefs.SetInt(PrefKeyTotalCount, valid.msg.Count);
                    todayShowIndex = 0;
                }
                
                // 3. 如果是第一次显示 or 是另一天 那么重置显示进度
                if (latestShowDay == 0 || DateTime.Now.Day != latestShowDay)
                {
                    // Each new day starts again from the first message.
                    UserPrefs.SetInt(PrefKeyLatestShowDay, DateTime.Now.Day);
                    todayShowIndex = 0;
                }
                
                // 4. 如果todayShowIndex在下标之外(比如已经显示了 index=4 进度的item, 又重新启动游戏, 导致4>3了)
                if (todayShowIndex >= valid.msg.Count)
                    todayShowIndex = valid.msg.Count - 1;
                
                // The chosen index is saved so the next call continues from it.
                UserPrefs.SetInt(PrefKeyTodayShowIndex, todayShowIndex);
                return valid.msg[todayShowIndex];
            }
        }
        return null;
    }
    
    private pb.IslandNewsConfig FindValidConfig(pb.IslandNewsConfigAry confArr)
    {
        if (confArr != null)
        {
            // The current time in Unix seconds, compared with the config's startTime and endTime.
            uint now = (uint)(DateTimeUtilities.CurrentUnixMs() / 1000);
            string shortVersion = Utils.TrimFullVersionToShortVersion(Global.fullVersion);

            // Returns the first entry in list order that passes both checks, even if later entries
            // also match.
            for (var i = 0; i < confArr.ary.Count; i++)
            {
                // 1. 首先查询是否是当前版本(短版本比对) (editor模式下 反正也不更新 不用计算版本)
                if (confArr.ary[i].version == shortVersion || Application.isEditor)
                {
                    // 2. 计算合法时间
                    uint enableTime = confArr.ary[i].startTime;
                    uint disableTime = confArr.ary[i].endTime;
                    // Both ends of the window are inclusive.
                    if (now >= enableTime && now <= disableTime)
                    {
                        return confArr.ary[i];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 玩家从活动按钮点进的时候 从配置中心拉取配置, 然后弹出公告窗口
    /// </summary>
    public IEnumerator ShowNoticeNewsOnActivityButtonClick()
    {
        // Unlike the start-up path, no daily count or rotation applies here; the fetched obj goes
        // to the window as is, and no close callback is passed.
        yield return MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig(ConfKeyNoticeNews, (obj) =>
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UINoticeNews, null, obj)));
    }
    
    /// <summary>
    /// 活动跳转公告配置
    /// </summary>
    private const string ConfKeyNoticeNews = "IslandNews.bytes";

    /// <summary>
    /// 游戏上次在哪一天展示的窗口
    /// </summary>
    private const string PrefKeyShowDayOnGameStart = "UINoticeNews.ShowDayOnGameStart";

    /// <summary>
    /// 游戏启动时每天展示窗口的次数
    /// </summary>
    private const string PrefKeyTodayShowTimes = "UINoticeNews.TodayShowTimes";

    /// <summary>
    /// 上一次显示新闻的日期
    /// </summary>
    private const string PrefKeyLatestShowDay = "UINoticeNews.LatestShowDay";

    /// <summary>
    /// 从服务器拉取下来的 "当前正在显示的" 新闻总共有多少条
    /// </summary>
    private const string PrefKeyTotalCount = "UINoticeNews.TotalCount";

    /// <summary>
    /// 游戏启动规定每天展示的窗口最大次数
    /// </summary>
    private const int LimitedShowTimes = 3;

    /// <summary>
    /// 上一次显示第几个新闻内容
    /// </summary>
    private const string PrefKeyTodayShowIndex = "UINoticeNews.TodayShowIndex";
}
