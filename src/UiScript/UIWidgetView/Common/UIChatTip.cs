/*
 * Shows a chat ticker with the latest global or union chat message, or a random guide tip if no
 * such message has arrived, and hides it whenever CanShow is false. Update drives a three-state
 * machine. From None it fills the current text and fades the panel in. In OnShow it waits four
 * seconds, fills the second text and scrolls it in, and when the scroll tween completes it copies
 * that text back and returns to OnShow.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using System.Globalization;
using System.Collections;

public class UIChatTip : MonoBehaviour
{
    private enum TipsStatus
    {
        None,
        OnShow,
        Scroll,
    }

    private readonly string SuffixOnCut = "...";
    private readonly float OnShowDuration = 4f;
    private string TagGlobal;
    private string TagUnion;
    private string TagTip;

    [SerializeField]
    private RectTransform curRect;
    [SerializeField]
    private Text curText;
    [SerializeField]
    private Text newText;
    [SerializeField]
    private CanvasGroup _canvasGroup;

    private TipsStatus _curStatus;
    /// <summary>
    /// Set once a qualifying global or union message arrives and never cleared here, so from then
    /// on the ticker shows room messages instead of guide tips.
    /// </summary>
    private bool _hasMsg = false;
    private MyChatMgr.RoomType _msgType;
    private float _onShowTime;
    private RectTransform _tipRectTrans;
    private string[] tips = new string[] { string.Empty };

    public static IEnumerator Initialize()
    {
        var request = GameAssets.LoadAsync<GameObject>("Common/ActivityCenter/UI_ChatTip");
        yield return request;
        Instantiate(request.asset as GameObject);
    }

    private void Awake()
    {
        TagGlobal = Language.GetText("UI.ChatTip.tagGlobal", true);
        TagUnion = Language.GetText("UI.ChatTip.tagUnion", true);
        TagTip = Language.GetText("UI.ChatTip.tagTip", true);

        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("CameraStatus", OnCameraChange);
        EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);

        // The width of the parent canvas sets the text length limit in SetupMsgForShow.
        _tipRectTrans = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
        _canvasGroup.alpha = 0f;
        _canvasGroup.gameObject.SetActive(false);

        tips = Language.GetArray("Horn.Guide");
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
    }

    private bool CanShow
    {
        get
        {
            return MyChatMgr.Instance.canShowChatTip && Horn.ShowEnable && !Horn.visible;
        }
    }

    private void Update()
    {
        if (_curStatus!=TipsStatus.None&&!CanShow)
        {
            HidePanel();
            return;
        }

        switch (_curStatus)
        {
            case TipsStatus.None:
                if(CanShow)
                {
                    ShowMsg();
                    ShowPanel();
                }
                break;
            case TipsStatus.OnShow:
                if(!CanShow)
                {
                    HidePanel();
                }
                else if (Time.time - _onShowTime >= OnShowDuration)
                {
                    ShowMsg();
                    Scroll();
                }
                break;
        }
    }

    /// <summary>
    /// Logout detaches the listeners and sets the show flag back to true.
    /// </summary>
    private void OnLogout(object obj)
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
        MyChatMgr.Instance.canShowChatTip = true;
    }

    /// <summary>
    /// Only the island and play camera states keep the tip; any other status starts a fade-out.
    /// </summary>
    private void OnCameraChange(object obj)
    {
        switch (Global.Camera.Status)
        {
            case CameraStatus.ToIsland:
            case CameraStatus.Island:
            case CameraStatus.ToPlay:
            case CameraStatus.Play:
                break;
            default:
                HidePanel();
                break;
        }
    }

    private void OnNewMsg(object obj)
    {
        NewMsgInfo newMsgInfo = obj as NewMsgInfo;
        if (newMsgInfo is NewPrivateMsgInfo || newMsgInfo.msg.isSystem || newMsgInfo.msg.extralInfo != null)
            return;

        if (newMsgInfo.type == MyChatMgr.RoomType.Global ||
             newMsgInfo.type == MyChatMgr.RoomType.Union)
        {
            _hasMsg = true;
            _msgType = newMsgInfo.type;
        }
    }

    private void ShowMsg()
    {
        var str = string.Empty;
        if (_hasMsg)
        {
            str = ProcessMsg();
        }
        else
        {
            // The integer Random.Range excludes its upper bound, so every tip index can be picked;
            // the non-breaking space keeps the tag attached to the tip.
            str = $"{TagTip}\u00A0{tips[Random.Range(0, tips.Length)]}";
        }

        curRect.anchoredPosition = Vector2.zero;
        // ShowMsg runs before ShowPanel, so on a first show the status is still None and the text
        // goes to curText; during OnShow it goes to newText, which Scroll then brings in.
        SetupMsgForShow(_curStatus != TipsStatus.OnShow ? curText : newText, str);

        _onShowTime = Time.time;
    }

    private string ProcessMsg()
    {
        var msg = MyChatMgr.Instance.GetlastRoomMsg(_msgType, true);
        if (msg.senderID <= 0)
            return string.Empty;

        return $"{(_msgType == MyChatMgr.RoomType.Global ? TagGlobal : TagUnion)}{Utils.ShortenNick(msg.nick, 4)}:{msg.msg}";
    }

    private void SetupMsgForShow(Text txt, string str)
    {
        txt.text = str;

        // Leaves 225 units of the canvas width for the rest of the tip. Text that is too wide is
        // cut in proportion by text elements, so combined characters stay whole: with a 1080-wide
        // canvas the limit is 855, and a 60-element string 1200 wide keeps (int)(60 * 855 / 1200)
        // = 42 elements plus the suffix.
        float lenLimit = _tipRectTrans.sizeDelta.x - 225f;
        if (txt.preferredWidth <= lenLimit)
            return;

        StringInfo showStr = new System.Globalization.StringInfo(str);
        int cutPos = (int)(showStr.LengthInTextElements * (lenLimit / txt.preferredWidth));
        txt.text = showStr.SubstringByTextElements(0, cutPos) + SuffixOnCut;
    }

    private void Scroll()
    {
        _curStatus = TipsStatus.Scroll;
        // Moves the current line up 33 over 0.2 seconds; on completion the new text is swapped in
        // and the position is reset, so the next scroll starts from the same place.
        curRect.DOAnchorPos(new Vector2(0, 33f), 0.2f)
            .OnComplete(() =>
            {
                _curStatus = TipsStatus.OnShow;
                curText.text = newText.text;
                curRect.anchoredPosition = Vector2.zero;
            });
    }

    private void ShowPanel()
    {
        _canvasGroup.gameObject.SetActive(true);
        _curStatus = TipsStatus.OnShow;
        // Killing running tweens stops a pending fade-out from deactivating the panel after it has
        // been shown again.
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(1f, 0.3f).SetEase(Ease.OutBack)
            .OnComplete(() => {
                _canvasGroup.alpha = 1f;
            });
    }

    private void HidePanel()
    {
        _canvasGroup.DOKill();
        _canvasGroup.DOFade(0f, 0.2f).SetEase(Ease.Linear)
            .OnComplete(() => {
                _canvasGroup.alpha = 0f;
                _canvasGroup.gameObject.SetActive(false);
            });
        // The status drops to None at once, while the fade is still running, so Update can show
        // the tip again on the next frame if CanShow allows it.
        _curStatus = TipsStatus.None;
    }

    public void OnBtnClick()
    {
        // A click counts only while a tip is fully shown, not during a scroll or while the tip is
        // hidden.
        if (_curStatus != TipsStatus.OnShow)
            return;

        HidePanel();
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.ChatCenter, null, null));
    }
}
