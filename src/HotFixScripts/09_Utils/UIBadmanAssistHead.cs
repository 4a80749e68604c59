/*
 * Shows a companion's star count and head image, writing the star text only when that field is
 * assigned.
 */
using XLua;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 小伙伴头像类
/// </summary>
[Hotfix]
public class UIBadmanAssistHead : MonoBehaviour 
{
	[SerializeField]
	private Text star;
	[SerializeField]
	private HeadImage headImg;

	#region hotfix

	/// <summary>
	/// 设置小伙伴头像
	/// </summary>
	public void SetHead(int _star,int headId,string headUrl)
	{
		if(star != null){
			star.text = _star.ToString();
		}
		headImg.SetHead (headId, headUrl,null);
	}
	#endregion
}
