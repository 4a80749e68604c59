/*
 * Fetches a resource from Unity's Resources folder as a TextAsset, copies its bytes into a buffer,
 * unloads the asset and reports the outcome through onComplete. It is a coroutine that finishes in
 * a single step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class I18NResourceRetriever_ResourcesFolder : IDisposable, II18NResourceRetriever
{
    byte[] _byteBuffer;

    public IEnumerator RetriveResourceByPath(string resourcePath, bool readWriteCache, Action<bool, string, byte[]> onComplete)
    {
        Debug.Log("RetriveResourceByPath From ResourcesFolder:", resourcePath);

        var ta = Resources.Load(resourcePath) as TextAsset;

        if (ta != null)
        {
            Debug.Log("ResourcesFolder retrieve succ:", resourcePath);
            var srcBytes = ta.bytes;
            // The copy is needed because the asset is unloaded right afterwards. Each call
            // replaces the buffer, and Dispose drops it.
            _byteBuffer = new byte[ta.bytes.Length];
            Buffer.BlockCopy(srcBytes, 0, _byteBuffer, 0, srcBytes.Length);

            Resources.UnloadAsset(ta);
            onComplete(true, null, _byteBuffer);
        }
        else
        {
            Debug.LogError("ResourcesFolder retrieve failed:", resourcePath);
            // On failure the callback gets false and null bytes. The string argument is null in
            // both outcomes.
            onComplete(false, null, null);
        }

        yield break;
    }

    public void Dispose()
    {
        _byteBuffer = null;
    }
}
