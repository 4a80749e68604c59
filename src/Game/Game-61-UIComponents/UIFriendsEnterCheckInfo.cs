/*
 * Shows a popup for a head of a player who is not yet a friend. It offers an add-friend request
 * and scales in and out with a 0.3-second tween. It closes on Escape, or on a mouse release once
 * the scale-in has finished. A successful request is reported to FriendsEnterMgr, which marks the
 * user as applied.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIFriendsEnterCheckInfo : MonoBehaviour
{
    [SerializeField]
    private GameObject _gameObjAdd;
    [SerializeField]
    private GameObject _tip;
    [SerializeField]
    private Button _btnAdd;
    [SerializeField]
    private Text _txtAdd;

    private FriendsEnterMgr.UserInfo _info = new FriendsEnterMgr.UserInfo();
    private Transform _trans;
    /// <summary>
    /// True only during the scale-in tween; it keeps a mouse release in that window from closing
    /// the popup.
    /// </summary>
    private bool _showing;

    private void Awake()
    {
        this._trans = base.transform;
        this._gameObjAdd.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnAddClick));
        // Starting hidden at zero scale makes the first Show tween grow from nothing.
        this.Hide(true);
    }

    private void OnAddClick()
    {
        // A request already sent shows a tip and sends nothing again.
        if (MonoSingleton<FriendMgr>.Instance.HasApplyAddFriend(this._info.uid))
        {
            TopTip.Show(Language.GetText("UI.MyFriends.addSended", true), 2f, null);
            return;
        }
        MonoSingleton<FriendMgr>.Instance.ApplyAddFriend(this._info.uid, FriendType.Search, true, true, new Action<bool>(this.OnAddRequestBack), true);
    }

    private void OnAddRequestBack(bool succ)
    {
        if (!succ)
        {
            return;
        }
        // On failure nothing changes, so the button stays available for another attempt.
        MonoSingleton<FriendsEnterMgr>.Instance.FriendStatusChange(this._info.uid, RelationData.inviteStatus.recommendApply);
    }

    public void Show(FriendsEnterMgr.UserInfo info)
    {
        this._info = info;
        this.RefreshPanel();
        base.gameObject.SetActive(true);
        DOTween.Kill(this._trans, false);
        this._showing = true;
        this._trans.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).OnComplete<Tweener>(()=> { this._showing = false; });
    }

    private void RefreshPanel()
    {
        // The add button appears only for recommend or recommendApply, and is locked once applied.
        // Its label reads "apply" only for recommend; every other shown state gets the
        // already-applied text.
        this._gameObjAdd.SetActive(this._info.status == RelationData.inviteStatus.recommend || this._info.status == RelationData.inviteStatus.recommendApply);
        Utils.SetButtonLocked(this._gameObjAdd.GetComponent<Button>(), this._info.status == RelationData.inviteStatus.recommendApply, true);
        this._txtAdd.text = Language.GetText((this._info.status != RelationData.inviteStatus.recommend) ? "RoomChat.Button.HasApplyAdd" : "RoomChat.Button.ApplyAddFriend", true);
        // The tip shows for every user type except Stranger.
        this._tip.SetActive(!(this._info.type == FriendsEnterMgr.UserType.Stranger));
    }

    public void Hide(bool immediately)
    {
        this._showing = false;
        if (immediately)
        {
            base.gameObject.SetActive(false);
            this._trans.localScale = Vector3.zero;
            return;
        }
        DOTween.Kill(this._trans, false);
        this._trans.DOScale(Vector3.zero, 0.3f).OnComplete<Tweener>(()=> { base.gameObject.SetActive(false); });
    }

    private void Update()
    {
        // Escape closes even mid-animation; a mouse release anywhere closes only after the
        // scale-in.
        if ((!this._showing && Input.GetMouseButtonUp(0)) || Input.GetKeyDown(KeyCode.Escape))
        {
            this.Hide(false);
        }
    }
}
