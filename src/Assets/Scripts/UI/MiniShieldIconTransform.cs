/*
 * Switches one building slot between a normal look and a mini shield look, based on whether its
 * index is in Global.miniShieldData.ProtectedBuildings. Its EventCenter listeners live from Awake
 * to OnDestroy. "InsetMiniShield" and "MiniShieldViewUpdate" refresh the look.
 * "SelectMiniShieldProtect" turns on the raycast blocker and moves slots that can't be chosen to
 * the back. "MiniShieldSelectMaskHide" turns the blocker off again. OnEnable resets the blocker
 * and refreshes the look, so a slot that is shown again matches the current data.
 */
using System;
using ElleVik.Attributes;
using ElleVik.Data;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MiniShieldIconTransform : MonoBehaviour
{
	[SerializeField]
	private Sprite miniShieldIcon;

	[SerializeField]
	private Sprite normalIcon;

	[SerializeField]
	private Sprite miniShieldItemBg;

	[SerializeField]
	private Sprite normalItemBg;

	[SerializeField]
	private Image iconBg;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Image itemBg;

	[SerializeField]
	private EmptyForRaycast raycast;

	public int index;

	private static Vector3 normalIconPos = new Vector3(0f, 0f, 0f);

	private static Vector3 miniShieldIconPos = new Vector3(3.6f, -6f, 0f);

	private void Awake()
	{
		EventCenter.AddListener("InsetMiniShield", ChangeIcon);
		EventCenter.AddListener("SelectMiniShieldProtect", OnSelectMiniShieldProtect);
		EventCenter.AddListener("MiniShieldSelectMaskHide", OnHideMiniShieldSelectMask);
	    EventCenter.AddListener("MiniShieldViewUpdate",ChangeIcon);
    }

	private void OnDestroy()
	{
		EventCenter.RemoveListener("InsetMiniShield", ChangeIcon);
		EventCenter.RemoveListener("SelectMiniShieldProtect", OnSelectMiniShieldProtect);
		EventCenter.RemoveListener("MiniShieldSelectMaskHide", OnHideMiniShieldSelectMask);
	    EventCenter.RemoveListener("MiniShieldViewUpdate",ChangeIcon);
    }

	private void OnEnable()
	{
		InitStatus();
	}

	private void InitStatus()
	{
		// Starts with the blocker off, so an enabled slot doesn't catch clicks until a selection
		// begins.
		raycast.raycastTarget = false;
		ChangeIcon();
	}

	public void ShowUIMiniShield(int index)
	{
		StartCoroutine(UIUseMiniShield.Show(index, iconBg.transform.position, miniShieldIcon));
	}

	private void OnHideMiniShieldSelectMask(object parms)
	{
		raycast.raycastTarget = false;
	}

	private void OnSelectMiniShieldProtect(object parms)
	{
		raycast.raycastTarget = true;
		// index is 1-based here, so slot 1 reads buildings[0]. A zero entry is handled like an
		// already protected slot.
		if (Global.selfIsland.data.buildings[index - 1] == 0)
		{
			SetTransformLayerBehindMask();
			return;
		}
		for (int i = 0; i < Global.miniShieldData.ProtectedBuildings.Count; i++)
		{
			if (Global.miniShieldData.ProtectedBuildings[i] == index)
			{
				SetTransformLayerBehindMask();
				break;
			}
		}
	}

	private void SetTransformLayerBehindMask()
	{
		// A first sibling is drawn first, which puts this slot under every later sibling in the
		// same parent.
		base.transform.SetAsFirstSibling();
	}

	private void ChangeIcon(object parm = null)
	{
		// Example: with ProtectedBuildings [3,5], index 3 gets the shield sprites at (3.6,-6),
		// while index 4 gets the normal sprites at the origin.
		bool flag = Global.miniShieldData.ProtectedBuildings.Contains(index);
		(icon.transform as RectTransform).anchoredPosition = ((!flag) ? normalIconPos : miniShieldIconPos);
		icon.sprite = ((!flag) ? normalIcon : miniShieldIcon);
		itemBg.sprite = ((!flag) ? normalItemBg : miniShieldItemBg);
		// Resizes the image to the newly assigned sprite's own size.
		icon.SetNativeSize();
	}
}
