/// <summary>
/// Holds two event-name constants; each value equals its constant's name.
/// </summary>
public static class EEvents
{
    public const string SpinTheWheel = "SpinTheWheel";
    public const string RefreshWheelPower = "RefreshWheelPower";
}
