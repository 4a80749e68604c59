/*
 * GetTexts returns an empty dictionary for every platform and language, and ReplaceTexts returns
 * its text unchanged.
 */
using System.Collections.Generic;

public static class SpecialLanguage
{
	public static Dictionary<string, string> GetTexts()
	{
		// Uses the running platform and the current language.
		return GetTexts(Global.platform, Language.CurrentLanguage);
	}

	public static Dictionary<string, string> GetTexts(Platform platform, string language)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();

		switch (platform)
		{
		case Platform.Tencent:
		{
			break;
		}

		default:
		{
			if (language == SupportedLanguages.ChineseTraditional)
			{
			}
			
			break;
		}

		}

		return dict;
	}

	public static string ReplaceTexts(string text)
	{
		return text;
	}
}
