/*
 * Shows a weekly summary window. On open it records the visit, gets the weekly response through
 * one WeeklyData instance, and fills a keyword header and a virtual list of battle entries from
 * it. A successful response is cached, so later openings reuse it instead of asking the server
 * again. Header and rows turn response ids and data strings into text by building localization
 * keys from the prefix constants plus an id such as titleID or battleType. Sharing captures a
 * panel image and then shares it or shows a saved tip; a successful share may request a reward,
 * display it and refresh the activity entry.
 */
using System.Collections;
using LitJson;
using pb;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIWeekPaper : UIWin
{
    /// <summary>
    /// Each key is a prefix plus an id. For example, KeywordTitlePref with titleID 3 and wordID 2
    /// gives "Weekly.Keyword.Title.3.2". The Detail prefixes take each entry's battleType instead.
    /// </summary>
    private const string KeywordFirstInfoDefaultPref = "Weekly.Keyword.FirstInfo.Default.";
    private const string KeywordSecondInfoDefaultPref = "Weekly.Keyword.SecondInfo.Default.";
    private const string KeywordTitlePref = "Weekly.Keyword.Title.";
    private const string KeywordFirstInfoPref = "Weekly.Keyword.FirstInfo.";
    private const string KeywordSecondInfoPref = "Weekly.Keyword.SecondInfo.";
    private const string DetailTitlePref = "Weekly.Detail.Title.";
    private const string DetailFirstInfoPref = "Weekly.Detail.FirstInfo.";
    private const string DetailSecondInfoPref = "Weekly.Detail.SecondInfo.";
    private const string DetailFirstUnitPref = "Weekly.Detail.FirstUnit.";
    private const string DetailSecondUnitPref = "Weekly.Detail.SecondUnit.";

    [SerializeField]
    private Text _keywordTitle;
    [SerializeField]
    private Text _keywordFirst;
    [SerializeField]
    private Text _keywordSecond;
    [SerializeField]
    private Text _keywordFirstUnit;
    [SerializeField]
    private Text _keywordSecondUnit;
    [SerializeField]
    private GameObject _noNewsGo;
    [SerializeField]
    private GameObject _captureImage;
    [SerializeField]
    private VirtualList _vList;
    [SerializeField]
    private GameObject[] _shareObj;
    [SerializeField]
    private Button _shareBtn;
    [SerializeField]
    private Button _closeBtn;

    [SerializeField]
    int _test_ThemeId;
    [SerializeField]
    int _test_ThemeType;
    [SerializeField]
    int _test_BattleType;
    [SerializeField]
    int _test_Value;
    [SerializeField]
    bool _test;

    /// <summary>
    /// Created in OnAwake and kept across openings, so its IsDataBack flag carries over to the next
    /// OnOpen.
    /// </summary>
    private WeeklyData _data;
    /// <summary>
    /// Set only in OnRequestCallback, just before ViewUpdate; the header and row formatters all
    /// read from it.
    /// </summary>
    private WeeklyPaperRsp _rsp;

    protected override void OnAwake()
    {
        base.OnAwake();
        _data = new WeeklyData();

        _noNewsGo.SetActive(false);

        // The virtual list calls back here for each row it needs filled after Rebuild.
        _vList.OnRequestItem = OnRequestItem;
        _shareBtn.onClick.AddListener(ShareBtnClick);
        _closeBtn.onClick.AddListener(delegate ()
        {
            Close();
        });
    }

    /// <summary>
    /// Fills one row from _rsp.battleList[vItem.Index]. A row without a WeeklyBattleItem component
    /// is skipped. Each text line is a localized label followed by the formatted unit text, so
    /// label "Kills" with unit "{0} total" and dataList[0] "8" gives "Kills" plus the unit with " "
    /// and FormatNum("8") substituted.
    /// </summary>
    void OnRequestItem(VirtualListItem vItem)
    {
        WeeklyBattleItem item = vItem.rectTransform.GetComponent<WeeklyBattleItem>();
        if (item == null)
        {
            return;
        }

        // Nick and HeadUrl must be set before ViewUpdate, because ViewUpdate reads them.
        item.Nick = _rsp.battleList[vItem.Index].name;
        item.HeadUrl = _rsp.battleList[vItem.Index].imageURL;
        string str1 = GetDetailFirstStr(vItem.Index) + FormatDetailFirstNumStr(vItem.Index);
        string str2 = GetDetailSecondStr(vItem.Index) + FormatDetailSecondNumStr(vItem.Index);

        item.ViewUpdate(GetDetailTitle(vItem.Index), str1, str2);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // Marks the "weeklyPaper" activity as checked and refreshes its data before the view
        // loads.
        MonoSingleton<ActivityCenterMgr>.Instance.RecordCheckDetailTimestamp("weeklyPaper");
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("weeklyPaper", false, false, false);

        // Starts in normal mode: share-only objects are hidden and the share button is visible
        // unless the global flag hides it.
        ActiveShareObj(false);
        Request();
        ReportOpen();

        //上报打开(主动打开)
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(TencentShareType.WeeklyPaper, ShareOpenType.Initiative);
    }

    void ReportOpen()
    {
        ReportHelper.ReportAction(new ReportOptionalData(ReportAction.Enter, ReportOperationType.Active, new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.weeklyPaper)), null);
    }
    void ReportShare()
    {
        ReportHelper.ReportAction(new ReportOptionalData(ReportAction.Share, ReportOperationType.Active, new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.weeklyPaper)), null);
    }

    static void ReportShareSucc()
    {
        ReportHelper.ReportAction(new ReportOptionalData(ReportAction.ShareSucc, ReportOperationType.Active, new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.weeklyPaper)), null);
    }

    /// <summary>
    /// The first opening starts the fetch coroutine. Once a response with ret 0 has been cached,
    /// the callback runs immediately with true and rebuilds the view from PbData. A failed fetch
    /// leaves IsDataBack false, so the next opening retries.
    /// </summary>
    void Request()
    {
        if (_data.IsDataBack == false)
        {
            StartCoroutine(_data.Request(OnRequestCallback));
        }
        else
        {
            OnRequestCallback(true);
        }
    }

    /// <summary>
    /// The share button and the share-only objects are inverse. Passing true hides the button and
    /// shows the objects for capture; passing false does the opposite. Global.IsHideShareEntry
    /// keeps the button hidden in both cases.
    /// </summary>
    void ActiveShareObj(bool active)
    {
        this._shareBtn.gameObject.SetActive(!Global.IsHideShareEntry && !active);

        for (int i = 0; i < _shareObj.Length; ++i)
        {
            _shareObj[i].SetActive(active);
        }
    }
    void OnRequestCallback(bool success)
    {
        // On failure or a null response nothing is updated, and the texts keep whatever they
        // showed before.
        if (success && _data.PbData != null)
        {
            _rsp = _data.PbData;
            ViewUpdate();
        }
    }

    void ViewUpdate()
    {
        UpdateKeyword();
        UpdateDetail();
    }

    void UpdateKeyword()
    {
        _keywordTitle.text = GetKeywordTitle();
        _keywordFirst.text = GetKeywordFirstStr();
        _keywordSecond.text = GetKeywordSecondStr();
        _keywordFirstUnit.text = GetKeywordFirstParms();
        _keywordSecondUnit.text = GetKeywordSecondParms();
    }

    void UpdateDetail()
    {
        // Reset first, so a refresh that does have entries hides a marker left over from an
        // earlier empty response.
        _noNewsGo.SetActive(false);
        if (_rsp.battleList == null || _rsp.battleList.Count == 0)
        {
            _noNewsGo.SetActive(true);
            return;
        }

        // Only the count is passed; row contents are filled on demand through OnRequestItem.
        _vList.Rebuild(_rsp.battleList.Count);
    }

    void ShareBtnClick()
    {
        ReportShare();
        ActiveShareObj(true);
        StartCoroutine(ShareFriend());
    }

    /// <summary>
    /// Waits for the end of the frame so the share-only objects enabled in ShareBtnClick are drawn
    /// before the capture. On one platform the image is shared and OnShareResult follows. Otherwise
    /// only a saved tip is shown. In both cases the normal view is restored afterwards.
    /// </summary>
    IEnumerator ShareFriend()
    {
        yield return new WaitForEndOfFrame();
        yield return CSharpSingleton<ShareMgr>.Instance.CaptureImage(TencentShareType.WeeklyPaper, _captureImage.gameObject.GetComponent<RectTransform>());

        if (Global.platform == Platform.Tencent)
        {
            CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.WeeklyPaper, OnShareResult);
        }
        else
        {
            TopTip.Show(Language.GetText("FacebookShare.save.Succe"));
        }

        ActiveShareObj(false);
    }

    void OnShareResult(FriendShareResult result)
    {
        ActiveShareObj(false);
        // The reward request happens only when the share succeeded and the activity entry is not
        // yet marked as rewarded. It runs through CoroutineProxy rather than this component's
        // StartCoroutine.
        if (result.IsSucc && MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("weeklyPaper").IsReward == false)
        {
            //分享成功，调取送钻接口
            CoroutineProxy.Start(_data.RequestReward(OnRequestRewardCallback));
        }
    }

    /// <summary>
    /// Static, so it touches no window state. It reports the success, shows the reward in a box,
    /// and refreshes the "weeklyPaper" activity data.
    /// </summary>
    static void OnRequestRewardCallback(JsonData json)
    {
        //上报
        ReportShareSucc();
        RewardDisplayInfo displayData = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(json);
        displayData.MultipleWithBox(string.Empty, "box3").Display();
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("weeklyPaper", false, true, false);
    }

    /// <summary>
    /// True when weeklyTitle.dataList has an entry at index that is neither empty nor "0". With
    /// dataList ["0","15"], index 0 gives false and index 1 gives true. With only one entry, index
    /// 1 fails the count check.
    /// </summary>
    bool HasKeywordAction(int index)
    {
        if (_rsp.weeklyTitle == null || _rsp.weeklyTitle.dataList == null)
        {
            return false;
        }

        if (_rsp.weeklyTitle.dataList.Count < index + 1)
        {
            return false;
        }

        string temp = string.Empty;
        try
        {
            temp = _rsp.weeklyTitle.dataList[index];
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
        }

        if (string.IsNullOrEmpty(temp) || temp == "0")
            return false;

        return true;
    }

    string GetKeywordTitle()
    {
        // Falls back to "UI.Weekly.Back" when neither slot has a value. Reaching the second return
        // means a slot has a value, which also means weeklyTitle is not null. Both results are
        // wrapped in '#'.
        if (!HasKeywordAction(0) && !HasKeywordAction(1))
        {
            return "#" + Language.GetText("UI.Weekly.Back") + "#";
        }
        return "#" + Language.GetText(KeywordTitlePref + _rsp.weeklyTitle.titleID + "." + _rsp.weeklyTitle.wordID) + "#";
    }

    public string GetKeywordFirstStr()
    {
        if (_rsp.weeklyTitle == null)
            return string.Empty;
        return Language.GetText(KeywordFirstInfoPref + _rsp.weeklyTitle.titleID);
    }

    string GetKeywordSecondStr()
    {
        if (_rsp.weeklyTitle == null)
            return string.Empty;
        return Language.GetText(KeywordSecondInfoPref + _rsp.weeklyTitle.titleID);
    }

    string GetDetailTitle(int index)
    {
        return Language.GetText(DetailTitlePref + _rsp.battleList[index].battleType);
    }

    string GetDetailFirstStr(int index)
    {
        return Language.GetText(DetailFirstInfoPref + _rsp.battleList[index].battleType);
    }

    string GetDetailSecondStr(int index)
    {
        return Language.GetText(DetailSecondInfoPref + _rsp.battleList[index].battleType);
    }

    /// <summary>
    /// The localized unit text is used as the format string, and the number from GetDetailFirstNum
    /// fills its first placeholder.
    /// </summary>
    string FormatDetailFirstNumStr(int index)
    {
        return string.Format(Language.GetText(DetailFirstUnitPref + _rsp.battleList[index].battleType), GetDetailFirstNum(index));
    }

    string FormatDetailSecondNumStr(int index)
    {
        return string.Format(Language.GetText(DetailSecondUnitPref + _rsp.battleList[index].battleType), GetDetailSecondNum(index));
    }

    /// <summary>
    /// Only whole numbers that fit a long pass. "1200" and "-5" pass; "12.5", "1,200" and "" fail.
    /// </summary>
    static bool IsNumeric(string s)
    {
        long result;
        if (long.TryParse(s, out result))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A present value gets money formatting when it is a whole number and is returned as-is
    /// otherwise. With no value, default text keyed by titleID is used, or an empty string when
    /// weeklyTitle is null.
    /// </summary>
    string GetKeywordFirstParms()
    {
        if (HasKeywordAction(0))
        {
            string temp = string.Empty;
            try
            {
                temp = _rsp.weeklyTitle.dataList[0];
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }

            if (IsNumeric(temp))
            {
                return Utils.FormatMoneyString(temp);
            }
            return temp;
        }
        if (_rsp.weeklyTitle == null)
            return string.Empty;
        return Language.GetText(KeywordFirstInfoDefaultPref + _rsp.weeklyTitle.titleID);
    }

    string GetKeywordSecondParms()
    {
        if (HasKeywordAction(1))
        {
            string temp = string.Empty;
            try
            {
                temp = _rsp.weeklyTitle.dataList[1];
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
            }
            if (IsNumeric(temp))
            {
                return Utils.FormatMoneyString(temp);
            }
            return temp;
        }
        if (_rsp.weeklyTitle == null)
            return string.Empty;
        return Language.GetText(KeywordSecondInfoDefaultPref + _rsp.weeklyTitle.titleID);
    }

    /// <summary>
    /// A missing value gives "0" with no leading space. A present one gives a space plus FormatNum
    /// of dataList[0].
    /// </summary>
    string GetDetailFirstNum(int index)
    {
        if (_rsp.battleList[index].dataList == null || _rsp.battleList[index].dataList.Count < 1)
        {
            return "0";
        }

        return " " + Utils.FormatNum(_rsp.battleList[index].dataList[0]);
    }

    /// <summary>
    /// The second value needs at least two entries; otherwise "0" is returned.
    /// </summary>
    string GetDetailSecondNum(int index)
    {
        if (_rsp.battleList[index].dataList == null || _rsp.battleList[index].dataList.Count < 2)
        {
            return "0";
        }

        return " " + Utils.FormatNum(_rsp.battleList[index].dataList[1]);
    }
}
