/// <summary>
/// Int constants for two mark kinds, with the values 1 and 2.
/// </summary>
public static class AngryBirdRedPointMarkType
{
    public const int SlingshotMsg = 1;
    public const int SlingshotTrade = 2;
}
