/*
 * Sends push registration, system language lookup and push disposal to the native class for the
 * current platform. Platforms with no case do nothing, and the language lookup returns Unknown for
 * them. The file also supplies a device identifier that is created on first use and kept in
 * PlayerPrefs.
 */
using UnityEngine;
using System;

public class NativeInterface
{
    /// <summary>
    /// Registers the notify.
    /// </summary>
    public static void RegisterNotify()
    {        switch(Application.platform)
        {
        case RuntimePlatform.Android:
            {
                // Android registers with the user's uid, so Global.userData must already be filled
                // in, which means after login.
                AndroidNative.RegisterNotify(Global.userData.uid.ToString());
            }
            break;
        case RuntimePlatform.IPhonePlayer:
            {
                // On iOS this does nothing unless push permission is on. When it is on, it
                // registers Firebase and starts reporting the token.
                IOSNative.RegisterNotifyOnLogin();
            }
            break;
        }
    }

    public static SystemLanguage GetSystemLanguage()
    {
        // Only Android queries the native side. iPhone and every other platform get Unknown.
        SystemLanguage language = SystemLanguage.Unknown;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                {
                    language = AndroidNative.GetSystemLanguage();
                }
                break;       
        }

        return language;
    }

    public static void DisposePush() {
        switch(Application.platform)
        {
        case RuntimePlatform.Android:
            {
                AndroidNative.DisposePush();
            }
            break;
        }
    }

	private static string _deviceUniqueIdentifier = string.Empty;
    public static string deviceUniqueIdentifier 
    {
        get
        {
            // The value is cached in the static field after the first read, so it is generated and
            // logged only once per run.
            if (string.IsNullOrEmpty(_deviceUniqueIdentifier)) 
            {
                if (string.IsNullOrEmpty(_deviceUniqueIdentifier))
                {
                    _deviceUniqueIdentifier = GenDeviceUniqueIdentifier();
                }
				
                Debug.Log("[deviceUniqueIdentifier] " + _deviceUniqueIdentifier);
            }

            return _deviceUniqueIdentifier;
        }
    }

    private static string GenDeviceUniqueIdentifier()
    {
        // Reusing the stored value keeps the identifier the same across app restarts until
        // PlayerPrefs is cleared.
        string result = PlayerPrefs.GetString("_DeviceUniqueIdentifier_", string.Empty);
        if (string.IsNullOrEmpty(result))
        {
            // A 16-byte Guid encodes to 24 Base64 characters ending in "==". Removing "=" leaves
            // 22 characters, and removing any "+" shortens it further. Any "/" characters stay.
            result = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            result = result.Replace("=", "");
            result = result.Replace("+", "");

            PlayerPrefs.SetString("_DeviceUniqueIdentifier_", result);
            // Saving right away writes the new identifier to disk, so a crash before a normal save
            // can't lose it.
            PlayerPrefs.Save();
        }
        return result;
    }
}
