/*
 * Shows the player's own union tab: flag, name, members, stars, rank, contribution progress,
 * dinner task count, chat and last-season rank tip. The first Show after a reset sets isRequested,
 * opens union chat, and asks the union information model and the past-rank model for data. It also
 * subscribes to their change events; later Show calls do nothing until ResetData clears the flag.
 * Updates arrive through those model events or through EventCenter messages registered in Awake
 * and removed in OnDestroy. Each path ends in ShowUnionInfo or one of its parts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionMyPanel : TabSelectItem
{
    public GameObject RedMemberObj;

    public Button MemberButton;
    public Button RankButton;

    public Image FlagImage;
    public Text NameLabel;
    public Text RankLabel;
    public Text MemberLabel;
    public Text TaskLabel;
    public Text StarLabel;

    public GameObject otherInfoPanel;//聊天提示和互动礼物上下浮动的面板

    public Image TaskImage;
    public Sprite[] TaskShowSprites;

    public GameObject ChatTips;
    public Text ChatTipsLabel;
    public Text ContriLabel; //贡献积分


    public Button CloseChatTipBtn;


    public UIChatUnionComponent unionChat;

    [SerializeField] private Text _levelText;
    [SerializeField] private Text _contributionText;
    [SerializeField] private Slider _contriSlider;

    [SerializeField] private UnionSignPanel _signPanel;
    [SerializeField] private UnionGroupPanel _groupPanel;

    private UnionPastRankInfo _pastRankInfo;
    private UnionInformation _unionInforamtion;
    private UnionInfoData _unionData;

    //是否已经请求过数据
    private bool isRequested = false;


    public void Awake()
    {
        RankButton.onClick.AddListener(OnRankBtton);
        CloseChatTipBtn.onClick.AddListener(OnChatTipClose);

        MemberButton.onClick.AddListener(OnMememberClick);
        ChatTips.gameObject.SetActive(false);

        EventCenter.AddListener("UnionModify", OnUnionModify);
        EventCenter.AddListener("UnionInfoUpdate", OnUnionModify); //监听

        EventCenter.AddListener("UnionRed", OnUnionRed);
        EventCenter.AddListener("UnionMemberCountchange", OnMemberCountChange);
        EventCenter.AddListener("UnionContributionChanged", OnUnionContributionChanged);
        EventCenter.AddListener("UnionDinerIndexUpdate", OnDinnerIndexUpdate);

        // Resets the labels to their defaults and clears isRequested, so the first Show will
        // request data.
        ResetData();
        OnSetRedMember();
        // Stays hidden until OnUpdateMyUnion shows or hides it according to LockOasis.
        otherInfoPanel.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        // The null checks cover a disable before Show has ever assigned the models.
        if (_pastRankInfo != null)
        {
            _pastRankInfo.OnPastRankChangedEvent -= ShowPastRankInfo;
            
        }

        if (_unionInforamtion != null)
        {
            _unionInforamtion.OnMyUnionInfoChangedEvent -= OnUpdateMyUnion;
        }
    }

    private void OnUnionRed(object obj)
    {
        Hashtable table = (Hashtable)obj;
        // Type 4 of the shared "UnionRed" event drives the member-application dot; type 1 belongs
        // to the outer panel.
        if ((int)table["type"] == 4)
        {
            OnSetRedMember(table["show"]);
        }
    }

    private void OnSetRedMember(object obj = null)
    {
        // With no argument the ApplyMessage state is read from the red controller; otherwise the
        // argument must be a boxed bool.
        if (obj == null)
        {
            RedMemberObj.SetActive(CSharpSingleton<UnionManager>.Instance.RedController.GetUnionRedByType(UnionRedType.ApplyMessage));
        }
        else
        {
            RedMemberObj.SetActive((bool)obj);
        }
    }

    private void OnRankBtton()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionRankPanel));
    }

    /// <summary>
    /// 请求工会我的部落面板数据
    /// </summary>
    public override void Show()
    {
        if (!isRequested)
        {
            isRequested = true;

            unionChat.gameObject.SetActive(true);
            unionChat.SetChatTypeAndRebuildContent(MyChatMgr.RoomType.Union);

            _unionInforamtion = CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionInfomation();
            _unionInforamtion.GetUnionInfo(CSharpSingleton<UnionData>.Instance.UnionId);
            _unionInforamtion.OnMyUnionInfoChangedEvent += OnUpdateMyUnion;

            CSharpSingleton<UnionManager>.Instance.RedController.AddRed(UnionRedType.SystemMssage, false);

            _pastRankInfo = CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionPastRank();
            _pastRankInfo.RequestPastRankInfo();
            _pastRankInfo.OnPastRankChangedEvent += ShowPastRankInfo;
            // Shows whatever message the model already holds, so a cached tip appears without
            // waiting for the change event.
            ShowPastRankInfo(_pastRankInfo.PastRankMsg);
        }
    }

    private void ShowContribution()
    {
        _contriSlider.gameObject.SetActive(!CSharpSingleton<UnionManager>.Instance.LockOasis);
        // _unionData must already be set by OnUpdateMyUnion or OnUnionModify before this runs.
        var levelConfig = CSharpSingleton<UnionConfig>.Instance.GetUnionLevelConfigByLevel(_unionData.Level);
        _levelText.text = string.Format("LV{0}", _unionData.Level.ToString());
        // The 1.0f factor forces float division: 150 contribution with a maxContribution of 600
        // gives 0.25, and a maxContribution of 0 yields infinity or NaN rather than throwing.
        _contriSlider.value = _unionData.Contribution * 1.0f / levelConfig.maxContribution;
        _contributionText.text = string.Format("{0}/{1}", _unionData.Contribution, levelConfig.maxContribution);
    }

    private void OnUnionContributionChanged(object obj)
    {
        ShowContribution();
    }

    void OnUpdateMyUnion()
    {
        // The data is re-read from the information model on every change event.
        _unionData = _unionInforamtion.GetMyUnionData();
        ShowUnionInfo();
        this.ContriLabel.text = CSharpSingleton<UnionData>.Instance.ContributeDay.ToString();
        this._groupPanel.Init();
        this._signPanel.Init();
        // This panel shows exactly when LockOasis is true, the opposite of the contribution
        // slider.
        this.otherInfoPanel.gameObject.SetActive(CSharpSingleton<UnionManager>.Instance.LockOasis);
        this.ShowContribution();
    }
    

    /// <summary>
    /// 显示上一赛季的排名
    /// </summary>
    void ShowPastRankInfo(string msg)
    {
        ChatTipsLabel.text = msg;
        // A null or empty message hides the tip.
        ChatTips.SetActive(!string.IsNullOrEmpty(msg));
    }

    /// <summary>
    /// 重置工会我的部落面板的数据
    /// </summary>
    public void ResetData()
    {
        ResetInfo();
        unionChat.Hide();
    }

    /// <summary>
    /// 重置工会我的部落面板里帮会基本信息的数据
    /// </summary>
    private void ResetInfo()
    {
        // Clearing the flag lets the next Show request data and subscribe again.
        isRequested = false;
        FlagImage.sprite = Global.GetUnionFlag(UnionDefine.UnionDefaultFlag);
        NameLabel.text = string.Empty;
        StarLabel.text = string.Empty;
        MemberLabel.text = string.Empty;
        // The localized rank template keeps an empty value until data arrives.
        RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), string.Empty);
    }

    /// <summary>
    /// 重置工会我的部落面板里帮会聊天的数据
    /// </summary>
    public void ClearData()
    {
        ResetData();
        // Unlike ResetData, this also deactivates the chat object, which the next Show turns back
        // on.
        unionChat.gameObject.SetActive(false);
    }

    void OnMemberCountChange(object obj)
    {
        // Reads UnionData's MyData, not the cached _unionData.
        var data = CSharpSingleton<UnionData>.Instance.MyData;
        MemberLabel.text = string.Format("{0}/{1}", data.CurrentMeberNum, data.MaxMemberNum);
    }


    void ShowUnionInfo()
    {
        FlagImage.sprite = Global.GetUnionFlag(_unionData.Flag);
        NameLabel.text = _unionData.Name;
        MemberLabel.text = string.Format("{0}/{1}", _unionData.CurrentMeberNum, _unionData.MaxMemberNum);
        StarLabel.text = _unionData.TotalStars.ToString();
        // Only -1 is shown as "10000+"; any other rank, 0 included, is formatted as given.
        if (_unionData.Rank == -1)
        {
            RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), "10000+");
        }
        else
        {
            RankLabel.text = string.Format(Language.GetText("UI.union.member.rank"), _unionData.Rank);
        }
        ShowContribution();
        // DnLevel is boxed and routed through the same handler the dinner event uses.
        OnDinnerIndexUpdate(_unionData.DnLevel);
    }

    void OnDinnerIndexUpdate(object obj)
    {
        // A null payload is ignored; a non-null one must be a boxed int.
        if (obj == null) return;
        var index = (int) obj;
        // The total is fixed at 3, so 2 gives "2/3".
        TaskLabel.text = string.Format("{0}/3", index);
        // An index at or past the sprite count updates only the label; for example, with three
        // sprites, 3 keeps the previous image.
        if (index >= TaskShowSprites.Length) return;;
        TaskImage.sprite = TaskShowSprites[index];
    }

    public void OnCloseBtn()
    {
        OnChatTipClose();
        StartCoroutine(HidePanel());
    }

    IEnumerator HidePanel()
    {
        yield return new WaitForEndOfFrame();
    }
    

        

	/// <summary>
    /// 关闭聊天提示
	/// </summary>
    private void OnChatTipClose()
    {
        ChatTips.SetActive(false);
    }

    private void OnUnionModify(object obj)
    {
        // A modify hands UnionData a new info object: show that one, not the one cached at the panel's first show.
        _unionData = CSharpSingleton<UnionData>.Instance.MyData;
        ShowUnionInfo();
    }

    private void OnMememberClick()
    {
        // Opens the info window with UnionData's MyData rather than _unionData.
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionInfoPanel, null, CSharpSingleton<UnionData>.Instance.MyData));
    }

    public void OnDestroy()
    {
        RemoveListener();
    }

    void RemoveListener()
    {
        // These six removals mirror the six registrations in Awake, including both event names
        // routed to OnUnionModify.
        EventCenter.RemoveListener("UnionModify", OnUnionModify);
        EventCenter.RemoveListener("UnionInfoUpdate", OnUnionModify); //监听
          
        EventCenter.RemoveListener("UnionRed", OnUnionRed);
        EventCenter.RemoveListener("UnionContributionChanged", OnUnionContributionChanged);
        EventCenter.RemoveListener("UnionMemberCountchange", OnMemberCountChange);
        EventCenter.RemoveListener("UnionDinerIndexUpdate", OnDinnerIndexUpdate);
    }
}
