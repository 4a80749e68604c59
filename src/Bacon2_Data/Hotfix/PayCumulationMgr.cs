/*
 * Tracks the cumulative diamond recharge activity. RequestData loads the tier list, the charged
 * total and two bitmasks from the server: bit i of _done marks tier i as reached, and bit i of
 * _received marks its reward as claimed. Diamond purchases arrive through the PaySucc event and
 * extend _done locally, and GetReward sets a received bit after a successful claim. The count and
 * claim properties read both masks through IsDone and IsReceived.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PayCumulationMgr : CSharpSingleton<PayCumulationMgr>
{
	private List<PayCumulationData> _datas;

	private int _done;
	private int _received;
	private int _remainSec;
	private bool _isRequesting;
	private bool _isDataBack;
	private int _chargedNum;
	private string _activityDate;

	public PayCumulationMgr()
	{
		_datas = new List<PayCumulationData>();
		IsRequesting = false;
		IsDataBack = false;
		EventCenter.AddListener( "Logout", OnLogout );
		EventCenter.AddListener( "PaySucc", OnPaySucc );
	}

	public bool IsRequesting
	{
		get { return _isRequesting; }
		private set { _isRequesting = value; }
	}

	public bool IsDataBack
	{
		get { return _isDataBack; }
		private set { _isDataBack = value; }
	}

	public int DataCount
	{
		get { return _datas.Count; }
	}

	/// <summary>
	/// 已充值钻石数量
	/// </summary>
	public int ChargedNum
	{
		get { return _chargedNum; }
		private set { _chargedNum = value; }
	}

	/// <summary>
	/// 活动时间
	/// </summary>
	public string ActivityDate
	{
		get { return _activityDate; }
		private set { _activityDate = value; }
	}

	/// <summary>
	/// 剩余时间
	/// </summary>
	public string RemainTime
	{
		// _remainSec is assigned only in RequestData, so this shows the remaining time from the
		// last response rather than a live countdown.
		get { return Utils.GetCountDownLongString( _remainSec ); }
	}

	/// <summary>
	/// 是否可领取奖励
	/// </summary>
	public bool CanClaim
	{
		get
		{
			// True as soon as any tier is reached but not yet claimed.
			for( int i = 0, imax = DataCount; i < imax; i++ )
			{
				if( IsDone( i ) && ! IsReceived( i ) )
				{
					return true;
				}
			}
			return false;
		}
	}

	public int DoneNum
	{
		get
		{
			var value = 0;
			for( int i = 0, imax = DataCount; i < imax; i++ )
			{
				if( IsDone( i ) ) {
					value++;
				}
			}
			return value;
		}
	}

	public int ReceivedNum
	{
		get
		{
			var value = 0;
			for( int i = 0, imax = DataCount; i < imax; i++ ) {
				if( IsReceived( i ) ) {
					value++;
				}
			}
			return value;
		}
	}

	private void OnLogout( object obj )
	{
		EventCenter.RemoveListener( "Logout", OnLogout );
		EventCenter.RemoveListener( "PaySucc", OnPaySucc );
		Reset();
	}

	private void OnPaySucc( object obj )
	{
		var shop = (ShopListItem)obj;
		// Only diamond purchases count toward the activity total.
		if( shop == null || shop.buyType != ShopType.Diamond ) {
			return;
		}

		ChargedNum += shop.BuyNum;
		// Walks the tiers in order and stops at the first one not reached; with limits 100, 300
		// and 600 and a total of 350, bits 0 and 1 are set and the loop stops at tier 2.
		for( int i = 0, imax = DataCount; i < imax; i++ )
		{
			if( ChargedNum >= _datas[ i ].DiamondLimit ) {
				_done |= 1 << i;
			}
			else {
				break;
			}
		}
	}

	/// <summary>
	/// 请求累计充值活动数据
	/// </summary>
	public void RequestData( Action callBack = null )
	{
		IsRequesting = true;
		var wwwForm = new WWWForm();
		wwwForm.AddField( "id", "cumuRecharge" );
		HTTP.Submit( "action/detail/", wwwForm, new HTTPCallback( ( json, obj ) =>
		{
			// Cleared before the result check, so a failed response also ends the request, while
			// IsDataBack and the callback happen only on success.
			IsRequesting = false;
			var ret = JsonUtils.GetRequestRet( json );
			if( ret != 0 ) {
				return;
			}

			json = JsonUtils.GetJson( json, "data" );
			var configs = JsonUtils.GetArray( json, "config" );
			for( int i = 0, imax = configs.Length; i < imax; i++ )
			{
				_datas.Add( new PayCumulationData( configs[ i ] ) );
			}
			_remainSec = JsonUtils.GetInt( json, "remainSec", 0 );
			// Dates arrive as yyyyMMdd and are shown as yyyy-MM-dd, joined by a tilde.
			var startDate = DateTime.ParseExact( JsonUtils.GetString( json, "startDate" ), "yyyyMMdd", null );
			var endDate = DateTime.ParseExact( JsonUtils.GetString( json, "endDate" ), "yyyyMMdd", null );
			ActivityDate = $"{startDate.ToString( "yyyy-MM-dd" )}~{endDate.ToString( "yyyy-MM-dd" )}";

			json = JsonUtils.GetJson( json, "db" );
			ChargedNum = JsonUtils.GetInt( json, "diamond" );
			_done = JsonUtils.GetInt( json, "bitDone" );
			_received = JsonUtils.GetInt( json, "bitecv" );
			IsDataBack = true;
			if( callBack != null ) {
				callBack();
			}
		} ) );
	}

	/// <summary>
	/// 领取累计充值奖励
	/// </summary>
	public void GetReward( int index, Action<bool> callBack, bool showFailTip = true )
	{
		var wwwForm = new WWWForm();
		wwwForm.AddField( "id", "cumuRecharge" );
		wwwForm.AddField( "Index", index );
		GameStateUtils.ActiveLoadingUntil( HTTP.Submit( "action/reward/", wwwForm, new HTTPCallback( ( json, obj ) =>
		{
			var ret = JsonUtils.GetRequestRet( json );
			if( ret == 0 )
			{
				MonoSingleton<RewardMgr>.Instance.ShowRewardDirectly( JsonUtils.GetJson( json, "data" ) );
				// The claim index is treated as one-based here: index 1 sets bit 0, which
				// IsReceived(0) reads.
				_received |= 1 << ( index - 1 );
			}

			if( callBack != null ) {
				callBack( ret == 0 );
			}
		} ), showFailTip ) );
	}

	public PayCumulationData GetData( int index )
	{
		if( index < 0 || index >= _datas.Count ) {
			// Out-of-range indexes get an empty tier instead of an exception.
			return new PayCumulationData();
		}
		return _datas[ index ];
	}

	public bool IsDone( int index )
	{
		return ( _done & 1 << index ) > 0;
	}

	public bool IsReceived( int index )
	{
		return ( _received & 1 << index ) > 0;
	}
}
