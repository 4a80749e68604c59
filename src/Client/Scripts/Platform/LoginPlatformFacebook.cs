/*
 * Facebook login platform. Login requests public_profile and email, builds user data from the
 * access token and the profile cached in PlayerPrefs, then queries the Graph API for name, gender
 * and email and caches what comes back; onSuccess runs either way. CreateLoginForm turns that data
 * into a signed server form, which StartBindAccount also posts to bind the account. The remaining
 * methods wrap FB requests, shares and notifications.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using LitJson;
using UnityEngine;
using UnityEngine.Events;

public class LoginPlatformFacebook : LoginPlatformBase
{
    /// <summary>
    /// Set only after login succeeds, just before onSuccess is called.
    /// </summary>
    public static string Uid { get; private set; }

    public override int LoginPlatformType { get { return LoginType.Facebook; } }

    public override string GetLoginFailTipsKey(bool isCancel)
    {
        // A cancel yields an empty key rather than the failure text key.
        return isCancel ? string.Empty : "Common.connectFBFailed";
    }

    public override void InitializePlatform()
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    public override void Logout()
    {
        FB.LogOut();
    }

    public override void Login(UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isUseLocalRecord = true)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "email" }, result =>
        {
            // Cancel and error both fail; onFail gets the cancel flag and the error string.
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
            {
                onFail(result.Cancelled, result.Error);
                return;
            }
            // Cached values fill the profile first, so a failed Graph call still leaves the last
            // known name, gender and email.
            FacebookUserData userData = new FacebookUserData
            {
                uid = result.AccessToken.UserId,
                AccessToken = result.AccessToken.TokenString,
                nick = PlayerPrefs.GetString("Facebook.nick", string.Empty),
                gender = PlayerPrefs.GetString("Facebook.gender", string.Empty),
                email = PlayerPrefs.GetString("Facebook.email", string.Empty),
            };
            FB.API("/me?fields=name,gender,email", HttpMethod.GET, graph =>
            {
                // Each field passes its cached value as fallback, and the merged values are saved
                // back to PlayerPrefs.
                if (string.IsNullOrEmpty(graph.Error))
                {
                    JsonData json = JsonMapper.ToObject(graph.RawResult);
                    userData.nick = JsonUtils.GetString(json, "name", userData.nick);
                    userData.gender = JsonUtils.GetString(json, "gender", userData.gender);
                    userData.email = JsonUtils.GetString(json, "email", userData.email);
                    PlayerPrefs.SetString("Facebook.nick", userData.nick);
                    PlayerPrefs.SetString("Facebook.gender", userData.gender);
                    PlayerPrefs.SetString("Facebook.email", userData.email);
                }
                // Reached whether or not the Graph call succeeded.
                Uid = userData.uid;
                onSuccess(userData);
            });
        });
    }

    public override WWWForm CreateLoginForm(LoginUserDataBase userData)
    {
        FacebookUserData data = (FacebookUserData)userData;
        WWWForm form = new WWWForm();
        form.AddField("loginType", LoginPlatformType);
        form.AddField("name", data.nick);
        form.AddField("gender", data.gender);
        form.AddField("siteuid", data.uid);
        form.AddField("email", data.email);
        form.AddField("access_token", data.AccessToken);
        // MD5 of uid, nick, gender and Config.UserDataKey joined by |; uid 1, nick A, gender male
        // hashes 1|A|male| followed by the key.
        form.AddField("sig", Utils.StringToMD5(string.Format("{0}|{1}|{2}|{3}", data.uid, data.nick, data.gender, Config.UserDataKey)));
        return form;
    }

    public void StartBindAccount(LoginUserDataBase userData)
    {
        HTTP.Submit("game/bind/", CreateLoginForm(userData), (json, protoData) =>
        {
            int ret = JsonUtils.GetRequestRet(json);
            // An already-bound result also counts as success, so the user data is stored.
            if (ret == 0 || ret == (int)pb.CALVOTEC_ERR.E_GAME_BIND_HAD_BIND_USER)
            {
                StoreUserData(userData);
                TopTip.Show(Language.GetText("Common.connectFBSuccess", true), 2f, null);
            }
            else
            {
                TopTip.Show(Language.GetText("Common.connectFBFailed", true), 2f, null);
            }
        }, true);
    }

    public void InviteRequest(string message, List<object> filters, string title, FacebookDelegate<IAppRequestResult> callback)
    {
        FB.AppRequest(message, null, filters, null, null, string.Empty, title, callback);
    }

    public void AppRequest(string message, List<string> to, string data, string title, FacebookDelegate<IAppRequestResult> callback)
    {
        FB.AppRequest(message, to, null, null, null, data, title, callback);
    }

    public void ShareLink(string link, string title, string description, string picture, FacebookDelegate<IShareResult> callback)
    {
        // An empty picture is passed as null; link must be an absolute URI or new Uri throws.
        FB.ShareLink(new Uri(link), title, description, string.IsNullOrEmpty(picture) ? null : new Uri(picture), callback);
    }

    public void FeedShare(string toId, string link, string linkName, string title, string description, string picture, FacebookDelegate<IShareResult> callback)
    {
        FB.FeedShare(toId, new Uri(link), linkName, title, description, string.IsNullOrEmpty(picture) ? null : new Uri(picture), string.Empty, callback);
    }

    public void SendNotification(string openid, string message, string picture)
    {
        var formData = new Dictionary<string, string> { { "template", message }, { "href", picture } };
        // Posts template and href as form data with no callback, so the result is not observed.
        FB.API("/" + openid + "/notifications", HttpMethod.POST, null, formData);
    }
}
