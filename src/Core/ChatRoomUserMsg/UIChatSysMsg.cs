/*
 * System message line whose background is at least 150 wide and 32 high.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatSysMsg : MonoBehaviour
{
	[SerializeField]
	private RectTransform _bg;

	[SerializeField]
	private Text _txt;

	public void SetMsg(string msg)
	{
		_txt.text = msg;
		_bg.sizeDelta = new Vector2(Mathf.Max(150f, _txt.preferredWidth + 20f), 32f);
	}
}
