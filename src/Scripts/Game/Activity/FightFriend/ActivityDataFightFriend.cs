/// <summary>
/// Activity entry whose construction asks AttackFriendActivityMgr to fetch its data. It is shown
/// only while the manager allows attacking a friend and, when a remaining time is displayed, that
/// time is above zero. ShowCondition hands control to its XLua delegate when one is set.
/// </summary>
public class ActivityDataFightFriend : ActivityData
{
    private static  XLua.__Gen_Hotfix_Delegate0  _c__Hitfix0_ctor;
    private static  XLua.__Gen_Hotfix_Delegate20  __Hitfix0_ShowCondition;
    public ActivityDataFightFriend(LitJson.JsonData json) : base(json)
    {
        CSharpSingleton<AttackFriendActivityMgr>.Instance.RequestData();
        if (_c__Hitfix0_ctor != null) {
            _c__Hitfix0_ctor.Invoke(this,json);
        }
    }

    protected override bool ShowCondition()
    {
        if (__Hitfix0_ShowCondition != null) {
            return  __Hitfix0_ShowCondition.Invoke(this);
        }
        return ((showRemainSecond && ActivityRemainSecond > 0) || !showRemainSecond) && CSharpSingleton<AttackFriendActivityMgr>.Instance.CanAttackFriend();
    }
}
