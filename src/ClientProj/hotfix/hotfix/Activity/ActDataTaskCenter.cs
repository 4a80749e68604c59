class ActDataTaskCenter : ActivityData
{
    public ActDataTaskCenter(string actId, ActivityType actType, int actOrder) : base(actId, actType, actOrder)
    {
    }
}
