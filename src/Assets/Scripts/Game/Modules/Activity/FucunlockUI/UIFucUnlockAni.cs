/*
 * Plays the unlock animation for a feature and, when the unlock button is tapped, sends the unlock
 * request and flies the feature icon to its entry on screen. Opening sizes the icon from the role
 * asset cache and fades the intro group in. The click runs StartUnlock, which hides with a tip,
 * hides on a failed request, or continues into FlyIntoAct. FlyIntoAct picks the target from the
 * data's position and id, tweens the icon there, starts the feature's guide and closes. Every exit
 * path ends in Hide, which also re-enables clicking.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class UIFucUnlockAni : UIWin {
    [SerializeField]
    Image _unlockSprite;
    [SerializeField]
    Image _mask;
    [SerializeField]
    Text _unlockId;
    [SerializeField]
    CanvasGroup _canvasGroup;
    [SerializeField]
    CanvasGroup _startNewFuc;
    [SerializeField]
    Button _starUnlockBtn;

    [SerializeField]
    ObjectCache _roleAssets;

    readonly float _iconFlyTime = 1f;
    readonly float _maskHideTime = 0.3f;

    FucUnlockData _data;
    /// <summary>
    /// Cleared on the first click and set back only by Hide, so taps during the request or flight
    /// are ignored.
    /// </summary>
    bool isCanClick = true;
    // sprite texture target width and height
    Vector2 _targetTextureWH = new Vector2(256, 256);
    Vector2 _targetStaticTextureWH = new Vector2(200, 200);
    Vector2 _targetStatic2TextureWH = new Vector2(225, 225);

    protected override void OnAwake() {
        base.OnAwake();
        _starUnlockBtn.onClick.AddListener(UnlockBtnClick);
        _startNewFuc.gameObject.SetActive(false);
        _data = FucUnlockMgr.Instance.curUnlockData;
    }

    protected override void OnOpen(object openParams) {
        base.OnOpen(openParams);
        if (openParams != null) {
            _data = FucUnlockMgr.Instance.GetUnlockDataById((string)openParams);
            // Opening with an id forces the outer list position, so the icon later flies to that
            // feature's activity button.
            _data.position = ActivityType.OuterExtList;
        }
        AudioPlayer.Play("ShowFucUnlockAni.mp3");
        SetSpriteAndText();
        StartCoroutine(OnShow());
    }

    void SetSpriteAndText()
    {
        Sprite activitySprite = _roleAssets.GetSprite(_data.id);
        _unlockSprite.rectTransform.sizeDelta = CacluateTextureWH(activitySprite, _data.id);
        _unlockSprite.sprite = activitySprite;
        _unlockId.text = _data.FunctionName;
    }

    public IEnumerator OnShow()
    {
        yield return new WaitForSeconds(0.05f);
        _startNewFuc.gameObject.SetActive(true);
        _startNewFuc.alpha = 0;
        _startNewFuc.DOFade(1, 0.5f);
    }
    /// <summary>
    /// Scales the texture to the target WH.
    /// </summary>
    /// <returns>The texture to target WH.</returns>
    /// <param name="sprite">Sprite.</param>
    Vector2 CacluateTextureWH(Sprite sprite, string id)
    {
        Vector2 sourceWH;
        float newTargetTextureW;
        float newTargetTextureH;
        float ratio;
        // Each case also resets the icon to its parent's origin.
        switch (id)
        {
            case "dungeon":
            case "bet":
            case "pet":
                sourceWH = _targetStaticTextureWH;
                _unlockSprite.transform.localPosition = Vector3.zero;
                break;
            case "mineShell":
            case "superWheel":
                sourceWH = _targetStatic2TextureWH;
                _unlockSprite.transform.localPosition = Vector3.zero;
                break;
            default:
                sourceWH = _targetTextureWH;
                _unlockSprite.transform.localPosition = Vector3.zero;
                break;
        }

        // The sprite keeps its aspect ratio within the box: a 512 by 256 texture in the 256 box
        // gives ratio 2 and size 256 by 128; a 100 by 200 texture gives ratio 0.5 and size 128 by
        // 256.
        ratio = (float)sprite.texture.width / (float)sprite.texture.height;
        if (ratio >= 1)
        {
            newTargetTextureW = sourceWH.x;
            newTargetTextureH = sourceWH.y / ratio;
        }
        else
        {
            newTargetTextureH = sourceWH.x;
            newTargetTextureW = sourceWH.x * ratio;
        }

        return new Vector2(newTargetTextureW, newTargetTextureH);
    }

    /// <summary>
    /// Raises the unlock BTN click event.
    /// </summary>
    void UnlockBtnClick()
    {
        if (isCanClick)
        {
            isCanClick = false;
            StartCoroutine(StartUnlock());
        }
    }
    /// <summary>
    /// Funtion unlock request 
    /// </summary>
    /// <returns>The unlock.</returns>
    IEnumerator StartUnlock()
    {
        if (!FucUnlockMgr.Instance.IsCanUnlock())
        {
            // Without enough stars the guide task is marked finished, the window closes and a tip
            // is shown; no request is sent.
            FucUnlockMgr.Instance.GuideTaskFinish();
            Hide();
            TopTip.Show(Language.GetText("FucUnlock.starless", true), 2);
            yield break;
        }
        else
        {
            // unlock function request
            yield return FucUnlockMgr.Instance.UnlockCurFuc();
        }
        // IsRequestSucess is read after UnlockCurFuc completes; a failed request closes without
        // the flight.
        if (!FucUnlockMgr.Instance.IsRequestSucess)
        {
            FucUnlockMgr.Instance.GuideTaskFinish();
            Hide();
        }
        else
        {
            yield return null;
            // fly into activity entrance
            yield return FlyIntoAct();
        }
    }
    /// <summary>
    /// Flies the into act.
    /// </summary>
    /// <returns>The into act.</returns>
    IEnumerator FlyIntoAct()
    {
        Vector3 targetActPos = new Vector3();
        // Positions other than the three listed, and unlisted ids in the social list, leave the
        // target at the world origin.
        switch (_data.position)
        {
            case ActivityType.InnerActList:
                targetActPos = ActivityCenterUI.Instance.ActSwitchTrans.position;
                break;
            case ActivityType.OuterExtList:
                targetActPos = ActivityCenterUI.Instance.GetActBtnRectTrans(_data.id).position;
                break;
            case ActivityType.SocialShareList:
                switch (_data.id)
                {
                    case "mineShell":
                        targetActPos = UIMenu.Instance.SwitchTrans.position + new Vector3(0.5f, 0, 0); 
                        break;
                    case "bet":
                        targetActPos = BetRotateModel.GetRingMesh().transform.position + new Vector3(0, -1.2f, 0);
                        break;
                    case "superWheel":
                        // superWheel skips the flight: the window closes at once and its guide
                        // starts through CoroutineProxy.
                        Hide();
                        CoroutineProxy.Start(StartFucGuide());
                        yield break;
                    default:
                        break;
                }

                break;
        }

        _mask.DOFade(0, _maskHideTime);
        _canvasGroup.DOFade(0, _maskHideTime);
        int _soundKey = AudioPlayer.Play("AngryBirdUseMagicStick.mp3");
        // The Animator is switched off before the icon is tweened by move, fade and scale.
        _unlockSprite.GetComponent<Animator>().enabled = false;
        var _tween = _unlockSprite.rectTransform.DOMove(targetActPos, _iconFlyTime).SetEase(Ease.InOutQuart);
        _unlockSprite.DOFade(0, 1.5f).SetEase(Ease.InOutQuart);
        // _tween is reassigned, so input stays disabled until the 1-second scale tween completes;
        // the 1.5-second fade may still be running.
        _tween = _unlockSprite.transform.DOScale(Vector3.one * 0.2f, _iconFlyTime).SetEase(Ease.InOutQuart);

        yield return GameStateUtils.DisableInputUntil(_tween.WaitForCompletion());

        // The guide is started through CoroutineProxy just before Hide destroys this object.
        CoroutineProxy.Start(StartFucGuide());
        AudioPlayer.Instance.Stop(_soundKey);
        Hide();
    }

    /// <summary>
    /// Starts the fuc guide.
    /// </summary>
    /// <returns>The fuc guide.</returns>
    IEnumerator StartFucGuide()
    {
        // Each listed id opens its guide, superWheel instead waits for its guide request, and any
        // other id opens nothing; the guide task is finished in every case.
        switch (_data.id)
        {
            case "dungeon":
                GuideMgr.Instance.ActiveGuide(GuideID.Dungeon);
                break;
            case "superWheel":
                yield return SuperWheelGuideData.Instance.RequestGuide();
                break;
            case "pet":
                GuideMgr.Instance.ActiveGuide(GuideID.Pet);
                break;
			case "slingshot":
				GuideMgr.Instance.ActiveGuide(GuideID.AngryBird);
				break;
            case "family":
                GuideMgr.Instance.ActiveGuide(GuideID.Union);
                break;
            case "bet":
                GuideMgr.Instance.ActiveGuide(GuideID.Bet);
                break;
            case "mineShell":
                GuideMgr.Instance.ActiveGuide(GuideID.OreIsland);
                break;
            default:
                break;
        }
		FucUnlockMgr.Instance.GuideTaskFinish();
		yield return new WaitForEndOfFrame();
    }

    void Hide()
    {
        isCanClick = true;
        Close(null);
        Destroy(this.gameObject);
    }
}
