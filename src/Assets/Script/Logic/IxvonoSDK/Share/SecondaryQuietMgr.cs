/*
 * A singleton whose ShowQuietList accepts a message type and a friend list and does nothing with
 * them.
 */
using System.Collections.Generic;
using IxvonoSDK;

/// <summary>
/// 二次静默消息管理
/// </summary>
public class SecondaryQuietMgr : CSharpSingleton<SecondaryQuietMgr>
{
    public void ShowQuietList(string quietType, List<FriendData> friendList)
    { }
}
