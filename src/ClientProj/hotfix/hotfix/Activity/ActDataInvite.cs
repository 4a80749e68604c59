using LitJson;

class ActDataInvite : ActivityData
{
    public ActDataInvite(JsonData json) : base(json)
    {
    }
}
