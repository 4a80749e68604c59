/*
 * Opens the lottery from the Limit tab and gives the player exactly the ten-draw price in diamonds
 * on the server and the client. One ten-draw must add ten to the server's count, bring the
 * client's cumulative count level with it and leave the two balances equal. Its reward window is
 * then claimed page by page. Last, claiming the first row of the cumulative rewards window must
 * mark the tier taken and pay 100000 coins.
 */
using Xunit;

namespace Tests.Meta
{
    // The diamond lottery of the activity center's limited tab: ten draws spend their price in diamonds and count toward
    // the lottery's cumulative rewards; its reward window opens the prizes and the player claims them; the rewards window's
    // row of the reached tier claims it.
    [Collection("game")]
    public class ConsumeTests
    {
        private readonly GameFixture _game;

        public ConsumeTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void TenDrawsSpendTheirDiamondsAndClaimTheirTier()
        {
            GameServer.Player me = _game.Server.World.Me;
            ConsumeMgr consume = ConsumeMgr.Instance;
            Activities.Open(_game, "Limit", "happy");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityConsume) && consume.IsDataBack, 10), "no lottery");
            _game.Run(1);
            int price = consume.GetConsumePrice(10);
            // The button's label must match the price the manager computes for ten draws.
            Assert.Equal(price.ToString(), _game.Find("UI_Consume(Clone)/_txtBtn10").GetComponent<UnityEngine.UI.Text>().text);
            // Setting the server's balance and the client's balance together starts both sides
            // equal, so the check after the draw compares like with like.
            lock (_game.Server.World)
                me.Diamonds = price;
            Global.userData.Diamond.Value = price;
            int times = me.HappyTimes;
            _game.Click("UI_Consume(Clone)/_btnRequest10");
            Assert.True(_game.RunUntil(() => me.HappyTimes == times + 10, 10));
            Assert.True(_game.RunUntil(() => consume.CumulationTimes == me.HappyTimes, 5));
            Assert.True(consume.HasLottery10);
            Assert.Equal(me.Diamonds, Global.userData.Diamond.Value);
            Assert.True(_game.RunUntil(() => _game.Find("UI_ActivityReward(Clone)/Claim")?.activeInHierarchy == true, 10), "no lottery reward");
            // At most three pages are claimed, and the loop stops once the window has closed. The
            // inner wait is not asserted because the previous claim may have been the last.
            for (int page = 0; page < 3 && MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityReward); page++)
            {
                _game.RunUntil(() => _game.Find("UI_ActivityReward(Clone)/Claim")?.activeInHierarchy == true, 10);
                _game.Click("UI_ActivityReward(Clone)/Claim");
                _game.Run(2);
            }
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityReward), 5));

            _game.Click("UI_Consume(Clone)/_btnRewards");
            Assert.True(_game.RunUntil(() => _game.Find("UI_ConsumeCumulation(Clone)/Scroll/Content/Item(Clone)") != null, 5), "no rewards window");
            // The first row must be the tier the ten draws reached.
            Assert.Equal("10 draws", _game.Find("UI_ConsumeCumulation(Clone)/Scroll/Content/Item(Clone)/_title").GetComponent<UnityEngine.UI.Text>().text);
            long money = me.Money;
            _game.Click("UI_ConsumeCumulation(Clone)/Scroll/Content/Item(Clone)/_btn");
            _game.CloseReward();
            Assert.Equal(1, me.HappyTaken);
            Assert.Equal(money + 100000, me.Money);
            Assert.True(_game.Find("UI_ConsumeCumulation(Clone)/Scroll/Content/Item(Clone)/_doneMark").activeSelf);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIActivityConsumeCumulation);
            Activities.Close(_game, WinID.UIActivityConsume);
        }
    }
}
