/*
 * Lets the player leave a union screen to look at an island and later come back. SetLookislandHide
 * records which screen was left and starts a coroutine that closes its windows innermost first,
 * then calls ExitForLookIsland. LookIslandBack reads the recorded type and starts a coroutine that
 * re-enters the union and reopens the windows outermost first. The type and the data fields must
 * be set before LookIslandBack runs.
 */
using System.Collections;
using UnityEngine;

public class UnionLookIsland
{
	/// <summary>
	/// Shared between hide and back: LookIslandBack switches on whatever was last stored here.
	/// </summary>
	public LookIslandType LookIslandType;

	public UnionMemberData LookIslandMemberData;

	/// <summary>
	/// Passed to the reopened UnionInfoPanel on the Leaderboard and UnionRank paths; this class
	/// never assigns it, so it must be set from outside before LookIslandBack.
	/// </summary>
	public UnionInfoData RankLookIslandData;

	/// <summary>
	/// The type is stored before the switch, so even a type with no case is remembered. For
	/// UnionMemberInfo and UnionRank, obj is cast to UnionMemberData, which throws if it is another
	/// type; the other types ignore obj.
	/// </summary>
	public void SetLookislandHide(LookIslandType type, object obj)
	{
		this.LookIslandType = type;
		switch (type)
		{
		case LookIslandType.UnionInfo:
			CoroutineProxy.Start(HideUnionInfo());
			break;
		case LookIslandType.UnionMemberInfo:
		{
			UnionMemberData lookIslandMemberData2 = (UnionMemberData)obj;
			LookIslandMemberData = lookIslandMemberData2;
			CoroutineProxy.Start(HideUnionMemberInfo());
			break;
		}
		case LookIslandType.UnionRank:
		{
			UnionMemberData lookIslandMemberData = (UnionMemberData)obj;
			LookIslandMemberData = lookIslandMemberData;
			CoroutineProxy.Start(HideUnionRankInfo());
			break;
		}
		case LookIslandType.Leaderboard:
			CoroutineProxy.Start(HideLeaderboardInfo());
			break;
		case LookIslandType.UnionTaskRank:
			CoroutineProxy.Start(HideUnionTaskRankInfo());
			break;
		}
	}

	private IEnumerator HideUnionInfo()
	{
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionInfoPanel, null);
		yield return new WaitForSeconds(0.1f);
		CSharpSingleton<UnionManager>.Instance.ExitForLookIsland();
	}

	/// <summary>
	/// Closes the member panel, then the info panel under it, pausing 0.1 s after each close before
	/// leaving the union.
	/// </summary>
	private IEnumerator HideUnionMemberInfo()
	{
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionMemberInfoPanel, null);
		yield return new WaitForSeconds(0.1f);
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionInfoPanel, null);
		yield return new WaitForSeconds(0.1f);
		CSharpSingleton<UnionManager>.Instance.ExitForLookIsland();
	}

	private IEnumerator HideUnionRankInfo()
	{
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionMemberInfoPanel, null);
		yield return new WaitForSeconds(0.1f);
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionInfoPanel, null);
		yield return new WaitForSeconds(0.1f);
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionRankPanel, null);
		yield return new WaitForSeconds(0.1f);
		CSharpSingleton<UnionManager>.Instance.ExitForLookIsland();
	}

	private IEnumerator HideUnionTaskRankInfo()
	{
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIUnionTaskMyRank, null);
		yield return new WaitForSeconds(0.1f);
		CSharpSingleton<UnionManager>.Instance.ExitForLookIsland();
	}

	private IEnumerator HideLeaderboardInfo()
	{
		// Both panels close in the same frame; the only pause comes before the exit.
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.LeaderboardPanel, null);
		MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionInfoPanel, null);
		yield return new WaitForSeconds(0.1f);
		CSharpSingleton<UnionManager>.Instance.ExitForLookIsland();
	}

	public void LookIslandBack()
	{
		// A type with no case here starts nothing, so coming back does nothing.
		switch (LookIslandType)
		{
		case LookIslandType.UnionInfo:
			CoroutineProxy.Start(ShowUnionInfo());
			break;
		case LookIslandType.UnionMemberInfo:
			CoroutineProxy.Start(ShowUnionMemberInfo());
			break;
		case LookIslandType.UnionRank:
			CoroutineProxy.Start(ShowUnionRankInfo());
			break;
		case LookIslandType.Leaderboard:
			CoroutineProxy.Start(ShowLeaderboardInfo());
			break;
		case LookIslandType.UnionTaskRank:
			CoroutineProxy.Start(ShowUnionTaskRank());
			break;
		}
	}

	private IEnumerator ShowUnionTaskRank()
	{
		yield return CSharpSingleton<UnionManager>.Instance.EnterUnion(1);
		yield return new WaitForSeconds(0.5f);
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionTaskMyRank, null, null);
	}

	private IEnumerator ShowUnionInfo()
	{
		yield return CSharpSingleton<UnionManager>.Instance.EnterUnion(0);
		yield return new WaitForSeconds(0.5f);
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionInfoPanel, null, CSharpSingleton<UnionData>.Instance.MyData);
	}

	/// <summary>
	/// Unlike the other paths, this one does not call EnterUnion before opening windows.
	/// </summary>
	private IEnumerator ShowLeaderboardInfo()
	{
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.LeaderboardPanel, null, null);
		yield return new WaitForSeconds(0.5f);
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionInfoPanel, null, this.RankLookIslandData);
	}

	/// <summary>
	/// Reopens in reverse of HideUnionRankInfo: re-enter, rank panel, then info panel, each step
	/// yielded in turn with 0.5 s gaps; the member panel closed on hide is not reopened.
	/// </summary>
	private IEnumerator ShowUnionRankInfo()
	{
		yield return CSharpSingleton<UnionManager>.Instance.EnterUnion(0);
		yield return new WaitForSeconds(0.5f);
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionRankPanel, null, null);
		yield return new WaitForSeconds(0.5f);
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionInfoPanel, null, this.RankLookIslandData);
	}

	private IEnumerator ShowUnionMemberInfo()
	{
		yield return CSharpSingleton<UnionManager>.Instance.EnterUnion(0);
		yield return new WaitForSeconds(0.5f);
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionInfoPanel, null, CSharpSingleton<UnionData>.Instance.MyData);
		yield return new WaitForSeconds(0.5f);
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionMemberInfoPanel, null, this.LookIslandMemberData);
	}
}
