using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests.Meta
{
    // The leaderboard and the gold mine from the side menu, the weekly paper from the activity center, and
    // the function unlock through its guide at login.
    [Collection("game")]
    public class PlayerTests
    {
        private readonly GameFixture _game;

        public PlayerTests(GameFixture game)
        {
            _game = game;
        }

        private void Play(IEnumerator routine, float seconds = 10)
        {
            bool done = false;
            CoroutineProxy.Start(Then(routine, () => done = true));
            Assert.True(_game.RunUntil(() => done, seconds), "routine did not finish");
        }

        private static IEnumerator Then(IEnumerator routine, System.Action done)
        {
            yield return routine;
            done();
        }

        [Fact]
        public void LeaderboardRanksEveryPlayerByStars()
        {
            GameServer.World world = _game.Server.World;
            LeaderboardMgr board = LeaderboardMgr.Instance;
            Assert.True(_game.RunUntil(() => _game.Find("UI_Menu/Switch") != null, 30));
            _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Normal/leaderboards/Info");
            Assert.True(_game.RunUntil(() => _game.Find("LeaderboardPanel(Clone)") != null, 5));
            _game.Click("LeaderboardPanel(Clone)/StarRank/Tabs/Global/button");
            Assert.True(_game.RunUntil(() => board.GetStarItemDataList(0).Count == world.Players.Count, 10), "rank/getNew/ not loaded");
            _game.Run(1);
            // The board's slider panel has dropped to its full height.
            Assert.Equal(1f, _game.Find("LeaderboardPanel(Clone)").GetComponentInChildren<SliderPanel>().transform.localScale.y);
            var rows = _game.Find("LeaderboardPanel(Clone)/StarRank/Global").GetComponentsInChildren<LeaderboardListItem>().Where(i => i.data != null).ToList();
            Assert.Equal(world.Players.Count, rows.Count);
            Assert.Equal(world.Players.Max(p => p.Stars).ToString(), rows[0].valueText.text);
            Assert.Equal(board.GetStarItemDataList(0).FindIndex(i => i.uid == Global.userData.uid) + 1, board.GetSelfRank(0, 0));
            _game.Click("LeaderboardPanel(Clone)/_closeButton");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.LeaderboardPanel), 5));
        }

        // The side menu's gold mine panel.
        private void OpenMine()
        {
            _game.CloseWindows();
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Upper/Gold/Info");
            Assert.True(_game.RunUntil(() => UISavingPot.Instance != null && UISavingPot.Instance.IsShow, 10), "no gold mine panel");
        }

        [Fact]
        public void GoldMinePaysOutWhatItMadeAndUpgradesForCoins()
        {
            GameServer.Player me = _game.Server.World.Me;
            _game.CloseStartPopupsAsTheyCome();
            // Ten minutes of the game's (and the server's) clock pass before the player comes to the mine, still at level 0: its
            // claim pays what the panel counts.
            _game.Run(600);
            OpenMine();
            // The mine's help lists its three pages in order, opened again too; the back key closes it.
            _game.ReadHelp(UISavingPot.Instance.name + "/sharkAssistBtn", "mapGold");
            Assert.True(UISavingPot.Instance.IsShow);
            SavingPotData data = SavingPotMgr.Data;
            Assert.Equal(0, data.Level);
            long shown = (long)System.Math.Ceiling(data.Money), money = me.Money;
            Assert.True(shown >= data.GetOutputPerDay(0) * 600 / 86400, "the level-0 mine counts " + shown);
            _game.Click(UISavingPot.Instance.name + "/claim");
            Assert.True(_game.RunUntil(() => me.Money > money && Global.userData.Money.realValue == me.Money, 10), "the claim paid nothing");
            Assert.InRange(me.Money - money, shown - 2, shown + 2);

            long cost = data.GetLevelUpCost();
            money = me.Money = Global.userData.Money.Value = cost + 1000;
            int stars = me.Stars;
            _game.Click(UISavingPot.Instance.name + "/levelUpgrade");
            _game.Run(1);
            _game.Click(UISavingPot.Instance.name + "/Detail/levelUpgrade_ensure");
            Assert.True(_game.RunUntil(() => me.MineLevel == 1, 10));
            _game.Run(2);
            Assert.Equal(1, data.Level);
            Assert.Equal(stars + 1, me.Stars);
            Assert.Equal(money - cost, me.Money);
            UISavingPot.Instance.Exit();
            Assert.True(_game.RunUntil(() => UISavingPot.Instance == null, 10));
            // A star that passes a friend (as the stars earlier tests left may) shows the friends' ranking; the player closes it.
            if (_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.BeyondFriendPanel), 2))
            {
                _game.Run(2);
                Program.Execute("back");
                Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.BeyondFriendPanel), 5));
            }
        }

        [Fact]
        public void WeeklyPaperShowsThePlayersWeek()
        {
            GameServer.Player me = _game.Server.World.Me;
            Activities.Open(_game, "Long", "weeklyPaper");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIWeekPaper), 5));
            _game.Run(2);
            var battles = _game.Find("UIWeekPaper(Clone)/Battles").GetComponentsInChildren<WeeklyBattleItem>().Where(b => b.name != "Item").ToList();
            Assert.Equal(me.Friends.Count, battles.Count);
            Assert.Contains(battles, b => b.Nick == _game.Server.World.Find(me.Friends[0]).Name);
            Activities.Close(_game, WinID.UIWeekPaper);
        }

        // The server refuses a function the player lacks the stars for: the game keeps it locked.
        [Fact]
        public void FunctionWithoutItsStarsStaysLocked()
        {
            GameServer.Player me = _game.Server.World.Me;
            FucUnlockMgr unlock = MonoSingleton<FucUnlockMgr>.Instance;
            Assert.True(_game.RunUntil(() => MonoSingleton<ActivityCenterMgr>.Instance.isDataBack, 30));
            int last = GameServer.Tables.Functions.Length - 1;
            int bits = me.UnlockBits, stars = me.Stars;
            me.UnlockBits &= ~(1 << last);
            me.Stars = GameServer.Tables.FunctionStars[last] - 1;
            try
            {
                Play(unlock.InitData(me.UnlockBits));
                Assert.Equal(GameServer.Tables.Functions[last], unlock.curUnlockData.id);
                Play(unlock.UnlockCurFuc());
                Assert.False(unlock.IsRequestSucess);
                Assert.False(unlock.IsActOpen(GameServer.Tables.Functions[last]));
                Assert.Equal(bits & ~(1 << last), me.UnlockBits);
            }
            finally
            {
                me.UnlockBits = bits;
                me.Stars = stars;
                Play(unlock.InitData(bits));
            }
        }

        // By clicks, with two players: a new guest on another device leaves the novice guide a star short of the first
        // function (the bet), builds that star and quits; when he signs in again on his phone the forced unlock guide points at
        // the unlock button, whose window's button opens the function on the server; the button then shows the next function's stars.
        [Fact]
        public void UnlockGuideOpensTheFirstFunctionAtTheNextLogin()
        {
            const string Unlock = "UI_ActivityCenter/Switch/Outer/unlock", Stars = Unlock + "/Content/AniController/Unlock/StarNum";
            GameServer.World world = _game.Server.World;
            using (var b = new SecondPlayer(_game))
            {
                GameServer.Player guest = world.Find(b.SignInAsNewGuest());
                Assert.Equal(GameServer.Tables.FunctionStars[0] - 1, guest.Stars);
                b.Tap("UI_Menu/Upper/build/Info");
                b.Tap("UI_IslandUpgrade(Clone)/Item0");
                Assert.Equal("UI_Main/starsDisplay  \"" + GameServer.Tables.FunctionStars[0] + "\"", b.WaitFor("UI_Main/starsDisplay"));
                b.Quit();
                Assert.Equal(0, guest.UnlockBits);
                using (var again = new SecondPlayer(_game, b))
                {
                    again.SignIn();
                    Assert.Equal(Unlock + "  <- finger", again.WaitFor(Unlock, true));
                    Assert.Equal(Stars + "  \"" + GameServer.Tables.FunctionStars[0] + "\"", SecondPlayer.Line(again.Show(), Stars));
                    again.Do("click " + Unlock, "wait 1");
                    again.Tap("UIFucUnlockAni(Clone)/_starUnlockBtn");
                    List<string> shown = again.Show();
                    for (int i = 0; i < 30 && SecondPlayer.Line(shown, "UIFucUnlockAni(Clone)") != null; i++)
                    {
                        again.Do("wait 1");
                        shown = again.Show();
                    }
                    Assert.Null(SecondPlayer.Line(shown, "UIFucUnlockAni(Clone)"));
                    Assert.Equal(1 << 0, guest.UnlockBits);
                    Assert.Equal(Stars + "  \"" + GameServer.Tables.FunctionStars[1] + "\"", SecondPlayer.Line(shown, Stars));
                }
            }
        }
    }
}
