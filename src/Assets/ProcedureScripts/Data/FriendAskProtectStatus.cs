/// <summary>
/// 好友 *我的身份 互相请求保护状态*他的身份
/// </summary>
public enum FriendAskProtectStatus {
    None,               //无请求保护
    AskHisProtect,      //他求我保护
    AskMyProtect,       //我求他保护
    AskEachOther,       //互求保护
}
