/*
 * Runs a timed catching minigame: items fall from several emitters and the player drags a
 * collector sideways to catch them. OnOpen resets the round, subscribes to drag input and starts
 * MainProcess, which plays a 3-2-1 intro and then runs the countdown, guide and emission
 * coroutines side by side. Catching a "boom" item ends the round early, while money items add a
 * scaled amount and move a coin-heap sprite on the collector. The flags _isPlaying and _isBoomEnd
 * and the counter _dropingItemCount are shared between those coroutines, the drag handler and the
 * catch callbacks. Once no item is still falling, the caught ids, the elapsed time and the boom
 * flag go to CarnivalMgr, and the reward it returns is shown before the window closes.
 */
using Lean;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Events;
using XLua;

[Hotfix]
public class UICollectCoins : UIWin
{
    // Nested Class
    private class CoinsHeapAnchorNames
    {
        /// <summary>
        /// Anchor names are looked up by the index that GetNameIndex returns, so their order must
        /// stay low, middle, high.
        /// </summary>
        public static readonly List<string> CoinsHeapAnchorNameList;
        static CoinsHeapAnchorNames()
        {
            CoinsHeapAnchorNameList = new List<string>
            {
                "low","middle","high"
            };
        }

        /// <summary>
        /// Picks a heap anchor from thresholds at 2, 5 and 10 times the largest money value scaled
        /// by the island coefficient. Example: largest 100 and coefficient 1.5 give 150, so 299
        /// gives -1, 700 gives 0, 1000 gives 1 and 1500 gives 2. The result -1 matches no anchor,
        /// so no heap is shown.
        /// </summary>
        public static int GetNameIndex(int money)
        {
            int largestMoney = MonoSingleton<CarnivalMgr>.Instance.collectCoinsConfig.LargestMoneyItemValue;
            // The int cast truncates the scaled value, so the thresholds are whole numbers.
            largestMoney = (int)(largestMoney * Global.islandConfigs.GetCoefficient(Global.islandData.islandId));
            if (money < largestMoney * 2)
            {
                return -1;
            }
            else if (money < largestMoney * 5)
            {
                return 0;
            }
            else if (money < largestMoney * 10)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
    }

    // Const Value
    const int CollectorAttachmentMoveForwardX = 0;
    /// <summary>
    /// The attachment x offset used while moving backward; forward movement uses 0. It is applied
    /// in OnFingerDrag whenever the direction changes.
    /// </summary>
    const int CollectorAttachmentMoveBackwardX = 50;
    /// <summary>
    /// Serves both as the delay before the guide appears and as the duration passed to the spine
    /// Attach call.
    /// </summary>
    const float SecondBeforePullout = 1f;

    // Serialize Value
    [SerializeField] Sprite _coinsHeapSprite;
    [SerializeField] GameObject _fallItemPrefab;
    [SerializeField] GameObject _gainMoneyItemPrefab;
    [SerializeField] GameObject _risingTextItemPrefab;

    // Component Value
    SkeletonGraphic _countDownSpine;

    AttachSpriteToSpine _collectorSpine;
    Transform _collectorTrans;
    Transform _collectorAttachmentTrans;
    GameObject _boomEffectGO;
    SkeletonGraphic _reboundCoinsSpine;

    List<Transform> _emitterList;
    Transform _itemParentTrans;

    Text _countDownText;
    Text _collectMoneyText;

    FadeImage _maskFade;
    GainMoneyItem _gainMoneyItem;

    //Data Value
    CarnivalCollectCoinsConfig _config;

    // Pool
    ObjectPool _itemPool;
    ObjectPool _risingItemPool;

    // Local Value
    bool _isPlaying;
    /// <summary>
    /// Stays true until the first drag. It forces the walk animation on that drag, and PauseGuide
    /// reads it to tell whether the player has moved yet.
    /// </summary>
    bool _isFirstMove;
    bool _movingForward;
    Vector3 _collectorPostion;

    DateTime _beginTime;
    DateTime _endTime;
    DateTime _doneTime;
    /// <summary>
    /// Written only by CountDown, so after a boom it holds the last value measured before the round
    /// stopped.
    /// </summary>
    double _leftMillisecond;

    int _collectMoney;
    /// <summary>
    /// Counts items in flight: it rises on each emit and falls in the recycle callback, and
    /// MainProcess waits for it to reach zero.
    /// </summary>
    int _dropingItemCount;
    /// <summary>
    /// Once set by a boom, further catches and drags are ignored and the flag is sent with the
    /// reward request.
    /// </summary>
    bool _isBoomEnd;

    /// <summary>
    /// Holds the ids of caught non-boom items, one entry per catch, so repeated catches of the same
    /// item are each kept.
    /// </summary>
    List<string> _collectItemIdList;

    int _emitItemAudioId;

    float _islandCoefficient;

    /// <summary>
    /// The drag bounds run from minus half to plus half the popup canvas width, measured around the
    /// center.
    /// </summary>
    float _minCollectorPosX;
    float _maxCollectorPosX;

    [DoNotGen]
    public UICollectCoins()
    {
        _emitterList = new List<Transform>();
        _collectItemIdList = new List<string>();
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        _islandCoefficient = Global.islandConfigs.GetCoefficient(Global.islandData.islandId);

        _minCollectorPosX = -((Global.canvas.Popup.transform as RectTransform).sizeDelta.x / 2f);
        _maxCollectorPosX = (Global.canvas.Popup.transform as RectTransform).sizeDelta.x / 2f;
        _config = MonoSingleton<CarnivalMgr>.Instance.collectCoinsConfig;
        // Both pools are created once here and destroyed only in OnWinDestroy, so they carry over
        // across reopenings.
        _itemPool = new ObjectPool(_fallItemPrefab, 20, false);
        _risingItemPool = new ObjectPool(_risingTextItemPrefab, 20, false);

        InitUI();
    }

    //UI Init
    void InitUI()
    {
        // Binds children by their names; children with other names are ignored.
        for (int i = 0; i < _transform.childCount; i++)
        {
            Transform child = _transform.GetChild(i);

            switch (child.name)
            {
                case "Mask":
                    _maskFade = child.GetComponent<FadeImage>();
                    break;
                case "Canvas":
                    InitCanvasUI(child);
                    break;
                case "CountDownSpine":
                    _countDownSpine = child.GetComponent<SkeletonGraphic>();
                    break;
                case "Emitters":
                    // The first child of Emitters serves as a template, and clones are added until
                    // there are EmitterNum emitters; an EmitterNum of 1 or less keeps only the
                    // template.
                    _emitterList.Add(child.GetChild(0));

                    for (int j = 1; j < _config.EmitterNum; j++)
                    {
                        Transform emitter = Instantiate(_emitterList[0]).transform;
                        emitter.SetParent(child, false);
                        _emitterList.Add(emitter);
                    }
                    break;
                case "Result":
                    Transform gainMoneyItemTrans = Instantiate(_gainMoneyItemPrefab).transform;
                    gainMoneyItemTrans.SetParent(child, false);
                    _gainMoneyItem = gainMoneyItemTrans.GetComponent<GainMoneyItem>();
                    break;
                default:
                    break;
            }
        }
    }

    void InitCanvasUI(Transform canvasTrans)
    {
        canvasTrans.GetComponent<Canvas>().sortingLayerName = "UI";
        for (int i = 0; i < canvasTrans.childCount; i++)
        {
            Transform child = canvasTrans.GetChild(i);

            switch (child.name)
            {
                case "Collector":
                    _collectorTrans = child;
                    _collectorSpine = child.Find("Spine").GetComponent<AttachSpriteToSpine>();
                    _collectorAttachmentTrans = child.Find("Attachment");
                    _boomEffectGO = child.Find("BoomEffect").gameObject;
                    // The rebound spine stays hidden until the first money item is caught.
                    _reboundCoinsSpine = _collectorAttachmentTrans.Find("ReboundCoins").GetComponent<SkeletonGraphic>();
                    _reboundCoinsSpine.gameObject.SetActive(false);
                    break;
                case "FallItems":
                    _itemParentTrans = child;
                    break;
                case "CountDown":
                    _countDownText = child.Find("Value").GetComponent<Text>();
                    break;
                case "CollectMoney":
                    _collectMoneyText = child.Find("Value").GetComponent<Text>();
                    break;
                default:
                    break;
            }
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // Without a config the window closes before drag input is subscribed and before any
        // coroutine starts.
        if (_config == null)
        {
            Debug.LogError("No collect coins config");
            Close();
            return;
        }

        // 隐藏轮盘
        EventCenter.Invoke("TweenWheelButton", false);

        Handheld.Vibrate();
        ResetStatus();

        // Each open adds this handler and OnClose removes it, which keeps one handler per open
        // window.
        LeanTouch.OnDrag += OnFingerDrag;
        StartCoroutine(MainProcess());
    }

    /// <summary>
    /// The window can be opened again, so all round state is reset here; the collector is moved
    /// back to x = 0 and keeps its y.
    /// </summary>
    void ResetStatus()
    {
        _maskFade.FadeIn();

        //Local reset
        _isPlaying = false;
        _isFirstMove = true;
        _movingForward = true;
        _isBoomEnd = false;

        _dropingItemCount = 0;

        //Data reset
        _collectItemIdList.Clear();
        RefreshCollectMoneyNum(0);
        // Shows the full time before the round starts.
        SetCountDownText(_config.TotalMilliSecond);


        _collectorTrans.localPosition = new Vector3(0, _collectorTrans.localPosition.y);
        _countDownSpine.gameObject.SetActive(true);
        _countDownSpine.Initialize(true);

        _boomEffectGO.SetActive(false);
    }

    IEnumerator ShowGuide()
    {
        // Runs only when the guide manager asks for it, and waits SecondBeforePullout after play
        // starts. The trigger is recorded even if PauseGuide then stops the guide from activating.
        if (!CSharpSingleton<CarnivalGuideMgr>.Instance.NeedShowCollectCoinsGuide())
        {
            yield break;
        }
        yield return new WaitForSeconds(SecondBeforePullout);

        CSharpSingleton<CarnivalGuideMgr>.Instance.RecordTriggerCollectCoinsGuide();

        if (!PauseGuide())
        {
            GuideMgr.Instance.ActiveGuide(GuideID.CarnivalCollectCoins);
        }
    }

    public bool PauseGuide()
    {
        // Returns true once the player has dragged or the round is not playing, which stops the
        // guide.
        return !_isFirstMove || !_isPlaying;
    }

    IEnumerator MainProcess()
    {
        // The begin and end times are set only after the intro has finished, so the intro does not
        // use up play time.
        yield return PlayOpeningAnimation();

        _beginTime = DateTime.Now;
        _endTime = _beginTime.AddMilliseconds(_config.TotalMilliSecond);
        _isPlaying = true;
        StartCoroutine(CountDown());
        StartCoroutine(ShowGuide());
        // Returns once _isPlaying turns false, either from timeout in CountDown or from a boom.
        yield return EmitItems();

        // Waits for items still in flight, so they can still be caught and counted after time runs
        // out.
        while (_dropingItemCount > 0)
        {
            yield return null;
        }

        AudioPlayer.Instance.Stop(_emitItemAudioId);

        _doneTime = DateTime.Now;
        // Sends the elapsed time as TotalMilliSecond minus the time left, clamped to the valid
        // range. Example: a total of 30000 with 12000 left at a boom sends 18000; on timeout the
        // time left is 0 or less, so 30000 is sent.
        StartCoroutine(MonoSingleton<CarnivalMgr>.Instance.GetCollectCoinsReward(_collectItemIdList, Mathf.Clamp((int)(_config.TotalMilliSecond - _leftMillisecond), 0, _config.TotalMilliSecond), _isBoomEnd, OnGetRewardResult));

        if (!_isBoomEnd)
        {
            _collectorSpine.PlayAnimation("huanhu", true);
            AudioPlayer.Play("CollectCoins_Cheer.mp3");
        }
    }

    /// <summary>
    /// Counts 3, 2, 1, 0 at one second each. At 2 the collector's entrance animation starts, and
    /// the collector is shown one frame later.
    /// </summary>
    IEnumerator PlayOpeningAnimation()
    {
        _collectorSpine.gameObject.SetActive(false);

        AudioPlayer.Play("CollectCoins_CountDown.mp3");
        for (int countDown = 3; countDown >= 0; countDown--)
        {
            if (countDown == 2)
            {
                _collectorSpine.PlayAnimationList(new List<string> { "jinchang", "Qzou" }, true);
                yield return new WaitForEndOfFrame();
                _collectorSpine.gameObject.SetActive(true);
            }
            _countDownSpine.ChangeAnimation(countDown.ToString(), true);
            yield return new WaitForSeconds(1f);
        }
        _countDownSpine.gameObject.SetActive(false);
    }

    IEnumerator CountDown()
    {
        // Despite its name, the wait is 0.01 s, so the timer text updates about every hundredth of
        // a second.
        WaitForSeconds waitHalfSecond = new WaitForSeconds(0.01f);
        while (_isPlaying)
        {
            // The time left comes from the wall-clock end time, not from summed frame deltas.
            _leftMillisecond = (_endTime - DateTime.Now).TotalMilliseconds;
            SetCountDownText((int)_leftMillisecond);
            if (_leftMillisecond <= 0)
            {
                // Clearing _isPlaying here also ends the EmitItems loop and stops new guide
                // activation.
                _isPlaying = false;
                yield break;
            }
            yield return waitHalfSecond;
        }
    }

    //Drop and Collect
    IEnumerator EmitItems()
    {
        // Takes the emission gap for elapsed time 0.
        float drop_item_second = _config.GetEmissionGapSecond(0);
        WaitForSeconds waitNextDrop = new WaitForSeconds(drop_item_second);

        AudioParms emitParms = new AudioParms("CollectCoins_EmitItems.mp3");
        emitParms.Loop();
        _emitItemAudioId = AudioPlayer.Instance.Play(emitParms);

        while (_isPlaying)
        {
            // Each emitter can drop one item per wave; a null config means that emitter drops
            // nothing this wave.
            for (int i = 0, iMax = _emitterList.Count; i < iMax; i++)
            {
                CarnivalCollectCoinsItemConfig randomItem = _config.GetRandomDropItem();
                if (randomItem != null)
                {
                    _dropingItemCount++;
                    // The recycle callback returns the item to the pool and decrements the
                    // in-flight count; OnCollectItem runs when the item is caught.
                    _itemPool.Retrive().GetComponent<CollectCoinsItem>().SetItem(randomItem, _itemParentTrans, _emitterList[i].position,
                        (go) => { _itemPool.Recycle(go); _dropingItemCount--; },
                        OnCollectItem);
                }
            }

            yield return waitNextDrop;

            // dynamic change emission gap
            float newDropGapSecond = _config.GetEmissionGapSecond((int)(DateTime.Now - _beginTime).TotalMilliseconds);
            if (newDropGapSecond != drop_item_second)
            {
                drop_item_second = newDropGapSecond;
                waitNextDrop = new WaitForSeconds(drop_item_second);
            }
        }
    }

    void OnGetRewardResult(RewardDisplayInfo rewardInfo)
    {
        StartCoroutine(ShowReward(rewardInfo));
    }

    IEnumerator ShowReward(RewardDisplayInfo rewardInfo)
    {
        // Keeps at least one second between the last item landing and the reward display. Example:
        // a reply after 300 ms waits a further 0.7 s.
        double minusMillisecond = (DateTime.Now - _doneTime).TotalMilliseconds;
        double secondMillisecond = 1000;
        if (minusMillisecond < secondMillisecond)
        {
            yield return new WaitForSeconds((float)(secondMillisecond - minusMillisecond) / 1000);
        }

        // With no reward at all, the window just closes.
        if (rewardInfo.commonRewardData.RewardCount <= 0)
        {
            Close();
        }
        else
        {
            List<RewardDetailData> plusMoneyList = rewardInfo.commonRewardData.GetRewardsByType("money");
            // Only the first money entry is animated, through the gain display with the current
            // bet multiple.
            if (plusMoneyList.Count > 0 && plusMoneyList[0].Num > 0)
            {
                _gainMoneyItem.Show(plusMoneyList[0].Num, BetData.Multiple);
                yield return _gainMoneyItem.WaitForPlayDone();
            }

            rewardInfo.ModifyProperty();
            rewardInfo.ResumeProperty();
            // Input stays disabled until ShowPropertyReward completes, even though the window
            // closes right after it starts.
            GameStateUtils.DisableInputUntil(ShowPropertyReward(rewardInfo));
            Close();
        }
    }

    /// <summary>
    /// The money reward is removed first because it was already shown. Any remaining rewards are
    /// displayed as bubbles, and KeepAutoPlay(false) is called either when that display completes
    /// or right away.
    /// </summary>
    IEnumerator ShowPropertyReward(RewardDisplayInfo rewardInfo)
    {
        yield return new WaitForSeconds(2f);
        rewardInfo.commonRewardData.RemoveRewardByType("money");
        if (rewardInfo.commonRewardData.RewardCount > 0)
        {
            rewardInfo.SetUseBubbleItem()
                .SetCompleteCallback(
                    () =>
                    {
                        WheelButton.Instance.KeepAutoPlay(false);
                    }).Display();
        }
        else
        {
            WheelButton.Instance.KeepAutoPlay(false);
        }
    }

    /// <summary>
    /// Changing the total also moves the coin heap, so it always matches the current amount.
    /// </summary>
    void RefreshCollectMoneyNum(int newValue)
    {
        _collectMoney = newValue;
        _collectMoneyText.text = Utils.FormatMoneyString(_collectMoney.ToString());
        SetCoinsHeapPosition();
    }

    void SetCountDownText(int leftMilliSecond)
    {
        // Clamps to the range 0 to TotalMilliSecond and formats as seconds with two decimals, for
        // example 7250 becomes "07.25".
        leftMilliSecond = Mathf.Clamp(leftMilliSecond, 0, _config.TotalMilliSecond);
        _countDownText.text = string.Format("{0:00.00}", leftMilliSecond / 1000f);
    }

    // Touch to Move
    void OnFingerDrag(Vector2 deltaPosition)
    {
        // Drags are ignored after a boom, or once time is up and no item is still falling; while
        // leftover items fall, the player can still move.
        if (_isBoomEnd || (!_isPlaying && _dropingItemCount <= 0))
        {
            return;
        }

        _collectorPostion = _collectorTrans.localPosition;
        _collectorPostion.x = Mathf.Clamp(_collectorPostion.x + deltaPosition.x, _minCollectorPosX, _maxCollectorPosX);
        _collectorTrans.localPosition = _collectorPostion;

        // A negative x delta counts as moving forward.
        bool isMovingForward = deltaPosition.x < 0;

        // The animation and the attachment offset change only on the first drag or when the
        // direction reverses, not on every drag event.
        if (_isFirstMove || _movingForward != isMovingForward)
        {
            _isFirstMove = false;
            _movingForward = isMovingForward;

            string animationName = _movingForward ? "Qzou" : "Hzou";
            _collectorSpine.PlayAnimation(animationName, true);

            int currentAttachmentTransMoveX = _movingForward ? CollectorAttachmentMoveForwardX : CollectorAttachmentMoveBackwardX;
            _collectorAttachmentTrans.localPosition = new Vector3(currentAttachmentTransMoveX, _collectorAttachmentTrans.localPosition.y);
        }
    }

    //Record item
    void OnCollectItem(CarnivalCollectCoinsItemConfig itemConfig)
    {
        // After a boom, items that are still falling no longer count.
        if (_isBoomEnd)
        {
            return;
        }

        switch (itemConfig.Type)
        {
            case "boom":
                AudioPlayer.Play("CollectCoins_Boom.mp3");
                _isBoomEnd = true;
                _isPlaying = false;
                StartCoroutine(Global.Camera.Shake(0.4f));

                _collectorSpine.PlayAnimation("baozha", true);
                _boomEffectGO.SetActive(true);
                break;
            case "money":
                // The special sound plays for the largest value, compared against the unscaled
                // Num.
                string audioName = _config.LargestMoneyItemValue == itemConfig.Num ?
                    "CollectCoins_LargestMoney.mp3" : "CollectCoins_NormalMoney.mp3";
                AudioPlayer.Play(audioName);

                // Money is scaled by the island coefficient and truncated, for example 100 times
                // 1.5 gives 150.
                int gainNum = (int)(itemConfig.Num * _islandCoefficient);
                RefreshCollectMoneyNum(_collectMoney + gainNum);
                PlayReboundCoinsSpine();

                _collectItemIdList.Add(itemConfig.Id);
                ShowRisingItem(itemConfig, gainNum);
                break;
            default:
                // Other item types are recorded with their unscaled Num.
                _collectItemIdList.Add(itemConfig.Id);
                ShowRisingItem(itemConfig, itemConfig.Num);
                break;
        }
    }

    void ShowRisingItem(CarnivalCollectCoinsItemConfig item, int num)
    {
        RewardDetailData detailData = new RewardDetailData(item.Type, num, num, item.Param);
        var risingTrans = _risingItemPool.Retrive().transform;

        risingTrans.SetParent(_transform, false);
        risingTrans.position = _collectorAttachmentTrans.position;
        // Places the rising text 60 units above the collector attachment, in local space.
        risingTrans.localPosition += new Vector3(0, 60, 0);

        risingTrans.GetComponent<RisingTextItem>().Show(detailData, () =>
        {
            _risingItemPool.Recycle(risingTrans.gameObject);
        });
    }

    private void PlayReboundCoinsSpine()
    {
        _reboundCoinsSpine.gameObject.SetActive(true);
        // The int version of Random.Range excludes its upper bound, so this picks one of tan1,
        // tan2 or tan3.
        _reboundCoinsSpine.ChangeAnimation(string.Format("tan{0}", UnityEngine.Random.Range(1, 4)), false, 1f);
    }

    /// <summary>
    /// Attaches the heap sprite to the anchor chosen by GetNameIndex and detaches the others; an
    /// index of -1 detaches all of them.
    /// </summary>
    void SetCoinsHeapPosition()
    {
        int spineSlotSpriteIndex = CoinsHeapAnchorNames.GetNameIndex(_collectMoney);

        for (int i = 0, iMax = CoinsHeapAnchorNames.CoinsHeapAnchorNameList.Count; i < iMax; i++)
        {
            if (i == spineSlotSpriteIndex)
            {
                _collectorSpine.Attach(_coinsHeapSprite, CoinsHeapAnchorNames.CoinsHeapAnchorNameList[i], SecondBeforePullout);
            }
            else
            {
                _collectorSpine.Dettach(CoinsHeapAnchorNames.CoinsHeapAnchorNameList[i]);
            }
        }
    }

    protected override void OnClose()
    {
        base.OnClose();

        // Undoes what OnOpen set up: clears the spine tracks, removes the drag handler and shows
        // the wheel again.
        _collectorSpine.ClearSpineTracks();
        LeanTouch.OnDrag -= OnFingerDrag;

        // 恢复轮盘
        EventCenter.Invoke("TweenWheelButton", true);
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        if (_itemPool != null)
        {
            _itemPool.Destroy();
        }

        if (_risingItemPool != null)
        {
            _risingItemPool.Destroy();
        }
    }
}
