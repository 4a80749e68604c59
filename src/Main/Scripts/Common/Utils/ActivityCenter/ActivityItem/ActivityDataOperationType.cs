/// <summary>
/// Kinds of operation an activity item's data can name, with 0 for none.
/// </summary>
public enum ActivityDataOperationType
{
    None = 0,
    Jump = 1,
    Drop = 2,
    URL = 3,
}
