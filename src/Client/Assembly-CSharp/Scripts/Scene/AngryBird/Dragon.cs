/*
 * Drives a Spine dragon that sweeps back and forth across its parent rect with a bobbing height,
 * and swaps its looping animation after each one-shot clip finishes. Update moves the wrapper
 * along a 32-second ping-pong path computed from the time since flyStartTime, while OnHit,
 * BombGifts and SetShellVisible interrupt or reshape that flight. The canvas sorting order holds
 * the in-front state. SetShellVisible only requests a flip, which Update applies once the dragon
 * is more than 50 units beyond an edge of the rect.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Screen = UnityEngine.Screen;

public class AngryBirdDragon : MonoBehaviour
{
    public AngryBirdView view;
    public SkeletonGraphic dragon;
    public RectTransform wrapper;
    public Canvas canvas;
    public GameObject boom;

    /// <summary>
    /// Seconds for one full round trip, left to right and back again.
    /// </summary>
    private float period = 32f;
    private float startX;
    private float endX;
    private float initY;
    private float flyStartTime;
    /// <summary>
    /// Set by SetShellVisible when a layer change is pending; Update applies it only while the
    /// dragon is outside the view.
    /// </summary>
    private bool changeSortingOrder;
    private Rect viewRect;
    private Vector3 initScale;
    bool _fly;
    public bool fly
    {
        get
        {
            return _fly;
        }
        set
        {
            _fly = value;
        }
    }

    private void Awake()
    {
        fly = true;
        initY = wrapper.anchoredPosition.y;
        initScale = dragon.transform.localScale;
        dragon.Initialize(false);
        boom.gameObject.SetActive(value: false);
        flyStartTime = Time.time;

        // Crossfades of 0.1 s between these clip pairs smooth the switches made by
        // OnAnimationComplete, BombGifts and SetShellVisible.
        dragon.AnimationState.Data.SetMix("fei1", "fei_shou", 0.1f);
        dragon.AnimationState.Data.SetMix("fei1", "shouji", 0.1f);
        dragon.AnimationState.Data.SetMix("fei1", "fei2", 0.1f);
        dragon.AnimationState.Data.SetMix("fei2", "gongji", 0.1f);
        dragon.AnimationState.Data.SetMix("fei3", "fei_chu", 0.1f);
    }

    private void Start()
    {
        viewRect = (transform as RectTransform).rect;
        // The path runs from 200 units past the left edge to 200 units past the right, so each
        // pass enters and leaves out of view; e.g. a 1080-wide rect gives endX 740 and startX
        // -740.
        endX = viewRect.width / 2 + 200;
        startX = -endX;
    }

    private void OnEnable()
    {
        dragon.AnimationState.Complete += OnAnimationComplete;
    }
    private void OnDisable()
    {
        dragon.AnimationState.Complete -= OnAnimationComplete;
    }

    private void Update()
    {
        if (fly)
        {
            float normalizedTime = GetNormalizedTime(0);
            // The wrapper is mirrored with x scale -1 during the left-to-right half and 1 on the
            // way back.
            float scale = normalizedTime < 0.5f ? -1 : 1;
            wrapper.anchoredPosition = GetPositionInternal(normalizedTime);
            if (wrapper.localScale.x != scale)
            {
                wrapper.localScale = new Vector3(scale, 1, 1);
            }

            if (changeSortingOrder)
            {
                // Waits until the dragon is more than 50 units beyond either edge before toggling
                // the layer; the setter also clears changeSortingOrder.
                if (Mathf.Abs(wrapper.anchoredPosition.x) - 50 > viewRect.width / 2)
                {
                    isInFrontOfWindbell = !isInFrontOfWindbell;
                    changeSortingOrder = false;
                }

            }
        }
    }

    /// <summary>
    /// Only one-shot clips are matched: when one ends, the dragon returns to the fei1 or fei3 loop.
    /// Looping clips also raise Complete on each cycle, but they match no branch and fall through
    /// untouched.
    /// </summary>
    private void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (dragon.startingAnimation == "shouji")
        {
            dragon.ChangeAnimation("fei1", true, 1f);
        }
        else if (dragon.startingAnimation == "gongji")
        {
            dragon.ChangeAnimation("fei3", true, 1f);
        }
        else if (dragon.startingAnimation == "fei_chu")
        {
            dragon.ChangeAnimation("fei1", true, 1f);
        }
        else if (dragon.startingAnimation == "fei_shou")
        {
            dragon.ChangeAnimation("fei3", true, 1f);
        }
    }

    /// <summary>
    /// Coroutine that tweens the dragon to (0, 410) while scaling it up over 2 s, plays gongji,
    /// then 0.9 s later shows the boom and hits the windbell. After a further 1 s it tweens up to
    /// (0, 800); the coroutine ends before that last tween, whose callback restores the loop, scale
    /// and layer and restarts the flight.
    /// </summary>
    public IEnumerator BombGifts()
    {
        AudioPlayer.Play("AngryBirdDragonBoom.mp3");
        dragon.ChangeAnimation("fei2", true, 1f);
        dragon.transform.DOScale(1.1f, 2f);
        yield return wrapper.DOAnchorPos(new Vector2(0, 410), 2f).WaitForCompletion();
        dragon.ChangeAnimation("gongji", false, 1f);
        yield return new WaitForSeconds(0.9f);
        boom.gameObject.SetActive(true);
        view.windbell.OnHit();
        wrapper.DOAnchorPos(new Vector2(0, 800), 2.5f).SetDelay(1f).OnComplete(() =>
        {
            if (dragon.startingAnimation == "fei2")
            {
                dragon.ChangeAnimation("fei1", true, 1f);
            }
            boom.gameObject.SetActive(false);
            isInFrontOfWindbell = false;
            // Resetting the start time puts normalized time at 0, so the next Update places the
            // dragon at startX, out of view on the left.
            flyStartTime = Time.time;
            fly = true;
            dragon.transform.localScale = initScale;
        });
    }

    public bool isInFrontOfWindbell
    {
        // Sorting order -1 means in front of the windbell and -3 behind; any other value reads as
        // behind.
        get { return canvas.sortingOrder == -1; }
        set
        {
            changeSortingOrder = false;
            canvas.sortingOrder = value ? -1 : -3;
        }
    }

    public void SetShellVisible(bool value)
    {
        // A layer change is requested only when the wanted state differs from the current one; the
        // clips below are skipped when the matching transition or loop is already playing.
        changeSortingOrder = value != isInFrontOfWindbell;
        if (value && !dragon.startingAnimation.EqualsAny("fei1", "fei_chu"))
        {
            dragon.ChangeAnimation("fei_chu", false, 1f);
        }
        else if (!value && !dragon.startingAnimation.EqualsAny("fei3", "fei_shou"))
        {
            dragon.ChangeAnimation("fei_shou", false, 1f);
        }
    }

    public void OnHit()
    {
        // Stops Update from moving the dragon; within this class only the BombGifts completion
        // callback sets fly back to true.
        fly = false;
        isInFrontOfWindbell = true;
        // Scale x is 1 when the dragon is left of centre and -1 otherwise.
        wrapper.localScale = new Vector3(wrapper.anchoredPosition.x < 0 ? 1 : -1, 1, 1);
        dragon.ChangeAnimation("shouji", false, 1f);
        AudioPlayer.Play("AngryBirdHitDragon.mp3");
    }

    /// <summary>
    /// Predicts where the flight path will put the dragon deltaTime seconds from now, without
    /// changing any state.
    /// </summary>
    public Vector3 GetPosition(float deltaTime)
    {
        float normalizedTime = GetNormalizedTime(deltaTime);
        return GetPositionInternal(normalizedTime);
    }

    /// <summary>
    /// Folds time into a 0–1 ping-pong so x goes from startX to endX and back, while y bobs 7.5
    /// units through four sine cycles per half, remapped to slow near each cycle boundary. Example:
    /// 0.75 folds to 0.25 and doubles to 0.5, so x is midway (0 when startX = -endX), and warp 2
    /// gives sin(4π) = 0, so y = initY.
    /// </summary>
    private Vector2 GetPositionInternal(float normalizedTime)
    {
        if (normalizedTime > 0.5f) normalizedTime = 1 - normalizedTime;
        normalizedTime *= 2;
        float warp = normalizedTime * 4;
        int floor = (int)Mathf.Floor(warp);
        warp -= floor;
        // The three pieces meet at 0.125 and 0.875 and reach 1 at the end, so the remap stays
        // continuous.
        if (warp < 0.25f)
        {
            warp = 0.5f * warp;
        }
        else if (warp >= 0.25f && warp < 0.75f)
        {
            warp = 1.5f * warp - 0.25f;
        }
        else
        {
            warp = 0.5f * warp + 0.5f;
        }
        warp += floor;

        float x = Mathf.Lerp(startX, endX, normalizedTime);
        float y = initY + 7.5f * Mathf.Sin(Mathf.PI * 2 * warp);
        return new Vector2(x, y);
    }

    /// <summary>
    /// For non-negative time, wraps elapsed time plus deltaTime into [0, 1) over period; e.g. 40 s
    /// elapsed with period 32 gives (40 − 32) / 32 = 0.25.
    /// </summary>
    private float GetNormalizedTime(float deltaTime)
    {
        float t = Time.time - flyStartTime + deltaTime;
        t = (t - (int)(t / period) * period) / period;
        return t;
    }
}
