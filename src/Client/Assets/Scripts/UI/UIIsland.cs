/*
 * Island-screen HUD window that slides three panels in and out and polls game managers to keep its
 * entrances current. On awake it finds its containers by the names of its direct children and
 * wires their buttons. Each open records the panels' current positions as their shown positions,
 * moves them off-screen, and starts a loop that refreshes the curse badge, the friend-help gift
 * and the fun-prop entrance once per second. The shared island-visibility value in the game state
 * manager then tweens all three panels in or out together.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIIsland : UIWin
{
    private RectTransform _backBtnRootTrans;
    private RectTransform _funPropEntranceRootTrans;
    private RectTransform _rightRectTrans;

    private FunPropEntranceRoot _funPropEntranceRoot;

    private GameObject _curseEntranceGO;
    private GameObject _curseCanGetEffectGO;
    private Text _curseLevelText;
    
    private GameObject _helpGiftGo;
    private HeadImage _helpGiftHeadImg;
    private GameObject _helpGiftTips;

    private Vector2 _showBackBtnPosition;
    private Vector2 _hideBackBtnPosition;
    private Vector2 _showFunPropEntrancePosition;
    private Vector2 _hideFunPropEntrancePosition;
    private Vector2 _showRightPosition;
    private Vector2 _hideRightPosition;

    private int _curseLevel;

    private bool _visible;


    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
    }

    private void InitUI()
    {
        // Only direct children are matched, by exact name; inside a matched container the named
        // sub-objects must exist, since every Find result is used without a null check.
        for (int i = 0, imax = _transform.childCount; i < imax; i ++)
        {
            Transform childTrans = _transform.GetChild(i);
            switch (childTrans.name)
            {
                case "BackContainer":
                    _backBtnRootTrans = childTrans.GetComponent<RectTransform>();
                    childTrans.Find("BackBtn").GetComponent<Button>().onClick.AddListener(BackWheel);

                    break;
                case "EntranceContainer":
                    _funPropEntranceRootTrans = childTrans.GetComponent<RectTransform>();
                    _funPropEntranceRoot = childTrans.Find("FunPropEntrance").GetComponent<FunPropEntranceRoot>();

                    break;
                case "Right":
                    Transform curseTrans = childTrans.Find("IslandCurse");
                    _curseEntranceGO = curseTrans.gameObject;
                    // Takes the first Button on IslandCurse or any of its children.
                    curseTrans.GetComponentInChildren<Button>().onClick.AddListener(OnClickCurse);
                    _curseLevelText = curseTrans.Find("Level").GetComponent<Text>();
                    _curseCanGetEffectGO = curseTrans.Find("LingJiang_Effect").gameObject;
                    
                    _rightRectTrans = childTrans.GetComponent<RectTransform>();
                    childTrans.Find("MapAerialEntrance").GetComponent<Button>().onClick.AddListener(OnEntranceMap);

                    _helpGiftGo = childTrans.Find("HelpGift").gameObject;
                    _helpGiftGo.GetComponent<Button>().onClick.AddListener(OnOpenHelpGift);
                    // Passing true also finds a HeadImage that sits on an inactive object.
                    _helpGiftHeadImg = _helpGiftGo.GetComponentInChildren<HeadImage>(true);
                    _helpGiftTips = _helpGiftGo.transform.Find("Dialog").gameObject;

                    break;
            }
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        SetupPosition();
        StartCoroutine(RefreshEntrance());
    }

    private void SetupPosition()
    {
        // Runs on every open, so whatever anchoredPosition each panel has at that moment becomes
        // its shown position.
        _showRightPosition = _rightRectTrans.anchoredPosition;
        // Vector2.left is (-1, 0), so this adds the width: a shown x of -20 with width 300 gives a
        // hidden x of 280, pushing the panel right by its full width.
        _hideRightPosition = _showRightPosition - Vector2.left * _rightRectTrans.rect.width;
        _rightRectTrans.anchoredPosition = _hideRightPosition;

        _showBackBtnPosition = _backBtnRootTrans.anchoredPosition;
        // Subtracting Vector2.right moves left: a shown x of 50 gives a hidden x of -50.
        _hideBackBtnPosition = _showBackBtnPosition - Vector2.right * 100;
        _backBtnRootTrans.anchoredPosition = _hideBackBtnPosition;
        
        _showFunPropEntrancePosition = _funPropEntranceRootTrans.anchoredPosition;
        _hideFunPropEntrancePosition = _showFunPropEntrancePosition - Vector2.right * 100;
        _funPropEntranceRootTrans.anchoredPosition = _hideFunPropEntrancePosition;
    }

    /// <summary>
    /// Subscribed only while enabled, so visibility changes made while this object is disabled are
    /// missed and _visible keeps its last value.
    /// </summary>
    private void OnEnable()
    {
        GameStateMgr.Instance.UIIslandVisible.OnValueChanged += OnVisibleChanged;
    }

    private void OnDisable()
    {
        GameStateMgr.Instance.UIIslandVisible.OnValueChanged -= OnVisibleChanged;
    }

    private void OnVisibleChanged(bool value)
    {
        // _visible starts false, which matches the hidden positions that SetupPosition leaves
        // behind, so a false value before any true one does nothing.
        if (_visible == value)
        {
            return;
        }

        _visible = value;

        // Killing the running tween first lets a reversal mid-slide start from the current
        // position instead of two tweens fighting over the same panel.
        _funPropEntranceRootTrans.DOKill();
        _funPropEntranceRootTrans.DOAnchorPos(_visible ? _showFunPropEntrancePosition : _hideFunPropEntrancePosition, Config.MainUITweenDuration);
        _backBtnRootTrans.DOKill();
        _backBtnRootTrans.DOAnchorPos(_visible ? _showBackBtnPosition : _hideBackBtnPosition, Config.MainUITweenDuration);
        _rightRectTrans.DOKill();
        _rightRectTrans.DOAnchorPos(_visible ? _showRightPosition : _hideRightPosition, Config.MainUITweenDuration);
    }

    private void BackWheel()
    {
        CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Play));
    }

    private void OnEntranceMap()
    {
        // The callback returns the camera to island status once the aerial view closes.
        StartCoroutine(UIMapAerialView.Show(OnMapMapAerialViewReturnBack));
    }

    private void OnOpenHelpGift()
    {
        MonoSingleton<FriendHelpMgr>.Instance.Reward();
    }

    private void OnMapMapAerialViewReturnBack()
    {
        StartCoroutine(Global.Camera.Play(CameraStatus.Island));
    }

    private IEnumerator RefreshEntrance()
    {
        // One WaitForSeconds instance is reused for every pass of the loop.
        WaitForSeconds wait = new WaitForSeconds(1f);
        // The loop has no exit; it ends only when Unity stops the coroutine, and each OnOpen
        // starts another one.
        while (true)
        {
            bool isBeCursed = MonoSingleton<IslandCurseMgr>.Instance.IsBeCursed();
            _curseEntranceGO.SetActive(isBeCursed);
            _curseCanGetEffectGO.SetActive(RewardStatus.CanGet == MonoSingleton<IslandCurseMgr>.Instance.Status);
            // The text is rewritten only while cursed and the level has changed; _curseLevel
            // starts at 0, so a first cursed level of 0 leaves the text as authored.
            if (isBeCursed && _curseLevel != MonoSingleton<IslandCurseMgr>.Instance.CurrentLevel)
            {
                _curseLevel = MonoSingleton<IslandCurseMgr>.Instance.CurrentLevel;
                _curseLevelText.text = $"Lv:{_curseLevel}";
            }

            RefreshHelpStatus();
            _funPropEntranceRoot.RefreshOpenStatus();
            yield return wait;
        }
    }

    private void RefreshHelpStatus()
    {
        _helpGiftGo.SetActive(MonoSingleton<FriendHelpMgr>.Instance.HasGift);
        // activeSelf reads this object's own flag, so it returns right after the gift is hidden.
        if (!_helpGiftGo.activeSelf)
        {
            return;
        }

        _helpGiftTips.SetActive(MonoSingleton<FriendHelpMgr>.Instance.IsFullGift());
        string headUrl = MonoSingleton<FriendHelpMgr>.Instance.GetGiftHeadUrl();
        // Comparing URLs keeps the same head from being set again every second.
        if (_helpGiftHeadImg.url != headUrl)
        {
            _helpGiftHeadImg.SetHead(headUrl);
        }
    }

    private void OnClickCurse()
    {
        // Checked again because the entrance can show state up to one second old.
        if (!MonoSingleton<IslandCurseMgr>.Instance.IsBeCursed())
        {
            return;
        }

        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIslandCurse));
    }
}
