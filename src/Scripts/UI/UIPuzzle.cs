/*
 * Runs the puzzle hall window as a single live instance: Enter loads the item prefab and window
 * prefab once, activates the window, then ShowPanel opens the popup, waits for the server data and
 * puzzle assets and builds the frame slots and bottom list. Player actions (placing a piece,
 * placing a special piece, removing one, claiming the reward) check the busy flags and the shared
 * static Data, update Data through PuzzleUse and play timed effects. Hide runs the closing
 * coroutine outside the instance, which destroys the window; OnDestroy then unloads the loaded
 * assets and clears Instance, so the next Enter loads everything again. The message red point and
 * visibility flag are static, so they outlive the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Desire;

/// <summary>
/// 拼图界面的生命周期: 
/// 首次打开或关闭再打开UI时, 由Initialize初始化UI中关闭状态下不会变化的元素,
/// 整个拼图大厅打开时, 执行Enter请求拼图数据并初始化UI元素, 完成后打开界面
/// 只关闭了底板, 如果有请求一定会被执行完
/// 拼图合成请求被执行完后不销毁Object, 一直保持打开状态
/// 切换账号下次再玩游戏会重新打开界面时清空拼图数据和红点信息
/// </summary>
public class UIPuzzle : MonoBehaviour
{
    /// <summary>
    /// Set by Initialize and nulled in OnDestroy; static methods and coroutines check it to see
    /// whether a window currently exists.
    /// </summary>
    public static UIPuzzle Instance;
    public static PuzzleData Data;
    /// <summary>
    /// Holds the item prefab request at index 0 and the window prefab request at index 1; OnDestroy
    /// unloads and clears it, so the next Initialize fills the same two indices again.
    /// </summary>
    private static List<GameAssetRequest> requests = new List<GameAssetRequest>();

    #region 界面元素
    public Spine.Unity.SkeletonGraphic _spine;
    public GameObject UnloadEffect;
    public GameObject PuzzleFinishEffect;
    public GameObject Loading;
    public GameObject specialDesc;
    public Animator giftBoxAni;
    public Language useBtnText;
    public Button useBtn;
    public Button exchangeBtn;
    public Text tip;
    public Text limitText;
    public UISpecialPuzzleItem specialItem;
    public Transform specialItemShelter;
    public Transform uponMask;
    public Text useSpecialPuzzleText;
    public RectTransform _frameRect;
    public PuzzleMultipleRewardDisplay _multipleDisplay;
    //消息红点
    public Image msgRedPoint;
    /// <summary>
    /// Static so the red point state survives while the window is destroyed; it is pushed to the UI
    /// when the popup opens.
    /// </summary>
    private static bool s_msgRedPointShow = false;
    //蒙版
    public GameObject mask;
    //平时拼图特效
    public Transform FixedParticle;
    //区分特殊拼图的独立img
    public Image useAniImg;
    public Popup popUp;
    public GameObject bottomList;
    public GameObject frameContainer;
    public GameObject box;

    public UIPuzzleGifiDetaile giftDetail;

    public UIGroupAppear uiGroupAppear;
    #endregion
    public List<GameObject> PuzzleList = new List<GameObject>();
    private ObjectPool puzzlePool;
    private static GameObject puzzleitemPrefab;
    private Vector3 mListPosition;
    /// <summary>
    /// The setter both stores the flag and refreshes the live window, so callers never need to
    /// check Instance themselves.
    /// </summary>
    public static bool MsgRedPointShow
    {
        get
        {
            return s_msgRedPointShow;
        }

        set
        {
            s_msgRedPointShow = value;
            if (Instance != null)
                Instance.MsgRedPoint(s_msgRedPointShow);
        }
    }
    public bool isPlayUseEffect { get; private set; }
    public bool isPlayFinishEffect { get; private set; }
    //盒子里面拼图的index
    public int boxPuzzleCode;
    private static bool mVisible = false;
    public static bool visible
    {
        get
        {
            return mVisible;
        }
        set
        {
            mVisible = value;
        }
    }

    /// <summary>
    /// Relies on Initialize having loaded puzzleitemPrefab before the window prefab is
    /// instantiated, because the pool of 9 items is built from it here.
    /// </summary>
    void Awake()
    {
        puzzlePool = new ObjectPool(puzzleitemPrefab, 9, true);
        box.gameObject.SetActive(false);
        useAniImg.transform.parent.gameObject.SetActive(false);
        mask.SetActive(false);
        Loading.SetActive(false);
        frameContainer.gameObject.SetActive(false);
        if (Global.IsHideShareEntry)
        {
            var shareBtn = transform.Find("Container/Body/Frame/Share");
            if (null != shareBtn)
            {
                shareBtn.gameObject.SetActive(false);
            }
        }

        if (Global.IsAppStoreVerify && exchangeBtn) //苹果验审 隐藏 兑换按钮
        {
            exchangeBtn.gameObject.SetActive(false);
        }

        EventCenter.AddListener<object>("Logout", OnLogOut);
    }

    void Start()
    {
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(Loading.transform, false);
    }

    Transform mItemTrans;
    /// <summary>
    /// While the popup is open, keeps the detail box or special description floating above the
    /// tapped item and hides it once the bottom list has scrolled more than 0.1 units sideways from
    /// where it was first recorded.
    /// </summary>
    void Update()
    {
        if (popUp.gameObject.activeSelf)
        {
            if ((box.activeSelf || specialDesc.activeSelf) && mItemTrans != null)
            {
                GameObject goTarget = !box.activeSelf ? specialDesc : box;
                goTarget.transform.position = mItemTrans.position + Vector3.up * 1.2f;
                // A zero value means no reference position has been taken since the box was last
                // closed.
                if (mListPosition == Vector3.zero)
                {
                    mListPosition = bottomList.transform.position;
                }
                if ((Mathf.Abs(mListPosition.x - bottomList.transform.position.x)) > 0.1f)
                {
                    goTarget.SetActive(false);
                }
            }
            else
            {
                mListPosition = Vector3.zero;
            }
            // The gift box animator is stopped once it reaches the "Stay" state and runs in any
            // other state.
            giftBoxAni.enabled = !giftBoxAni.GetCurrentAnimatorStateInfo(0).IsName("Stay");
            // The gift box shows its active animation only when the frame is complete and no use
            // or finish effect is playing.
            if (Data.isComplete && !isPlayUseEffect && !isPlayFinishEffect)
            {
                ExchangeGiftEffect(true);
            }
            else
            {
                ExchangeGiftEffect(false);
            }

            // Refreshes the remaining time text about once every 60 frames rather than every
            // frame.
            if (Time.frameCount % 60 == 0)
                FormatTipsText();
        }
    }

    /// <summary>
    /// gift box effect show or not
    /// </summary>
    private void ExchangeGiftEffect(bool active)
    {
        // Each animation is requested only when startingAnimation differs from it, so repeated
        // calls from Update with the same flag do not ask for it again.
        if (_spine.startingAnimation != "box1" && !active)
        {
            _spine.ChangeAnimation("box1", true, 1);
        }
        if (_spine.startingAnimation != "box2")
        {
            if (active)
            {
                _spine.ChangeAnimation("box2", true, 1);
            }
        }
    }

    /// <summary>
    /// Loads only when no window exists; the item prefab is loaded first so it is ready when the
    /// window's Awake builds the pool.
    /// </summary>
    private static IEnumerator Initialize()
    {
        if (Instance == null)
        {
            requests.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_PuzzleItem"));
            yield return requests[0];
            puzzleitemPrefab = requests[0].asset as GameObject;
            requests.Add(GameAssets.LoadAsync<GameObject>("Puzzle/UI_Puzzle"));
            yield return requests[1];
            GameObject go = Instantiate(requests[1].asset as GameObject);
            Instance = go.GetComponent<UIPuzzle>();
        }
    }

    public static IEnumerator Enter()
    {
        // Input stays disabled until both prefabs are loaded and the window is instantiated.
        yield return GameStateUtils.DisableInputUntil(Initialize());
        Instance.gameObject.SetActive(true);
        Instance.StartCoroutine(Instance.ShowPanel());
    }

    private void OnPopupShowStart()
    {
        visible = true;
        MsgRedPoint(MsgRedPointShow);
        giftDetail.Hide();
        //the first time to show, the size of frame will be wrong
        if (!PuzzleAssets.IsAssetLoaded)
            frameContainer.gameObject.SetActive(false);
    }

    /// <summary>
    /// The popup opening animation runs in parallel while the data request and asset loading are
    /// awaited behind the loading indicator.
    /// </summary>
    IEnumerator ShowPanel()
    {
        StartCoroutine(popUp.Show());
        OnPopupShowStart();
        Loading.SetActive(true);
        yield return Data.Request();

        while (!PuzzleAssets.IsAssetLoaded)
            yield return null;
        if (Instance == null)//if the assets are not loaded far enough ,when we destory UIPuzzle
            yield break;
        else
        {
            Loading.SetActive(false);
            ViewUpdate();
            //register event for HomePanel's icon and give back button work
            var info = new BackInfo(name);
            info.close = Hide;
            EventCenter.Invoke("WindowChange", info);
        }
    }

    /// <summary>
    /// Slot 0 of the appear group is the special item and slots 1..N are the pooled items in code
    /// order. Frame children are looked up by names "1" to "N"; an empty shape sprite falls back to
    /// puzzleSprites[i].
    /// </summary>
    private void ViewUpdate()
    {
        _multipleDisplay.SetMultiple(Data.multipleInfo);
        ShowAcquireLimit();
        frameContainer.gameObject.SetActive(true);

        uiGroupAppear.items = new GameObject[Data.totalPuzzleList.Count + 1];
        uiGroupAppear.items[0] = specialItem.gameObject;

        for (int i = 0; i < Data.totalPuzzleList.Count; i++)
        {
            Transform img = frameContainer.transform.FindChild((i + 1).ToString()).GetChild(0);
            Image curPuzzleshapeImg = img.GetComponent<Image>();
            if (curPuzzleshapeImg.sprite == null)
                curPuzzleshapeImg.sprite = Global.assets.puzzleSprites[i];

            // specialPuzzleOnFrame stores zero-based slot indexes, so slot i here matches frame
            // child "i+1".
            if (Data.specialPuzzleOnFrame.Contains(i))
                img.FindChild("flag").gameObject.SetActive(true);

            GameObject go = puzzlePool.Retrive();
            PuzzleList.Add(go);
            go.transform.SetParent(bottomList.transform, false);
            go.transform.localPosition = Vector3.zero;
            go.name = (i + 1).ToString();
            Data.PuzzleChange(i + 1, Data.totalPuzzleList[i]);

            uiGroupAppear.items[i + 1] = go;
            //为下落动效创建数据
            uiGroupAppear.gap = 0.06f;
        }
        // Special pieces still available = owned minus already placed; for example, 3 owned with 1
        // on the frame leaves 2.
        specialItem.puzzleNum = Global.userData.PowPic.ValueInt - Data.specialPuzzleOnFrame.Count;
        ActiveSpecialItem(true);

        FormatTipsText();
        FormatLimitText();

        uiGroupAppear.Show();
    }

    //show the appear time limit
    private void ShowAcquireLimit()
    {
        for (int i = 0; i < Data.totalPuzzleList.Count; i++)
        {
            if (Data.totalPuzzleList[i] < Data.maxOwnWholeSet)
            {
                return;
            }
        }
        //because TopTip is always larger than UIPuzzle if we using TopTip.Show(xxxx, transform)
        //however we want to show this TIP under UIPuzzle, so we can't show this TIP by TopTip.Show()
        TopTip.Show(string.Format(Language.GetText("UI.Puzzle.acquireLimit", true), Data.maxOwnWholeSet));
    }

    /// <summary>
    /// When deactivated the special item is parked under the shelter so it leaves the bottom list;
    /// when active it becomes the first entry of the list.
    /// </summary>
    private void ActiveSpecialItem(bool active)
    {
        if (active)
        {
            specialItem.transform.SetParent(bottomList.transform);
            specialItem.transform.SetAsFirstSibling();
        }
        else
        {
            specialItem.transform.SetParent(specialItemShelter);
        }
    }

    private void FormatLimitText()
    {
        // The count is shown as "count/limit", for example 2 of 5 rewards gives "2/5".
        limitText.text = string.Format(Language.GetText("UI.Puzzle.exchangeTip"), Data.rewardCount + "/" + Data.rewardLimit);
    }

    private void FormatTipsText()
    {
        tip.text = string.Format(Language.GetText("UI.Puzzle.tips.remainTime"), Data.remainTimeSpan.Days,
            Data.remainTimeSpan.Hours,
            Data.remainTimeSpan.Minutes);
    }

    /// <summary>
    /// HideCoroutine destroys this object, so the static flags and red point state are reset by
    /// OnHide right away instead of waiting for it.
    /// </summary>
    public void Hide()
    {
        //because the Instance will be nulled after Hide Coroutine executed, so 
        //we can't call CoroutineProxy by Instance,because it's already null
        CoroutineProxy.Start(HideCoroutine());
        OnHide();
        var info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
    }

    private void OnHide()
    {
        visible = false;
        ResetNewPuzzleMarkDic();
        Data.MarkRedPoint(PuzzleData.RedPointType.getPiece, false);
        GuideAudioPlayer.Instance.StopActAudio();
    }
    /// <summary>
    /// 离开时，重置新获得的全部拼图info，清空动画数据
    /// </summary>
    private void ResetNewPuzzleMarkDic()
    {
        // Only keys 0 to 9 that already exist are cleared; no new keys are added.
        for (int i = 0; i < 10; i++)
        {
            if (Data.newPuzzleMarkDic.ContainsKey(i))
            {
                Data.newPuzzleMarkDic[i] = false;
            }
        }
    }

    /// <summary>
    /// The special item is moved back to the shelter before the popup closing animation, and the
    /// object is destroyed only after that animation ends.
    /// </summary>
    IEnumerator HideCoroutine()
    {
        ActiveSpecialItem(false);
        yield return popUp.Hide();
        Destroy(gameObject);
    }

    /// <summary>
    /// Unloading every stored request and clearing the list lets a later Initialize start again
    /// from index 0.
    /// </summary>
    void OnDestroy()
    {
        EventCenter.RemoveListener<object>("Logout", OnLogOut);
        puzzlePool.Destroy();
        puzzlePool = null;
        Instance = null;
        foreach (var request in requests)
        {
            request.Unload();
        }
        requests.Clear();
    }
    #region 拼图使用&拼图合成
    /// <summary>
    /// 上方蒙版上的拼图，以及带张数标签的拼图
    /// </summary>
    /// <param name="trans">点击拼图位置</param>
    public void ShowBox(int CodeNum, Transform trans)
    {
        // Tapping the same item again closes its box; tapping another item reopens it. The box
        // only reacts while the bottom scroll list moves slower than 10 units horizontally, so
        // taps during a swipe are ignored.
        if (giftDetail.Visible)
            giftDetail.Hide();
        mItemTrans = trans;
        if (Mathf.Abs(bottomList.transform.parent.parent.GetComponent<ScrollRect>().velocity.x) < 10)
        {
            // The two toggles leave activeSelf as it was before the final assignment below, which
            // decides the resulting state.
            box.SetActive(!box.activeSelf);
            box.SetActive(!box.activeSelf);
            box.SetActive((box.activeSelf && CodeNum == boxPuzzleCode) ?false : true);
        }
        if (box.activeSelf)
        {
            // The use button is disabled and greyed when this piece is already on the frame; codes
            // are one-based while isOnFrame is zero-based.
            bool b = !Data.isOnFrame[CodeNum - 1];
            useBtn.enabled = b;
            Utils.SetImageGreyStatus(useBtn.gameObject, b);
            specialDesc.SetActive(false);
        }
        boxPuzzleCode = CodeNum;
    }

    /// <summary>
    /// 左右切换或者清空按钮
    /// </summary>
    public void ClickSpecialItem()
    {
        if (giftDetail.Visible)
            giftDetail.ShowGiftDetail();
        // With special pieces left, the mask is shown and the special image plus every empty slot
        // among the first 9 are lifted above the mask so only they stay tappable; otherwise the
        // special description is toggled instead.
        if (Global.userData.PowPic.ValueInt - Data.specialPuzzleOnFrame.Count > 0)
        {
            box.gameObject.SetActive(false);
            mask.SetActive(true);
            useSpecialPuzzleText.enabled = true;
            uponMask.gameObject.SetActive(true);

            specialItem.img.transform.SetParent(uponMask);
            for (int i = 0; i < 9; i++)
            {
                if (!Data.isOnFrame[i])
                    frameContainer.transform.FindChild((i + 1).ToString()).SetParent(uponMask);
            }
        }
        else
        {
            specialDesc.gameObject.SetActive(!specialDesc.activeSelf);
            mItemTrans = specialItem.transform;
            if (specialDesc.activeSelf)
            {
                box.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Undoes ClickSpecialItem. The child count is read first and child 0 is taken each time
    /// because reparenting removes it from uponMask.
    /// </summary>
    public void HideMask()
    {
        mask.SetActive(false);
        useSpecialPuzzleText.enabled = false;
        specialItem.img.transform.SetParent(specialItem.transform.GetChild(0));
        int count = uponMask.childCount;
        for (int i = 0; i < count; i++)
        {
            uponMask.GetChild(0).SetParent(frameContainer.transform);
        }
    }

    /// <summary>
    /// 使用拼图请求
    /// </summary>
    public void UsePuzzle(int codeNum)
    {
        giftDetail.Hide();
        boxPuzzleCode = codeNum;
        // A missing piece shows the "none" tip, a complete frame shows the forbid tip, and any
        // running effect or pending request just ignores the tap.
        if (isPlayUseEffect || isPlayFinishEffect || Data.isComplete || Data.requesting || Data.GetPuzzleNum(boxPuzzleCode) <= 0)
        {
            if (Data.GetPuzzleNum(boxPuzzleCode) <= 0)
            {
                TopTip.Show(Language.GetText("UI.Puzzle.trade.none"));
                return;
            }
            if (Data.isComplete)
            {
                TopTip.Show(Language.GetText("UI.Puzzle.Forbid"));   //已有足够拼图，无法交换
            }

            return;
        }
        if (Data.IsReachRewardLimit)
        {
            TopTip.Show(ErrorCodeHelper.GetErrorMessage(123026, true));
            return;
        }
        if (Data.isOnFrame[boxPuzzleCode - 1])
        {
            return;
        }
        box.SetActive(false);
        // Data is updated before the effect so the frame state already counts the piece while the
        // animation plays.
        Data.PuzzleUse(boxPuzzleCode, true, false);
        GameStateUtils.DisableInputUntil(PlayUsePuzzleEffect(boxPuzzleCode));
    }


    /// <summary>
    /// 展示飞到拼图框里的特效
    /// </summary>
    IEnumerator PlayUsePuzzleEffect(int code, bool isSpecialPuzzle = false)
    {
        isPlayUseEffect = true;
        mask.SetActive(true);
        AudioPlayer.Play("PuzzleUse.mp3");
        useAniImg.sprite = Global.assets.puzzleSprites[code - 1];
        useAniImg.SetNativeSize();
        if (isSpecialPuzzle)
            useAniImg.transform.parent.position = bottomList.transform.GetChild(0).position;
        else
            useAniImg.transform.parent.position = bottomList.transform.FindChild(code.ToString()).position;

        Transform parent = frameContainer.transform.FindChild(code.ToString()).transform.GetChild(0);
        Vector3 onFramePos = parent.transform.position;

        useAniImg.transform.parent.gameObject.SetActive(true);
        // Corner slots 1 and 7 move the particle 8 units left, corners 3 and 9 move it 8 units
        // right, and every other slot resets it to the centre.
        switch (code)
        {
            case 1: FixedParticle.localPosition = Vector3.left * 8; break;
            case 3: FixedParticle.localPosition = Vector3.right * 8; break;
            case 7: FixedParticle.localPosition = Vector3.left * 8; break;
            case 9: FixedParticle.localPosition = Vector3.right * 8; break; //九宫格平时拼图的特效有不同偏移，九宫格单另设置，否则归0
            default: FixedParticle.localPosition = Vector3.zero; break;
        }
        const float playTime = 0.26f;
        useAniImg.transform.parent.DOMove(onFramePos, playTime, false).SetEase(Ease.Linear).OnComplete(() =>
        {
            ChangePuzzleStatus(code, true);
        });
        yield return new WaitForSeconds(0.86f);
        mask.SetActive(false);
        // The special-piece flag on the slot is turned on for special pieces and off for normal
        // ones.
        parent.FindChild("flag").gameObject.SetActive(isSpecialPuzzle);
        yield return new WaitForSeconds(0.7f);
        useAniImg.transform.parent.gameObject.SetActive(false);
        isPlayUseEffect = false;
    }

    public void ChangePuzzleStatus(int code, bool isColorful)
    {
        Transform child = frameContainer.transform.FindChild(code.ToString()).GetChild(0);
        // isColorful true shows the slot image in colour, false shows it greyed.
        Utils.SetImageGreyStatus(child.GetComponent<Image>(), isColorful);
    }


    /// <summary>
    /// 回收拼图请求
    /// </summary>
    /// <param name="index">index数组从1开始</param>
    public void Unload(int index)
    {
        // Removal is ignored while an effect plays or a request is pending, when the slot is
        // empty, and once the frame is complete.
        if (isPlayUseEffect || isPlayFinishEffect || Data.requesting)
            return;
        if (Data.isOnFrame[index - 1])
        {
            if (!Data.isComplete)
            {
                box.SetActive(false);
                PlayUnloadEffect(index);
                // The last argument tells Data whether the removed slot held a special piece.
                Data.PuzzleUse(index, false, Data.specialPuzzleOnFrame.Contains(index - 1));
            }
        }
    }

    /// <summary>
    /// 使用特殊拼图请求
    /// </summary>
    public void UseSpecialPuzzle(int index)
    {
        // Requires the mask opened by ClickSpecialItem; index is the one-based code of the tapped
        // frame slot.
        if (!mask.activeSelf || isPlayUseEffect || isPlayFinishEffect || Data.isComplete || Data.requesting)
        {
            if (Data.isComplete)
            {
                TopTip.Show(Language.GetText("UI.Puzzle.Forbid"));   //已有足够拼图，无法交换
            }

            return;
        }
        if (!Data.isComplete)
        {
            HideMask();
            Data.PuzzleUse(index, true, true);
            CoroutineProxy.Start(PlayUsePuzzleEffect(index, true));
        }
    }

    private void PlayUnloadEffect(int index)
    {
        // Only raises the "UnloadPuzzle" event when that slot still has a piece on the frame.
        if (Data.isOnFrame[index - 1])
        {
            EventCenter.Invoke("UnloadPuzzle", index);
        }
    }
    #endregion

    #region 打开拼图小红点
    /// <summary>
    /// 分享面板
    /// </summary>
    public void Share()
    {
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UIPuzzleMsgPanel));
        MsgRedPointShow = false;
    }

    public void ShareComplete()
    {
        if (giftDetail.Visible)
            giftDetail.ShowGiftDetail();
    }

    /// <summary>
    /// Guest accounts get a tip and the account binding window instead of the trade friend list.
    /// </summary>
    public void ShowMsg()
    {
        if (Global.isGuest == true)
        {
            TopTip.Show(Language.GetText("iOSGuestTencent.CommonTips.CanNotExchange"));
            CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UIIOSGuestAccountBinding));
        }
        else
        {
            TradeSystemMgr.Instance.ShowTradeFriendList(TradeSource.Puzzle);
        }
    }

    public void MsgRedPoint(bool show)
    {
        msgRedPoint.enabled = show;
    }

    public void ShowDetail()
    {
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UIPuzzleRule));
    }
    #endregion

    /// <summary>
    /// Waits for any running use effect to finish, then plays the completion effect only if the
    /// window still exists, its popup is open and its items have been built.
    /// </summary>
    public IEnumerator CompletePuzzle()
    {
        while (isPlayUseEffect == true)
            yield return null;
        if (Instance != null && popUp.gameObject.activeSelf && PuzzleList.Count>0)
        {
            GameStateUtils.DisableInputUntil(PlayCompleteEffect());
        }
    }

    public static void ShareGetPiece()
    {
        // A share is offered only on the 3rd or 5th piece acquired today and only when sharing
        // "picShare" is allowed.
        if (EnablePieceShare && MonoSingleton<SocialShareMgr>.Instance.CanSocialShare("picShare"))
        {
            AddShareTask();
        }
    }

    private static GameTask s_sharePieceTask = null;

    private static void AddShareTask()
    {
        // Only one share task exists at a time; it is cleared in the share callback whatever the
        // result.
        if (s_sharePieceTask == null)
        {
            s_sharePieceTask = new GameTask(new UnityEngine.Events.UnityAction(ShowPieceShare));
            s_sharePieceTask.Invoke();
        }
    }

    private static void ShowPieceShare()
    {
        MonoSingleton<SocialShareMgr>.Instance.Show("picShare", (suc) => { s_sharePieceTask.Complete(); s_sharePieceTask = null; }, true);
    }

    private static bool EnablePieceShare
    {
        get
        {
            return Data.GetAcquireCountToday() == 3 || Data.GetAcquireCountToday() == 5;
        }
    }

    /// <summary>
    /// After 2.2 s of the finish effect the placed special pieces are taken from the owned count,
    /// every slot is emptied with its special flag passed on, and the flags are hidden. The finish
    /// flag stays set until the spawned effect object is gone.
    /// </summary>
    public IEnumerator PlayCompleteEffect()
    {
        isPlayFinishEffect = true;
        var go = Instantiate(PuzzleFinishEffect);
        go.transform.localScale = SizeAdaptive.Vec3Change(go.transform.localScale, true, true, true, false);
        AudioPlayer.Play("PuzzleFinish.mp3");
        yield return new WaitForSeconds(2.2f);
        Global.userData.PowPic.Value -= Data.specialPuzzleOnFrame.Count;
        for (int i = 0; i < Data.isOnFrame.Count; i++)
        {
            if (Data.specialPuzzleOnFrame.Contains(i))
                Data.PuzzleUse(i + 1, false, true);
            else
                Data.PuzzleUse(i + 1, false, false);
            frameContainer.transform.FindChild((i + 1).ToString()).GetChild(0).FindChild("flag").gameObject.SetActive(false);
        }
        while (go != null)
        {
            yield return null;
        }
        isPlayFinishEffect = false;
        ShareComplete();
    }

    /// <summary>
    /// 领取奖励请求
    /// </summary>
    public void GetReward()
    {
        if (Data.IsReachRewardLimit)
        {
            TopTip.Show(ErrorCodeHelper.GetErrorMessage(123026, true));
            return;
        }
        CoroutineProxy.Start(Data.RequestReward(RequestRewardSuccessCallback));
    }

    /// <summary>
    /// Empties every slot as normal pieces after a successful reward request, then closes the
    /// window if one is still open.
    /// </summary>
    private void RequestRewardSuccessCallback()
    {
        for (int i = 0; i < Data.isOnFrame.Count; i++)
        {
            Data.PuzzleUse(i + 1, false, false);
        }
        if (Instance != null)
        {
            Hide();
        }
    }

    private string FormatNum(int min, int max)
    {
        // Produces "min-max" with both values shortened by Utils.ShortenMoney.
        return Utils.ShortenMoney(min, false) + "-" + Utils.ShortenMoney(max, false);
    }

    #region 拼图滑动
    /// <summary>
    /// Moves the bottom list one step of 121 units to the right; RightTurn moves it the same
    /// distance to the left.
    /// </summary>
    public void LeftTurn()
    {
        var bottom = bottomList.GetComponent<RectTransform>();
        bottom.localPosition = bottom.localPosition + Vector3.right * 121.0f;
    }

    public void RightTurn()
    {
        var bottom = bottomList.GetComponent<RectTransform>();
        bottom.localPosition = bottom.localPosition + Vector3.left * 121.0f;
    }
    #endregion

    void OnLogOut(object obj)
    {
        MsgRedPointShow = false;
    }

    /// <summary>
    /// 盒子再次点击,隐藏
    /// </summary>
    public void HideGiftDetail_OnClickEmpty()
    {
        giftDetail.ShowGiftDetail();
    }
    #region 石人引导
    public void SlidePuzzle()
    {
        // Tweens the bottom list to anchored x = -675 over 2 seconds.
        bottomList.GetComponent<RectTransform>().DOAnchorPosX(-675, 2f, false);
    }

    public void PlayUnloadEffect()
    {
        // Deactivating first means an effect that is already active is enabled again instead of
        // staying unchanged.
        UnloadEffect.SetActive(false);
        UnloadEffect.SetActive(true);
    }

    #endregion
    #region 拼图分享
    public RectTransform GetFrameRect()
    {
        return _frameRect;
    }
    #endregion
}
