/*
 * Union competition tab. It shows the rules, the countdown, the enter button and promotion state
 * from an apply-info response and remaining-time updates. When LockUnionWar is set, Awake hides
 * every element and shows the not-open text, and Show returns before requesting anything.
 * Otherwise Show requests the apply info and subscribes to remaining-time changes, and OnDisable
 * unsubscribes. Both the response callback and the timer feed ShowApplyInfo, which reads the
 * stored response to choose the state. OnClickEnter is guarded by a flag that clears after five
 * seconds, on enable or on the next Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionWarPanel : TabSelectItem
{

    [SerializeField]
    private Button _rankBtn;
    [SerializeField]
    private Button _enterBtn;
    [SerializeField]
    private Text _enterText;
    [SerializeField]
    private Text _tipsText;
    [SerializeField]
    private RectTransform _warBgRect;
    [SerializeField]
    private Text _competitionTips;
    [SerializeField]
    private Text _ruleDescText;
    [SerializeField]
    private Text _protomotedText;
    [SerializeField]
    private Button _helpBtn;
    [SerializeField]
    private Text _notOpenText;
    /// <summary>
    /// Set while an enter call is pending, so repeated clicks don't call Enter again.
    /// </summary>
    private bool _enteringCompetition = false;
    /// <summary>
    /// The last response received, which ShowApplyInfo reads on every timer tick. It stays null
    /// until the first callback, and a null response leaves it null.
    /// </summary>
    private pb.UnionCompetitionApplyInfoRsp _applyInfoRsp;

    /// <summary>
    /// A property, so each read calls CanEnterCompetition again.
    /// </summary>
    private bool ShowEnterTips { get { return CSharpSingleton<UnionWarApplyInfoMgr>.Instance.CanEnterCompetition(); } }

    void Awake()
    {
        _rankBtn.onClick.AddListener(OnClickRank);
        _enterBtn.onClick.AddListener(OnClickEnter);
        _helpBtn.onClick.AddListener(OnCompetitionHelpBtnClickCallBack);

        // The enter button and the promoted text stay hidden until ShowApplyInfo decides on them.
        _enterBtn.gameObject.SetActive(false);
        _protomotedText.gameObject.SetActive(false);
        if (CSharpSingleton<UnionWarApplyInfoMgr>.Instance.LockUnionWar)
        {
            HideAllInfo();
            _notOpenText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 关闭全部信息显示
    /// </summary>
    private void HideAllInfo()
    {
        _warBgRect.gameObject.SetActive(false);
        _rankBtn.gameObject.SetActive(false);
        _enterBtn.gameObject.SetActive(false);
        _ruleDescText.gameObject.SetActive(false);
        _tipsText.gameObject.SetActive(false);
        _helpBtn.gameObject.SetActive(false);
        _protomotedText.gameObject.SetActive(false);
    }


    void OnEnable()
    {
        ResetWarBgScale();
        _enteringCompetition = false;
    }

    void OnDisable()
    {
        // A pending flag reset is cancelled here, and OnEnable clears the flag instead.
        CancelInvoke("ResetEnteringCompetitionValue");
        CSharpSingleton<UnionWarApplyInfoMgr>.Instance.OnRemainTimeChanged -= OnRemainTimeChanged;
    }

    void OnCompetitionHelpBtnClickCallBack()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCompetitionStrategy));
    }

    public override void Show()
    {
        if (CSharpSingleton<UnionWarApplyInfoMgr>.Instance.LockUnionWar)
            return;
        CSharpSingleton<UnionWarApplyInfoMgr>.Instance.RequestUnionCompetitionApplyInfo(true, OnRequestApplyInfoCallBack);
        CSharpSingleton<UnionWarApplyInfoMgr>.Instance.OnRemainTimeChanged += OnRemainTimeChanged;
        _enteringCompetition = false;
    }

    private void OnRemainTimeChanged(int remainTime)
    {
        ShowApplyInfo(remainTime);
    }

    private void OnRequestApplyInfoCallBack(pb.UnionCompetitionApplyInfoRsp protoData)
    {
        _applyInfoRsp = protoData;
        if (_applyInfoRsp != null)
        {
            // A nonzero ret is an error. Code 144028 only changes the rule text, and every other
            // code goes to the general error handler. The other elements keep their current state
            // in both cases.
            if (_applyInfoRsp.ret != 0)
            {
                if (_applyInfoRsp.ret == 144028)
                {
                    _ruleDescText.text = Language.GetText("UnionCompetition.desc.noCompetition");
                }
                else
                {
                    ErrorCodeHelper.ProcessErrorCodeGenerally(_applyInfoRsp.ret);
                }
            }
            else
            {
                ShowApplyInfo(_applyInfoRsp.timeRemain);
                // The rule text is filled from the online weekdays, converted by GetOnlineWeek,
                // and the start time.
                _ruleDescText.text = string.Format(Language.GetText("UnionCompetition.desc.rule"), GetOnlineWeek(_applyInfoRsp.onlineWeek), _applyInfoRsp.startTime);
            }
        }
    }

    /// <summary>
    /// 响应屏幕比例变化重置战场的大小
    /// </summary>
    void ResetWarBgScale()
    {
        float defaultWidth = 640f;
        float defaultHeight = 1136f;
        // The reference aspect is 1136 / 640 = 1.775.
        float defaultScale = defaultHeight / defaultWidth;
        Vector2 curSize = Utils.GetResolution();
        float curScale = curSize.y / curSize.x;
        // The background scales by the reference aspect divided by the screen aspect. A 1536x2048
        // screen has an aspect of 1.333, which gives a scale of about 1.33. Screens taller than
        // the reference keep a scale of 1.
        float scale = defaultScale / curScale;
        if (curScale > defaultScale)
        {
            scale = 1;
        }
        _warBgRect.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// 显示报名信息
    /// </summary>
    private void ShowApplyInfo(int _remainTime)
    {
        // A missing response, for example when a timer tick arrives before the first callback, is
        // handled like a finished schedule: only the rule text is shown.
        if (_applyInfoRsp == null || (_applyInfoRsp != null && _applyInfoRsp.roundProcessInfo.roundScheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeFinish))
        {
            _enterText.text = Language.GetText("UnionCompetition.btn.registered");
            _ruleDescText.gameObject.SetActive(true);
            _competitionTips.gameObject.SetActive(false);
            _enterBtn.gameObject.SetActive(false);
            _protomotedText.gameObject.SetActive(false);
        }
        else if (_applyInfoRsp != null && _applyInfoRsp.roundProcessInfo.roundScheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNotStarted)
        {
            _protomotedText.gameObject.SetActive(false);
            // While not started, the tips and the enter button are shown together when entry is
            // allowed, and the rule text is shown otherwise.
            _competitionTips.gameObject.SetActive(ShowEnterTips);
            _enterBtn.gameObject.SetActive(ShowEnterTips);
            _ruleDescText.gameObject.SetActive(!ShowEnterTips);
            _enterText.text = Language.GetText("UnionCompetition.btn.enter");
            if (_remainTime > 0)
            {
                // The remaining seconds are formatted as a TimeSpan, so 3725 becomes 01:02:05.
                // Zero or a negative value shows the already-started text.
                _competitionTips.text = string.Format(Language.GetText("UnionCompetition.desc.willStart"), TimeSpan.FromSeconds(_remainTime));
            }
            else
            {
                _competitionTips.text = Language.GetText("UnionCompetition.desc.alreadyStart");
            }
        }
        else
        {
            _ruleDescText.gameObject.SetActive(true);
            _competitionTips.gameObject.SetActive(false);
            _enterText.text = Language.GetText("UnionCompetition.btn.enter");
            // For any other schedule state, isPromoted 1 shows the enter button and 0 shows the
            // promoted text. Any other value hides both.
            _enterBtn.gameObject.SetActive(_applyInfoRsp != null && _applyInfoRsp.isPromoted == 1);
            _protomotedText.gameObject.SetActive(_applyInfoRsp != null && _applyInfoRsp.isPromoted == 0);
        }
    }

    /// <summary>
    /// 查看排行
    /// </summary>
    private void OnClickRank()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCompetitionRanking));
    }

    private void OnClickEnter()
    {

        if (_enteringCompetition == true)
            return;
        // Nothing is entered until a response has arrived.
        if (_applyInfoRsp == null)
            return;
        _enteringCompetition = true;
        // The guard clears itself after 5 seconds even if Enter never comes back, so the button
        // becomes usable again.
        Invoke("ResetEnteringCompetitionValue", 5);
        // Stops every coroutine this component started, such as window-opening coroutines from the
        // rank or help buttons, before entering.
        StopAllCoroutines();
        CSharpSingleton<UnionCompetitionModule>.Instance.Enter();
    }

    private void ResetEnteringCompetitionValue()
    {
        _enteringCompetition = false;
    }

    private string GetOnlineWeek(string weekStr)
    {
        string result = string.Empty;
        // The input is a '|'-separated list of day numbers. "1|3|7" becomes "一、三、日", with "、"
        // placed only between entries.
        string[] weeks = weekStr.Split('|');
        for (int i = 0; i < weeks.Length; ++i)
        {
            result += GetChinaDayOfTheWeek(weeks[i]);
            if (i != weeks.Length - 1)
            {
                result += "、";
            }
        }
        return result;
    }

    string GetChinaDayOfTheWeek(string day)
    {
        string result = string.Empty;
        // Only "1" to "7" are mapped, with "7" as 日. Any other value gives an empty string, but
        // GetOnlineWeek still adds a separator around it.
        switch (day)
        {
            case "1":
                result = "一";
                break;
            case "2":
                result = "二";
                break;
            case "3":
                result = "三";
                break;
            case "4":
                result = "四";
                break;
            case "5":
                result = "五";
                break;
            case "6":
                result = "六";
                break;
            case "7":
                result = "日";
                break;
        }
        return result;
    }
}
