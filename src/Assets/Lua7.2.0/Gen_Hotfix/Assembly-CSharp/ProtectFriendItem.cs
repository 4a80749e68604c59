/*
 * Renders one friend row in the protect-prop friend list and handles its protect and
 * ask-for-protect buttons. Awake looks up child objects by name, wires their buttons and
 * subscribes to two EventCenter events, which OnDestroy removes. SetData stores the friend as
 * ProtectPropFriendData and SetupByStatus shows one of three panels: "ProtectedByMe",
 * "ProtectingMe" or "Normal". In the normal panel the SOS marker and the grey state of both
 * buttons come from the friend's ask flags, the friend's status and the player's own protect prop
 * from FunPropMgr. Event handlers re-run SetupByStatus so the row follows status changes without a
 * new SetData.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProtectFriendItem : FriendsListItem
{
    private Transform _transform;

    private GameObject _normalGO;

    private GameObject _protectedByMeGO;

    private GameObject _protectingMeGO;

    /// <summary>
    /// Name label inside the "ProtectedByMe" panel.
    /// </summary>
    private Text _nameText_ProtectedByMe;

    /// <summary>
    /// Name label inside the "ProtectingMe" panel.
    /// </summary>
    private Text _nameText_ProtectingMe;

    private Text _starText;

    /// <summary>
    /// Layout group of the normal panel's name area, which also holds the SOS marker.
    /// </summary>
    private VerticalLayoutGroup _normalNameGroup;

    private GameObject _sosGO;

    private GameObject _protectButtonGO;
    private GameObject _askProtectButtonGO;

    /// <summary>
    /// The row's data as the protect-specific type, set in SetData and read by every handler.
    /// </summary>
    private ProtectPropFriendData _friendData;

    private void Awake()
    {
        InitUI();
        EventCenter.AddListener("FunPropProtectSosStatusChange", OnAskProtectStatusChange);
        EventCenter.AddListener("FunPropRefreshProtectStatus", OnRefreshProtectStatus);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("FunPropProtectSosStatusChange", OnAskProtectStatusChange);
        EventCenter.RemoveListener("FunPropRefreshProtectStatus", OnRefreshProtectStatus);
    }

    private void InitUI()
    {
        _transform = transform;
        // Only direct children are matched by name, and children with other names are ignored.
        // Each field is set only if a child of that name exists, and SetupByStatus and
        // ShowContentByStatus later use these fields.
        for (int i = 0; i < _transform.childCount; i++)
        {
            var child = _transform.GetChild(i);
            switch (child.name)
            {
                case "ProtectedByMe":
                    _protectedByMeGO = child.gameObject;
                    child.GetComponent<Button>().onClick.AddListener(OnClickFriendProtectedByMe);
                    _nameText_ProtectedByMe = child.Find("Name").GetComponent<Text>();
                    break;
                case "ProtectingMe":
                    _protectingMeGO = child.gameObject;
                    child.GetComponent<Button>().onClick.AddListener(OnClickFriendProtectingMe);
                    _nameText_ProtectingMe = child.Find("Name").GetComponent<Text>();
                    break;
                case "Normal":
                    InitNormalUI(child);
                    break;
                case "FriendInfo":
                    // Star count label nested two levels down, at FriendInfo/Star/Num.
                    _starText = child.Find("Star/Num").GetComponent<Text>();
                    break;
            }
        }
    }

    private void InitNormalUI(Transform normalTrans)
    {
        _normalGO = normalTrans.gameObject;
        for (int i = 0; i < normalTrans.childCount; i++)
        {
            var child = normalTrans.GetChild(i);
            switch (child.name)
            {
                case "Protect":
                    _protectButtonGO = child.gameObject;
                    child.GetComponent<Button>().onClick.AddListener(OnClickProtect);
                    break;
                case "AskProtect":
                    _askProtectButtonGO = child.gameObject;
                    child.GetComponent<Button>().onClick.AddListener(OnClickAskProtect);
                    break;
                case "NameGroup":
                    _normalNameGroup = child.GetComponent<VerticalLayoutGroup>();
                    _sosGO = child.Find("SOS").gameObject;
                    break;
            }
        }
    }

    protected override NickAndIconsUtil.NickInfo GetNickData()
    {
        // Builds the nickname shown by the base list item from the friend's name and the value 6,
        // then adds the friend's sex.
        var nickInfo = new NickAndIconsUtil.NickInfo(_data.FriendData.name, 6);
        nickInfo.SetSex(_data.FriendData.sex);
        return nickInfo;
    }

    private void OnAskProtectStatusChange(object args)
    {
        // args must be a boxed int uid, otherwise the cast throws. The ask status is rewritten
        // only for the matching friend, from IsAskingMyProtect.
        if ((int) args == _friendData.uid)
            _friendData.askProtectStatus = _friendData.IsAskingMyProtect
                ? FriendAskProtectStatus.AskHisProtect
                : FriendAskProtectStatus.None;

        // Runs for every row that receives the event, not only the matching one, so all rows
        // re-read FunPropMgr state such as canAskForProtectToday.
        SetupByStatus();
    }

    private void OnRefreshProtectStatus(object arge)
    {
        // Only the row whose uid matches refreshes.
        if ((int) arge == _friendData.uid)
        {
            SetupByStatus();
        }
    }

    public override void SetData(IFriendData data)
    {
        // data must be a ProtectPropFriendData, otherwise the "as" cast yields null and the next
        // line throws.
        base.SetData(data);
        _friendData = data as ProtectPropFriendData;
        _starText.text = _friendData.FriendData.star.ToString();
        SetupByStatus();
    }

    private void SetupByStatus()
    {
        // Each name text is set only when its panel is shown. Every other status, such as
        // ProtectedByOther, ProtectingOther or Normal, falls to the normal panel.
        switch (_friendData.Status)
        {
            case FriendProtectPropStatus.ProtectedByMe:
                _nameText_ProtectedByMe.text = _friendData.FriendData.name;
                ShowContentByStatus(true, false);
                break;
            case FriendProtectPropStatus.ProtectingMe:
                _nameText_ProtectingMe.text = _friendData.FriendData.name;
                ShowContentByStatus(false, true);
                break;
            default:
                ShowContentByStatus(false, false);
                // Runs after ShowContentByStatus has toggled the SOS marker, so the name group
                // lays out with the marker's final visibility.
                _normalNameGroup.SetLayoutVertical();
                break;
        }
    }

    /// <summary>
    /// Callers never pass both flags true, so exactly one of the three panels ends up active.
    /// </summary>
    private void ShowContentByStatus(bool isProtectedByMe, bool isProtectingMe)
    {
        _protectedByMeGO.SetActive(isProtectedByMe);
        _protectingMeGO.SetActive(isProtectingMe);

        var isNormal = !isProtectedByMe && !isProtectingMe;
        _normalGO.SetActive(isNormal);

        if (isNormal)
        {
            // SOS shows while the friend is asking the player for protection.
            _sosGO.SetActive(IsShowSOS);

            // Each button receives the negation of its grey property as the second argument.
            Utils.SetGreyStatusRecursively(_protectButtonGO, !IsProtectButtonGrey);
            Utils.SetGreyStatusRecursively(_askProtectButtonGO, !IsAskProtectButtonGrey);
        }
    }

    private bool IsShowSOS
    {
        get { return _friendData.IsAskingMyProtect; }
    }

    private bool IsAskProtectButtonGrey
    {
        get
        {
            // The player's own protect prop status, read once for the Using and BeUsed checks
            // below.
            var myProtectPropStatus = MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Protect).Status;
            // Grey when the player already asked this friend, when no ask is left today, when the
            // player's prop is Using or BeUsed, or when the friend is ProtectedByOther. These
            // match the cases OnClickAskProtect rejects with a tip.
            return _friendData.IsAskingHisProtect ||
                   (!MonoSingleton<FunPropMgr>.Instance.canAskForProtectToday && !_friendData.IsAskingHisProtect) ||
                   (myProtectPropStatus == FunPropStatus.Using
                    || myProtectPropStatus == FunPropStatus.BeUsed ||
                    FriendProtectPropStatus.ProtectedByOther == _friendData.Status);
        }
    }

    private bool IsProtectButtonGrey
    {
        get
        {
            // Grey when the player's own prop is BeUsed, or when the friend is ProtectedByOther or
            // ProtectingOther. The click handler does not check this, and FunPropMgr receives the
            // status to decide.
            return MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Protect).Status == FunPropStatus.BeUsed ||
                   _friendData.Status == FriendProtectPropStatus.ProtectedByOther ||
                   FriendProtectPropStatus.ProtectingOther == _friendData.Status;
        }
    }

    private void OnClickProtect()
    {
        StartCoroutine(MonoSingleton<FunPropMgr>.Instance.OpenConfirmUseProtectProp(_friendData.uid, _friendData.Status,
            false, false));
    }

    private void OnClickAskProtect()
    {
        // Checks run in a fixed order and the first failing one shows a 2-second tip and stops, so
        // only one reason is shown.
        if (_friendData.IsAskingHisProtect)
        {
            TopTip.Show(Language.GetText("FunProp.Protect.Tips.AlreadyAskProtect", true), 2f, null);
            return;
        }

        if (!MonoSingleton<FunPropMgr>.Instance.canAskForProtectToday)
        {
            TopTip.Show(ErrorCodeHelper.GetErrorMessage(121009, true), 2f, null);
            return;
        }

        var tip = string.Empty;
        var funPropStatus = MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Protect).Status;
        // For the Using, BeUsed and ProtectedByOther cases the reason text is followed by the
        // common CannotAskProtect text, as "{reason}{cannot ask}".
        if (funPropStatus == FunPropStatus.Using)
            tip = Language.GetText("FunProp.Protect.Tips.ProtectingFriend", true);
        else if (funPropStatus == FunPropStatus.BeUsed)
            tip = Language.GetText("FunProp.Protect.Tips.SelfBeProtected", true);
        else if (_friendData.Status == FriendProtectPropStatus.ProtectedByOther)
            tip = Language.GetText("FunProp.Protect.Tips.FriendBeProtected", true);

        if (!string.IsNullOrEmpty(tip))
        {
            TopTip.Show(string.Format("{0}{1}", tip, Language.GetText("FunProp.Protect.Tips.CannotAskProtect", true)), 2f, null);
            return;
        }

        // Reached only when none of the checks above produced a tip.
        StartCoroutine(MonoSingleton<FunPropMgr>.Instance.AskForProtect(_friendData.uid));
    }

    /// <summary>
    /// Both protected panels open the same detail view for this friend's uid.
    /// </summary>
    private void OnClickFriendProtectingMe()
    {
        StartCoroutine(MonoSingleton<FunPropMgr>.Instance.ShowProtectDetail(_friendData.uid));
    }

    private void OnClickFriendProtectedByMe()
    {
        StartCoroutine(MonoSingleton<FunPropMgr>.Instance.ShowProtectDetail(_friendData.uid));
    }
}
