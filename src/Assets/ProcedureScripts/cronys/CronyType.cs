public enum CronyType {
    Normal = 1,
    Dungeon = 2,    // 神龙岛
    AngryBird = 3,  // 愤怒的小鸟
}
