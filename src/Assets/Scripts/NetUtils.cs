/*
 * Helpers for building server requests: adding the session fields and the language to form posts,
 * filling the head of protobuf requests by reflection, prefixing and stripping the CGI base URL,
 * and turning a request path into a function name. Session data is read from Global.userData; when
 * it is null, neither the session fields nor the proto head are added.
 */
using System;
using System.Reflection;
using LitJson;
using Helper;
using UnityEngine;
using UnityEngine.Networking;
using HTTPClient = Helper.HTTPClient;

public class NetUtils
{
	/// <summary>
	/// Creates a form when none is passed; the language field is added even when no user is logged
	/// in.
	/// </summary>
	public static WWWForm AddDefaultFields(WWWForm www = null)
	{
		if (www == null)
		{
			www = new WWWForm();
		}
		if (Global.userData != null)
		{
            www.AddField("_mtkey", Global.userData.mtkey);
            www.AddField("_skey", Global.userData.skey);
            www.AddField("_uid", Global.userData.uid);
			www.AddField("_version", Global.version);
            www.AddField("_device", Global.userData.device);
            www.AddField("_channel", Global.userData.channel);
		}

        www.AddField("language", SupportedLanguages.ServerMap[Language.CurrentLanguage]);

		return www;
	}

	public static void AddDefaultProtoFields(ProtoBuf.IExtensible req)
	{
		// Reflection lets any message type that has a head property be filled; types without one
		// are left unchanged.
		var property = req.GetType().GetProperty("head");
        if (property != null && Global.userData != null)
		{
			pb.RequestHead head = (pb.RequestHead)property.GetValue(req, null);
			// A missing head is created, and the completed head is written back through the
			// property setter.
			if (head == null)
			{
				head = new pb.RequestHead();
			}
            head.mtkey = Global.userData.mtkey;
            head.skey = Global.userData.skey;
            // uid is cast to uint for the proto field.
            head.uid = (uint)Global.userData.uid;
			head.version = Global.version;
            head.device = Global.userData.device;
            head.channel = Global.userData.channel;
            head.language = ConvertToLanguageEnum(SupportedLanguages.ServerMap[Global.CurrentLanguage]);
			property.SetValue(req, head, null);
		}
	}

    /// <summary>
    /// Any string not listed, including an unmapped language name, yields LANGUAGE_NONE.
    /// </summary>
    public static pb.LANGUAGE_TYPE ConvertToLanguageEnum(string languageStr)
    {

        switch(languageStr)
        {
            case "English":
                return pb.LANGUAGE_TYPE.LANGUAGE_ENGLISH;
            case "Chinese":
                return pb.LANGUAGE_TYPE.LANGUAGE_CHINESE;
            case "ChineseTraditional":
                return pb.LANGUAGE_TYPE.LANGUAGE_CHINESE_TRADITIONAL;
            default:
                return pb.LANGUAGE_TYPE.LANGUAGE_NONE;
        }
    }

	public static string AddCGIBaseURL(string url)
	{
		// The base URL is prepended only once user data exists; before that the path is returned
		// as given.
		if (Global.userData != null)
		{
			url = Global.CgiBaseUrl + url;
		}
		return url;
	}

	// Called the server have no response
	public static void BadNetwork()
	{
		// Range with int bounds excludes the upper one, so this picks one of the keys
		// Common.badNetworks0, 1 or 2 at random.
		TopTip.Show(Language.GetText("Common.badNetworks" + UnityEngine.Random.Range(0, 3)));
	}

	public static string ConvertFullUrlToGameUrl(string url)
	{
		// Every occurrence of the base URL is removed, not just a leading one.
		return url.Replace(Global.CgiBaseUrl, string.Empty);
	}

    public static string GetFunctionName(string gameUrl)
    {
        // Example: "user/login/extra" becomes "user_login"; "ping" has one part and is returned
        // unchanged; "/user/login" yields "_user" because the leading slash makes the first part
        // empty.
        var urlSplits = gameUrl.Split('/');
        if (urlSplits.Length >= 2)
        {
			return urlSplits[0] + "_" + urlSplits[1];
        }
        return gameUrl;
    }

	public static string GetFunctionNameFromFullUrl(string fullUrl)
	{
		return GetFunctionName(ConvertFullUrlToGameUrl(fullUrl));
	}
}
