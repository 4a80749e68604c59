/// <summary>
/// An empty static class with no members to call.
/// </summary>
public static class XLuaHotfixHelper
{
}
