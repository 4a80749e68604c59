/// <summary>
/// Holds no-op hooks: Shield leaves defendType as it is, and the other two return their argument
/// unchanged.
/// </summary>
public static class HardCode
{
    public static void Shield(ref AttackDefendType defendType)
    {
    }

    public static bool Editor_RecallOnUnity(bool value)
    {
        return value;
    }

    public static int SelfIslandId(int islandId)
    {
        return islandId;
    }
}
