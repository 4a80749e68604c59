/*
 * Plain result holders passed from share and group operations back to their callers.
 * FriendShareResult carries the share flag, success, request id, raw result and recipients, and
 * UIFindNewIsland reads its IsSucc after sharing. GroupResult carries a group flag, status, open
 * id list, relation and group id.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using XLua;

[Hotfix]
public class FriendShareResult
{
    public ShareResultFlag                                       Flag;
    private bool                                                 isSucc;
    private string                                               requestID;
    private string                                               result;
    private IEnumerable<string> _to;

    public bool IsSucc
    {
        get { return isSucc; }
        set { isSucc = value; }
    }

    public string RequestID
    {
        get { return requestID; }
        set { requestID = value; }
    }

    public string Result
    {
        get { return result; }
        set { result = value; }
    }


    public IEnumerable<string> To
    {
        get { return _to; }
        set { _to = value; }
    }
}


[Hotfix]
public class GroupResult
{
    public GroupResultFlag Flag;
    public int             status;
    public string          openIdList;
    public string          relation;
    private bool           isSucc;
    private string         groupId;

    /// <summary>
    /// The constructor starts both strings as empty rather than null.
    /// </summary>
    public GroupResult()
    {
        openIdList = string.Empty;
        relation   = string.Empty;
    }

    public bool IsSucc
    {
        get { return isSucc; }
        set { isSucc = value; }
    }

    public string GroupId
    {
        get { return groupId; }
        set { groupId = value; }
    }
}
