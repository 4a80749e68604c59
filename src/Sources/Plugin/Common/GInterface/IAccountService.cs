using System.Collections.Generic;

namespace GCloud
{
	public delegate void RefreshAccessTokenHandler(Result result, List<Token> tokenList);

	public enum TokenType
	{
		None    = 0,
		Access  = 1,
		Refresh = 2,
		Pay     = 3,
	}


    /// <summary>
    /// 账号服务接口
    /// </summary>
    public interface IAccountService : IServiceBase
    {
        /// <summary>
        /// 初始化回调接口
        /// </summary>
        event AccountInitializeHandle InitializeEvent;
        /// <summary>
        /// 登入回调接口
        /// </summary>
        event AccountLoginHandle LoginEvent;	
        /// <summary>
        /// 登出回调接口
        /// </summary>
		event AccountLogoutHandle LogoutEvent;
        /// <summary>
        /// 重置账号回调接口
        /// 场景，如改为自己某个平台的账号
        /// </summary>
		event AccountResetHandle ResetEvent;
        /// <summary>
        /// 刷新accesstoken的回调接口
        /// </summary>
		event RefreshAccessTokenHandler RefreshAtkEvent;

        /// <summary>
        /// 初始化账号服务
        /// </summary>
        /// <param name="initInfo"></param>
        /// <returns></returns>
        bool Initialize(ApolloBufferBase initInfo);

        /// <summary>
        /// 登入
        /// </summary>
        /// <param name="channel"> 平台类型</param>
        void Login(ChannelType channel);

        /// <summary>
        /// 登出
        /// </summary>
        void Logout();

        /// <summary>
        /// 获取登录记录
        /// </summary>
        /// <param name="accountInfo"></param>
        /// <returns></returns>
        Result GetRecord(ref AccountInfo accountInfo);
        
        /// <summary>
        /// 根据平台类型获取appId
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
		string GetAppId(ChannelType platform);

		void RefreshAccessToken();

        /// <summary>
        /// 平台是否安装
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        bool IsPlatformInstalled(ChannelType platform);

        /// <summary>
        /// 是否支持api
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        bool IsPlatformSupportApi(ChannelType platform);

        /// <summary>
        /// 重置账号服务
        /// </summary>
        void Reset();
    }

}
