/*
 * Builds wheel item lists from downloaded config data and picks the list that matches a given
 * unlock count. DownloadWheelConfig asks ConfigCenterMgr to fetch the config file mapped to a
 * wheel type. GetWheelItems then reads that fetched config and rebuilds a lookup cache only when
 * the wheel type changes. It returns an empty array and calls onGetFail when the config or the
 * unlock count is missing.
 */
using System.Collections;
using System.Collections.Generic;
using pb;
public class WheelConfigObject
{
	/// <summary>
	/// Cache keyed by planetId and filled by SetupConfig; it stays null until the first successful
	/// GetWheelItems call.
	/// </summary>
	private Dictionary<int,List<ZhuanPanShowItem>> _configDict = null;
	private Dictionary<WheelType, string> _configKeyMap;

	private WheelType _currentType;
	
	public WheelConfigObject()
	{
		Dictionary<WheelType, string> configKeyMap = new Dictionary<WheelType, string>();
		configKeyMap.Add(WheelType.Normal, "ZhuanPanShow1_4_0.bytes");
		configKeyMap.Add(WheelType.Carnival, "ZhuanPanCarnival.bytes");
		_configKeyMap = configKeyMap;
	}

	void SetupConfig(ZhuanPanShowConfigAry configs)
	{
		_configDict = new Dictionary<int, List<ZhuanPanShowItem>>();
		for(int i=0,count=configs.ary.Count;i<count;i++)
		{
			// If two entries share a planetId, the later one overwrites the earlier.
			_configDict[(int)configs.ary[i].planetId] = configs.ary[i].rand;
		}
	}

	public IEnumerator DownloadWheelConfig(WheelType type, System.Action<object> onSuc, System.Action onFail = null, bool showLoading = false)
	{
		yield return MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig(_configKeyMap[type], onSuc, onFail, showLoading);
	}
    
	public WheelItem[] GetWheelItems(WheelType type, int unlockHandbookNum, System.Action onGetFail = null)
	{
		// _currentType starts at default(WheelType), so the null check forces the first build
		// whatever type is requested.
		if(_currentType != type || _configDict == null)
		{
			ZhuanPanShowConfigAry allConfig = (ZhuanPanShowConfigAry)MonoSingleton<ConfigCenterMgr>.Instance.GetConfig(_configKeyMap[type]);

			if(allConfig == null)
			{
				if(onGetFail != null)
					onGetFail();
				return new WheelItem[0];
			}

			_currentType = type;
			SetupConfig(allConfig);
		}

		// The unlock count is looked up against the planetId keys that SetupConfig stored.
		if(!_configDict.ContainsKey(unlockHandbookNum))
		{
			if(onGetFail != null)
				onGetFail();
			return new WheelItem[0];
		}

		List<ZhuanPanShowItem> zhuanPanItems = _configDict[unlockHandbookNum];
		int len = zhuanPanItems.Count;
		
		WheelItem[] retWheelItems = new WheelItem[len];
		for (int i = 0; i < len; i++)
		{
			ZhuanPanShowItem showItems = zhuanPanItems[i];
			// Item ids are 1-based, so three entries become ids 1, 2 and 3.
			retWheelItems[i] = new WheelItem(i + 1, showItems.key, showItems.value);
		}
		return retWheelItems;
	}
}
