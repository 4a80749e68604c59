using Xunit;

namespace Tests.Meta
{
    // Job 49: the super gift bag of the activity center's limited tab sells once for diamonds; the first-pay offer is a money
    // purchase that the billing stand-in never pays.
    [Collection("game")]
    public class GiftBagTests
    {
        private readonly GameFixture _game;

        public GiftBagTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void SuperGiftBagSellsOnceForDiamonds()
        {
            GameServer.Player me = _game.Server.World.Me;
            Assert.True(_game.RunUntil(() => MonoSingleton<ActivityCenterMgr>.Instance.isDataBack, 30));
            GiftBagData bag = MonoSingleton<GiftBagMgr>.Instance.GetGiftBagData(GiftBagType.Super);
            Assert.True(bag.IsBuyByDiamond());
            Assert.NotNull(MonoSingleton<GiftBagMgr>.Instance.GetGiftBagData(GiftBagType.FirstPay));
            me.Diamonds = bag.realPrice * 2;
            Global.userData.Diamond.Value = me.Diamonds;
            long money = me.Money;
            Activities.Open(_game, "Limit", "bigItem");
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIGiftBag>() != null, 5), "no gift bag window");
            _game.Click(UnityEngine.Object.FindObjectOfType<UIGiftBag>().name + "/Buy");
            Assert.True(_game.RunUntil(() => me.GiftBagBought, 10));
            Assert.Equal(bag.realPrice, me.Diamonds);
            Assert.Equal(money + bag.reward.GetRewardByIndex(0).Num, me.Money);
            _game.CloseReward();
            Assert.False(TradeController.IsPlayingTradeEffect);
            Assert.Equal(me.Diamonds, Global.userData.Diamond.Value);
            HTTPOperation again = TradeController.RequestTrade(bag.productID, new ReportModules(ReportPrimaryModuleID.action));
            Assert.True(_game.RunUntil(() => again.isDone, 10));
            Assert.Equal((int)pb.CALVOTEC_ERR.E_PAYCENTER_BUYITEM_EMPTY, JsonUtils.GetRequestRet(again.GetJsonData()));
            Assert.Equal(bag.realPrice, me.Diamonds);
            Activities.Close(_game, WinID.UIGiftBag);
        }
    }
}
