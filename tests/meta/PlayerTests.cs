using System.Collections;
using Xunit;

namespace Tests.Meta
{
    // Jobs 55-57 and 59: the leaderboard, the gold mine, the weekly paper and the function unlock, through their managers.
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
            LeaderboardMgr board = LeaderboardMgr.Instance;
            int back = -1;
            board.RequestStarData(0, tab => back = tab);
            Assert.True(_game.RunUntil(() => back == 0, 10));
            var list = board.GetStarItemDataList(0);
            Assert.Equal(_game.Server.World.Players.Count, list.Count);
            Assert.True(list[0].star >= list[list.Count - 1].star);
            Assert.Equal(list.FindIndex(i => i.uid == Global.userData.uid) + 1, board.GetSelfRank(0, 0));
        }

        [Fact]
        public void GoldMineUpgradesForCoinsAndPaysOutWhatItMade()
        {
            GameServer.Player me = _game.Server.World.Me;
            SavingPotData data = null;
            Play(SavingPotData.RequestData((ok, d) => data = d));
            Assert.NotNull(data);
            bool parsed = false;
            Play(ConfigCenterMgr.Instance.RequestConfig(ConfigKeys.GoldMineConfig, c => { data.ParseConfig((pb.ShellConfigAry)c); parsed = true; }));
            Assert.True(parsed);
            long cost = data.GetLevelUpCost();
            long money = me.Money = Global.userData.Money.Value = cost + 1000;
            int stars = me.Stars;
            Play(data.RequestLevelup());
            Assert.Equal(1, data.Level);
            Assert.Equal(1, me.MineLevel);
            Assert.Equal(stars + 1, me.Stars);
            Assert.Equal(money - cost, me.Money);
            me.MineAt -= 3600;
            me.MineCoins = 0;
            Play(SavingPotData.RequestData((ok, d) => data = d));
            Play(ConfigCenterMgr.Instance.RequestConfig(ConfigKeys.GoldMineConfig, c => data.ParseConfig((pb.ShellConfigAry)c)));
            Play(data.ClaimRequest(null));
            long made = data.GetOutputPerDay(1) / 24;
            Assert.InRange(me.Money - (money - cost), made - 10, made + 10);
            Assert.Equal(me.Money, Global.userData.Money.Value);
        }

        [Fact]
        public void WeeklyPaperShowsThePlayersWeekAndHisFriends()
        {
            GameServer.Player me = _game.Server.World.Me;
            var paper = new WeeklyData();
            bool ok = false;
            Play(paper.Request(r => ok = r));
            Assert.True(ok && paper.IsDataBack);
            Assert.Equal(me.Friends.Count, paper.PbData.battleList.Count);
            Assert.Equal(new[] { me.Stars.ToString(), me.Money.ToString(), me.Island.ToString() }, paper.PbData.weeklyTitle.dataList);
        }

        [Fact]
        public void FunctionUnlocksOnlyWithItsStars()
        {
            GameServer.Player me = _game.Server.World.Me;
            FucUnlockMgr unlock = MonoSingleton<FucUnlockMgr>.Instance;
            int last = GameServer.Tables.Functions.Length - 1;
            int bits = me.UnlockBits, stars = me.Stars;
            me.UnlockBits &= ~(1 << last);
            Play(unlock.InitData(me.UnlockBits));
            Assert.Equal(GameServer.Tables.Functions[last], unlock.curUnlockData.id);
            Assert.False(unlock.IsActOpen(GameServer.Tables.Functions[last]));
            me.Stars = GameServer.Tables.FunctionStars[last] - 1;
            Play(unlock.UnlockCurFuc());
            Assert.False(unlock.IsRequestSucess);
            me.Stars = GameServer.Tables.FunctionStars[last];
            Play(unlock.UnlockCurFuc());
            Assert.True(unlock.IsRequestSucess);
            Assert.True(unlock.AllUnlock());
            Assert.Equal(bits, me.UnlockBits);
            me.Stars = stars;
        }
    }
}
