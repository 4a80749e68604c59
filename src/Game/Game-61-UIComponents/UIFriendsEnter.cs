/*
 * Puts a strip of up to three friend heads on the main screen. It slides the strip in and out as
 * the game's play UI is shown or hidden, and pulses the enter icon while the spins notice is on.
 * Through SetUIReference it registers with FriendsEnterMgr, whose calls route by slot index to one
 * head: OnHeadChange, PlayEffect and PlayMsg. OnUserStatusChanged instead finds heads by uid. The
 * enter button opens the friends window and plays a guide sound.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIFriendsEnter : UIWin
{
    /// <summary>
    /// Anchored X positions of the strip; the shown position is also passed to the tween as the
    /// literal 0.
    /// </summary>
    private const float ShowPosX = 0f;
    private const float HidePosX = -100f;

    [SerializeField]
    private Button _btnEnter;
    [SerializeField]
    private UIFriendsEnterHead[] _heads = new UIFriendsEnterHead[3];
    [SerializeField]
    private GameObject _spinsNotice;
    [SerializeField]
    private Transform _enterIcon;

    /// <summary>
    /// Starts true, so if the play UI is already hidden, the first Update sees a mismatch and
    /// slides the strip out.
    /// </summary>
    private bool _visible;
    private RectTransform _trans;

    public bool NoticeVisible
    {
        set
        {
            this._spinsNotice.SetActive(value);
        }
    }

    /// <summary>
    /// Maps effect keys from the manager to spine animation names; keys not in this map are ignored
    /// by PlayEffect.
    /// </summary>
    private Dictionary<string, string> _spineEffect = new Dictionary<string, string>();

    protected override void OnAwake()
    {
        base.OnAwake();
        MonoSingleton<FriendsEnterMgr>.Instance.SetUIReference(this);
        MonoSingleton<FriendsEnterMgr>.Instance.UpdateEntranceNotice();
        this._trans = base.transform as RectTransform;
        this._visible = true;
        this._btnEnter.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnBtnEnterClick));
        this._spineEffect["maxMoney"] = "RoomChatRollMaxMoney";
        this._spineEffect["fire"] = "RoomChatRollAttack";
        this._spineEffect["steal"] = "RoomChatCashKing";
        this._spineEffect["shield"] = "RoomChatRollShield";
        this._spineEffect["beAttack"] = "RoomChatBeAttacked";
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        this._btnEnter.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.OnBtnEnterClick));
    }

    private void Update()
    {
        if (this._spinsNotice.activeSelf)
        {
            // The scale swings between 0.90 (sin = -1) and 1.00 (sin = 1), a full pulse about
            // every 3.14 seconds.
            this._enterIcon.localScale = (Mathf.Sin(Time.time * 2f) / 20f + 0.95f) * Vector3.one;
        }
        // Visibility is polled every frame rather than signalled; a change is applied once,
        // because the handler updates _visible.
        if (this._visible != GameStateMgr.Instance.UIPlayVisible)
        {
            this.OnUIPlayVisibleChanged(GameStateMgr.Instance.UIPlayVisible);
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
    }

    private void OnUIPlayVisibleChanged(bool visible)
    {
        this._visible = visible;
        if (visible)
        {
            MonoSingleton<FriendsEnterMgr>.Instance.UpdateEntranceNotice();
            // Killing the running tween first lets a reversal mid-slide start from the current
            // position instead of fighting the old tween.
            DOTween.Kill(this._trans, false);
            this._trans.DOAnchorPosX(0f, Config.MainUITweenDuration, false);
        }
        else
        {
            DOTween.Kill(this._trans, false);
            this._trans.DOAnchorPosX(HidePosX, Config.MainUITweenDuration, false);
        }
    }

    public void OnHeadChange(int index, FriendsEnterMgr.UserInfo info)
    {
        if (!this.IsIndexLegal(index))
        {
            return;
        }
        this._heads[index].SetInfo(info);
    }

    private bool IsIndexLegal(int index)
    {
        // Rejects negative indexes, indexes past the array (e.g. 3 with three slots) and empty
        // slots.
        return index >= 0 && index < this._heads.Length && this._heads[index] != null;
    }

    private void OnBtnEnterClick()
    {
        CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.none, true));
        GuideAudioPlayer.Instance.PlayActAudio("SendTili.mp3", 0f);
    }

    public void OnUserStatusChanged(FriendsEnterMgr.UserInfo info)
    {
        for (int i = 0; i < this._heads.Length; i++)
        {
            // Every slot holding this uid is updated, not just the first; empty slots are skipped.
            if (this._heads[i] != null && this._heads[i].Uid == info.uid)
            {
                this._heads[i].SetInfo(info);
            }
        }
    }

    public void PlayEffect(int index, string effectKey)
    {
        // Effects are dropped while the strip is slid out, so they are never queued for later.
        if (!this._visible || !this.IsIndexLegal(index))
        {
            return;
        }
        if(this._spineEffect.ContainsKey(effectKey))
            base.StartCoroutine(this._heads[index].PlaySpine(new DynamicSpineConfig(this._spineEffect[effectKey], "Play", false)));
    }

    public void PlayMsg(int index, string msg)
    {
        if (!this.IsIndexLegal(index))
        {
            return;
        }
        this._heads[index].ShowMsg(msg);
    }
}
