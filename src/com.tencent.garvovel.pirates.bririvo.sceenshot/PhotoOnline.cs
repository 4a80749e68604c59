/*
 * Sets the head image from the local user's head id and URL.
 */
using UnityEngine;

public class PhotoOnline : MonoBehaviour {

    public HeadImage mHeadImage;
    
    public void Show(object dataObj)
    {
        mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl);
    }
}
