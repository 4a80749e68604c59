/*
 * Shows the reward bubble only when ActivityCenterMgr reports the "fightFriend" activity as shown
 * and attack info is loaded. The check runs once in Awake, so later changes do not update it.
 */
using UnityEngine;

public class AttackFriendRewardBubble : MonoBehaviour
{
    [SerializeField]
    GameObject _bubbleObj;

    public AttackFriendRewardBubble()
    {
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor(this);
        }
    }

    private void Awake()
    {
        if(__Hitfix0_Awake!= null) {
             __Hitfix0_Awake(this);return;
        }
        _bubbleObj.gameObject.SetActive(MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("fightFriend") && AttackController.Instance.attackInfoData != null);
    }
    private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Awake;
}
