/*
 * Fills one row of the attack target list from an AttackTargetData and turns a button click into a
 * target switch. Awake finds the row's child widgets by name and subscribes to OnWantedUse.
 * SetItem stores the data and redraws base info, button, news and tip in that order, since the tip
 * reads the button visibility set just before it. A matching OnWantedUse marks the stored data as
 * WANTED and redraws the row. OnAttack re-checks the conditions that grey the button: it shows a
 * tip or sends an EmptyIsland message where one applies, and otherwise raises AttackSwitchTarget
 * with the data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 寻宝目标面板条目
/// </summary>
public class AttackTargetListItem : MonoBehaviour
{
    /// <summary>
    /// Blue background used by SetButton for RANDOM targets. The yellow sprite below serves FRIEND,
    /// EMPTY_ISLAND, FRIEND_NEED_HELP and FRIEND_CHILD, and the red one serves WANTED.
    /// </summary>
    [SerializeField]
    private Sprite _blueButtonSprite;

    [SerializeField]
    private Sprite _yellowButtonSprite;

    [SerializeField]
    private Sprite _redButtonSprite;

    /// <summary>
    /// 父物体
    /// </summary>
    private Transform _transform;
    /// <summary>
    /// 分隔线GameObject（贯穿长线）
    /// </summary>
    private GameObject _itemGapFullLineGO;
    /// <summary>
    /// 分隔线GameObject（不贯穿）
    /// </summary>
    private GameObject _itemGapGO;
    /// <summary>
    /// 玩家头像
    /// </summary>
    private HeadImage _head;
    /// <summary>
    /// 玩家星数文本
    /// </summary>
    private Text _starText;
    /// <summary>
    /// 玩家昵称文本
    /// </summary>
    private Text _nameText;
    /// <summary>
    /// 提示文本
    /// </summary>
    private Text _tips;
    /// <summary>
    /// 商会GameObject
    /// </summary>
    private GameObject _unionGO;
    /// <summary>
    /// 商会旗子Image组件
    /// </summary>
    private Image _unionFlagImage;
    /// <summary>
    /// 商会名称文本
    /// </summary>
    private Text _unionNameText;
    /// <summary>
    /// 玩家消息文本
    /// </summary>
    private Text _newsText;
    /// <summary>
    /// 被攻击次数GameObject
    /// </summary>
    private GameObject _attackedMeGO;
    /// <summary>
    /// 被攻击次数文本
    /// </summary>
    private Text _attackedMeCountText;
    /// <summary>
    /// 空岛旗GameObject
    /// </summary>
    private GameObject _emptyIslandGO;
    /// <summary>
    /// 攻击按钮
    /// </summary>
    private Button _attackButton;
    /// <summary>
    /// 攻击按钮背景
    /// </summary>
    private Image _buttonImage;
    /// <summary>
    /// 攻击按钮文本
    /// </summary>
    private Text _buttonText;
    /// <summary>
    /// 追杀标识GameObject
    /// </summary>
    private GameObject _wantedFlagGO;
    /// <summary>
    /// 目标信息
    /// </summary>
    private AttackTargetData _data;

    /// <summary>
    /// Widgets are resolved and the listener added once per instance here, and OnDestroy removes
    /// the same listener, so the event name and handler must stay paired between the two.
    /// </summary>
    void Awake()
    {
        InitUI();
        EventCenter.AddListener("OnWantedUse", OnWantedUse);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("OnWantedUse", OnWantedUse);
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    private void InitUI()
    {
        _transform = transform;
        // Only direct children are searched, matched by exact name. A child with an unlisted name
        // is ignored, so every listed child must exist for SetItem and the other methods to work.
        for (int i = 0, max = _transform.childCount; i < max; i++)
        {
            Transform child = _transform.GetChild(i);
            switch (child.name)
            {
                case "ItemGapFullLine":
                    _itemGapFullLineGO = child.gameObject;
                    break;
                case "ItemGap":
                    _itemGapGO = child.gameObject;
                    break;
                case "AttackButton":
                    _attackButton = child.GetComponent<Button>();
                    // The click listener is added once here, so a row that is refilled through
                    // SetItem keeps a single handler that reads whatever _data is current.
                    _attackButton.onClick.AddListener(OnAttack);
                    _buttonImage = child.GetComponent<Image>();
                    _buttonText = child.Find("Text").GetComponent<Text>();
                    _wantedFlagGO = child.Find("WantedFlag").gameObject;
                    break;
                case "HeadContainer":
                    _head = child.Find("Head").GetComponent<HeadImage>();
                    _starText = child.Find("Star/Text").GetComponent<Text>();
                    break;
                case "Nick":
                    _nameText = child.GetComponent<Text>();
                    break;
                case "Tip":
                    _tips = child.GetComponent<Text>();
                    break;
                // The union block and the news text both live under Layout and are looked up by
                // relative paths.
                case "Layout":
                    Transform unionTransform = child.Find("Union");
                    _unionGO = unionTransform.gameObject;
                    _unionFlagImage = unionTransform.Find("Flag").GetComponent<Image>();
                    _unionNameText = unionTransform.Find("Name").GetComponent<Text>();
                    _newsText = child.Find("News").GetComponent<Text>();
                    break;
                case "EmptyIslandFlag":
                    _emptyIslandGO = child.gameObject;
                    break;
                case "AttackedMe":
                    _attackedMeGO = child.gameObject;
                    _attackedMeCountText = child.Find("Count").GetComponent<Text>();
                    break;
            }
        }
    }

    /// <summary>
    /// 设置分隔线样式
    /// </summary>
    /// <param name="isFullLine">true则使用贯穿长线，false则不贯穿</param>
    public void SetItemGapStyle(bool isFullLine)
    {
        // Exactly one of the two separator lines is visible after this call.
        _itemGapGO.gameObject.SetActive(!isFullLine);
        _itemGapFullLineGO.gameObject.SetActive(isFullLine);
    }

    /// <summary>
    /// 设置条目
    /// </summary>
    /// <param name="data">目标信息</param>
    public void SetItem(AttackTargetData data)
    {
        _data = data;
        SetBaseInfo();
        // isSelect is true when this row's uid equals the panel's current target, which later
        // makes the button non-interactable and grey.
        SetButton(AttackTargetPanel.Instance.currentTargetUser.uid == _data.uid);
        SetNewsText();
        // Must run after SetButton: SetTips reads the button's activeSelf, which SetButton has
        // just set for this data.
        SetTips();

        // During the novice guide a FRIEND (revenge) row registers its attack button as the
        // guide's RevengeButton target.
        if (_data.type == (int)AttackTargetType.FRIEND && Global.userData.IsOnNoviceGuide)
        {
            GuideMgr.Instance.SetTarget(GuideTargetID.RevengeButton, _attackButton.transform, GuideTargetType.UI);
        }
    }

    /// <summary>
    /// 设置提示文本
    /// </summary>
    private void SetTips()
    {
        // SetButton hides the button only for FRIEND_NEED_HELP when CanHelp is false, so after
        // SetItem the tip is enabled only for such rows.
        _tips.enabled = !MonoSingleton<FriendHelpMgr>.Instance.CanHelp(_data) && !_attackButton.gameObject.activeSelf;
        // limit takes precedence over canRepair. When neither applies, the text is left as it was
        // and only the enabled flag changes.
        if (_data.limit)
        {
            _tips.text = Language.GetText("WheelHelp.limit");
        }
        else if (_data.canRepair == false)
        {
            _tips.text = Language.GetText("WheelHelp.noRepair");
        }
    }

    /// <summary>
    /// 使用雪球通知重置按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnWantedUse(object obj)
    {
        // The payload is compared as a uid string. A null payload is ignored, and a payload of any
        // other type makes the cast throw.
        if (obj == null)
        {
            return;
        }
        if (_data.uid.ToString().Equals((string)obj))
        {
            // Switching the type to WANTED and calling SetItem redraws the whole row: red button,
            // empty label, wanted flag, and recomputed news and tip.
            _data.type = (int)AttackTargetType.WANTED;
            SetItem(_data);
        }
    }

    /// <summary>
    /// 设置基本信息
    /// </summary>
    private void SetBaseInfo()
    {
        // Nick, VIP status and sex are handed to the NickAndIconsUtil component on the name text,
        // which renders them.
        var info = new NickAndIconsUtil.NickInfo(_data.nick);
        info.SetVipStatus(_data.isVIP);
        info.SetSex(_data.sex);
        _nameText.GetComponent<NickAndIconsUtil>().Init(info);
        _starText.text = _data.starNum.ToString();
        _emptyIslandGO.SetActive(_data.isShowEmpty);
        _attackedMeCountText.text = _data.attackCount.ToString();
        // The attacked-me badge appears only for a positive count; its text is set even when the
        // badge is hidden.
        _attackedMeGO.SetActive(_data.attackCount > 0);
        _head.SetHead(_data.head, _data.headUrl);

        // The union name and flag are written only when a name exists. Otherwise the old values
        // stay, but the block is hidden just below.
        if (!string.IsNullOrEmpty(_data.unionName))
        {
            _unionNameText.text = _data.unionName.ShortenNick(6);
            _unionFlagImage.sprite = Global.GetUnionFlag(_data.unionFlag);
        }
        _unionGO.gameObject.SetActive(!string.IsNullOrEmpty(_data.unionName));
    }

    /// <summary>
    /// 设置按钮
    /// </summary>
    /// <param name="isSelect">是否是选中的目标</param>
    private void SetButton(bool isSelect)
    {
        // Reactivated on every call, so a button hidden for an earlier FRIEND_NEED_HELP entry
        // reappears; only the FRIEND_NEED_HELP case may hide it again.
        _attackButton.gameObject.SetActive(true);
        // There is no default branch: a type not listed keeps the previous sprite, label and
        // wanted flag.
        switch ((AttackTargetType)_data.type)
        {
            case AttackTargetType.RANDOM:
                _buttonImage.sprite = _blueButtonSprite;
                _buttonText.text = Language.GetText("AttackTarget.randomButton");
                _wantedFlagGO.SetActive(false);
                break;
            case AttackTargetType.FRIEND:
                _buttonImage.sprite = _yellowButtonSprite;
                _buttonText.text = Language.GetText("AttackTarget.revengeButton");
                _wantedFlagGO.SetActive(false);
                break;
            case AttackTargetType.EMPTY_ISLAND:
                _buttonImage.sprite = _yellowButtonSprite;
                // The same four conditions are repeated in OnAttack, where they send the
                // EmptyIsland recall message instead of attacking. The label and the click
                // behaviour agree only while the two copies match.
                if (_data.isShowEmpty
                    && string.IsNullOrEmpty(_data.srcname)
                    && !Global.IsHideShareEntry
                    && Global.loginType != 0)
                {
                    _buttonText.text = Language.GetText("AttackTarget.recall");
                }
                else
                {
                    _buttonText.text = Language.GetText("AttackTarget.attackButton");
                }

                _wantedFlagGO.SetActive(false);
                break;
            case AttackTargetType.FRIEND_NEED_HELP:
                _buttonImage.sprite = _yellowButtonSprite;
                _buttonText.text = Language.GetText("AttackTarget.help");
                _wantedFlagGO.SetActive(false);
                _attackButton.gameObject.SetActive(MonoSingleton<FriendHelpMgr>.Instance.CanHelp(_data));
                break;
            case AttackTargetType.WANTED:
                _buttonImage.sprite = _redButtonSprite;
                _buttonText.text = string.Empty;
                _wantedFlagGO.SetActive(true);
                break;
            case AttackTargetType.FRIEND_CHILD:
                _buttonImage.sprite = _yellowButtonSprite;
                _buttonText.text = Language.GetText("AttackTarget.attackButton");
                _wantedFlagGO.SetActive(false);
                break;
        }
        // Only the selected row is made non-interactable. The other grey cases stay clickable, and
        // OnAttack answers them with a tip.
        _attackButton.interactable = !isSelect;
        // Grey when the row is selected, when the target is protected by the local player, or when
        // it is a FRIEND_CHILD whose parent uids hold no current friend or that was already
        // attacked; these mirror the checks in OnAttack. The call receives !isGrey.
        var isGrey = isSelect
            || IsProtectByMyself
            || (_data.type == (int)AttackTargetType.FRIEND_CHILD && (!MonoSingleton<FriendMgr>.Instance.HasAnyoneFriendInUidList(_data.parentFriendUidList) || _data.hasBeenAttacked));
        _attackButton.gameObject.SetGreyStatusRecursively(!isGrey);
    }

    /// <summary>
    /// Picks one news line by priority: parent-friend tip for FRIEND_CHILD, wanted source, attack
    /// count, stolen money, help card, then a random joke. For example, a FRIEND_CHILD with three
    /// parent friends gets multiParentFriendTips filled with the first parent's name via
    /// ShortenNick(3) and the count 3. A FRIEND_CHILD with zero parents falls through to the later
    /// checks.
    /// </summary>
    private void SetNewsText()
    {
        string newsText;
        var parentFriendsCount = _data.parentFriendUidList.Count;
        if (_data.type == (int)AttackTargetType.FRIEND_CHILD
            && parentFriendsCount > 0)
        {
            if (parentFriendsCount == 1)
            {
                newsText = string.Format(Language.GetText("AttackTarget.parentFriendTips"), _data.GetParentFriendName(0).ShortenNick(3));
            }
            else
            {
                newsText = string.Format(Language.GetText("AttackTarget.multiParentFriendTips"), _data.GetParentFriendName(0).ShortenNick(3), parentFriendsCount);
            }
        }
        else if (!string.IsNullOrEmpty(_data.srcname))
        {
            // A wanted mark placed by the local player gets its own text instead of the source
            // name.
            if (_data.srcuid == Global.userData.uid)
            {
                newsText = Language.GetText("AttackTarget.wantedMySelf");
            }
            else
            {
                newsText = string.Format(Language.GetText("AttackTarget.wanted"), _data.srcname.ShortenNick(4));
            }
        }
        else if (_data.attackCount > 0)
        {
            newsText = string.Format(Language.GetText("AttackTarget.attackNews"), _data.attackCount);
        }
        else if (_data.stealMoney > 0)
        {
            newsText = Language.GetText("AttackTarget.stealNews");
        }
        else if (_data.helpMeType != 0)
        {
            // The help card title key is built from the number, so a helpMeType of 2 reads
            // WheelHelp.Card.title.2.
            newsText = string.Format(Language.GetText("WheelHelp.news"), Language.GetText("WheelHelp.Card.title." + _data.helpMeType));
        }
        else
        {
            var texts = Language.GetArray("AttackTarget.jokeNews");
            // Random.Range with int bounds excludes the upper bound, so any index from 0 to Length
            // - 1 can be drawn, and the joke may change each time the row is refilled.
            newsText = texts[UnityEngine.Random.Range(0, texts.Length)];
        }
        _newsText.text = newsText;
    }

    /// <summary>
    /// Queried from FunPropMgr on every access, so SetButton and OnAttack each see the protection
    /// state at the moment they run.
    /// </summary>
    private bool IsProtectByMyself
    {
        get
        {
            return MonoSingleton<FunPropMgr>.Instance.IsFriendProtectByMe(_data.uid);
        }
    }

    /// <summary>
    /// 点击事件
    /// </summary>
    private void OnAttack()
    {
        // Checked first: a recall-eligible empty island sends EmptyIsland with the friend's
        // platform id and returns without switching target. This path needs the uid to resolve to
        // a friend in FriendMgr.
        if (_data.type == (int)AttackTargetType.EMPTY_ISLAND
            && _data.isShowEmpty
            && string.IsNullOrEmpty(_data.srcname)
            && !Global.IsHideShareEntry
            && Global.loginType != 0)
        {
            var platformId = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(_data.uid).platformId;
            QuietMgr.Instance.SendQuiet("EmptyIsland", new List<string>() { platformId });
            return;
        }
        // The refusals follow in this order, and each one shows a tip and returns.
        if (IsProtectByMyself)
        {
            TopTip.Show(Language.GetText("AttackTarget.FriendProtectedByMyself"));
            return;
        }
        if (_data.type == (int)AttackTargetType.FRIEND_CHILD)
        {
            if (!MonoSingleton<FriendMgr>.Instance.HasAnyoneFriendInUidList(_data.parentFriendUidList))
            {
                TopTip.Show(Language.GetText("AttackTarget.FriendChanged"));
                return;
            }
            if (_data.hasBeenAttacked)
            {
                // Random.Range(0, 2) yields 0 or 1, so the key is canAttackOnceTips0 or
                // canAttackOnceTips1.
                TopTip.Show(Language.GetText("AttackTarget.canAttackOnceTips" + UnityEngine.Random.Range(0, 2)));
                return;
            }
        }
        // Reached only when no check above returned, and listeners receive this row's data as the
        // new target.
        EventCenter.Invoke("AttackSwitchTarget", _data);
    }

    /// <summary>
    /// 获取展示按钮
    /// </summary>
    /// <returns>攻击btn</returns>
    public Button GetShowBtn()
    {
        // This is the button found under the AttackButton child in InitUI, the same one registered
        // as the guide target.
        return _attackButton;
    }
}
