using System.Linq;
using Xunit;

namespace Tests.Meta
{
    // By clicks: a noble card bought from the shop's VIP window (the test pays the purchase in the device's
    // store) makes the player a VIP whose card piles up coins to collect from its activity, and a new card pays out the old
    // one's coins; diamonds bought in the shop count for the cumulative recharge, whose window gives the reached tier; the
    // seven-day star panel shows a box's rewards, and its first box opens with its stars.
    [Collection("game")]
    public class VipTests
    {
        private readonly GameFixture _game;

        public VipTests(GameFixture game)
        {
            _game = game;
        }

        // The player pays the purchase the game has just made in the store's sheet; the billing service the server asks
        // finds it paid. The game delivers it and shows the reward (delivered runs before the player closes it).
        internal static void PayInTheStore(GameFixture game, int orders, System.Action delivered = null)
        {
            GameServer.World world = game.Server.World;
            Assert.True(game.RunUntil(() => world.Orders.Count == orders + 1, 10));
            GameServer.Order order = world.Orders.Values.Last();
            Assert.True(game.RunUntil(() => UnityEngine.AndroidStore.Unpaid.ContainsKey(order.Id), 5), "no store purchase");
            lock (world)
                order.Paid = true;
            UnityEngine.AndroidStore.Pay(order.Id);
            Assert.True(game.RunUntil(() => order.Delivered, 10));
            delivered?.Invoke();
            game.CloseReward();
            Assert.DoesNotContain(order.Pid, UnityEngine.AndroidStore.Owned);
        }

        // The shop's VIP row opens the noble card's window, whose button buys it.
        private void BuyCard(System.Action delivered = null)
        {
            ShopTests.OpenShop(_game);
            _game.Click("UI_Shop(Clone)/_assets/diamond");
            _game.Click(ShopTests.Row(_game, "vip_30").transform.Find("check").gameObject);
            Assert.True(_game.RunUntil(() => UIVIP.Visible, 10), "no VIP window");
            Assert.True(_game.RunUntil(() => _game.Find("UI_VIP(Clone)/_btnBuy").GetComponentInChildren<UnityEngine.UI.Text>().text.StartsWith("$9.99"), 10));
            int orders = _game.Server.World.Orders.Count;
            _game.Click("UI_VIP(Clone)/_btnBuy");
            PayInTheStore(_game, orders, delivered);
            Assert.False(UIVIP.Visible);
        }

        // A card unlocks the VIP's bet, told once the screen is free (after the start's pop-ups); the player closes the notice.
        private void CloseBetNotice()
        {
            Assert.True(_game.RunUntil(() => { _game.CloseStartPopups(); return MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIBetUnlockMultiple); }, 10), "no bet unlock notice");
            _game.Run(2);
            Program.Execute("back");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIBetUnlockMultiple), 5));
        }

        [Fact]
        public void NobleCardBoughtWithMoneyPaysOutItsCoins()
        {
            GameServer.Player me = _game.Server.World.Me;
            // The card's first hour passes before the game asks for its coins (when the player closes the reward).
            BuyCard(() => { lock (_game.Server.World) me.VipAt -= 3600; });
            Assert.Equal(VIPStatus.vip, Global.userData.Vip.Status);
            // A purchase paid ends the first purchase: its button goes.
            Assert.False(_game.Find("UI_ActivityCenter/Switch/Outer/firstPay").activeSelf);
            Activities.Open(_game, "Long", "vip");
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIVIPEarning>() != null, 10), "no earnings panel");
            long money = me.Money;
            _game.Click(UnityEngine.Object.FindObjectOfType<UIVIPEarning>().name + "/claim");
            Assert.True(_game.RunUntil(() => me.Money > money, 10));
            Assert.InRange(me.Money - money, GameServer.Server.VipPerHour - 50, GameServer.Server.VipPerHour + 50);
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value == me.Money, 10));
            VIPMgr.HideAllPanel();
            Activities.Close(_game, WinID.UIActivityPanel);
            CloseBetNotice();
            // A second card first pays out the coins the first piled up, and the server pushes them (nobleMoney).
            lock (_game.Server.World)
                me.VipAt -= 3600;
            money = me.Money;
            BuyCard();
            Assert.InRange(me.Money - money, GameServer.Server.VipPerHour - 50, GameServer.Server.VipPerHour + 50);
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value == me.Money, 10), "no nobleMoney push");
            // The other tests play a player without a card (a VIP opens the bet of 10).
            lock (_game.Server.World)
                me.VipUntil = 0;
            Global.userData.Vip.LeftSecond = -1;
            CloseBetNotice();
        }

        [Fact]
        public void BoughtDiamondsCountForTheCumulativeRecharge()
        {
            GameServer.Player me = _game.Server.World.Me;
            int before = me.Diamonds;
            ShopTests.OpenShop(_game);
            _game.Click("UI_Shop(Clone)/_assets/diamond");
            UIShopListItem diamonds = ShopTests.Row(_game, "diamond_2");
            int orders = _game.Server.World.Orders.Count;
            _game.Click(diamonds.transform.Find("buy").gameObject);
            PayInTheStore(_game, orders);
            Assert.Equal(before + diamonds.Prop.BuyNum, me.Diamonds);
            _game.Click("UI_Shop(Clone)/close");
            Assert.True(_game.RunUntil(() => !UIShop.active, 5));

            Activities.Open(_game, "Limit", "cumuRecharge");
            Assert.True(_game.RunUntil(() => _game.Find("UI_PayCumulation(Clone)/Scroll/Item(Clone)") != null, 10), "no recharge window");
            _game.Run(1);
            Assert.Equal(me.ChargedDiamonds + "/500", _game.Find("UI_PayCumulation(Clone)/_schedule").GetComponent<UnityEngine.UI.Text>().text);
            long money = me.Money;
            var tiers = _game.Find("UI_PayCumulation(Clone)/Scroll").GetComponentsInChildren<UIPayCumulationItem>();
            Assert.Equal("x200K", tiers[0].transform.Find("Rewards/0/Num").GetComponent<UnityEngine.UI.Text>().text);
            // The second tier is not reached: its button is locked.
            _game.Click(tiers[1].transform.Find("_btnGet").gameObject);
            _game.Run(2);
            Assert.Equal(0, me.RechargeTaken);
            _game.Click(tiers[0].transform.Find("_btnGet").gameObject);
            _game.CloseReward();
            Assert.Equal(1, me.RechargeTaken);
            Assert.True(me.Money > money);
            Assert.True(tiers[0].transform.Find("_tagRewarded").gameObject.activeSelf);
            Activities.Close(_game, WinID.UIPayCumulation);
        }

        [Fact]
        public void StarUpBoxOpensOnceItsStarsAreReached()
        {
            GameServer.Player me = _game.Server.World.Me;
            SevenDaysStarData days = CSharpSingleton<SevenDaysStarData>.Instance;
            Assert.True(_game.RunUntil(() => MonoSingleton<ActivityCenterMgr>.Instance.isDataBack, 30));
            int stars = me.Stars;
            int first = days.starBoxData[0].star;
            lock (_game.Server.World)
                me.Stars = first;
            Global.userData.__stars = first;
            long money = me.Money;
            // The panel shows the boxes as last loaded and then asks for them again: the player sees the box open on his next visit.
            Activities.Open(_game, "Limit", "starUp");
            Assert.True(_game.RunUntil(() => _game.Find("SevenDaysStarPanel(Clone)/Boxes/Box1") != null, 10), "no star panel");
            Assert.True(_game.RunUntil(() => days.starBoxData[0].status == (int)StarUpRewardStatus.Can, 10));
            Activities.Close(_game, WinID.SevenDaysStarPanel);
            Activities.Open(_game, "Limit", "starUp");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.SevenDaysStarPanel), 10), "no star panel");
            _game.Run(1);
            Assert.Equal((int)StarUpRewardStatus.No, days.starBoxData[1].status);
            // A box not reached yet shows its rewards.
            _game.Click("SevenDaysStarPanel(Clone)/Boxes/Box2");
            Assert.True(_game.Find("SevenDaysStarPanel(Clone)/RewardShow/Rewards/0")?.activeInHierarchy == true, "no reward preview");
            Assert.Equal("x" + days.starBoxData[1].rewards.GetRewardByIndex(0).Num, _game.Find("SevenDaysStarPanel(Clone)/RewardShow/Rewards/0/Num").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(first.ToString(), _game.Find("SevenDaysStarPanel(Clone)/Boxes/Box1/starNum").GetComponent<UnityEngine.UI.Text>().text);
            _game.Click("SevenDaysStarPanel(Clone)/Boxes/Box1");
            _game.CloseReward();
            Assert.Equal(1, me.StarUpTaken);
            Assert.True(me.Money > money);
            Assert.Equal((int)StarUpRewardStatus.Get, days.starBoxData[0].status);
            lock (_game.Server.World)
                me.Stars = stars;
            Global.userData.__stars = stars;
            Activities.Close(_game, WinID.SevenDaysStarPanel);
        }
    }
}
