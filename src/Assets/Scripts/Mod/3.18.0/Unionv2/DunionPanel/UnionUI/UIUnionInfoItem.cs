/*
 * Draws one member row of a union list: rank, stars, nickname, contribution, head, position badge
 * and online status. It also sets what a head click does, either viewing the member's island or
 * opening the member info window. InitData fills the row and stores the member data that the event
 * handlers and click callbacks read later. Because those handlers use _data, InitData must run
 * before a PositionChangeMember or PositionChangeSelf event reaches the row. Listeners are added
 * in Awake and removed in OnDestroy.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using TableTool;

public class UIUnionInfoItem: MonoBehaviour
{
    /// <summary>
    /// Indexed by rank minus one, so it needs at least three sprites for the top-three badge.
    /// </summary>
    [SerializeField]
    private Sprite[] rankHead; 
    /// <summary>
    /// Indexed by position type value minus one in SetMember.
    /// </summary>
    [SerializeField]
    private Sprite[] positionSprite;
    [SerializeField]
    private Text StarLabel;
    [SerializeField]
    private Text RankLabel;//排名
    [SerializeField]
    private NickAndIconsUtil nick;
    [SerializeField]
    private Text MemberLabel;//职位
    [SerializeField]
    private Text ContriDayLabel;//贡献
    [SerializeField]
    private Button HeadButton;
    [SerializeField]
    private Button SelfButton;
    [SerializeField]
    private HeadImage HeadImage;
    [SerializeField]
    private Image TopIamge;//前3图片
    [SerializeField]
    private Image MemberImage;
    [SerializeField]
    private Text _onlineText;
    [SerializeField]
    private HeadClickUtils headClick;

    private UnionMemberData _data;

    /// <summary>
    /// Union the listed member belongs to; OnSelfClick opens member info only when it matches the
    /// player's own union.
    /// </summary>
    private int currentUnionId;
    /// <summary>
    /// When false, the member info window stays closed and closing a viewed island reports
    /// UnionTaskRank.
    /// </summary>
    private bool isCanClickSelf;
    private void Awake()
    {
        SelfButton.onClick.AddListener(OnSelfClick);
        EventCenter.AddListener("PositionChangeMember", UpdataMemeberInfoChange);
        EventCenter.AddListener("PositionChangeSelf", OnPositionChange);
    }
    private void UpdataMemeberInfoChange(object obj)
    {
        // The payload is a Hashtable with int id and position entries; only the row whose member
        // uid matches updates its position and badge.
        Hashtable data = (Hashtable)obj;
        if (_data.Uid == (int)data["id"])
        {
            _data.SetMemberType((UnionMemberType)(int)data["position"]);
            SetMember(_data.PositionName(),_data.GetMemberType());
        }
    }
    /// <summary>
    /// index is the one-based rank shown on the row; selectIndex 1 shows weekly contribution, any
    /// other value daily contribution.
    /// </summary>
    public void InitData(UnionMemberData data,int index,int unionId,bool isCanClick,int selectIndex=0)
    {
        _data = data;
        isCanClickSelf = isCanClick;
        currentUnionId = unionId;
        StarLabel.text = data.Star.ToString();
        RankLabel.text = index.ToString();
        NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(data.Name,5);
        nickInfo.SetVipStatus(data.IsVip);
        // Any sex value other than "m" is shown as girl.
        nickInfo.SetSex(data.Sex == "m" ? SexClassify.Sex.boy : SexClassify.Sex.girl);
        nick.Init(nickInfo);
        ContriDayLabel.text = selectIndex == 1 ? data.ContributeWeeky.ToString() : data.ContributeDay.ToString(); 
        HeadImage.SetHead(data.Head, data.HeadUrl);
        SetMember(_data.PositionName(),_data.GetMemberType());
        SetOnlineInfo();
        // Ranks 1 to 3 get a badge sprite, e.g. rank 2 uses rankHead[1]; index must be at least 1
        // for this lookup.
        if (index <= 3)
        {
            TopIamge.gameObject.SetActive(true);
            TopIamge.sprite = rankHead[index - 1];
        }
        else
        {
            TopIamge.gameObject.SetActive(false);
        }
        // Only other members' rows get head-click actions, and only while the player is in a
        // union; otherwise headClick gets no actions.
        if (data.Uid != Global.userData.uid&& CSharpSingleton<UnionManager>.Instance.IsJoinUnion)
        {
            // When the union info window is showing inside the union panel, the head click also
            // offers a member info option that runs OnSelfClick.
            if (CSharpSingleton<UnionManager>.Instance.IsUnionPanel && MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionInfoPanel))
            {
                headClick.Init(data.Uid,
                    () =>
                    {
                        // A positive Head id becomes a "head/<id>" path; zero or less falls back
                        // to HeadUrl.
                        CheckIslandInfo info = new CheckIslandInfo(data.Uid, data.Name, data.Head <= 0 ? data.HeadUrl : $"head/{data.Head}", data.IsVip, data.Star);
                        info.CheckJumpInfo.SetOpenPanel(CSharpSingleton<UnionManager>.Instance.LookIsland.LookIslandBack);
                        info.CheckJumpInfo.SetClosePanel(LoockIslandHied);
                        return info;
                    },
                    () => new HeadClickInfo(Language.GetText("UI.union.member.info"), OnSelfClick));
            }
            else
            {
                headClick.Init(data.Uid, () =>
                {
                    CheckIslandInfo info = new CheckIslandInfo(data.Uid, data.Name, data.Head <= 0 ? data.HeadUrl : $"head/{data.Head}", data.IsVip, data.Star);
                    info.CheckJumpInfo.SetOpenPanel(CSharpSingleton<UnionManager>.Instance.LookIsland.LookIslandBack);
                    info.CheckJumpInfo.SetClosePanel(LoockIslandHied);
                    return info;
                }, null);
            }
        }
        else
        {
            headClick.Init(data.Uid, null, null);
        }
    }
    private void SetOnlineInfo()
    {
        if (_data.IsOnline)
        {
            _onlineText.text = Language.GetText("Union.UnionInfo.member.online");
        }else if (Mathf.FloorToInt(_data.LastTime / 86400) > 300)
        {
            _onlineText.text = string.Format(Language.GetText("Union.UnionInfo.member.lastOnline"), Utils.GetTimeStringBeforeNow(25920000));
        }
        else
        {
            _onlineText.text = string.Format(Language.GetText("Union.UnionInfo.member.lastOnline"), Utils.GetTimeStringBeforeNow(_data.LastTime));
        }
    }
    /// <summary>
    /// 自身职位变化
    /// </summary>
    private void OnPositionChange(object obj)
    {
        // The payload is the new position as a boxed int; rows other than the player's own ignore
        // it.
        UnionMemberType type = (UnionMemberType)(int)obj;
        if (Global.userData.uid == _data.Uid)
        {
            _data.SetMemberType(type);
            SetMember(CSharpSingleton<UnionManager>.Instance.UUtils.GetUnionMemberTypeDesc(type),type);
        }
    }
    private void SetMember(string memberName,UnionMemberType type)
    {
        // The badge's parent is hidden for plain members, but the sprite is still set, so type
        // value 1 maps to positionSprite[0] and every type needs a sprite.
        MemberImage.transform.parent.gameObject.SetActive(type != UnionMemberType.Member);
        MemberLabel.text = CSharpSingleton<UnionManager>.Instance.UUtils.GetUnionMemberTypeDesc(type);
        
        MemberImage.sprite = positionSprite[(int)type-1];
    }

    /// <summary>
    /// Chooses which list to return to when a viewed island closes: the union rank window if it is
    /// showing, else the leaderboard if the union main panel is not showing, else the task rank for
    /// rows that block self clicks, otherwise union info.
    /// </summary>
    private void LoockIslandHied()
    {
        if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionRankPanel))
        {
            CSharpSingleton<UnionManager>.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionRank,_data);
        }else if (!MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel))
        {
            CSharpSingleton<UnionManager>.Instance.LookIsland.SetLookislandHide(LookIslandType.Leaderboard,_data);
        }
        else if (!isCanClickSelf)
        {
            CSharpSingleton<UnionManager>.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionTaskRank,_data);
        }
        else
        {
            CSharpSingleton<UnionManager>.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionInfo,_data);
        }
    }
    /// <summary>
    /// Opens member info only when four checks pass: the player is in a union, this row is that
    /// union's, the union main panel is showing and the row allows clicks.
    /// </summary>
    private void OnSelfClick()
    {
        if (!CSharpSingleton<UnionManager>.Instance.IsJoinUnion)
        {
            return;
        }

        if (CSharpSingleton<UnionData>.Instance.UnionId != currentUnionId)
        {
            return;
        }

        if (!MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel))
        {
            return;
        }
        if (!isCanClickSelf)
        {
            return;
        } 
        // OpenWin is run as a coroutine on this row, with _data passed to the member info window.
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionMemberInfoPanel,null,_data));
    }

    /// <summary>
    /// Removes the Awake listeners so the event center does not call a destroyed row.
    /// </summary>
    private void OnDestroy()
    {
        EventCenter.RemoveListener("PositionChangeMember", UpdataMemeberInfoChange);
        EventCenter.RemoveListener("PositionChangeSelf", OnPositionChange);
    }
}
