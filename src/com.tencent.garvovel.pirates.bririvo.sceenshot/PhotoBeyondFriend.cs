/*
 * Fills the mFheadImages slots in order from a list of BeyondFriendRankData and hides the slots
 * left over; for example, 3 entries and 5 slots show slots 0 to 2 and hide 3 and 4.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhotoBeyondFriend : MonoBehaviour
{
    public HeadImage[] mFheadImages;

    public void Show(object dataObj)
    {
        List<BeyondFriendRankData> datas = (List<BeyondFriendRankData>)dataObj;
        for (int i = 0; i < mFheadImages.Length; i++)
        {
            if (i < datas.Count)
            {
                mFheadImages[i].gameObject.SetActive(true);
                mFheadImages[i].SetHead(datas[i].head, datas[i].headUrl);
            }
            else
            {
                mFheadImages[i].gameObject.SetActive(false);
            }
        }
    }

}
