/*
 * Keeps one active ILoginPlatform behind a lazily created singleton, turning an integer login type
 * into a concrete class through a lookup map and creating it by reflection. The first read of
 * Instance fills the map and installs the type -1 platform. Switching logs out and destroys the
 * old platform before creating and initializing the new one. Bind and logout events are handled
 * only after AddEventListeners runs; a bind runs a Facebook login whose success starts the account
 * binding.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class LoginPlatformManager
{
    private const int DefaultLoginType = -1;

    private ILoginPlatform inf;

    private static LoginPlatformManager s_instance = null;

    private static readonly Dictionary<int, Type> s_platformTypeMap = new Dictionary<int, Type>();

    public static LoginPlatformManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new LoginPlatformManager();
                // The map must be filled before Initialize calls CreatePlatform, and
                // Dictionary.Add throws on a repeated key, so this runs only inside the null
                // check.
                InitializePlatformMap();
                s_instance.Initialize();
            }
            return s_instance;
        }
    }

    private static void InitializePlatformMap()
    {
        s_platformTypeMap.Add(-1, typeof(LoginPlatformNone));
        s_platformTypeMap.Add(0, typeof(LoginPlatformGuest));
        s_platformTypeMap.Add(1, typeof(LoginPlatformFacebook));
    }

    public ILoginPlatform CurrentLoginPlatform
    {
        get { return inf; }
        private set { inf = value; }
    }

    private void Initialize()
    {
        if (CurrentLoginPlatform == null)
        {
            CurrentLoginPlatform = CreatePlatform(DefaultLoginType);
            CurrentLoginPlatform.InitializePlatform();
        }
    }

	public void AddEventListeners()
    {
        EventCenter.AddListener("BindAccount", new UnityAction<object>(OnBindAccount));
        EventCenter.AddListener("Logout", new UnityAction<object>(OnLogout));
    }

    private void Destroy()
    {
        EventCenter.RemoveListener("BindAccount", new UnityAction<object>(OnBindAccount));
        EventCenter.RemoveListener("Logout", new UnityAction<object>(OnLogout));
        DestroyCurrentPlatform();
    }

    private void OnBindAccount(object o)
    {
        // The bind event is ignored unless the current platform is Facebook.
        if (CurrentLoginPlatform is LoginPlatformFacebook)
        {
            (CurrentLoginPlatform as LoginPlatformFacebook).Login(OnFBLoginSuccess, OnFBLoginFail, true);
        }
    }

    private void OnFBLoginSuccess(LoginUserDataBase userData)
    {
        if (CurrentLoginPlatform is LoginPlatformFacebook)
        {
            (CurrentLoginPlatform as LoginPlatformFacebook).StartBindAccount(userData);
        }
    }

    private void OnFBLoginFail(bool canceled, string error)
    {
        TopTip.Show(Language.GetText("Common.connectFBFailed", true), 2f, null);
    }

    public ILoginPlatform SwitchPlatform(int loginType)
    {
        // Asking for the current type returns the same instance, so its cached user data survives.
        if (CurrentLoginPlatform != null && CurrentLoginPlatform.LoginPlatformType == loginType)
            return CurrentLoginPlatform;

        DestroyCurrentPlatform();
        CurrentLoginPlatform = CreatePlatform(loginType);
        CurrentLoginPlatform.InitializePlatform();

        return CurrentLoginPlatform;
    }

    public void DestroyCurrentPlatform()
    {
        if (CurrentLoginPlatform != null)
        {
            CurrentLoginPlatform.Logout();
            CurrentLoginPlatform.DestroyPlatform();
            CurrentLoginPlatform = null;
        }
    }

    public void ResetPlatformCustom(ILoginPlatform platform)
    {
        // Swaps the reference without logging out or destroying the old platform and without
        // initializing the new one.
        CurrentLoginPlatform = platform;
    }

    public ILoginPlatform CreatePlatform(int loginType)
    {
        int key = loginType;
        // Unknown types fall back to -1, so loginType 7 yields a LoginPlatformNone; the exception
        // fires only if -1 itself is unmapped.
        if (!s_platformTypeMap.ContainsKey(loginType))
        {
            key = -1;
        }

        Type pType;
        s_platformTypeMap.TryGetValue(key, out pType);
        if (pType == null)
        {
            throw new ArgumentException("loginType invalid");
        }

        return (ILoginPlatform)Activator.CreateInstance(pType);
    }

    private void OnLogout(object args)
    {
        // Logging out returns to the type -1 platform, which also logs out and destroys the
        // current one.
        SwitchPlatform(-1);
    }

    public LoginPlatformFacebook Facebook
    {
        get { return Instance.CurrentLoginPlatform as LoginPlatformFacebook; }
    }

    public void PreloadPlatform()
    {
        FacebookUtil.InitSdk(null);
    }
}
