/// <summary>
/// Bomb state enums. Safe and Danger alias LongTimeToBoom and ShortTimeToBoom, and Boom and Cut
/// alias CutWrong and CutRight. BombMsgType is internal and starts at 1.
/// </summary>
public enum BombStatus {
    None,
    LongTimeToBoom, //炸弹上面的描述信息
    ShortTimeToBoom, //炸弹上面的描述信息
    Booming, //炸弹上右下方的爆炸效果
    Defusing, //炸弹上方提示范围
    Safe = LongTimeToBoom,
    Danger = ShortTimeToBoom,
}

public enum BombLineStatus {
    NotCut,
    CutWrong,
    CutRight,
    Boom = CutWrong,
    Cut = CutRight,
}

enum BombMsgType {
    BombBoom_Attacker = 1,
    BoomReward_Attacker = 2, //提示获得奖励
    BombUp_Victim = 3,
    BombBoom_Victim = 4,
    BombDefuse_Attacker = 5,
    BombDefuse_Victim = 6,
}

public enum BombDefuseStatus {
    CutWrong,
    CutBoom,
    CutRight,
    None,
}
