/*
 * Keeps one debug component on a persistent GameObject, created with its seven command handlers on
 * the first GetInstance call, and dispatches "@" commands to those handlers. ExcuteCommand strips
 * the "@" and takes the first space-separated word as a case-insensitive keyword. It passes the
 * rest, trimmed, as one argument to the handlers that take one.
 */
using UnityEngine;

public class GameDebuger : MonoBehaviour
{
    public static GameDebuger Instance { get; private set; }

    private GameCommandLog _log;
    private GameCommandFPS _fps;
    private GameCommandLANG _lang;
    private GameCommandCgi _cgi;
    private GameCommandChat _chat;
    private GameCommandNewDay _newDay;
    private GameCommandiOSVerify _iOSVerify;

    public static GameDebuger GetInstance()
    {
        if (Instance == null)
        {
            GameObject go = new GameObject("GameDebuger");
            // Kept across scene loads, so the handlers and their state survive scene changes.
            DontDestroyOnLoad(go);
            Instance = go.AddComponent<GameDebuger>();
            Instance.InitCommands();
        }
        return Instance;
    }

    private void InitCommands()
    {
        _log = new GameCommandLog();
        _fps = new GameCommandFPS();
        _lang = new GameCommandLANG();
        _cgi = new GameCommandCgi();
        _chat = new GameCommandChat();
        _newDay = new GameCommandNewDay();
        _iOSVerify = new GameCommandiOSVerify();
    }

    public void CreateDebugButton()
    {
        InstGameobject("DebugButton", true);
    }

    public GameObject InstGameobject(string name, bool dontDestroyOnLoad)
    {
        // The prefab must exist at Resources/Debug/<name>; otherwise Load returns null and
        // Instantiate throws.
        GameObject go = Instantiate(Resources.Load<GameObject>("Debug/" + name));
        go.name = name;
        if (dontDestroyOnLoad)
        {
            DontDestroyOnLoad(go);
        }
        return go;
    }

    public static void DestroyGo(GameObject go)
    {
        if (go != null)
        {
            Destroy(go);
        }
    }

    public static bool ExcuteCommand(string command)
    {
        if (string.IsNullOrEmpty(command) || !command.StartsWith("@"))
        {
            return false;
        }
        // Runs before the keyword is checked, so even an unknown command such as "@x" creates the
        // debugger object.
        GameDebuger debuger = GetInstance();
        // Splitting into at most two parts keeps spaces inside the argument: "@CGI  a b" gives
        // keyword "CGI" and, after the trim, argument "a b".
        string[] parts = command.Substring(1).Trim().Split(new char[] { ' ' }, 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0].ToUpper())
        {
            case "LOG":
                // Only "@log close" in any letter case closes the logger; any other argument, or
                // none, goes to Handle.
                if (arg.ToLower() == "close")
                {
                    debuger._log.CloseLogger();
                }
                else
                {
                    debuger._log.Handle();
                }
                return true;
            case "FPS":
                debuger._fps.HandleCMD();
                return true;
            case "LANG":
                debuger._lang.HandleCMD();
                return true;
            case "CGI":
                debuger._cgi.Handle(arg);
                return true;
            case "MSG":
                debuger._chat.Handle(arg);
                return true;
            case "NEWDAY":
                debuger._newDay.Handle();
                return true;
            case "IOSVERIFY":
                debuger._iOSVerify.Handle();
                return true;
            default:
                return false;
        }
    }
}
