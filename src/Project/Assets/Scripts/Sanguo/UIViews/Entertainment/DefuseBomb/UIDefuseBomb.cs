/*
 * Shows one bomb's defuse window: four wire items, a countdown, a timed speech bubble and
 * help-request actions, all bound to the CarnivalBombData passed on open. InitUI and InitDefuseUI
 * look up child objects by name once, on awake. OnOpen stores the data, snapshots each line's
 * status and starts the speech and countdown coroutines. When the CarnivalBombDefuseResult event
 * arrives for the same data object, ShowDefuseResult animates only the lines whose status changed,
 * waits for them, then plays a success or failure animation; _isPlayingEffect blocks closing and
 * overlapping results meanwhile. The help callbacks mark the data as having asked for help and
 * send chat requests to friends or the union.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIDefuseBomb : UIWin
{
    private HeadImage _headImage;
    private Text _countDownText;
    private Text _speakText;
    private GameObject _speakGO;
    private GameObject _askHelpSpineGO;

    private GameObject _failureSpineGO;
    private SkeletonGraphic _failureSpine;
    private SkeletonGraphic _successSpine;
    /// <summary>
    /// Keyed by line index 0 to 3, and filled by InitDefuseUI from the first four children of
    /// Lines.
    /// </summary>
    private Dictionary<int, BombLineItem> _lineItemDict = new Dictionary<int, BombLineItem>();

    /// <summary>
    /// Holds the last status shown for each line. ShowDefuseResult animates only lines whose
    /// current status differs from this snapshot, then updates the snapshot.
    /// </summary>
    private Dictionary<int, BombLineStatus> _cacheLineStatusDict = new Dictionary<int, BombLineStatus>();

    private CarnivalBombData _bombData;
    /// <summary>
    /// Records whether the local player has already cut a line. Together with hasAskHelp, it
    /// decides whether the help spine is visible.
    /// </summary>
    private bool _hasSelfCut;
    /// <summary>
    /// Set while a result animation runs. It blocks Close and any further ShowDefuseResult until
    /// the animation finishes.
    /// </summary>
    private bool _isPlayingEffect;
    /// <summary>
    /// Kept across clicks, so the recommendation request is skipped once this list holds entries.
    /// </summary>
    private List<RelationData> _recommendFriendList = new List<RelationData>();

    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
    }

    private void InitUI()
    {
        var container = _transform.Find("Container");
        // Children are matched by name and unknown names are ignored. A missing expected child
        // leaves its field null.
        for (int i = 0, count = container.childCount; i < count; i++)
        {
            var subTrans = container.GetChild(i);
            switch (subTrans.name)
            {
                case "Close":
                    subTrans.GetComponent<Button>().onClick.AddListener(Close);
                    break;
                case "Info":
                    _countDownText = subTrans.Find("CountDown").GetComponentInChildren<Text>();
                    var headTrans = subTrans.Find("Head");
                    _headImage = headTrans.GetComponent<HeadImage>();
                    _speakGO = headTrans.Find("Speak").gameObject;
                    _speakText = _speakGO.GetComponentInChildren<Text>();
                    break;
                case "Defuse":
                    InitDefuseUI(subTrans);
                    break;
                case "AskHelp":
                    subTrans.GetComponent<Button>().onClick.AddListener(OnClickAskHelp);
                    _askHelpSpineGO = subTrans.Find("Spine").gameObject;

                    //引导设置
                    GuideMgr.Instance.SetTarget(GuideTargetID.CarnivalBombAskHelp, subTrans, GuideTargetType.UI);
                    break;
                case "Introduce":
                    subTrans.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UICarnivalBombRule));
                        });
                    break;
            }
        }
    }

    private void InitDefuseUI(Transform parentTrans)
    {
        for (int i = 0, count = parentTrans.childCount; i < count; i++)
        {
            var subTrans = parentTrans.GetChild(i);
            switch (subTrans.name)
            {
                case "Lines":
                    // Lines must have at least four children; GetChild throws for an index that
                    // does not exist.
                    for (var j = 0; j < 4; j++)
                    {
                        _lineItemDict[j] = subTrans.GetChild(j).GetComponent<BombLineItem>();
                    }
                    break;
                case "FailureEffect":
                    _failureSpineGO = subTrans.gameObject;
                    _failureSpine = subTrans.Find("Spine").GetComponent<SkeletonGraphic>();
                    break;
                case "SuccessEffect":
                    _successSpine = subTrans.GetComponent<SkeletonGraphic>();
                    break;
                case "GuidePosition":
                    GuideMgr.Instance.SetTarget(GuideTargetID.CarnivalBombCutLine, subTrans, GuideTargetType.UI);
                    break;
            }
        }
    }

    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        // The listener exists only while the window is enabled, so results that arrive while it is
        // disabled are never animated.
        EventCenter.AddListener("CarnivalBombDefuseResult", new UnityAction<object>(OnDefuseResult));
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("CarnivalBombDefuseResult", new UnityAction<object>(OnDefuseResult));
    }

    protected override void Close()
    {
        if (_isPlayingEffect)
        {
            //正在播放动画不让关闭窗口
            return;
        }
        Close(null);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        if (openParams == null || !(openParams is CarnivalBombData))
        {
            Debug.LogError("Wrong openParams to open UIDefuseBomb");
            Close(null);
            return;
        }

        // Cleared on each open, so a flag left from an earlier session cannot block closing.
        _bombData = (CarnivalBombData) openParams;
        _isPlayingEffect = false;
        SetInfo();
        StartCoroutine(ShowAttackerSpeak());
        // CountDown never ends on its own; it runs until Unity stops this component's coroutines.
        StartCoroutine(CountDown());

        //设置引导
        if (CSharpSingleton<CarnivalGuideMgr>.Instance.NeedShowBombDefuseGuide())
        {
            GuideMgr.Instance.ActiveGuide(GuideID.CarnivalBombDefuseProcess);
        }
    }

    /// <summary>
    /// 炸弹安装者语音提示
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowAttackerSpeak()
    {
        //初始状态等3秒
        _speakGO.SetActive(false);
        yield return new WaitForSeconds(3);

        // Any status other than LongTimeToBoom or ShortTimeToBoom yields an empty string, and the
        // bubble then stays hidden.
        var content = GetSpeakContent();
        if (string.IsNullOrEmpty(content)) yield break;
        _speakGO.SetActive(true);
        _speakText.text = content;
        // The bubble stays up for six seconds, so it shows from about 3 s to 9 s after opening.
        yield return new WaitForSeconds(6);
        _speakGO.SetActive(false);
        yield break;
    }

    private string GetSpeakContent()
    {
        string[] contentArr = null;
        switch (_bombData.Status)
        {
            case BombStatus.LongTimeToBoom:
                contentArr = Language.GetArray("Carnival.Bomb.Tips.LongTimeSpeak");
                break;
            case BombStatus.ShortTimeToBoom:
                contentArr = Language.GetArray("Carnival.Bomb.Tips.ShortTimeSpeak");
                break;
        }

        if (contentArr == null || contentArr.Length <= 0) return string.Empty;
        // With int bounds, Random.Range excludes the maximum. For example, three entries give
        // index 0, 1 or 2.
        return contentArr[UnityEngine.Random.Range(0, contentArr.Length)];
    }

    /// <summary>
    /// 计时器
    /// </summary>
    /// <returns></returns>
    private IEnumerator CountDown()
    {
        while (true)
        {
            // Refreshed once per second from LeftSecond, so the text is only as current as the
            // data.
            _countDownText.text = Utils.GetCountdownString(_bombData.LeftSecond);
            // The help spine shows only after the player has cut a line and before any help
            // request. Once a help callback sets hasAskHelp, it hides on the next tick.
            _askHelpSpineGO.SetActive(_hasSelfCut && !_bombData.hasAskHelp);
            yield return new WaitForSeconds(1);
        }
    }

    private void SetInfo()
    {
        //cut line
        _hasSelfCut = _bombData.HasSelfCut();

        //attacker head
        _headImage.SetHead(_bombData.AttackerHeadUrl);

        //line info
        foreach (var pair in _lineItemDict)
        {
            var lineIdx = pair.Key;
            pair.Value.SetItem(lineIdx, _bombData);
            // The snapshot is taken right after drawing, so later results are compared against
            // what is on screen.
            _cacheLineStatusDict[lineIdx] = _bombData.GetLineInfo(lineIdx).Status;
        }
    }

    private void OnDefuseResult(object args)
    {
        var resultData = args as CarnivalBombData;
        // This is a reference comparison, so events carrying a different bomb object are ignored.
        if (resultData == null || resultData != _bombData)
        {
            return;
        }

        StartCoroutine(ShowDefuseResult());
    }

    private IEnumerator ShowDefuseResult()
    {
        if (_isPlayingEffect)
        {
            //如果在处理上一次的结果，暂时忽略本次
            yield break;
        }

        // A result dropped while busy leaves the cache unchanged, so its line changes are animated
        // along with the next result instead.
        _isPlayingEffect = true;

        //如果正显示拆弹成功窗口，则关闭
        if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIConfirmOption))
        {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIConfirmOption);
        }

        //关闭询问帮忙窗口
        if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIAskForHelp))
        {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIAskForHelp);
        }

        PlayDefuseAudio();

        var count = 0;
        var cutFinishCount = 0;
        foreach (var pair in _lineItemDict)
        {
            var lineIdx = pair.Key;
            var lineInfo = _bombData.GetLineInfo(lineIdx);
            var lineStatus = lineInfo.Status;
            // Counts the changed lines and starts their animations in parallel. Each completion
            // callback increments cutFinishCount.
            if (_cacheLineStatusDict[lineIdx] != lineStatus)
            {
                StartCoroutine(pair.Value.ShowCutResult(() => { cutFinishCount += 1; }));
                _cacheLineStatusDict[lineIdx] = lineStatus;
                count += 1;
            }
        }

        // Polls every frame until all started animations report done. With no changed lines, count
        // is 0 and the loop is skipped. A line item that never calls back keeps this waiting.
        while (cutFinishCount < count)
        {
            yield return null;
        }

        // CutBoom and CutRight play a full animation and wait for it. Any other status only
        // refreshes _hasSelfCut, which the countdown uses for the help spine.
        switch (_bombData.DefuseStatus)
        {
            case BombDefuseStatus.CutBoom:
                _failureSpineGO.gameObject.SetActive(true);
                _failureSpine.ChangeAnimation("failure", false);
                yield return _failureSpine.WaitForCompletion();
                _failureSpineGO.gameObject.SetActive(false);
                break;
            case BombDefuseStatus.CutRight:
                _successSpine.gameObject.SetActive(true);
                _successSpine.ChangeAnimation("for", false);
                yield return _successSpine.WaitForCompletion();
                _successSpine.gameObject.SetActive(false);
                break;
            default:
                _hasSelfCut = _bombData.HasSelfCut();
                break;
        }

        _isPlayingEffect = false;

        // The close happens after the flag is cleared and only when the data reports its
        // bomb-effect state.
        if (_bombData.IsOnBombEffectStatus())
        {
            Close(null);
        }
    }

    private void PlayDefuseAudio()
    {
        switch (_bombData.DefuseStatus)
        {
            case BombDefuseStatus.CutBoom:
                AudioPlayer.Play("Carnival_BombExplode.mp3");
                break;
            case BombDefuseStatus.CutRight:
                AudioPlayer.Play("Carnival_UnloadBombSucc.mp3");
                break;
            case BombDefuseStatus.CutWrong:
                AudioPlayer.Play("Carnival_UnloadBombFail.mp3");
                break;
        }
    }

    private void OnClickAskHelp()
    {
        StartCoroutine(OpenAskHelpWin());
    }

    private IEnumerator OpenAskHelpWin()
    {
        // The exclusion array holds one element, FriendType's default value.
        var friendList = MonoSingleton<FriendMgr>.Instance.GetFriendListExceptType(new FriendType[1]);
        // Recommendations are requested only when the player has no friends and none are cached
        // yet.
        if (friendList.Count <= 0 && _recommendFriendList.Count <= 0)
        {
            //获取推荐列表
            yield return MonoSingleton<FriendMgr>.Instance.RequestRecommendFriends(true, 3,
                (list) => { _recommendFriendList = list; });
        }

        var param = new AskHelpWinParams(friendList, OnConfirmAskFriendHelp, OnNotifyFriendAskHelp, _recommendFriendList);
        param.SetUnionInfo(OnConfirmAskUnionHelp, IsAskUnionHelpButtonColorful);
        StartCoroutine(UIAskForHelp.Show(param));
    }

    private void OnConfirmAskFriendHelp(List<FriendData> selectFriendList)
    {
        // hasAskHelp is set before sending, even when every selected friend is in cooldown, so the
        // help spine still hides.
        _bombData.hasAskHelp = true;
        for (int i = 0, count = selectFriendList.Count; i < count; i++)
        {
            var uid = selectFriendList[i].uid;
            //如果在冷却中，则不发送
            if (_bombData.IsInAskHelpCD(uid))
            {
                continue;
            }

            CSharpSingleton<AdditionalChatMgr>.Instance.SendBoomHelp(uid, _bombData.GetAskHelpText());
        }

        // Closes the picker and then offers a jump to the friend chat list. JumpToFriendChat acts
        // only on confirm.
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIAskForHelp);
        StartCoroutine(UIConfirmOption.Show(new ConfirmOptionParam(
            Language.GetText("Carnival.Bomb.Tips.AskHelp"),
            JumpToFriendChat,
            Language.GetText("Carnival.Bomb.Button.AskHelpSuccessJump"),
            Language.GetText("Carnival.Bomb.Button.AskHelpCancelJump"),
            Language.GetText("Carnival.Bomb.Title.AskHelp")
        )));
    }


    private void OnNotifyFriendAskHelp(FriendData notifyFriend)
    {
        _bombData.hasAskHelp = true;
        // Unlike the multi-select path, a friend in cooldown produces a tip instead of being
        // skipped silently.
        if (_bombData.IsInAskHelpCD(notifyFriend.uid))
        {
            TopTip.Show(Language.GetText("Carnival.Bomb.Tips.AskHelpCD"), 2.0f);
            return;
        }

        CSharpSingleton<AdditionalChatMgr>.Instance.SendBoomHelp(notifyFriend.uid, _bombData.GetAskHelpText());
        CSharpSingleton<QuietMgr>.Instance.SendQuiet("BoomAskHelp", new List<string> {notifyFriend.platformId});
    }

    private void OnConfirmAskUnionHelp()
    {
        _bombData.hasAskHelp = true;
        // A repeat union request only shows a tip and sends nothing.
        if (_bombData.HasAskHelpToUnion())
        {
            TopTip.Show(Language.GetText("Carnival.Bomb.Tips.UnionAskHelpOnlyOnce"), 2.0f);
            return;
        }
        CSharpSingleton<AdditionalChatMgr>.Instance.SendBoomHelp(MyChatMgr.RoomType.Union, _bombData.GetAskHelpText());
        TopTip.Show(Language.GetText("Carnival.Bomb.Tips.AskHelpSuccess"), 2.0f);
    }

    private bool IsAskUnionHelpButtonColorful()
    {
        // The union button is colored only while no union request has been made.
        return !_bombData.HasAskHelpToUnion();
    }

    /// <summary>
    /// 跳转到好友聊天
    /// </summary>
    /// <param name="isConfirm"></param>
    private void JumpToFriendChat(bool isConfirm)
    {
        if (isConfirm)
        {
            // Started on CoroutineProxy rather than this window, so it is not tied to this window,
            // which closes on the next line.
            CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.chatList, true));
            Close(null);
        }
    }
}
