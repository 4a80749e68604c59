/// <summary>
/// Holds speed tuning values as mutable statics that start at their defaults. Any code can
/// overwrite them, and RestoreSpeedConfig puts all five back. The defaults are steps of +100 and
/// -100, bounds of 0 and 1000, and -300 for a collision.
/// </summary>
public static class UnionCompetitionFrameConst
{
    private const long DefaultSpeedUpUnit = 100;
    private const long DefaultSpeedDownUnit = -100;
    private const long DefaultSpeedMax = 1000;
    private const long DefaultSpeedMin = 0;
    private const long DefaultCollideSpeedDown = -300;

    public static long SpeedUpUnit = DefaultSpeedUpUnit;
    public static long SpeedDownUnit = DefaultSpeedDownUnit;
    public static long SpeedMax = DefaultSpeedMax;
    public static long SpeedMin = DefaultSpeedMin;
    public static long CollideSpeedDown = DefaultCollideSpeedDown;

    public static void RestoreSpeedConfig()
    {
        SpeedUpUnit = DefaultSpeedUpUnit;
        SpeedDownUnit = DefaultSpeedDownUnit;
        SpeedMax = DefaultSpeedMax;
        SpeedMin = DefaultSpeedMin;
        CollideSpeedDown = DefaultCollideSpeedDown;
    }
}
