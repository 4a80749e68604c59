using Xunit;

namespace Tests.Meta
{
    // Job 47: the shop's lists come from paycenter/; a diamonds purchase is real; a money purchase makes an order the billing
    // stand-in never pays, so nothing is delivered.
    [Collection("game")]
    public class ShopTests
    {
        private readonly GameFixture _game;

        public ShopTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void DiamondsBuyEnergyButAMoneyPurchaseStaysUnpaid()
        {
            GameServer.Player me = _game.Server.World.Me;
            Assert.True(_game.RunUntil(() => PaymentData.IsDataBack("tili"), 10), "paycenter/list/ not loaded");
            ShopListItem energy = PaymentData.GetItemList("tili")[0];
            me.Diamonds = int.Parse(energy.price);
            Global.userData.Diamond.Value = me.Diamonds;
            int tili = me.Energy;
            TradeController.TradeGoods(energy, null, new ReportModules(ReportPrimaryModuleID.pay));
            Assert.True(_game.RunUntil(() => me.Diamonds == 0, 10));
            Assert.Equal(tili + energy.BuyNum, me.Energy);
            _game.CloseReward();
            Assert.False(TradeController.IsPlayingTradeEffect);
            _game.RunUntil(() => Global.userData.Diamond.Value == 0, 10);
            Assert.Equal(0, Global.userData.Diamond.Value);

            ShopListItem diamonds = PaymentData.GetItemList("diamond")[0];
            int orders = _game.Server.World.Orders.Count, before = me.Diamonds;
            PayController.Pay(diamonds, new ReportModules(ReportPrimaryModuleID.pay));
            Assert.True(_game.RunUntil(() => _game.Server.World.Orders.Count == orders + 1, 10));
            _game.Run(5);
            GameServer.Order order = System.Linq.Enumerable.Last(_game.Server.World.Orders.Values);
            Assert.Equal(diamonds.pid, order.Pid);
            Assert.False(order.Paid || order.Delivered);
            Assert.Equal(before, me.Diamonds);
        }
    }
}
