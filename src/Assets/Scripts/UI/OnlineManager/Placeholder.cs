/// <summary>
/// Two int constants, Name1 = 0 and Name2 = 1, with no behaviour.
/// </summary>
public static class Placeholder
{
    public const int Name1 = 0;
    public const int Name2 = 1;
}
