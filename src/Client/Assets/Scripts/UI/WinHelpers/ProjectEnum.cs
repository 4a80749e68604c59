/// <summary>
/// Nests eLoginType, whose single member Default equals LoginType.Guest.
/// </summary>
public class ProjectEnum
{
    public enum eLoginType
    {
        Default = LoginType.Guest,
    }
}
