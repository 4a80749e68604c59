namespace GCloud
{
	public delegate void ConnectEventHandler(Result result, ConnectedInfo loginInfo);
	public delegate void ReconnectEventHandler(Result result);
	public delegate void DisconnectEventHandler(Result result);
	public delegate void RecvedDataHandler();
	public delegate void RecvedUdpDataHandler();
	public delegate void ConnectorErrorEventHandler(Result result);
	public delegate void RouteChangedEventHandler(ulong serverId);

    /// <summary>
    /// GCloud连接器
    /// 封装了连接草作	
    /// </summary>
    public interface IConnector : IServiceBase
    {

        /// <summary>
        /// 连接连接回调
        /// </summary>
        event ConnectEventHandler ConnectEvent;
        /// <summary>
        /// 连接重连回调
        /// </summary>
        event ReconnectEventHandler ReconnectEvent;
        /// <summary>
        /// 断开连接回调
        /// </summary>
        event DisconnectEventHandler DisconnectEvent;
        /// <summary>
        /// 收到网络数据回调
        /// </summary>
        event RecvedDataHandler RecvedDataEvent;
		event RecvedUdpDataHandler RecvedUdpDataEvent;
		event ConnectorErrorEventHandler ErrorEvent;
		event RouteChangedEventHandler RouteChangedEvent;

        /// <summary>
        /// 连接信息
        /// 登录信息、IP、端口等
        /// </summary>
        ConnectedInfo ConnectedInfo { get; }
        /// <summary>
        /// 是否已经连接
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// 连接器初始化
        /// </summary>
        /// <param name="initInfo"></param>
        /// <returns></returns>
        Result Initialize(ConnectorInitInfoBase initInfo);
        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        Result Connect(uint timeout = 10);
        /// <summary>
        /// 重新连接服务器
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        Result Reconnect(uint timeout = 10);
        /// <summary>
        /// 断开连接
        /// </summary>
        /// <returns></returns>
        Result Disconnect();
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        Result WriteData(byte[] data, RouteInfoBase routeInfo, int len = -1);
        /// <summary>
        /// 读取下网络包
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        Result ReadData(out byte[] buffer);
        Result ReadData(ref byte[] buffer, ref int realLength);
		Result ReadUdpData(out byte[] buffer);
        Result GetSessionStopReason(ref int result, ref int reason, ref int excode);
        Result ReportAccessToken(string accessToken,ulong expire);
    }

}
