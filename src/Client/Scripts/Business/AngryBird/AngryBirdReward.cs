/*
 * Plays the on-screen animation for one reward and drives a Spine "entry" character that can catch
 * exchange props. PlayReward reads only the first reward entry and branches on its key: money is
 * credited and shown as a label that grows and fades, "baby" spawns a prop that bounces and then
 * flies along a Bezier curve to a fixed point, and any other key syncs the property and shows a
 * bouncing icon with its count. The timeScale field, set on each call, scales the main sequences.
 * OnEntryPlayComplete chains the entry's animations: catching returns to appearing, and appearing
 * ends in a looping idle.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using Spine.Unity.Modules;

public class AngryBirdReward : MonoBehaviour
{
    public Sprite[] exchangeProps;
    public GameObject moneyPrefab;
    public GameObject userPropPrefab;
    public GameObject exchangePropPrefab;
    public Font energyFont;
    public Spine.Unity.SkeletonAnimation entry;
    public Button exchangeBtn;

    /// <summary>
    /// Slot on the entry skeleton that CatchProp fills with the prop sprite and OnEntryPlayComplete
    /// clears.
    /// </summary>
    string entrySlot = "guge";
    float timeScale = 1;
    /// <summary>
    /// True only when the last PlayReward call took the "baby" branch.
    /// </summary>
    public bool isExchangeGift = false;

    void Awake()
    {
        // Runs in Awake, before OnEnable, so entry.state exists when OnEnable subscribes to it.
        entry.Initialize(false);
        entry.gameObject.SetActive(AngryBirdContext.Instance.data.IsExchangeOnline);
    }

    void OnEnable()
    {
        // Paired with the removals in OnDisable, so re-enabling the object never adds a second
        // handler.
        entry.state.Complete += OnEntryPlayComplete;
        exchangeBtn.onClick.AddListener(OnExchangeClick);
    }

    void OnDisable()
    {
        entry.state.Complete -= OnEntryPlayComplete;
        exchangeBtn.onClick.RemoveListener(OnExchangeClick);
    }

    void OnExchangeClick()
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.AngryBirdExchangePanel));
    }

    public void PlayEntryAppear()
    {
        entry.gameObject.SetActive(AngryBirdContext.Instance.data.IsExchangeOnline);
        entry.state.SetAnimation(0, "chuxian", false);
    }

    /// <summary>
    /// Later entries in the reward are ignored; the stored timeScale is read by the animation
    /// methods and by the catch delay.
    /// </summary>
    public void PlayReward(RewardData reward, Vector2 startPoint, float timeScale = 1) {
        this.timeScale = timeScale;
        RewardDetailData item = reward.GetRewardByIndex(0);
        if (item.propertyKey.Equals("money"))
        {
            isExchangeGift = false;
            MoneyAnimation(item.Num, startPoint);
        }
        else if (item.propertyKey.Equals("baby"))
        {
            ExchangePropAnimation(item.subKey, startPoint);
            isExchangeGift = true;
        }
        else
        {
            isExchangeGift = false;
            UserPropAnimation(item.propertyKey, (int)item.Num, startPoint);
        }
    }

    void MoneyAnimation(long money, Vector2 startPoint)
    {
        // The money is credited at once, before any of the animation plays.
        Global.userData.Money.Value += money;
        AudioPlayer.Play("AngryBirdRewardMoney.mp3");

        GameObject go = Instantiate(moneyPrefab);
        go.transform.SetParent(transform, false);
        RectTransform effect = go.transform.Find("Effect") as RectTransform;
        effect.anchoredPosition = startPoint;
        Text text = go.transform.Find("Text").GetComponent<Text>();
        text.text = "+" + Utils.FormatMoneyString(money.ToString());
        text.rectTransform.localScale = Vector3.zero;

        // The label starts at scale zero, grows over 0.25s after a 1.5s delay, then fades over
        // 0.25s after a further 2.5s delay: 4.5s in all at timeScale 1, or 2.25s at timeScale 2.
        DOTween.Sequence()
            .SetTimeScale(timeScale)
            .Append(text.rectTransform.DOScale(0.6f, 0.25f).SetDelay(1.5f).SetEase(Ease.OutSine))
            .Append(text.DOFade(0, 0.25f).SetDelay(2.5f).SetEase(Ease.OutSine))
            .OnComplete(() => { Destroy(go); });
    }

    void UserPropAnimation(string type, int value, Vector2 startPoint)
    {
        AudioPlayer.Play("AngryBirdRewardUserProp.mp3");

        // The value is sent as a one-key object, for example {"tili": 5}.
        var jd = new JsonData();
        jd.SetJsonType(JsonType.Object);
        jd[type] = value;
        MonoSingleton<RewardMgr>.Instance.SyncPropertyByRealValue(jd);

        GameObject go = Instantiate(userPropPrefab);
        RectTransform userProp = go.transform as RectTransform;
        userProp.SetParent(transform, false);
        userProp.anchoredPosition = startPoint;
        userProp.localScale = Vector3.one * 0.2f;
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        group.alpha = 0;
        group.DOFade(1, 0.1f);

        Image image = userProp.Find("Icon").GetComponent<Image>();
        image.sprite = Global.userData.GetUserPropertyData(type).IconSprite;
        image.SetNativeSize();

        Image flashImage = userProp.Find("Flash").GetComponent<Image>();
        flashImage.rectTransform.DORotate(Vector3.forward * 360, 4, RotateMode.FastBeyond360).SetLoops(-1);

        Text text = userProp.Find("Text").GetComponent<Text>();
        // Only the "tili" type switches to energyFont; the others keep the prefab's font.
        if (type == "tili") text.font = energyFont;
        text.text = "x" + value;
        text.transform.localScale = GetUserPropTextScale(value);

        // This sequence and the next run together: scale goes 0.2 to 0.6 to 1 over 0.8s while the
        // icon rises 240 units and falls back. The next sequence then adds a 3s jump to 10 units
        // above the start, a 0.2s fade, and destroys the icon.
        DOTween.Sequence()
            .SetTimeScale(timeScale)
            .Append(userProp.DOScale(0.6f, 0.4f))
            .Append(userProp.DOScale(1, 0.4f));
        DOTween.Sequence()
            .SetTimeScale(timeScale)
            .Append(userProp.DOAnchorPosY(startPoint.y + 240, 0.4f).SetEase(Ease.OutSine))
            .Append(userProp.DOAnchorPosY(startPoint.y, 0.4f).SetEase(Ease.InSine))
            .Append(userProp.DOLocalJump(startPoint + Vector2.up * 10, 15, 1, 3))
            .Append(group.DOFade(0, 0.2f))
            .OnComplete(() => { Destroy(userProp.gameObject); });
    }

    /// <summary>
    /// Larger counts get smaller text so that long numbers fit. For example, 5 gives 0.9, 250 gives
    /// 0.8, 4000 gives 0.7 and 12000 gives 0.6.
    /// </summary>
    Vector3 GetUserPropTextScale(int value)
    {
        float scale = 1;
        if (value >= 10000)
        {
            scale = 0.6f;
        }
        else if (value >= 1000)
        {
            scale = 0.7f;
        }
        else if (value >= 100)
        {
            scale = 0.8f;
        }
        else
        {
            scale = 0.9f;
        }

        return scale * Vector3.one;
    }

    void ExchangePropAnimation(int propId, Vector2 startPoint)
    {
        AudioPlayer.Play("AngryBirdRewardUserProp.mp3");

        GameObject go = Instantiate(exchangePropPrefab);
        RectTransform exchangeProp = go.transform as RectTransform;
        exchangeProp.SetParent(transform, false);
        exchangeProp.anchoredPosition = startPoint;
        exchangeProp.localScale = Vector3.one * 0.2f;
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        group.alpha = 0;
        group.DOFade(1, 0.1f);

        Image flash = exchangeProp.Find("Flash").GetComponent<Image>();
        flash.rectTransform.DORotate(Vector3.forward * 360, 4, RotateMode.FastBeyond360).SetLoops(-1);

        Image propIcon = exchangeProp.Find("Icon").GetComponent<Image>();
        // propId is 1-based. The clamp maps 0 or negative ids to the first sprite and ids above
        // the array length to the last.
        propIcon.sprite = exchangeProps[Mathf.Clamp(propId, 1, exchangeProps.Length) - 1];
        propIcon.SetNativeSize();

        Vector2 endPoint = new Vector2(207, -125);
        // The control point sits halfway across the horizontal gap, always to the right of the
        // start, and 500 units above it.
        Vector2 middlePoint = new Vector2(startPoint.x + Mathf.Abs(startPoint.x - endPoint.x) * 0.5f, startPoint.y + 500);
        // Flight time grows with the vertical distance. For example, a start y of -925 gives
        // |800/800| + 0.6 = 1.6s.
        float bezierTime = Mathf.Abs((endPoint.y - startPoint.y) / 800) + 0.6f;

        DOTween.Sequence()
            .SetTimeScale(timeScale)
            .Append(exchangeProp.DOScale(0.7f, 0.4f))
            .Append(exchangeProp.DOScale(1.2f, 0.4f));
        DOTween.Sequence()
            .SetTimeScale(timeScale)
            .Append(exchangeProp.DOAnchorPosY(startPoint.y + 240, 0.4f).SetEase(Ease.OutSine))
            .Append(exchangeProp.DOAnchorPosY(startPoint.y, 0.4f).SetEase(Ease.InSine))
            .Append(exchangeProp.DOAnchorPosY(startPoint.y + 20, 0.6f))
            .Append(exchangeProp.DOAnchorPosY(startPoint.y, 0.6f))
            .OnComplete(()=> {
                flash.DOFade(0, 0.2f);
                // The spin and the shrink back to scale 1 finish 0.2s before the flight ends.
                exchangeProp.DORotate(Vector3.forward * 360, bezierTime - 0.2f, RotateMode.FastBeyond360);
                exchangeProp.DOScale(1, bezierTime - 0.2f);

                if (AngryBirdContext.Instance.data.IsExchangeOnline)
                    StartCoroutine(CatchProp(propIcon.sprite, bezierTime / timeScale));

                DOSetter<float> setter = (float x) => {
                    exchangeProp.anchoredPosition = (Vector2)Bezier.GetPoint(startPoint, middlePoint, endPoint, x);
                };
                DOTween.To(setter, 0, 1, bezierTime)
                    .SetTimeScale(timeScale)
                    .SetEase(Ease.OutSine)
                    .OnComplete(()=> {
                        Destroy(exchangeProp.gameObject);
                    });
            });
    }

    IEnumerator CatchProp(Sprite sprite, float delay)
    {
        var _delay = 0.5f;
        // Starts the catch animation 0.5s before the prop reaches the end point.
        yield return new WaitForSeconds(delay - _delay);
        entry.state.SetAnimation(0, "jie", false);
        // The sprite is attached one frame after the catch animation is set.
        yield return new WaitForEndOfFrame();
        var item_loader = new SpriteAttachmentLoader(sprite, Shader.Find("Sprites/Default"));
        var item_attachment = item_loader.NewRegionAttachment(null, sprite.name, string.Empty);
        entry.skeleton.FindSlot(entrySlot).Attachment = item_attachment;
        yield return new WaitForSeconds(_delay - 0.2f);
    }

    /// <summary>
    /// Once the catch animation ends, the caught sprite is removed and the appear animation
    /// replays. When the appear animation ends, the idle animation loops.
    /// </summary>
    void OnEntryPlayComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (entry.AnimationName == "jie")
        {
            entry.skeleton.FindSlot(entrySlot).Attachment = null;
            entry.state.SetAnimation(0, "chuxian", false);
        }
        else if (entry.AnimationName == "chuxian")
        {
            entry.state.SetAnimation(0, "daiji", true);
        }
    }
}
