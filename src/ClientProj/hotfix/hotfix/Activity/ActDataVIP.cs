/*
 * Loads VIP data on construction and clears isDone after each base refresh.
 */
using LitJson;

class ActDataVIP : ActivityData
{
    public ActDataVIP(JsonData json)
        : base(json)
    {
        VIPMgr.LoadData();
    }

    public override void OnRefreshActData()
    {
        base.OnRefreshActData();
        isDone = false;
    }
}
