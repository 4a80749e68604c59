/*
 * Drives the attack-target popup, a singleton panel that shows the current target's head and nick,
 * a bet-multiple tip and a slide-out tabbed list of targets drawn by a virtual list. Behaviour
 * depends on mode through the static IInteract service: Attack fills revenge and friend pages with
 * wanted targets and second-degree friends, while Help shows only a friend page. The static Show
 * overloads install the service, load and instantiate the panel on first use, then call the
 * service's Show. Opening a tab rebuilds the list through SetupCurrentDataList, GetListCount,
 * GetItemPrefabIndex and OnRequestItem. A target switch runs a coroutine that fetches island data
 * and updates the header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AttackTargetPanel : MonoBehaviour
{
    /// <summary>
    /// Attack-mode service. On the friend page the list holds the data items, then an optional
    /// invite item, then an optional second-degree header (prefab 3), then the second-degree
    /// friends.
    /// </summary>
    class Attack : InteractTargetPanelService
    {
        private AttackInfoData _infoData;
        public Attack(AttackInfoData infoData)
        {
            _infoData = infoData; 
        }

        private bool IsShowSecondDegreesFriend()
        {
            return ShowSecondDegreesFriendCount > 0;
        }

        /// <summary>
        /// Rows are the data items plus the extra rows plus the second-degree friends. For example,
        /// 5 data items with both the invite row and the second-degree section shown and 3
        /// second-degree friends give 5 + 2 + 3 = 10 rows.
        /// </summary>
        public int GetListCount()
        {

            return AttackTargetPanel.Instance._currentDataList.Count
                + GetShowExtraItemCount(true) + ShowSecondDegreesFriendCount;
        }

        /// <summary>
        /// Second-degree friends count toward the list only on the friend page, so on the revenge
        /// page this is 0 and that whole section disappears.
        /// </summary>
        private int ShowSecondDegreesFriendCount
        {
            get { return AttackTargetPanel.Instance._lastestDisplayListIndex != FriendPageIndex ? 0 : _infoData.secondDegreeFriendList.Count; }
        }

        public int GetMultiple()
        {
            return _infoData.multiple;
        }

        /// <summary>
        /// Fills a recycled row. The prefab index comes from GetItemPrefabIndex, so this must stay
        /// in step with the layout decided there.
        /// </summary>
        public void OnRequestItem(VirtualListItem vItem)
        {
            int index = vItem.Index;

            if (vItem.PrefabIndex == 0)
            {
                AttackTargetListItem item = vItem.gameObject.GetComponent<AttackTargetListItem>();
                if ( index < AttackTargetPanel.Instance._currentDataList.Count)
                {

                    item.SetItem(AttackTargetPanel.Instance._currentDataList[index]);
                    // The first row of the friend tab is registered with the guide as the wanted
                    // guide item and as its show button. That row is the first wanted target if
                    // there is one, otherwise the first friend.
                    if(AttackTargetPanel.Instance._tabGroup.SelectedIndex == FriendPageIndex && index==0)
                    {
                        AttackTargetPanel.Instance._wantedGuideItem = item;
                        GuideMgr.Instance.SetTarget(GuideTargetID.WantedGuideItem, AttackTargetPanel.Instance._wantedGuideItem.transform, GuideTargetType.UI);
                        GuideMgr.Instance.SetTarget(GuideTargetID.WantedGuideItemShowBtn, AttackTargetPanel.Instance._wantedGuideItem.GetShowBtn().transform, GuideTargetType.UI);


                    }
                    // The last data row gets the gap style only when no invite row sits between it
                    // and the second-degree section that follows.
                    bool isLastItem = index == AttackTargetPanel.Instance._currentDataList.Count - 1;
                    var isShowSecondDegreesFriend = isLastItem && !AttackTargetPanel.Instance.IsShowInviteItem && IsShowSecondDegreesFriend();
                    item.SetItemGapStyle(isShowSecondDegreesFriend);
                }
                else
                {
                    // A prefab-0 row past the data items is a second-degree friend. Its offset
                    // subtracts the invite and header rows. With 5 data items and both extras, row
                    // 7 maps to friend 7 - 5 - 2 = 0.
                    item.SetItem(_infoData.secondDegreeFriendList[index - AttackTargetPanel.Instance._currentDataList.Count-GetShowExtraItemCount(true)]);
                    item.SetItemGapStyle(false); 
                }
            }
            else if (vItem.PrefabIndex == 1 || vItem.PrefabIndex == 2)
            {
                // The invite row is prefab 1, or prefab 2 for guests. Guests get no click handler,
                // so their row does not raise the invite guide event.
                SocialListItem item = vItem.gameObject.GetComponent<SocialListItem>();
                item.SetItemGapStyle(IsShowSecondDegreesFriend());
                if (!Global.isGuest)
                {
                    item.OnButtonClick += AttackTargetPanel.Instance.OnInvite;
                }
            }
        }

        /// <summary>
        /// Rebuilds the shared data list for the tab in _lastestDisplayListIndex, so that index
        /// must be set first, as RefreshSliderList does. Any other index, such as -1, leaves the
        /// list empty.
        /// </summary>
        public void SetupCurrentDataList()
        {
            AttackTargetPanel.Instance._currentDataList.Clear();
            switch(AttackTargetPanel.Instance._lastestDisplayListIndex)
            {
                // The random target always comes first on the revenge page, ahead of the revenge
                // list.
                case RevengePageIndex:
                    AttackTargetPanel.Instance._currentDataList.Add(_infoData.randomTargetData);
                    AttackTargetPanel.Instance._currentDataList.AddRange(_infoData.revengeTargetList);
                    break;
                case FriendPageIndex:
                    AttackTargetPanel.Instance._currentDataList.AddRange(_infoData.wantedTargetList);
                    AttackTargetPanel.Instance._currentDataList.AddRange(_infoData.friendList);
                    
                    break;
            }
        }

        /// <summary>
        /// The bet text is set before PopShow starts so the bet tip shows the right multiple. The
        /// slider is collapsed before the target header is filled.
        /// </summary>
        public void Show(AttackTargetData showTarget)
        {
            AttackTargetPanel.Instance.SetBetInfo();
            CoroutineProxy.Start(AttackTargetPanel.Instance.PopShow());
            AttackTargetPanel.Instance.SelectTabIndex(-1);
            SetExtraRewardFlag();
            AttackTargetPanel.Instance.SetTargetUser(showTarget);
            if(!Global.userData.IsOnNoviceGuide)
            {
                GuideMgr.Instance.ActiveGuide(GuideID.AttackFriend);
            }
          

        }
        /// <summary>
        /// Keeps the outgoing target so OnSwitchTarget or ResetTargetUser can restore the header if
        /// this switch is stopped. Both pieces of state are cleared once the switch finishes.
        /// </summary>
        public IEnumerator SwitchTarget(AttackTargetData targetData, int tab)
        {
            AttackTargetPanel.Instance._previousTargetUser = AttackTargetPanel.Instance.currentTargetUser;
            MonoSingleton<AttackIslandMgr>.Instance.HideIsland();
            // The random island and the wanted-guide island are already held in the info data.
            // They are shown directly without a request when their uid matches.
            if (_infoData.randomIslandData!=null && _infoData.randomIslandData.uid == targetData.uid)
            {
                AttackTargetPanel.Instance.SelectTabIndex(-1);
                AttackTargetPanel.Instance.SetTargetUser(targetData);
                MonoSingleton<AttackIslandMgr>.Instance.ShowIsland(_infoData.randomIslandData);
            }
            else if (_infoData.wantedGuideIslandData!=null && _infoData.wantedGuideIslandData.uid == targetData.uid)
            {
                AttackTargetPanel.Instance.SelectTabIndex(-1);
                AttackTargetPanel.Instance.SetTargetUser(targetData);
                MonoSingleton<AttackIslandMgr>.Instance.ShowIsland(_infoData.wantedGuideIslandData);
            }
            else
            {
                // Any other target needs a request. Result 0 updates the header, 130000 opens the
                // UIAttackTimesLimitTips window and leaves the tabs as they are, and other codes
                // go to the general error handler.
                yield return MonoSingleton<AttackIslandMgr>.Instance.RequestIslandInfo(targetData, tab, (ret) => {
                    if (ret == 130000)
                    {
                        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIAttackTimesLimitTips, null,targetData));
                    }
                    else
                    {
                        AttackTargetPanel.Instance.SelectTabIndex(-1);
                        if (ret == 0)
                        {
                            AttackTargetPanel.Instance.SetTargetUser(targetData);
                        }
                        else
                        {
                            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
                        }
                    }
                });
            }
            AttackTargetPanel.Instance._previousTargetUser = null;
            AttackTargetPanel.Instance._switchCoroutine = null;
        }

        /// <summary>
        /// Shows the reward flag on the tab button when there is a friend extra reward or any
        /// wanted target. The wanted reward takes precedence for sprite, amount and outline colour.
        /// </summary>
        private void SetExtraRewardFlag()
        {
            bool isFriendReward = _infoData.attackFriendExtraReward.RewardCount > 0;
            bool isWantedReward = _infoData.wantedTargetList.Count > 0;
            AttackTargetPanel.Instance._extraRewardFlagGO.SetActive(isFriendReward || isWantedReward);
            if (!AttackTargetPanel.Instance._extraRewardFlagGO.activeSelf)
            {
                return; 
            }
            Text text = AttackTargetPanel.Instance._extraRewardText;
            if (isWantedReward)
            {
                text.GetComponentInParent<Image>().sprite = AttackTargetPanel.Instance._wantedSprite;
                PropertyUtils.SetRewardNumText(text, _infoData.attackWantedExtraMoney.GetRewardByIndex(0), "+{0}");
                text.GetComponent<Outline>().effectColor = new Color(193f/255f,82f/255,0f/255);
            }
            else if(isFriendReward)
            {
                text.GetComponentInParent<Image>().sprite = AttackTargetPanel.Instance._friendSprite;
                PropertyUtils.SetRewardNumText(text, _infoData.attackFriendExtraReward.GetRewardByIndex(0), "+{0}");
                text.GetComponent<Outline>().effectColor  = new Color(189f/255f,40f/255,68f/255);
            }
        }

        /// <summary>
        /// Row N, where N is the data count, is the invite row when it is shown. The row after it,
        /// or row N itself if there is no invite row, is the second-degree header. All other rows
        /// use prefab 0.
        /// </summary>
        public int GetItemPrefabIndex(int index)
        {
            if (index == AttackTargetPanel.Instance._currentDataList.Count && AttackTargetPanel.Instance.IsShowInviteItem)
            {
                return Global.isGuest ? 2 : 1;
            }
            else if(AttackTargetPanel.Instance._lastestDisplayListIndex>=0 && index >= AttackTargetPanel.Instance._currentDataList.Count && IsShowSecondDegreesFriend() && index == AttackTargetPanel.Instance._currentDataList.Count+GetShowExtraItemCount(false))
                {
                // Prefab 3 gets no content in OnRequestItem.
                return 3;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// The flag decides whether the second-degree header row is counted. GetListCount and the
        /// friend offset count it, while the header position in GetItemPrefabIndex does not.
        /// </summary>
        private int GetShowExtraItemCount(bool contantSecondDegreeFriend)
        {
            return (AttackTargetPanel.Instance.IsShowInviteItem ? 1 : 0)
                + (contantSecondDegreeFriend && IsShowSecondDegreesFriend() ? 1 : 0);
        }

        /// <summary>
        /// The revenge tab is always available. The friend tab is hidden while the user is in the
        /// novice guide.
        /// </summary>
        public void SetTabButton()
        {
            AttackTargetPanel.Instance._tabGroup.Buttons[RevengePageIndex].gameObject.SetActive(true);
            AttackTargetPanel.Instance._tabGroup.Buttons[FriendPageIndex].gameObject.SetActive(!Global.userData.IsOnNoviceGuide);
        }
    }

    /// <summary>
    /// Help-mode service with a single friend page: no revenge targets, no second-degree section
    /// and no reward flag, so every item uses the plain gap style.
    /// </summary>
    class Help : InteractTargetPanelService
    {
        private FriendHelpInfoData _infoData;
        public Help(FriendHelpInfoData infoData)
        {
            _infoData = infoData;
        }

        /// <summary>
        /// Only the invite row differs from plain rows here, so the list is the data items plus at
        /// most one invite row.
        /// </summary>
        public int GetItemPrefabIndex(int index)
        {
            if (index == AttackTargetPanel.Instance._currentDataList.Count && AttackTargetPanel.Instance.IsShowInviteItem)
            {
                return Global.isGuest ? 2 : 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Passing false keeps the count to the data items plus the invite row.
        /// </summary>
        public int GetListCount()
        {
            return AttackTargetPanel.Instance._currentDataList.Count + GetShowExtraItemCount(false);
        }
        private int GetShowExtraItemCount(bool contantSecondDegreeFriend)
        {
            return (AttackTargetPanel.Instance.IsShowInviteItem ? 1 : 0) 
                + (contantSecondDegreeFriend ? 1 : 0);
        }

        public int GetMultiple()
        {
            return _infoData.multiple;
        }

        public void OnRequestItem(VirtualListItem vItem)
        {
            int index = vItem.Index;
            if (vItem.PrefabIndex == 0)
            {
                AttackTargetListItem item = vItem.gameObject.GetComponent<AttackTargetListItem>();
                item.SetItem(AttackTargetPanel.Instance._currentDataList[index]);
                item.SetItemGapStyle(false);
            }
            else if (vItem.PrefabIndex == 1 || vItem.PrefabIndex == 2)
            {
                SocialListItem item = vItem.gameObject.GetComponent<SocialListItem>();
                item.SetItemGapStyle(false);

                if (!Global.isGuest)
                {
                    item.OnButtonClick += AttackTargetPanel.Instance.OnInvite;
                }
            }
        }

        /// <summary>
        /// Only the friend page has data, so any other tab index leaves the list empty.
        /// </summary>
        public void SetupCurrentDataList()
        {
            AttackTargetPanel.Instance._currentDataList.Clear();
            int currentTab = AttackTargetPanel.Instance._lastestDisplayListIndex;    
            switch (currentTab)
            {
                case FriendPageIndex:
                    AttackTargetPanel.Instance._currentDataList.AddRange(_infoData.friendList);
                    break;
            }  
        }

        /// <summary>
        /// Same order as attack mode, but without the reward flag or the guide activation.
        /// </summary>
        public void Show(AttackTargetData showTarget)
        {

            AttackTargetPanel.Instance.SetBetInfo();
            CoroutineProxy.Start(AttackTargetPanel.Instance.PopShow());
            AttackTargetPanel.Instance.SelectTabIndex(-1);
            AttackTargetPanel.Instance.SetTargetUser(showTarget);

        }

        /// <summary>
        /// Same flow as the attack switch, except that only the random island can be shown without
        /// a request.
        /// </summary>
        public IEnumerator SwitchTarget(AttackTargetData targetData, int tab)
        {
            AttackTargetPanel.Instance._previousTargetUser = AttackTargetPanel.Instance.currentTargetUser;
            MonoSingleton<AttackIslandMgr>.Instance.HideIsland();
            if (_infoData.randomIslandData != null && _infoData.randomIslandData.uid == targetData.uid)
            {
                AttackTargetPanel.Instance.SelectTabIndex(-1);
                AttackTargetPanel.Instance.SetTargetUser(targetData);
                MonoSingleton<AttackIslandMgr>.Instance.ShowIsland(_infoData.randomIslandData);
            }
            else
            {
                yield return MonoSingleton<AttackIslandMgr>.Instance.RequestIslandInfo(targetData, tab, (ret) => {
                    if (ret == 130000)
                    {
                        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIAttackTimesLimitTips, null, targetData));
                    }
                    else
                    {
                        AttackTargetPanel.Instance.SelectTabIndex(-1);
                        if (ret == 0)
                        {
                            AttackTargetPanel.Instance.SetTargetUser(targetData);
                        }
                        else
                        {
                            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
                        }
                    }
                });
            }
            AttackTargetPanel.Instance._previousTargetUser = null;
            AttackTargetPanel.Instance._switchCoroutine = null;


        }

        /// <summary>
        /// The revenge tab is hidden in help mode, leaving only the friend tab.
        /// </summary>
        public void SetTabButton()
        {
            AttackTargetPanel.Instance._tabGroup.Buttons[RevengePageIndex].gameObject.SetActive(false);
            AttackTargetPanel.Instance._tabGroup.Buttons[FriendPageIndex].gameObject.SetActive(true);
        }
    }
    private const int InvalidPageIndex = -1;
    private const int RevengePageIndex = 0;
    private const int FriendPageIndex = 1;
    
    /// <summary>
    /// Current mode service, shared by both overloads of Show. It must be assigned before the panel
    /// is instantiated, because Awake and OnEnable already use it through the list callbacks and
    /// SetTabButton.
    /// </summary>
    private static InteractTargetPanelService IInteract;

    /// <summary>
    /// Set in Awake. Null until the panel has been loaded and instantiated.
    /// </summary>
    public static AttackTargetPanel Instance { get; private set; }
    /// <summary>
    /// Kept so that OnDestroy can unload the asset loaded for the panel.
    /// </summary>
    private static GameAssetRequest s_request;

    [SerializeField]
    private GameObject _attackFriendActivityPrefab;

    Transform _attackFriendActivityTransform;
    public AttackTargetData currentTargetUser { get; private set; }
    [SerializeField]
    private Sprite _wantedSprite;
    [SerializeField]
    private Sprite _friendSprite;
    
    private Transform _transform;
    private CanvasGroup _canvasGroup;
    private Popup _popup;
    private SliderPanel _sliderPanel;
    private VirtualList _virtualList;
    private TabGroup _tabGroup;
    private GameObject _tipsGO;
    private GameObject _extraRewardFlagGO;
    private Text _extraRewardText;
    private Text _guideTipText;
    private AttackLoadAnim _headLoading;
    private HeadImage _head;
    private NickAndIconsUtil _nick;
    private Text _betPopText;
    private Popup _betPopup;
    private AttackTargetListItem _wantedGuideItem;
    /// <summary>
    /// Running target switch, stopped when a new switch starts or when the panel hides.
    /// </summary>
    private Coroutine _switchCoroutine;
    private Coroutine _tabCoroutine;
    /// <summary>
    /// Header target from before the running switch, restored if that switch is interrupted.
    /// </summary>
    private AttackTargetData _previousTargetUser;
    /// <summary>
    /// Shared row data for the virtual list, refilled by the mode service on each list refresh.
    /// </summary>
    private List<AttackTargetData> _currentDataList = new List<AttackTargetData>();
    /// <summary>
    /// Tab index the list was last built for. It starts at -1 and is read by the services to decide
    /// page content and extra rows.
    /// </summary>
    private int _lastestDisplayListIndex = InvalidPageIndex;
    private bool _visible;
    private bool _showMask;
    /// <summary>
    /// The black mask is toggled only on a real change, so repeated assignments of the same value
    /// do nothing.
    /// </summary>
    private bool ShowMask
    {
        get { return _showMask; }
        set
        {
            if (_showMask == value)
            {
                return;
            }
            _showMask = value;
            BlackMask.Active(_showMask);
        }
    }

    #region Init
    /// <summary>
    /// Publishes the singleton before InitUI so the static helpers can reach the panel as soon as
    /// it exists.
    /// </summary>
    void Awake()
    {
        Instance = this;
        InitUI();

    }

    void InitUI()
    {
        _transform = transform;
        _popup = _transform.GetComponent<Popup>();
        _canvasGroup = _transform.GetComponent<CanvasGroup>();
        Transform container = _transform.Find("Container");
        InitBetUI(container.Find("BetTime"));
        InitSliderPanelUI(container.Find("PanelMask/Panel"));
        InitHeadUI(container.Find("Head"));

    }

    void InitBetUI(Transform parent)
    {
        Transform popTips = parent.Find("PopTips/Container");
        _betPopup = popTips.GetComponent<Popup>();
        _betPopText = popTips.Find("Content/Text").GetComponent<Text>();

    }
     
    void InitSliderPanelUI(Transform parent)
    {
        _sliderPanel = parent.GetComponent<SliderPanel>();
        _virtualList = parent.Find("InnerBg/ScrollRect").GetComponent<VirtualList>();
        // The callbacks read IInteract at call time, so they follow whichever service the latest
        // Show installed.
        _virtualList.OnRequestItem = vItem => IInteract.OnRequestItem(vItem);
        _virtualList.GetItemPrefabIndex = index => IInteract.GetItemPrefabIndex(index);

        // The activity node starts hidden. ShowAttackFriendActivityPanel shows it on the friend
        // tab.
        _attackFriendActivityTransform = parent.Find("InnerBg/AttackFriendActivityNode");
        _attackFriendActivityTransform.gameObject.SetActive(false);

        Button closeButton = parent.Find("Button").GetComponent<Button>();
        closeButton.onClick.AddListener(OnCloseSliderPanel);
    }

    void InitHeadUI(Transform parent)
    {
        _headLoading = parent.GetComponent<AttackLoadAnim>();
        // Child names pick out the head, the tab group, the guide tip and the nick. Unknown
        // children are ignored.
        for (int i = 0, imax = parent.childCount; i < imax; i++)
        {
            Transform child = parent.GetChild(i);
            string childName = child.name;
            switch (childName)
            {
                case "HeadBg":
                    _head = child.GetComponentInChildren<HeadImage>();
                    break;
                case "Tab":
                    _tipsGO = child.Find("Tips").gameObject;
                    _tabGroup = child.Find("TabGroup").GetComponent<TabGroup>();
                    _tabGroup.onChanged += OnTabChange;
                    Transform flagTransform = child.Find("TabGroup/TabButton_1/Flag");
                    _extraRewardFlagGO = flagTransform.gameObject;
                    _extraRewardText = flagTransform.Find("Text").GetComponent<Text>();
                    break;
                case "GuideTips":
                    _guideTipText = child.GetComponent<Text>();
                    break;
                case "NickBg":
                    _nick = child.GetComponentInChildren<NickAndIconsUtil>();
                    break;
                default:
                    break; 
            }
           
        }
    }
    #endregion

    /// <summary>
    /// Runs on every activation, so the tab buttons and the raycast state follow the current
    /// service and camera each time the panel appears.
    /// </summary>
    void OnEnable()
    {
        _tipsGO.SetActive(Global.userData.Guide == 10);
        IInteract.SetTabButton();
        // The guide tip shows only when the tips object and both tab buttons are all hidden.
        _guideTipText.gameObject.SetActive(!_tipsGO.activeSelf
            && !_tabGroup.Buttons[RevengePageIndex].gameObject.activeSelf 
            && !_tabGroup.Buttons[FriendPageIndex].gameObject.activeSelf);
        // The panel takes input only while the camera status is Attack, Boom or Help.
        // OnCameraChanged repeats this check whenever the status changes.
        _canvasGroup.blocksRaycasts = Global.Camera.Status == CameraStatus.Attack || Global.Camera.Status == CameraStatus.Boom
                                      || CameraStatus.Help == Global.Camera.Status;
        _guideTipText.text = Language.GetText("NewbieGuide.attackTip");
        EventCenter.AddListener("CameraStatus", OnCameraChanged);
        EventCenter.AddListener("AttackSwitchTarget", OnSwitchTarget);       
        EventCenter.AddListener("AttackFriendActionDetailUpdate", OnAttackFriendActionDetailUpdate);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
        EventCenter.RemoveListener("AttackSwitchTarget", OnSwitchTarget);
        EventCenter.RemoveListener("AttackFriendActionDetailUpdate", OnAttackFriendActionDetailUpdate);
    }

    /// <summary>
    /// Releases the panel asset loaded in Initailize.
    /// </summary>
    void OnDestroy()
    {
        s_request.Unload();
    }

    #region Event

    void OnCloseSliderPanel()
    {
        SelectTabIndex(-1);
    }


    void OnAttackFriendActionDetailUpdate(object obj)
    {
        ShowAttackFriendActivityPanel(_tabGroup.SelectedIndex == FriendPageIndex);
    }

    /// <summary>
    /// Without attack info the list goes back to its normal position and the node is left as it is.
    /// Otherwise the node follows the friend tab, and the list moves down only when the fightFriend
    /// activity is shown and a friend can still be attacked.
    /// </summary>
    void ShowAttackFriendActivityPanel(bool isFriendTab)
    {
        if (AttackController.Instance.attackInfoData == null)
        {
            SetVirtualListPos(false);
            return;
        }
        _attackFriendActivityTransform.gameObject.SetActive(isFriendTab);
        bool shouldShowActivityTemplate = MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("fightFriend") &&
                                           CSharpSingleton<AttackFriendActivityMgr>.Instance.CanAttackFriend() && isFriendTab;
        if (shouldShowActivityTemplate)
        {
            SetVirtualListPos(true);
            // The activity template is created only once, and later calls reuse the existing
            // child.
            if (_attackFriendActivityTransform.childCount > 0)
                return;

            Transform template = Instantiate(_attackFriendActivityPrefab).transform;
            template.SetParent(_attackFriendActivityTransform, false);
            
        }
        else
        {
            SetVirtualListPos(false);
        }
    }

    /// <summary>
    /// Moves the top edge of the list down by 136 units to make room for the activity node, or by
    /// 26 units otherwise.
    /// </summary>
    void SetVirtualListPos(bool isShow)
    {
        RectTransform rectTransform = (RectTransform)_virtualList.transform;
        rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, isShow ? -136 : -26);
    }

    void OnInvite()
    {
        GuideMgr.Instance.InvokeEvent(GuideEvent.AttackInvite);
    }

    void OnCameraChanged(object args)
    {
        _canvasGroup.blocksRaycasts = Global.Camera.Status == CameraStatus.Attack || Global.Camera.Status == CameraStatus.Boom
                                      || CameraStatus.Help == Global.Camera.Status;
    }

    #endregion
    #region Show Hide
    /// <summary>
    /// Help-mode entry point. The delay counts from the start of the call, so loading time is taken
    /// off it: with a delay of 1.0 and 0.3 spent loading, it waits 0.7, and a longer load waits 0.
    /// </summary>
    public static IEnumerator Show(float delay, FriendHelpInfoData infoData, AttackTargetData showTarget = null)
    {
        float InitTime = Time.time;
        IInteract = new Help(infoData);
        // Loads and instantiates the panel when none exists yet. This runs after IInteract is set,
        // so Awake and OnEnable see the new service.
        yield return Initailize();
        //等ui条件就绪
        yield return new WaitForSeconds(Mathf.Max(0, delay - (Time.time - InitTime)));

        // Show runs only once per visible period. A second call before Hide has no effect.
        if (!Instance._visible)
        {
            Instance._visible = true;
            IInteract.Show(showTarget);
        }     
    }
    /// <summary>
    /// Attack-mode entry point, with the same delay and visibility rules as the help overload.
    /// </summary>
    public static IEnumerator Show(float delay, AttackInfoData infoData, AttackTargetData showTarget = null)
    {
        float InitTime = Time.time;
        IInteract = new Attack(infoData);
        yield return Initailize();
        //等ui条件就绪
        yield return new WaitForSeconds(Mathf.Max(0, delay - (Time.time - InitTime)));

        if (!Instance._visible)
        {
            Instance._visible = true;
            IInteract.Show(showTarget);
        }     
    }

    /// <summary>
    /// Instance is set here and also in Awake. A panel that already exists is reused without
    /// loading.
    /// </summary>
    static IEnumerator Initailize()
    {
        if (null == Instance)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Common/AttackUI/AttackTargetPanel");
            yield return s_request;
            var go = Instantiate(s_request.asset as GameObject) as GameObject;
            go.name = "AttackTargetPanel";
            Instance = go.GetComponent<AttackTargetPanel>();
        }
    }

    public static void Hide()
    {
        if (null != Instance)
        {
            CoroutineProxy.Start(Instance.HideInternal());
        }
    }
    /// <summary>
    /// Does nothing when the panel is not visible. Otherwise it stops any running switch and closes
    /// the tab, which hides the slider. It then waits for the popup to close before announcing
    /// CloseWindow.
    /// </summary>
    IEnumerator HideInternal()
    {
        if (_visible)
        {

            _visible = false;

            if (_switchCoroutine != null)
            {
                StopCoroutine(_switchCoroutine);
                _switchCoroutine = null;
            }
            SelectTabIndex(-1);
            yield return _popup.Hide();

            BackInfo backInfo = new BackInfo(name);
            EventCenter.Invoke("CloseWindow", backInfo);
        }
    }

    public static void Destroy()
    {
        if (null != Instance)
        {
            Destroy(Instance.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// A null target leaves the header unchanged. The popup object is switched on while the nick
    /// and head are set, then returned to its previous active state.
    /// </summary>
    void SetTargetUser(AttackTargetData targetUser)
    {
        if (targetUser == null)
            return;
        currentTargetUser = targetUser;
        bool popState = _popup.gameObject.activeSelf;
        _popup.gameObject.SetActive(true);
        NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(targetUser.nick, 5);
        _nick.Init(nickInfo);
        _head.SetHead(targetUser.head, targetUser.headUrl);
        _popup.gameObject.SetActive(popState);
    }

    void SetBetInfo()
    {
        _betPopText.text = string.Format(Language.GetText("Wheel.bet.tip.attack"), IInteract.GetMultiple());
    }

    /// <summary>
    /// The bet tip appears only when the multiple is above 1. It stays on screen for 1.8 seconds
    /// after its show animation.
    /// </summary>
    IEnumerator PopShow()
    {
        yield return _popup.Show();
        if (IInteract.GetMultiple() > 1)
        {
            yield return _betPopup.Show();
            yield return new WaitForSeconds(1.8f);
            yield return _betPopup.Hide();
        }
        
    }

    #region Switch
    /// <summary>
    /// Restores the header from an interrupted switch before starting a new one, so a half-finished
    /// switch does not leave the wrong target showing.
    /// </summary>
    void OnSwitchTarget(object args)
    {
        SetTargetUser(_previousTargetUser);
        _previousTargetUser = null;
        if (_switchCoroutine != null)
        {
            StopCoroutine(_switchCoroutine);
        }
        AttackTargetData infoData = args as AttackTargetData;
        // The request tab is one more than the list index: -1 becomes 0, the revenge page 1 and
        // the friend page 2.
        int tab = _lastestDisplayListIndex+1;
        // Picking the target already shown returns after the previous switch has been stopped, and
        // no new request is made.
        if(infoData.uid == currentTargetUser.uid)
            return;
        _switchCoroutine = StartCoroutine(IInteract.SwitchTarget(infoData, tab)); 
    }
    #endregion

    void SelectTabIndex(int tabIndex = -1)
    {
        _tabGroup.SelectedIndex = tabIndex;
    }

    #region Slider

    /// <summary>
    /// Restarts the tab coroutine so only the latest change runs. The skill selector hides while a
    /// tab is open and comes back when the tabs close.
    /// </summary>
    void OnTabChange(int tabIndex)
    {
        if (_tabCoroutine != null)
        {
            StopCoroutine(_tabCoroutine);
        }
        _tabCoroutine = StartCoroutine(ChangeTab());
        if (tabIndex >= 0)
        {
            UISkillSelector.Hide();
        }
        else
        {
            CoroutineProxy.Start(UISkillSelector.Show());
        }
    }


    /// <summary>
    /// Closes other windows first. Opening a tab registers OnCloseSliderPanel as the close action,
    /// shows the mask, rebuilds the list and shows the slider. Index -1 removes the mask and hides
    /// the slider.
    /// </summary>
    IEnumerator ChangeTab()
    {
        BackInfo backInfo = new BackInfo(name);
        backInfo.isCleanList = true;
        EventCenter.Invoke("CloseWindow", backInfo);
        EventCenter.Invoke("AttackSelect",null);
        if (_tabGroup.SelectedIndex >= 0)
        {
            backInfo.close = OnCloseSliderPanel;
            EventCenter.Invoke("WindowChange", backInfo);
            ShowMask = true;
            RefreshSliderList();
            GuideMgr.Instance.InvokeEvent(GuideEvent.AttackTabChanging, true);
            ShowAttackFriendActivityPanel(_tabGroup.SelectedIndex == FriendPageIndex);
            yield return _sliderPanel.Show();
        }
        else
        {
            ShowMask = false;
            GuideMgr.Instance.InvokeEvent(GuideEvent.AttackTabChanging, false);
            yield return _sliderPanel.Hide();
        }
        _tabCoroutine = null;
    }

    public TabGroup GetTabGroup()
    {
        return _tabGroup;
    }

    /// <summary>
    /// The tab is recorded before the service rebuilds the data list, because the service reads it.
    /// The list then scrolls to the top and is rebuilt with the new row count.
    /// </summary>
    void RefreshSliderList()
    {
        _lastestDisplayListIndex = _tabGroup.SelectedIndex;
        IInteract.SetupCurrentDataList();
        _virtualList.scrollRect.verticalNormalizedPosition = 1;
        _virtualList.Rebuild(IInteract.GetListCount());
    }

    /// <summary>
    /// The invite row appears only on the friend page, and only when friends can be invited or the
    /// user is a guest.
    /// </summary>
    bool IsShowInviteItem
    {
        get
        {
            return (_lastestDisplayListIndex == FriendPageIndex) &&
                   (CSharpSingleton<PlatformSocialMgr>.Instance.CanInviteFriends || Global.isGuest);
        }
    }

    #endregion

    /// <summary>
    /// Showing the protect tip hides both tabs and fills the guide text with the previous target's
    /// shortened name. Hiding it brings both tab buttons back.
    /// </summary>
    public void ShowProtectTips(bool show)
    {
        _tabGroup.Buttons[RevengePageIndex].gameObject.SetActive(!show);
        _tabGroup.Buttons[FriendPageIndex].gameObject.SetActive(!show);
        _guideTipText.gameObject.SetActive(show);
        if (show)
        {
            _guideTipText.text = string.Format(Language.GetText("FunProp.Protect.Tips.AttackTitle"), Utils.ShortenNick(MonoSingleton<AttackMgr>.Instance.preTargetName, 5));
        }
    }

    /// <summary>
    /// Puts the header back to the target from before a running switch. With no switch running it
    /// does nothing.
    /// </summary>
    public void ResetTargetUser()
    {
        if (_previousTargetUser != null)
        {
            SetTargetUser(_previousTargetUser);
        }
    }
    
    /// <summary>
    /// Both player-info helpers do nothing when the panel has not been created.
    /// </summary>
    public static void ShowPlayerInfo()
    {
        if (Instance != null)
        {
            Instance._headLoading.OnShowInfo();
        }
    }
    public static void HidePlayerInfo()
    {
        if (Instance != null)
        {
          Instance._headLoading.OnHideInfo();
        }
    }

    #region GuideAccess

    public bool Visible
    {
        get { return _visible; }
    }

    public TabButton GetFriendBtn()
    {
        return _tabGroup.Buttons[FriendPageIndex];
    }

    public AttackTargetListItem GetWantedGuideItem()
    {
        return _wantedGuideItem;
    }
    public void SetScrollRectEnable(bool enable)
    {
        _virtualList.scrollRect.enabled = enable;
    }

    public  bool SliderPanelVisible()
    {
        return _sliderPanel.visible;
    }
    #endregion
}
