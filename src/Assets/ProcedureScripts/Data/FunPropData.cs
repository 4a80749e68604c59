public enum FunPropType {
    //功能
    Mercy, //仁慈术
    Police, //举报巫术
    Protect, //转移巫术
}
public enum FunPropStatus {
    None,
    NotInUse, //未使用
    Using, //使用
    BeUsed, //被使用
    Unavailable, //已过期
}
