/// <summary>
/// Raises an EventCenter event by key, passing all extra arguments as one array.
/// </summary>
public static class EventHelper
{
    public static void Trigger(string eventKey, params object[] args)
    {
        EventCenter.Invoke(eventKey, args);
    }
}
