/*
 * Drives a bomb bubble over a building. On awake it finds the click button, icon animator,
 * countdown text and effect objects by child name. Each time the bubble is enabled it starts a
 * once-per-second loop that refreshes the countdown for bomb _index from Global.islandData. When
 * the bomb's status changes, the loop switches the matching effect and fires an animator trigger.
 * Clicks ask CarnivalMgr for the bomb's details unless the bubble is hidden or the bomb is
 * defusing or exploding.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BombButton : BuildingBubbleBase
{
    private Animator _iconAnimator;
    private Text _countDownText;
    private GameObject _effectForLong;
    private GameObject _effectForShort;
    private GameObject _effectForBoom;
    private GameObject _effectForDefuse;

    /// <summary>
    /// Starts at BombStatus's default and survives disabling, so re-enabling with an unchanged
    /// status fires no new trigger.
    /// </summary>
    private BombStatus _currentStatus;

    // OnAwake is called when the script is being loaded.
    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
    }

    // Initialize the UI components.
    private void InitUI()
    {
        // Children are matched by exact name; a missing child leaves its field null.
        for (int i = 0, count = _transform.childCount; i < count; i++)
        {
            var child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Bubble":
                    child.GetComponentInChildren<Button>().onClick.AddListener(OnClick);
                    _iconAnimator = child.Find("Icon").GetComponent<Animator>();
                    // Effect_1, Effect_2 and Effect_3 map to the long-fuse, short-fuse and boom
                    // effects.
                    var effects = child.Find("Effect_");
                    _effectForLong = effects.Find("Effect_1").gameObject;
                    _effectForShort = effects.Find("Effect_2").gameObject;
                    _effectForBoom = effects.Find("Effect_3").gameObject;
                    break;
                case "CountDown":
                    _countDownText = child.GetComponentInChildren<Text>();
                    break;
                case "Chai_effect":
                    _effectForDefuse = child.gameObject;
                    // The defuse effect stays hidden until PlayDefuseEffect turns it on.
                    _effectForDefuse.SetActive(false);
                    break;
            }
        }
    }

    // Handle the click event.
    private void OnClick()
    {
        if (!Visible || _currentStatus == BombStatus.Defusing || _currentStatus == BombStatus.Booming)
        {
            return;
        }

        StartCoroutine(MonoSingleton<CarnivalMgr>.Instance.CheckSelfBombDetail(_index));
    }

    // Trigger the guide.
    public override void TriggerGuide()
    {
        base.TriggerGuide();
        // The defuse guide starts only if it is not already showing and is not paused.
        if (!CSharpSingleton<CarnivalGuideMgr>.Instance.isShowingDefuseBubbleGuide &&
            !CSharpSingleton<CarnivalGuideMgr>.Instance.IsNeedPauseBombDefuseGuide())
        {
            GuideMgr.Instance.SetTarget(GuideTargetID.CarnivalBombBubble, _transform, GuideTargetType.UI);
            GuideMgr.Instance.ActiveGuide(GuideID.CarnivalBombDefuseBegin);
        }
    }

    // Coroutine to play the defuse effect.
    public IEnumerator PlayDefuseEffect()
    {
        _effectForDefuse.SetActive(true);
        yield return new WaitForSeconds(1);
        _effectForDefuse.SetActive(false);
    }

    // OnBubbleEnable is called when the GameObject is enabled.
    protected override void OnBubbleEnable()
    {
        base.OnBubbleEnable();
        // Unity stops this coroutine when the object is disabled, so each enable starts one fresh
        // loop.
        StartCoroutine(SetStatus());
    }

    // Coroutine to set the status of the bomb.
    private IEnumerator SetStatus()
    {
        // One wait object is reused for every tick of the endless loop.
        var waiter = new WaitForSeconds(1);
        while (true)
        {
            // The countdown text refreshes every second even when the status is unchanged.
            _countDownText.text = Utils.GetCountdownString(Global.islandData.GetBombLeftSecond(_index));
            var status = Global.islandData.GetBombStatus(_index);
            if (_currentStatus != status)
            {
                _currentStatus = status;
                // This also hides the defuse effect, so a status change during PlayDefuseEffect
                // cuts it short.
                SetEffectActive();
                // Statuses other than these three fire no trigger, and SetEffectActive leaves all
                // three effects off.
                switch (_currentStatus)
                {
                    case BombStatus.LongTimeToBoom:
                        _iconAnimator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("LongTime"));
                        break;
                    case BombStatus.ShortTimeToBoom:
                        _iconAnimator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("ShortTime"));
                        break;
                    case BombStatus.Booming:
                        _iconAnimator.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("Boom"));
                        break;
                }
            }

            yield return waiter;
        }
    }

    // Set the active state of the effects.
    private void SetEffectActive()
    {
        // At most one of the three effects is on, matching the current status.
        _effectForLong.SetActive(BombStatus.LongTimeToBoom == _currentStatus);
        _effectForShort.SetActive(BombStatus.ShortTimeToBoom == _currentStatus);
        _effectForBoom.SetActive(BombStatus.Booming == _currentStatus);
        _effectForDefuse.SetActive(false);
    }
}
