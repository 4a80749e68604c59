/// <summary>
/// String constants used as event names, each value equal to its identifier.
/// </summary>
public static class EventId
{
    public const string WindowChange = "WindowChange";
    public const string CloseWindow = "CloseWindow";
    public const string DungeonGetAssistReward = "DungeonGetAssistReward";
}
