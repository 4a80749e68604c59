/*
 * Handles group join, create and query requests by reporting failure at once: every public method
 * ignores the union id and room names, stores the callback, and calls it synchronously with a
 * result whose IsSucc is false.
 */
using UnityEngine;

public class TencentWXGroup
{
	/// <summary>
	/// Holds only the latest callback; each public call overwrites it before reporting.
	/// </summary>
	protected GroupCallback _groupCallBack;

	public TencentWXGroup ()
	{
	}

	public void Join (string unionid, string chatRoomNickName, GroupCallback onGroupResult)
	{
		_groupCallBack = onGroupResult;

		OnGroupResultCallBack ();
	}

	public void Create (string unionid, string chatRoomName, string chatRoomNickName, GroupCallback onGroupResult)
	{
		_groupCallBack = onGroupResult;

		OnGroupResultCallBack ();
	}

	public void QueryMeIn (string unionId, string chatRoomNickName, GroupCallback onGroupResult)
	{
		_groupCallBack = onGroupResult;

		OnGroupResultCallBack ();
	}

	public void Query (string unionId, string chatRoomNickName, GroupCallback onGroupResult)
	{
		_groupCallBack = onGroupResult;

		OnGroupResultCallBack ();
	}

	void OnGroupResultCallBack ()
	{
		GroupResult result = new GroupResult ();
		result.IsSucc = false;
		if (_groupCallBack != null) {
			_groupCallBack (result);
		}

	}
}
