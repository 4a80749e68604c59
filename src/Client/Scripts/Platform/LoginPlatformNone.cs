using UnityEngine.Events;

public class LoginPlatformNone : LoginPlatformBase
{
    public override int LoginPlatformType { get { return LoginType.None; } }

    public override void Login(UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isUseLocalRecord = true)
    {
        onFail(false, string.Empty);
    }
}
