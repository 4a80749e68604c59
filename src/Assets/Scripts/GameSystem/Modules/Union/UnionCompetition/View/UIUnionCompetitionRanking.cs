/*
 * Ranking window for the union competition. Each time it opens, it requests the rank list over
 * HTTP at "unionComp/rank". A virtual list builds only the visible rows and calls
 * OnRankRequestItem to fill each one from the stored list. A tip is shown when the list has no
 * entries, and the window closes itself on the inner PrepareToExit event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionCompetitionRanking : UIWin
{
    #region UIif

    [SerializeField] private Button _closeBtn;
    [SerializeField] private Text _noRankTipsText;
    [SerializeField] private VirtualList _rankVirtuallist;


    #endregion

    /// <summary>
    /// Starts empty so the count check behind the tip has a list before any response arrives.
    /// </summary>
    private List<pb.UnionCompetitionRankItem> _rankList = new List<pb.UnionCompetitionRankItem>();

    
    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnClickCloseBtn);
        _rankVirtuallist.OnRequestItem = OnRankRequestItem;
        _noRankTipsText.gameObject.SetActive(false);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        HTTP.SubmitProto("unionComp/rank", new pb.UnionCompetitionRankReq(), (json, protoData) =>
        {
            pb.UnionCompetitionRankRsp rsp = (pb.UnionCompetitionRankRsp) protoData;
            if (null == rsp)
            {
                return;
            }

            //数据
            if (rsp != null && rsp.ret == 0)
            {
                // A successful response replaces the stored list wholesale. On an error the
                // previous list is kept, so the tip reflects whatever was last loaded.
                _rankList = rsp.rankList;
                
                _rankVirtuallist.Rebuild(_rankList.Count);
            }
            else
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(rsp.ret);
            }

            _noRankTipsText.gameObject.SetActive(_rankList.Count == 0);
        });

        
        EventCenter.AddListener<object>(UnionCompetitionInnerEvents.PrepareToExit, OnPrepareToExit);
    }

    protected override void OnClose()
    {
        EventCenter.RemoveListener<object>(UnionCompetitionInnerEvents.PrepareToExit, OnPrepareToExit);
    }

     private void OnPrepareToExit(object arg0)
    {
        Close();
    }


    private void OnRankRequestItem(VirtualListItem vItem)
    {
        UIUnionCompetitionRankItem item = vItem.gameObject.GetComponent<UIUnionCompetitionRankItem>();
        // Virtual list indices are zero-based, so the item at Index 0 is shown as rank 1.
        item.SetData(_rankList[vItem.Index], vItem.Index + 1);
    }

    private void OnClickCloseBtn()
    {
        _rankVirtuallist.ClearList();
        Close(null);
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        _closeBtn.onClick.RemoveListener(OnClickCloseBtn);

    }
}
