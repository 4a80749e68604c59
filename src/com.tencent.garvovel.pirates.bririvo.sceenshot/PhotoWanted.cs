/*
 * Fills the bounty overlays. Both share types show the local user's head and nick first, and the
 * second head and name then depend on the type. Any other type leaves the second head as it was.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 描述：悬赏令分享微页面
/// 
/// </summary>
public class PhotoWanted : MonoBehaviour
{
    public HeadImage _headImage;
    public Text _myNameText;
    public HeadImage _fheadImage;
    public Text _fNameText;
    
    public void Show(TencentShareType shareType,object dataObj)
    {
        _headImage.SetHead(Global.userData.head, Global.userData.headUrl);
        _myNameText.text = Global.userData.nick;
        // For WantedOrder the payload is a PhotoHeadData, and its head, headUrl and name fill the
        // second slot.
        if (shareType == TencentShareType.WantedOrder)
        {
            PhotoHeadData mPhotoHeadData = (PhotoHeadData)dataObj;
            _fheadImage.SetHead(mPhotoHeadData.head, mPhotoHeadData.headUrl);
            _fNameText.text = mPhotoHeadData.name;
        }
        else if(shareType == TencentShareType.WantedIn)
        {
            AttackResultData mAttackResultData = (AttackResultData)dataObj;
            // For WantedIn the payload is an AttackResultData. If wantedSrcUid matches the user's
            // OpenID passed through Utils.ConvertNullString, the second slot repeats the user's
            // own head and nick. Otherwise the friend is looked up by platform id and shown with
            // head id 1 and the friend's URL and name.
            if (mAttackResultData.wantedSrcUid == Utils.ConvertNullString(Global.tencentUserData.OpenID))
            {
                _fheadImage.SetHead(Global.userData.head, Global.userData.headUrl);
                _fNameText.text = Global.userData.nick;
            }
            else
            {
                FriendData mFriendData = MonoSingleton<FriendMgr>.Instance.GetFriendByPlatformId(mAttackResultData.wantedSrcUid);
                _fheadImage.SetHead(1, mFriendData.headUrl);
                _fNameText.text = mFriendData.name;
            }
        }
    }
}
