/*
 * Implements the update-service interface with fixed results. A check fills a version record that
 * offers an optional update, then passes it to the caller's callback after half a second. A
 * download only advances DownloadProgress over about twenty seconds, then reports success. Both
 * run as coroutines on this component, and each busy flag clears only when its coroutine ends.
 */
using UnityEngine;
using System;
using System.Collections;

public class FakeUpdateService : MonoBehaviour, UpdateServiceInterface
{
    VersionInfoOfUpdate _versionInfo;
    Action<VersionInfoOfUpdate> _onCheckFinish;

    public bool IsOnCheckingUpdate { get; private set; }

    public bool IsOnDownloading { get; private set; }

    public float DownloadProgress { get; private set; }

    public VersionInfoOfUpdate VersionData
    {
        get
        {
            return _versionInfo;
        }
    }

    public void StartCheckUpdate(Action<VersionInfoOfUpdate> onCheckFinish)
    {
        IsOnCheckingUpdate = true;
        _versionInfo = new VersionInfoOfUpdate();
        _versionInfo.isForce = false;
        _versionInfo.version = "1.3.6";
        _versionInfo.isNeedUpdate = true;
        _versionInfo.newVersionDesc = "From Fake VersionInfo|Fake2";

        // If a second call arrives before the delay ends, it overwrites this callback and the
        // record, so every pending check reports to the newest caller.
        _onCheckFinish = onCheckFinish;

        StartCoroutine(CheckUpdateWorker());
    }

    IEnumerator CheckUpdateWorker()
    {
        yield return new WaitForSeconds(0.5f);

        if (_onCheckFinish != null)
            _onCheckFinish(_versionInfo);

        IsOnCheckingUpdate = false;
    }

    public void StartDownloadNewVersion(Action<bool> onDownloadFinish)
    {
        IsOnDownloading = true;
        DownloadProgress = 0f;
        StartCoroutine(DownloadWorker(onDownloadFinish));
    }

    IEnumerator DownloadWorker(Action<bool> onFinish)
    {
        // Progress is elapsed scaled frame time divided by this total, so after 5 seconds it reads
        // 0.25.
        float akTime = 20f;
        float time = 0;
        while (time <= akTime)
        {
            time += Time.deltaTime;
            DownloadProgress = time / akTime;

            yield return null;
        }

        IsOnDownloading = false;
        if (onFinish != null)
            onFinish(true);
    }
}
