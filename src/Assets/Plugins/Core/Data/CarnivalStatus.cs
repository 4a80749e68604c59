using UnityEngine;




/// <summary>
/// 嘉年华时期
/// </summary>
public enum CarnivalPeriod
{
	None,
	OnlineBefore,		//联网之前
	Online,			//联网
	Offline,		//离线
}
