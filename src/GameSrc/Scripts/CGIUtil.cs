/*
 * Shows an on-screen label naming the server environment in use, drawn in black near the top-left
 * corner. Known host:port values map to fixed labels and any other host is shown as written. Awake
 * stores the instance so that UpdateCgiText can refresh the label after the host changes. With no
 * host, the component destroys itself and draws nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGIUtil : MonoBehaviour
{
    private static CGIUtil              s_instance = null;
    /// <summary>
    /// Host strings map to the index chosen by the switch in SetupCgiText.
    /// </summary>
    private static Dictionary<string, int> ServerEnvAction = new Dictionary<string, int>
    {
        {"env.game.example:8600", 0},
        {"env.game.example:8200", 1},
        {"env.game.example:8300", 2},
        {"beta.game.example:8080", 3}
    };

    private string _cgiDisplay = string.Empty;
    private Rect cgiRect = new Rect(0, 20, 100, 50);
    void Awake()
    {
		s_instance = this;
        SetupCgiText();
    }

    public static void UpdateCgiText()
    {
        if (null != s_instance)
            s_instance.SetupCgiText();
    }

    void SetupCgiText()
    {
        string hostAddr;

        hostAddr = GameSettings.Instance.GetInUseServerHost();

        if (string.IsNullOrEmpty(hostAddr))
        {
            // Only this component is destroyed; the GameObject stays.
            GameObject.Destroy(this);
            return;
        }

        int envIndex;
        if (ServerEnvAction.TryGetValue(hostAddr, out envIndex))
        {
            switch (envIndex)
            {
                case 0:
                    _cgiDisplay = "qa环境";
                    break;
                case 1:
                    _cgiDisplay = "qalive环境";
                    break;
                case 2:
                    _cgiDisplay = "apple审核环境";
                    break;
                case 3:
                    _cgiDisplay = "轻测环境";
                    break;
            }
        }
        else
        {
            // An unknown host shows the raw host:port string instead of a label.
            _cgiDisplay = hostAddr;
        }
    }

    void OnGUI()
    {
        GUI.color = Color.black;
        GUI.Label(cgiRect, _cgiDisplay);
    }
}
