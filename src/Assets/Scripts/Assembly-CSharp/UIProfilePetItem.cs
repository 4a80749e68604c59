/*
 * Shows a tip on a pet slot tap: tip1 while UIProfile.isAllHide holds, else tip2 only when isShow
 * is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProfilePetItem : MonoBehaviour
{
	public bool isShow;

	public void OnClickBtn()
	{
		if(!UIProfile.isAllHide)
		{
			if(!isShow)
			{
				TopTip.Show(Language.GetText("UI.UIProfile.tip2"));
			}
		}
		else
		{
			TopTip.Show(Language.GetText("UI.UIProfile.tip1"));
		}
	}
}
