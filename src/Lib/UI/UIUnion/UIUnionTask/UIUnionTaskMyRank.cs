/*
 * Shows the union's members in a ranked virtual list, with a dropdown that switches between daily
 * and weekly contribution ordering. Opening the window loads the member list from the union's own
 * data and ranks it in daily order. It also fills the food value labels and the current/max member
 * count. Switching tabs records the tab index, re-sorts the member list in place and rebuilds the
 * virtual list. The list's item callback then reads that list and the recorded tab index for each
 * visible row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIUnionTaskMyRank : UIWin
{
    [SerializeField]
    private Text _memberNumText;
    [SerializeField]
    private Text[] FoodValues;
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private VirtualList _rankVlist;
    [SerializeField]
    private Button _selectBtn;
    [SerializeField]
    private Button _selectImageBtn;
    [SerializeField]
    private Button _selectDayBtn;
    [SerializeField]
    private Button _selectWeekBtn;
    [SerializeField]
    private Text _selectDescText;
    [SerializeField]
    private GameObject _selectItemObj;
    /// <summary>
    /// Replaced on open by the list from GetMemberData; every sort reorders that list in place, and
    /// the virtual list reads rows from it by index.
    /// </summary>
    private List<UnionMemberData> _memberDataList;
    /// <summary>
    /// Toggle flags for OnContriDay and OnContriWeek; setting either one clears the other.
    /// </summary>
    private bool _isDay;
    private bool _isWeek;
    private UnionInfoData _unionInfoData;
    /// <summary>
    /// Tab index passed to every row in OnRequestItem: 0 is day, 1 is week and 3 is star.
    /// </summary>
    private int _currentSelectIndex;
    public UIUnionTaskMyRank()
    {
        _memberDataList = new List<UnionMemberData>();
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseClickCallBack);
        _rankVlist.OnRequestItem = OnRequestItem;
        _selectBtn.onClick.AddListener(OnSelectClickCallBack);
        _selectDayBtn.onClick.AddListener(OnSelectDayClickCallBack);
        _selectWeekBtn.onClick.AddListener(OnSelectWeekClickCallBack);
        _selectImageBtn.onClick.AddListener(OnSelectClickCallBack);
        // The dropdown starts closed, and both select buttons toggle it.
        _selectItemObj.SetActive(false);
    }

    private void OnSelectClickCallBack()
    {
        var state = _selectItemObj.activeSelf;
        _selectItemObj.SetActive(!state);
    }

    private void OnSelectDayClickCallBack()
    {
        _selectDescText.text = Language.GetText("UI.union.contributeDay", true);
        _selectItemObj.SetActive(false);
        OnTabChanged(0);
    }

    private void OnSelectWeekClickCallBack()
    {
        _selectDescText.text = Language.GetText("UI.union.contributeWeek", true);
        _selectItemObj.SetActive(false);
        OnTabChanged(1);
    }

    private void OnCloseClickCallBack()
    {
        Close();
    }

    private void OnContriDay()
    {
        // Alternates between the star ranking (tab 3) and the day ranking (tab 0): the first call
        // with the flag false shows tab 0, and the next call shows tab 3.
        if (_isDay)
        {
            OnTabChanged(3);
            _isDay = false;
        }
        else
        {
            OnTabChanged(0);
            _isDay = true;
        }
        _isWeek = false;
    }

    private void OnTabChanged(int index)
    {
        // Recorded before rebuilding because Rebuild requests rows, and OnRequestItem reads this
        // index for each one.
        _currentSelectIndex = index;
        UpdateList(index);
    }

    public void UpdateList(int index)
    {
        // The list is cleared first, so an index with no case, such as 2, leaves it empty; calling
        // this directly does not update _currentSelectIndex, so rows keep the previously recorded
        // tab.
        _rankVlist.ClearList();
        switch (index)
        {
            case 0:
                _memberDataList.Sort(CSharpSingleton<UnionManager>.Instance.UUtils.SortDay);
                _rankVlist.Rebuild(_memberDataList.Count);
                break;
            case 1:
                _memberDataList.Sort(CSharpSingleton<UnionManager>.Instance.UUtils.SortWeek);
                _rankVlist.Rebuild(_memberDataList.Count);
                break;
            case 3:
                _memberDataList.Sort(CSharpSingleton<UnionManager>.Instance.UUtils.SortStar);
                _rankVlist.Rebuild(_memberDataList.Count);
                break;
            default:
                break;
        }
    }

    private void OnContriWeek()
    {
        if (_isWeek)
        {
            // Mirrors OnContriDay: it alternates between the week ranking (tab 1) and the star
            // ranking (tab 3), and it clears the day flag.
            OnTabChanged(3);
            _isWeek = false;
        }
        else
        {
            OnTabChanged(1);
            _isWeek = true;
        }
        _isDay = false;
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _rankVlist.ClearList();
        SetInnerCTBRank();
        var unioninfo = CSharpSingleton<UnionData>.Instance.MyData;
        // Shows, for example, 12/30, built from the current and maximum member counts.
        var num = string.Format("{0}/{1}",unioninfo.CurrentMeberNum,unioninfo.MaxMemberNum);
        _memberNumText.text = num;
    }

    private void SetInnerCTBRank()
    {
        _unionInfoData = CSharpSingleton<UnionData>.Instance.MyData;    
        _memberDataList = _unionInfoData.GetMemberData();
        // The day tab is the default ranking each time the window opens.
        OnTabChanged(0);
        SetFoodValues();
    }

    private void SetFoodValues()
    {
        for (int i = 0; i < FoodValues.Length; i++)
        {
            // Label i shows the exchange config value for material type i+1, so the first label
            // maps to type 1; the config needs an entry for each label.
            FoodValues[i].text = CSharpSingleton<UnionData>.Instance.TaskData.MateExchangeConfig[(UnionMaterailType)(i+1)].ToString();
        }
    }

    private void SetRank()
    {
        // Sorts the same way as tab 3 in UpdateList, but it neither clears the list nor changes
        // _currentSelectIndex.
        _memberDataList.Sort(CSharpSingleton<UnionManager>.Instance.UUtils.SortStar);
        _rankVlist.Rebuild(_memberDataList.Count);
    }

    private void OnRequestItem(VirtualListItem vItem)
    {
        // The rank shown is one more than the zero-based row index, so the top row is rank 1.
        vItem.gameObject.GetComponent<UIUnionInfoItem>().InitData(_memberDataList[vItem.Index], vItem.Index + 1, _unionInfoData.UnionId,false,_currentSelectIndex);
    }
}
