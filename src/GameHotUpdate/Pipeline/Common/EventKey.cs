/// <summary>
/// Event-name constants, where each value equals its own constant name.
/// </summary>
public static class EventKey
{
    public const string OnWheelDestinyNtf = "OnWheelDestinyNtf";
    public const string OnServerErrorCodeNtf = "OnServerErrorCodeNtf";
}
