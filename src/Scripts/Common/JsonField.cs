/// <summary>
/// JSON key names kept as string constants.
/// </summary>
public static class JsonField
{
    public const string Data = "data";
    public const string TiLi = "tili";
    public const string Energy = "energy";
}
