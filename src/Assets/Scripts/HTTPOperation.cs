/*
 * Represents one request as an IEnumerator whose MoveNext is true until isDone, so a coroutine can
 * yield on it while Process, run separately, does the work. Process answers guide URLs through
 * GuideServerNew, or sends a WWW and polls each frame with an optional timeout. It then records
 * the error, marks the operation done, and hands off to HTTP.BeforeCallback or the callback. The
 * JSON is parsed on first request and cached.
 */
using System;
using System.Collections;
using Helper;
using LitJson;
using UnityEngine;

public class HTTPOperation : IEnumerator
{
    private WWWForm _form;
    private byte[] _postData;
    private HTTPCallback _callback;
    private bool _needOverTime;
    private WWW _www;
    private JsonData _jsonData;

    public string url { get; private set; }

    public string error { get; private set; }

    public bool isDone { get; private set; }

    public bool ProcessErrorCodeByDefault { get; set; }

    public object protoData { get; set; }

    public byte[] bytes
    {
        get { return _www != null ? _www.bytes : null; }
    }

    public string text
    {
        get { return _www != null ? _www.text : null; }
    }

    public HTTPOperation(string url, WWWForm form, byte[] postData, HTTPCallback callback, bool needOverTime)
    {
        this.url = url;
        _form = form;
        _postData = postData;
        _callback = callback;
        _needOverTime = needOverTime;
        ProcessErrorCodeByDefault = true;
    }

    public IEnumerator Process()
    {
        if (GuideServerNew.IsGuideRequest(url))
        {
            // No WWW is created, so bytes and text stay null; isDone and the callback come from
            // OnGuideRespond.
            GuideServerNew.Respond(url, _form, OnGuideRespond);
            yield break;
        }

        _www = _postData != null ? HTTPClient.Post(url, _postData) : HTTPClient.Post(url, _form);

        DateTime startTime = DateTime.UtcNow;
        while (!_www.isDone)
        {
            // Compares elapsed wall-clock seconds with Config.DefaultTimeout: with a 10-second
            // limit, once more than 10 seconds pass, error becomes "timeout" and the wait stops.
            if (_needOverTime && (DateTime.UtcNow - startTime).TotalSeconds > Config.DefaultTimeout)
            {
                error = "timeout";
                break;
            }
            yield return null;
        }
        // A timeout keeps its own message; otherwise the WWW error is used, which is null or empty
        // on success.
        if (error == null)
        {
            error = _www.error;
        }
        isDone = true;

        // With the hook set, this class never calls the callback itself; without it, the callback
        // gets parsed JSON and a null proto object only when there is no error.
        if (HTTP.BeforeCallback != null)
        {
            HTTP.BeforeCallback(_callback, this);
        }
        else if (_callback != null && string.IsNullOrEmpty(error))
        {
            _callback(GetJsonData(), null);
        }
    }

    private void OnGuideRespond(JsonData json, object resultObject)
    {
        _jsonData = json;
        protoData = resultObject;
        isDone = true;
        if (_callback != null)
        {
            _callback(json, resultObject);
        }
    }

    public JsonData GetJsonData()
    {
        // A parse failure is logged and leaves _jsonData null, so each later call parses again.
        if (_jsonData == null && _www != null && isDone && string.IsNullOrEmpty(error))
        {
            try
            {
                _jsonData = JsonMapper.ToObject(_www.text);
            }
            catch (Exception e)
            {
                Debug.LogError(url + " bad json: " + e.Message);
            }
        }
        return _jsonData;
    }

    public object GetProtoData()
    {
        return protoData;
    }

    public string GetErrorLog()
    {
        return string.Format("{0} {1}", error, text);
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        return !isDone;
    }

    public void Reset()
    {
    }
}
