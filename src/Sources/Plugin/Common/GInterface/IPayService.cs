using System;


namespace GCloud
{
	public delegate void OnApolloPaySvrEvenHandle(ApolloBufferBase payResponseInfo);
	public delegate void OnApolloPayInitHandle(Result result);


    /// <summary>
    /// 支付服务
    /// </summary>
    public interface IPayService : IServiceBase
    {
        /// <summary>
        /// 支付事件
        /// </summary>
        event OnApolloPaySvrEvenHandle PayEvent;
		event OnApolloPayInitHandle InitializeEvent;

		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="initInfo"></param>
		/// <returns></returns>
		bool Initialize(ApolloBufferBase initInfo);
        
        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        bool Pay(ActionBufferBase payInfo);

		void Action(ActionBufferBase info, ActionDelegate callback);

        void ClearPayEvent();

		bool Dipose();

		IExtendPayServiceBase GetExtendService();

    }


    


}
