/*
 * Describes a Spine animation: material and skeleton data asset paths, a start animation and an
 * ordered list of follow-up animations, each with a loop flag. The name-based constructor and
 * CreateByName build both paths by substituting one name into path templates, and CreateByName
 * also sets the default start clip followed by a looping default clip. Each instance also carries
 * a one-shot play callback and a persistent handler that receives animation event names.
 */
using System;
using System.Collections.Generic;
using Spine;
using Event = Spine.Event;

public class SpineAnimationNode
{
    public string name;
    public bool isLoop;
    public SpineAnimationNode(string n, bool loop)
    {
        name = n;
        isLoop = loop;
    }
}

public class DynamicSpineConfig
{
    /// <summary>
    /// {0} appears twice, so the name "Box" gives "Common_Reward/Spine_Box/Box_Material".
    /// </summary>
    public const string CommonSpineMatPath = "Common_Reward/Spine_{0}/{0}_Material";
    public const string CommonSpineSkelDataPath = "Common_Reward/Spine_{0}/{0}_SkeletonData";
    public const string DefaultStartAnimation = "chuxian";
    public const string DefaultLoopAnimation = "loop";

    public string materialPath;
    public string skelDataPath;
    public string startAnimationName;
    public bool isStartLoop;

    /// <summary>
    /// Ordered as added; nothing in this class removes entries after construction.
    /// </summary>
    public List<SpineAnimationNode> followUpClipList = new List<SpineAnimationNode>();

    public DynamicSpineConfig(string matPath, string skelPath, string startAniName, bool startLoop = false)
    {
        materialPath = matPath;
        skelDataPath = skelPath;
        startAnimationName = startAniName;
        isStartLoop = startLoop;
        followUpClipList.Clear();
    }

    public DynamicSpineConfig(string spineName, string startAniName, bool startLoop = false)
    {
        materialPath = string.Format(CommonSpineMatPath, spineName);
        skelDataPath = string.Format(CommonSpineSkelDataPath, spineName);
        startAnimationName = startAniName;
        isStartLoop = startLoop;
        followUpClipList.Clear();
    }

    public static DynamicSpineConfig CreateByName(string spineName)
    {
        string matPath = string.Format(CommonSpineMatPath, spineName);
        string skelPath = string.Format(CommonSpineSkelDataPath, spineName); 
        return SpineWithDefaultConfig(matPath, skelPath);
    }

    public static DynamicSpineConfig SpineWithDefaultConfig(string matPath, string skelPath)
    {
        DynamicSpineConfig ret = new DynamicSpineConfig(matPath, skelPath, DefaultStartAnimation, false);
        // Yields a non-looping DefaultStartAnimation followed by one looping DefaultLoopAnimation
        // entry.
        ret.AddFollowUpAnimation(DefaultLoopAnimation, true);
        return ret;
    }

    public void AddFollowUpAnimation(string animationName, bool isLoop)
    {
        followUpClipList.Add(new SpineAnimationNode(animationName, isLoop));
    }

    public void AddFollowUpAnimation(SpineAnimationNode node)
    {
        followUpClipList.Add(node);
    }

    private Action _onPlayCallback = null;
    
    public void SetOnPlayCallback(Action callback)
    {
        // Replaces any earlier callback; only the last one set will run.
        _onPlayCallback = callback;
    }

    private Action<string> _animationEventHandler = null;
    public void SetEventHandler(Action<string> handler)
    {
        _animationEventHandler = handler;
    }

    public void OnPlay()
    {
        if (_onPlayCallback != null)
        {
            _onPlayCallback();
        }
        // Cleared after running, so repeated OnPlay calls invoke it once until a new callback is
        // set.
        _onPlayCallback = null;
    }

    public void OnAnimationEvent(AnimationState state, int trackIndex, Event e)
    {
        if (_animationEventHandler != null)
        {
            // Passes only the event's data name; the handler is kept, so it fires for every event.
            _animationEventHandler(e.Data.Name);
        }
    }
}
