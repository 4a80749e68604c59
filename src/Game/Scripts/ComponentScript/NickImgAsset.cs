/*
 * Supplies sprites for the nickname, level and profile UI from fields set in the inspector.
 * Callers pass a VIP flag, a status or type value, or an index, and get back the matching sprite.
 * Cases with no sprite of their own return null. MapLoginTypeToPrivilegeType turns an integer
 * login type into a PrivilegeEnter value, which GetEnterPrivilegeIcon can then turn into an icon.
 */
using UnityEngine;

/// <summary>
/// 昵称 图片资源
/// </summary>
public class NickImgAsset : MonoBehaviour
{
	[SerializeField]
	private Sprite vip;

	[SerializeField]
	private Sprite normal;

	[SerializeField]
	private Sprite lvVIP;

	[SerializeField]
	private Sprite lvNormal;

	[SerializeField]
	private Sprite vipIcon;

	[SerializeField]
	private Sprite male;

	[SerializeField]
	private Sprite female;

	[SerializeField]
	private Sprite privilegeIconQQ;

	[SerializeField]
	private Sprite privilegeIconSQQ;

	[SerializeField]
	private Sprite privilegeQQEnter;

	[SerializeField]
	private Sprite privilegeWCEnter;

	[SerializeField]
	private Sprite privilegeIOSGuestTencentEnter;

	[SerializeField]
	private Sprite[] _bgTag;

	/// <summary>
	/// 获取头像框
	/// </summary>
	/// <param name="isVIP"></param>
	/// <returns></returns>
	public Sprite GetHeadBG(bool isVIP)
	{
		return !isVIP ? normal : vip;
	}

	/// <summary>
	/// 获取等级条背景
	/// </summary>
	/// <param name="isVIP"></param>
	/// <returns></returns>
	public Sprite GetLvBG(bool isVIP)
	{
		return !isVIP ? lvNormal : lvVIP;
	}

	/// <summary>
	/// 获取VIP状态图标
	/// </summary>
	/// <param name="status"></param>
	/// <returns></returns>
	public Sprite GetIcon(VIPStatus status)
	{
		switch (status)
		{
		// Overdue status shares the VIP icon with active VIP; every other status gets null, so
		// callers must handle a missing icon.
		case VIPStatus.vip:
		case VIPStatus.overdue:
			return vipIcon;
		default:
			return null;
		}
	}

	public PrivilegeEnter MapLoginTypeToPrivilegeType(int loginType)
	{
		switch (loginType)
		{
		// Only login types 3, 4 and 10 map to a privilege entry; any other integer yields
		// PrivilegeEnter.none, for which GetEnterPrivilegeIcon returns null.
		case 3:
			return PrivilegeEnter.qq;
		case 4:
			return PrivilegeEnter.wc;
		case 10:
			return PrivilegeEnter.iOSGuestTencent;
		default:
			return PrivilegeEnter.none;
		}
	}

	public Sprite GetEnterPrivilegeIcon(PrivilegeEnter type)
	{
		switch (type)
		{
		case PrivilegeEnter.qq:
			return privilegeQQEnter;
		case PrivilegeEnter.wc:
			return privilegeWCEnter;
		case PrivilegeEnter.iOSGuestTencent:
			return privilegeIOSGuestTencentEnter;
		default:
			return null;
		}
	}

	public Sprite GetQQPrivilegeIcon(QQVipType type)
	{
		switch (type)
		{
		case QQVipType.vip:
			return privilegeIconQQ;
		case QQVipType.sVip:
			return privilegeIconSQQ;
		default:
			return null;
		}
	}

	public Sprite GetSexIcon(SexClassify.Sex sex)
	{
		// Any value other than Male, including values outside the enum, gets the female sprite.
		if (sex == SexClassify.Sex.Male)
		{
			return male;
		}
		return female;
	}

	public Sprite GetBGTag(int index)
	{
		// An out-of-range index falls back to the last sprite: with three tags, both -1 and 5
		// return _bgTag[2]. _bgTag must hold at least one entry for this fallback to index
		// anything.
		if (index < 0 || index >= _bgTag.Length)
		{
			return _bgTag[_bgTag.Length - 1];
		}
		return _bgTag[index];
	}
}
