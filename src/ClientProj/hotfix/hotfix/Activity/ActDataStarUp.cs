/*
 * Construction passes the JSON to the seven-days star data, and notice follows its CanGetReard
 * flag.
 */
using LitJson;

class ActDataStarUp : ActivityData
{
	public ActDataStarUp(JsonData json)
		: base(json)
	{
		CSharpSingleton<SevenDaysStarData>.Instance.ParseData(json);
	}

	public override void NoticeCondition()
	{
		IsNotice = CSharpSingleton<SevenDaysStarData>.Instance.CanGetReard;
	}
}
