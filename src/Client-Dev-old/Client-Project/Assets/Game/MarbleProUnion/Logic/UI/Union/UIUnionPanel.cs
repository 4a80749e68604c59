/*
 * Runs the union screen's tabs and keeps its task-reward red dot current. The tab selector moves
 * to a given index either in Show or when a "ToUnionPanel" event arrives. The dot's state comes
 * from a pushed flag or, when none is given, from the union manager's red controller. Listeners
 * are added in Awake and removed in OnDestroy, so the three event names must stay paired in both.
 * Hide and ResetData pass the reset on to the member panel.
 */
using System.Collections;
using UnityEngine;

public class UIUnionPanel : MonoBehaviour
{    
    [SerializeField]
    private TabSelectMain _tabSelect;
    [SerializeField]
    private GameObject _redTaskObj;

    [SerializeField]
    private UIUnionMyPanel _myPanel;

    private UnionModel _unionModel;

    public void Awake()
    {
        EventCenter.AddListener("UnionCanReward", OnSetRedTask);
        EventCenter.AddListener("UnionRed", OnUnionRed);
        EventCenter.AddListener("ToUnionPanel", ToUnionPanel);
        // Called with no argument so the dot starts from the red controller's stored state instead
        // of waiting for the first event.
        OnSetRedTask();
    }

    private void ToUnionPanel(object obj)
    {
        // The payload must be a boxed int; any other type throws on this unboxing cast.
        int index = (int)obj;
        _tabSelect.SetDefaultSelectIndex(index);
    }

    void OnUnionRed(object obj)
    {
        Hashtable table = (Hashtable)obj;
        // Only type 1 concerns the task dot here; the member panel reacts to type 4 of the same
        // event.
        if ((int)table["type"] == 1)
        {
            OnSetRedTask(table["show"]);
        }
    }

    private void OnSetRedTask(object obj = null)
    {
        // A null argument means the red controller decides; a non-null one must be a boxed bool
        // and is used as given.
        var canGetTask = obj != null ? (bool) obj : CSharpSingleton<UnionManager>.Instance.RedController.GetUnionRedByType(UnionRedType.TaskReward);
        _redTaskObj.SetActive(canGetTask);
    }

    public void Hide()
    {
        _myPanel.ResetData();
    }

    private void OnRankBtton()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionRankPanel));
    }

    public void Show(params object[] args)
    {
        // A null, empty or null-first args all leave index 0, so Show() and Show(null) both select
        // index 0, while Show(2) selects index 2.
        int defaultIndex = 0;
        if (args != null && args.Length > 0)
        {
            if (args[0] != null)
            {
                defaultIndex = (int)args[0];
            }
        }
        else
        {
            defaultIndex = 0;
        }

        // Clears the selection to -1 before applying defaultIndex, the same -1 call ResetData uses
        // to clear it.
        _tabSelect.SetDefaultSelectIndex(-1);
        _tabSelect.SetDefaultSelectIndex(defaultIndex);

        CSharpSingleton<UnionManager>.Instance.RedController.AddRed(UnionRedType.SystemMssage, false);

        // Yesterday's dinner info is requested only while the back reward can be claimed.
        if (CSharpSingleton<UnionManager>.Instance.UnionBack.CanGetBackReward)
        {
            CSharpSingleton<UnionManager>.Instance.UnionBack.GetYesterDayDinnerInfo();
        }
    }

    public void OnDestroy()
    {
        EventCenter.RemoveListener("UnionCanReward", OnSetRedTask);
        EventCenter.RemoveListener("UnionRed", OnUnionRed);
        EventCenter.RemoveListener("ToUnionPanel", ToUnionPanel);
    }

    public void ResetData()
    {
        // Only _myPanel is checked; _tabSelect is used as if always assigned.
        if (_myPanel != null)
        {
            _tabSelect.SetDefaultSelectIndex(-1);
            _myPanel.ResetData();
        }
    }
}
