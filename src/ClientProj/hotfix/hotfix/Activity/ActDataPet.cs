using LitJson;

class ActDataPet : ActivityData
{
    public ActDataPet(JsonData json) : base(json)
    {
    }

    public ActDataPet(string actId, ActivityType actType, int actOrder) : base(actId, actType, actOrder)
    {
    }
}
