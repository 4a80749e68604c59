/*
 * Keeps a chat WebSocket connection, frames protobuf requests and turns server responses into
 * callbacks. The socket is built lazily on first use with its handlers attached. Once it opens, a
 * coroutine sends a login request carrying the user id and the secret key. Each incoming binary
 * frame is split into a header, whose command picks the handler, and a body that is passed to the
 * matching callback. A separate Heartbeat coroutine, which a caller must start, pings every 15
 * seconds and rebuilds the connection when the socket is gone or closed.
 */
using UnityEngine;
using System;
using System.Collections;

using BestHTTP;
using BestHTTP.WebSocket;

using pb;

public class MyChatSocket
{
    private const string tag = "[MyChatSocket]";

    /// <summary>
    /// Created on demand by Socket and set back to null by Disconnect, so the next access builds a
    /// fresh socket with its handlers attached.
    /// </summary>
    private WebSocket _socket;

    private string _url;
    private string _secretKey;

    public Action onDisconnect;

    /// <summary>
    /// Receives true when the login response header code is 0.
    /// </summary>
    public Action<bool> onChatLogin;

    /// <summary>
    /// Fed every message from receive responses and also from send responses, so a sender's own
    /// messages arrive here too.
    /// </summary>
    public Action<pb.ChatMsg> onRecvMsg;

    public Action<String> onJoinRoom;

    public Action<String> onLeaveRoom;

    public MyChatSocket(string url,string secretKey)
    {
        _url = url;
        _secretKey = secretKey;
    }

    /// <summary>
    /// The first access after construction or Disconnect creates the socket from _url and hooks up
    /// its event handlers; later accesses return the same instance.
    /// </summary>
    WebSocket Socket
    {
        get
        {
            if (_socket == null)
            {
                _socket = new WebSocket(new Uri(_url));
                _socket.OnOpen = OnOpen;
                _socket.OnClosed = OnClosed;
                _socket.OnError = OnError;
                _socket.OnErrorDesc = OnErrorDesc;
                _socket.OnBinary = OnBinary;
            }
            return _socket;
        }
    }

    string SendUid
    {
        get
        {
            if (Utils.IsEditor)
            {
                return Global.userData.uid.ToString();
            }
            else
            {
                return Global.userData.uid.ToString();
            }
        }
    }

    public void Connect()
    {
        Socket.Open();
    }

    public void Disconnect()
    {
        if (_socket != null)
        {
            _socket.Close();
            _socket = null;
        }
    }

    /// <summary>
    /// Runs when the socket opens and again on a reconnect response; the login is sent only while
    /// the socket reports open.
    /// </summary>
    private void OnOpen(WebSocket socket)
    {
        Log("OnOpen", socket.IsOpen);
        if (socket.IsOpen)
            CoroutineProxy.Start(Login());
    }

    public IEnumerator Login(float delay = 0)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);

        LoginReq req = new LoginReq();
        req.UID = SendUid;
        req.Key = _secretKey;
        Log("send", SERVER_CMD.LOGIC_CMD_LOGIN_REQ);
        Socket.Send(Encode(SERVER_CMD.LOGIC_CMD_LOGIN_REQ, ProtocolHelper.Serialize(req)));
    }

    private void OnClosed(WebSocket socket, UInt16 code, String message)
    {
        Log("void OnClosed(WebSocket socket, ushort code, string message)",message);
    }

    private void OnError(WebSocket socket, System.Exception ex)
    {
        Log("void OnError(WebSocket socket, Exception ex)",ex.Message);
    }

    private void OnErrorDesc(WebSocket socket, System.String reson)
    {
        Log("void OnErrorDesc(WebSocket socket, string reson)",reson);
    }

    private void OnBinary(WebSocket webSocket, byte[] data)
    {
        // A frame needs at least 8 bytes: a 4-byte total length, which is not read here, then a
        // 4-byte big-endian header length.
        if (data == null || data.Length < 8)
        {
            Log("OnBinary", "frame too short");
            return;
        }

        // Assembles the header length big-endian from bytes 4 to 7; a leading byte of 0x80 or more
        // makes it negative, which the check below rejects.
        int headLen = 0;
        headLen = (headLen | ((int)data[4])<<24);
        headLen = (headLen | ((int)data[5])<<16);
        headLen = (headLen | ((int)data[6])<<8);
        headLen = (headLen | ((int)data[7]));

        // The header must fit in the bytes after the 8-byte prefix, so the body length computed
        // below can't go negative.
        if (headLen < 0 || headLen > data.Length - 8)
        {
            Log("OnBinary", "invalid head length", headLen);
            return;
        }

        byte[] headData = new byte[headLen];
        Buffer.BlockCopy(data, 8, headData, 0, headLen);

        PacketHead head = ProtocolHelper.Deserialize<PacketHead>(headData);

        // Everything after the header is the body; for example, a 38-byte frame with header length
        // 10 leaves 20 body bytes at offset 18.
        int bodyLen = data.Length - headLen - 8;
        byte[] body = new byte[bodyLen];
        Buffer.BlockCopy(data, 8+headLen, body, 0, bodyLen);
        Log("OnBinary", (SERVER_CMD)head.Cmd);

        switch ((SERVER_CMD)head.Cmd)
        {
            // A reconnect response is handled the same way as a newly opened socket, so the client
            // logs in again.
            case SERVER_CMD.LOGIC_CMD_RECONNECT_RSP:
                OnOpen(webSocket);
                break;
            case SERVER_CMD.LOGIC_CMD_LOGIN_RSP:
                if (onChatLogin != null)
                {
                    LoginRsp rsp = ProtocolHelper.Deserialize<LoginRsp>(body);
                    onChatLogin(rsp.Head.Code==0);
                }
                break;
            case SERVER_CMD.LOGIC_CMD_ENTER_ROOM_RSP:
                if (onJoinRoom != null)
                {
                    EnterRoomRsp rsp = ProtocolHelper.Deserialize<EnterRoomRsp>(body);
                    onJoinRoom(rsp.RID);
                }
                break;
            case SERVER_CMD.LOGIC_CMD_LEAVE_ROOM_RSP:
                if (onLeaveRoom != null)
                {
                    LeaveRoomRsp rsp = ProtocolHelper.Deserialize<LeaveRoomRsp>(body);
                    onLeaveRoom(rsp.RID);
                }
                break;
            case SERVER_CMD.LOGIC_CMD_RECV_MSG_RSP:
                if (onRecvMsg != null)
                {
                    RecvMsgRsp rsp = ProtocolHelper.Deserialize<RecvMsgRsp>(body);
                    for (int i = 0,length = rsp.Msgs.Count; i < length; i++)
                    {
                        Log("senderId:",rsp.Msgs[i].SrcUID," content:",System.Text.Encoding.UTF8.GetString(rsp.Msgs[i].Content));
                        onRecvMsg(rsp.Msgs[i]);
                    }
                }
                break;
            // Send responses carry messages too and go to the same onRecvMsg callback as received
            // ones.
            case SERVER_CMD.LOGIC_CMD_SEND_MSG_RSP:
                if (onRecvMsg != null)
                {
                    SendMsgRsp rsp = ProtocolHelper.Deserialize<SendMsgRsp>(body);
                    for (int i = 0,length = rsp.Msgs.Count; i < length; i++)
                    {
                        Log("senderId:",rsp.Msgs[i].SrcUID," content:",System.Text.Encoding.UTF8.GetString(rsp.Msgs[i].Content));
                        onRecvMsg(rsp.Msgs[i]);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Builds the frame that OnBinary parses: total length, header length, serialized header, body.
    /// totalLen counts the header-length field, the header and the body but not itself; a 10-byte
    /// header and a 20-byte body give totalLen 34 and a 38-byte buffer.
    /// </summary>
    private byte[] Encode(SERVER_CMD cmd, byte[] body)
    {
        Packet pkt = new Packet();
        PacketHead head = new PacketHead();
        head.UID = SendUid;
        head.Cmd = (int)cmd;
        pkt.Head = head;
        pkt.Body = body;

        byte[] hdBuf = ProtocolHelper.Serialize(head);
        int hdBufLen = hdBuf.Length;
        int totalLen = hdBufLen + body.Length + 4;

        byte[] buf = new byte[totalLen + 4];

        // Both length fields are written big-endian, most significant byte first.
        buf[0] = (byte)(totalLen >> 24);
        buf[1] = (byte)(totalLen >> 16);
        buf[2] = (byte)(totalLen >> 8);
        buf[3] = (byte)totalLen;
        buf[4] = (byte)(hdBufLen >> 24);
        buf[5] = (byte)(hdBufLen >> 16);
        buf[6] = (byte)(hdBufLen >> 8);
        buf[7] = (byte)hdBufLen;

        Buffer.BlockCopy(hdBuf, 0, buf, 8, hdBufLen);
        Buffer.BlockCopy(body, 0, buf, 8 + hdBufLen, body.Length);
        return buf;
    }

    /// <summary>
    /// Runs forever once started. Each 15-second tick either sends an empty-body heartbeat or, if
    /// the socket is missing or closed, tears it down, notifies onDisconnect, waits one second and
    /// opens a new socket, whose OnOpen logs in again.
    /// </summary>
    public IEnumerator Heartbeat()
    {
        WaitForSeconds wait = new WaitForSeconds(15);
        WaitForSeconds wait1 = new WaitForSeconds(1);
        while(true)
        {
            yield return wait;
            if (_socket != null && _socket.IsOpen)
            {
                Socket.Send(Encode(SERVER_CMD.LOGIC_CMD_HEARTBEAT_REQ, new byte[0]));
            }
            else
            {
                Log("Reconnect");

                Disconnect();
                if (onDisconnect != null)
                {
                    onDisconnect();
                }
                yield return wait1;

                Connect();
            }
        }
    }

    public void JoinRoom(string roomId, ROOM_TYPE type)
    {
        Log("JoinRoom ", roomId);
        EnterRoomReq req = new EnterRoomReq();
        req.RID = roomId;
        req.RType = type;
        Socket.Send(Encode(SERVER_CMD.LOGIC_CMD_ENTER_ROOM_REQ, ProtocolHelper.Serialize(req)));
    }

    public void SendMsg(pb.ChatMsg msg)
    {
        Log("SendMsg ",msg.FType," to ",msg.Target);
        SendMsgReq req = new SendMsgReq();
        req.Msg = msg;
        Socket.Send(Encode(SERVER_CMD.LOGIC_CMD_SEND_MSG_REQ, ProtocolHelper.Serialize(req)));
    }

    /// <summary>
    /// Puts the tag in front of the arguments and logs them only while Debug.enabled is set.
    /// </summary>
    private void Log(params object[] objs)
    {
        if(Debug.enabled)
        {
            object[] array = new object[objs.Length +1];
            array[0] = tag;
            Array.Copy(objs, 0, array, 1, objs.Length);
            Debug.Log(array);
        }
    }
}
