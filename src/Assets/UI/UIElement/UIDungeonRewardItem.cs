/*
 * Shows one entry in the dungeon reward list. Init copies a DungeonRewardInfoItem into public
 * fields, builds the localized row text, and chooses between the claim button and a status image.
 * Get sends the claim request. On success it removes the entry from DungeonMgr's reward list,
 * raises the assist-reward event, closes the list window, displays the rewards and records the
 * daily mission.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIDungeonRewardItem : MonoBehaviour
{
	private DungeonRewardInfoItem _info;
	[SerializeField]
    GameObject btn;
    [SerializeField]
    Image _img;
    public string dungeonId;
    public string nick;
    public int damage;
    public string fbpic;
    public Text text;

	public void Init(DungeonRewardInfoItem rewardInfo)
	{
		_info = rewardInfo;
		// The nickname is shortened with a limit of 6, the same as in the row text.
		nick = Utils.ShortenNick(_info.name, 6);
        dungeonId = _info.id;
        fbpic = _info.fbpic;
        damage = _info.damage;
        text.text = GetItemText();
		SetupUI();
	}

    string GetItemText()
    {
        // An entry whose uid matches the player's own uid uses the own-kill text; any other entry
        // uses the assist text. Both texts are formatted with the boss name, the shortened nick,
        // the reward description and the multiple, in that order.
        if (_info.uid == Global.userData.uid.ToString())
        {
            return string.Format(GetRewardStr(), Language.GetText("UI.Dungeon.BossName"), Utils.ShortenNick(_info.name, 6), PropertyUtils.GetRewardDescription(new RewardData(_info.rewardJson)), _info.multiple);
        }
        else
        {
            return string.Format(GetAssistRewardStr(), Language.GetText("UI.Dungeon.BossName"), Utils.ShortenNick(_info.name, 6), PropertyUtils.GetRewardDescription(new RewardData(_info.rewardJson)), _info.multiple);
        }
    }

    string GetRewardStr()
    {
        // A multiple above 1 selects the text variant that includes the multiplier; 1 or less
        // selects the noMultiple variant.
        if (_info.multiple > 1)
        {
            return Language.GetText("UI.Dungeon.RewardList.reward");
        }
        else
        {
            return Language.GetText("UI.Dungeon.RewardList.reward.noMultiple");
        }
    }

    string GetAssistRewardStr()
    {
        if (_info.multiple > 1)
        {
            return Language.GetText("UI.Dungeon.RewardList.reward.assist");
        }
        else
        {
            return Language.GetText("UI.Dungeon.RewardList.reward.assist.noMultiple");
        }
    }

    public void SetupUI()
	{
        // The claim button and the status image are never visible together: the button shows only
        // while the entry can be claimed.
        btn.SetActive(_info.CanReward());
        _img.enabled = !_info.CanReward();
        if (!_info.CanReward())
        {
            if (_info.HasRewarded())
            {
                _img.sprite = CSharpSingleton<I18NManager>.Instance.QueryLocalizedSprite("rewardClaim", null);
            }
            // When an entry is both rewarded and out of time, the out-of-time sprite wins because
            // it is assigned last.
            if (_info.HasOutOfTime())
            {
                _img.sprite = CSharpSingleton<I18NManager>.Instance.QueryLocalizedSprite("rewardFail", null);
            }
        }
	}
   

    public void Get()
    {
        WWWForm form = new WWWForm();
        // Uses the dungeonId field that Init copied from _info.id.
        form.AddField("dungeon_id", dungeonId);
        GameStateUtils.ActiveLoadingUntil(MonoSingleton<DungeonMgr>.Instance.Request("dungeon/reward", form, json =>
        {
            int ret = JsonUtils.GetRequestRet(json);
            // On failure this callback does nothing, so the entry stays in the list and the window
            // stays open.
            if (ret == (int)RetCode.Succ)
            {
                MonoSingleton<DungeonMgr>.Instance.Data.rewardInfo.Remove(_info);
                EventCenter.Invoke(EventId.DungeonGetAssistReward, null);
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIDungeonRewardList);
                MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).MultipleWithBox(string.Empty, "box3").Display();
                // An id that begins with the player's uid counts as finishing the player's own
                // dungeon; any other id counts as helping a friend.
                if (_info.id.StartsWith(Global.userData.uid.ToString()))
                {
                    MonoSingleton<MissionMgr>.Instance.RecordDailyMission("finishSelfiDun", 1);
                }
                else
                {
                    MonoSingleton<MissionMgr>.Instance.RecordDailyMission("helpFriDun", 1);
                }
            }
        }));
    }
}
