/*
 * Listens for WheelMultipleChange. When the multiple differs from the last one applied, it stores
 * it in BetData and reloads the bet texts for it. It then tweens aniPercent to 1 over 0.35 s, and
 * every step passes the percent to each WheelBetItemAni. Input stays disabled until the tween
 * ends.
 */
using DG.Tweening;
using UnityEngine;

public class WheelBetTextAni : WheelDynamicTexts {

    [SerializeField]
    WheelLocalizationText[] textsForBet;

    [SerializeField]
    WheelBetItemAni[] aniItems;

    int multiple;
    int multiplePrevious;

    Tween tween;

    [HideInInspector]
    public float _aniPercent = 0;
    /// <summary>
    /// The tween writes through this setter, so every step moves the items.
    /// </summary>
    public float aniPercent {
        get {
            return _aniPercent;
        }
        set {
            _aniPercent = value;
            SetTextsPosition(_aniPercent);
        }
    }

    void Awake()
    {
        EventCenter.AddListener("WheelMultipleChange", StartChange);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("WheelMultipleChange", StartChange);
    }

    void StartChange(object _multiple)
    {
        multiple = (int)_multiple;

        if (NeedChangeMultiple)
        {
            OnMultipleChange();
        }
    }

    void OnMultipleChange()
    {

        BetData.SetMultiple(multiple);

        InitAniText(BetData.GetDatasFromMultiple(multiple), textsForBet);

        // Recording the value before playing makes a repeat of the same multiple do nothing.
        multiplePrevious = multiple;

        Play();
    }

    void Play()
    {
        // The replacement tween reads the current percent, so an interrupted run continues from
        // where it stopped rather than from 0.
        if (tween != null)
        {
            tween.Kill();
        }

        tween = DOTween.To(() => aniPercent, x => aniPercent = x, 1, 0.35f).OnComplete(() => {
            // Resets the backing field directly, so the items are not moved, and the next run
            // starts at 0.
            _aniPercent = 0;
            tween = null;
        });
        
        GameStateUtils.DisableInputUntil(tween);
    }
    void SetTextsPosition(float percent)
    {
        for(int i = 0; i < aniItems.Length; i++)
        {
            aniItems[i].SetPosition(percent);
        }
    }

    bool NeedChangeMultiple
    {
        get
        {
            return multiple != multiplePrevious;
        }
    }
}
