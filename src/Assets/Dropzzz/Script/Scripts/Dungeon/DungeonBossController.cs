/*
 * Drives the dungeon boss's Spine animation, name label and HP bar from the state held by the
 * DungeonMgr singleton. PlayAnimation runs as a coroutine. It records the requested status at
 * once, waits for the end of the frame, and only then switches the Spine animation. This lets
 * IsStatus and IsHiting report the new status before it is seen on screen. GetAnimationName is the
 * single mapping from BossStatus to Spine animation names, and both PlayAnimation and
 * GetAnimationTime use it. RefreshBossHp copies the boss HP from DungeonMgr into the
 * DungeonHpManager and decides whether the bar is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Xml.Serialization;
using Spine;

/// <summary>
/// 副本系统龙的控制器
/// </summary>
public class DungeonBossController : MonoBehaviour
{

    [SerializeField]
    private Spine.Unity.SkeletonGraphic _spine;

    /// <summary>
    /// The single wait object is created in Awake and reused by every PlayAnimation call, so Awake
    /// must run before any animation coroutine starts.
    /// </summary>
    private WaitForEndOfFrame _endFrame;

    public BossStatus CurrentStatus;
    public DungeonHpManager BossHp;
    [SerializeField]
    private Text _bossNameTxt;

    public void Awake()
    {
        _endFrame = new WaitForEndOfFrame();
    }


    /// <summary>
    /// 播放动画状态
    /// </summary>
    /// <param name="status"></param>
    /// <param name="loop"></param>
    /// <param name="timeSpeed"></param>
    /// <returns></returns>
    public IEnumerator PlayAnimation(BossStatus status, bool loop, float timeSpeed = 1)
    {
        // The status is assigned before the yield, so during the wait CurrentStatus already holds
        // the new value while the old animation is still playing.
        CurrentStatus = status;


        /// 需要等一帧才能修改Status
        /// 不然RefreshBossHp无法正常工作
        yield return _endFrame;

        // This call needs the coroutine to be started with StartCoroutine; calling PlayAnimation
        // directly only creates the iterator and runs none of its body.
        _spine.ChangeAnimation(GetAnimationName(status), loop, timeSpeed);
    }



    /// <summary>
    /// 刷新龙的数据
    /// </summary>
    public void RefreshBossHp()
    {
        // The guide name is used only when guiding is on and the stage is InMyBattle or
        // NotInBattle; every other case uses the regular boss name.
        SetBossName((MonoSingleton<DungeonMgr>.Instance.Data.isGuiding &&
            (MonoSingleton<DungeonMgr>.Instance.IsStage(DungeonStage.InMyBattle) || MonoSingleton<DungeonMgr>.Instance.IsStage(DungeonStage.NotInBattle))) ?
            Language.GetText("UI.Dungeon.BossName.Guide", true) : Language.GetText("UI.Dungeon.BossName", true));
        BossHp.remainHp = MonoSingleton<DungeonMgr>.Instance.GetCurrentBossHp();
        BossHp.totalHp = MonoSingleton<DungeonMgr>.Instance.GetCurrentBossTotalHp();
        // UpdateLength runs after both remainHp and totalHp are assigned, so the bar length is
        // computed from the new pair of values.
        BossHp.UpdateLength();
        /// 在副本还未开启前 不显示血条
        BossHp.gameObject.SetActive((MonoSingleton<DungeonMgr>.Instance.IsSelfBossSummoned() && BossHp.remainHp > 0) || MonoSingleton<DungeonMgr>.Instance.IsInBattle());
    }

    public float GetAnimationTime(BossStatus status)
    {
        // When no animation matches the name, the method returns 0, and this includes statuses
        // that map to an empty name.
        var anim = _spine.SkeletonData.FindAnimation(GetAnimationName(status));
        return (anim != null) ? anim.Duration : 0;
    }

    public void SetBossName(string name)
    {
        _bossNameTxt.text = name;
    }



    /// <summary>
    /// 是否正在受击中
    /// </summary>
    public bool IsHiting
    {
        get { return CurrentStatus == BossStatus.Hit_1 || CurrentStatus == BossStatus.Hit_2 || CurrentStatus == BossStatus.Hit_3; }
    }


    /// <summary>
    /// 判断当前是否是指定状态
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    public bool IsStatus(BossStatus status)
    {
        return (status == CurrentStatus);
    }
        
    private string GetAnimationName(BossStatus status)
    {
        // 动画名字
        switch (status)
        {
            case BossStatus.Awake:
                return "wakeup";
            case BossStatus.Weak:
                return "weak";
            case BossStatus.Dead:
                return "dead";
            case BossStatus.Fly:
                return "fly";
            case BossStatus.Hit_1:
                return "hit1";
            case BossStatus.Hit_2:
                return "hit2";
            case BossStatus.Hit_3:
                return "hit3";
            case BossStatus.Sleep:
                return "sleep";
            case BossStatus.Laugh:
                return "chaofeng";
        }
        // Any BossStatus without a case above falls through to an empty name.
        return string.Empty;
    }
}
