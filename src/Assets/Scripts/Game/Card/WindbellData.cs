/*
 * Holds a windbell's state parsed from JSON: shot permission, dragon flag, super gift id and
 * twelve collected-gift flags, plus the owning user's head and nickname, which are set separately.
 */
using UnityEngine;
using LitJson;

public class WindbellData
{
	public bool[] windbellGifts;
	bool _canShot;
	bool _isDragon;
	int _superGiftId;
	int _userId;
	int _userHeadId;
	string _userHeadUrl;
	string _userNick;

	public bool canShot { get { return _canShot; } set { _canShot = value; } }
	public bool isDragon { get { return _isDragon; } set { _isDragon = value; } }
	public int superGiftId { get { return _superGiftId; } set { _superGiftId = value; } }
	public int userId { get { return _userId; } set { _userId = value; } }
	public int userHeadId { get { return _userHeadId; } set { _userHeadId = value; } }
	public string userHeadUrl { get { return _userHeadUrl; } set { _userHeadUrl = value; } }
	public string userNick { get { return _userNick; } set { _userNick = value; } }

    public WindbellData()
    {
        windbellGifts = new bool[12];
    }

    /// <summary>
    /// 解析风铃数据
    /// </summary>
    public void ParseWindbellData(JsonData json)
    {
        // A null object leaves every field unchanged.
        if (json == null)
            return;
        canShot = JsonUtils.GetInt(json, "canShot", 0) != 0;
        // A missing "canShot" or "super" resets that value to false or 0, but a missing "dragon"
        // keeps the previous isDragon.
        isDragon = JsonUtils.GetInt(json, "dragon", isDragon ? 1 : 0) != 0;
        superGiftId = JsonUtils.GetInt(json, "super", 0);
        // Replaced by a fresh array, so a reference taken earlier keeps the old flags.
        windbellGifts = ParseGifts(json);
    }

    /// <summary>
    /// 设置用户数据
    /// </summary>
    public void SetUserData(int userHeadId, string userHeadUrl, string userNick)
    {
        this.userHeadId = userHeadId;
        this.userHeadUrl = userHeadUrl;
        this.userNick = userNick;
    }

    /// <summary>
    /// 解析礼物数据
    /// </summary>
    private bool[] ParseGifts(JsonData json, string key = "box")
    {
        JsonData[] giftArray = JsonUtils.GetArray(json, key);
        bool[] gifts = new bool[12];
        // Reads at most the first 12 entries of the "box" array. Any nonzero number counts as
        // collected and missing entries stay false, so [1,0,2] marks gifts 0 and 2.
        for (int i = 0; i < 12 && i < giftArray.Length; i++)
            gifts[i] = JsonUtils.ToInt(giftArray[i]) != 0;
        return gifts;
    }

    /// <summary>
    /// 是否收集到礼物
    /// </summary>
    public bool HasGifts
    {
        get
        {
            // True as soon as any flag is set; an all-false array gives false.
            foreach (bool gift in windbellGifts)
            {
                if (gift)
                    return true;
            }
            return false;
        }
    }
}
