public enum FriendType {
    NPC,                // NPC
    FBandTencent,       // FB继承好友
    Search,             // 搜索添加的好友
    Nearby,             // 附近好友
    AdvancedSearch,     // 高级搜索添加的好友
    SocialInvite = 11,  // 邀请来的好友，服务器分配编号
    union = 101,        // 联盟成员
}
