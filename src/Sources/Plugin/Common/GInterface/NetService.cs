/*
 * Network reachability states, notification delegate types, and a service interface that raises an
 * event when reachability changes and can be asked for the current state.
 */
namespace GCloud
{
	public enum NetworkState
	{
		NotReachable = 0,
		ReachableViaWWAN = 1,
		ReachableViaWiFi = 2,
	}

	public delegate void NetworkStateChanged(NetworkState state);

	public delegate void NetworkStateChangedNotify(NetworkState state);



	/// <summary>
	/// 网络服务
	/// </summary>
	public interface INetworkService : IServiceBase
	{

        /// <summary>
        /// 网络状态变化回调
        /// </summary>
		event NetworkStateChanged NetworkChangedEvent;
        /// <summary>
        /// 获取网络状况
        /// </summary>
        /// <returns></returns>
		NetworkState GetNetworkState();

	}
    

}
