using UnityEngine;
using UnityEngine.Events;

public class LoginPlatformGuest : LoginPlatformBase
{
    public override int LoginPlatformType { get { return LoginType.Guest; } }

    public override bool IsGuest()
    {
        return true;
    }

    public override void Login(UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isUseLocalRecord = true)
    {
        onSuccess(new LoginUserDataBase
        {
            uid = NativeInterface.deviceUniqueIdentifier,
            nick = string.Empty,
            gender = string.Empty,
        });
    }

    public override WWWForm CreateLoginForm(LoginUserDataBase userData)
    {
        WWWForm form = new WWWForm();
        form.AddField("loginType", LoginPlatformType);
        form.AddField("siteuid", userData.uid);
        form.AddField("sig", Utils.StringToMD5(string.Format("{0}|{1}|{2}|{3}", userData.uid, userData.nick, userData.gender, Config.UserDataKey)));
        return form;
    }
}
