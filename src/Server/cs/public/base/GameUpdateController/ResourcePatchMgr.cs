/*
 * Downloads a list of patches into a "patch" folder under the persistent data path, naming each
 * file by its md5 and skipping files already present, then drops the cached loader and calls
 * onComplete. Load lazily opens every file in that folder as a bundle and returns the named
 * TextAsset. A failed download leaves no file, so a later run retries it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ResourcePatchMgr : MonoSingleton<ResourcePatchMgr>
{
    private PatchBundleLoader _loader;
    private int _downloadedCount;

    public int TotalDownloadCount { get; private set; }

    public float PatchDownloadProgress
    {
        // A zero total gives 0 instead of dividing by zero; with 3 of 4 entries handled, progress
        // is 0.75.
        get { return TotalDownloadCount > 0 ? (float)_downloadedCount / TotalDownloadCount : 0f; }
    }

    private static string PatchFolder
    {
        get { return Path.Combine(Application.persistentDataPath, "patch"); }
    }

    private static string GetPatchPath(string md5)
    {
        return Path.Combine(PatchFolder, md5);
    }

    public bool IsPatchDownloaded(string md5)
    {
        return File.Exists(GetPatchPath(md5));
    }

    public void DownloadPatchList(List<ResourcePatchNode> patchList, Action onComplete)
    {
        StartCoroutine(DownloadPatches(patchList, onComplete));
    }

    private IEnumerator DownloadPatches(List<ResourcePatchNode> patchList, Action onComplete)
    {
        // CreateDirectory does nothing if the folder already exists, so repeated runs need no
        // check.
        Directory.CreateDirectory(PatchFolder);
        TotalDownloadCount = patchList.Count;
        _downloadedCount = 0;
        foreach (ResourcePatchNode node in patchList)
        {
            if (!IsPatchDownloaded(node.md5))
            {
                WWW www = new WWW(node.url);
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    File.WriteAllBytes(GetPatchPath(node.md5), www.bytes);
                }
                else
                {
                    Debug.LogError("Download patch fail: " + node.url + " " + www.error);
                }
            }
            // Counted even when skipped or failed, so progress still reaches 1 after errors.
            _downloadedCount++;
        }
        // Unloading and clearing the loader makes the next Load rescan the folder and see newly
        // written patches.
        if (_loader != null)
        {
            _loader.Unload();
        }
        _loader = null;
        onComplete();
    }

    public object Load(string name)
    {
        if (_loader == null)
        {
            _loader = new PatchBundleLoader();
            if (Directory.Exists(PatchFolder))
            {
                foreach (string path in Directory.GetFiles(PatchFolder))
                {
                    _loader.Add(path);
                }
            }
        }
        return _loader.Load<TextAsset>(name);
    }
}
