/*
 * Sets the head image from the local user's head id and URL.
 */
using UnityEngine;

public class PhotoFindIsland : MonoBehaviour 
{
    public HeadImage mHeadImage;
    
    public void Show()
    {
        mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl);
    }
}
