/// <summary>
/// A mutable pair of 64-bit integer coordinates whose default value is x = 0, y = 0.
/// </summary>
public struct LongPoint
{
    public long x;
    public long y;
}
