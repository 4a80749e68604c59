/*
 * Shows one union member's profile and the actions the viewer may take on that member. OnOpen
 * stores the UnionMemberData from the open parameters in a static field. SetData then fills the
 * head, name, position badge, join time, stars, weekly contribution and rank. It shows the Post,
 * Demation, Fire and Transfer buttons only where the viewer's own position allows them against the
 * member's type. Each action button hands the member to HandleController.AddSelf with the matching
 * handle type. The island button opens the member's island and sets how that view opens and
 * closes. Listeners added in OnAwake and removed in OnWinDestroy redraw the panel on a position
 * change and close it when a member exits.
 */
using Blue.Api;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIUnionMemberInfoPanel : UIWin
{

    public HeadImage HeadImage;
    public NickAndIconsUtil Name;
    public Text MemberLabel;
    public Text JoinTimeLabel;
    public Text StarLabel;
    public Text ContriLabel;
    public Text RankLabel;
    public Button PostButton;
    public Button DemationButton;
    public Button FireButton;
    public Button CloseBtn;
    public Button LookIslandBtn;
    public Button TransferBtn;

    [SerializeField] private Sprite[] positionSprites;
    [SerializeField] private Image postionBG;

    /// <summary>
    /// Static, so it is shared by every instance of this panel and outlives it; all handlers read
    /// this field rather than a parameter.
    /// </summary>
    static UnionMemberData memberData;

    protected override void OnAwake()
    {
        base.OnAwake();
        CloseBtn.onClick.AddListener(OnCloseButton);
        PostButton.onClick.AddListener(OnPostButton);
        DemationButton.onClick.AddListener(OnDemationButton);
        FireButton.onClick.AddListener(OnFireButton);
        LookIslandBtn.onClick.AddListener(LookIsland);
        TransferBtn.onClick.AddListener(OnTransferBtn);
        // Added in OnAwake and removed in OnWinDestroy, so these stay subscribed while the window
        // is closed.
        EventCenter.AddListener<object>("PositionChangeMember", UpdataMemeberInfoChange);
        EventCenter.AddListener<object>("UnionMemberExit", UpdataMemeberInfo);
    }
    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // openParams must be a UnionMemberData; any other type throws InvalidCastException.
        memberData = (UnionMemberData)openParams;
        SetData(memberData);
    }
    private void UpdataMemeberInfoChange(object obj)
    {
        // The payload is a Hashtable whose "id" and "position" values are unboxed to int.
        Hashtable data = (Hashtable)obj;
        // Only the displayed member's type is changed, but SetData below still redraws in either
        // case, recomputing the buttons from the viewer's current position.
        if (memberData.Uid == (int)data["id"])
        {
            memberData.SetMemberType((UnionMemberType)((int)data["position"]));
            postionBG.transform.parent.gameObject.SetActive((int)data["position"] != 4);
            MemberLabel.text = memberData.PositionName();
            // SpriteIndex must stay within the length of positionSprites.
            postionBG.sprite = positionSprites[memberData.SpriteIndex()];
        }
        SetData(memberData);
    }
    public void SetData(UnionMemberData data)
    {
        HeadImage.SetHead(data.Head, data.HeadUrl);
        NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(data.Name, 5);
        nickInfo.SetVipStatus(data.IsVip, true);
        // "m" maps to Male; any other value maps to Female.
        nickInfo.SetSex(data.Sex == "m" ? SexClassify.Sex.Male : SexClassify.Sex.Female);
        Name.Init(nickInfo);

        MemberLabel.text = data.PositionName();
        postionBG.sprite = positionSprites[data.SpriteIndex()];
        StarLabel.text = data.Star.ToString();
        // Date in year-month-day order, followed by a 24-hour time.
        string joinTime = data.JoinTime.ToString("yyyy-MM-dd HH:mm:ss");
        JoinTimeLabel.text = string.Format(Language.GetText("UI.union.memberinfo.join"), joinTime);
        ContriLabel.text = string.Format(Language.GetText("UI.union.memberinfo.contri"), data.ContributeWeeky);
        RankLabel.text = string.Format(Language.GetText("UI.union.memberinfo.rank"), data.Rank);
        // Each action button's visibility is decided by the viewer's own PositionBase, given the
        // target member's type.
        PositionBase mine = CSharpSingleton<UnionData>.Instance.SelfData.Position;
        PostButton.gameObject.SetActive(mine.Post(data.GetMemberType()));
        DemationButton.gameObject.SetActive(mine.Demation(data.GetMemberType()));
        FireButton.gameObject.SetActive(mine.Fire(data.GetMemberType()));
        TransferBtn.gameObject.SetActive(mine.Transfer(data.GetMemberType()));
        // The badge frame is hidden for plain members.
        postionBG.transform.parent.gameObject.SetActive(data.GetMemberType() != UnionMemberType.Member);

    }
    public void LookIsland()
    {
        // A Head of 0 or less uses HeadUrl; otherwise the path is built from the number, for
        // example Head 3 gives "head/3".
        var checkIslandInfo = new CheckIslandInfo(memberData.Uid, memberData.Name,
            memberData.Head <= 0 ? memberData.HeadUrl : string.Format("head/{0}", memberData.Head), memberData.IsVip, memberData.Star);
        checkIslandInfo.CheckJumpInfo.SetOpenPanel(
            CSharpSingleton<UnionManager>.Instance.LookIsland.LookIslandBack);
        // The lambda reads the static memberData when it runs, not when it is created.
        checkIslandInfo.CheckJumpInfo.SetClosePanel(
            () => { CSharpSingleton<UnionManager>.Instance.LookIsland.SetLookislandHide(LookIslandType.UnionMemberInfo, memberData); });
        UICheckIsland.CheckIsland(checkIslandInfo);
    }
    private void OnPostButton()
    {
        // The four action handlers differ only in the UnionHandleType they pass with the stored
        // member.
        CSharpSingleton<UnionManager>.Instance.HandleController.
            AddSelf(UnionHandleType.Post, memberData);
    }
    private void OnDemationButton()
    {
        CSharpSingleton<UnionManager>.Instance.HandleController
            .AddSelf(UnionHandleType.Demation, memberData);
    }
    private void OnFireButton()
    {
        CSharpSingleton<UnionManager>.Instance.HandleController
            .AddSelf(UnionHandleType.Fire, memberData);
    }
    private void OnTransferBtn()
    {
        CSharpSingleton<UnionManager>.Instance.HandleController
            .AddSelf(UnionHandleType.Transfer, memberData);
    }
    private void OnCloseButton()
    {
        Close();
    }
    private void UpdataMemeberInfo(object obj)
    {
        // Any "UnionMemberExit" event closes the panel, whatever its payload.
        OnCloseButton();
    }
    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();
        EventCenter.RemoveListener<object>("PositionChangeMember", UpdataMemeberInfoChange);
        EventCenter.RemoveListener<object>("UnionMemberExit", UpdataMemeberInfo);
    }
}
