/*
 * Callback signatures for group, share, HTTP and WWW results. HTTPBeforRequest takes url and form
 * by ref, so a handler can replace both.
 */
using LitJson;
using UnityEngine;

public delegate void GroupCallback(GroupResult result);

public delegate void HTTPBeforRequest(ref string url, ref WWWForm wwwForm);

public delegate void HTTPBeforeCallback(HTTPCallback callback, HTTPOperation operation);

public delegate void HTTPCallback(JsonData json, object resultObject);

public delegate void ShareCallback(FriendShareResult result);

public delegate void WWWFinishCallback(MyWWW www, bool isTimeout);
