/*
 * Supplies default behaviour for login platforms: each hook is a no-op or returns an empty string,
 * null or false, so subclasses override only what they need. StoreUserData and RetrieveUserData
 * share the cached user data, and Freeze/Unfreeze toggle the frozen flag, which nothing here
 * reads.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class LoginPlatformBase : ILoginPlatform
{
    public abstract int LoginPlatformType { get; }

    // 缓存登录返回的用户数据，供需要调 API 的接口使用 
    protected LoginUserDataBase _userDataCache;

    protected bool frozen = false;

    public virtual string GetLoginFailTipsKey(bool isCancel)
    {
        return string.Empty;
    }

    public virtual void InitializePlatform()
    {
    }

    public virtual void DestroyPlatform()
    {
    }

    /// <summary>
    /// The default never invokes onSuccess or onFail, so a caller waiting on either callback gets
    /// neither unless a subclass overrides this.
    /// </summary>
    public virtual void Login(UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isUseLocalRecord = true)
    {
    }

    public virtual void PostProcessLoginFail()
    {
    }

    public virtual void Logout()
    {
    }

    public virtual WWWForm CreateLoginForm(LoginUserDataBase userData)
    {
        // Returns no form; subclasses that send login requests must override this.
        return null;
    }

    public virtual void FulfilLoginRequestForm(WWWForm form)
    {
    }

    public virtual void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    public virtual void StoreUserData(LoginUserDataBase userData)
    {
        _userDataCache = userData;
    }

    public virtual LoginUserDataBase RetrieveUserData()
    {
        return _userDataCache;
    }

    public virtual bool IsGuest()
    {
        return false;
    }

    public virtual void Freeze()
    {
        frozen = true;
    }

    public virtual void Unfreeze()
    {
        frozen = false;
    }
}
