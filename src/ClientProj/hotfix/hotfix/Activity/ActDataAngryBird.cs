/*
 * Activity data whose notice flag comes only from the user's daily-first-entry flag, replacing the
 * base condition.
 */
using LitJson;

class ActDataAngryBird : ActivityData
{
	public ActDataAngryBird(JsonData json)
		: base(json)
	{
	}

	public ActDataAngryBird(string actId, ActivityType actType, int actOrder) : base(actId, actType, actOrder)
	{
		
	}

	public override void NoticeCondition()
	{
		IsNotice = Global.userData.dailyFirstIn;
	}
}
