/*
 * Sends protobuf messages over a UDP connection as framed packages, each with its own sequence
 * number. It also rebuilds incoming bytes into packages of a 24-byte header plus body, checks each
 * body's checksum, optionally decrypts it, and deserializes it. On the receive path, decoded
 * messages and matched responses are queued under locks; the per-frame callback then hands them to
 * cmd-id listeners and per-request response callbacks. A per-second callback expires timed-out
 * requests and switches to a new port when any of these happens: online responses stop for over 15
 * seconds, reachability changes, or the connection closes while open. Initialize must run before
 * Open, Close, SendMsg or Dispose, because it creates the connection and the buffer reader.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using ProtoBuf;
using System.Net.Sockets;
using pb;
using pb_helper;

public class UdpCommunicationChannel
{
	/// <summary>
	/// Capacity of the reassembly buffer; each datagram is appended at _ptlSizePointer, so unparsed
	/// bytes plus a new datagram must fit here.
	/// </summary>
	const int PTL_BUFFER_SIZE = 65535;

	/// <summary>
	/// Static, so every channel instance shares one sequence counter; SendMsg pre-increments it, so
	/// the first request carries 1.
	/// </summary>
	static uint s_seqCurrent = 0;

	UdpConnection _connection;

	byte[] _ptlBuffer;
	/// <summary>
	/// Read position of the next unparsed byte in _ptlBuffer; _ptlSizePointer marks the end of
	/// valid data.
	/// </summary>
	int _ptlBufferPointer;
	int _ptlSizePointer;
	BinaryReader _ptlBufferReader;

	/// <summary>
	/// Header of the package whose body is awaited; null means the next bytes start a new header.
	/// </summary>
	PtlHeader _recvingPackageHeader;

	bool _currentlyOpen;
	bool _needReconnect;

	/// <summary>
	/// Requests awaiting a response, keyed by sequence number; locked because both the receive path
	/// and CheckPerSecond touch it.
	/// </summary>
	Dictionary<uint, PtlPackage> _packageDictionary;
	Dictionary<uint, List<Action<IExtensible>>> _listenerDictionary;
	List<ReceivedPackageItem> _recvMsgList;
	List<PtlPackage> _recvPackageList;

	bool _doSymCrypt;
	string _symCryptKey;

	/// <summary>
	/// Stopwatch milliseconds of the last received datagram; zero means unset, and
	/// CheckConnectionAvailable seeds it.
	/// </summary>
	long _lastPackageRecvTicks;

	//online rsp and keepalive msg
	long _lastOnlineSendTicks;
	/// <summary>
	/// Refreshed by each online response and on establish or resume; an age over 15 seconds forces
	/// a reconnect.
	/// </summary>
	DateTime _lastOnlineRspDateTime;

	Stopwatch _stopwatch;

	/// <summary>
	/// Reachability baseline taken at construction, Open, resume or a detected change.
	/// </summary>
	NetworkReachability _networkReachability;

	public event Action OnReceiverEstablishedEvent;

	public UdpCommunicationChannel()
	{
		_ptlBuffer = new byte[PTL_BUFFER_SIZE];
		_packageDictionary = new Dictionary<uint, PtlPackage>();
		_listenerDictionary = new Dictionary<uint, List<Action<IExtensible>>>();
		_recvMsgList = new List<ReceivedPackageItem>();
		_recvPackageList = new List<PtlPackage>();

		_stopwatch = new Stopwatch();

		_networkReachability = Application.internetReachability;
	}

	/// <summary>
	/// A listener is added at most once per cmd id, because IndexOf compares delegates by equality.
	/// </summary>
	public void AddMsgListener(uint cmdId, Action<IExtensible> msgListener)
	{
		if (!_listenerDictionary.ContainsKey (cmdId)) {
			_listenerDictionary [cmdId] = new List<Action<IExtensible>> ();
		}

		if (_listenerDictionary [cmdId].IndexOf(msgListener) < 0) {
			_listenerDictionary [cmdId].Add (msgListener);	
		}
	}

	/// <summary>
	/// Unknown cmd ids or listeners are ignored.
	/// </summary>
	public void RemoveMsgListener(uint cmdId, Action<IExtensible> msgListener)
	{
		if(_listenerDictionary.ContainsKey(cmdId))
		{
			_listenerDictionary [cmdId].Remove (msgListener);
		}
	}

	public void ClearAllListeners()
	{
		foreach (KeyValuePair<uint, List<Action<IExtensible>>> pair in _listenerDictionary) {
			List<Action<IExtensible>> 
			msgListenerList = pair.Value;
			msgListenerList.Clear ();
		}
		_listenerDictionary.Clear ();
	}

	public void Initialize (string ipAddr, int port, string remoteIpAddr, int remotePort, bool doSymCrypt, string symCryptKey)
	{
		_doSymCrypt = doSymCrypt;
		_symCryptKey = symCryptKey;

		// The reader wraps the same array, so seeking it reads bytes later copied into _ptlBuffer.
		_ptlBufferReader = new BinaryReader (new MemoryStream (_ptlBuffer));

		_connection = new UdpConnection ();
		_connection.OnReceiverEstablishedEvent += OnConnected;
		_connection.OnClosedEvent += OnConnectionClosed;
		_connection.OnReceiveMsgEvent += OnReceiveMsg;

		_connection.Initialize (ipAddr, port, remoteIpAddr, remotePort);

		CommunicationCheckStub.Instance.RegPerFrameCallback (CheckPerFrame);
		CommunicationCheckStub.Instance.RegPerSecondCallback (CheckPerSecond);

		CommunicationCheckStub.Instance.RegApplicationPauseCallback (OnApplicationPause);

		// Millisecond timebase for the receive watchdog and the keepalive interval.
		_stopwatch.Start ();
	}

	public void Dispose()
	{
		_connection.OnReceiverEstablishedEvent -= OnConnected;
		_connection.OnClosedEvent -= OnConnectionClosed;
		_connection.OnReceiveMsgEvent -= OnReceiveMsg;

		CommunicationCheckStub.Instance.UnregPerFrameCallback (CheckPerFrame);
		CommunicationCheckStub.Instance.UnregPerSecondCallback (CheckPerSecond);

		CommunicationCheckStub.Instance.UnregApplicationPauseCallback (OnApplicationPause);
		StopConnectChecking ();

		StopOnlineMsgSending ();
	}

	void OnConnectionClosed()
	{
		// Only a close while open asks for a reconnect; after Close() clears _currentlyOpen, a
		// closed event leaves _needReconnect false.
		_needReconnect = _currentlyOpen;
	}

	void OnConnected()
	{
		// Drops any earlier keepalive registration before adding it again.
		StopOnlineMsgSending ();

		CommunicationCheckStub.Instance.RegPerSecondCallback(CheckOnlineMsg);

		_lastOnlineRspDateTime = DateTime.Now;

		if (OnReceiverEstablishedEvent != null) {
			OnReceiverEstablishedEvent ();
		}
	}

	void StopOnlineMsgSending()
	{
		CommunicationCheckStub.Instance.UnregPerSecondCallback (CheckOnlineMsg);
	}

	public void Close()
	{
		if (_currentlyOpen) {
			_currentlyOpen = false;

			_connection.CloseReceiver ();

			StopOnlineMsgSending ();
		}
	}

	public void Open()
	{
		if (!_currentlyOpen) {
			_currentlyOpen = true;

			// Resets the baseline so CheckPerSecond compares against reachability at opening time.
			_networkReachability = Application.internetReachability;

			_connection.OpenReceiver ();
		}
	}

	void SendOnlineMsg()
	{
		// OnlineReq serves as the keepalive; its response refreshes _lastOnlineRspDateTime.
		SendMsg (new OnlineReq (), OnOnlineRsp);
	}

	void OnOnlineRsp(IExtensible msgRaw)
	{
		_lastOnlineRspDateTime = DateTime.Now;
	}

	public void SendMsg(IExtensible protoMsg, Action<IExtensible> onResponse = null) {
		CmdId cmdId = PbMsgToCmdIdMapper.GetSendMsgCmdId (protoMsg);
		// A cmd id of 0 means the message type has no mapping, so nothing is sent.
		if (cmdId != 0) {
			var pkg = PtlPackageUtil.CreatePtlPackage (protoMsg, cmdId, ++s_seqCurrent, _doSymCrypt, _symCryptKey);
			pkg.AddResponseListener (onResponse);

			// Registered before sending so the receive path can match the response by sequence
			// number.
			lock(_packageDictionary)
			{
				_packageDictionary [pkg.ReqHeader.Seq] = pkg;	
			}

			pkg.StartTimeout ();

			_connection.Send (pkg.GetBuffer());

			if (Debug.enabled)
			{
				Debug.Log ("UdpCommunicationChannel:", "SendMsg:(", protoMsg.GetType (), "):", ProtocolHelper.ToString (protoMsg.GetType (), protoMsg, 0));
			}
		} else {
			Debug.LogError ("UdpCommunicationChannel:", "Can not find msg cmd:" + protoMsg.GetType ());
		}
	}
		
	private void OnReceiveMsg(byte[] bytes, int offset, int count) {
		lock (_ptlBuffer) {
			_lastPackageRecvTicks = _stopwatch.ElapsedMilliseconds;	
	
			// New bytes are appended after any unparsed data already held.
			Buffer.BlockCopy (bytes, offset, _ptlBuffer, _ptlSizePointer, count);
			_ptlSizePointer += count;

			bool decodeMoreMsg = true;

			while (decodeMoreMsg) {
				if (_recvingPackageHeader == null) {

					int headerLength = 24;

					if ((_ptlSizePointer - _ptlBufferPointer) >= headerLength) {

						// Positions the reader at the header start; Decode reads the body length,
						// cmd id, sequence and checksum.
						_ptlBufferReader.BaseStream.Seek (_ptlBufferPointer, SeekOrigin.Begin);

						_ptlBufferPointer += headerLength;

						_recvingPackageHeader = PtlHeader.Decode (_ptlBufferReader);
					}
				}
					
				if(_recvingPackageHeader != null)
				{
					uint bodyLength = _recvingPackageHeader.BodyLength;

					if ((_ptlSizePointer - _ptlBufferPointer) >= bodyLength) {
						uint cmdId = _recvingPackageHeader.CmdId;
						try {
							
							byte[] body = new byte[bodyLength];
							Buffer.BlockCopy (_ptlBuffer, _ptlBufferPointer, body, 0, (int)bodyLength);

							// The checksum covers the body as received, before decryption; a
							// mismatch is thrown, caught below and logged.
							uint cksum = PtlHeader.CalcCksum (body);
							if (cksum != _recvingPackageHeader.Cksum) {
								throw new Exception ("check sum verify failed");
							}

							body = PtlPackageUtil.GetPtlBody (body, _doSymCrypt, _symCryptKey);
							
							Type messageType = PbMsgToCmdIdMapper.GetRecvMsgType ((CmdId)_recvingPackageHeader.CmdId);
							if (null != messageType) {

								// Deserializes with the message type mapped from the cmd id.
								IExtensible msgData = (IExtensible)ProtoBuf.Meta.RuntimeTypeModel.Default.Deserialize(new MemoryStream(body), null, messageType);

								//所有的cmd消息缓存，延迟统一执行
								ReceivedPackageItem packageItem = new ReceivedPackageItem ();
								packageItem.cmdId = _recvingPackageHeader.CmdId;
								packageItem.message = msgData;


								lock (_recvMsgList) {
									_recvMsgList.Add (packageItem);	
								}

								// Responses are matched to pending requests by sequence number;
								// messages with no pending request reach only the cmd listeners.
								lock (_packageDictionary) {
									if (_packageDictionary.ContainsKey (_recvingPackageHeader.Seq)) {
										PtlPackage recvingPackage = _packageDictionary [_recvingPackageHeader.Seq];

										recvingPackage.RspHeader = _recvingPackageHeader;
										recvingPackage.RspBody = body;

										recvingPackage.DecodedRspMsg = msgData;

										// Stopping the timeout keeps CheckPerSecond from firing
										// the timeout callback for an answered request.
										recvingPackage.StopTimeout ();

										lock (_recvPackageList) {
											_recvPackageList.Add (recvingPackage);
										}

										_packageDictionary.Remove (_recvingPackageHeader.Seq);
									}
								}

								_recvingPackageHeader.Dispose ();
								_recvingPackageHeader = null;
							}
						} catch (Exception e) {
							Debug.LogError ("Decode rsp error:", cmdId.ToString (), " ", e.Message);
						}
					}

					_ptlBufferPointer += (int)bodyLength;
					if (_ptlSizePointer - _ptlBufferPointer > 0) {
						// Moves the remaining bytes to the front. Example: 100 bytes held, 24 + 40
						// consumed, so 36 bytes move to index 0 and the size becomes 36.
						Buffer.BlockCopy (_ptlBuffer, _ptlBufferPointer, _ptlBuffer, 0, _ptlSizePointer - _ptlBufferPointer);
					}

					_ptlSizePointer -= _ptlBufferPointer;
					_ptlBufferPointer = 0;
				}

				if (_recvingPackageHeader != null) {
					_recvingPackageHeader.Dispose ();
					_recvingPackageHeader = null;
				}

				// Decoding continues while at least a header's worth of bytes remains.
				decodeMoreMsg = _ptlSizePointer >= 24;
			}

			// Both positions return to zero, so each call starts filling the buffer from its
			// beginning.
			_ptlSizePointer = 0;
			_ptlBufferPointer = 0;
		}
	}

	/// <summary>
	/// Runs on the per-frame callback: it first calls listeners in arrival order, then response
	/// callbacks, and disposes each package afterwards.
	/// </summary>
	public void CheckPerFrame() {
		lock (_recvMsgList) {
			for (int i = 0; i < _recvMsgList.Count; i++) {
				ReceivedPackageItem item = _recvMsgList [i];

				if (_listenerDictionary.ContainsKey (item.cmdId)) {
					List<Action<IExtensible>> listenerList = _listenerDictionary [item.cmdId];

					for (int j = 0; j < listenerList.Count; j++) {
						listenerList [j] (item.message);
					}
				}
			}

			_recvMsgList.Clear ();
		}

		List<PtlPackage> packages;
		lock (_recvPackageList) {
			// Copied so the response callbacks run outside the lock.
			packages = new List<PtlPackage> (_recvPackageList);

			_recvPackageList.Clear ();
		}
		for (int i = 0; i < packages.Count; i++) {
			packages [i].InvokeResponseEvent ();
			packages [i].Dispose ();
		}
	}

	public void CheckPerSecond()
	{
		lock (_packageDictionary) {
			// Keys are copied so entries can be removed while iterating.
			var keyToRemoveList = new List<uint> (_packageDictionary.Keys);

			for (int i = 0; i < keyToRemoveList.Count; i++) {
				PtlPackage package;
				_packageDictionary.TryGetValue (keyToRemoveList [i], out package);

				if (package != null && package.IsTimeout ()) {
					package.InvokeResponseOnTimeout ();
					_packageDictionary.Remove (keyToRemoveList [i]);
				}
			}
		}

		if (_currentlyOpen) {
			// With keepalives about every 5 seconds, a gap over 15 seconds means roughly three
			// missed responses.
			if ((DateTime.Now - _lastOnlineRspDateTime).TotalSeconds > 15) {
				_lastOnlineRspDateTime = DateTime.Now;
				_needReconnect = true;
			}

			// A change to NotReachable is not recorded. Example: WiFi, then NotReachable, then
			// Carrier compares WiFi with Carrier and reconnects.
			if (Application.internetReachability != NetworkReachability.NotReachable) {
				if (_networkReachability != Application.internetReachability) {
					_networkReachability = Application.internetReachability;
					_needReconnect = true;
				}
			}
		}

		if (_needReconnect) {
			SwitchToNewConnection ();
		}
	}

	void CheckOnlineMsg()
	{
		if (_lastOnlineSendTicks == 0) {
			// Seeded 1000 ms back, so the first keepalive goes once more than 4000 ms pass after
			// the first check; after that, every >5000 ms.
			_lastOnlineSendTicks = _stopwatch.ElapsedMilliseconds - 1000;
		}

		if (_stopwatch.ElapsedMilliseconds - _lastOnlineSendTicks > 5000) {

			SendOnlineMsg ();

			_lastOnlineSendTicks = _stopwatch.ElapsedMilliseconds;
		}
	}

	void SwitchToNewConnection ()
	{
		try {
			StopOnlineMsgSending ();

			_connection.CloseReceiver ();
			_connection.CheckAndSetNextAvailablePort();
			_connection.OpenReceiver ();

			// Cleared only on success, so a failure retries on the next second.
			_needReconnect = false;
		} catch(Exception e) {
			Debug.LogError (e.Message);
		}
	}

	void CheckConnectionAvailable()
	{
		if (_lastPackageRecvTicks == 0) {
			_lastPackageRecvTicks = _stopwatch.ElapsedMilliseconds;
		}

		// With checking on, more than 3000 ms without a datagram switches ports; resetting the
		// time spaces switches at least 3 s apart.
		if (_stopwatch.ElapsedMilliseconds - _lastPackageRecvTicks > 3000) {
			SwitchToNewConnection ();

			_lastPackageRecvTicks = _stopwatch.ElapsedMilliseconds;
		}
	}

	public void StartConnectChecking()
	{
		CommunicationCheckStub.Instance.RegPerSecondCallback (CheckConnectionAvailable);
	}

	public void StopConnectChecking()
	{
		CommunicationCheckStub.Instance.UnregPerSecondCallback (CheckConnectionAvailable);
	}

	void OnApplicationPause(bool pause)
	{
		// On resume while open, resets the online timer and reachability baseline before switching
		// to a new connection.
		if (!pause && _currentlyOpen) {
			_lastOnlineRspDateTime = DateTime.Now;
			_networkReachability = Application.internetReachability;

			SwitchToNewConnection ();
		}
	}
}
