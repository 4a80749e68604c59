/*
 * Debug command that toggles an FPS display object. The on/off state is saved under "Debug.FPS",
 * and the constructor reopens the display if it was on.
 */
using UnityEngine;


/// <summary>
/// [debug] fps开启或关闭
/// </summary>
public class GameCommandFPS
{
    private bool _openStatus;

    private GameObject _go;

    public GameCommandFPS()
    {
        InitStatus();
    }

    private void InitStatus()
    {
        _openStatus = 1 == PlayerPrefs.GetInt("Debug.FPS", 0);
        if (_openStatus)
        {
            DisplayFPS();
        }
    }

    private void DisplayFPS()
    {
        PlayerPrefs.SetInt("Debug.FPS", 1);
        // _go keeps the instance so HideFPS can destroy it.
        _go = GameDebuger.Instance.InstGameobject("FPSDisplay", true);
    }

    public void HandleCMD()
    {
        if (_openStatus)
        {
            HideFPS();
        }
        else
        {
            DisplayFPS();
        }

        // The flag flips after the call because HideFPS returns early unless _openStatus is still
        // true.
        _openStatus = !_openStatus;
    }

    private void HideFPS()
    {
        if (!_openStatus) return;

        PlayerPrefs.SetInt("Debug.FPS", 0);
        GameDebuger.DestroyGo(_go);
    }
}
