/// <summary>
/// Chat extra kinds; None is 0, the default value of an unset field.
/// </summary>
public enum ExtraChatType {
    None,
    UnionGroup,
    DungeonHelp,
    BombHelp,
    UnionRecruit,
}
