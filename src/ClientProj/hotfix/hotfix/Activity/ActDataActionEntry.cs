class ActDataActionEntry : ActivityData
{
    public ActDataActionEntry(string actId, ActivityType actType, int actOrder) : base(actId, actType, actOrder)
    {
    }
}
