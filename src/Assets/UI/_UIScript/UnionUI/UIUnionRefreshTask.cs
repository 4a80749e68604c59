/*
 * Confirmation dialog for refreshing union tasks. It shows the diamond cost from `UnionDefine` and
 * the player's diamond count, which stays current through the "DiamondChanged" event while the
 * window is enabled. Confirming calls `Close(true)`; the close button calls `Close(false)`.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class UIUnionRefreshTask : UIWin {

    [SerializeField]
    private Text _refreshNeedNum;
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Button _refreshBtn;
    [SerializeField]
    private Text _diamondText;
	
    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseClickCallBack);
        _refreshBtn.onClick.AddListener(OnRefreshSureClickCallBack);
    }

	private void OnEnable () {
        EventCenter.AddListener("DiamondChanged", SetDiamondText);
    }
    
    private void OnDisable () {
        EventCenter.RemoveListener("DiamondChanged", SetDiamondText);
    }

    private void OnRefreshSureClickCallBack()
    {
        Close(true);
    }

    private void SetDiamondText(object obj)
    {
        _diamondText.text = Global.userData.Diamond.Value.ToString();
    }
	protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        _refreshNeedNum.text = UnionDefine.UpdateTaskNeedDiamandNum.ToString();
        // Passing null fills the count right away, because the event only fires when the value
        // changes.
        SetDiamondText(null);
    }
	
	public void OnCloseClickCallBack()
    {
        Close(false);
    }
}
