/*
 * Fills the Destroyed overlay with the local user's head and nick beside the head and nick of the
 * attacked target island; Show casts dataObj to AttackResultData, so the caller must pass that
 * type.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 描述：打爆对方拍照微页面
/// 
/// </summary>
public class PhotoAttack : MonoBehaviour
{
    [SerializeField]
    HeadImage _mHeadImage;
    [SerializeField]
    HeadImage _mFheadImage;
    [SerializeField]
    Text _myName;
    [SerializeField]
    Text _friendName;

    public void Show(object dataObj, TencentShareType shareType)
    {
        AttackResultData mAttackData = (AttackResultData)dataObj;
        _mHeadImage.SetHead(Global.userData.head, Global.userData.headUrl);
        _mFheadImage.SetHead(mAttackData.targetIslandData.head, mAttackData.targetIslandData.headUrl);
        _myName.text = Global.userData.nick;
        _friendName.text = mAttackData.targetIslandData.nick;
    }
}
