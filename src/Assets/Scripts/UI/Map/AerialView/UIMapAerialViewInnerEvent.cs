/// <summary>
/// Event name constants used inside the aerial view; IslandClick carries an island id.
/// </summary>
public class UIMapAerialViewInnerEvent
{
    public const string IslandClick = "IslandClick";
}
