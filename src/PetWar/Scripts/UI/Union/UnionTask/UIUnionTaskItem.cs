/*
 * A single union task row that shows the task's progress text, its reward previews, and one of
 * three controls: a finish stamp, a skip button or a claim button. Init fills the row from a
 * UnionTaskInfoData. Claiming sends a request, and the response coroutine shows the rewards and
 * adds the materials to the shared union task data. It then marks the task claimed, redraws the
 * row and animates the stamp. Skipping checks unlock and energy conditions, leaves the union
 * screens when needed, and then jumps to the task's destination. DoNickTween slides the text out
 * and back in while the row switches to other data.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using TableTool;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUnionTaskItem : MonoBehaviour
{
    [SerializeField]
    private Text _descText;
    [SerializeField]
    private Image _finishImage;
    [SerializeField]
    private Image[] _rewardIcons;
    [SerializeField]
    private RewardPreviewItem[] _rewarePreviewItems;

    [SerializeField]
    private CanvasGroup _nickCanvasGroup;
    [SerializeField]
    private CanvasGroup _finishGroup;
    [SerializeField]
    private CanvasGroup _skipButtonGroup;
    [SerializeField]
    private Button _skipBtn;
    [SerializeField]
    private Button _rewardBtn;
    [SerializeField]
    private JumpType SkipType = JumpType.AngryBird;
    /// <summary>
    /// Set by Init or InitInfo. The claim, preview and skip code read it, so Init must run before
    /// they are used.
    /// </summary>
    private UnionTaskInfoData _taskItemData;

    private void Awake()
    {
        _finishImage.gameObject.SetActive(false);
        _skipBtn.onClick.AddListener(OnSkipClickCallBack);
        _rewardBtn.onClick.AddListener(OnRewardClickCallBack);
        // All preview slots start hidden. ShowReardPreview turns on only as many slots as there
        // are rewards.
        for (int i = 0; i < _rewarePreviewItems.Length; i++)
        {
            _rewarePreviewItems[i].gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Returns null for an index at or past the number of icons.
	/// </summary>
	public Transform GetRewaradIconTransform (int index)
	{
        if (index >= _rewardIcons.Length)
        {
            return null;
        }
		return _rewardIcons [index].transform;
	}

    private void ShowReardPreview()
    {
        // Bounded by both the reward count and the slot count. With 3 rewards and 2 slots, only
        // slots 0 and 1 are filled.
        for (int i = 0, imax = _rewarePreviewItems.Length; i < _taskItemData.Reward.RewardCount && i < imax; ++i)
        {
            _rewarePreviewItems[i].gameObject.SetActive(true);
            _rewarePreviewItems[i].SetItem(_taskItemData.Reward.GetRewardByIndex(i));
        }
        // Hides the slots left over from a task with more rewards. With 1 reward and 3 slots,
        // slots 1 and 2 are hidden. If there are more rewards than slots, this loop does not run.
        for (int i = _taskItemData.Reward.RewardCount; i < _rewarePreviewItems.Length; ++i)
        {
            _rewarePreviewItems[i].gameObject.SetActive(false);
        }
    }

    public void Init(UnionTaskInfoData data)
    {
        _taskItemData = data;
        // The task's Scene value decides where the skip button jumps.
        SkipType = (JumpType)(data.Scene);
        // The localized template is looked up by the task's content key and receives the max count
        // as {0}, followed by an orange "(done/max)" suffix.
        string descText = Language.GetText(string.Format("ui.uniontask.taskname.{0}", data.Content));
        string descText2 = string.Empty;
        // Above 10000, counts are shortened with ShortenMoney. For example, MaxTimes 50000 gives
        // "5" and CompleteTimes 12000 gives "1".
        if (data.MaxTimes > 10000)
        {
            descText2 = string.Format(descText, ShortenMoney(data.MaxTimes));
            descText2 = string.Format("{0}<color=#ec7413>({1}/{2})</color>", descText2, ShortenMoney(data.CompleteTimes), ShortenMoney(data.MaxTimes));
        }
        else
        {
            descText2 = string.Format(descText, data.MaxTimes);
            descText2 = string.Format("{0}<color=#ec7413>({1}/{2})</color>", descText2, data.CompleteTimes.ToString(), data.MaxTimes);
        }
        _descText.text = descText2;
        // Complete and claimed shows the stamp. Incomplete and unclaimed shows skip. Complete and
        // unclaimed shows claim. Incomplete but claimed shows none of the three.
        _finishImage.gameObject.SetActive(_taskItemData.CompleteTimes >= _taskItemData.MaxTimes && _taskItemData.RewardStatus == true);
        _skipBtn.gameObject.SetActive(_taskItemData.CompleteTimes < _taskItemData.MaxTimes && _taskItemData.RewardStatus == false);
        _rewardBtn.gameObject.SetActive(_taskItemData.CompleteTimes >= _taskItemData.MaxTimes && _taskItemData.RewardStatus == false);
        ShowReardPreview();
    }

    /// <summary>
    /// Same text as Init, but it leaves the stamp, buttons and previews alone, because NickTween
    /// sets their visibility itself.
    /// </summary>
    private void InitInfo(UnionTaskInfoData data)
    {
        _taskItemData = data;
        string descText = Language.GetText(string.Format("ui.uniontask.taskname.{0}", data.Content));
        string descText2 = string.Empty;
        if (data.MaxTimes > 10000)
        {
            descText2 = string.Format(descText, ShortenMoney(data.MaxTimes));
            descText2 = string.Format("{0}<color=#ec7413>({1}/{2})</color>", descText2, ShortenMoney(data.CompleteTimes), ShortenMoney(data.MaxTimes));
        }
        else
        {
            descText2 = string.Format(descText, data.MaxTimes);
            descText2 = string.Format("{0}<color=#ec7413>({1}/{2})</color>", descText2, data.CompleteTimes.ToString(), data.MaxTimes);
        }
        _descText.text = descText2;
        SkipType = (JumpType)(data.Scene);
    }
    private void OnRewardClickCallBack()
    {
        // The task Index identifies the task in the request. OnGetRewardFinish receives the
        // response.
        UnionRequest.UnionTaskGetRewardRequest(_taskItemData.Index, OnGetRewardFinish);
    }

    private void OnGetRewardFinish(JsonData json)
    {
        StartCoroutine(RewardIEnumerator(json));
    }

    private IEnumerator RewardIEnumerator(JsonData json)
    {
        // The reward display for "data" is shown and awaited before any materials are recorded.
        JsonData listData = JsonUtils.GetJson(json, "data");

        if (listData != null)
        {
            yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(listData).Display().WaitForComplete();
        }

        // The "reward" of each "list" entry is merged into one material set. That set is then
        // added to both the total and the self material totals.
        JsonData[] data = JsonUtils.GetArray(json, "list");

        UnionMaterailData selMaterailData = new UnionMaterailData();
        for (int i = 0; i < data.Length; ++i)
        {
            UnionMaterailData materailData = new UnionMaterailData(JsonUtils.GetJson(data[i], "reward"));
            selMaterailData.AddMaterailList(materailData.Materails);
        }
        CSharpSingleton<UnionData>.Instance.TaskData.TotalMaterailData.AddMaterailList(selMaterailData.Materails);
        CSharpSingleton<UnionData>.Instance.TaskData.SelfMaterailData.AddMaterailList(selMaterailData.Materails);
        // Reward availability is recomputed only after the new materials have been added.
        CSharpSingleton<UnionManager>.Instance.SetCanReward(CSharpSingleton<UnionData>.Instance.TaskData.IsCanReward());

        // Marking the task claimed before calling Init makes the row switch to the stamp state.
        // ScaleIcon then animates that change.
        _taskItemData.SetRewardFinish();
        Init(_taskItemData);
        StartCoroutine(ScaleIcon());

        // Listeners receive a zero-based position (Index - 1).
        EventCenter.Invoke("UnionTaskFinishPlayEffect", _taskItemData.Index - 1);
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Values strictly between 0 and 10000 become 1. All others are divided by 10000 and truncated.
    /// For example, 25000 gives 2.5, which becomes "2", and 0 stays "0".
    /// </summary>
    private string ShortenMoney(int num)
    {
        float num2 = (float)num;
        if (num2 < 10000f && num2 > 0f)
        {
            num2 = 1f;
        }
        else
        {
            num2 /= 10000f;
        }
        num2 = (int)num2;
        return num2.ToString();
    }

    private IEnumerator ScaleIcon()
    {
        // Each icon pops from scale 0.3 to full size with a bounce over 0.35 seconds.
        for (int i = 0; i < _rewardIcons.Length; i++)
        {
            _rewardIcons[i].transform.localScale = Vector3.one * 0.3f;
            _rewardIcons[i].transform.DOScale(Vector3.one, 0.35f).SetEase(Ease.OutBounce);
        }
        _skipBtn.gameObject.SetActive(false);
        // The stamp group starts enlarged and transparent, then fades in over 0.2 seconds while
        // the stamp image scales to 1.
        _finishGroup.transform.localScale = Vector3.one * 1.5f;
        _finishGroup.alpha = 0f;
        _finishImage.gameObject.SetActive(true);
        _finishImage.transform.DOScale(1f, 0.2f);
        _finishGroup.DOFade(1f, 0.2f);
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Shows the stamp and hides skip, or the reverse. It does not change the claim button.
    /// </summary>
    public void Finish(bool isShow = true)
    {
        _finishImage.gameObject.SetActive(isShow);
        _skipBtn.gameObject.SetActive(!isShow);
    }

    public void DoNickTween(UnionTaskInfoData data)
    {
        StartCoroutine(NickTween(data));
    }

    private IEnumerator NickTween(UnionTaskInfoData data)
    {
        // A null argument keeps the current data.
        if (data == null)
        {
            data = _taskItemData;
        }
        RectTransform rect = _descText.transform as RectTransform;
        // The text slides to x=150 while the group fades out over 0.3 seconds.
        rect.DOAnchorPos(new Vector3(150, 0, 0), 0.3f);
        _nickCanvasGroup.DOFade(0f, 0.3f);
        // When the stamp is visible, it grows and fades while the skip button's parent collapses
        // to zero. The parent then regrows after 0.2 seconds.
        if (_finishImage.gameObject.activeSelf)
        {
            _finishImage.transform.DOScale(1.5f, 0.3f);
            _finishGroup.DOFade(0f, 0.3f);
            _skipBtn.transform.parent.localScale = Vector3.zero;

            yield return new WaitForSeconds(0.2f);
            _skipBtn.transform.parent.DOScale(1f, 0.2f);
            yield return new WaitForSeconds(0.1f);

            // Here visibility depends only on the counts, not on the reward status as in Init.
            _finishImage.gameObject.SetActive(data.CompleteTimes >= data.MaxTimes);
            _skipBtn.gameObject.SetActive(data.CompleteTimes < data.MaxTimes);
            // The stamp group is restored to full size and opacity, so later fades start from a
            // visible state.
            _finishGroup.transform.localScale = Vector3.one;
            _finishGroup.alpha = 1f; 
        }
        else
        {
            _finishImage.gameObject.SetActive(data.CompleteTimes >= data.MaxTimes);
            _skipBtn.gameObject.SetActive(data.CompleteTimes < data.MaxTimes);
            yield return new WaitForSeconds(0.3f);
        }
        // The text is replaced while hidden, then snapped to the origin and slid to x=29 as it
        // fades back in.
        InitInfo(data);
        rect.anchoredPosition = Vector3.zero;
        rect.DOAnchorPos(new Vector3(29, 0, 0), 0.3f);
        _nickCanvasGroup.DOFade(1f, 0.3f);
    }

    private void OnSkipClickCallBack()
    {
        if (_taskItemData == null)
            return;
        // An AngryBird jump is blocked until the "slingshot" activity is open. The tip shows the
        // required star count.
        if (SkipType == JumpType.AngryBird && !MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("slingshot"))
        {
            string str = string.Format(Language.GetText("UI.AngryBird.notopen"), MonoSingleton<FucUnlockMgr>.Instance.GetUnlockDataById("slingshot").star);

            TopTip.Show(str);
            return;
        }
        // A SendEnergy jump is blocked when no union energy can be claimed.
        if(SkipType == JumpType.SendEnergy && !FriendSendEnergyMgr.Instance.HasEnergyCanClaim(FriendType.union))
        {
            TopTip.Show(Language.GetText("uniontask.sendtili.no"));
            return;
        }

        // Runs through CoroutineProxy rather than this row's StartCoroutine.
        CoroutineProxy.Start(ToSkipIEnumerator());
    }

    private IEnumerator ToSkipIEnumerator()
    {
        // There are three cases. Destinations in neither list call ExitUnion. Cloud-panel
        // destinations call ExitFormTask. Union destinations skip the exit.
        if (IsToUnionPanel() == false && IsNeedCloudPanel() == false)
        {
            yield return CSharpSingleton<UnionManager>.Instance.ExitUnion();
        }
        else if (IsToUnionPanel() == false)
        {
            yield return CSharpSingleton<UnionManager>.Instance.ExitFormTask();
        }

        yield return null;

        // The jump parameter is the task Type joined with its condition.
        CoroutineProxy.Start(JumpInfoHelper.Jump(SkipType, JumpFormType.UnionTask, string.Concat(_taskItemData.Type, _taskItemData.condition)));

        // For cloud-panel destinations, the union main panel is closed 0.2 seconds after the jump
        // starts.
        if (IsNeedCloudPanel() && !IsToUnionPanel())
        {
            yield return new WaitForSeconds(0.2f);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionMainPanel);
        }
    }

    private bool IsPetPanel()
    {
        return (SkipType == JumpType.Pet);
    }
    /// <summary>
    /// These destinations stay within the union screens, so no exit is performed before the jump.
    /// </summary>
    private bool IsToUnionPanel()
    {
        return (SkipType == JumpType.UnionTask ||
            SkipType == JumpType.Union ||
            SkipType == JumpType.UnionInfo ||
            SkipType == JumpType.UnionCompetition_finish ||
            SkipType == JumpType.UnionCompetition_join);
    }
    /// <summary>
    /// These destinations get the ExitFormTask path and the delayed closing of the union main
    /// panel.
    /// </summary>
    private bool IsNeedCloudPanel()
    {
        return (SkipType == JumpType.AngryBird ||
            SkipType == JumpType.Dungeon ||
            SkipType == JumpType.DungeonFriendList ||
            SkipType == JumpType.Map||
            SkipType==JumpType.HandBook);
    }
}
