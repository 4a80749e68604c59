/*
 * Shows a horizontal strip of per-island handbook entries, a spine-animated role, story tabs and
 * unlock or build actions. OnOpen picks an island id and hides the window, then the Open coroutine
 * plays the sky camera while asset bundles and handbook data load, and only afterwards builds the
 * items and shows the window. Tapping an item sets IslandId, whose setter remembers the previous
 * id. When either the old or the new role is visible, a switch animation plays and its
 * "switchRole" spine event refreshes the display. Otherwise the display refreshes at once, and
 * closing always passes through the sky camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIHandbook : UIWin
{
    [SerializeField]
    private RectTransform _bgUp = null;
    [SerializeField]
    private GameObject _scrollEnter = null;
    [SerializeField]
    private Text _count = null;
    [SerializeField]
    private Text _nick = null;
    [SerializeField]
    private Text _story = null;
    [SerializeField]
    private Text _bottomTip = null;
    [SerializeField]
    private AttachSpriteToSpine _role = null;
    [SerializeField]
    private Sprite _lockSprite = null;
    [SerializeField]
    private TabGroup _tabGroup = null;
    [SerializeField]
    private GameObject _tabLock = null;
    [SerializeField]
    private ScrollRect _scrollRect = null;
    [SerializeField]
    private GameObject _btnUnlock = null;
    [SerializeField]
    private GameObject _btn2Build = null;
    [SerializeField]
    private Text _buildSchedule = null;
    [SerializeField]
    private GameObject _itemPre = null;

    [SerializeField]
    private Transform _curseMedalParentTrans = null;
    [SerializeField]
    private GameObject _curseMedalItemPrefab = null;
    private CurseMedalItem _curseMedalItem;
    /// <summary>
    /// Created on first access, parented with worldPositionStays false so it takes the parent's
    /// layout, and press tips are enabled once at creation.
    /// </summary>
    private CurseMedalItem CurseMedalItem {
        get { 
            if (null == _curseMedalItem) {
                var go = GameObject.Instantiate (_curseMedalItemPrefab);
                go.transform.SetParent (_curseMedalParentTrans, false);
                _curseMedalItem = go.GetComponent<CurseMedalItem> ();
                _curseMedalItem.SetupPressTipsEnable (true);
            }
            return _curseMedalItem;
        }
    }

    /// <summary>
    /// Keyed by island id from 1 to the maxIslandId seen on the first fill; InitItems and
    /// OnRoleChange rely on these keys being contiguous.
    /// </summary>
    private Dictionary<int, HandbookItem> _items = new Dictionary<int, HandbookItem>();
    private int _lastIslandId = 0;
    private int _islandId = 0;
    private int  IslandId
    {
        get { return _islandId; }
        // Every assignment overwrites _lastIslandId, even with the same value, and
        // OnScrollItemClick reads it right after assigning.
        set
        {
            _lastIslandId = _islandId;
            _islandId = value;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        _tabGroup.onChanged = OnTabChanged;
        // The nickname text carries its own Canvas, set here to sorting layer "UI" with order 32.
        Canvas canvas = _nick.GetComponent<Canvas>();
        canvas.sortingLayerName = "UI";
        canvas.sortingOrder = 32;
    }

    protected override void OnStart()
    {
        base.OnStart();
        // Spine events go to OnSpineAnimationEvent, which finishes a role switch.
        _role.SetAnimationEventHandler(OnSpineAnimationEvent);
        CheckBgUp();
    }

    private void CheckBgUp()
    {
        // If the image's preferred height is shorter than the span from the bottom anchor to the
        // parent's top, sizeDelta.y is set to that span, e.g. anchorMin.y 0.6 with a parent 2000
        // tall gives 800, which replaces a preferred height of 700.
        float trueBgUpHeight = _bgUp.GetComponent<Image>().preferredHeight;
        float bgUpHeight = (1 - _bgUp.anchorMin.y) * _bgUp.parent.GetComponent<RectTransform>().rect.height;
        if (trueBgUpHeight < bgUpHeight)
        {
            Vector2 sizeDelta = _bgUp.sizeDelta;
            sizeDelta.y = bgUpHeight;
            _bgUp.sizeDelta = sizeDelta;
        }
    }

    private void OnTabChanged(int index)
    {
        // Index -1 is set on purpose before selecting 0 so the next selection is a change; it is
        // ignored here.
        if (index < 0)
        {
            return;
        }

        _tabLock.SetActive(!HandbookMgr.Instance.IsLighten(IslandId));
        // Tab 1 needs the island to be lit; otherwise a tip shows and tab 0 is selected, which
        // re-enters this method with index 0.
        if (index == 1 && !HandbookMgr.Instance.IsLighten(IslandId))
        {
            TopTip.Show(Language.GetText("UI.Handbook.notAwake"));
            _tabGroup.SelectedIndex = 0;
            return;
        }

        // For example island 3 on tab 1 reads "UI.Handbook3.story1".
        _story.text = Language.GetText($"UI.Handbook{IslandId}.story{index}");
    }

    protected override void OnOpen(object openParams)
    {
        HandbookMgr.Instance.StopAutoTask();

        // When the current island is completed and the user's max island differs from it, the
        // window closes at once through base.Close, skipping the camera transition.
        if (Global.islandData.isCompleted && Global.userData.maxIslandId != Global.islandData.islandId)
        {
            base.Close(null);
            return;
        }

        // Kept hidden until bundles and data have loaded in Open.
        gameObject.SetActive(false);
        int tempId = 0;
        if (null != openParams && openParams is int)
        {
            tempId = (int)openParams;
        }

        // A non-int, zero, negative or out-of-range parameter falls back to the current island,
        // e.g. 0 becomes Global.islandData.islandId.
        if (tempId <= 0 || tempId > Global.userData.maxIslandId)
        {
            tempId = Global.islandData.islandId;
        }

        IslandId = tempId;

        GameStateUtils.DisableInputUntil(Open());
    }

    private IEnumerator Open()
    {
        Coroutine camCo = CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Sky));

        // 0 while bundles load, 1 when all loaded, -1 when any loaded object is null.
        int flag = 0;
        CoroutineProxy.Start(HandbookMgr.Instance.LoadAB((gos) =>
        {
            flag = 1;
            for (int i = 0, length = gos.Length; i < length; i++)
            {
                if (null == gos[i])
                {
                    flag = -1;
                    break;
                }
            }
        }));

        bool isToLoadOthers = false;
        // The callback clears the wait whether or not loading succeeded, so success is checked
        // again through IsDataBack below.
        if (!HandbookMgr.Instance.IsDataBack)
        {
            isToLoadOthers = true;
            HandbookMgr.LoadData((succ) => { isToLoadOthers = false; });
        }

        while (0 == flag || isToLoadOthers)
        {
            yield return null;
        }

        // Both loads are done; the sky camera move must also finish before the window changes.
        yield return camCo;

        // On any failure the window closes and the camera returns to its previous status.
        if (-1 == flag || !HandbookMgr.Instance.IsDataBack)
        {
            Close();
            yield return Global.Camera.Play(Global.Camera.BackStatus);
            yield break;
        }

        // The role stays hidden until the camera is disabled so its "chuxian" entrance plays
        // visibly.
        _role.gameObject.SetActive(false);
        gameObject.SetActive(true);

        yield return InitItems();
        ChangeCurDisplay();
        // Resetting to -1 here makes the selection of 0 below a change from -1.
        _tabGroup.SelectedIndex = -1;
        MoveScroll2Cur();
        if(Global.IsHideShareEntry)
        {
            _scrollEnter.SetActive(false);
            _count.text = string.Empty;
        }
        else
        {
            _scrollEnter.SetActive(true);
            _count.text = string.Format(Language.GetText($"UI.Handbook.ownNum"), HandbookMgr.Instance.LightenNum, Global.userData.maxIslandId);
        }       
        _tabGroup.SelectedIndex = 0;
        SetBtn();

        yield return Global.Camera.Play(CameraStatus.DisableCamera);

        _role.gameObject.SetActive(true);
        // The lock sprite is used unless the role is lit or one step from lighting.
        _role.Attach(!CanShowRole(IslandId) ? _lockSprite : HandbookMgr.Instance.GetRole(IslandId), "01", 1f);
        _role.PlayAnimationList(new List<string>() { "chuxian", "DaiJi" }, true);
        AudioPlayer.Play("HandbookChange.mp3");
        _nick.text = Language.GetText($"UI.Handbook{IslandId}.nick");
    }

    /// <summary>
    /// 点亮的/差一步点亮的 的角色才需要显示
    /// </summary>
    private bool CanShowRole(int islandIndex)
    {
        return HandbookMgr.Instance.IsLighten(islandIndex) || HandbookMgr.Instance.CanLighten(islandIndex);
    }

    private IEnumerator InitItems()
    {
        int count = 0;
        // Items are created only on the first open and reused later; a frame is yielded every 4
        // items to spread instantiation.
        if (_items.Count <= 0)
        {
            for (int i = 1; i <= Global.userData.maxIslandId; i++)
            {
                var tempGo = Instantiate(_itemPre).transform;
                tempGo.SetParent(_scrollRect.content, false);
                _items[i] = tempGo.GetComponent<HandbookItem>();
                if (i % 4 == 0)
                {
                    yield return null;
                }
            }
        }

        // The loop runs over keys 1.._items.Count, so every key in that range must exist.
        for (int i = 1, length = _items.Count; i <= length; i++)
        {
            Sprite sprite = null;
            if (CanShowRole(i))
            {
                sprite = HandbookMgr.Instance.GetRole(i);
            }
            _items[i].Init(i, OnScrollItemClick, sprite);
        }

        // MoveScroll2Cur runs after this and reads the content width.
        yield return new WaitForEndOfFrame();
    }

    private void MoveScroll2Cur()
    {
        Rect viewportRect = _scrollRect.viewport.rect;
        float viewportWidth = viewportRect.width;
        float contentWidth = _scrollRect.content.rect.width;
        float availableWidth = contentWidth - viewportWidth;
        if (availableWidth <= 0)
        {
            return;
        }

        // Centers the selected item, e.g. 10 items, island 3, content 2000 and viewport 600 give
        // 0.25, then (500 - 300) / 1400 ≈ 0.143.
        float contentValue = (IslandId - 0.5f) / _items.Count;
        _scrollRect.horizontalNormalizedPosition = Mathf.Clamp01((contentValue * contentWidth - viewportWidth / 2) / availableWidth);
    }

    private void OnScrollItemClick(int islandId)
    {
        // Re-tapping the selected item does nothing and leaves _lastIslandId unchanged.
        if (IslandId == islandId)
        {
            return;
        }

        IslandId = islandId;

        // When both the old and new roles show the lock sprite there is nothing to animate, so the
        // display updates immediately.
        if (!CanShowRole(IslandId) && !CanShowRole(_lastIslandId))
        {
            ChangeCurDisplay();
            return;
        }

        // The "QieHuan" animation raises "switchRole", where the display and sprite are updated
        // mid-animation.
        _role.PlayAnimationList(new List<string>() { "QieHuan", "DaiJi" }, true);
        AudioPlayer.Play("HandbookChange.mp3");
    }

    private void ChangeCurDisplay()
    {
        foreach (var item in _items.Values)
        {
            if (item.IslandId == IslandId)
            {
                item.ShowFocus();
            }
            else
            {
                item.LoseFocus();
            }
        }

        SetBtn();

        // Going through -1 re-fires the tab change so the story text follows the new island.
        _tabGroup.SelectedIndex = -1;
        _tabGroup.SelectedIndex = 0;

        _nick.text = Language.GetText($"UI.Handbook{IslandId}.nick");

        // The first call creates the medal item.
        this.CurseMedalItem.SetItem (
            HandbookMgr.Instance.GetCurseCompleteLevel(IslandId)
        );
    }

    private void OnSpineAnimationEvent(string eventName)
    {
        if (eventName.Equals("switchRole"))
        {
            ChangeCurDisplay();
            _role.Attach(!CanShowRole(IslandId) ? _lockSprite : HandbookMgr.Instance.GetRole(IslandId), "01", 1f);
        }
    }

    private void SetBtn()
    {
        bool canLighten = HandbookMgr.Instance.CanLighten(IslandId);
        _btnUnlock.SetActive(canLighten);
        // The build button shows only for the current island while it is neither lightable nor
        // lit; its text shows the LightBuild building's level against the maximum.
        _btn2Build.SetActive(IslandId == Global.islandData.islandId && !canLighten && !HandbookMgr.Instance.IsLighten(IslandId));
        if (_btn2Build.activeSelf)
        {
            IslandData islandData = Global.islandData;
            _buildSchedule.text = string.Format(Language.GetText("UI.Handbook.buildSchedule"), islandData.buildings[HandbookMgr.Instance.LightBuild], islandData.config.BuildingMaxLevel);
        }

        if (_btn2Build.activeSelf || _btnUnlock.activeSelf)
        {
            _bottomTip.text = string.Empty;
        }
        else
        {
            // Islands up to the current one show their unlock time; later islands show an unlock
            // prompt with the island name.
            _bottomTip.text = IslandId <= Global.islandData.islandId ? HandbookMgr.Instance.UnlockTime(IslandId) : string.Format(Language.GetText("UI.Handbook.unlockIsland"), AssetBundleManager.GetIslandAsset(IslandId).islandName);
        }
    }

    public override void Close(object msg = null)
    {
        // Closing is ignored while the novice guide runs.
        if (GuideMgr.Instance.IsGuideingById (GuideID.Novice)) {
            return;
        }

        CoroutineProxy.Start (CloseWithCloud ());
    }

    private IEnumerator CloseWithCloud()
    {
        yield return Global.Camera.Play(CameraStatus.Sky);

        // The window closes while the sky camera covers the screen, then the previous camera
        // status is restored.
        base.Close(null);

        yield return Global.Camera.Play(Global.Camera.BackStatus);
    }

    public void OnBtnUnlockClick()
    {
        if (!HandbookMgr.Instance.CanLighten(IslandId))
        {
            TopTip.Show(Language.GetText("UI.Handbook.cannotAwake"));
            return;
        }

        HandbookMgr.Instance.LightHandbook(IslandId, (succ) =>
        {
            if (!succ)
            {
                return;
            }

            GameStateUtils.DisableInputUntil(Jump2Upgrade());
        });
    }

    private IEnumerator Jump2Upgrade()
    {
        // A sprite with a centered pivot is made from the role's texture and rect before the
        // window closes, then sent with the "WheelChangeItem" event.
        Sprite sprite = Sprite.Create(HandbookMgr.Instance.GetRole(IslandId).texture, HandbookMgr.Instance.GetRole(IslandId).rect, Vector2.one * 0.5f);
        UIBet.ChangeMultiple(1);
        Global.wheelData.SetChangeItem();
        yield return Global.Camera.Play(CameraStatus.Sky);

        Close();

        EventCenter.Invoke("WheelChangeItem", Utils.Hash("role", sprite, "effect", HandbookMgr.Instance.GetLightRole(IslandId)));

        AudioPlayer.Play("HandbookAwake.mp3");
    }

    public void OnBuildClick()
    {
        GameStateUtils.DisableInputUntil(Jump2Build());
    }

    private IEnumerator Jump2Build()
    {
        yield return Global.Camera.Play(CameraStatus.Sky);

        Close();

        // The island camera must be in place before the upgrade window opens.
        yield return Global.Camera.Play(CameraStatus.Island);

        UIIslandUpgrade.Show();
    }

    public void OnBtnOpenScrollClick()
    {
        // Opens the scroll window at the page mapped from the current island id.
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbookScroll, null, HandbookMgr.Instance.TransformIslandId2PageNum(IslandId)));  
    }

    public void OnRoleChange(bool toNext)
    {
        // Moves through the neighbour item's OnClick, the same path as tapping it; at either end
        // nothing happens, as there is no wrap.
        if (toNext)
        {
            if (_items.ContainsKey(IslandId + 1))
            {
                _items[IslandId + 1].OnClick();
            }
        }
        else
        {
            if (_items.ContainsKey(IslandId - 1))
            {
                _items[IslandId - 1].OnClick();
            }
        }
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        // Releases the bundles loaded in Open.
        HandbookMgr.Instance.UnloadAB();
    }
}
