/*
 * Coroutine that fetches the friend list with retries, rebuilds the friend dictionary from the
 * reply and raises OnRefreshFriendList.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public partial class FriendMgr
{
	public IEnumerator RequestFriendBaseData(float delay)
	{
		// Skipped while a request is already in flight, or once an earlier round has failed.
		if (this._isRequestingFriendList || this._requestBadNet)
		{
			yield break;
		}
		this._isRequestingFriendList = true;
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		JsonData json = null;
		for (int i = 0; i < this.MaxRetryRequestTimes; i++)
		{
			HTTPOperation operation = HTTP.Submit("relation/list/", false);
			yield return operation;
			json = operation.GetJsonData();
			// A reply counts only if it parses and its ret is 0; otherwise the next try runs.
			if (json != null && JsonUtils.GetRequestRet(json) == 0)
			{
				break;
			}
			json = null;
		}
		this._isRequestingFriendList = false;
		if (json == null)
		{
			// Every try failed: later calls are blocked, and a RequestSuccess listener is added.
			this._requestBadNet = true;
			EventCenter.AddListener("RequestSuccess", new UnityAction<object>(this.OnReconnectionSuccess));
			yield break;
		}
		// The list is cleared only after a good reply, so a failed fetch keeps the old friends.
		this._friendDict.Clear();
		this.FormatNpcData();
		foreach (JsonData item in JsonUtils.GetArray(json, "list"))
		{
			FriendData friendData = new FriendData(item);
			this._friendDict[friendData.uid] = friendData;
		}
		this.IsFriendDataBack = true;
		EventCenter.Invoke("OnRefreshFriendList", null);
	}
}
