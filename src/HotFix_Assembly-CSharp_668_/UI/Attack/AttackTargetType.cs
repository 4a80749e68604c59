/// <summary>
/// Explicit numeric codes for attack targets; the values are not consecutive.
/// </summary>
public enum AttackTargetType
{
    RANDOM = 0,
    FRIEND = 1,
    EMPTY_ISLAND = 2,
    WANTED = 3,
    FRIEND_CHILD = 5,
    FRIEND_NEED_HELP = 7,
}
