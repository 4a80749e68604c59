/// <summary>
/// Declares an empty static class with no members.
/// </summary>
public static class AdjustEventName
{
}
