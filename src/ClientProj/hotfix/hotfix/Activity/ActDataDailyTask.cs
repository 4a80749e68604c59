using LitJson;

class ActDataDailyTask : ActivityData
{
    public ActDataDailyTask(JsonData json) : base(json)
    {
    }
}
