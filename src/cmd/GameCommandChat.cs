/*
 * Debug command that injects a given number of fake chat messages into MyChatMgr, one per frame.
 * Messages go to the union room while union chat is active and otherwise to the global room.
 * ProcessMsg builds a message JSON whose ext block carries random profile fields encoded by
 * Utils.EncodeChatData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using pb;


/// <summary>
/// debug指令：发送仮聊天内容
/// </summary>
public class GameCommandChat
{
    public GameCommandChat()
    {
    }

	public void Handle(string cmd)
    {
		//msg [数量]	发送测试聊天内容。
        int num;
        // A null string converts to 0. Non-numeric or out-of-range text throws and is ignored
        // silently, and a count of zero or less sends nothing.
        try
        {
            num = Convert.ToInt32(cmd);
        }
        catch (Exception)
        {
            return;
        }
        // Started through CoroutineProxy because this class is not a MonoBehaviour.
        CoroutineProxy.Start(ThrowMsg(num));
	}

    IEnumerator ThrowMsg(int count)
    {
        for(int i=0; i<count; ++i)
        {
            pb.ChatMsg recv = new pb.ChatMsg();
            // The int upper bound is exclusive, so sender IDs are nine-digit numbers from
            // 100000000 to 999999999.
            recv.SrcUID = UnityEngine.Random.Range(100000000, 1000000000).ToString();
            // Both branches use the room forward type. Only the target room differs.
            if(MyChatMgr.Instance.isUnionChating)
            {
                recv.FType = FORWARD_TYPE.FORWARD_TYPE_ROOM;
                recv.Target = MyChatMgr.Instance.GetRoomId(MyChatMgr.RoomType.Union);
            }
            else
            {
                recv.FType = FORWARD_TYPE.FORWARD_TYPE_ROOM;
                recv.Target = MyChatMgr.Instance.GetRoomId(MyChatMgr.RoomType.Global);
            }
            MyChatMgr.Instance.OnRecvMessage(recv);

            // Yielding null spreads the messages out to one per frame.
            yield return null;
        }
    }

    private string ProcessMsg(string msg)
    {        
        JsonData ext = new JsonData();
        ext["nick"] = "test";
        // The int upper bound is exclusive, so heads run from head/1 to head/9 and stars from 1 to
        // 129.
        ext["headUrl"] = string.Format("head/{0}", UnityEngine.Random.Range(1, 10));
        ext["vip"] = UnityEngine.Random.value > 0.5f;
        ext["star"] = UnityEngine.Random.Range(1, 130);
        ext["sex"] = UnityEngine.Random.value > 0.5f ? "m" : "f";
        ext["recordTime"] = Utils.ConvertUTCDateTimeInt(System.DateTime.Now);

        JsonData da = new JsonData();
        da["msg"] = msg;
        // ext is serialized to JSON and then encoded, while msg stays plain text.
        da["ext"] = Utils.EncodeChatData(ext.ToJson());

        return da.ToJson();
    }
}
