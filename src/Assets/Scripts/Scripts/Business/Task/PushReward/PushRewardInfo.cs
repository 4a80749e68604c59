/*
 * Carries one pushed reward through its display: the reward, where its icon should fly, and
 * optional callbacks for when showing begins and ends, plus the owning task and the icon's start
 * position, which are filled in after construction.
 */
using UnityEngine;

public class PushRewardInfo
{
    public enum IconFlyDestination
    {
        None,  // 不飞向任何地方，用于控制飞行开关
        ActivitySwitch, // 飞向活动入口开关按钮
        ActivityPanelEntry, //飞向活动面板中的入口
    }

    /// <summary>
    /// The reward window completes this task when it closes, so it must be assigned before the
    /// window is opened.
    /// </summary>
    public GameTask task;
    public Vector3 imagePosition;  // 飞行起始位置信息

    public RewardDetailData Reward { get; private set; }
    public IconFlyDestination FlyDestination { get; private set; }
    public System.Action OnShowBegin { get; private set; }
    public System.Action OnShowDone { get; private set; }

    public PushRewardInfo(RewardDetailData reward, IconFlyDestination flyDestination, System.Action onShowBegin = null, System.Action onShowDone = null)
    {
        this.Reward = reward;
        this.FlyDestination = flyDestination;
        this.OnShowBegin = onShowBegin;
        this.OnShowDone = onShowDone;
    }
}
