/*
 * Wraps one asynchronous TCP client socket: it connects to a literal IP address, hands received
 * bytes to subscribers, and sends outgoing buffers one at a time. Initialize stores the target and
 * Connect starts BeginConnect. OnConnected raises the connected event and starts a receive loop
 * that re-arms itself after each read. Send and OnDataSent share _sendQueue under a lock, and its
 * head is the buffer currently being sent. Socket errors and a zero-byte read go to ReleaseSocket,
 * which closes the socket, empties the queue and raises the closed event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using XLua;

/// <summary>
/// Represents a TCP connection.
/// provides implementations for sending and receiving byte streams.
/// </summary>
[Hotfix]
public class TcpConnection
{
	private string _remoteIpAddr;
	private int _remotePort;
	private Socket _clientSocket;
	private IPEndPoint _ipEndPoint;
	/// <summary>
	/// for sending data
	/// </summary>
	private Queue<byte[]> _sendQueue;
    /// <summary>
    /// Holds the socket and one 65535-byte buffer that is reused for every read on this connection.
    /// </summary>
    private class RecvStateStub
    {
        public Socket workSocket;
        public byte[] buffer = new byte[ReceiveBufferSize];
    }

    public static readonly int ReceiveBufferSize = 65535;
    public event Action OnConnectedEvent;
    public event Action OnClosedEvent;
    /// <summary>
    /// Arguments are the buffer, offset 0 and the byte count. The next read starts only after
    /// handlers return and then overwrites the array, so copy any bytes needed later.
    /// </summary>
    public event Action<byte[], int, int> OnReceiveMsgEvent;

    public TcpConnection()
    {
        this._sendQueue = new Queue<byte[]>();
    }

    /// <summary>
    /// The value passed as localPort is stored and used as the remote port.
    /// </summary>
    public void Initialize(string remoteIpAddr, int localPort)
    {
        _remoteIpAddr = remoteIpAddr;
        _remotePort = localPort;
    }

    public void Connect()
    {
        // An empty address or port 0 skips the connect attempt and only logs an error.
        if (!string.IsNullOrEmpty(_remoteIpAddr) && _remotePort != 0)
        {
            try
            {
                // IPAddress.Parse accepts only a literal address, not a host name; a malformed
                // string throws, and the catch below logs it.
                this._ipEndPoint = new IPEndPoint(IPAddress.Parse(_remoteIpAddr), this._remotePort);

                this._clientSocket = new Socket(this._ipEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                this._clientSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                this._clientSocket.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, true);
                Debug.Log("TcpConnection:", "Start Connect To ", this._ipEndPoint.ToString());
                // The socket passed as state is read back in OnConnected.
                this._clientSocket.BeginConnect(this._ipEndPoint.Address, this._ipEndPoint.Port, OnConnected, this._clientSocket);
            }
            catch (Exception e)
            {
				Debug.LogError("TcpConnection:", "Tcp socket create failed:", e.Message, "\n", e.StackTrace);
            }
        }
        else
        {
			Debug.LogError("TcpConnection:", "Connect:Dns.GetHostAddresses returns nothing");
        }
    }
    
    private void OnConnected(IAsyncResult ar)
    {
        Socket serverSocket = ar.AsyncState as Socket;
        //must call end connect to get result of BeginConnect
        try
        {
            // EndConnect throws if the connect failed. HandleException then releases the socket
            // and raises OnClosedEvent.
            serverSocket.EndConnect(ar);
        }
        catch (Exception e)
        {
            HandleException(e);
            return;
        }
        if (serverSocket.Connected)
        {
            Debug.Log("TcpConnection:", "Connected");
            // Non-blocking mode is set on every platform except the iPhone player.
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                serverSocket.Blocking = false;
            }

            if (OnConnectedEvent != null)
            {
                OnConnectedEvent();
            }			

            // The receive loop starts only after OnConnectedEvent handlers have run.
            RecvStateStub recvStateStub = new RecvStateStub();
            recvStateStub.workSocket = this._clientSocket;
            _clientSocket.BeginReceive(recvStateStub.buffer, 0, ReceiveBufferSize, 0, OnDataReceived, recvStateStub);
        }
    }

    private void OnDataReceived(IAsyncResult ar)
    {
        try
        {
            RecvStateStub recvStateStub = ar.AsyncState as RecvStateStub;
            Socket serverSocket = recvStateStub.workSocket;
            if (!serverSocket.Connected)
            {
                return;
            }
            // EndReceive returns 0 when the peer has closed the connection gracefully.
            int readBytes = serverSocket.EndReceive(ar);
            Debug.Log("DataReceived:" + readBytes);
            byte[] readBuffer = recvStateStub.buffer;
            if (readBytes > 0)
            {
                if (OnReceiveMsgEvent != null)
                {
                    OnReceiveMsgEvent(recvStateStub.buffer, 0, readBytes);
                }
            }
            else //TCP断开
            {
                if (readBytes == 0)
                {
					Debug.LogError("TcpConnection:", "OnDataReceived:Server Close the Connection!");
                    this.ReleaseSocket();
                    return;
                }
            }

            // Re-arms the receive with the same buffer, so only one receive is pending at a time.
            serverSocket.BeginReceive(readBuffer, 0, ReceiveBufferSize, 0, OnDataReceived, recvStateStub);
        }
        catch (Exception e)
        {
            HandleException(e);
        }
    }

    private void HandleException(Exception e)
    {
        if (e is SocketException)
        {
            Debug.LogWarning("TcpConnection:", String.Format("Socket Exception, ErrCode={0}, Info={1}",
                (e as SocketException).ErrorCode, e.ToString()));
        }
        else
        {
            Debug.LogWarning("TcpConnection:", String.Format("NetworkMgr Exception: Type={0}, Info={1}", e.GetType(), e.ToString()));
        }

        ReleaseSocket();
    }

    public void ReleaseSocket()
    {
        try
        {
            if (null != this._clientSocket)
            {
                this._clientSocket.Close();
                this._clientSocket = null;
            }
        }
        catch (Exception e)
        {
			Debug.LogWarning("TcpConnection:", "Close Socket Exception on ReleaseSocket:", e);
        }
        
        // Pending buffers are discarded. A send that is still in flight may complete later and
        // find the queue empty, which the Count check in OnDataSent allows for.
        lock (this._sendQueue)
        {
            this._sendQueue.Clear();
        }

        if (this.OnClosedEvent != null)
        {

            this.OnClosedEvent();
        }
    }
    
    /// <summary>
    /// Unlike ReleaseSocket, this leaves the send queue untouched and does not raise OnClosedEvent.
    /// </summary>
    public void Disconnect()
    {
        if (null != this._clientSocket)
        {
            this._clientSocket.Close();
            this._clientSocket = null;
        }
    }
    
    public bool Send(byte[] buffer)
    {
        try
        {
            lock (this._sendQueue)
            {
                // A non-empty queue means a send is already in flight, so the new buffer waits
                // behind it.
                if (this._sendQueue.Count > 0)
                {
                    this._sendQueue.Enqueue(buffer);
                }
                else
                {
                    this._sendQueue.Enqueue(buffer);
                    // The buffer stays at the head of the queue while it is in flight, so later
                    // Send calls queue up behind it.
                    DoSend(buffer);
                }
            }

            return true;
        }
        catch (Exception e)
        {
			HandleException(e);
        }

        return false;
    }

    void DoSend(byte[] buffer)
    {
        this._clientSocket.BeginSend(buffer, 0, buffer.Length, 0, new AsyncCallback(OnDataSent), this._clientSocket);
    }

    void OnDataSent(IAsyncResult ar)
    {
        try
        {
            Socket sendSocket = (Socket)ar.AsyncState;
            System.Int32 bytesSent = sendSocket.EndSend(ar);

            byte[] nextBuffer = null;
            lock (this._sendQueue)
            {
                // Removes the buffer that just completed and peeks at the next one. For example,
                // with [A,B]: A finishes, A is dequeued, and B is sent but stays at the head until
                // its own callback runs.
                if (this._sendQueue.Count > 0)
                    this._sendQueue.Dequeue();
                if (this._sendQueue.Count > 0)
                    nextBuffer = this._sendQueue.Peek();
            }

            // The next send starts outside the lock, so the queue is not held during BeginSend.
            if (null != nextBuffer)
                DoSend(nextBuffer);
        }
        catch (Exception e)
        {
			HandleException(e);
        }
    }

    public bool IsConnected()
    {
        // Socket.Connected reflects the outcome of the most recent I/O operation, not a live check
        // of the connection.
        return this._clientSocket != null && this._clientSocket.Connected;
    }
}
