using Xunit;

namespace Tests.Meta
{
    // Job 54: the diamond lottery of the activity center's limited tab: a draw spends its price in diamonds and counts toward
    // the lottery's cumulative rewards; its reward window opens the prize and the player claims it.
    [Collection("game")]
    public class ConsumeTests
    {
        private readonly GameFixture _game;

        public ConsumeTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void ADrawSpendsItsDiamondsAndCounts()
        {
            GameServer.Player me = _game.Server.World.Me;
            ConsumeMgr consume = ConsumeMgr.Instance;
            Activities.Open(_game, "Limit", "happy");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityConsume) && consume.IsDataBack, 10), "no lottery");
            _game.Run(1);
            int price = consume.GetConsumePrice(1);
            Assert.Equal(price.ToString(), _game.Find("UI_Consume(Clone)/_txtBtn1").GetComponent<UnityEngine.UI.Text>().text);
            lock (_game.Server.World)
                me.Diamonds = price;
            Global.userData.Diamond.Value = price;
            int times = me.HappyTimes;
            _game.Click("UI_Consume(Clone)/_btnRequest1");
            Assert.True(_game.RunUntil(() => me.HappyTimes == times + 1, 10));
            Assert.True(_game.RunUntil(() => consume.CumulationTimes == me.HappyTimes, 5));
            Assert.True(consume.HasLottery1);
            Assert.Equal(me.Diamonds, Global.userData.Diamond.Value);
            Assert.True(_game.RunUntil(() => _game.Find("UI_ActivityReward(Clone)/Claim")?.activeInHierarchy == true, 10), "no lottery reward");
            Assert.True(_game.Find("UI_ActivityReward(Clone)/Single/Num").activeSelf);
            _game.Click("UI_ActivityReward(Clone)/Claim");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityReward), 5));
            Activities.Close(_game, WinID.UIActivityConsume);
        }
    }
}
