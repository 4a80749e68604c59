using LitJson;

class ActDataCrony : ActivityData
{
    public ActDataCrony(JsonData json) : base(json)
    {
    }
}
