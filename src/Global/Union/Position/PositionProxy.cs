/*
 * Maps a member type to a new position object holding that rank's permissions and display
 * settings. Each call builds a fresh object, so two calls with the same type return distinct
 * instances.
 */
using XLua;

[Hotfix]
public class PositionProxy
{
    private static PositionProxy _instance;
    public static PositionProxy Instance
    {
        get
        {
            _instance = new PositionProxy();
            return _instance;
        }
    }

    public PositionBase SetPosition(UnionMemberType type)
    {
        PositionBase position;
        switch (type)
        {
            case UnionMemberType.Chief:
                position = new ChiefPosition();
                break;
            case UnionMemberType.Deputy:
                position = new DeputyPosition();
                break;
            case UnionMemberType.Elder:
                position = new ElderPosition();
                break;
            case UnionMemberType.Member:
                position = new MemberPosition();
                break;
            // Any type outside the four listed falls back to MemberPosition, the rank with the
            // fewest permissions, so a position is always returned and never null.
            default:
                position = new MemberPosition();
                break;
        }
        return position;
    }
}
