/*
 * Renders one row of a friends' dungeon list. SetData copies a DungeonFriendsInfo into fields and
 * applies the status setter. The setter switches between an ongoing layout and a finished layout:
 * ongoing shows the HP bar, the join button and a countdown, while finished shows a localized
 * success or failure badge. SetData also fills the nickname and guild display and starts the
 * countdown through ViewUpdate. Update refreshes the countdown while the dungeon is ongoing, and
 * the buttons join the friend's battle or ask the list for damage details.
 */
using DeviceCheck;
using GMDebug;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I18N = CSharpSingleton<I18NManager>;
using Prebject = SingleObjectSystem<PrebjectHandleMgr>;

public class UIDungeonFriendItem : MonoBehaviour
{
	[SerializeField]
	NickAndIconsUtil _nick;

	public HeadImage headimg;
    public Text msg;
    public Text timeText;
	public Image success;
	public DungeonHpManager hp;
    //认领按钮（状态为未完成）
    public GameObject btn;
    //查看按钮（状态为已完成）
    public GameObject detailBtn;
    
    public int index;

    public Text unionName;
    public Image unionFlag;
    private DungeonFriendsInfo _info;

    [HideInInspector]
    public string dungeonId;
    [HideInInspector]
    public string fbpic;
    [HideInInspector]
    public int totalHp;
    [HideInInspector]
    public int remainHp;
    //als状态 -2 失败， -1 成功， 0 未完成
    [HideInInspector]
    private int mStatus;

    [HideInInspector]
    public int hasInvite;

    private long overStamp;
    public int time;
    FriendData _friendData;
    /// <summary>
    /// The setter reads _info, remainHp and totalHp, so those must be assigned before status. The
    /// detail button appears only for -1 with a non-empty damage list.
    /// </summary>
    public int status
    {
        set
        {
            mStatus = value;
            msg.gameObject.SetActive(mStatus != 0);
            btn.gameObject.SetActive(mStatus == 0);
            hp.gameObject.SetActive(mStatus == 0);
            detailBtn.SetActive(mStatus == -1 && _info.damageList.Count != 0);
            if (hp.gameObject.activeSelf)
            {
                hp.remainHp = remainHp;
                hp.totalHp = totalHp;
                hp.UpdateLength();
            }
            success.gameObject.SetActive(mStatus != 0);
            if (mStatus == -2)
            {
                success.sprite = ChooseSpriteThroughPlatform(1);
                success.SetNativeSize();
                msg.text = string.Format(Language.GetText("UI.Dungeon.FriendList.Fail"), Language.GetText("UI.Dungeon.BossName"));
            }
            if (mStatus == -1)
            {
                success.sprite = ChooseSpriteThroughPlatform(0);
                success.SetNativeSize();
                msg.text = string.Format(Language.GetText("UI.Dungeon.FriendList.Complete"), Language.GetText("UI.Dungeon.BossName"));
            }
            timeText.gameObject.SetActive(mStatus == 0);
        }
        get { return mStatus; }
    }

    public string timeRemain
    {
        get
        {
            // Example: 3725 seconds left gives a TimeSpan of 1h 2m 5s, shown as "01:02:05".
            System.TimeSpan tmp = new System.TimeSpan(0, 0, (int)(overStamp - NewDays.LocalTimeStamp));
            string str = tmp.Hours.ToString().PadLeft(2, '0') + ":"
                        + tmp.Minutes.ToString().PadLeft(2, '0') + ":"
                        + tmp.Seconds.ToString().PadLeft(2, '0');
            return str;
        }
    }

    private Sprite ChooseSpriteThroughPlatform(int order)
	{
	    // Order 0 selects the success sprite; any other value selects the failed one.
	    var spriteName = (order == 0) ? "DungeonSuccess" : "DungeonFailed";
	    return I18N.Instance.QueryLocalizedSprite(spriteName, null);
	}

	public void SetData(int index,DungeonFriendsInfo info)
	{
		_info = info;
	    this.index = index;
        dungeonId = info.id;
        time = info.remainTime;
        totalHp = info.totalHp;
		remainHp = info.remainHp;
		hasInvite = info.hasInvite;
		// Assigned after _info, totalHp and remainHp because the setter uses them.
		status = info.status;
	    
		_friendData = info.friendData;
		fbpic = _friendData.headUrl;
		var nickInfo = new NickAndIconsUtil.NickInfo(_friendData.name, 6);
		nickInfo.SetVipStatus(_friendData.isVip);
		nickInfo.SetSex(_friendData.sex);
		_nick.Init(nickInfo);

		if (!string.IsNullOrEmpty(_friendData.familyName))
		{
			unionName.text = Utils.ShortenNick(_friendData.familyName, 6);
			unionFlag.sprite = Global.GetUnionFlag(_friendData.familyIcon);
		}
		// The guild row is hidden when there is no family name; its text and flag are only set
		// when one exists.
		unionName.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(_friendData.familyName));

        ViewUpdate();
    }

    void Update()
    {
        // Refreshes only on every 60th frame, and stops once overStamp has passed, leaving the
        // last value shown.
        if (status == 0
            && Time.frameCount % 60 == 0
            && overStamp > NewDays.LocalTimeStamp
        )
        {
            timeText.text = timeRemain;
        }
    }

    public void ViewUpdate()
    {
        // Turns the remaining seconds into an expiry stamp: a time of 600 at local stamp 1000
        // gives an overStamp of 1600. Calling it again restarts the countdown from time.
        overStamp = time + NewDays.LocalTimeStamp;
        headimg.SetHead(fbpic);
    }

    public void JoinOthers()
    {
        //点击后关闭悬停窗口，避免出现多个窗口叠加
        if (UIDungeonFriendList.Instance != null)
            UIDungeonFriendList.Instance.OnJoinBattle();

        // Input stays disabled until the JoinBattle routine for this friend's uid and dungeon id
        // finishes.
        GameStateUtils.DisableInputUntil(MonoSingleton<DungeonMgr>.Instance.JoinBattle(_friendData.uid, dungeonId));
    }

    public void ShowDetail(bool show)
    {
        // Places the detail popup slightly above the button, passing index and position as
        // key/value pairs.
        var pos = detailBtn.transform.position + Vector3.up * 0.2f;
        UIDungeonFriendList.Instance.ShowDetail(show, Utils.Hash("index", index, "pos", pos));
    }
}
