/*
 * Fills the overlay for PuzzleFinish and PuzzleOnline: it puts each piece sprite into its frame
 * slot, sets each piece's grey status, and shows the local user's head and name. It then moves,
 * scales and rotates the frame's parent by fixed values for each of the two types; any other type
 * leaves the transform as it was.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 描述：拍照拼图微页面
/// 
/// </summary>
public class PhotoPuzzle : MonoBehaviour
{
    public GameObject frameContainer;
    public HeadImage _headImage;
    public Text _myNameText;

    private ObjectPool puzzlePool;

    private TencentShareType _shareType;

    public void Show(object dataObj,TencentShareType mShareType)
    {
        PuzzleData mPuzzleData = (PuzzleData)dataObj;
        // Must be stored before ShowPuzzle runs, because ShowPuzzle reads it for every piece.
        _shareType = mShareType;
        ShowPuzzle(mPuzzleData);
        _headImage.SetHead(Global.userData.head, Global.userData.headUrl);
        _myNameText.text = Global.userData.nick;
        if(mShareType == TencentShareType.PuzzleFinish)
        {
            frameContainer.transform.parent.localPosition = new Vector3(-77f,52);
            frameContainer.transform.parent.localScale = new Vector3(0.46f,0.46f,0.46f);
            frameContainer.transform.parent.localEulerAngles = new Vector3(0,0,6f);
        }
        else
        {
            if (mShareType == TencentShareType.PuzzleOnline)
            {
                frameContainer.transform.parent.localPosition = new Vector3(-61.9f, 55.4f);
                frameContainer.transform.parent.localScale = new Vector3(0.55f, 0.57f, 0.52f);
                frameContainer.transform.parent.localEulerAngles = new Vector3(0, 0, 13f);
            }
        }
    }

    void ShowPuzzle(PuzzleData mPuzzleData)
    {
        // Null data leaves the pieces untouched, but the head, the name and the frame transform
        // still update afterwards.
        if (mPuzzleData == null) { return;}
        int count = 0;
        bool isOff;
        for (int i = 0; i < mPuzzleData.totalPuzzleList.Count; i++)
        {
            // For PuzzleFinish every piece gets isOff true; otherwise isOff equals isOnFrame[i],
            // so isOnFrame needs at least as many entries as totalPuzzleList.
            if(_shareType == TencentShareType.PuzzleFinish)
            {
                isOff = true;
            }
            else
            {
                if (!mPuzzleData.isOnFrame[i])
                {
                    count++;
                    isOff = false;
                }
                else
                {
                    isOff = true;
                }
            }
            // Index i links the data entry, child i of frameContainer (read through its first
            // child) and puzzleSprites[i], so each of these needs at least totalPuzzleList.Count
            // entries.
            Image image = frameContainer.transform.GetChild(i).GetChild(0).GetComponent<Image>();
            image.sprite = Global.assets.puzzleSprites[i];
            Utils.SetImageGreyStatus(image, isOff);
        }
    }

}
