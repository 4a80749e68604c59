/*
 * Drives one row of the player list. Setting data fills the counts, status text, button states,
 * union info, head and nickname, and subscribes to "OnWantedUse" so the row re-applies its own
 * data when that event carries its uid. The head click builds island-check info from the data at
 * click time. The wanted button sends guests without access to account binding, opens the buy
 * dialog when the wanted count is zero or less, and the use dialog otherwise. OnDestroy removes
 * the event listener.
 */
using Logic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BadmanListItem : MonoBehaviour
{
    public NickAndIconsUtil nick;
    public Text attack;
    public Text steal;
    [SerializeField] private Text lv;
    [SerializeField] private Text count;
    public Text text;
    public Text unionName;
    public Image unionFlag;
    public GameObject btn;
    [SerializeField] private GameObject onWanted;
    [SerializeField] private LayoutElement layoutElement;
    public HeadImage head;
    [SerializeField] private GameObject checkOut;
    [SerializeField] private HeadClickUtils _headClick;

    public string uid;
    private int _tab;

    private BadGuysData mData;

    private Vector2 startSize;
    private System.Action _onCheckIslandBack;

    public System.Action onCheckIslandBack
    {
        get
        {
            return this._onCheckIslandBack;
        }
        set
        {
            this._onCheckIslandBack = value;
        }
    }

    public BadGuysData data
    {
        get
        {
            return this.mData;
        }

        set
        {
            this.mData = value;
            if (this.mData != null)
            {
                EventCenter.AddListener("OnWantedUse", OnWantedUse);

                // A count of zero or less hides the icon's parent, so its text is only written
                // when shown; values above 99 are capped, e.g. 120 shows "99+", 42 shows "42".
                this.attack.transform.parent.gameObject.SetActive(this.mData.attack > 0);
                this.steal.transform.parent.gameObject.SetActive(this.mData.steal > 0);
                this.count.text = string.Format(Language.GetText("UI.BadGuys.attack"), this.mData.count);
                if (this.mData.attack > 0)
                    this.attack.text = this.mData.attack <= 99 ? this.mData.attack.ToString() : "99+";
                if (this.mData.steal > 0)
                    this.steal.text = this.mData.steal <= 99 ? this.mData.steal.ToString() : "99+";
                // The button is shown for the on-wanted, normal and wanted-me states; the onWanted
                // marker is shown only for IsIWanted.
                btn.gameObject.SetActive(this.mData.IsOnWanted || this.mData.IsNormal || this.mData.IsWantedMe);
                onWanted.SetActive(this.mData.IsIWanted);
                checkOut.SetActive(this.mData.IsWantedFinish || this.mData.IsIWanted);
                uid = this.mData.uid;

                // HandleStatus and InitHeadClick both read mData, and InitHeadClick parses uid, so
                // they run after uid is set.
                HandleStatus();

                InitHeadClick();
                // Union text and flag are written only when a union name exists; otherwise the
                // next line hides the whole union container.
                if (!string.IsNullOrEmpty(mData.unionName))
                {
                    unionName.text = Utils.ShortenNick(mData.unionName,6);
                    unionFlag.sprite = Global.GetUnionFlag(mData.unionFlag);
                }

                unionName.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(mData.unionName));
            }
            this.head.SetHead(this.mData.head, this.mData.headUrl, null);
            NickAndIconsUtil.NickInfo nickInfo = new NickAndIconsUtil.NickInfo(this.mData.nick, 4);
            nickInfo.SetVipStatus(this.mData.isVIP);
            // Any sex value other than "m" is shown as WOMAN.
            nickInfo.SetSex(this.mData.sex.Equals("m") ? SexClassify.Sex.MAN : SexClassify.Sex.WOMAN);
            nickInfo.onVipIconClick = UIBadman.Hide;
            this.nick.Init(nickInfo);

            this.lv.text = value.star.ToString();
        }
    }

    private void Awake()
    {
        // The union container starts hidden and is shown only once data with a union name is
        // assigned.
        unionName.transform.parent.gameObject.SetActive(false);
    }

    void Start()
    {
        startSize.Set(layoutElement.preferredWidth, layoutElement.preferredHeight);
    }

    private void HandleStatus()
    {
        // Only status 1 turns the button's animator and Button component on; any other value turns
        // both off, and the same flag is passed to the grey-image helper.
        bool on = this.mData.status == 1;
        Utils.SetImageGreyStatus(this.btn.GetComponent<Image>(), on);
        this.btn.GetComponent<Animator>().enabled = on;
        this.btn.GetComponent<Button>().enabled = on;

        // The checks run in order, so when several flags are true the last match wins, e.g.
        // IsIWanted overrides IsOnWanted.
        if (this.mData.IsNormal) this.text.text = Language.GetText("UI.BadGuys.normal");
        if (this.mData.IsWantedMe) this.text.text = Language.GetText("UI.BadGuys.wantedMe");
        if (this.mData.IsOnWanted) this.text.text = Language.GetText("UI.BadGuys.onWanted");
        if (this.mData.IsWantedFinish) this.text.text = Language.GetText("UI.BadGuys.wantedFinish");
        if (this.mData.IsIWanted) this.text.text = Language.GetText("UI.BadGuys.iWanted");
    }

    private void InitHeadClick()
    {
        // uid is parsed with int.Parse, so it must be numeric. The info is built inside the
        // callback from the current data: a head of 0 or less uses headUrl, otherwise a local key
        // is built, e.g. head 7 gives "local+7".
        _headClick.Init(int.Parse(uid),()=> {
            CheckIslandInfo info = new CheckIslandInfo(int.Parse(data.uid), data.nick, data.head <= 0 ?
                                                       data.headUrl : string.Format("local+{0}", data.head), data.isVIP, data.star);
            info.CheckJumpInfo.SetOpenPanel(onCheckIslandBack);
            info.CheckJumpInfo.SetClosePanel(() => { UIBadman.Hide(false); });
            return info;
        });
    }

    public void ShowResult()
    {
        // Without json there is nothing to show, so the shared head data is left untouched.
        if (data.json == null)
        {
            return;
        }
        // Head, url and nick are copied into the shared Global.currentFriendsHeadData before the
        // result window opens.
        Global.currentFriendsHeadData.head = mData.head;
        Global.currentFriendsHeadData.headUrl = mData.headUrl;
        Global.currentFriendsHeadData.name = mData.nick;
        UIBadmanResult.Show(data.json, data.overTime);
    }

    void OnWantedUse(object obj)
    {
        // The event payload is cast to string. Assigning data to itself reruns the setter so the
        // row refreshes.
        if ((string)obj == uid)
        {         
            data = mData;
        }
    }

    public void OnWantedClick()
    {
        // The click is reported before any branch, so the guest path is counted as well.
        ReportClick();
        // Guests without wanted access are sent to account binding and go no further.
        if (Global.isGuest && !Global.GuestOpenWanted)
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding));
            return;
        }
        // With zero or fewer wanted items the buy dialog opens; otherwise the shared head data is
        // filled and the use dialog opens.
        if (Global.userData.Wanted.Value <= 0)
        {
            //通缉令数量不足，购买一次然后使用
            CoroutineProxy.Start(UIWantedBuy.Show(uid, mData.nick, new ReportModules(ReportPrimaryModuleID.play)));
        }
        else if (Global.userData.Wanted.Value > 0)
        {
            Global.currentFriendsHeadData.head = mData.head;
            Global.currentFriendsHeadData.headUrl = mData.headUrl;
            Global.currentFriendsHeadData.name = mData.nick;
            CoroutineProxy.Start(UIWantedUse.Show(uid,mData.nick));
        }
    }

    private void ReportClick()
    {
        //Statistic
        WWWForm form = new WWWForm();
        form.AddField("type", "tongjiling");
        Utils.Report(form);
    }

    void OnDestroy()
    {
        // Removes the listener added in the data setter, so events no longer reach this destroyed
        // row.
        EventCenter.RemoveListener("OnWantedUse", OnWantedUse);
    }
}
