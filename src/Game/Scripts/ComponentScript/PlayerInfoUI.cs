/*
 * Fills a player's name, sex, privilege and VIP display, either for the local user or for a
 * FriendData entry. Both SetContent methods build a NickInfo, add only the parts enabled by the
 * show flags, and pass it to the base Init. The SetVip override then styles the name colour,
 * outline, head frame and level background. Only active VIP counts as VIP here; overdue status
 * gets the normal styling.
 */
using UnityEngine;
using NewResourceSolution;

public class PlayerInfoUI : NickAndIconsUtil
{
    public bool isShowSex;
    public bool isShowPrivilege;
    public bool isShowVipStatus = true;

    public bool appointFrame = false;
    public Sprite vipFrameSprite;
    public Sprite normalFrameSprite;

    public bool appointNameColor = false;
    public Color vipNameColor = new Color32(218, 74, 74, 255);
    public Color normalNameColor = Color.white;

    public Color vipOutlineColor = Color.white;
    public Color normalOutlineColor = Color.white;

    Language _nameLanguage;

    protected override void SetVip()
    {
        // VIP names get vipNameColor. Otherwise the name gets normalNameColor when
        // appointNameColor is set, or keeps its current colour when it is not.
        _nick.color = _info.Vip == VIPStatus.vip ? vipNameColor : appointNameColor ? normalNameColor : _nick.color;

        if (appointNameColor)
        {
            // The Language component is fetched once and cached; _nick must carry one whenever
            // appointNameColor is enabled.
            if (_nameLanguage == null)
            {
                _nameLanguage = _nick.GetComponent<Language>();
            }
            _nameLanguage.color = _info.Vip == VIPStatus.vip ? vipOutlineColor : normalOutlineColor;
            _nameLanguage.SetEffectType(Language.TextEffectType.OutlineCustom);
        }

        if (null != head)
        {
            // With appointFrame set, the frame sprites come from this component's fields;
            // otherwise they come from the shared nickAssets.
            if (appointFrame)
            {
                head.sprite = _info.Vip == VIPStatus.vip ? vipFrameSprite : normalFrameSprite;
            }
            else
            {
                head.sprite = Global.assets.nickAssets.GetHeadBG(VIPStatus.vip == _info.Vip);
            }
            head.gameObject.SetActive(true);
        }

        if (null != level)
        {
            level.sprite = Global.assets.nickAssets.GetLvBG(VIPStatus.vip == _info.Vip);
        }

        SetVipFlag();
    }


    public void SetContentForSelf(int nameLengthLimit = 0)
    {
        var user = Global.userData;

        var info = new NickInfo(user.nick, nameLengthLimit);
        info.SetVipStatus(VIPStatus.vip == user.Vip.Status, isShowVipStatus, false);

        if (isShowSex)
        {
            // Sex is added only when isShowSex is set; otherwise NickInfo is passed to Init
            // without it.
            info.SetSex(MyChatMgr.Instance.Sex);
        }

        if (isShowPrivilege)
        {
            info.SetPrivilege(user.qqPrivilege, false);

        }

        Init(info);
    }


    public void SetContentForOthers(FriendData data, int nameLengthLimit = 0)
    {
        var info = new NickInfo(data.name, nameLengthLimit);
        info.SetVipStatus(data.isVip, isShowVipStatus, false);

        if (isShowSex)
        {
            info.SetSex(data.sex);
        }

        if (isShowPrivilege)
        {
            info.SetPrivilege(data.privilegeType, false);

        }

        Init(info);
    }
}
