/*
 * Dialog opened with an AttackTargetData, whose uid is used to look up the friend. OK reports a
 * send and sends a "Capitulate" quiet message to the friend's platform id, then closes. Cancel
 * runs the close path and then opens the wanted buy or use flow based on the wanted count. Close
 * reports a cancel and closes. Listeners added in OnAwake are removed in OnWinDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAttackTimesLimitTips : UIWin
{
    [SerializeField] private Button _buttonOK;		//确定
    [SerializeField] private Button _buttonClose;	//关闭
    [SerializeField] private Button _buttonCancel; //取消
    FriendData _friendData;
    protected override void OnAwake()
    {
        base.OnAwake();
        _buttonClose.onClick.AddListener(OnButtonCloseClick);
        _buttonOK.onClick.AddListener(OnButtonSureClick);
        _buttonCancel.onClick.AddListener(OnButtonCancelClick);
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        _buttonOK.onClick.RemoveListener(OnButtonSureClick);
        _buttonClose.onClick.RemoveListener(OnButtonCloseClick);
        _buttonCancel.onClick.RemoveListener(OnButtonCancelClick);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // With no params, _friendData is not looked up; while it is null, OK and Cancel do
        // nothing.
        if (openParams == null)
            return;

        AttackTargetData data = (AttackTargetData)openParams;
        _friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(data.uid);       
    }

    void OnButtonSureClick()
    {
        if (_friendData == null)
            return;

        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietResult("Capitulate", QuietResultStatus.Send);
        CSharpSingleton<QuietMgr>.Instance.SendQuiet("Capitulate", _friendData.platformId, OnSendQuietCallBack);
        Close();
    }

    void OnSendQuietCallBack(FriendShareResult result)
    {
        // Only a successful send shows a tip; a failure gives no message.
        if (result.IsSucc)
        {
            TopTip.Show(Language.GetText("UI.quietMessage.SendSucce"));
        }
    }
    void OnButtonCancelClick()
    {
        if (_friendData == null)
            return;

        // Cancel first runs the close path, so the cancel report and Close both happen before the
        // wanted dialog starts.
        OnButtonCloseClick();

        if (Global.userData.Wanted.Value <= 0)
        {
            CoroutineProxy.Start(UIWantedBuy.Show(_friendData.uid.ToString(), _friendData.name, new ReportModules(ReportPrimaryModuleID.play)));

        }
        else if (Global.userData.Wanted.Value > 0)
        {
            // Unlike the list row, only the url and name are copied here; the head id in the
            // shared data is left as it was.
            Global.currentFriendsHeadData.headUrl = _friendData.headUrl;
            Global.currentFriendsHeadData.name = _friendData.name;
            CoroutineProxy.Start(UIWantedUse.Show(_friendData.uid.ToString(), _friendData.name));
        }
    }

    void OnButtonCloseClick()
    {
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietResult("Capitulate", QuietResultStatus.Cancel);
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietData(1);
        Close();
    }
}
