/*
 * Every public entry point stores the given callback and then calls it synchronously with a
 * GroupResult whose IsSucc is false. No call reports success.
 */
using XLua;
using LitJson;

/// <summary>
/// 加入腾讯QQ群
/// </summary>
[Hotfix]
public class TencentQQGroup
{
    protected GroupCallback _groupCallBack;

    public void Join(string unionid, string groupId, GroupCallback onGroupResult)
    {
        // Each call overwrites the callback stored by the previous call.
        _groupCallBack = onGroupResult;
        OnGroupResultCallBack();
    }
    public void Create(string unionid, string chatRoomNickName, GroupCallback onGroupResult)
    {
        _groupCallBack = onGroupResult;
        OnGroupResultCallBack();
    }
    public void QueryMeIn(string groupId, GroupCallback onGroupResult)
    {
        _groupCallBack = onGroupResult;
        OnGroupResultCallBack();
    }
    public void Query(string groupId, GroupCallback onGroupResult)
    {
        _groupCallBack = onGroupResult;
        OnGroupResultCallBack();
    }
    public void UnBind(string unionId, string groupName, GroupCallback onGroupResult)
    {
        _groupCallBack = onGroupResult;
        OnGroupResultCallBack();
    }

    private void OnGroupResultCallBack()
    {
        GroupResult result = new GroupResult();
        // The failure flag is set before the callback runs, so callers always receive a failed
        // result.
        result.IsSucc = false;
        // With a null callback, the call finishes without notifying anyone.
        if (_groupCallBack != null)
        {
            _groupCallBack(result);
        }
    }
}
