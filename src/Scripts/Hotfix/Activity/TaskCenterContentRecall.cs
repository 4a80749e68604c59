/*
 * Drives the recall tab of the task center: a progress bar with stage reward boxes, a virtual list
 * of friends, a select-all toggle and a recall button. On each enable SetupContent requests recall
 * data and config from RecallMgr if they are missing and waits until both have arrived. It then
 * copies the two friend lists and fills the UI through SetContent and SetConfigInfo. The
 * "RefreshRecallPanel" event re-runs SetContent while the panel is enabled. A recall removes the
 * recalled friends from the local list and rebuilds the list; stage boxes either show a reward
 * preview or claim the reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskCenterContentRecall : MonoBehaviour {
    [SerializeField]
    GameObject _loadingParentGO;

    Transform _transform;
    GameObject _gameObject;

    Slider _processSlider;
    Text _processText;
    /// <summary>
    /// One entry per child of Top/Process/Rewards, in child order; entry i is paired with stage i
    /// of the config and status lists.
    /// </summary>
    List<RewardBox> _processBoxList = new List<RewardBox>();
    Text _recallAllEnergyText;
    Text _recallBackEnergyText;

    GameObject _noFriendTipsGO;
    VirtualList _virtualList;
    Button _recallButton;
    RewardPreviewItem _recallRewardItem;
    SelectAllMainToggle _selectAllToggle;
    /// <summary>
    /// Already-recalled friends, shown first in the virtual list with prefab 1.
    /// </summary>
    List<RecallFriendData> _hasRecallFriendList = new List<RecallFriendData>();
    /// <summary>
    /// Friends that can still be recalled, shown after the recalled ones; their positions double as
    /// indices into the select-all toggle.
    /// </summary>
    List<FriendData> _canRecallFriendList = new List<FriendData>();

    void Awake()
    {
        InitUI();
    }

    /// <summary>
    /// Binds widgets by direct child name; children with other names are ignored, and fields whose
    /// child is absent stay null.
    /// </summary>
    void InitUI()
    {
        _transform = transform;
        _gameObject = gameObject;

        for (int i = 0, iMax = _transform.childCount; i < iMax; i++)
        {
            var child = _transform.GetChild(i);
            switch (child.name)
            {
                case "Top":
                    InitProcessUI(child.Find("Process"));
                    var tipsRoot = child.Find("Tips");
                    _recallAllEnergyText = tipsRoot.Find("RecallAllNum").GetComponent<Text>();
                    _recallBackEnergyText = tipsRoot.Find("RecallBackNum").GetComponent<Text>();
                    break;
                case "Scroll":
                    _virtualList = child.GetComponent<VirtualList>();
                    // Hooks the list's callbacks so rows are typed by GetItemPrefabIndex and
                    // filled by OnRequestItem.
                    _virtualList.RequestInterval = 0f;
                    _virtualList.GetItemPrefabIndex = GetItemPrefabIndex;
                    _virtualList.OnRequestItem = OnRequestItem;
                    break;
                case "SelectAll":
                    _selectAllToggle = child.GetComponent<SelectAllMainToggle>();
                    break;
                case "Recall":
                    _recallButton = child.GetComponent<Button>();
                    _recallButton.onClick.AddListener(OnClickRecall);
                    _recallRewardItem = child.Find("Bubble").GetComponent<RewardPreviewItem>();
                    break;
                case "NoFriendTips":
                    _noFriendTipsGO = child.gameObject;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 初始化进度条奖励结构
    /// </summary>
    void InitProcessUI(Transform parentTrans)
    {
        _processSlider = parentTrans.GetComponent<Slider>();
        for (int i = 0, iMax = parentTrans.childCount; i < iMax; i++)
        {
            var child = parentTrans.GetChild(i);
            switch (child.name)
            {
                case "Value":
                    _processText = child.GetComponent<Text>();
                    break;
                case "Rewards":
                    for (int j = 0, jMax = child.childCount; j < jMax; j++)
                    {
                        _processBoxList.Add(new RewardBox(child.GetChild(j)));
                    }
                    break;
                default:
                    break;
            }
        }
    }

    void OnEnable()
    {
        // Reports entering the recall module each time the panel becomes enabled.
        ReportHelper.ReportAction(
            new ReportOptionalData(
                ReportAction.Enter,
                ReportOperationType.Active,
                new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.callBack)
            )
        );

        // Subscribed here and removed in OnDisable, so the refresh event only reaches an enabled
        // panel.
        EventCenter.AddListener("RefreshRecallPanel", SetContent);
        // Restarted on every enable, so the friend lists are re-read from RecallMgr each time the
        // panel is shown.
        StartCoroutine(SetupContent());
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("RefreshRecallPanel", SetContent);
    }
    IEnumerator SetupContent()
    {
        _loadingParentGO.SetActive(true);

        // Requests run through CoroutineProxy instead of this component, and each is started only
        // when its flag is still false.
        if (!MonoSingleton<RecallMgr>.Instance.data.IsDataBack)
        {
            CoroutineProxy.Start(MonoSingleton<RecallMgr>.Instance.RequestData());
        }
        if (!MonoSingleton<RecallMgr>.Instance.data.IsConfigBack)
        {
            CoroutineProxy.Start(MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("CallBackShow.bytes", SetupConfig));
        }

        // Polls once per frame until both the data and config flags are set; the loading object
        // stays visible meanwhile.
        while (!MonoSingleton<RecallMgr>.Instance.data.IsDataBack ||
            !MonoSingleton<RecallMgr>.Instance.data.IsConfigBack)
        {
            yield return null;
        }

        _canRecallFriendList = MonoSingleton<RecallMgr>.Instance.data.canRecallFriendList;
        _hasRecallFriendList = MonoSingleton<RecallMgr>.Instance.data.hasRecallFriendList;

        SetContent();
        SetConfigInfo();
    }

    /// <summary>
    /// 配置数据回调
    /// </summary>
    void SetupConfig(object configObject)
    {
        MonoSingleton<RecallMgr>.Instance.data.SetupConfig(configObject);
    }

    /// <summary>
    /// Labels the first min(boxes, stages) reward boxes with each stage's required recall count,
    /// shows the recall-all reward in the bubble and writes both energy amounts into the tips.
    /// </summary>
    void SetConfigInfo()
    {
        var data = MonoSingleton<RecallMgr>.Instance.data;
        var recalStageInfos = data.recallStageRewardList;
        for (int i = 0, iMax = Mathf.Min(_processBoxList.Count, recalStageInfos.Count); i < iMax; i++)
        {
            _processBoxList[i].Init(recalStageInfos[i].needRecallNum);
        }

        string des = Language.GetText("TaskCenter.Tips.Recall.RewardDescriptionEnergyNum");
        data.recallAllReward.ShowForRewardPreviewItem(new List<RewardPreviewItem>() { _recallRewardItem });
        _recallAllEnergyText.text = string.Format(des, GetEnergyNumFromReward(data.recallAllReward));
        _recallBackEnergyText.text = string.Format(des, GetEnergyNumFromReward(data.recallSuccessReward));
    }

    /// <summary>
    /// Returns the Num of the first "tili" entry in the reward, or 0 when there is none; later
    /// entries of that type are not added.
    /// </summary>
    long GetEnergyNumFromReward(RewardData reward)
    {
        var rewardList = reward.GetRewardsByType("tili");
        if (rewardList.Count <= 0) { return 0; }
        return rewardList[0].Num;
    }

    /// <summary>
    /// Leaves the loading state and refreshes the friend list and progress bar. The optional
    /// argument lets it act as the event handler. It returns without doing anything while this
    /// GameObject is inactive.
    /// </summary>
    void SetContent(object args = null)
    {
        if (!_gameObject.activeSelf) { return; }

        _loadingParentGO.SetActive(false);

        MonoSingleton<ActivityCenterMgr>.Instance.RecordCheckDetailTimestamp("callBack");

        MonoSingleton<RecallMgr>.Instance.SetupRedPoint();

        SetRecallInfo();
        SetStageInfo();
    }

    void SetRecallInfo()
    {
        // Greys only the button image; the click listener stays attached, so OnClickRecall checks
        // the list again.
        SetButtonActive(_canRecallFriendList.Count > 0);

        // Sets the toggle length before Rebuild so the rows created next bind to a toggle of the
        // right size.
        _selectAllToggle.SetLength(_canRecallFriendList.Count);

        _virtualList.ClearList();
        _virtualList.Rebuild(_canRecallFriendList.Count + _hasRecallFriendList.Count);

        if ((_canRecallFriendList.Count + _hasRecallFriendList.Count) > 0)
        {
            _noFriendTipsGO.SetActive(false);
            // Selects every recallable friend by default whenever the list shows any rows.
            _selectAllToggle.SetSelect(true);
        }
        else
        {
            _noFriendTipsGO.SetActive(true);
            // With no rows, the tip tells apart "all recalled today" from "no friends".
            _noFriendTipsGO.GetComponent<Text>().text = MonoSingleton<RecallMgr>.Instance.data.hasRecallAllToday ?
                Language.GetText("UI.friends.recall.hasRecalled") :
                Language.GetText("UI.friends.recall.nofriends");
        }
    }

    void SetButtonActive(bool active)
    {
        Utils.SetImageGreyStatus(_recallButton.GetComponent<Image>(), active);
    }

    /// <summary>
    /// Example: 3 successful recalls of 10 per round gives the text "3/10" and a slider value of
    /// 0.3. Statuses are then copied to boxes by position.
    /// </summary>
    void SetStageInfo()
    {
        int getNum = MonoSingleton<RecallMgr>.Instance.data.RecallSuccessNum;
        int totalNum = MonoSingleton<RecallMgr>.Instance.data.MaxRecallNumPerRound;
        float per = (float)getNum / (float)totalNum;
        _processText.text = string.Format("{0}/{1}", getNum, totalNum);
        _processSlider.value = per;

        var statusList = MonoSingleton<RecallMgr>.Instance.data.recallStageStatusList;
        for (int i = 0, iMax = Mathf.Min(_processBoxList.Count, statusList.Count); i < iMax; i++)
        {
            _processBoxList[i].Status = statusList[i];
        }
    }

    /// <summary>
    /// Rows below the recalled count use prefab 1 (recalled friend), the rest prefab 0 (recallable
    /// friend).
    /// </summary>
    int GetItemPrefabIndex(int index)
    {
        return (index >= _hasRecallFriendList.Count) ? 0 : 1;
    }

    void OnRequestItem(VirtualListItem vItem)
    {
        var index = vItem.Index;
        if (vItem.PrefabIndex == 1)
        {
            var go = vItem.gameObject;
            RecallFriendRewardItem item = go.GetComponent<RecallFriendRewardItem>();
            item.SetData(index, _hasRecallFriendList[index]);
        }
        else
        {
            // Converts a list index into a recallable-list index. Example: 2 recalled and 3
            // recallable give 5 rows; row 4 maps to 4 - 2 = 2. Results above the last index are
            // clamped to it.
            int newIndex = Mathf.Min(_canRecallFriendList.Count - 1, index - _hasRecallFriendList.Count);
            // A negative index, or an empty recallable list, leaves the row unfilled after logging
            // the counts.
            if (newIndex < 0 || newIndex >= _canRecallFriendList.Count)
            {
                Debug.LogError(
                    "RequestItem fail at index = ",
                    index,
                    ", _canRecallFriendList.Count = ",
                    _canRecallFriendList.Count,
                    ", _hasRecallFriendList.Count = ",
                    _hasRecallFriendList.Count
                );
                return;
            }

            var go = vItem.gameObject;
            RecallFriendItem item = go.GetComponent<RecallFriendItem>();
            item.SetItem(newIndex, _canRecallFriendList[newIndex], _selectAllToggle);
        }
    }

    /// <summary>
    /// Rejects the click when nothing can be recalled or nothing is selected. Otherwise it collects
    /// the friends whose toggle index is selected and passes them to RecallMgr, along with whether
    /// all were selected.
    /// </summary>
    void OnClickRecall()
    {
        if ((_canRecallFriendList.Count <= 0) ||
            !_selectAllToggle.IsSelectAny())
        {
            TopTip.Show(Language.GetText("TaskCenter.Tips.Recall.NoSelectFriend"));
            return;
        }

        List<FriendData> tmpFriendDataList = new List<FriendData>();
        for (int i = 0, iMax = _canRecallFriendList.Count; i < iMax; i++)
        {
            if (_selectAllToggle.IsSelect(i))
            {
                tmpFriendDataList.Add(_canRecallFriendList[i]);
            }
        }
        MonoSingleton<RecallMgr>.Instance.PlatformRecall(tmpFriendDataList, _selectAllToggle.IsSelectAll(), OnRecallBack);
    }

    /// <summary>
    /// Drops every recallable friend whose uid text occurs inside uidString, then rebuilds the list
    /// and toggle.
    /// </summary>
    void OnRecallBack(bool isSelectedOn, string uidString)
    {
        // Walks backwards so RemoveAt does not shift entries that are still to be checked.
        for (int i = _canRecallFriendList.Count - 1; i >= 0; i--)
        {
            string uid = _canRecallFriendList[i].uid.ToString();
            if (uidString.Contains(uid))
            {
                _canRecallFriendList.RemoveAt(i);
            }
        }
        SetRecallInfo();
    }

    /// <summary>
    /// Ignores indices outside both the box list and the stage list. It needs the config to be
    /// loaded.
    /// </summary>
    public void OnStageBoxClick(int index)
    {
        if ((index < 0) ||
            (index >= Mathf.Min(_processBoxList.Count,
                MonoSingleton<RecallMgr>.Instance.data.recallStageRewardList.Count)))
        {
            return;
        }

        if (!MonoSingleton<RecallMgr>.Instance.data.IsConfigBack)
        {
            TopTip.Show(Language.GetText("Common.LoadConfigFail"));
            return;
        }

        var status = _processBoxList[index].Status;
        switch (status)
        {
            // Every status other than CanGet shows the stage reward preview at the box and stops
            // its animation; OnStageBoxLoose reverses both.
            case RewardStatus.HasGot:
            case RewardStatus.CanNotGet:
            default:
                StartCoroutine(RecallStageReward.Show(
                    _processBoxList[index].transform,
                    MonoSingleton<RecallMgr>.Instance.data.recallStageRewardList[index]));
                if (_processBoxList[index].animator.enabled) { _processBoxList[index].animator.enabled = false; }
                break;
            case RewardStatus.CanGet:
                // Claims the stage reward through RecallMgr; the box status is only updated when
                // SetStageInfo runs again.
                StartCoroutine(MonoSingleton<RecallMgr>.Instance.GetStageReward(index));
                break;
        }
    }

    /// <summary>
    /// Hides the preview and turns the animators of all boxes back on.
    /// </summary>
    public void OnStageBoxLoose()
    {
        RecallStageReward.Hide();
        for (int i = 0, iMax = _processBoxList.Count; i < iMax; i++)
        {
            if (!_processBoxList[i].animator.enabled) { _processBoxList[i].animator.enabled = true; }
        }
    }

    /// <summary>
    /// Wraps one stage reward box: its required-count label, its animator and the two child objects
    /// that show its status.
    /// </summary>
    class RewardBox
    {
        public Transform transform;
        public Animator animator;
        GameObject _hasGetGO;
        GameObject _canGetEffectGO;
        Text _needNumText;

        public RewardBox(Transform rootTrans)
        {
            transform = rootTrans;
            _needNumText = rootTrans.Find("NeedCount").GetComponent<Text>();
            var boxTrans = transform.Find("Box");
            animator = boxTrans.GetComponent<Animator>();
            _hasGetGO = boxTrans.Find("HasGet").gameObject;
            _canGetEffectGO = boxTrans.Find("CanGetEffect").gameObject;
        }

        RewardStatus _currentStatus;
        public RewardStatus Status
        {
            get
            {
                return _currentStatus;
            }
            set
            {
                // Skips work when the value is unchanged. The field starts at the enum's default,
                // so first assigning that same value leaves the children in their scene state.
                if (value == _currentStatus) { return; }
                _currentStatus = value;
                switch (_currentStatus)
                {
                    case RewardStatus.CanNotGet:
                        _canGetEffectGO.SetActive(false);
                        _hasGetGO.SetActive(false);
                        break;
                    case RewardStatus.CanGet:
                        _canGetEffectGO.SetActive(true);
                        _hasGetGO.SetActive(false);
                        break;
                    case RewardStatus.HasGot:
                        _canGetEffectGO.SetActive(false);
                        _hasGetGO.SetActive(true);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the stage's required recall count into the localized label format.
        /// </summary>
        public void Init(int needNum)
        {
            _needNumText.text = string.Format(Language.GetText("TaskCenter.Tips.Recall.StageNeedNum"), needNum);
        }
    }
}
