/*
 * Holds paired queues: entry i of curPic goes with entry i of fbPic.
 */
using System.Collections.Generic;
using XLua;

public class DungeonInviteData
{
	public bool needRefresh;

	public List<int> curPic;

	public List<string> fbPic;

	private static __Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;

	public DungeonInviteData()
	{
		this.curPic = new List<int>();
		this.fbPic = new List<string>();
		if (_c__Hitfix0_ctor != null)
		{
			_c__Hitfix0_ctor.Invoke(this);
		}
	}
}
