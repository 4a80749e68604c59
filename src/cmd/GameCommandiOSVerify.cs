/*
 * Each Handle call flips a flag that starts false and copies it into Global.IsAppStoreVerify. The
 * flag is not saved between runs.
 */
using LitJson;
using UnityEngine;


/// <summary>
/// debug指令：模拟appstore审核流程，true为appstore审核，false为无审核正常流程
/// </summary>
public class GameCommandiOSVerify
{
    private bool _openStatus;

    public GameCommandiOSVerify()
    {
    }

    private void UpdateStatus()
    {
        Global.IsAppStoreVerify = _openStatus;
    }

    public void Handle()
    {
        _openStatus = !_openStatus;
        UpdateStatus();
    }
}
