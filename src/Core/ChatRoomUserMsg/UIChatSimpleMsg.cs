/*
 * One-line room chat entry of the form "nick:message" that sizes its own text and layout row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatSimpleMsg : MonoBehaviour
{
	[SerializeField]
	private LayoutElement _layoutElement;

	[SerializeField]
	private Text _txt;

	public void SetMsg(RoomChatMsg msg, int captainUId)
	{
		string text = $"{Utils.ShortenNick(msg.nick, 6)}:{msg.msg}";
		// Messages from the captain's uid are wrapped in a rich-text colour tag. Row height is at
		// least 35.
		_txt.text = ((msg.senderID == captainUId) ? $"<color=#FF8780FF>{text}</color>" : text);
		_txt.rectTransform.sizeDelta = new Vector2(300f, _txt.preferredHeight + 5f);
		_layoutElement.preferredHeight = Mathf.Max(35f, _txt.preferredHeight + 15f);
	}
}
