/*
 * Hides its GameObject at start when Global.IsHideShareEntry is set.
 */
using UnityEngine;

public class DeactiveOnAppVerify : MonoBehaviour
{
	private void Start()
	{
		if (Global.IsHideShareEntry)
		{
			base.gameObject.SetActive(value: false);
		}
	}
}
