/*
 * Starts HTTP requests. Each overload builds an HTTPOperation through CreateOperation and starts
 * its Process coroutine with CoroutineProxy. When showLoading is set, it keeps the loading screen
 * up until the operation finishes. Overloads return either the operation, to yield on or read
 * later, or the Coroutine; SubmitWithoutStop starts it with StartWithoutStop instead.
 */
using System.Collections;
using ProtoBuf;
using UnityEngine;

public class HTTP
{
    /// <summary>
    /// May rewrite url and form by ref before the operation stores them.
    /// </summary>
    public static HTTPBeforRequest BeforeReqeust;

    /// <summary>
    /// When set, HTTPOperation passes the callback and itself here instead of calling the callback
    /// directly.
    /// </summary>
    public static HTTPBeforeCallback BeforeCallback;

    public static HTTPOperation Submit(string url, bool showLoading = false)
    {
        // With no form, HTTPClient builds a plain GET request.
        return Submit(url, null, showLoading);
    }

    public static HTTPOperation Submit(string url, WWWForm form, bool showLoading = false)
    {
        HTTPOperation operation = CreateOperation(url, form, null, null, true);
        CoroutineProxy.Start(operation.Process());
        return Loading(operation, showLoading);
    }

    public static Coroutine Submit(string url, WWWForm form, HTTPCallback callback, bool showLoading = false, bool needOverTime = true)
    {
        HTTPOperation operation = CreateOperation(url, form, null, callback, needOverTime);
        Coroutine coroutine = CoroutineProxy.Start(operation.Process());
        Loading(operation, showLoading);
        return coroutine;
    }

    public static Coroutine SubmitWithoutStop(string url, WWWForm form, HTTPCallback callback, bool showLoading = false, bool needOverTime = true)
    {
        HTTPOperation operation = CreateOperation(url, form, null, callback, needOverTime);
        Coroutine coroutine = CoroutineProxy.StartWithoutStop(operation.Process());
        Loading(operation, showLoading);
        return coroutine;
    }

    public static HTTPOperation SubmitProto(string url, IExtensible request, HTTPCallback callback = null, bool showLoading = false, bool needOverTime = true)
    {
        // Runs before Serialize, so the default fields end up in the posted bytes.
        NetUtils.AddDefaultProtoFields(request);
        HTTPOperation operation = CreateOperation(url, null, ProtocolHelper.Serialize(request), callback, needOverTime);
        CoroutineProxy.Start(operation.Process());
        return Loading(operation, showLoading);
    }

    private static HTTPOperation CreateOperation(string url, WWWForm form, byte[] postData, HTTPCallback callback, bool needOverTime)
    {
        if (BeforeReqeust != null)
        {
            BeforeReqeust(ref url, ref form);
        }
        return new HTTPOperation(url, form, postData, callback, needOverTime);
    }

    private static HTTPOperation Loading(HTTPOperation operation, bool showLoading)
    {
        if (showLoading)
        {
            GameStateUtils.ActiveLoadingUntil(operation);
        }
        return operation;
    }
}
