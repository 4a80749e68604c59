using System.Linq;
using Xunit;

namespace Tests.Meta
{
    // By clicks: the shop from the side menu lists the server's rows at the store's prices; a mini shield bought for
    // diamonds in its trade window is delivered; diamonds bought with money make an order and a store purchase that stay unpaid, so the pay
    // times out and nothing is delivered.
    [Collection("game")]
    public class ShopTests
    {
        private readonly GameFixture _game;

        public ShopTests(GameFixture game)
        {
            _game = game;
        }

        // The shop's row for a product, once its tab lists it.
        internal static UIShopListItem Row(GameFixture game, string pid)
        {
            UIShopListItem row = null;
            Assert.True(game.RunUntil(() => (row = game.Find("UI_Shop(Clone)/_listContent").GetComponentsInChildren<UIShopListItem>().FirstOrDefault(i => i.Prop.pid == pid)) != null, 10), "no shop row " + pid);
            return row;
        }

        internal static void OpenShop(GameFixture game)
        {
            game.CloseStartPopupsAsTheyCome();
            game.CloseWindows();
            if (!UIMenu.Instance.HasPopup)
                game.Click("UI_Menu/Switch");
            game.Click("UI_Menu/Normal/shop/Info");
            Assert.True(game.RunUntil(() => UIShop.active, 10), "no shop");
        }

        [Fact]
        public void AMiniShieldIsBoughtForDiamondsAndADiamondPurchaseStaysUnpaid()
        {
            GameServer.World world = _game.Server.World;
            GameServer.Player me = world.Me;
            lock (world)
                me.Diamonds = 15;
            Global.userData.Diamond.Value = me.Diamonds;
            OpenShop(_game);
            _game.Click("UI_Shop(Clone)/_tabGroup/item/button");
            UIShopListItem shield = Row(_game, "miniShield_1");
            long shields = me.Get("miniShield");
            _game.Click(shield.transform.Find("buy").gameObject);
            Assert.True(_game.RunUntil(() => _game.Find("UI_ShopTrade(Clone)")?.activeInHierarchy == true, 5), "no trade window");
            Assert.Equal("15", _game.Find("UI_ShopTrade(Clone)/trade/price").GetComponent<UnityEngine.UI.Text>().text);
            _game.Click("UI_ShopTrade(Clone)/trade");
            Assert.True(_game.RunUntil(() => me.Diamonds == 0, 10));
            Assert.Equal(shields + 1, me.Get("miniShield"));
            _game.CloseReward();
            Assert.True(_game.RunUntil(() => Global.userData.Diamond.Value == 0, 10));

            _game.Click("UI_Shop(Clone)/_assets/diamond");
            UIShopListItem diamonds = Row(_game, "diamond_1");
            Assert.Equal("$0.99", diamonds.transform.Find("buy/price").GetComponent<UnityEngine.UI.Text>().text);
            int orders = world.Orders.Count;
            _game.Click(diamonds.transform.Find("buy").gameObject);
            Assert.True(_game.RunUntil(() => world.Orders.Count == orders + 1, 10));
            GameServer.Order order = world.Orders.Values.Last();
            Assert.Equal("diamond_1", order.Pid);
            Assert.True(_game.RunUntil(() => UnityEngine.AndroidStore.Unpaid.ContainsKey(order.Id), 5), "no store purchase");
            // Nobody pays in the store's sheet: the game gives up after its wait, and the server delivers nothing.
            _game.Run(10);
            Assert.False(order.Paid || order.Delivered);
            Assert.Equal(0, me.Diamonds);
            Assert.Equal(0, Global.userData.Diamond.Value);
            _game.Click("UI_Shop(Clone)/close");
            Assert.True(_game.RunUntil(() => !UIShop.active, 5));
        }
    

        // Quick pay by clicks: raising the gold mine with too few coins offers the coins the store sells for diamonds in the
        // quick pay window, whose button buys them; the gold mine's window, hidden behind it for longer than a hidden pop-up is
        // kept, comes back after it.
        [Fact]
        public void QuickPayOffersCoinsForDiamondsWhenTheMineCostsMore()
        {
            GameServer.World world = _game.Server.World;
            GameServer.Player me = world.Me;
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Upper/Gold/Info");
            Assert.True(_game.RunUntil(() => UISavingPot.Instance != null && UISavingPot.Instance.IsShow, 10), "no gold mine panel");
            long cost = SavingPotMgr.Data.GetLevelUpCost();
            lock (world)
            {
                me.Money = cost - 1;
                me.Diamonds = 10;
            }
            Global.userData.Money.Value = me.Money;
            Global.userData.Diamond.Value = me.Diamonds;
            _game.Click(UISavingPot.Instance.name + "/levelUpgrade");
            _game.Run(1);
            _game.Click(UISavingPot.Instance.name + "/Detail/levelUpgrade_ensure");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIQuickPay), 10), "no quick pay");
            Assert.True(_game.RunUntil(() => _game.Find("UI_QuickPayment(Clone)/_buy/price").GetComponent<UnityEngine.UI.Text>().text == "10", 10), "quick pay has no price");
            Assert.Equal("Out of coins", _game.Find("UI_QuickPayment(Clone)/_title").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("100,000", _game.Find("UI_QuickPayment(Clone)/_num").GetComponent<UnityEngine.UI.Text>().text);
            _game.Run(21);
            _game.Click("UI_QuickPayment(Clone)/_buy");
            Assert.True(_game.RunUntil(() => me.Diamonds == 0, 10));
            Assert.Equal(cost - 1 + 100000, me.Money);
            _game.CloseReward();
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIQuickPay), 10), "quick pay stays open");
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value == me.Money, 10));
            Assert.True(_game.RunUntil(() => UISavingPot.Instance.IsShow && _game.Find(UISavingPot.Instance.name + "/Panel") != null && _game.Find(UISavingPot.Instance.name + "/Panel").activeInHierarchy, 10), "the gold mine's window is gone");
        }
    }
}
