/*
 * Declares two static instance fields; this class has no members that set them.
 */
using XLua;

/// <summary>
/// 管理公会的职位
/// </summary>
[Hotfix]
public class UnionPositionController
{
    private static UnionPositionController _instance;
    public static UnionPositionController Instance;
}
