/*
 * Always shows the local user's head and nick. For KillBoss it hides the parent of the friend
 * head; for any other type, such as HelpKillBoss, it shows the headUrl and name from
 * Global.currentFriendsHeadData.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoBoss : MonoBehaviour 
{
    public HeadImage mHeadImage;
    public HeadImage fHeadImage;
    public Text mNameText;
    public Text mDamageName;

    public void Show(TencentShareType shareType)
    {
        mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl);
        mNameText.text = Global.userData.nick;
        if (shareType == TencentShareType.KillBoss)
        {
            fHeadImage.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            fHeadImage.transform.parent.gameObject.SetActive(true);
            fHeadImage.SetHead(Global.currentFriendsHeadData.headUrl);
            mDamageName.text = Global.currentFriendsHeadData.name;
        }
    }
}
