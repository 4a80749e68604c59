/*
 * Debug command that opens a log reporter object and turns Debug logging on. The state is saved
 * under "Debug.Logger". Handle only opens, CloseLogger only closes, and the constructor reopens
 * the reporter if it was on.
 */
using UnityEngine;


/// <summary>
/// [debug] log开启或关闭
/// </summary>
public class GameCommandLog
{
    private bool _openStatus;
    private GameObject _go;

    public GameCommandLog()
    {
        InitStatus();
    }
    private void InitStatus()
    {
        _openStatus = 1 == PlayerPrefs.GetInt("Debug.Logger", 0);
        if (_openStatus)
        {
            CreateReporter();
        }
    }

    private void CreateReporter()
    {
        PlayerPrefs.SetInt("Debug.Logger", 1);
        // In the editor logging stays on regardless. On a device it follows _openStatus, so this
        // line turns it on.
        Debug.enabled = Application.isEditor || _openStatus;

        _go = GameDebuger.Instance.InstGameobject("Reporter", true);
    }

    public void Handle()
    {
        //先置状态，再显示小窗
        if (!_openStatus)
        {
            _openStatus = true;
            CreateReporter();
        }
    }

    public void CloseLogger()
    {
        if (!_openStatus) return;

        // The flag is cleared first so the next Debug.enabled line turns logging off outside the
        // editor.
        _openStatus = false;

        PlayerPrefs.SetInt("Debug.Logger", 0);
        Debug.enabled = Application.isEditor || _openStatus;

        GameDebuger.DestroyGo(_go);
    }
}
