using LitJson;

class ActDataUnion : ActivityData
{
    public ActDataUnion(JsonData json) : base(json)
    {
    }

    public ActDataUnion(string actId, ActivityType actType, int actOrder) : base(actId, actType, actOrder)
    {
    }
}
