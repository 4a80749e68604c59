/*
 * Sign-in window that shows today's reward with its claim button, the area for tomorrow's reward
 * and the login progress icons. On open it requests data if the manager has none, then reads the
 * day index and today's reward from the manager and builds the three parts. The tomorrow area has
 * three states: the last-day panel, the already chosen reward, or a row of choices whose clicks go
 * through the manager's select request. Claiming and choosing each redraw only their own part,
 * through callbacks that the manager calls after success.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UINewbieLogin : UIWin
{
    [SerializeField]
    private GameObject _selectRewardGo;
    [SerializeField]
    private GameObject _tomrrowRewardGo;           //明日奖励
    [SerializeField]
    private GameObject _lastRewardGo;
    [SerializeField]
    private GameObject _selectTomrrowTitleGo;      //选择标题
    [SerializeField]
    private GameObject _lastRewardTipGo;
    [SerializeField]
    private NewbieLoginRewardSelectItem[] _selectRewardItem;
    [SerializeField]
    private NewbieLoginRewardSelectItem _tomrrowRewardItem;
    [SerializeField]
    private RewardPreviewItem _todayRewardItem;
    [SerializeField]
    private Text _selectTomrrowTitleText;          //选择标题
    [SerializeField]
    private GameObject _todayRewardDone;
    [SerializeField]
    private GameObject _rewardEffectGo;
    [SerializeField]
    private Animator _rewardAnimator;
    [SerializeField]
    private Button _rewardBtn;
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private GameObject[] _processingGo;            //登录天数奖励图标
    private int _curLoginDayIndex;
    private RewardDetailData _todayRewardData;

    protected override void OnAwake()
    {
        base.OnAwake();
        _rewardBtn.onClick.AddListener(GetTodayReward);
        _closeBtn.onClick.AddListener(delegate
        {
            Close();
        });
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // Init runs as a coroutine because it may wait for the details request.
        StartCoroutine(Init());
    }
    /// <summary>
    /// 队列一
    /// </summary>
    /// <returns></returns>
    private IEnumerator Init()
    {
        // When isDataBack is false, because there is no data yet or a new day began, the details
        // are fetched before the fields below are read.
        if (!MonoSingleton<NewbieLoginMgr>.Instance.isDataBack)
        {
            //请求队列二
            yield return MonoSingleton<NewbieLoginMgr>.Instance.RequestData();              
        }
       
        _curLoginDayIndex = MonoSingleton<NewbieLoginMgr>.Instance.loginDayIndex;          //今天第几天
        _todayRewardData = MonoSingleton<NewbieLoginMgr>.Instance.todayRewardData;         //今天奖励                                                          
        InitReward();         //领取奖励
        InitSelectArea();     //选择下次奖励
        InitProcess();        //登录进度
    }

    //领取奖励
    private void InitReward()
    {
        _todayRewardItem.SetItem(_todayRewardData);

        // A claimed reward shows the done mark and stops the effect and the animator. An unclaimed
        // one keeps them running to draw attention.
        bool isGet = MonoSingleton<NewbieLoginMgr>.Instance.isGetReward;
        _todayRewardDone.SetActive(isGet);
        _rewardEffectGo.SetActive(!isGet);
        _rewardAnimator.enabled = !isGet;

    } 
    //进度
    private void InitProcess()
    {
        // Icons 0 to day minus one are turned on, so on day 3 the first three light up.
        // _processingGo needs at least as many entries as the day index.
        for (int i = 0; i < _curLoginDayIndex; i++)
        {
            _processingGo[i].SetActive(true);
        }
    }

    //选择奖励
    //当天 
    /* * 前6天显示可选择明日奖励  ，活动期间
     * 
     * 结束后 一直显示 明天领取
     */
    private void InitSelectArea()
    {

        // Day 8 has no tomorrow, so all choice and tomorrow parts are hidden.
        if (_curLoginDayIndex == NewbieLoginMgr.LoginDayIndexMax)
        {
            //最后一天直接显示最后一天奖励
            _lastRewardGo.SetActive(true);
            _selectTomrrowTitleGo.SetActive(false);         //2
            _selectRewardGo.SetActive(false);               //2
            _tomrrowRewardGo.SetActive(false);              //3
            _lastRewardTipGo.SetActive(false);

        }
        else if (MonoSingleton<NewbieLoginMgr>.Instance.isSelectedReward)  //玩家自定义了 明日可选择奖励
        {
            //今日已选择奖励
            _tomrrowRewardGo.SetActive(true);                                                                              //3                
            // After a choice, index 0 of the choice data is the chosen reward. No callback is
            // passed, so the slot is display only.
            RewardDetailData rewardData = MonoSingleton<NewbieLoginMgr>.Instance.GetSelectDetailRewardByIndex(0);
            _tomrrowRewardItem.Init(0, rewardData);                                                                        //3                                                       
            _selectTomrrowTitleText.text = Language.GetText("UI.NewbieLogin.RemindTomrrowRewardTitle"); //使用选择框下创建的Text控件
            _selectRewardGo.SetActive(false);                                                                              //2
        }
        else
        {
            _selectRewardGo.SetActive(true);      //2
            //今日未选择奖励  --  可选择存储在Model 里                                                        
            for (int i = 0, count = _selectRewardItem.Length; i < count; i++)
            {
                // Slot i shows choice i and reports i when pressed. The number of slots comes from
                // the serialized array.
                _selectRewardItem[i].Init(i, MonoSingleton<NewbieLoginMgr>.Instance.GetSelectDetailRewardByIndex(i), SelectTomrrowReward);   //2
            }
            _selectTomrrowTitleText.text = Language.GetText("UI.NewbieLogin.SelectTomrrowRewardTitle");                              //2
            _tomrrowRewardGo.SetActive(false);    //3
        }
    }

    private void SelectTomrrowReward(int rewardIndex)
    {
        // On success the area switches to the chosen reward, the same layout as the already chosen
        // branch of InitSelectArea.
        StartCoroutine(MonoSingleton<NewbieLoginMgr>.Instance.SelectTomrrowReward(rewardIndex, (selectData) =>
        {

            _tomrrowRewardGo.SetActive(true);
            _tomrrowRewardItem.Init(0, selectData);

            _selectTomrrowTitleText.text = Language.GetText("UI.NewbieLogin.RemindTomrrowRewardTitle"); //使用选择框下创建的Text控件
            _selectRewardGo.SetActive(false);
        }));
    }
    /// <summary>
    /// 领取当日奖励
    /// [3]
    /// </summary>
    private void GetTodayReward()
    {
        // If the reward is already claimed, an error tip is shown instead of sending another
        // request.
        if (MonoSingleton<NewbieLoginMgr>.Instance.isGetReward)
        {
            TopTip.Show(ErrorCodeHelper.GetErrorMessage(144408));
            return;
        }

        StartCoroutine(MonoSingleton<NewbieLoginMgr>.Instance.GetLoginReward(delegate
        {
            // InitReward reads isGetReward again, now true, to show the done mark.
            InitReward();
        }));
    }
}
