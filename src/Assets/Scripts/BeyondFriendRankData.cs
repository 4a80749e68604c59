/*
 * Holds one entry of a ranking list read from JSON. ParseData copies uid, name, rank, previous
 * rank, picture link and star level from fixed keys, passing 0 or an empty string as each
 * fallback.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Tacticsoft;
using UnityEngine.UI.Extensions;

public class BeyondFriendRankData
{
	public int uid;

	public string nick;

	public string headUrl;

	public int head;

	public int starlevel;

	public int rank;

	public int oldRank;

	public bool isSelf;

	/// <summary>
	/// Leaves head and isSelf untouched, so these must be set outside this method.
	/// </summary>
	public void ParseData(LitJson.JsonData json)
	{
		uid = JsonUtils.GetInt(json, "uid", 0);
		nick = JsonUtils.GetString(json, "name", string.Empty);
		rank = JsonUtils.GetInt(json, "rank", 0);
		oldRank = JsonUtils.GetInt(json, "oldRank", 0);
		headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
		starlevel = JsonUtils.GetInt(json, "star", 0);
	}
}
