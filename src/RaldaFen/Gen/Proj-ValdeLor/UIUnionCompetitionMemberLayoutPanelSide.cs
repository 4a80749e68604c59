/*
 * Shows one side's team members as a list of rows copied from a hidden template object.
 * RefreshData fills one pooled row per member in list order, then hides every pooled row past the
 * last member. The pool is kept between calls so that rows can be reused. Reset passes on to every
 * pooled row, hidden ones included.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;


public class UIUnionCompetitionMemberLayoutPanelSide : MonoBehaviour
{
   #region 0


    [SerializeField]
    private GameObject _templateMember;

    /// <summary>
    /// Pool of row components made from _templateMember. Its index matches the member index, and
    /// rows past the current member count stay in the pool, inactive.
    /// </summary>
    private List<UIUnionCompetitionMemberLayoutPanelMember> _itemList;
    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberLayoutPanelSide), AttrType.Constructor, true)]
    public UIUnionCompetitionMemberLayoutPanelSide()
    {
        _itemList = new List<UIUnionCompetitionMemberLayoutPanelMember>();
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberLayoutPanelSide), AttrType.PublicMethod, false)]
    private void Awake()
    {
        // The template is only a source for copies, so it is hidden to keep it out of the visible
        // list.
        MapUtil.SetGameObjectActiveStateSafe(false, _templateMember);
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberLayoutPanelSide), AttrType.PublicMethod, false)]
    public void RefreshData(List<UnionCompetitionModelTeamMember> filteredSpecSideMembers)
    {
        // i is declared outside the loop so that the hiding loop below starts where filling
        // stopped. With 5 pooled rows and 3 members, rows 0 to 2 are refreshed and rows 3 and 4
        // are hidden. A null list hides all of them.
        int i = 0;
        if(filteredSpecSideMembers != null)
        {
            for (;i < filteredSpecSideMembers.Count;i++)
            {
                // _itemList is passed by ref, together with the template and the slot index, to
                // get the row for slot i.
                UIUnionCompetitionMemberLayoutPanelMember item = MapUtil.DuplicateItem<UIUnionCompetitionMemberLayoutPanelMember>(ref _itemList, _templateMember, i);
                item.RefreshData(filteredSpecSideMembers[i]);
            }
        }

        for (; i < _itemList.Count; i++)
            MapUtil.SetGameObjectActiveStateSafe(false, _itemList[i]);
    }

    [LuaOverrideOfGameClass(typeof(UIUnionCompetitionMemberLayoutPanelSide), AttrType.PublicMethod, false)]
    public void Reset()
    {
        // Rows hidden by RefreshData are reset as well.
        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].Reset();
        }
    }


   #endregion
}
