/*
 * Abstract base for chat message rows that fills in the sender's header: nick, sex icon, VIP icon
 * and colour, avatar, frames and star level. Awake caches the nick's starting colour and the child
 * Text components, so it must run before any setter. There are three sources of sender data:
 * friend records, raw room messages, and the local user's own data. The room-message path hands
 * off to the other two whenever the sender is the local user or a known friend.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIChatMsgBase : MonoBehaviour
{
	[SerializeField]
	private GameObject _tag;

	private Image _tagBg;

	private Text _tagText;

	[SerializeField]
	private Text _nick;

	private Color _nickOriginalColor;

	[SerializeField]
	private SexClassify _sex;

	[SerializeField]
	private GameObject _vipIcon;

	[SerializeField]
	private HeadImage _head;

	[SerializeField]
	private Image _bgHead;

	[SerializeField]
	private Image _bgLevel;

	private Text _levelText;

	/// <summary>
	/// The level and tag Text parts are looked up once here rather than serialized. SetTag relies
	/// on this having run.
	/// </summary>
	protected void Awake()
	{
		_nickOriginalColor = _nick.color;
		_levelText = _bgLevel.GetComponentInChildren<Text>();
		if (_tag != null)
		{
			_tagBg = _tag.GetComponent<Image>();
			_tagText = _tag.GetComponentInChildren<Text>();
		}
	}

	public void SetUserInfo(FriendData info)
	{
		// A non-empty remark name takes priority over the friend's own name. Either is shortened
		// with a limit of 6.
		_nick.text = Utils.ShortenNick(!string.IsNullOrEmpty(info.remarkName) ? info.remarkName : info.name, 6);
		_nick.color = ((!info.isVip) ? _nickOriginalColor : NickAndIconsUtil.vipColor);
		if (_sex != null)
		{
			_sex.gameObject.SetActive(value: true);
			_sex.SetSex(info.sex);
		}
		_vipIcon.SetActive(info.isVip);
		_head.SetHead(info.headUrl, null);
		_bgHead.sprite = Global.assets.nickAssets.GetHeadBG(info.isVip);
		_bgLevel.sprite = Global.assets.nickAssets.GetLvBG(info.isVip);
		_levelText.text = info.star.ToString();
	}

	/// <summary>
	/// Own messages use local user data, and friends (union members included) use the friend
	/// record. Anyone else is drawn from the fields carried in the message itself.
	/// </summary>
	public void SetUserInfo(RoomChatMsg info)
	{
		if (info.senderID == Global.userData.uid)
		{
			SetSelfInfo();
		}
		else if (MonoSingleton<FriendMgr>.Instance.HasFriendIncludingUnion(info.senderID))
		{
			SetUserInfo(MonoSingleton<FriendMgr>.Instance.GetFriendByUid(info.senderID));
		}
		else
		{
			_nick.text = Utils.ShortenNick(info.nick, 6);
			_nick.color = ((!info.isVIP) ? _nickOriginalColor : NickAndIconsUtil.vipColor);
			if (_sex != null)
			{
				_sex.gameObject.SetActive(value: true);
				SexClassify sex = _sex;
				int sex2;
				// Only the exact string "m" maps to sex value 0. Any other value, including an
				// empty one, maps to 1.
				if (info.sex.Equals("m"))
				{
					sex2 = 0;
				}
				else
				{
					sex2 = 1;
				}
				sex.SetSex((SexClassify.Sex)sex2);
			}
			_vipIcon.SetActive(info.isVIP);
			_head.SetHead(info.headUrl, null);
			_bgHead.sprite = Global.assets.nickAssets.GetHeadBG(info.isVIP);
			_bgLevel.sprite = Global.assets.nickAssets.GetLvBG(info.isVIP);
			_levelText.text = info.star.ToString();
		}
	}

	/// <summary>
	/// VIP here comes from the local user's VIP status rather than a flag. The sex icon is hidden
	/// for the user's own messages.
	/// </summary>
	public void SetSelfInfo()
	{
		bool flag = Global.userData.Vip.Status == VIPStatus.vip;
		_nick.text = Utils.ShortenNick(Global.userData.nick, 6);
		_nick.color = (flag ? NickAndIconsUtil.vipColor : _nickOriginalColor);
		if (_sex != null)
		{
			_sex.gameObject.SetActive(value: false);
		}
		_vipIcon.SetActive(flag);
		_head.SetHead(Global.userData.head, Global.userData.headUrl, null);
		_bgHead.sprite = Global.assets.nickAssets.GetHeadBG(flag);
		_bgLevel.sprite = Global.assets.nickAssets.GetLvBG(flag);
		_levelText.text = Global.userData.stars.ToString();
	}

	/// <summary>
	/// Rows without a tag object make HideTag and SetTag do nothing.
	/// </summary>
	public void HideTag()
	{
		if (!(_tag == null))
		{
			_tag.SetActive(value: false);
		}
	}

	public void SetTag(Sprite sprite, string str)
	{
		if (!(_tag == null))
		{
			_tagBg.sprite = sprite;
			_tagText.text = str;
			_tag.SetActive(value: true);
		}
	}
}
