/*
 * Animates one bet text item on the wheel. On WheelMultipleChange the item shows its text and
 * enables its mask. WheelBetTextAni then feeds SetPosition a progress from 0 to 1, and at 1 the
 * item snaps back and reloads its text from BetData.Datas. On WheelPlayBetRewardEffect for its
 * slot, it plays a money animation showing the item value times the multiple. A negative index
 * refers to the same slot as its positive counterpart.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WheelBetItemAni : MonoBehaviour
{
    /// <summary>
    /// Height in local units that the text rises at full curve output.
    /// </summary>
    const float FIX_POSITION = 53;

    [SerializeField]
    int index;

    [SerializeField]
    Mask mask;

    /// <summary>
    /// Inner control points of the easing curve from (0,0) to (1,1); only the y of the result is
    /// used.
    /// </summary>
    public static Vector2 mark1 = new Vector2(0.34f, 0.15f);
    public static Vector2 mark2 = new Vector2(0.95f, 0.54f);
    public static Vector2 mark3 = new Vector2(0.97f, 1.46f);

    Vector3 textsStartPosition;
    Vector3 textsDestPosition;

    WheelLocalizationText textHelper;
    Text text;

    Vector3 mLocalPos;

    void Awake()
    {
        EventCenter.AddListener("WheelMultipleChange", PreparePlayAni);
        EventCenter.AddListener("WheelPlayBetRewardEffect", PlayRewardEffect);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("WheelMultipleChange", PreparePlayAni);
        EventCenter.RemoveListener("WheelPlayBetRewardEffect", PlayRewardEffect);
    }

    void Start()
    {
        text = GetComponent<Text>();

        // Only positive-index items are visible at start; index 0 and negative items stay hidden
        // until an animation shows them.
        text.enabled = index > 0;

        textHelper = GetComponent<WheelLocalizationText>();

        textsStartPosition = transform.localPosition;
        textsDestPosition = textsStartPosition + Vector3.up * FIX_POSITION;
    }

    void PreparePlayAni(object multiple)
    {
        text.enabled = true;
        MaskEnable(true);
    }

    public void SetPosition(float percent)
    {
        // The curve's y scales the 53-unit rise, so a y of 0.5 puts the text 26.5 units above its
        // start.
        transform.localPosition = textsStartPosition + Vector3.up * FIX_POSITION *
            Bezier.GetPoint(Vector2.zero, mark1, mark2, mark3, Vector2.one, percent).y;

        // The finish runs only when the driver passes exactly 1.
        if (percent == 1)
        {
            OnAniFinish();
        }
    }

    void OnAniFinish()
    {
        transform.localPosition = textsStartPosition;

        MaskEnable(false);

        // An index beyond the data count keeps its current text, because SetText would read past
        // the end of Datas.
        if (index > BetData.Datas.Length)
        {
            return;
        }

        if (index > 0)
        {
            SetText();
        }
        else
        {
            text.enabled = false;
        }
    }

    void SetText()
    {
        // Slots are 1-based: slot 3 reads Datas[2].
        textHelper.SetContent(BetData.Datas[GetAbsIndex - 1]);
    }

    void MaskEnable(bool enable)
    {
        if (mask != null)
        {
            mask.enabled = enable;
        }
    }

    /// <summary>
    /// For example, -2 and 2 both map to slot 2.
    /// </summary>
    int GetAbsIndex
    {
        get
        {
            if (index < 0)
            {
                return -index;
            }
            else
            {
                return index;
            }
        }
    }

    void PlayRewardEffect(object data)
    {
        // The event data must be a Hashtable with an int "rewardIndex" and an optional string
        // "stype".
        System.Collections.Hashtable hashData = (System.Collections.Hashtable)data;

        // Both the positive and negative items of the rewarded slot react.
        if ((int)hashData["rewardIndex"] != GetAbsIndex)
        {
            return;
        }

        if (hashData["stype"] != null)
        {
            if ((string)hashData["stype"] == "money")
            {
                // The negative item appears at the raised position at 5x scale and shrinks to 1 in
                // 0.1 s. It then grows to 1.4 while fading out over 0.8 s, and finally restores
                // its scale and color and hides.
                if (index < 0)
                {
                    SetTextForMoneyEffect();

                    transform.localPosition = textsDestPosition;

                    Color startColor = text.color;
                    Color destColor = text.color;
                    destColor.a = 0;
                    text.enabled = true;

                    AudioPlayer.Play("Wheel_bet_money.mp3");

                    transform.localScale = Vector3.one * 5;
                    transform.DOScale(1, 0.1f).SetEase(Ease.InQuad).OnComplete(() => {
                        transform.DOScale(1.4f, 0.8f).SetEase(Ease.OutCubic);
                        text.DOColor(destColor, 0.8f).SetEase(Ease.Linear).OnComplete(() => {
                            transform.localScale = Vector3.one;

                            text.color = startColor;

                            text.enabled = false;
                        });
                    });
                }
                else
                {
                    // The positive item starts at alpha 0.9. After a 0.1 s delay it shows the
                    // money text and fades to its original color. It then restores the slot text
                    // and fades it back in from alpha 0.
                    Color startColor = text.color;
                    Color destColor = text.color;

                    startColor.a = 0.9f;

                    text.color = startColor;

                    text.DOColor(destColor, 0.8f).SetEase(Ease.InExpo).SetDelay(0.1f).OnStart(SetTextForMoneyEffect).OnComplete(() => {
                        SetText();
                        startColor.a = 0;
                        text.color = startColor;
                        text.DOColor(destColor, 0.8f).SetEase(Ease.OutExpo);
                    });
                }
            }
        }
    }

    void SetTextForMoneyEffect()
    {
        // The shown value is the wheel item's value times the current multiple; a value of 100 at
        // multiple 3 shows 300.
        BetItemData data = new BetItemData(Global.wheelData.items[GetAbsIndex - 1].id, 
            Global.wheelData.items[GetAbsIndex - 1].type, Global.wheelData.items[GetAbsIndex - 1].value * BetData.Multiple, 1);
        textHelper.SetContent(data);
    }
}
