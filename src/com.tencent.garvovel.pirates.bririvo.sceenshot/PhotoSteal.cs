/*
 * Fills the StealCK overlay from the StealData payload: both heads, both names and the stolen
 * money amount, written with default ToString formatting.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoSteal : MonoBehaviour 
{
    public HeadImage mHeadImage;
    public HeadImage mFheadImage;
    public Text stealNumText;
    public Text myName;
    public Text friendName;
    
    public void Show(object dataObj)
    {
        StealData stealData = (StealData)dataObj;
        mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl);
        mFheadImage.SetHead(stealData.head, stealData.platformHeadUrl);
        stealNumText.text = stealData.money.ToString();
        myName.text = Global.userData.nick;
        friendName.text = stealData.name;
    }
}
