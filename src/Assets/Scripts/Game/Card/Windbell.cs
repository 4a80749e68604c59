/*
 * Drives a Spine-animated windbell carrying twelve WindbellGift children. It loops "loop",
 * switches briefly to "hit" or "shuaxin", and returns to "loop" through a timed Invoke. It also
 * forwards show, hide and expression calls to the gifts. On first Start it samples every gift's
 * local position across one loop cycle into a static table shared by all instances, and
 * GetGiftPosition interpolates that table to predict where a gift will be later. Awake must run
 * before Start, since the sampling reads loopAnimation.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class Windbell : MonoBehaviour
{
    public const int GiftCount = 12;
    private const int TimelineLength = 25;    //Spine翻滚循环的长度
    private const float HitDuration = 1.5f;

    /// <summary>
    /// Indexed [gift, sample]; filled once by whichever instance starts first, then reused by every
    /// later instance.
    /// </summary>
    private static Vector2[,] s_timeline;     //Spine翻滚循环各点的坐标集

    public AngryBirdView view;
    public SkeletonAnimation skeletonAnimation;
    public WindbellGift[] gifts;
    public Transform superGiftEffect;
    private Spine.Animation loopAnimation;
    private int[] appearOrder;

    private void Awake()
    {
        // Per-gift appearance delays in steps of 0.05 s: gift 0 scales in after 0.25 s and gift 5
        // after 0.05 s.
        appearOrder = new int[12] { 5, 4, 3, 5, 5, 1, 4, 6, 6, 2, 2, 4 };
        skeletonAnimation.Initialize(false);
        // Crossfade times: 0.1 s into hit or shuaxin, 0.5 s back into loop.
        skeletonAnimation.state.Data.SetMix("loop", "hit", 0.1f);
        skeletonAnimation.state.Data.SetMix("hit", "loop", 0.5f);
        skeletonAnimation.state.Data.SetMix("loop", "shuaxin", 0.1f);
        skeletonAnimation.state.Data.SetMix("shuaxin", "loop", 0.5f);
        loopAnimation = skeletonAnimation.Skeleton.Data.FindAnimation("loop");
        superGiftEffect.gameObject.SetActive(false);
        for (int i = 0; i < gifts.Length; i++)
        {
            int id = i + 1;
            // Gifts 1, 2, 3 and 6 play at 0.9x, gifts 4, 5, 8 and 9 at 1x, and gifts 7, 10, 11 and
            // 12 at 1.1x.
            if (id == 1 || id == 2 || id == 3 || id == 6)
                gifts[i].skeletonAnimation.timeScale = 0.9f;
            else if (id == 4 || id == 5 || id == 8 || id == 9)
                gifts[i].skeletonAnimation.timeScale = 1f;
            else
                gifts[i].skeletonAnimation.timeScale = 1.1f;
        }
    }

    private void Start()
    {
        if (s_timeline == null)
        {
            //计算loop循环中各点的坐标
            s_timeline = new Vector2[GiftCount, TimelineLength];
            // Steps the skeleton through one loop duration in 25 equal increments, recording each
            // gift in this windbell's local space before each step.
            float deltaTime = loopAnimation.Duration / TimelineLength;
            for (int i = 0; i < TimelineLength; i++)
            {
                for (int j = 0; j < GiftCount; j++)
                    s_timeline[j, i] = (Vector2)transform.InverseTransformPoint(gifts[j].transform.position);
                skeletonAnimation.Update(deltaTime);
            }
        }
    }

	/// <summary>
	/// Expects no more than 12 flags, since each index also reads appearOrder; the parameter
	/// shadows the gifts field, hence this.gifts.
	/// </summary>
	public void UpdateGifts(bool[] gifts, bool animation)
	{
		if (gifts == null) return;
		for (int i = 0; i < gifts.Length; i++)
		{
			SetGiftActive(i, gifts[i]);
			this.gifts[i].OnAppear(animation, appearOrder[i] * 0.05f);
		}
	}

	public void OnHit()
	{
		AudioPlayer.Play("AngryBirdWindbellHit.mp3");
		skeletonAnimation.state.SetAnimation(0, "hit", false);
		// Returns to the looping animation after HitDuration; GetGiftPosition uses the same
		// constant to predict when the loop resumes.
		Invoke("ChangeToNormal", HitDuration);
	}

	public void OnRefresh()
	{
		skeletonAnimation.state.SetAnimation(0, "shuaxin", false);
		Invoke("ChangeToNormal", 1.63f);
	}

	private void ChangeToNormal()
	{
		skeletonAnimation.state.SetAnimation(0, "loop", true);
	}


	/// <summary>
	/// 获取指定索引的初始位置
	/// </summary>
	/// <param name="index">索引</param>
	/// <param name="deltaTime">时间偏移</param>
	public Vector2 GetGiftPosition(int index, float deltaTime)
    {
        if (s_timeline == null)
            return Vector2.zero;
        index = Mathf.Clamp(index, 0, 11);
        float time;
        // During hit the loop is taken to restart at HitDuration, so hit time 1.0 s plus deltaTime
        // 1.0 s gives loop time 0.5 s, and anything earlier gives the loop start. Any other
        // animation uses time 0.
        if (skeletonAnimation.AnimationName == "hit")
            time = Mathf.Max(0f, skeletonAnimation.state.GetCurrent(0).Time + deltaTime - HitDuration);
        else if (skeletonAnimation.AnimationName == "loop")
            time = skeletonAnimation.state.GetCurrent(0).Time + deltaTime;
        else
            time = 0f;
        int length = s_timeline.GetLength(1);
        // Maps time to a fractional sample. With a 2 s loop and time 0.5 s, realIndex = 0.25 × 25
        // = 6.25, so samples 6 and 7 are blended at 0.25; sample 24 blends toward sample 0.
        float realIndex = (time / loopAnimation.Duration) % 1f * length;
        int index0 = Mathf.Clamp((int)realIndex, 0, length - 1);
        int index1 = (index0 + 1) % length;
        return Vector2.Lerp(s_timeline[index, index0], s_timeline[index, index1], realIndex - index0);
    }

    /// <summary>
    /// 获取指定索引的当前位置
    /// </summary>
    public Vector2 GetRuntimeGiftPosition(int index)
    {
        index = Mathf.Clamp(index, 0, 11);
        return view.transform.InverseTransformPoint(gifts[index].transform.position);
    }

    public bool GetGiftActive(int index)
    {
        index = Mathf.Clamp(index, 0, 11);
        return gifts[index].gameObject.activeSelf;
    }

    public void SetGiftActive(int index, bool active)
    {
        index = Mathf.Clamp(index, 0, 11);
        gifts[index].gameObject.SetActive(active);
    }

    public void SetSuperGift(int giftId)
    {
        // giftId is 1-based: 3 selects index 2, values above 12 select the last gift, and 0 or
        // less hides the effect.
        int index = Mathf.Min(giftId - 1, 11);
        superGiftEffect.gameObject.SetActive(index >= 0);
        if (index >= 0)
            superGiftEffect.SetParent(gifts[index].skeletonAnimation.transform, false);
    }

    public void SetTimeScale(float timeScale)
    {
        skeletonAnimation.timeScale = timeScale;
    }

	/// <summary>
	/// Each PlayGifts method affects only gifts whose GameObject is active.
	/// </summary>
	public void PlayGiftsFear()
	{
		for (int i = 0; i < GiftCount; i++)
		{
			if (gifts[i].gameObject.activeSelf)
				gifts[i].PlayFear();
		}
	}

	public void PlayGiftsLaugh()
	{
		for (int i = 0; i < GiftCount; i++)
		{
			if (gifts[i].gameObject.activeSelf)
				gifts[i].PlayLaugh();
		}
	}

	public void PlayGiftsCry()
	{
		for (int i = 0; i < GiftCount; i++)
		{
			if (gifts[i].gameObject.activeSelf)
				gifts[i].PlayCry();
		}
	}

	public void PlayGiftsStandBy()
	{
		for (int i = 0; i < GiftCount; i++)
		{
			if (gifts[i].gameObject.activeSelf)
				gifts[i].PlayStandBy();
		}
	}
}
