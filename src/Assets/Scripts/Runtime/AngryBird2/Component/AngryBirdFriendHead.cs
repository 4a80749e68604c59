/*
 * Shows a friend's avatar and nickname, with a speech bubble that pops up holding a random emoji
 * sprite and a random localized line for events such as hit, miss, windbell hit, cannot shoot and
 * no gift. Each event method is skipped while a bubble is visible or when view.data.isSelfSecne is
 * true, so at most one bubble plays at a time. While standBy is true, Update plays the standby
 * bubble once 30 seconds have passed since _lastPlayTime. PlayBubble and the standBy setter both
 * reset that shared timestamp.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Message;

public class AngryBirdFriendHead : MonoBehaviour
{
    public AngryBirdView view;
    public HeadImage head;
    public NickAndIconsUtil _nick;
    public Text bubbleText;
    public Image emoji;
    public RectTransform bubble;
    public Sprite[] standByEmoji;
    public Sprite[] hitEmoji;
    public Sprite[] missEmoji;
    public Sprite[] hitWindbellEmoji;
    public Sprite[] cannotShotEmoji;
    public Sprite[] noGiftEmoji;
    /// <summary>
    /// Start time of the last bubble, or of the latest false-to-true standBy change; the idle check
    /// in Update measures from it.
    /// </summary>
    float _lastPlayTime;
    bool mStandBy;

    void Awake()
    {
        bubble.gameObject.SetActive(false);
        _lastPlayTime = Time.time;
    }

    void Update()
    {
        if (standBy)
        {
            // Example: a bubble shown at t=10 makes the next standby bubble play on the first
            // frame after t=40. If PlayStandBy returns early, the timestamp is not reset, so the
            // call repeats every frame until a bubble can play.
            if (Time.time - _lastPlayTime > 30)
            {
                PlayStandBy();
            }
        }
    }

    public void UpdateFriend()
    {
        head.SetHead(view.data.windbellData.userHeadId, view.data.windbellData.userHeadUrl, null);
        _nick.Init(new NickAndIconsUtil.NickInfo(view.data.windbellData.userNick, 4));
    }

    #region emoji

    public void PlayStandBy()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
            return;
        StartCoroutine(PlayBubble(standByEmoji, GetRandomMessage("AngryBird.friendBubble.standBy")));
    }

    public void OnHit()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
            return;
        StartCoroutine(PlayBubble(hitEmoji, GetRandomMessage("AngryBird.friendBubble.hit")));
    }

    public void OnHitWindbell()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
            return;
        StartCoroutine(PlayBubble(hitWindbellEmoji, GetRandomMessage("AngryBird.friendBubble.hitWindbell")));
    }

    public void OnMiss()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
            return;
        StartCoroutine(PlayBubble(missEmoji, GetRandomMessage("AngryBird.friendBubble.miss")));
    }

    public void OnCannotShot()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
            return;
        StartCoroutine(PlayBubble(cannotShotEmoji, GetRandomMessage("AngryBird.friendBubble.cannotShot")));
    }

    public void OnNoGift()
    {
        if (bubble.gameObject.activeSelf || view.data.isSelfSecne)
            return;
        StartCoroutine(PlayBubble(noGiftEmoji, GetRandomMessage("AngryBird.friendBubble.noGift")));
    }

    /// <summary>
    /// The sprites array needs at least one entry, because an empty one makes the random index go
    /// out of range.
    /// </summary>
    IEnumerator PlayBubble(Sprite[] sprites, string message)
    {
        AudioPlayer.Play("AngryBirdFriendBubble.mp3");
        emoji.sprite = sprites[Random.Range(0, sprites.Length)];
        emoji.SetNativeSize();
        _lastPlayTime = Time.time;
        bubble.gameObject.SetActive(true);
        bubbleText.text = message;
        // Fits the bubble's width to the text while keeping the text's insets: preferredWidth 120,
        // offsetMin.x 20 and offsetMax.x -20 give 120 + 20 + 20 = 160. The height is kept.
        bubble.sizeDelta = new Vector2(bubbleText.preferredWidth + bubbleText.rectTransform.offsetMin.x - bubbleText.rectTransform.offsetMax.x, bubble.sizeDelta.y);
        // Pops the bubble from 0.1 to full scale over 0.3 s, with an overshoot.
        bubble.localScale = Vector3.one * 0.1f;
        bubble.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        // The 3-second wait includes the scale tween. Hiding the bubble afterwards is what lets
        // the event guards pass again.
        yield return new WaitForSeconds(3);
        bubble.gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Picks one entry of the localized array uniformly at random, or returns an empty string when
    /// the array is empty.
    /// </summary>
    string GetRandomMessage(string languageKey)
    {
        string[] messages = Language.GetArray(languageKey);
        if (messages.Length <= 0)
            return string.Empty;

        return messages[Random.Range(0, messages.Length)];
    }

    public bool standBy
    {
        get { return mStandBy; }
        set
        {
            // The timer resets only on a false-to-true change, so assigning true again does not
            // push back a pending standby bubble.
            if (standBy == false)
            {
                if (value == true)
                    _lastPlayTime = Time.time;
            }
            mStandBy = value;
        }
    }
}
