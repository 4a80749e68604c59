/// <summary>
/// Result code enum whose single member, Succ, is zero.
/// </summary>
public enum RetCode
{
    Succ = 0,
}
