public enum DungeonSelfBossStatus {
    None,
    Summoned, //已召唤
    NoSummoned, //未召唤
}
