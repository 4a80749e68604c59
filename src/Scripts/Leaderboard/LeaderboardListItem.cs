/*
 * Fills one leaderboard row from a LeaderboardItemData. Assigning data sets the rank badge or
 * number and builds the nickname with remark, VIP, sex and privilege marks. It also shows the star
 * count, head image, union name and flag, and curse medal, and wires the head click. SetRank and
 * SetHeadClickInfo read back through the data property, so they run only after mData has been
 * stored. The curse medal click handler is copied from onCurseMedalItemClick at assignment time,
 * so that handler must be set before data is assigned.
 */
using DragonDefence;
using DragonDefence.LeaderboardItem;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardListItem : MonoBehaviour {

    public Sprite[] rankSprites;
    public HeadImage headImg;
    public Text rank;
    public Text nick;
    public Text valueText;
    public Text unionName;
    public Image top3;
    public Image unionFlag;
    public CurseMedalItem curseMedalItem;

    [SerializeField] private HeadClickUtils headClick;

    private LeaderboardItemData mData;

    public System.Action onCheckIslandBack { get; set; }

    public System.Action<Vector3,int> onCurseMedalItemClick { get; set; }

    private void Awake()
    {
        // The union label stays hidden until a data assignment with a non-empty family name turns
        // it on.
        unionName.gameObject.SetActive(false);
    }

    public LeaderboardItemData data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
            // A null assignment stores null but leaves every widget showing the previous row.
            if (mData != null)
            {
                SetRank();
                var nickUnits = nick.GetComponent<NickAndIconsUtil>();

                NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(mData.name, NickAndIconsUtil.Depth.Player);
                if (!string.IsNullOrEmpty(mData.remarkName))
                {
                    nickInfo.SetRemark(mData.remarkName, NickAndIconsUtil.Depth.Player);
                }
                nickInfo.SetVipStatus(mData.isVIP);
                nickInfo.SetSex(mData.sex);
                nickInfo.SetPrivilege(mData.privilegeType);
				if (Global.loginType == LoginType.QQ && mData.privilegeEnter == PrivilegeEnter.qq)
				{
					nickInfo.SetEnterPrivilege(mData.privilegeEnter, true);
				}
				if (Global.loginType == LoginType.WX && mData.privilegeEnter == PrivilegeEnter.wc)
				{
					// For WeChat logins the launch privilege mark appears only when FriendMgr
					// reports the uid through HasFriendExceptUnion or the row is the player's own.
					if (MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(mData.uid) || 
						mData.uid == Global.userData.uid)
					{
						nickInfo.SetEnterPrivilege(mData.privilegeEnter, true);
					}
				}
				if (Global.loginType == LoginType.iOSGuestTencent && 
					mData.privilegeEnter == PrivilegeEnter.iOSGuestTencent &&
					mData.uid == Global.userData.uid)
				{
					nickInfo.SetEnterPrivilege(mData.privilegeEnter, true);
				}

                nickUnits.Init(nickInfo);
                valueText.text = mData.star.ToString();
                // Counts of 1000 and up switch to the smaller 24 font; lower counts use 29.
                valueText.fontSize = (mData.star >= 1000 ? 24 : 29);
                headImg.SetHead(mData.head, mData.headUrl);
                SetHeadClickInfo();
                if (!string.IsNullOrEmpty(mData.familyName))
                {
                    unionName.text = mData.familyName;
                    // The flag sprite changes only when a family name exists; otherwise the label
                    // is hidden and the old sprite is left.
                    unionFlag.sprite = Global.GetUnionFlag(mData.familyIcon);
                }

                unionName.gameObject.SetActive(!string.IsNullOrEmpty(mData.familyName));

                curseMedalItem.gameObject.SetActive(mData.curseLevel > 0);
                // SetItem runs even for level 0, while the medal object is hidden.
                curseMedalItem.SetItem(mData.curseLevel, 0);
                curseMedalItem.SetupPressTipsEnable(true);
                curseMedalItem.onIconButtonClick = onCurseMedalItemClick;
            }
        }
    }

    private void SetRank()
    {
        // Ranks 1 to 3 use rankSprites[rank - 1], so the array needs at least three sprites; rank
        // 0 or a negative rank falls to the numeric branch.
        if (data.rank <= 3 && data.rank >= 1)
        {
            top3.gameObject.SetActive(true);
            top3.sprite = rankSprites[data.rank - 1];
            top3.SetNativeSize();
            rank.gameObject.SetActive(false);
        }

        else
        {
            top3.gameObject.SetActive(false);
            rank.gameObject.SetActive(true);
            rank.text = data.rank.ToString();
            // Font size shrinks with the digit count: rank 7 gets 45, rank 42 gets 40 and rank 150
            // gets 32.
            if (data.rank < 10)
            {
                rank.fontSize = 45;
            }
            else if (data.rank < 100)
            {
                rank.fontSize = 40;
            }
            else
            {
                rank.fontSize = 32;
            }
        }
    }

    private void SetHeadClickInfo()
    {
        // The lambda reads data when the head is clicked, not now, so it uses whatever row is
        // assigned at click time.
        headClick.Init(data.uid, () => {
            // A positive head id is sent as a local reference such as "local+5"; zero or less uses
            // headUrl instead.
            CheckIslandInfo checkIslandInfo = new CheckIslandInfo(data.uid, data.name, data.head <= 0 ? data.headUrl : string.Format("local+{0}", data.head), data.isVIP, data.star);
            // The jump info is given callbacks that open and close the LeaderboardPanel window
            // through UIManager.
            checkIslandInfo.CheckJumpInfo.SetOpenPanel(() => {
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.LeaderboardPanel));
            });
            checkIslandInfo.CheckJumpInfo.SetClosePanel(() => {
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.LeaderboardPanel);
            });
            return checkIslandInfo;
        });
    }
}
