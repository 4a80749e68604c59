/*
 * Runs a reward wheel window. Once LuckRewardMgr reports that its data has arrived, one
 * UIOnlineItem is built in each _itemPos slot, and the texts and button state are refreshed from
 * the manager's counts. A click asks the manager for a reward. When it returns a target index, a
 * coroutine walks a focus highlight around the slots, speeding up, cruising and then slowing down
 * until it lands on that index, after which the reward is shown and a share may be offered.
 * _isFocusMoving blocks new spins and closing while the highlight moves, and _target stays -1
 * whenever no result is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UIOnline : UIWin
{
    /// <summary>
    /// 十个格子
    /// </summary>
    [SerializeField]
    private GameObject _itemPrefabGo;

    /// <summary>
    /// 加载动画
    /// </summary>
    [SerializeField]
    private GameObject _loadingGo;
    /// <summary>
    /// 共享礼物可领取次数描述
    /// </summary>
    [SerializeField]
    private Text _minTipText;
    /// <summary>
    /// 奖励剩余领取次数
    /// </summary>
    [SerializeField]
    private Text _leftCountText;
    /// <summary>
    /// 活动剩余时间
    /// </summary>
    [SerializeField]
    private Text _timeDescText;
    /// <summary>
    /// 免费领取次数
    /// </summary>
    [SerializeField]
    private Image _todayRewardImg;
    /// <summary>
    /// 恭喜你领完全换
    /// </summary>
    [SerializeField]
    private Image _congratulationsImg;
    /// <summary>
    /// 领取按钮
    /// </summary>
    [SerializeField]
    private Button _lotteryBtn;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    [SerializeField]
    private Button _closeBtn;
    /// <summary>
    /// 左侧剩余次数区域
    /// </summary>
    [SerializeField]
    private GameObject _leftCountAreaGo;

    /// <summary>
    /// 所有转盘item的位置，初始为空物体
    /// </summary>
    [SerializeField]
    private Transform[] _itemPos;

    //聚焦项
    UIOnlineItem[] _items;
    //是否初始化item 
    bool _isItemsCreated;
    //当前Item的index
    int _index;
    //是否在滑动
    bool _isFocusMoving;
    //最终目标item index
    int _target;

    public UIOnline()
    {
        // A _target of -1 is the "no result" marker that StartLuckReward checks and FocusMove
        // resets after each run.
        _index = 1;
        _target = -1;
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // There is one item per placed position; the array holds nulls until CreatItems fills it.
        _items = new UIOnlineItem[_itemPos.Length];
        // The loading holder starts hidden; OnStart only puts the spinner prefab inside it.
        _loadingGo.SetActive(false);

        _lotteryBtn.onClick.AddListener(LotteryBtnClick);
        _closeBtn.onClick.AddListener(CloseUI);
    }

    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        // The listener is added here and removed in OnWinDisable, so a refresh event only updates
        // the labels while the window is enabled.
        EventCenter.AddListener("OlTimeShareRewardRefresh", ChangeTextAndBtnStatus);

        StartCoroutine(ShowTime());
    }

    IEnumerator ShowTime()
    {
        var wait = new WaitForSeconds(1f);
        // Re-renders the time line once a second, choosing between the activity period text (with
        // line breaks flattened to spaces) and a remaining-seconds countdown, as the manager's
        // IsShowRemainSecond flag says.
        while (true)
        {
            if (!MonoSingleton<LuckRewardMgr>.Instance.IsShowRemainSecond)
            {
                _timeDescText.text = string.Format(Language.GetText("UI.Online.timecontent").Replace("\n", " "), MonoSingleton<LuckRewardMgr>.Instance.LuckRewardActTime);
            }
            else
            {
                _timeDescText.text = string.Format(Language.GetText("UI.Online.timeRemain"), MonoSingleton<LuckRewardMgr>.Instance.ActRemainSecond);
            }
            yield return wait;
        }
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("OlTimeShareRewardRefresh", ChangeTextAndBtnStatus);
    }
    protected override void OnStart()
    {
        ChangeTextAndBtnStatus();

        //添加等待界面
        Instantiate<GameObject>(Global.assets.loadingPrefab).transform.SetParent(_loadingGo.transform, false);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // When the manager has no data yet, a request is started and the items are marked for
        // building; CreatItems then waits for the answer.
        if (!MonoSingleton<LuckRewardMgr>.Instance.isDataBack)
        {
            StartCoroutine(RequestData());
            _isItemsCreated = false;
        }
        if (!_isItemsCreated)
        {
            StartCoroutine(CreatItems());
        }
        else
        {
            // The items already exist, so only the labels need refreshing.
            ChangeTextAndBtnStatus();
        }
        GuideAudioPlayer.Instance.PlayActAudio("olTime.mp3", 0f);
    }


    IEnumerator RequestData()
    {
        yield return MonoSingleton<LuckRewardMgr>.Instance.RequestData();
    }

    IEnumerator CreatItems()
    {
        // Polls once per frame until data arrives, because building earlier would read rewards
        // that are not loaded.
        while (!MonoSingleton<LuckRewardMgr>.Instance.isDataBack)
        {
            yield return null;
        }
        //初始化大转盘
        for (int i = 0; i < _items.Length; i++)
        {
            var item = _items[i];
            var itemGo = (GameObject)Instantiate(_itemPrefabGo);
            item = itemGo.GetComponent<UIOnlineItem>();
            _items[i] = item;
            // Slot i gets reward i, so the order of _itemPos must match the reward order that
            // targetRewardIndex refers to.
            item.Init(i, MonoSingleton<LuckRewardMgr>.Instance.luckRewardData.GetRewardByIndex(i), _itemPos[i]);
        }

        _isItemsCreated = true;
        ChangeTextAndBtnStatus();

    }


    void ChangeTextAndBtnStatus(object obj = null)
    {
        // Without data, both tips are hidden and the button gets the grey call with false.
        if (!MonoSingleton<LuckRewardMgr>.Instance.isDataBack)
        {
            _minTipText.gameObject.SetActive(false);
            _leftCountAreaGo.gameObject.SetActive(false);
            Utils.SetImageGreyStatus(_lotteryBtn.gameObject, false);
            return;
        }

        // The button counts as usable when a spin remains or the share reward is still unclaimed,
        // matching the two paths LotteryBtnClick takes.
        bool isLotteryEnough = MonoSingleton<LuckRewardMgr>.Instance.LeftLuckRewardCount > 0 || !MonoSingleton<SocialShareMgr>.Instance.ShareRewardDone("olTimeShare");
        Utils.SetImageGreyStatus(_lotteryBtn.gameObject, isLotteryEnough);

        if (MonoSingleton<LuckRewardMgr>.Instance.LeftLuckRewardCount > 0)
        {
            _minTipText.gameObject.SetActive(false);
            _leftCountAreaGo.gameObject.SetActive(true);
            _leftCountText.text = string.Format(Language.GetText("UI.Online.leftTimes"), MonoSingleton<LuckRewardMgr>.Instance.LeftLuckRewardCount, MonoSingleton<LuckRewardMgr>.Instance.MaxLuckRewardCount);
        }
        else if (MonoSingleton<LuckRewardMgr>.Instance.NextRewardNeedEngry > 0)
        {
            _minTipText.gameObject.SetActive(true);
            _minTipText.text = string.Format(Language.GetText("UI.Online.needspin"), MonoSingleton<LuckRewardMgr>.Instance.NextRewardNeedEngry);
            _leftCountAreaGo.gameObject.SetActive(false);
        }
        else if (MonoSingleton<LuckRewardMgr>.Instance.EndGain)
        {
            _congratulationsImg.gameObject.SetActive(true);
            _todayRewardImg.gameObject.SetActive(false);
            _minTipText.gameObject.SetActive(true);
            _minTipText.text = Language.GetText("UI.Online.OutOfChance");
            _leftCountAreaGo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 点击领取按钮
    /// </summary>
    public void LotteryBtnClick()
    {
        if (_isFocusMoving)
        {
            TopTip.Show(Language.GetText("UI.Online.Toptip.NoLottery"), 2.0f);
            return;
        }

        // With no spins left, a pending share is offered instead; once the share is done, only a
        // tip is shown.
        if (MonoSingleton<LuckRewardMgr>.Instance.LeftLuckRewardCount <= 0)
        {
            if (!MonoSingleton<SocialShareMgr>.Instance.ShareRewardDone("olTimeShare"))
            {
                MonoSingleton<SocialShareMgr>.Instance.Show("olTimeShare", null, false);
            }
            else
            {
                TopTip.Show(Language.GetText("UI.Online.Toptip.NoLottery"), 2.0f);
            }
            return;
        }

        StartCoroutine(StartLuckReward());
    }

    /// <summary>
    /// 走进度，开奖
    /// </summary>
    /// <returns></returns>
    IEnumerator StartLuckReward()
    {
        _isFocusMoving = true;
        // Back is blocked here and released either on the failure path below or in OnMoveEnd.
        _backButtonType = BackButtonInteractiveType.Block;
        // The callback sets _target only on success, so a failed request leaves it at -1.
        yield return MonoSingleton<LuckRewardMgr>.Instance.GetLuckReward(isRewadSucc =>
        {
            if (isRewadSucc)
            {
                ChangeTextAndBtnStatus();
                _target = MonoSingleton<LuckRewardMgr>.Instance.targetRewardIndex;
            }
        });
        // No target means nothing to animate, so the lock is dropped at once.
        if (_target == -1)
        {
            _isFocusMoving = false;
            _backButtonType = BackButtonInteractiveType.Response;
            yield break;
        }
        StartCoroutine(FocusMove());
    }

    /// <summary>
    /// 进度条滚动动画
    /// </summary>
    IEnumerator FocusMove()
    {
        // Always starts from slot 0, wherever the last run stopped.
        _index = 0;
        _items[_index].SetFocus(true);

        //滚动动画的总时间
        float timeAll = Time.time;
        float waitTime = 0.52f;
        //先加速
        while (waitTime > 0.04f)
        {
            yield return WaitAndMove2Next(waitTime);
            // Each step shortens the delay by 30%: 0.52, 0.364, 0.255, 0.178, 0.125, 0.087, 0.061,
            // 0.043, then 0.03 clamps to 0.04. Eight accelerating steps therefore end at the 0.04
            // floor.
            waitTime = waitTime <= 0.04f ? 0.04f : Mathf.Clamp(waitTime * 0.7f, 0.04f, 0.52f);
        }

        //匀速滚动3.5秒
        do
        {
            yield return WaitAndMove2Next(waitTime);
        }
        while (!(Time.time - timeAll >= 3.5f && _target != -1 && _index == (_target + 6) % _itemPos.Length));

        //减速达到目标
        while (!(_index == _target && waitTime >= 0.3f))
        {
            yield return WaitAndMove2Next(waitTime);
            waitTime = Mathf.Clamp(waitTime * 1.17f, 0.04f, 1.0f);
        }
        // A random pause of 1 to 1.5 s holds the highlight on the won slot before it clears.
        yield return new WaitForSeconds(Random.Range(1.0f, 1.5f));

        //移动结束
        _items[_target].SetFocus(false);
        //设置状态，文本修改，领取红点
        _isFocusMoving = false;
        _target = -1;
        OnMoveEnd();
    }

    IEnumerator WaitAndMove2Next(float waitTime)
    {
        int tempIndex = _index;
        // The index advances before the wait, so FocusMove's loop conditions see the slot that
        // holds focus when this step ends. It wraps from the last position to 0.
        _index = _index != _itemPos.Length - 1 ? _index + 1 : 0;
        //等待，后移下一个
        yield return new WaitForSeconds(waitTime);
        _items[tempIndex].SetFocus(false);
        _items[_index].SetFocus(true);
    }

    void OnMoveEnd()
    {
        ChangeTextAndBtnStatus();
        //特效展示
        MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(MonoSingleton<LuckRewardMgr>.Instance.rewardJson).Display().SetCompleteCallback(ShowShare);
        _backButtonType = BackButtonInteractiveType.Response;
    }

    void ShowShare()
    {
        // Sharing is offered only after the last spin is used, and only if the share is available.
        if (MonoSingleton<LuckRewardMgr>.Instance.LeftLuckRewardCount != 0)
            return;
        if (MonoSingleton<SocialShareMgr>.Instance.CanSocialShare("olTimeShare"))
            MonoSingleton<SocialShareMgr>.Instance.Show("olTimeShare", null, true);
    }
    protected override void OnClose()
    {
        //停止奖励音效
        GuideAudioPlayer.Instance.StopActAudio();
        // Reports to the activity center whether any spins remain.
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("olTime", MonoSingleton<LuckRewardMgr>.Instance.LeftLuckRewardCount > 0, false, false);
    }

    void CloseUI()
    {
        // Closing is ignored while the animation runs.
        if (_isFocusMoving)
            return;
        Close(null);
    }
}
