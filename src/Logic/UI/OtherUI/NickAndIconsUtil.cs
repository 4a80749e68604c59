/*
 * Shows a player nickname in a UI Text with an optional smaller remark, recolours it for VIP, and
 * places a sex icon to its left and up to three badge icons to its right. Callers fill a NickInfo
 * with the nick and its Set* calls, then pass it to Init, which redraws the text and every icon
 * from it. Icon images and click buttons are created on first need as children of the text, hidden
 * rather than destroyed when not wanted, and reused on later Init calls. The right-hand badges
 * share the running _widthTotal offset, so the order of calls in Init decides their left-to-right
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class NickAndIconsUtil : MonoBehaviour
{
    public static class Depth
    {
        public const int Player = 4;
    }

    /// <summary>
    /// Text colour used for the nickname while Vip equals VIPStatus.vip; other statuses restore the
    /// colour captured in Awake.
    /// </summary>
    static Color _vipColor = new Color(0.8862745f, 0.0235294f, 0.0235294f);
    public static Color vipColor { get { return _vipColor; } }

    /// <summary>
    /// Original Text colour read in Awake, so a nick that stops being VIP returns to it rather than
    /// keeping the VIP red.
    /// </summary>
    Color _color;
    /// <summary>
    /// Horizontal offset summed over the right-hand badges placed so far in the current Init;
    /// GetAnchoredPos reads and advances it.
    /// </summary>
    float _widthTotal;
    [SerializeField]
    public Image head;
    [SerializeField]
    public Image level;
    [SerializeField]
    public VIPMgr.Source source;


    /// <summary>
    ///  昵称信息类型
    /// </summary>
    public class NickInfo
    {
        public string Nick { get; private set; }                 //昵称
        public string RemardNick { get; private set; }          //备注名
        public VIPStatus Vip { get; private set; }
        public bool IsShowVipIcon { get; private set; }        //VIP图标是否显示
        public bool CanVipClick { get; private set; }          //VIP图标是否可点击

        public bool IsShowSex { get; private set; }            //性别图标是否显示
        public SexClassify.Sex Sex { get; private set; }      // 性别

        public bool IsShowQQPrivilege { get; private set; }   //QQ特权图标是否显示
        public bool CanQQPrivilegeIconClick { get; private set; }         //QQ特权图标是否可点
        public QQVipType QQPrivilege { get; private set; }   //QQ特权类型

        public bool IsShowEnterPrivilege { get; private set; }   //进入特权图标是否显示
        public bool CanEnterPrivilegeIconClick { get; private set; }         //进入特权图标是否可点
        public PrivilegeEnter EnterPrivilege { get; private set; }   //进入特权类型
        public Action onVipIconClick;//Vip icon点击事件

        /// <summary>
        /// A limitLenth of zero or less keeps the nick unshortened; anything larger passes it
        /// through Utils.ShortenNick.
        /// </summary>
        public NickInfo(string nick, int limitLenth = 0)
        {
            if (limitLenth <= 0)
            {
                Nick = nick;
            }
            else
            {
                Nick = Utils.ShortenNick(nick, limitLenth);
            }
            RemardNick = string.Empty;
            Vip = VIPStatus.notVIP;
            IsShowVipIcon = false;
            IsShowSex = false;
            IsShowQQPrivilege = false;
            IsShowEnterPrivilege = false;
        }

        /// <summary>
        /// A null or empty remark returns early and keeps any earlier remark. Otherwise the stored
        /// text becomes " (remark)" with a leading space, and limitLenth follows the same
        /// zero-or-less rule as the constructor.
        /// </summary>
        public void SetRemark(string nick, int limitLenth)
        {
            if (string.IsNullOrEmpty(nick))
            {
                return;
            }
            string str = " ({0})";
            if (limitLenth <= 0)
            {
                RemardNick = string.Format(str, nick);
            }
            else
            {
                RemardNick = string.Format(str, Utils.ShortenNick(nick, limitLenth));
            }
        }

        public void SetVipStatus(bool isVip, bool isShowIcon = true, bool canClick = true)
        {
            SetVipStatus(isVip ? VIPStatus.vip : VIPStatus.notVIP, isShowIcon, canClick);
        }

        /// <summary>
        /// Showing the icon is not enough on its own: SetVipFlag still hides it when the status is
        /// notVIP.
        /// </summary>
        public void SetVipStatus(VIPStatus vipStatus, bool isShowIcon = true, bool canClick = true)
        {
            Vip = vipStatus;
            IsShowVipIcon = isShowIcon;
            CanVipClick = canClick;
        }

        /// <summary>
        /// Calling this always shows the sex icon, and it defaults to female when no sex is passed.
        /// </summary>
        public void SetSex(SexClassify.Sex sex = SexClassify.Sex.female)
        {
            IsShowSex = true;
            Sex = sex;
        }

        public void SetPrivilege(QQVipType qqPrivilege, bool canClick = false)
        {
            IsShowQQPrivilege = true;
            CanQQPrivilegeIconClick = canClick;
            QQPrivilege = qqPrivilege;
        }

        public void SetEnterPrivilege(PrivilegeEnter enterType, bool canClick = false)
        {
            IsShowEnterPrivilege = true;
            EnterPrivilege = enterType;
            CanEnterPrivilegeIconClick = canClick;
        }
    }
    protected NickInfo _info;
    protected Text _nick;
    // 图标点击按钮
    Button _btnVip;
    Button _btnEnter;
    Button _btnQQPrivilege;
    // 图标
    Image _enterPrivilege;
    Image _qqPrivilegeIcon;
    Image _sexIcon;

    /// <summary>
    /// 图标类型
    /// </summary>
    enum FlagType
    {
        vip,
        privilege,
        enterPrivilege
    }

    /// <summary>
    /// 玩家昵称旁边的Icon位置
    /// width表示,用户昵称与其之间的距离
    /// </summary>
    static Dictionary<NickAndIconsUtil.FlagType, Vector2> FlagPositionDic = new Dictionary<FlagType, Vector2>()
    {
        {FlagType.vip, new Vector2(25f,0f)                 } ,
        {FlagType.privilege,new Vector2(25,2)     } ,
        {FlagType.enterPrivilege,new Vector2(25f,0f) } ,
    };

    #region 初始化
    /// <summary>
    /// Init calls this itself when _nick is still null, which covers Init running before Unity has
    /// called Awake.
    /// </summary>
    void Awake()
    {
        _nick = GetComponent<Text>();
        _color = _nick.color;
    }

    /// <summary>
    /// The sex icon and nick come first. _widthTotal is reset after them and before the badges, so
    /// repeated Init calls do not push the badges further right each time. Badges are laid out in
    /// the order VIP, enter privilege, QQ privilege, and a hidden one takes no space.
    /// </summary>
    public void Init(NickInfo info)
    {
        if (_nick == null)
        {
            Awake();
        }
        _info = info;
        SetNick();
        SetSex();
        _widthTotal = 0f;
        SetVip();
        SetEnterPrivilege();
        SetQQPrivilege();
    }
    #endregion


    /// <summary>
    /// 昵称设置
    /// </summary>
    void SetNick()
    {
        //昵称高度<备注名的高度,备注名缩小画字体小一些
        _nick.text = string.Format("{0}<size={1}>{2}</size>", _info.Nick,
                          Mathf.RoundToInt(_nick.fontSize * 0.85f), _info.RemardNick);
        _nick.supportRichText = true;
        _nick.rectTransform.sizeDelta = new Vector2(_nick.preferredWidth, _nick.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// 设置会员
    /// </summary>
    protected virtual void SetVip()
    {
        // The head and level backgrounds are optional and are only swapped when assigned in the
        // inspector.
        _nick.color = _info.Vip != VIPStatus.vip ? _color : vipColor;
        if (head != null)
        {
            head.sprite = Global.assets.nickAssets.GetHeadBG(_info.Vip == VIPStatus.vip);
        }
        if (level != null)
        {
            level.sprite = Global.assets.nickAssets.GetLvBG(_info.Vip == VIPStatus.vip);
        }
        SetVipFlag();
    }


    /// <summary>
    /// 添加image组建(昵称icon)
    /// </summary>
    /// <param name="name"></param>
    /// <param name="pivot"></param>
    /// <returns></returns>
    Image NewImg(string name, Vector2 pivot)
    {
        Image img = new GameObject(name).AddComponent<Image>();
        RectTransform rt = img.transform as RectTransform;
        rt.SetParent(transform, false);
        rt.anchorMax = new Vector2(Mathf.Abs(pivot.x - 1), 0.5f);
        rt.anchorMin = new Vector2(Mathf.Abs(pivot.x - 1), 0.5f);
        return img;
    }

    //设置锚点
    Image SetPivot(Image img, Vector2 pivot)
    {
        RectTransform rt = img.transform as RectTransform;
        rt.pivot = pivot;
        return img;
    }

    /// <summary>
    /// 添加button组件(昵称icon)
    /// </summary>
    Button NewBtn(Transform parent)
    {
        RectTransform rt = new GameObject("btn").AddComponent<RectTransform>();
        rt.SetParent(parent, false);
        rt.anchoredPosition = Vector3.zero;
        rt.sizeDelta = new Vector2(50, 50);
        Button btn = rt.gameObject.AddComponent<Button>();
        btn.gameObject.AddComponent<UnityEngine.UI.EmptyForRaycast>();
        btn.transition = Selectable.Transition.None;

        return btn;
    }


    #region 性别
    /// <summary>
    /// The pivot is (1, 0.5) and the anchor is the Text's left edge, so the icon's right side sits
    /// 4.5 units left of the nickname start.
    /// </summary>
    void SetSex()
    {
        if (!_info.IsShowSex)
        {
            if (_sexIcon != null)
            {
                _sexIcon.gameObject.SetActive(false);
            }
            return;
        }
        if (_sexIcon == null)
        {
            _sexIcon = SetPivot(NewImg("set", new Vector2(1, 0.5f)), new Vector2(1, 0.5f));
            _sexIcon.rectTransform.anchoredPosition = new Vector2(-4.5f, 0);
        }
        _sexIcon.sprite = Global.assets.nickAssets.GetSexIcon(_info.Sex);
        _sexIcon.SetNativeSize();
        _sexIcon.gameObject.SetActive(true);
    }
    #endregion


    #region VIP
    /// <summary>
    /// The VIP image is its own button with no enlarged hit area, unlike the enter and QQ badges.
    /// It is anchored to the text's right edge with a centred pivot, so the anchored position is
    /// the icon centre.
    /// </summary>
    protected void SetVipFlag()
    {
        if (!_info.IsShowVipIcon || _info.Vip == VIPStatus.notVIP)
        {
            if (_btnVip != null)
            {
                _btnVip.gameObject.SetActive(false);
            }
            return;
        }
        Image img;
        if (_btnVip == null)
        {
            img = SetPivot(NewImg("vip", new Vector2(0, 0.5f)), Vector2.one * 0.5f);
            _btnVip = img.gameObject.AddComponent<Button>();
            _btnVip.onClick.AddListener(OnVipClick);
            _btnVip.transition = Selectable.Transition.None;
        }
        else
        {
            img = _btnVip.GetComponent<Image>();
        }
        img.rectTransform.anchoredPosition = GetAnchoredPos(FlagType.vip);
        img.sprite = Global.assets.nickAssets.GetIcon(_info.Vip);
        // The second argument is whether the status equals VIPStatus.vip. Sprite and grey state
        // are reapplied on every call because the status can change between Init calls.
        Utils.SetImageGreyStatus(img, _info.Vip == VIPStatus.vip);
        img.SetNativeSize();
        _btnVip.gameObject.SetActive(true);
    }
    #endregion

    #region 进入特权
    protected void SetEnterPrivilege()
    {
        if (!_info.IsShowEnterPrivilege || _info.EnterPrivilege == PrivilegeEnter.none)
        {
            if (_enterPrivilege != null)
            {
                _enterPrivilege.gameObject.SetActive(false);
            }
            return;
        }
        if (_enterPrivilege == null)
        {
            _enterPrivilege = SetPivot(NewImg("enter", new Vector2(0, 0.5f)), Vector2.one * 0.5f);
            _btnEnter = NewBtn(_enterPrivilege.transform);
            _btnEnter.onClick.AddListener(OnEnterIconClick);
        }
        _enterPrivilege.sprite = Global.assets.nickAssets.GetEnterPrivilegeIcon(_info.EnterPrivilege);
        _enterPrivilege.SetNativeSize();
        // The badge still shows when not clickable; only its hit-area child is turned off.
        _btnEnter.gameObject.SetActive(_info.CanEnterPrivilegeIconClick);
        RectTransform rt = _enterPrivilege.rectTransform;
        rt.anchoredPosition = GetAnchoredPos(FlagType.enterPrivilege);
        _enterPrivilege.gameObject.SetActive(true);
    }
    #endregion

    #region QQ特权
    protected void SetQQPrivilege()
    {
        if (!_info.IsShowQQPrivilege || _info.QQPrivilege == QQVipType.none)
        {
            if (_qqPrivilegeIcon != null)
            {
                _qqPrivilegeIcon.gameObject.SetActive(false);
            }
            return;
        }
        if (_qqPrivilegeIcon == null)
        {
            _qqPrivilegeIcon = SetPivot(NewImg("qq", new Vector2(0, 0.5f)), Vector2.one * 0.5f);
            _btnQQPrivilege = NewBtn(_qqPrivilegeIcon.transform);
            _btnQQPrivilege.onClick.AddListener(OnQQPrivilegeClick);
        }
        _qqPrivilegeIcon.sprite = Global.assets.nickAssets.GetQQPrivilegeIcon(_info.QQPrivilege);
        _qqPrivilegeIcon.SetNativeSize();
        // As with the enter badge, clickability only toggles the child hit area, while the icon
        // itself stays visible.
        _btnQQPrivilege.gameObject.SetActive(_info.CanQQPrivilegeIconClick);
        RectTransform rt = _qqPrivilegeIcon.transform as RectTransform;
        rt.anchoredPosition = GetAnchoredPos(FlagType.privilege);
        _qqPrivilegeIcon.gameObject.SetActive(true);
    }
    #endregion

    /// <summary>
    /// vip图标点击事件
    /// </summary>
    void OnVipClick()
    {
        // Every condition must pass: the icon allows clicks, the local user in Global.userData is
        // not notVIP, and a callback is set. Once they pass, the callback runs before the VIP
        // panel opens for the configured source.
        if (!_info.CanVipClick || Global.userData.Vip.Status == VIPStatus.notVIP || _info.onVipIconClick == null)
        {
            return;
        }
        AudioPlayer.Play("UIClick.mp3");
        if (_info.onVipIconClick != null)
        {
            _info.onVipIconClick();
        }
        VIPMgr.ShowPanel(source, 0f);
    }

    void OnEnterIconClick()
    {
        if (!_info.CanEnterPrivilegeIconClick)
        {
            return;
        }
        // Only wc and qq react. wc pops a tip 10 units under the badge, and qq opens the QQ
        // benefit window. Any other value does nothing.
        switch (_info.EnterPrivilege)
        {
            case PrivilegeEnter.wc:
                AudioPlayer.Play("UIClick.mp3");
                StartCoroutine(UILittleTip.Show(_enterPrivilege.rectTransform, Language.GetText("Privilege.wc.enterTip", true), new Vector2(0, -10)));
                break;
            case PrivilegeEnter.qq:
                AudioPlayer.Play("UIClick.mp3");
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIBenefitQQ, null, null));
                break;
        }
    }

    void OnQQPrivilegeClick()
    {
    }


    /// <summary>
    /// 根据图片类型获取位置
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private Vector2 GetAnchoredPos(FlagType type)
    {
        // Returns the badge centre and then advances the offset by x. With every badge shown: VIP
        // is at 17 (-8+25+0), enter at 42 (-8+25+25), and QQ at (67, 2). If VIP is hidden, enter
        // moves to 17.
        Vector2 pos = Vector2.right * (-8 + FlagPositionDic[type].x + _widthTotal) + Vector2.up * FlagPositionDic[type].y;
        _widthTotal += FlagPositionDic[type].x;
        return pos;
    }
}
