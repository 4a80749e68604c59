public enum EmojiStatus {
    AttackDefend, //受攻击未完成排床
    AttackDamage, //受打击攻击排床，未完成
    AttackDestroy, //被摧毁
    Steal, //被偷
    Help, //求助
}
