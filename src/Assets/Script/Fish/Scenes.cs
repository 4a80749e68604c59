/// <summary>
/// Scene indices 0 to 2, with name strings given only for Login and Main.
/// </summary>
public class Scenes
{
    public const int Start = 0;
    public const int Login = 1;
    public const string LoginSceneName = "Login";
    public const int Main = 2;
    public const string MainSceneName = "Main";
}
