/*
 * Debug command that toggles a language selector object. The on/off state is saved under
 * "Debug.LanguageSelector", and the constructor reopens the selector if it was on.
 */
using UnityEngine;


/// <summary>
/// [debug] language选择器开启或关闭
/// </summary>
public class GameCommandLANG
{
    private bool _openStatus;

    private GameObject _go;

    public GameCommandLANG()
    {
        InitStatus();
    }

    private void InitStatus()
    {
        _openStatus = 1 == PlayerPrefs.GetInt("Debug.LanguageSelector", 0);
        if (_openStatus)
        {
            DisplaySelector();
        }
    }

    private void DisplaySelector()
    {
        PlayerPrefs.SetInt("Debug.LanguageSelector", 1);
        // _go keeps the instance so HideSelector can destroy it.
        _go = GameDebuger.Instance.InstGameobject("LanguageSelector", true);
    }

    public void HandleCMD()
    {
        if (_openStatus)
        {
            HideSelector();
        }
        else
        {
            DisplaySelector();
        }

        // The flag flips after the call because HideSelector returns early unless _openStatus is
        // still true.
        _openStatus = !_openStatus;
    }

    public void HideSelector()
    {
        // Does nothing when already closed. Only HandleCMD changes _openStatus.
        if (!_openStatus) return;

        PlayerPrefs.SetInt("Debug.LanguageSelector", 0);
        GameDebuger.DestroyGo(_go);
    }
}
