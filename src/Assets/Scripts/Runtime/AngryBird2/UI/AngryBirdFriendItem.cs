/*
 * A row in the slingshot friend list. SetData casts the row data to AngryBirdFriendItemData, shows
 * the gift icon when the friend can be shot, and labels the button. For an FBandTencent friend
 * with NeedCallback set, OnEnterFriend sends a "recall" quiet message with the friend's platform
 * id. Otherwise it closes the friend panel and enters that friend, with input disabled until
 * EnterFriend finishes.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;


public class AngryBirdFriendItem : FriendsListItem
{
    public Button enterBtn;
    public Text enterBtnText;
    public GameObject giftIcon;
    public GameObject union;
    public FriendSrcIcon _src;
    public Text unionName;
    public Image unionFlag;

    AngryBirdFriendItemData _friendItemData;

    public void Awake()
    {
        enterBtn.onClick.AddListener(OnEnterFriend);
    }

    public override void SetData(IFriendData value)
    {
        base.SetData(value);
        // Any other IFriendData implementation makes this cast throw.
        _friendItemData = (AngryBirdFriendItemData)value;
        _src.SetIcon(_friendItemData.FriendData);
        giftIcon.SetActive(_friendItemData.isCanShot);
        SetUnion(union, unionName,unionFlag);
        // NeedCallback is computed from the current time, so the label chosen here and the action
        // chosen at click time are evaluated separately.
        if (_friendItemData.FriendData.IsType(FriendType.FBandTencent) && _friendItemData.NeedCallback)
            enterBtnText.text = Language.GetText("AngryBird.friend.callbackBtn");
        else
            enterBtnText.text = Language.GetText("AngryBird.friend.enterBtn");
    }

    protected override NickAndIconsUtil.NickInfo GetNickData()
    {
        NickAndIconsUtil.NickInfo showInfo = new NickAndIconsUtil.NickInfo(_data.FriendData.name, 5);
        showInfo.SetVipStatus(_data.FriendData.isVip);
        showInfo.SetSex(_data.FriendData.sex);
        return showInfo;
    }

    void OnEnterFriend()
    {
        if(_friendItemData.FriendData.IsType(FriendType.FBandTencent) && _friendItemData.NeedCallback)
        {
            CSharpSingleton<QuietMgr>.Instance.SendQuiet("recall", _friendItemData.FriendData.platformId);
        }
        else
        {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.AngryBirdFriendPanel);
            // Closing the panel comes first, and input stays blocked until the EnterFriend
            // operation completes.
            GameStateUtils.DisableInputUntil(AngryBirdContext.Instance.EnterFriend(_friendItemData.uid, false));
        }
    }
}
