/*
 * Turns property keys and reward records into localized text, icons and number labels for UI
 * widgets. Every public method first checks its own static delegate field marked [CSharpCallLua];
 * when a Lua function has been assigned there, the whole call is handed to it and the C# body is
 * skipped. Text lookups build a language key from a fixed prefix plus the property key and pass it
 * to Language.GetText. The icon setters return enumerators that must be run as coroutines, because
 * puzzle and wheel-skin icons wait for their bundles to load. SetRewardIcon delegates to
 * SetPropertyIcon, so both follow the same per-key icon rules.
 */
using DataCenter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class PropertyUtils : MonoBehaviour
{
    /// <summary>
    /// Null by default; once Lua assigns a function, GetPropertyNameText forwards to it. Every
    /// __Hitfix0_ field in this class works the same way for the method it sits above.
    /// </summary>
    [CSharpCallLua]
    private static Func<string, int, string> __Hitfix0_GetPropertyNameText = null;
	
	/// <summary>
	/// subKey fills the {0} slot of the localized pattern. If the pattern were "Piece {0}" and
	/// subKey 3, the result is "Piece 3". Patterns without a {0} slot ignore subKey, and the
	/// default of -1 is printed as is when the slot exists.
	/// </summary>
	public static string GetPropertyNameText(string propertyKey, int subKey = -1)
    {
        if (__Hitfix0_GetPropertyNameText != null)
        {
            return __Hitfix0_GetPropertyNameText(propertyKey, subKey);
        }
        return string.Format(Language.GetText("PropName." + propertyKey), subKey);
    }
    
    [CSharpCallLua]
    private static Func<string, string> __Hitfix0_GetPropertyDescription = null;
	
	
    /// <summary>
    /// Uses the "UI.actionBonusExplain." prefix, so the description table is kept separate from the
    /// name table used by GetPropertyNameText.
    /// </summary>
    public static string GetPropertyDescription(string propertyKey)
    {
        if (__Hitfix0_GetPropertyDescription != null)
        {
            return __Hitfix0_GetPropertyDescription(propertyKey);
        }
        return Language.GetText("UI.actionBonusExplain." + propertyKey);
    }

    [CSharpCallLua]
    private static Func<string, string> __Hitfix0_GetShopProductName = null;
	public static string GetShopProductName(string propertyKey)
    {
        if (__Hitfix0_GetShopProductName != null)
        {
            return __Hitfix0_GetShopProductName(propertyKey);
        }
        return Language.GetText("UI.shop.name." + propertyKey);
    }

    [CSharpCallLua]
    private static Func<string, string> __Hitfix0_GetShopProductDescription = null;
	public static string GetShopProductDescription(string propertyKey)
    {
        if (__Hitfix0_GetShopProductDescription != null)
        {
            return __Hitfix0_GetShopProductDescription(propertyKey);
        }
        return Language.GetText("UI.shop.desc." + propertyKey);
    }

    [CSharpCallLua]
    private static Func<RewardData, string> __Hitfix0_GetRewardDescription = null;
	/// <summary>
	/// Builds a single sentence listing every reward in the record, joined by the localized "and"
	/// text. A null record gives an empty string.
	/// </summary>
	public static string GetRewardDescription(RewardData rewardData)
    {
        if (__Hitfix0_GetRewardDescription != null)
        {
            return __Hitfix0_GetRewardDescription(rewardData);
        }
        if (rewardData == null)
        {
            return string.Empty;
        }
        var propertyNames = PropertyNames.GetPropertyNames();
        var descriptionList = new List<string>();
        for (int i = 0, imax = rewardData.RewardCount; i < imax; ++i)
        {
            var reward = rewardData.GetRewardByIndex(i);
            // Keys not listed by PropertyNames.GetPropertyNames are skipped silently, so unknown
            // rewards never show up in the sentence.
            if (!propertyNames.Contains(reward.propertyKey))
            {
                continue;
            }
            // {0} receives the formatted amount and {1} the subKey. An amount of zero or less
            // shows "?" instead of a number.
            var description = string.Format(
                Language.GetText("UI.actionBonus." + reward.propertyKey),
                reward.Num <= 0 ? "?" : Utils.FormatNum(reward.Num),
                reward.subKey);
            // Empty results are dropped so the joiner does not leave two separators side by side.
            if (!string.IsNullOrEmpty(description))
            {
                descriptionList.Add(description);
            }
        }
        // With no usable rewards, Join returns an empty string.
        return string.Join(Language.GetText("UI.actionBonus.and"), descriptionList.ToArray());
    }

    [CSharpCallLua]
    private static Func<List<string>, string> __Hitfix0_GetNameText = null;
	/// <summary>
	/// Names come from the user's property data rather than the language table, and they keep the
	/// order of the input list.
	/// </summary>
	public static string GetNameText(List<string> propertyKeyList)
    {
        if (__Hitfix0_GetNameText != null)
        {
            return __Hitfix0_GetNameText(propertyKeyList);
        }
        var nameList = new string[propertyKeyList.Count];
        for (int i = 0, imax = propertyKeyList.Count; i < imax; ++i)
        {
            nameList[i] = Global.userData.GetUserPropertyData(propertyKeyList[i]).PropertyName;
        }

        return string.Join(Language.GetText("UI.actionBonus.and"), nameList);
    }

    [CSharpCallLua]
    private static Func<Image, string, int, IEnumerator> __Hitfix0_SetPropertyIcon = null;
	
	/// <summary>
	/// Nothing runs until the caller iterates the enumerator (for example with StartCoroutine),
	/// including the null-image check inside the routine.
	/// </summary>
	public static IEnumerator SetPropertyIcon(Image iconImage, string propertyKey, int subItemKey = 0)
    {
        if (__Hitfix0_SetPropertyIcon != null)
        {
            return __Hitfix0_SetPropertyIcon(iconImage, propertyKey, subItemKey);
        }
        return SetPropertyIconRoutine(iconImage, propertyKey, subItemKey);
    }

    private static IEnumerator SetPropertyIconRoutine(Image iconImage, string propertyKey, int subItemKey)
    {
        if (null == iconImage)
        {
            yield break;
        }
        switch (propertyKey)
        {
            // While the puzzle bundle is loading, the "powPic" placeholder is shown and the
            // routine waits. Afterwards subItemKey selects a 1-based slot, so 3 picks
            // puzzleSprites[2]. An out-of-range key keeps whatever sprite the image already had.
            case "piece":// 拼图
                if (!PuzzleAssets.IsAssetLoaded)
                {
                    iconImage.sprite = Global.assets.rewardAssets.Get("powPic");
                    iconImage.SetNativeSize();
                    yield return new WaitUntil(() => PuzzleAssets.IsAssetLoaded);
                }
                if (subItemKey >= 1 && subItemKey <= Global.assets.puzzleSprites.Length)
                {
                    iconImage.sprite = Global.assets.puzzleSprites[subItemKey - 1];
                }
                break;
            case "baby"://小鸡
                // The sprite key is built from the subKey, so subItemKey 2 looks up "BirdProp_2".
                iconImage.sprite = Global.assets.rewardAssets.Get(string.Format("BirdProp_{0}", subItemKey));
                break;
            case "carnivalPiece":
                iconImage.sprite = Global.assets.rewardAssets.Get(MonoSingleton<CarnivalMgr>.Instance.GetCarnivalPieceKey());
                break;
            case "wheelSkin":
                // Unlike "piece", no placeholder is set here, so the image keeps its old sprite
                // until the icon bundle is loaded.
                if (!MonoSingleton<WheelSkinMgr>.Instance.IsIconBundleLoaded)
                {
                    yield return new WaitUntil(() => MonoSingleton<WheelSkinMgr>.Instance.IsIconBundleLoaded);
                }
                iconImage.sprite = MonoSingleton<WheelSkinMgr>.Instance.GetIconSprite(subItemKey);
                break;
            default:
                // Any other key is used directly as the sprite name in rewardAssets.
                iconImage.sprite = Global.assets.rewardAssets.Get(propertyKey);
                break;
        }
        // Runs after every branch so the image takes the size of whichever sprite was chosen.
        iconImage.SetNativeSize();
    }

    [CSharpCallLua]
    private static Action<Text, string, long, string> __Hitfix0_SetPropertyNumText = null;
	
	/// <summary>
	/// numFormat wraps the number, so with the default "x{0}" and num 1500 the default branch shows
	/// "x" followed by Utils.FormatNum(1500). The "vip" key ignores numFormat and uses its own
	/// localized pattern. "money" is shortened through Utils.ShortenMoney, and "petPiece" and
	/// "propRand" clear the label.
	/// </summary>
	public static void SetPropertyNumText(Text numText, string propertyKey, long num, string numFormat = "x{0}")
    {
        if (__Hitfix0_SetPropertyNumText != null)
        {
            __Hitfix0_SetPropertyNumText(numText, propertyKey, num, numFormat);
            return;
        }
        if (null == numText)
        {
            return;
        }
        switch (propertyKey)
        {
            case "vip":// vip经验
                numText.text = string.Format(Language.GetText("RewardsBox.GetVip"), num);
                break;
            case "money":
                numText.text = string.Format(numFormat, Utils.ShortenMoney(num, false));
                break;
            case "petPiece":
            case "propRand":
                numText.text = string.Empty;
                break;
            default:
                numText.text = string.Format(numFormat, Utils.FormatNum(num));
                break;
        }
    }

    [CSharpCallLua]
    private static Func<Image, RewardDetailData, IEnumerator> __Hitfix0_SetRewardIcon = null;
	
	public static IEnumerator SetRewardIcon(Image iconImage, RewardDetailData reward)
    {
        if (__Hitfix0_SetRewardIcon != null)
        {
            return __Hitfix0_SetRewardIcon(iconImage, reward);
        }
        return SetRewardIconRoutine(iconImage, reward);
    }

    private static IEnumerator SetRewardIconRoutine(Image iconImage, RewardDetailData reward)
    {
        yield return SetPropertyIcon(iconImage, reward.propertyKey, reward.subKey);
    }

    [CSharpCallLua]
    private static Action<Text, RewardDetailData, string> __Hitfix0_SetRewardNumText = null;
	
	public static void SetRewardNumText(Text numText, RewardDetailData reward, string numFormat = "x{0}")
    {
        if (__Hitfix0_SetRewardNumText != null)
        {
            __Hitfix0_SetRewardNumText(numText, reward, numFormat);
            return;
        }
        if (null == numText)
        {
            return;
        }

        // The label is re-activated on every call, so one hidden earlier becomes visible again.
        numText.gameObject.SetActive(true);

        // Range rewards show "min~max". Fixed rewards show only minNum, because "{0}" ignores the
        // second argument.
        var rangeFormat = reward.IsRangeValue() ? "{0}~{1}" : "{0}";
        switch (reward.propertyKey)
        {
            case "vip":// vip经验
                // numFormat is formatted first with the localized VIP text, which then becomes the
                // outer pattern whose own {0} receives the amount or range string.
                numFormat = string.Format(numFormat, Language.GetText("RewardsBox.GetVip"));
                numText.text = string.Format(numFormat, string.Format(rangeFormat, reward.minNum, reward.maxNum));
                break;
            case "money":
                numText.text = string.Format(numFormat, string.Format(rangeFormat, Utils.ShortenMoney(reward.minNum, false), Utils.ShortenMoney(reward.maxNum, false)));
                break;
            case "petPiece":
            case "propRand":
                // Only minNum counts for these keys: a negative value shows "?", zero clears the
                // label, and a positive value is shown alone, without range formatting.
                if (reward.minNum < 0)
                {
                    numText.text = string.Format(numFormat, "?");
                }
                else if (reward.minNum == 0)
                {
                    numText.text = string.Empty;
                }
                else
                {
                    numText.text = string.Format(numFormat, reward.minNum);
                }
                break;
            default:
                numText.text = string.Format(numFormat, string.Format(rangeFormat, Utils.FormatNum(reward.minNum), Utils.FormatNum(reward.maxNum)));
                break;
        }
    }
}
