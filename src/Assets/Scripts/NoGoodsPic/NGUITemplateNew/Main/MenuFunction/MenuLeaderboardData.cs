/*
 * Menu entry of type Leaderboard, shown only when the user's showGiftCode flag is set, that opens
 * the leaderboard panel on click.
 */
using System;
using System.Collections;


public class MenuLeaderboardData : MenuFunctionData
{
	public MenuLeaderboardData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.Leaderboard;
	}

    public override bool IsShow()
    {
        return Global.userData.showGiftCode;
    }

    public override IEnumerator OnClick()
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.LeaderboardPanel, null, true);
    }
}
