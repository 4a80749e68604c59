/*
 * Shows the local user's head and nick; Show takes no data and reads only Global.userData.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 描述：海盗联盟奖杯获得分享微页面
/// 
/// </summary>
public class PhotoUnionReward : MonoBehaviour
{
    [SerializeField]
    public HeadImage mHeadImage;
    [SerializeField]
    public Text mNameText;

    public void Show()
    {
        mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl);
        mNameText.text = Global.userData.nick;
    }
}
