/*
 * Wraps the GCloud Dolphin program update in two callback-driven phases. StartCheckUpdate creates
 * the native object and starts a check, and the SDK's callbacks on this component fill
 * VersionData, track progress and end each phase. StartDownloadNewVersion reuses that native
 * object, so it needs an earlier StartCheckUpdate. The IsOn flags mark the running phase, an error
 * message ends whichever phase is running, and Instance holds the component created last until it
 * is destroyed.
 */
using System;
using GCloud.Dolphin;
using UnityEngine;

public class DolphinUpdateService : MonoBehaviour, UpdateServiceInterface, DolphinCallBackInterface
{
    public static DolphinUpdateService Instance { get; private set; }

    private DolphinNative _dolphin;
    private Action<VersionInfoOfUpdate> _onCheckFinish;
    private Action<bool> _onDownloadFinish;

    public bool IsOnCheckingUpdate { get; private set; }

    public bool IsOnDownloading { get; private set; }

    public float DownloadProgress { get; private set; }

    public VersionInfoOfUpdate VersionData { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void StartCheckUpdate(Action<VersionInfoOfUpdate> onCheckFinish)
    {
        _onCheckFinish = onCheckFinish;
        IsOnCheckingUpdate = true;
        // Each check builds a new native object, replacing the previous one.
        _dolphin = new DolphinNative(UpdateInitType.UpdateInitType_OnlyProgram, string.Empty);
        _dolphin.CheckAppUpdate(this);
    }

    public void StartDownloadNewVersion(Action<bool> onDownloadFinish)
    {
        _onDownloadFinish = onDownloadFinish;
        IsOnDownloading = true;
        DownloadProgress = 0f;
        _dolphin.StartUpdate(this);
    }

    private void FinishCheck()
    {
        IsOnCheckingUpdate = false;
        if (_onCheckFinish != null)
        {
            _onCheckFinish(VersionData);
        }
    }

    private void FinishDownload(bool isSuccess)
    {
        IsOnDownloading = false;
        if (_onDownloadFinish != null)
        {
            _onDownloadFinish(isSuccess);
        }
    }

    public void OnNoticeNewVersionInfo(NewVersionInfo newVersionInfo)
    {
        VersionData = new VersionInfoOfUpdate();
        VersionData.version = newVersionInfo.versionStr;
        VersionData.isForce = newVersionInfo.isForce;
        // isNeedUpdate is the inverse of the SDK's is-newest flag.
        VersionData.isNeedUpdate = !newVersionInfo.isCurrentNewest;
        FinishCheck();
    }

    public void OnUpdateProgressInfo(string msg, uint nowSize, uint totalSize, bool isDownloading)
    {
        // Guards a zero total: 512 of 2048 gives 0.25.
        DownloadProgress = totalSize > 0 ? (float)nowSize / totalSize : 0f;
    }

    public void OnUpdateMessageBoxInfo(string msg, MessageBoxType msgBoxType, bool isError, uint errorCode)
    {
        // Messages that aren't errors change no state.
        if (!isError)
        {
            return;
        }
        Debug.LogError("DolphinUpdateService:", msg, errorCode);
        if (IsOnCheckingUpdate)
        {
            // The check callback fires on error too, with VersionData as last set, which is null
            // before any version notice.
            FinishCheck();
        }
        if (IsOnDownloading)
        {
            FinishDownload(false);
        }
    }

    public void OnNoticeInstallApk(string apkPath)
    {
    }

    public void OnNoticeUpdateSuccess()
    {
        // Progress is set to 1 so readers see completion even if the last report was below the
        // total.
        DownloadProgress = 1f;
        FinishDownload(true);
    }

    public void OnNoticeChangeSourceVersion(string newVersionStr)
    {
    }

    public void OnNoticeFirstExtractSuccess()
    {
    }
}
