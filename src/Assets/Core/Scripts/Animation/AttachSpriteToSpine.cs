/*
 * Plays Spine animations on the SkeletonAnimation of the same GameObject and attaches or detaches
 * sprites on its slots through SpineUtils. Awake fetches and initializes that component, so every
 * other method relies on Awake having run. A sequence runs through the Complete event:
 * PlayAnimationList stores a copy of the names and subscribes OnAnimationComplete, and each
 * completion advances the index and calls Play on track 0. PlayAnimation unsubscribes that
 * handler, so a single animation cancels a running sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class AttachSpriteToSpine : MonoBehaviour
{
    int             _curAnimationIndex;
    bool            _isLoopAtEnd = true;
    List<string>    _animationList = new List<string>();
    SkeletonAnimation _spine;
    [XLua.Hotfix]
    void Awake()
    {
		_spine = gameObject.GetComponent<SkeletonAnimation>();
        _spine.Initialize(false);
    }

    [XLua.Hotfix]
    public void Attach(Sprite sprite, string slotName, float spriteScale = 1f)
    {
        SpineUtils.AttachSpriteToSpine(_spine, sprite, slotName, spriteScale);
    }
    [XLua.Hotfix]
    public void Dettach(string slotName)
    {
        SpineUtils.DettachSpriteFromSpine(_spine, slotName);
    }

    ///Spine中的播放函数
    [XLua.Hotfix]
    public void PlayAnimation(string animationName, bool isLoop = false)
    {
         // Without this removal, a running sequence would replace this animation when the current
         // track entry completes.
         _spine.state.Complete -= OnAnimationComplete;
         _spine.state.SetAnimation(0, animationName, isLoop);
    }

    /// <summary>
    /// 播放一组动画并支持结尾是否循环
    /// </summary>
    [XLua.Hotfix]
    public void PlayAnimationList(List<string> animations, bool isLoopAtEnd = true)
    {
        _animationList = new List<string>(animations);
        _curAnimationIndex = 0;
        _isLoopAtEnd = isLoopAtEnd;
       // Removing before adding keeps exactly one subscription when the method is called
       // repeatedly.
       _spine.state.Complete -= OnAnimationComplete;
       _spine.state.Complete += OnAnimationComplete;
        Play();
    }

    /// <summary>
    ///结束动画播放
    /// </summary>
    [XLua.Hotfix]
    public void ClearSpineTracks()
    {
         _spine.state.ClearTracks();
    }

    /// <summary>
    /// 下一个动画
    /// </summary>
    [XLua.Hotfix]
    private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // On the last index the handler unsubscribes itself, so a looping final animation's later
        // completions do nothing; an empty list (Count - 1 = -1) unsubscribes at once.
        if (_curAnimationIndex >= _animationList.Count - 1)
        {
           _spine.state.Complete -= OnAnimationComplete;
            return;
        }

        _curAnimationIndex++;
        Play();
    }
    /// <summary>
    /// 播放动画
    /// </summary>
    [XLua.Hotfix]
    private void Play()
    {
        if (_animationList == null || _curAnimationIndex >= _animationList.Count) return;

        // Only the final entry may loop; with 3 names, index 2 loops when _isLoopAtEnd is true and
        // indexes 0 and 1 play once.
        bool isLoop = _isLoopAtEnd && _animationList.Count - 1 == _curAnimationIndex;
        _spine.state.SetAnimation(0, _animationList[_curAnimationIndex], isLoop);
    }

    [XLua.Hotfix]
    public void SetAnimationEventHandler(System.Action<string> callBack)
    {
        // Each call adds another handler, which passes only the event's data name to callBack.
        _spine.state.Event += (state, trackIndex, e) =>
        {
            callBack(e.Data.Name);
        };
    }
    /// <summary>
    /// 初始化动画数据
    /// </summary>
    [XLua.Hotfix]
    public void Initialize(bool overwrite)
    {
        _spine.Initialize(overwrite);
    }
}
