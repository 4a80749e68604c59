/*
 * Chat list for the union competition, using the Dragon room type. Initialize waits one frame,
 * then joins a room whose id is the union id plus today's date, and rebuilds the list. Every row
 * is a UIChatSimpleMsg, with captain messages highlighted. ResetTeamModel keeps the captain-change
 * subscription on the current team only.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIChatUnionCompetitionComponent : UIChatComponentBase
{
	[SerializeField]
	private CanvasGroup _contentGroup;

	private UnionCompetitionModel _competitionModel;

	private string _unionCompettionChatRoomId;

	private bool _isCaptain;

	private UnionCompetitionModelTeam _myTeam;

	public UIChatUnionCompetitionComponent()
	{
		_unionCompettionChatRoomId = string.Empty;
	}

	private void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Only alpha changes; the content stays active.
	/// </summary>
	public void Show(bool isShow)
	{
		_contentGroup.alpha = (float)(isShow ? 1 : 0);
	}

	public IEnumerator Initialize(UnionCompetitionModel competitionModel)
	{
		yield return null;
		_competitionModel = competitionModel;
		_myTeam = _competitionModel.GetMyTeam();
		// The date suffix in yyyyMMdd form gives each union a new room per local day.
		_unionCompettionChatRoomId = string.Format("{0}{1}", CSharpSingleton<UnionData>.Instance.UnionId, DateTime.Now.ToString("yyyyMMdd"));
		// Joining is skipped only if the Dragon room is already joined with this exact id.
		if (!MyChatMgr.Instance.IsJoinRoomSucc(MyChatMgr.RoomType.Dragon) || !MyChatMgr.Instance.GetRoomId(MyChatMgr.RoomType.Dragon).Equals(_unionCompettionChatRoomId))
		{
			MyChatMgr.Instance.JoinRoom(MyChatMgr.RoomType.Dragon, _unionCompettionChatRoomId);
		}
		SetChatTypeAndRebuildContent(MyChatMgr.RoomType.Dragon);
	}

	/// <summary>
	/// The old team's handler is removed before switching, so a replaced team no longer triggers
	/// it.
	/// </summary>
	public void ResetTeamModel(UnionCompetitionModelTeam myTeam)
	{
		if (_myTeam != null)
		{
			_myTeam.CaptainModel.OnCaptainCommandChangedEvent -= OnCaptainCommandChanged;
			_myTeam = null;
		}
		_myTeam = myTeam;
		if (_myTeam != null)
		{
			_myTeam.CaptainModel.OnCaptainCommandChangedEvent += OnCaptainCommandChanged;
		}
	}

	private void OnCaptainCommandChanged()
	{
		if (IsCaptain() != _isCaptain)
		{
			_isCaptain = IsCaptain();
		}
	}

	private bool IsCaptain()
	{
		return _myTeam != null && (long)_myTeam.CaptainModel.GetCaptainUid() == (long)Global.userData.uid;
	}

	protected override int GetItemPrefabIndex(int index)
	{
		return 0;
	}

	protected override bool NeedAddItem(NewMsgInfo info)
	{
		// In the editor, any Dragon message is accepted without checking the room id.
		return info.type == MyChatMgr.RoomType.Dragon && (Application.isEditor || MyChatMgr.Instance.MatchRoomId(_unionCompettionChatRoomId, MyChatMgr.RoomType.Dragon));
	}

	protected override void OnRequestItem(VirtualListItem vItem)
	{
		RoomChatMsg roomMsg = MyChatMgr.Instance.GetRoomMsg(MyChatMgr.RoomType.Dragon, vItem.Index);
		// Without a team, captain uid 0 is passed, so no message is highlighted unless its sender
		// id is 0.
		vItem.gameObject.GetComponentInChildren<UIChatSimpleMsg>().SetMsg(roomMsg, (_myTeam != null) ? ((int)_myTeam.CaptainModel.GetCaptainUid()) : 0);
	}

	protected override float SetOffset()
	{
		return Mathf.Max(0f, _scrollViewRect.rect.height - _scrollContentRect.rect.height) + 76f;
	}

	protected override bool NeedWait4Rebuild
	{
		get
		{
			// Rebuilding waits for both chat login and a successful Dragon room join.
			return !MyChatMgr.isChatLoginSucc || !MyChatMgr.Instance.IsJoinRoomSucc(MyChatMgr.RoomType.Dragon);
		}
	}

	protected override void RebuildList()
	{
		_vlist.Rebuild(MyChatMgr.Instance.GetRoomChatCount(MyChatMgr.RoomType.Dragon));
	}
}
