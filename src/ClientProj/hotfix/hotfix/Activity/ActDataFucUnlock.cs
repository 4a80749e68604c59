/*
 * Activity entry that is shown only while the unlock manager reports that not everything is
 * unlocked.
 */
using LitJson;

class ActDataFucUnlock : ActivityData
{
    public ActDataFucUnlock(string actId, ActivityType actType, int actOrder) : base(actId, actType, actOrder)
    {

    }

    protected override bool ShowCondition()
    {
        return !MonoSingleton<FucUnlockMgr>.Instance.AllUnlock();
    }

}
