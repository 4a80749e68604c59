/*
 * Shows a small icon telling which platform a friend comes from. Both SetIcon overloads hide the
 * object for non-platform friends. Otherwise SetupImage shows it and takes the first sprite in
 * Global.assets.friendSrcIcon whose source matches the FriendSrc property.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendSrcIcon : MonoBehaviour
{
    private Image _iconImage;
    private FriendSrcIconSprite.FriendSrc FriendSrc
    {
        get
        {
            // On Tencent, login type 3 maps to QQ and any other login type to WX. Every other
            // platform maps to FB.
            if (Global.platform == Platform.Tencent)
            {
                if (Global.loginType == 3)
                {
                    return FriendSrcIconSprite.FriendSrc.QQ;
                }
                else
                {
                    return FriendSrcIconSprite.FriendSrc.WX;
                }
            }
            return FriendSrcIconSprite.FriendSrc.FB;
        }
    }
    void Awake()
    {
        // The image is cached here, so SetIcon must not be called before Awake has run.
        _iconImage = GetComponent<Image>();
    }

    public void SetIcon(FriendData friend)
    {
        if (!friend.IsType(FriendType.FBandTencent))
        {
            gameObject.SetActive(false);
            return;
        }
        SetupImage();
    }
    public void SetIcon(bool isPlatformFriend)
    {
        if (!isPlatformFriend)
        {
            gameObject.SetActive(false);
            return;
        }
        SetupImage();
    }

    private void SetupImage()
    {
        gameObject.SetActive(true);
        // If no entry matches, the object is still activated but keeps its previous sprite.
        for (int i = 0; i < Global.assets.friendSrcIcon.icons.Length; i++)
        {
            if (Global.assets.friendSrcIcon.icons[i].friendSrc == FriendSrc)
            {
                _iconImage.sprite = Global.assets.friendSrcIcon.icons[i].icon;
                _iconImage.SetNativeSize();
                break;
            }
        }
    }
}
