/// <summary>
/// Camera animation names as constants, copied into callers at compile time.
/// </summary>
public static class CameraAnimationNames {
    public const string BrokeProtect = "BrokeProtect";
}
