/*
 * Frames protobuf messages over a TcpConnection and routes the replies back to their callers.
 * SendMsg maps a message to a command id, wraps it in a package with a new sequence number, and
 * keeps it pending until a reply with the same sequence arrives or it times out. OnReceiveMsg
 * gathers incoming bytes in a fixed buffer and decodes each 24-byte header and its body. It then
 * queues the decoded message for listeners and the matched package for its response callback.
 * CheckPerFrame runs those queued callbacks, and CheckPerSecond expires timeouts, sends heartbeats
 * and schedules reconnects. Initialize must run before Connect, Open or any received data, because
 * it creates the reader and the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using pb;
using pb_helper;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;

//从PTL包解出来的消息
public class ReceivedPackageItem
{
    /// <summary>
    /// Raw command id from the response header; CheckPerFrame uses it as the key into the listener
    /// dictionary.
    /// </summary>
    public uint cmdId;
    /// <summary>
    /// Can be null when deserialization does not yield an IExtensible; listeners still receive the
    /// item.
    /// </summary>
    public IExtensible message;
}

public class TcpCommunicationChannel
{
    //包尺寸
    private const int PTL_BUFFER_SIZE = 65535;

    //待发送包的序列号
    private static uint s_seqCurrent = 0;

    //TCP连接
    private TcpConnection _connection;

    //发送缓冲区
    private Dictionary<uint, PtlPackage> _packageDictionary = null;

    //接收缓冲区
    private byte[] _ptlBuffer = null;
    /// <summary>
    /// Start of the unconsumed bytes; stays at or below _ptlSizePointer and returns to 0 after each
    /// package is compacted away.
    /// </summary>
    private int _ptlBufferPointer = 0; //当前已经处理的偏移量
    /// <summary>
    /// Count of valid bytes in _ptlBuffer; bytes from _ptlBufferPointer up to this value are
    /// waiting to be parsed.
    /// </summary>
    private int _ptlSizePointer = 0; //实际的消息尺寸
    /// <summary>
    /// Wraps the same array as _ptlBuffer, so it sees compacted data without being rebuilt; header
    /// decoding seeks it to _ptlBufferPointer.
    /// </summary>
    private BinaryReader _ptlBufferReader = null;

    //当前正在接收的包头
    private PtlHeader _recvingPackageHeader = null;

    //隐含连接是不是已经打开
    private bool _currentlyOpen = false;

    //心跳协程
    private Coroutine _onlineCoroutine = null;

    //消息监听器记录
    private Dictionary<uint, List<Action<IExtensible>>> _listenerDictionary = null;

    //收到的消息列表
    private List<ReceivedPackageItem> _recvMsgList = null;

    //收到的PTL包列表
    private List<PtlPackage> _recvPackageList = null;

    //当前是否在线
    private bool _currentlyOnline = false;

    //当前在线时间计数
    private int _onlineSeconds = 0;

    //连接状态检查发现需要重连
    private bool _currentlyNeedReconnect = false;

    //是否对消息进行加密
    private bool _doSymCrypt = false;

    //加密KEY
    private String _symCryptKey;

    //暂停时间
    private DateTime _pauseAt;

    //重连中
    private bool _reconnecting;

    /// <summary>
    /// Handle of a pending DelayReconnect, kept so that a newer trigger or Dispose can stop it
    /// first.
    /// </summary>
    private Coroutine _reconnectCoroutine;

    //上次收到心跳反馈
    private DateTime _lastOnlineRspDateTime;

    //上次检测的网络状态
    private NetworkReachability _networkReachability;

    /// <summary>
    /// Fires from OnReconnected. That handler stays attached after the first Reconnect, so later
    /// successful connects also raise it until Dispose.
    /// </summary>
    public event Action OnReconnectedEvent;
    /// <summary>
    /// Carries true when reconnecting starts and false when it succeeds or is abandoned;
    /// ChangeReconnectState raises it only on a change.
    /// </summary>
    public event Action<bool> OnReconnectStateChangedEvent;

    public TcpCommunicationChannel()
    {
        //发送缓冲区
        _packageDictionary = new Dictionary<uint, PtlPackage>();

        //接收缓冲区
        _ptlBuffer = new byte[PTL_BUFFER_SIZE];

        //消息监听器记录
        _listenerDictionary = new Dictionary<uint, List<Action<IExtensible>>>();

        //收到的消息列表
        _recvMsgList = new List<ReceivedPackageItem>();

        //收到的PTL包列表
        _recvPackageList = new List<PtlPackage>();

        // Baseline for CheckPerSecond, which forces a reconnect when reachability moves to a
        // different reachable state.
        _networkReachability = Application.internetReachability;
    }

    /// <summary>
    /// 增加消息监听
    /// </summary>
    public void AddMsgListener(uint cmdId, Action<IExtensible> msgListener)
    {
        if (!_listenerDictionary.ContainsKey(cmdId))
        {
            _listenerDictionary[cmdId] = new List<Action<IExtensible>>();
        }

        // The same delegate is stored only once per command id, so a repeated add does not make it
        // fire twice per message.
        if (_listenerDictionary[cmdId].IndexOf(msgListener) < 0)
        {
            _listenerDictionary[cmdId].Add(msgListener);
        }
    }

    /// <summary>
    /// 移除消息监听
    /// </summary>
    public void RemoveMsgListener(uint cmdId, Action<IExtensible> msgListener)
    {
        if (_listenerDictionary.ContainsKey(cmdId))
        {
            // Removing an absent listener does nothing; an emptied list stays in the dictionary.
            _listenerDictionary[cmdId].Remove(msgListener);
        }
    }

    //清除所有监听
    public void ClearAllListeners()
    {
        foreach (var item in _listenerDictionary)
        {
            var listeners = item.Value;
            listeners.Clear();
        }
        _listenerDictionary.Clear();
    }

    /// <summary>
    /// 初始化通道
    /// </summary>
    public void Initialize(string remoteIpAddr, int remotePort, bool doSymCrypt,String symCryptKey)
    {
        _doSymCrypt = doSymCrypt;

        //加密KEY
        this._symCryptKey = symCryptKey;

        // OnReceiveMsg needs this reader before any bytes arrive.
        _ptlBufferReader = new BinaryReader(new MemoryStream(_ptlBuffer));

        //TCP连接
        _connection = new TcpConnection();
        // These are attached before Initialize, so the first connect already resets the receive
        // state in OnConnected.
        _connection.OnConnectedEvent += OnConnected;
        _connection.OnClosedEvent += OnClosed;
        _connection.OnReceiveMsgEvent += OnReceiveMsg;
        _connection.Initialize(remoteIpAddr, remotePort);

        //增加监听器
        CSharpSingleton<CommunicationCheckStub>.Instance.RegPerFrameCallback(CheckPerFrame);
        // Dispatch, timeouts and health checks happen only through these callbacks; without them
        // no listener or response callback ever fires.
        CSharpSingleton<CommunicationCheckStub>.Instance.RegPerSecondCallback(CheckPerSecond);

        CSharpSingleton<CommunicationCheckStub>.Instance.RegApplicationPauseCallback(OnApplicationPause);
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void Dispose()
    {
        // Clearing the flag first means a later OnClosed does not request a reconnect.
        _currentlyOpen = false;

        StopReconnectCoroutine();

        _connection.OnConnectedEvent -= OnConnected;
        _connection.OnClosedEvent -= OnClosed;
        _connection.OnReceiveMsgEvent -= OnReceiveMsg;
        // Also detaches the handler that Reconnect may have added; removing a handler that was
        // never attached is harmless.
        _connection.OnConnectedEvent -= OnReconnected;

        CSharpSingleton<CommunicationCheckStub>.Instance.UnregPerFrameCallback(CheckPerFrame);
        CSharpSingleton<CommunicationCheckStub>.Instance.UnregPerSecondCallback(CheckPerSecond);

        CSharpSingleton<CommunicationCheckStub>.Instance.UnregApplicationPauseCallback(OnApplicationPause);
    }

    //连接成功回调
    private void OnConnected()
    {
        // A new connection starts a fresh byte stream, so a half-read header and any buffered
        // bytes from the old one are discarded.
        if (_recvingPackageHeader != null)
        {
            _recvingPackageHeader.Dispose();
            _recvingPackageHeader = null;
        }
        _ptlBufferPointer = 0;
        _ptlSizePointer = 0;
        // Restarts the 15-second heartbeat silence window from the moment of connecting.
        _lastOnlineRspDateTime = DateTime.Now;
    }

    public bool IsConnected()
    {
        // True only when the channel is logically open and the socket also reports connected.
        return _currentlyOpen && _connection.IsConnected();
    }

    //连接关闭回调
    private void OnClosed()
    {
        // Close clears the open flag before disconnecting, so only unexpected closes reach this
        // flag, which CheckPerSecond then acts on.
        if (_currentlyOpen)
        {
            _currentlyNeedReconnect = true;
        }
    }

    //连接
    public void Connect()
    {
        _currentlyOpen = true;

        _recvingPackageHeader = null;

        _networkReachability = Application.internetReachability;

        _connection.Connect();
    }

    //重连
    IEnumerator DelayReconnect()
    {
        ChangeReconnectState(true);

        // Waits 3 seconds first; if Close or Dispose cleared the open flag meanwhile, the attempt
        // is abandoned and the state is reset to false.
        yield return Yielders.GetWaitForSeconds(3.0f);

        if (_currentlyOpen)
        {
            Reconnect();
        }
        else
        {
            ChangeReconnectState(false);
        }
    }

    private void Reconnect()
    {
        Debug.Log("TcpCommunicationChannel:", "Start Reconnect");

        ChangeReconnectState(true);

        // Drops the old socket before reconnecting; clearing the flag keeps CheckPerSecond from
        // scheduling another attempt for the same loss.
        _connection.Disconnect();
        _currentlyNeedReconnect = false;

        // Removing before adding keeps exactly one subscription however many times Reconnect runs.
        _connection.OnConnectedEvent -= OnReconnected;
        _connection.OnConnectedEvent += OnReconnected;

        _connection.Connect();
    }

    private void ChangeReconnectState(bool reconnecting)
    {
        if (_reconnecting != reconnecting)
        {
            _reconnecting = reconnecting;

            if (OnReconnectStateChangedEvent != null)
            {
                OnReconnectStateChangedEvent(_reconnecting);
            }
        }
    }
    private void OnReconnected()
    {
        ChangeReconnectState(false);

        if (OnReconnectedEvent != null)
        {
            OnReconnectedEvent();
        }
    }

    /// <summary>
    /// 关闭通道
    /// </summary>
    public void Close()
    {
        // The flag is cleared before Disconnect so that the resulting OnClosed does not request a
        // reconnect.
        if (_currentlyOpen)
        {
            _currentlyOpen = false;

            _connection.Disconnect();
        }
    }

    /// <summary>
    /// 打开通道
    /// </summary>
    public void Open()
    {
        if (!_currentlyOpen)
        {
            _currentlyOpen = true;

            Connect();
        }
    }

    /// <summary>
    /// 打开通道--协程实现，自动重连
    /// </summary>
    public IEnumerator OpenInCoroutine(bool autoReconnect, int retryTimes = 3)
    {
        // Does nothing if already open. Each attempt polls every 0.2 seconds for up to 5 seconds.
        // The post-decrement gives 3, 2, 1 for the default of 3, so there are three attempts, and
        // the log shows the remaining count 2, 1, 0.
        if (!_currentlyOpen)
        {
            _currentlyOpen = true;

            while (retryTimes-- > 0)
            {
                _connection.Connect();

                float connectingSeconds = 0;
                while (true)
                {
                    // Counts the requested waits rather than measured time, so 25 polls make up
                    // the 5-second limit.
                    connectingSeconds += 0.2f;

                    yield return Yielders.GetWaitForSeconds(0.2f);

                    if (_connection.IsConnected())
                    {
                        break;
                    }

                    if (connectingSeconds >= 5.0f)
                    {
                        break;
                    }
                }

                if (_connection.IsConnected())
                {
                    break;
                }
                else
                {
                    _connection.Disconnect();

                    Debug.LogError("TcpCommunicationChannel:", "Connect Failed, retryTimes=", retryTimes);
                }
            }
        }
    }

    //发送心跳包
    private void SendOnlineMsg()
    {
        // The reply goes to OnOnlineRsp, which refreshes the time CheckPerSecond compares against
        // the 15-second limit.
        SendMsg(new pb.OnlineReq(), OnOnlineRsp);
    }

    //心跳包回复
    private void OnOnlineRsp(IExtensible msgRaw)
    {
        _lastOnlineRspDateTime = DateTime.Now;
    }

    //发送消息
    public void SendMsg(IExtensible protoMsg, Action<IExtensible> onResponse = null)
    {
        // A message with no mapped command id is logged and never sent.
        var cmdId = PbMsgToCmdIdMapper.GetSendMsgCmdId(protoMsg);
        if (cmdId != CmdId.CmdIdNone)
        {
            // The counter is incremented before use, so the first package gets 1; the counter is
            // static, so every channel draws from one sequence.
            var ptlPackage = PtlPackageUtil.CreatePtlPackage(protoMsg, cmdId, ++s_seqCurrent, _doSymCrypt, _symCryptKey);
            ptlPackage.AddResponseListener(onResponse);

            // OnReceiveMsg and CheckPerSecond also use this dictionary under the same lock.
            lock (_packageDictionary)
            {
                // Registered before Send, so even a very fast reply finds its pending entry by
                // sequence number.
                _packageDictionary[ptlPackage.ReqHeader.Seq] = ptlPackage;
            }

            ptlPackage.StartTimeout();

            _connection.Send(ptlPackage.GetBuffer());

            if (Debug.enabled)
            {
                Debug.Log("TcpCommunicationChannel:", "SendMsg:(", protoMsg.GetType(), "):", ProtocolHelper.ToString(protoMsg.GetType(), protoMsg));
            }
        }
        else
        {
            Debug.LogError("TcpCommunicationChannel:", "Can not find msg cmd:" + protoMsg.GetType());
        }
    }

    //接收消息回调
    private void OnReceiveMsg(byte[] bytes, int offset, int count)
    {
        //缓冲区剩余空间不足时分段处理
        while (count > _ptlBuffer.Length - _ptlSizePointer)
        {
            // When the data exceeds the free space, a chunk that exactly fits is parsed first,
            // which can consume packages and compact the buffer. Example with 65535 bytes: 65000
            // used and 1000 arriving feeds 535 now and rechecks with 465. No space at all means no
            // complete package fits, so the stream is dropped.
            int space = _ptlBuffer.Length - _ptlSizePointer;
            if (space <= 0)
            {
                DropReceiveBuffer("receive buffer full");
                return;
            }

            OnReceiveMsg(bytes, offset, space);
            offset += space;
            count -= space;
        }

        //拷贝数据到内部缓冲区
        Buffer.BlockCopy(bytes, offset, _ptlBuffer, _ptlSizePointer, count);
        _ptlSizePointer += count;

        //解码包头
        if (_recvingPackageHeader == null)
        {
            // Headers have a fixed length of 24 bytes and are decoded only once that many
            // unconsumed bytes exist.
            int expectedHeaderLength = 24;
            if (_ptlSizePointer - _ptlBufferPointer >= expectedHeaderLength)
            {
                // The pointer moves past the header before decoding, so the body then starts at
                // _ptlBufferPointer.
                _ptlBufferReader.BaseStream.Seek(_ptlBufferPointer, SeekOrigin.Begin);
                _ptlBufferPointer += expectedHeaderLength;

                _recvingPackageHeader = PtlHeader.Decode(_ptlBufferReader);
                Debug.Log("TcpCommunicationChannel:", "OnReceiveMsg,", _recvingPackageHeader.Seq, ",", _recvingPackageHeader.CmdId);

                //包体超出缓冲区容量
                if (_recvingPackageHeader.BodyLength > (uint)(_ptlBuffer.Length - expectedHeaderLength))
                {
                    // A body must fit after the header in the buffer (65535 - 24 = 65511 bytes),
                    // otherwise it could never complete, so the connection is dropped.
                    DropReceiveBuffer("body length too large: " + _recvingPackageHeader.BodyLength);
                    return;
                }
            }
        }

        if (_recvingPackageHeader != null)
        {
            uint expectedBodyLength = _recvingPackageHeader.BodyLength;
            // An incomplete body leaves the header in place and waits for the next call to bring
            // more bytes.
            if (_ptlSizePointer - _ptlBufferPointer >= expectedBodyLength)
            {
                uint cmdId = _recvingPackageHeader.CmdId;
                try
                {
                    //当前的包体
                    byte[] currentPackageBodyBytes = new byte[expectedBodyLength];
                    //拷贝包体数据
                    Buffer.BlockCopy(_ptlBuffer, _ptlBufferPointer, currentPackageBodyBytes, 0, (int)expectedBodyLength);

                    //计算校验和
                    uint computedCksum = PtlHeader.CalcCksum(currentPackageBodyBytes);
                    // The checksum covers the body bytes as received, before GetPtlBody applies
                    // the crypt flag and key.
                    if (computedCksum != _recvingPackageHeader.Cksum)
                    {
                        throw new Exception("check sum verify failed");
                    }

                    //解码消息体
                    currentPackageBodyBytes = PtlPackageUtil.GetPtlBody(currentPackageBodyBytes, _doSymCrypt, _symCryptKey);
                    // A command id with no known receive type is not dispatched, but its bytes are
                    // still consumed below.
                    var msgType = PbMsgToCmdIdMapper.GetRecvMsgType((CmdId)_recvingPackageHeader.CmdId);
                    if (msgType != null)
                    {
                        var msg = RuntimeTypeModel.Default.Deserialize(new MemoryStream(currentPackageBodyBytes), null, msgType) as IExtensible;
                        if (msg != null)
                        {
                            Debug.Log("TcpMsg:", "(", msg.GetType(), "):", ProtocolHelper.ToString(msg.GetType(), msg));
                        }

                        //添加到消息列表
                        var recvMessageItem = new ReceivedPackageItem();
                        recvMessageItem.cmdId = _recvingPackageHeader.CmdId;
                        recvMessageItem.message = msg;

                        //添加到消息列表
                        lock (_recvMsgList)
                        {
                            _recvMsgList.Add(recvMessageItem);
                        }

                        //添加到PTL包列表
                        lock (_packageDictionary)
                        {
                            // Only a reply whose sequence is still pending is matched; a message
                            // with no such entry, including one whose request already timed out,
                            // reaches listeners only.
                            if (_packageDictionary.ContainsKey(_recvingPackageHeader.Seq))
                            {
                                var recvPackageItem = _packageDictionary[_recvingPackageHeader.Seq];
                                recvPackageItem.RspHeader = _recvingPackageHeader;
                                recvPackageItem.RspBody = currentPackageBodyBytes;
                                recvPackageItem.DecodedRspMsg = msg;
                                recvPackageItem.StopTimeout();

                                lock (_recvPackageList)
                                {
                                    _recvPackageList.Add(recvPackageItem);
                                }

                                // Removing the entry here stops CheckPerSecond from timing it out.
                                _packageDictionary.Remove(_recvingPackageHeader.Seq);
                            }
                        }
                    }

                    _recvingPackageHeader.Dispose();
                    _recvingPackageHeader = null;
                }
                catch (Exception ex)
                {
                    // The header is discarded on any failure, but the body bytes are still skipped
                    // below, so the next parse starts at the next header.
                    if (_recvingPackageHeader != null)
                    {
                        _recvingPackageHeader.Dispose();
                        _recvingPackageHeader = null;
                    }

                    Debug.LogError("TcpCommunicationChannel:", "Decode rsp error:", cmdId, " ", ex.Message);
                }

                // The body is consumed whether decoding succeeded or not.
                _ptlBufferPointer += (int)expectedBodyLength;

                //挪动缓冲区内容
                if (_ptlSizePointer - _ptlBufferPointer > 0)
                {
                    // Moves the leftover bytes to the front: with the pointer at 124 and size at
                    // 200, 76 bytes move and both values become 76 and 0.
                    Buffer.BlockCopy(_ptlBuffer, _ptlBufferPointer, _ptlBuffer, 0, _ptlSizePointer - _ptlBufferPointer);
                }
                _ptlSizePointer -= _ptlBufferPointer;
                _ptlBufferPointer = 0;

                //如果还有可以解码的包，继续
                if (_ptlSizePointer - _ptlBufferPointer > 0)
                {
                    // A count of 0 copies nothing and just parses the next buffered package; each
                    // nested call handles one package, and a leftover shorter than a header waits.
                    OnReceiveMsg(bytes, 0, 0);
                }
            }
        }
    }

    //丢弃接收缓冲区并断开连接
    private void DropReceiveBuffer(string reason)
    {
        Debug.LogError("TcpCommunicationChannel:", "Receive error:", reason);

        if (_recvingPackageHeader != null)
        {
            _recvingPackageHeader.Dispose();
            _recvingPackageHeader = null;
        }

        // Everything buffered is discarded, because the stream cannot be realigned to a header
        // boundary.
        _ptlBufferPointer = 0;
        _ptlSizePointer = 0;

        // A reconnect is requested only while the channel is open; CheckPerSecond picks it up once
        // the socket reports disconnected.
        if (_currentlyOpen)
        {
            _currentlyNeedReconnect = true;
        }

        _connection.Disconnect();
    }

    //消息分发帧回调
    public void CheckPerFrame()
    {
        if (true)
        {
            lock (_recvMsgList)
            {
                // Listeners run while the message list is locked; messages for command ids without
                // listeners are dropped when the list is cleared.
                for (int i = 0; i < _recvMsgList.Count; i++)
                {
                    var recvMessageItem = _recvMsgList[i];
                    if (_listenerDictionary.ContainsKey(recvMessageItem.cmdId))
                    {
                        var listenerList = _listenerDictionary[recvMessageItem.cmdId];
                        for (int j = 0; j < listenerList.Count; j++)
                        {
                            listenerList[j](recvMessageItem.message);
                        }
                    }
                }
                _recvMsgList.Clear();
            }
        }

        if (true)
        {
            List<PtlPackage> packages;
            lock (_recvPackageList)
            {
                // Copied under the lock and invoked outside it, so response callbacks run without
                // holding the lock; each package is disposed after its callback.
                packages = new List<PtlPackage>(_recvPackageList);
                _recvPackageList.Clear();
            }
            for (int i = 0; i < packages.Count; i++)
            {
                packages[i].InvokeResponseEvent();
                packages[i].Dispose();
            }
        }

    }

    //秒回调
    public void CheckPerSecond()
    {
        if (true)
        {
            lock (_packageDictionary)
            {
                // A snapshot of the keys lets timed-out entries be removed inside the loop; their
                // timeout callbacks run while the dictionary is locked.
                var keyList = new List<uint>(_packageDictionary.Keys);
                for (int i = 0; i < keyList.Count; i++)
                {
                    PtlPackage recvPackageItem;
                    _packageDictionary.TryGetValue(keyList[i], out recvPackageItem);
                    if (recvPackageItem != null && recvPackageItem.IsTimeout())
                    {
                        recvPackageItem.InvokeResponseOnTimeout();
                        _packageDictionary.Remove(keyList[i]);
                    }
                }
            }
        }

        bool needReconnect = false;

        if (_connection.IsConnected())
        {
            if (!_currentlyOnline)
            {
                _currentlyOnline = true;
                _onlineSeconds = 0;
            }

            // The counter ticks once per second and sends at 5, so a heartbeat goes out every 5
            // seconds, the first after 5 connected seconds.
            if (++_onlineSeconds >= 5)
            {
                _onlineSeconds = 0;

                SendOnlineMsg();
            }
            // More than 15 seconds without a heartbeat reply (about three missed replies) forces a
            // reconnect; resetting the time spaces further triggers 15 seconds apart.
            if ((DateTime.Now - _lastOnlineRspDateTime).TotalSeconds > 15)
            {
                _lastOnlineRspDateTime = DateTime.Now;

                needReconnect = true;
            }

            // A switch to NotReachable is not stored, so only a move to a different reachable
            // state triggers; returning to the stored state does not.
            if (Application.internetReachability != NetworkReachability.NotReachable && _networkReachability != Application.internetReachability)
            {
                _networkReachability = Application.internetReachability;

                needReconnect = true;
            }
        }
        else
        {
            _currentlyOnline = false;
            _onlineSeconds = 0;

            // While disconnected, a reconnect happens only if OnClosed or DropReceiveBuffer
            // flagged one and the channel is still open.
            if (_currentlyOpen && _currentlyNeedReconnect)
            {
                needReconnect = true;
            }
        }

        if (needReconnect)
        {
            _currentlyNeedReconnect = false;

            // A pending delayed reconnect is cancelled and restarted, which restarts its 3-second
            // delay; a new one is skipped only if one is under way and the socket is connected.
            StopReconnectCoroutine();
            if (!_reconnecting || !_connection.IsConnected())
            {
                _reconnectCoroutine = CoroutineProxy.StartWithoutStop(DelayReconnect());
            }
        }
    }

    private void StopReconnectCoroutine()
    {
        if (_reconnectCoroutine != null)
        {
            CoroutineProxy.Stop(_reconnectCoroutine);
            _reconnectCoroutine = null;
        }
    }
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            _pauseAt = DateTime.Now;
        }
        else
        {
            // Resuming after more than 15 seconds paused reconnects at once without the 3-second
            // delay; shorter pauses are left to the heartbeat check.
            if (_currentlyOpen && (DateTime.Now - _pauseAt).TotalSeconds > 15)
            {
                // Clearing the flag keeps CheckPerSecond from scheduling a second reconnect for
                // the same pause.
                _currentlyNeedReconnect = false;

                if (!_reconnecting)
                {
                    Reconnect();
                }
            }
        }
    }
}
