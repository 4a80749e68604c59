/*
 * Plain-text chat bubble that sizes its text, background and layout height to fit the message.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatNormalMsg : UIChatMsgBase
{
	[SerializeField]
	private RectTransform _contentBgRect;

	[SerializeField]
	private LayoutElement _layoutElement;

	[SerializeField]
	private Text _content;

	private readonly Vector2 textMin = Vector2.zero;

	private readonly Vector2 textMax = new Vector2(264f, 2.14748365E+09f);

	private readonly Vector2 bgSizeOffset = new Vector2(40f, 15f);

	private readonly float minHeight = 100f;

	public void SetMsg(string msg)
	{
		_content.text = msg;
		ChangeSize();
	}

	/// <summary>
	/// Width is set first with zero height so that preferredHeight is measured at the wrapped
	/// width. For example, a preferred width of 300 plus 10 is clamped to 264. A resulting height
	/// of 60 gives a background of 304×75 and a row height of max(100, 115) = 115.
	/// </summary>
	private void ChangeSize()
	{
		float x = Mathf.Clamp(_content.preferredWidth + 10f, textMin.x, textMax.x);
		Vector2 vector = new Vector2(x, textMin.y);
		_content.rectTransform.sizeDelta = vector;
		vector.y = Mathf.Clamp(_content.preferredHeight + 10f, textMin.y, textMax.y);
		_content.rectTransform.sizeDelta = vector;
		_contentBgRect.sizeDelta = vector + bgSizeOffset;
		_layoutElement.preferredHeight = Mathf.Max(minHeight, _contentBgRect.sizeDelta.y + 40f);
	}
}
