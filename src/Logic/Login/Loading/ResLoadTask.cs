/*
 * Holds a success flag with an optional result object, and combines five loading stages into one
 * 0..1 progress. Each stage stores its own 0..1 fraction, CurProgress weighs them, and a dirty
 * flag records changes until the caller resets it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CoroutineResult
{
    public bool result = false;
    public object resultObject = null;

    public void SetResult(bool isSuccess, object retObj = null)
    {
        result = isSuccess;
        resultObject = retObj;
    }

    public void Reset()
    {
        result = false;
        resultObject = null;
    }
}

public class GameLoadingProgress
{
    public const int Scene = 0;
    public const int Initialize = 1;
    public const int Login = 2;
    public const int AssetBundle = 3;
    public const int AssetBundleInitialize = 4;

    /// <summary>
    /// The weights total 1.0, so all stages at 1 give 1. For example, Scene and Initialize done
    /// with Login half done give 0.15 + 0.15 + 0.1 = 0.4.
    /// </summary>
    private Dictionary<int, float> _subProgressWeightDict = new Dictionary<int, float>()
    {
        {Scene, 0.15f},
        {Initialize, 0.15f},
        {Login, 0.2f},
        {AssetBundle, 0.3f},
        {AssetBundleInitialize, 0.2f},
    };

    private Dictionary<int, float> _subProgressDict = new Dictionary<int, float>()
    {
        {Scene, 0f},
        {Initialize, 0f},
        {Login, 0f},
        {AssetBundle, 0f},
        {AssetBundleInitialize, 0f},
    };

    private bool _isAnyUpdate = false;
    public bool IsAnyUpdate
    {
        get { return _isAnyUpdate; }
    }

    public float CurProgress
    {
        get
        {
            float progress = 0f;
            // The loop relies on stage ids running from 0 to AssetBundleInitialize without gaps.
            for (int i = 0; i <= AssetBundleInitialize; ++i)
            {
                progress += _subProgressDict[i]*_subProgressWeightDict[i];
            }

            return Mathf.Clamp01(progress);
        }
    }

    public void ResetUpdateFlag()
    {
        _isAnyUpdate = false;
    }

    public void SetSubProgress(int subType, float progress)
    {
        // An unchanged value leaves the dirty flag alone, and an unknown subType throws from the
        // dictionary.
        if (Mathf.Approximately(_subProgressDict[subType], progress))
        {
            return;
        }

        _subProgressDict[subType] = Mathf.Clamp(progress, 0f, 1f);
        _isAnyUpdate = true;
    }
}
