/*
 * Shows a popup for viewing one island, either one of the player's own or a friend's, with owner
 * details, a medal level and a strip of friend prop buttons. The static CheckIsland entry blocks
 * input while a coroutine does the work. It closes the caller's panels, loads and instantiates the
 * popup on first use, fills the display, announces the island change, shows the popup and waits
 * for the camera to settle. The static _check instance is shared by the static methods and by the
 * delete and protect checks. Closing reverses these steps and reopens the panels that were closed.
 */
using UnityEngine;
using UnityEngine.UI;
using ConfigData;
using DG.Tweening;
using Lean;

public class UICheckIsland : MonoBehaviour
{
    /// <summary>
    /// The one live instance. Awake sets it and OnDestroy clears it; the static coroutine writes
    /// into it, and the button-visibility getters read _info through it.
    /// </summary>
    static UICheckIsland _check;
    /// <summary>
    /// Handle of the asynchronous asset load, kept so OnDestroy can unload it.
    /// </summary>
    static GameAssetRequest _request;

    public Button CameraBtn;
    public GameObject CompentObj;
    [SerializeField]
    Popup popUp;
    [SerializeField]
    GameObject btnPrevious;
    [SerializeField]
    GameObject btnNext;
    [SerializeField]
    NickAndIconsUtil _nick;
    [SerializeField]
    Text islandName;
    [SerializeField]
    Text lv;
    [SerializeField]
    Text _brokenNumText;
    [SerializeField]
    HeadImage head;
    [SerializeField]
    GameObject _btnBack;

    /// <summary>
    /// 勋章动效
    /// </summary>
    [SerializeField]
    Transform _curseMedalParentTrans;
    [SerializeField]
    GameObject _curseMedalPrefab;
    private CurseMedalItem _curseMedalItem;
    /// <summary>
    /// Instantiates the medal prefab under its parent on first access and caches the component, so
    /// later SetItem calls reuse the same item.
    /// </summary>
    private CurseMedalItem CurseMedalItem
    {
        get
        {
            if (null == _curseMedalItem)
            {
                GameObject item = GameObject.Instantiate(_curseMedalPrefab);
                item.transform.SetParent(_curseMedalParentTrans, false);
                _curseMedalItem = item.GetComponent<CurseMedalItem>();
                _curseMedalItem.SetupPressTipsEnable(true);
            }

            return _curseMedalItem;
        }
    }

    RectTransform _propButtonsTrans;
    GameObject _deleteButtonGO;
    GameObject _protectButtonGO;
    ProtectPropEntrance_Friend _protectEntrance;

    IslandData _islandData;
    CheckIslandInfo _info;
    bool _isSelfIsland;
    bool _restoreCameraStatusOnBack = true;

    /// <summary>
    /// True defers to SetSwitchIslandButtonActive, which checks the island range; false hides both
    /// arrows.
    /// </summary>
    bool SwitchIslandBtnActive
    {
        set
        {
            if (value)
            {
                SetSwitchIslandButtonActive();
            }
            else
            {
                btnPrevious.SetActive(false);
                btnNext.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns false for anyone who is not a friend outside the union, so GetFriendByUid is only
    /// queried for an existing friend.
    /// </summary>
    bool IsShowDeleteButton
    {
        get
        {
            if (MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(_check._info.uid) == false) return false;
            return MonoSingleton<FriendMgr>.Instance.GetFriendByUid(_check._info.uid).IsCanDelete();
        }
    }

    /// <summary>
    /// Needs both the protect prop feature to be open and the viewed user to be a friend outside
    /// the union.
    /// </summary>
    bool IsShowProtectButton
    {
        get
        {
            return MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Protect, false)    &&
                   MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(_check._info.uid);
        }
    }

    /// <summary>
    /// Unity runs Awake inside Instantiate for an active object, which is how _check is already set
    /// when the coroutine resumes after Initialize.
    /// </summary>
    void Awake()
    {
        _check = this;

        InitPropButtonUI(transform.Find("PropButtons"));

        popUp.OnShow += OnPopupShow;

        CameraBtn.onClick.AddListener(OnCameraBtn);
        EventCenter.AddListener("FriendIslandDataBack", OnFriendIslandDataBack);
        EventCenter.AddListener("BrokenChanged", OnBrokenChanged);
        EventCenter.AddListener("FunPropOpenChange", OnFunPropOpenChange);
        SetCameraBtn(false);
    }

    /// <summary>
    /// Picks out the children named "Delete" and "Protect" and ignores any others. It then moves
    /// the whole strip to this object's parent while keeping its world position, so it is no longer
    /// destroyed with this object.
    /// </summary>
    void InitPropButtonUI(Transform parentTrans)
    {
        _propButtonsTrans = parentTrans.GetComponent<RectTransform>();

        for (int i = 0; i < _propButtonsTrans.childCount; i++)
        {
            Transform childTrans = _propButtonsTrans.GetChild(i);

            switch(childTrans.name)
            {
                case "Delete":
                    _deleteButtonGO = childTrans.gameObject;
                    childTrans.GetComponentInChildren<Button>().onClick.AddListener(OnBtnDeleteClick);
                    break;
                case "Protect":
                    _protectButtonGO = childTrans.gameObject;
                    _protectEntrance = childTrans.GetComponent<ProtectPropEntrance_Friend>();
                    break;
            }
        }

        _propButtonsTrans.SetParent(transform.parent, true);
    }

    /// <summary>
    /// The prop strip was reparented away in InitPropButtonUI, so it has to be destroyed explicitly
    /// here. The three listener removals mirror the registrations in Awake.
    /// </summary>
    void OnDestroy()
    {
        if (_propButtonsTrans)
        {
            Destroy(_propButtonsTrans.gameObject);
        }

        EventCenter.RemoveListener("FriendIslandDataBack", OnFriendIslandDataBack);
        EventCenter.RemoveListener("BrokenChanged", OnBrokenChanged);
        EventCenter.RemoveListener("FunPropOpenChange", OnFunPropOpenChange);

        _request.Unload();
        _check = null;
    }

    void OnPopupShow()
    {
        SetupPropButtonsTween(isPopupShow: true);
    }

    /// <summary>
    /// Input stays disabled until the whole coroutine finishes, including its wait for the camera.
    /// </summary>
    public static void CheckIsland(CheckIslandInfo info, bool isSelfIsland = false, bool restoreCameraStatusOnBack = true)
    {
        GameStateUtils.DisableInputUntil(CheckIslandInCoroutine(info, isSelfIsland, restoreCameraStatusOnBack));
    }

    static System.Collections.IEnumerator CheckIslandInCoroutine(CheckIslandInfo info,
                                                                 bool            isSelfIsland,
                                                                 bool            restoreCameraStatusOnBack = true)
    {
        info.CheckJumpInfo.ClosePanels();

        // After this step _check is guaranteed to exist, either reused or freshly instantiated.
        yield return Initialize();

        _check._info = info;
        _check._isSelfIsland = isSelfIsland;
        _check._restoreCameraStatusOnBack = restoreCameraStatusOnBack;
        _check.InitDisplay();

        LeanTouch.OnFingerSwipe += _check.OnFingerSwipe;

        if (isSelfIsland)
        {
            EventCenter.Invoke("ToSelfIsland", info.islandID);

            // Own islands wait 0.7 seconds after the ToSelfIsland event before the popup appears;
            // friend islands show it at once.
            yield return new WaitForSeconds(0.7f);
        }
        else
        {
            EventCenter.Invoke("ToFriendIsland", info.uid);
        }

        CoroutineProxy.Start(_check.popUp.Show());
        // Registers OnBtnCloseClick as the back action for this window.
        BackInfo back = new BackInfo(_check.name);
          back.close = _check.OnBtnCloseClick;
        EventCenter.Invoke("WindowChange", back);

        // Polls once per frame until the camera reaches the Friend status. The back button only
        // appears after that point.
        while (Global.Camera.Status != CameraStatus.Friend)
            yield return null;

        if (_check._info.uid == Global.userData.uid)
        {
            _check.SetCameraBtn(true);
        }
        _check._btnBack.SetActive(true);
    }

    /// <summary>
    /// Loads and instantiates the prefab only when no instance exists; later calls reuse the
    /// existing popup.
    /// </summary>
    static System.Collections.IEnumerator Initialize()
    {
        if (_check == null)
        {
            _request = GameAssets.LoadAsync<GameObject>("CheckIsland/UI_CheckIsland");
            yield return _request;

            Instantiate(_request.asset);
        }
    }

    void InitDisplay()
    {
        SwitchIslandBtnActive = _isSelfIsland;

        var info = new NickAndIconsUtil.NickInfo(_info.nick, 5);
        _nick.Init(info);

        head.SetHead(_info.headURL);
        lv.text = _info.lv.ToString();

        // A friend's island name stays blank until OnFriendIslandDataBack supplies it.
        SetIslandName(_isSelfIsland ? _info.islandName : string.Empty);

        SetupPropButton();

        // A friend's medal shows level 0 until the island data arrives with the real level.
        CurseMedalItem.SetItem(_isSelfIsland ? HandbookMgr.Instance.GetCurseCompleteLevel(_info.islandID) : 0);
    }

    void SetIslandName(string name)
    {
        islandName.text = name;
    }

    void OnFingerSwipe(LeanFinger finger)
    {
        if (!_isSelfIsland) return; // 是自己岛才允许滑动
        // Any swipe that is not to the left, including up and down, goes to the previous island.
        if (finger.Direction == SwipeDirection.Left)
        {
            OnBtnNextClick();
        }
        else
        {
            OnBtnPreviousClick();
        }
    }

    /// <summary>
    /// When the popup opens, the strip jumps to x = -50, refreshes, then slides to x = 50 over
    /// showDuration. When it hides or a button's visibility changes, the strip slides out over
    /// hideDuration. Only in the change case does it then refresh and slide back in. If neither
    /// condition holds, nothing happens. For example, after a delete the delete button must hide,
    /// so the strip slides out, updates and slides back in.
    /// </summary>
    void SetupPropButtonsTween(bool isPopupShow = false, bool isPopupHide = false)
    {
        Vector2 showPos = new Vector2(50f, _propButtonsTrans.anchoredPosition.y);

        Vector2 hidePos = new Vector2(-50f, _propButtonsTrans.anchoredPosition.y);

        if(isPopupShow )
        {
            _propButtonsTrans.anchoredPosition = hidePos;

            SetupPropButton();

            _propButtonsTrans.DOAnchorPos(showPos, popUp.showDuration);
        }
        else if(isPopupHide || IsPropButtonsActiveChange() )
        {
            _propButtonsTrans.DOAnchorPos(hidePos, popUp.hideDuration).OnComplete(() =>
            {
                if (!isPopupHide)
                {
                    SetupPropButton();

                    _propButtonsTrans.DOAnchorPos(showPos, popUp.showDuration);
                }
            });
        }
    }

    void SetupPropButton()
    {
        _deleteButtonGO.SetActive(IsShowDeleteButton);
        _brokenNumText.text = Global.userData.Broken.ValueText;


        // Passes the island data from the latest FriendIslandDataBack event.
        _protectEntrance.SetItem(IsShowProtectButton, _islandData);
    }

    /// <summary>
    /// Compares the wanted visibility of the delete and protect buttons with their current
    /// activeSelf; only these two buttons count.
    /// </summary>
    bool IsPropButtonsActiveChange()
    {
        if (IsShowDeleteButton != _deleteButtonGO.activeSelf)
            return true;

        if (IsShowProtectButton != _protectButtonGO.activeSelf)
            return true;

        return false;
    }

    void SetCameraBtn(bool isShow)
    {
        if (Global.IsHideShareEntry)
            isShow = false;
        CameraBtn.gameObject.SetActive(false);
    }

    void OnCameraBtn()
    {
        CompentObj.gameObject.SetActive(false);
        SetCameraBtn(false);
        _propButtonsTrans.gameObject.SetActive(false);
    }

    void OnCameraBtnCallBack(FriendShareResult result)
    {
        CompentObj.gameObject.SetActive(true);
        _propButtonsTrans.gameObject.SetActive(true);
        if (_check._info.uid == Global.userData.uid)
        {
            SetCameraBtn(true);
        }
    }

    /// <summary>
    /// Ignored until CheckIsland has set _info. It copies islandId into _info so later lookups use
    /// the received island.
    /// </summary>
    void OnFriendIslandDataBack(object obj)
    {
        if (_info == null) return;

        _islandData = (IslandData)obj;
        _info.islandID = _islandData.islandId;
        SetIslandName(_info.islandName);
        SetupPropButton();

        CurseMedalItem.SetItem(_islandData.curseCompleteLevel);
    }

    void OnBrokenChanged(object obj)
    {
        _brokenNumText.text = Global.userData.Broken.ValueText;
    }

    /// <summary>
    /// Hides the back button, leaves the friend island and, unless disabled, returns the camera to
    /// its BackStatus. It unsubscribes the swipe handler so swipes stop switching islands, then
    /// hides the popup and strip, reopens the panels closed on entry and closes the window.
    /// </summary>
    public void OnBtnCloseClick()
    {
        SetCameraBtn(false);

        _btnBack.SetActive(false);
        

        EventCenter.Invoke("HideFriendIsland", null);

        if (_restoreCameraStatusOnBack)
        {
            CoroutineProxy.Start(Global.Camera.Play(Global.Camera.BackStatus));
        }

        LeanTouch.OnFingerSwipe -= OnFingerSwipe;


        StartCoroutine(popUp.Hide());

        SetupPropButtonsTween(isPopupHide: true);

        CoroutineProxy.Start(_info.CheckJumpInfo.OpenPanels());

        BackInfo back = new BackInfo(this.name);
        EventCenter.Invoke("CloseWindow", back);
    }

    /// <summary>
    /// Does nothing when no previous island exists. Otherwise it moves _info, then refreshes the
    /// name, arrows and medal from the new islandID before moving the camera.
    /// </summary>
    public void OnBtnPreviousClick()
    {
        if (!_info.canCheckPrevious) return;

        _info.PreviousIsland();
        SetIslandName(_info.islandName);
        SetSwitchIslandButtonActive();
        CurseMedalItem.SetItem(HandbookMgr.Instance.GetCurseCompleteLevel(_info.islandID));
        EventCenter.Invoke("ToSelfIsland", _info.islandID);
    }

    /// <summary>
    /// Same flow as OnBtnPreviousClick, in the other direction.
    /// </summary>
    public void OnBtnNextClick()
    {
        if (!_info.canCheckNext) return;

        _info.NextIsland();
        SetIslandName(_info.islandName);
        SetSwitchIslandButtonActive();
        CurseMedalItem.SetItem(HandbookMgr.Instance.GetCurseCompleteLevel(_info.islandID));
        EventCenter.Invoke("ToSelfIsland", _info.islandID);
    }

    /// <summary>
    /// Previous shows for islandID above 1; next shows only below Global.islandData.islandId - 1.
    /// For example, with Global.islandData.islandId equal to 5, next is visible for ids below 4.
    /// </summary>
    void SetSwitchIslandButtonActive()
    {
        btnPrevious.SetActive(_info != null && _info.islandID > 1);
        btnNext.SetActive(_info != null && _info.islandID < Global.islandData.islandId - 1);
    }

    public void OnBtnDeleteClick()
    {
        // Shortens the nick to 8 for the confirmation text.
        var param = new TipsPanel.Param(string.Format(Language.GetText("UI.MyFriends.tip"), Utils.ShortenNick(_info.nick, 8)));
        param.onCancelClick = () => {

        };
        param.onOkClick = OnDeleteVerify;
        TipsPanel.Show(param);
    }

    /// <summary>
    /// With zero or fewer broken items it opens a quick purchase instead of deleting; otherwise it
    /// sends the delete request.
    /// </summary>
    void OnDeleteVerify()
    {
        if (Global.userData.Broken.Value <= 0)
        {
            QuickBuyProp.Buy("broken", new ReportModules(ReportPrimaryModuleID.friend));
        }
        else
        {
            MonoSingleton<FriendMgr>.Instance.DeleteFriend(_info.uid, DeleteFriendCallBack);
        }
    }

    /// <summary>
    /// On success the tween re-checks visibility; the delete button normally changes, which
    /// triggers the slide out and back in.
    /// </summary>
    void DeleteFriendCallBack(bool succ)
    {
        if (succ)
        {
            SetupPropButtonsTween();
        }
    }

    /// <summary>
    /// Toggling the prop feature can change whether the protect button shows, so visibility is
    /// re-evaluated.
    /// </summary>
    void OnFunPropOpenChange(object args)
    {
        SetupPropButtonsTween();
    }
}
