/*
 * Holds one request and its response: the request header and body, which are joined into one wire
 * buffer, the response header, body and decoded message, a set of response listeners and a timeout
 * timer. StartTimeout arms the timer, and when it fires the timer sets a flag that callers can
 * poll with IsTimeout. InvokeResponseEvent passes DecodedRspMsg to every listener, and
 * InvokeResponseOnTimeout passes null. Dispose drops all listeners.
 */
using System;
using ProtoBuf;
using System.Timers;

public class PtlPackage
{
    /// <summary>
    /// Used as the timer Interval, which System.Timers.Timer takes in milliseconds.
    /// </summary>
    const int RecvTimeout = 10000; //请求超时时间设置，默认10秒

    private PtlHeader _reqHeader;
    private byte[] _reqBody;

    //reqBuffer是完整的二进制包
    private byte[] _reqBuffer;

    private PtlHeader _rspHeader;
    private byte[] _rspBody;

    private event Action<IExtensible> OnResponseEvent;
    Timer _timeoutTimer;
    /// <summary>
    /// Set only by OnTimeout and read through IsTimeout.
    /// </summary>
    bool _timeout;

    public IExtensible DecodedRspMsg { get; set; }

    public PtlPackage(PtlHeader reqHeader, byte[] reqBody)
    {
        _timeoutTimer = new Timer();
        ReqHeader = reqHeader;
        ReqBody = reqBody;
    }

    public PtlHeader ReqHeader { get { return _reqHeader; } set { _reqHeader = value; } }
    public byte[] ReqBody { get { return _reqBody; } set { _reqBody = value; } }
    public PtlHeader RspHeader { get { return _rspHeader; } set { _rspHeader = value; } }
    public byte[] RspBody { get { return _rspBody; } set { _rspBody = value; } }

    public byte[] GetBuffer()
    {
        // The buffer is built once and cached, so changing ReqHeader or ReqBody after the first
        // call does not change what is returned.
        if (null == _reqBuffer)
        {
            var body = ReqBody;
            // The header is always 24 bytes, so a 10-byte body gives a 34-byte buffer with the
            // body at offset 24. The MemoryStream wraps this fixed array and cannot grow.
            _reqBuffer = new byte[ReqHeader.GetLength() + body.Length];

            var writer = new System.IO.BinaryWriter(new System.IO.MemoryStream(_reqBuffer));
            PtlHeader.Encode(writer, ReqHeader);
            writer.Close();
            Buffer.BlockCopy(body, 0, _reqBuffer, ReqHeader.GetLength(), body.Length);
        }
        return _reqBuffer;
    }

    public void Dispose()
    {
        if (null != this.OnResponseEvent)
        {
            // 清除所有的回调
            foreach (Delegate d in this.OnResponseEvent.GetInvocationList())
            {
                // Removing each delegate leaves the event null, so later InvokeResponseEvent or
                // InvokeResponseOnTimeout calls do nothing.
                this.OnResponseEvent -= (Action<IExtensible>)d;
            }
        }
    }

    public void AddResponseListener(Action<IExtensible> listener)
    {
        if (null != listener)
        {
            this.OnResponseEvent += listener;
        }
    }

    public void InvokeResponseEvent()
    {
        if (null != this.OnResponseEvent)
        {
            this.OnResponseEvent(this.DecodedRspMsg);
        }
    }

    public void OnTimeout(object sender, ElapsedEventArgs e)
    {
        // Unsubscribing and stopping keeps the handler from running again, because the timer would
        // otherwise keep firing every interval.
        StopTimeout();
        _timeout = true;
    }

    public void StopTimeout()
    {
        _timeoutTimer.Elapsed -= OnTimeout;
        _timeoutTimer.Stop();
    }

    public void StartTimeout()
    {
        _timeoutTimer.Interval = RecvTimeout;
        _timeoutTimer.Elapsed += OnTimeout;
        _timeoutTimer.Start();
    }

    public void InvokeResponseOnTimeout()
    {
        if (null != this.OnResponseEvent)
        {
            // Listeners get null instead of a decoded message, which is how they can tell a
            // timeout from a reply.
            this.OnResponseEvent(null);
        }
    }

    public bool IsTimeout()
    {
        return _timeout;
    }
}
