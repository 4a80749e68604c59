/*
 * Inspector-filled table pairing each friend source with its sprite, read by FriendSrcIcon through
 * Global.assets.friendSrcIcon.
 */
using UnityEngine;

public class FriendSrcIconSprite : MonoBehaviour
{
    [SerializeField]
    public srcIcon[] icons;
    public enum FriendSrc
    {
        FB,
        QQ,
        WX,
    }
    [System.Serializable]
    public class srcIcon
    {
        public FriendSrc friendSrc;
        public Sprite icon;
    }
}
