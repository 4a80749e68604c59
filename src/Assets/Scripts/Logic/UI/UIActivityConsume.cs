/*
 * Runs a lottery window where the player spends diamonds on one or ten draws. On opening it asks
 * ConsumeMgr for activity data if none has arrived, keeps a loading spinner up until IsDataBack is
 * true, and then fills in the prices and the cumulation notice. A draw button first checks
 * diamonds and opens the shop when they fall short; otherwise it calls RequestLottery, whose
 * callback plays a Spine sequence chosen by the reward count and then opens the reward window with
 * the rarity flags. The notice listener is added on enable and removed on disable, so it only runs
 * while the window is active.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIActivityConsume : UIWin
{
    #region 字段
    
    /// <summary>
    /// Holds a loading prefab instance that OnAwake creates once; SetPanel shows it while data is
    /// pending and hides it when data arrives.
    /// </summary>
    [SerializeField] private GameObject _loading;
    [SerializeField] private Button _btnClose;
    [SerializeField] private Button _btnRule;
    [SerializeField] private Button _btnRewards;
    [SerializeField] private Button _btnRequest1;
    [SerializeField] private Button _btnRequest10;
    [SerializeField] private GameObject _rewardNotice;
    [SerializeField] private SkeletonGraphic _spineBalls;
    [SerializeField] private SkeletonGraphic _spineGet1;
    [SerializeField] private SkeletonGraphic _spineGet10;
    [SerializeField] private Text _txtBtn1;
    [SerializeField] private Text _txtBtn10;
    [SerializeField] private UIConsumeRewardMover _mover;

    #endregion
    
    #region unity回调

    protected override void OnAwake()
    {
        base.OnAwake();
        
        _btnClose.onClick.AddListener(() => Close());
        _btnRequest1.onClick.AddListener(OnBtnRequest1Click);
        _btnRequest10.onClick.AddListener(OnBtnRequest10Click);
        _btnRule.onClick.AddListener(OnBtnRuleClick);
        _btnRewards.onClick.AddListener(OnBtnRewardsClick);
        
        // 初始化
        var loading = Instantiate(Global.assets.loadingPrefab);
        // Passing false to SetParent keeps the prefab's local layout inside the container instead
        // of preserving its world position.
        loading.transform.SetParent(_loading.transform, false);
    }

    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        
        // This is paired with the removal in OnWinDisable, so repeated enable cycles never
        // register the handler twice.
        EventCenter.AddListener("ClaimConsumeCumulationReward", UpdateCumulationNotice);
    }
    
    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        
        EventCenter.RemoveListener("ClaimConsumeCumulationReward", UpdateCumulationNotice);
    }
    
    #endregion
    
    #region 界面逻辑
    
    private void UpdateCumulationNotice(object obj)
    {
        // The argument is ignored, which lets SetPanel call this directly with null.
        _rewardNotice.SetActive(ConsumeMgr.Instance.CanClaimCumulation);
    }
    
    private void OnBtnRuleClick()
    {
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UIActivityConsumeRule));
    }

    private void OnBtnRewardsClick()
    {
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UIActivityConsumeCumulation));
    }
    
    private void OnBtnRequest1Click()
    {
        // When diamonds fall short, the shop opens instead of a request being sent.
        if (!ConsumeMgr.Instance.CheckDiamond(1))
        {
            UIShop.Show(3);
            return;
        }
        
        ConsumeMgr.Instance.RequestLottery(1, OnRequest);
    }

    private void OnBtnRequest10Click()
    {
        if (!ConsumeMgr.Instance.CheckDiamond(10))
        {
            UIShop.Show(3);
            return;
        }
        
        ConsumeMgr.Instance.RequestLottery(10, OnRequest);
    }
    
    private void OnRequest(RewardData reward, List<bool> rareList)
    {
        // A null reward stops here, so no animation starts and input is never disabled.
        if (reward == null)
        {
            return;
        }

        // Input stays blocked until the whole coroutine finishes, including the opening of the
        // reward window, so a second draw cannot start during the animation.
        GameStateUtils.DisableInputUntil(StartCoroutine(PlayRequestReward(reward, rareList)));
    }
    
    private IEnumerator PlayRequestReward(RewardData reward, List<bool> rareList)
    {
        var count = reward.RewardCount;
        // A RewardCount of exactly 1 plays the single sequence; any other count plays the ten-draw
        // sequence.
        if (count == 1)
        {
            _spineGet1.ChangeAnimation("once");
            _spineGet1.Initialize(true);
            // Waiting until the end of the frame before activating lets the reinitialised skeleton
            // update once before it becomes visible.
            yield return new WaitForEndOfFrame();
            _spineGet1.gameObject.SetActive(true);
            // The balls start 0.8 s into the get animation, which then runs to its end before it
            // is hidden.
            yield return new WaitForSeconds(0.8f);
            _spineBalls.ChangeAnimation("once");
            yield return _spineGet1.WaitForCompletion();
            _spineGet1.gameObject.SetActive(false);
        }
        else
        {
            _spineBalls.ChangeAnimation("start");
            yield return _spineBalls.WaitForCompletion();
            _spineGet10.ChangeAnimation("Tentimes");
            _spineGet10.Initialize(true);
            yield return new WaitForEndOfFrame();
            _spineGet10.gameObject.SetActive(true);
            _spineBalls.ChangeAnimation("Tentimes", true);
            yield return new WaitForSeconds(1.4f);
            _spineBalls.ChangeAnimation("Tentimes");
            yield return _spineGet10.WaitForCompletion();
            _spineGet10.gameObject.SetActive(false);
        }
        
        // Yielding the OpenWin enumerator keeps this coroutine, and with it the input block, alive
        // until the reward window has opened.
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIActivityReward, null, new UIActivityReward.Param(reward, rareList));
    }
    
    #endregion
    
    #region 界面显示

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        
        // Both get animations start hidden, and PlayRequestReward shows them only while a draw
        // plays.
        _spineGet1.gameObject.SetActive(false);
        _spineGet10.gameObject.SetActive(false);
        
        // Data is requested only when it is missing, and SetPanel waits for it in either case.
        if (!ConsumeMgr.Instance.IsDataBack)
        {
            ConsumeMgr.Instance.RequestData();
        }

        // Input is blocked only for the opening animation; SetPanel runs on its own and may keep
        // polling after input returns.
        GameStateUtils.DisableInputUntil(StartCoroutine(OpenJump()));
        StartCoroutine(SetPanel());
    }

    private IEnumerator OpenJump()
    {
        // The balls start 30% of the way through the popup's show time, for example 0.15 s when
        // showDuration is 0.5 s.
        yield return new WaitForSeconds(_popup.showDuration * 0.3f);
        _spineBalls.ChangeAnimation("once");
    }
    
    private IEnumerator SetPanel()
    {
        _loading.SetActive(true);
        // The mover is cleared and the notice hidden before waiting, so state from an earlier
        // opening does not show during loading.
        _mover.Clean();
        _rewardNotice.SetActive(false);
        
        // This polls once per frame with no timeout, so the spinner stays up for as long as data
        // is missing.
        while (!ConsumeMgr.Instance.IsDataBack)
        {
            yield return null;
        }
        
        _loading.SetActive(false);
        _mover.Init();
        UpdateCumulationNotice(null);
        _txtBtn1.text = ConsumeMgr.Instance.GetConsumePrice(1).ToString();
        _txtBtn10.text = ConsumeMgr.Instance.GetConsumePrice(10).ToString();
    }
    
    #endregion
}
