/*
 * Lets the player edit the nickname. Opening fills the input and the placeholder with the current
 * nick, confirm stores the trimmed input in Global.userData.nick and closes, and cancel closes
 * without saving.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChangeNickPanel : UIWin
{
	//玩家昵称
	[SerializeField]
	private InputField _nameInputField;

	[SerializeField]
	private Button _sureBtn;

	[SerializeField]
	private Button _cancelBtn;

	[SerializeField]
	private Text _placeholder;

	protected override void OnAwake()
	{
		base.OnAwake();
		// These listeners are registered once in OnAwake, so reopening the panel does not add
		// duplicates.
		_sureBtn.onClick.AddListener(OnSureClickCallBack);
		_cancelBtn.onClick.AddListener(OnCancelClickCallBack);
	}

	private void OnCancelClickCallBack()
	{
		Close();
	}

	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);

		ShowInternal();
	}

	private void ShowInternal()
	{
		_placeholder.text = Global.userData.nick;
		_nameInputField.text = Global.userData.nick;		
		StartCoroutine(HeadAnimation());
	}

	public IEnumerator HeadAnimation()
	{
		// This only waits 0.05 seconds and then ends.
		yield return new UnityEngine.WaitForSeconds(0.05f);
	}

	/// <summary>
	/// 玩家确认的回调
	/// </summary>
	public void OnSureClickCallBack()
	{
		String nick = _nameInputField.text.Trim();
		// Blank or whitespace-only input keeps the current nick instead of clearing it.
		if (String.IsNullOrEmpty(nick))
		{
			nick = Global.userData.nick;
		}
		Global.userData.nick = nick;
		Close();
	}
}
