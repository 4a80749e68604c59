/*
 * Shows one friend slot: an avatar or empty icon, a VIP mark, a nick line, a spine effect and a
 * chat bubble. Clicking the avatar opens the friends window for platform or in-game friends; any
 * other user type gets the add-friend check popup instead. SetInfo replaces the shown user.
 * PlaySpine and ShowMsg are driven by the parent strip, and both do nothing while this object is
 * inactive.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIFriendsEnterHead : MonoBehaviour
{
    [SerializeField]
    private GameObject _emptyIcon;
    [SerializeField]
    private GameObject _vip;
    [SerializeField]
    private HeadImage _head;
    [SerializeField]
    private PlayerInfoUI _uiInfo;
    [SerializeField]
    private UIFriendsEnterCheckInfo _check;
    [SerializeField]
    private Button _btnChat;
    /// <summary>
    /// Both are taken from _btnChat in Awake rather than serialized, so the chat button must have a
    /// Text child.
    /// </summary>
    private RectTransform _rectChat;
    private Text _chatText;
    [SerializeField]
    private DynamicSpine _spine;

    private FriendsEnterMgr.UserInfo _info;
    private bool _isPlaying;

    public bool IsPlaying
    {
        get
        {
            return this._isPlaying;
        }
        private set
        {
            this._isPlaying = value;
        }
    }

    /// <summary>
    /// Reads _info directly, so SetInfo must have run before the parent matches uids.
    /// </summary>
    public int Uid
    {
        get
        {
            return this._info.uid;
        }
    }

    private void Awake()
    {
        this._head.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnHeadClick));
        this._rectChat = this._btnChat.transform as RectTransform;
        this._chatText = this._btnChat.GetComponentInChildren<Text>();
        this._btnChat.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnBtnChatClick));
        this.HideChat();
    }

    private void OnHeadClick()
    {
        // Platform and InGame users open the friends list on their tab. Every other type falls
        // through to the check popup.
        if (this._info.type == FriendsEnterMgr.UserType.Platform)
        {
            CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.platfrom, true));
            return;
        }
        if (this._info.type == FriendsEnterMgr.UserType.InGame)
        {
            CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.inGame, true));
            return;
        }
        this._check.Show(this._info);
    }

    private void OnBtnChatClick()
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.PrivateChat, null, this._info.uid));
    }

    private void HideChat()
    {
        // Zero scale is also the start point for ShowMsg's pop-in tween.
        this._rectChat.localScale = Vector3.zero;
        this._rectChat.gameObject.SetActive(false);
    }

    public void SetInfo(FriendsEnterMgr.UserInfo info)
    {
        this._info = info;
        // The nick line is rebuilt even for an empty slot; only the avatar, empty icon and VIP
        // mark depend on IsEmpty.
        NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(this._info.nick, 6);
        nickInfo.SetVipStatus(this._info.isVip, true, false);
        nickInfo.SetSex(this._info.sex);
        this._uiInfo.Init(nickInfo);
        // A new user cancels the visible effect of the previous one.
        this._spine.gameObject.SetActive(false);
        if (info.IsEmpty)
        {
            this._emptyIcon.SetActive(true);
            this._head.gameObject.SetActive(false);
            this._vip.SetActive(false);
        }
        else
        {
            this._emptyIcon.SetActive(false);
            this._head.gameObject.SetActive(true);
            this._head.SetHead(info.headUrl, null);
            this._vip.SetActive(info.isVip);
        }
    }

    private void OnEnable()
    {
        // Unity stops coroutines when an object is disabled, so a PlaySpine cut off mid-play would
        // otherwise leave IsPlaying stuck true.
        this.IsPlaying = false;
        this._spine.gameObject.SetActive(false);
        this.HideChat();
    }

    public IEnumerator PlaySpine(DynamicSpineConfig config)
    {
        // An effect requested while another plays is dropped, not queued.
        if (this.IsPlaying || !this.gameObject.activeSelf)
        {
            yield break;
        }
        this.IsPlaying = true;
        this._spine.gameObject.SetActive(true);
        yield return this._spine.Play(config, false);
        this._spine.gameObject.SetActive(false);
        this.IsPlaying = false;
        yield break;
    }

    public void ShowMsg(string msg)
    {
        if (!base.gameObject.activeSelf)
        {
            return;
        }
        // Long messages are cut by ShortenNick with a limit of 8.
        this._chatText.text = Utils.ShortenNick(msg, 8);
        // Resetting to zero scale first makes each new message pop in again, even if a bubble is
        // already showing.
        this.HideChat();
        this._rectChat.gameObject.SetActive(true);
        this._rectChat.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        base.StartCoroutine(this.AutoHideChat());
    }

    private IEnumerator AutoHideChat()
    {
        // Each message starts its own 8-second timer.
        yield return new WaitForSeconds(8f);
        this.HideChat();
        yield break;
    }
}
