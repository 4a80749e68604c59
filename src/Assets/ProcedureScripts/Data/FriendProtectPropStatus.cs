/// <summary>
/// 好友保护
/// </summary>
public enum FriendProtectPropStatus {
    Normal,             //普通状态
    ProtectedByMe,      //在我的保护下
    ProtectingMe,       //保护我
    ProtectedByOther,   //在其他人保护下
    ProtectingOther,    //保护其他人
}
