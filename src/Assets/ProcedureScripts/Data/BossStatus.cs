public enum BossStatus {
    None,

    Awake,      //醒来

    // 神龙场景
    Weak,       // 虚弱
    Dead,       // 死亡
    Fly,        // 飞行
    Hit_1,      // 受击
    Hit_2,      // 受击
    Hit_3,      // 受击

    // 提示界面
    Sleep,      // 睡眠
    Laugh,      // 大笑
}
