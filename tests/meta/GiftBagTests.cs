using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests.Meta
{
    // By clicks: the super gift bag of the activity center's limited tab sells once for diamonds, and the tab no
    // longer lists it; short of diamonds, its button offers the diamonds the store sells, whose purchase stays unpaid.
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
            GameServer.World world = _game.Server.World;
            lock (world)
                me.Diamonds = bag.realPrice - 1;
            Global.userData.Diamond.Value = me.Diamonds;
            Activities.Open(_game, "Limit", "bigItem");
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIGiftBag>() != null, 5), "no gift bag window");
            _game.Click(UnityEngine.Object.FindObjectOfType<UIGiftBag>().name + "/Buy");
            Assert.True(_game.RunUntil(() => _game.Find("UIPayVerify(Clone)")?.activeInHierarchy == true, 5), "no short-of-diamonds window");
            Assert.Equal("$0.99", _game.Find("UIPayVerify(Clone)/buy/price").GetComponent<UnityEngine.UI.Text>().text);
            int orders = world.Orders.Count;
            _game.Click("UIPayVerify(Clone)/buy");
            Assert.True(_game.RunUntil(() => world.Orders.Count == orders + 1, 10));
            GameServer.Order order = world.Orders.Values.Last();
            Assert.True(_game.RunUntil(() => UnityEngine.AndroidStore.Unpaid.ContainsKey(order.Id), 5), "no store purchase");
            _game.Click("UIPayVerify(Clone)/close");
            Assert.True(_game.RunUntil(() => _game.Find("UIPayVerify(Clone)")?.activeInHierarchy != true, 5), "the short-of-diamonds window stays open");
            // Nobody pays in the store's sheet: the game gives up after its wait.
            _game.Run(10);
            Assert.False(order.Paid || order.Delivered || me.GiftBagBought);
            lock (world)
                me.Diamonds = bag.realPrice * 2;
            Global.userData.Diamond.Value = me.Diamonds;
            long money = me.Money;
            _game.Click(UnityEngine.Object.FindObjectOfType<UIGiftBag>().name + "/Buy");
            Assert.True(_game.RunUntil(() => me.GiftBagBought, 10));
            Assert.Equal(bag.realPrice, me.Diamonds);
            Assert.Equal(money + bag.reward.GetRewardByIndex(0).Num, me.Money);
            _game.CloseReward();
            Assert.False(TradeController.IsPlayingTradeEffect);
            Assert.Equal(me.Diamonds, Global.userData.Diamond.Value);
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIGiftBag) || !_game.Find("UIGiftBag(Clone)").activeInHierarchy, 5), "the gift bag stays open");
            Assert.True(_game.RunUntil(() => !_game.Find("UIActivityPanel(Clone)/Limit/Scroll/Viewport/Content").GetComponentsInChildren<ActivityItem>().Any(i => i.actData.id == "bigItem"), 10), "the gift bag is still listed");
            Assert.Equal(bag.realPrice, me.Diamonds);
            Activities.Close(_game, WinID.UIGiftBag);
        }
    

        // The first purchase's button shows from the second island to a player who never paid: Bruno, there, taps it on his phone,
        // and its gift bag opens at the store's price, with no original price beside it, and its two rewards; the button's red point
        // goes once the bag has been seen.
        [Fact]
        public void FirstPayButtonOpensTheFirstPurchaseBag()
        {
            const string FirstPay = "UI_ActivityCenter/Switch/Outer/firstPay", Bag = "UIGiftBag(Clone)/";
            GameServer.Player bruno = _game.Server.World.Players.First(p => p.Name == "Bruno");
            using (var phone = new SecondPlayer(_game, null, "2000000000" + bruno.Uid))
            {
                phone.SignIn(true);
                phone.Tap(FirstPay);
                phone.Do("wait 1");
                List<string> shown = phone.Show();
                Assert.Equal(Bag + "Buy/RealPrice  \"$4.99\"", SecondPlayer.Line(shown, Bag + "Buy/RealPrice"));
                Assert.Null(SecondPlayer.Line(shown, Bag + "Buy/FakePrice"));
                Assert.NotNull(SecondPlayer.Line(shown, Bag + "TwoReward"));
                Assert.Null(SecondPlayer.Line(shown, Bag + "ThreeReward"));
                Assert.Null(SecondPlayer.Line(shown, FirstPay + "/RedPoint"));
                phone.Do("click " + Bag + "Close", "wait 2");
                Assert.Null(SecondPlayer.Line(phone.Show(), Bag + "Buy"));
            }
        }
    }
}
