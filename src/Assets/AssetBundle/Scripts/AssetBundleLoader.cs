/*
 * Defines load operations that a coroutine can yield to wait for an asset bundle. The base
 * enumerator keeps MoveNext true until the subclass reports done. The concrete operation holds the
 * bundle, name, progress and error, all set from outside.
 */
using System.Collections;

using UnityEngine;

public abstract class AssetBundleBaseOperation : IEnumerator
{
    public object Current
    {
        get
        {
            // Nothing is produced per step, so a waiting coroutine gets no value, only the wait.
            return null;
        }
    }

    public bool MoveNext()
    {
        // A coroutine that yields this enumerator keeps waiting while this returns true, so it
        // resumes once isDone turns true.
        return !isDone;
    }

    public void Reset()
    {
    }

    public abstract bool isDone { get; }
}

public class AssetBundleOperation : AssetBundleBaseOperation
{
    protected AssetBundle mAssetBundle;
    protected string mAssetBundleName;
    protected float mProgress;
    protected string mError;


    public AssetBundleOperation(string assetBundleName)
    {
        mAssetBundleName = assetBundleName;
    }

    public AssetBundle assetBundle
    {
        get
        {
            return mAssetBundle;
        }
        set
        {
            mAssetBundle = value;
        }
    }

    public string assetBundleName
    {
        get
        {
            return mAssetBundleName;
        }
    }

    public override bool isDone
    {
        get
        {
            // This is an exact comparison, so the operation finishes only when progress is set to
            // exactly 1f; setting an error alone does not end the wait.
            return mProgress == 1f;
        }
    }

    public string error
    {
        get
        {
            return mError;
        }
        set
        {
            mError = value;
        }
    }

    public float progress
    {
        get
        {
            return mProgress;
        }
        set
        {
            mProgress = value;
        }
    }
}
