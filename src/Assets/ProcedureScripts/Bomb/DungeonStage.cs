public enum DungeonStage {
    OutOfDungeon, //on island
    NotInBattle, //not attack others boss
    InMyBattle, //attack others boss
    InOthersBattle, //others attack my boss
}
