/*
 * Debug command that switches the server host. The constructor restores a custom host saved under
 * "Debug.Cgi". Handle resolves a host from the command. SaveCGISetting applies the host to
 * GameSettings, updates Global.CgiBaseUrl, saves or deletes the key, and then quits the game.
 */
using UnityEngine;


public class GameCommandCgi
{
    public GameCommandCgi()
    {
        Load();
    }

    /// <summary>
    /// Stays null until Load finds the key or a host is saved.
    /// </summary>
    public string CurHost { get; private set; }

    public bool IsSetCgi()
    {
        return PlayerPrefs.HasKey("Debug.Cgi");
    }

    public static string CustomHostOfLocalCache
    {
        get
        {
            return PlayerPrefs.GetString("Debug.Cgi", string.Empty);
        }
    }

    public void Load()
    {
        if (IsSetCgi())
        {
            CurHost = CustomHostOfLocalCache;
        }
    }

    private void SaveCGISetting(string host)
    {
        CurHost = host;
        // GameSettings is updated before GetServerUrl is read, so the base URL reflects the new
        // host.
        GameSettings.Instance.SetCustomServerHost(CurHost);

        Global.CgiBaseUrl = GameSettings.Instance.GetServerUrl();
        CGIUtil.UpdateCgiText();

        // An empty host deletes the key, so IsSetCgi returns false on the next launch.
        if (string.IsNullOrEmpty(host))
        {
            PlayerPrefs.DeleteKey("Debug.Cgi");
        }
        else
        {
            PlayerPrefs.SetString("Debug.Cgi", CurHost);
        }
        PlayerPrefs.Save();

        Utils.QuitGame();
    }

    public void Handle(string cmd)
    {
        if (string.IsNullOrEmpty(cmd))
        {
            return;
        }

        // "reset" is matched case-insensitively and does nothing when no custom host is set.
        if (cmd.ToLower() == "reset")
        {
            if (string.IsNullOrEmpty(CurHost))
            {
                return;
            }

            SaveCGISetting(string.Empty);
            return;
        }

        string inputToLower = cmd.ToLower();

        string newHost = string.Empty;
        // Splits on single spaces. "test 2" gives target "test" and target2 "2", while a double
        // space leaves target2 empty.
        string[] inputs = inputToLower.Split(' ');
        string target = inputs[0].Trim().ToLower();
        string target2 = ((inputs.Length < 2) ? string.Empty : inputs[1]);

        // The custom form works only outside the release environment. In release, "custom" is
        // handed to ServerHostConfig like any other target.
        if ((target == "custom") && !GameSettings.Instance.IsReleaseEnv)
        {
            newHost = target2;
        }
        else
        {
            newHost = ServerHostConfig.GetHost(target, target2);
        }

        // An unresolved host, or one equal to the current host, saves nothing and does not quit.
        if (string.IsNullOrEmpty(newHost) || newHost == CurHost)
        {
            return;
        }

        SaveCGISetting(newHost);
    }
}
