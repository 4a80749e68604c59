using System.Linq;
using LitJson;
using Xunit;

namespace Tests.Meta
{
    // Jobs 48 and 54: a noble card bought with money (the test plays the store's part and pays the order) makes the player
    // a VIP whose card piles up coins to collect from its recommendation, and a new card pays out the old one's coins; the
    // bought diamonds count for the cumulative recharge; the seven-day star boxes open
    // with the stars.
    [Collection("game")]
    public class VipTests
    {
        private readonly GameFixture _game;

        public VipTests(GameFixture game)
        {
            _game = game;
        }

        private void BuyWithMoney(ShopListItem item)
        {
            GameServer.World world = _game.Server.World;
            int orders = world.Orders.Count;
            PayController.Pay(item, new ReportModules(ReportPrimaryModuleID.pay));
            Assert.True(_game.RunUntil(() => world.Orders.Count == orders + 1, 10));
            GameServer.Order order = world.Orders.Values.Last();
            lock (world)
                order.Paid = true;
            var receipt = new JsonData();
            receipt["originalJson"] = "{\"orderId\":\"" + order.Id + "\"}";
            receipt["signature"] = "store";
            EventCenter.Invoke("PaymentDelivery", receipt);
            Assert.True(_game.RunUntil(() => order.Delivered, 10));
            _game.CloseReward();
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
            Assert.True(_game.RunUntil(() => PaymentData.GetItemList("diamond")?.Count > 0, 10));
            ShopListItem card = PaymentData.GetItemList("diamond").First(i => i.PropName == "vip");
            BuyWithMoney(card);
            Assert.Equal(VIPStatus.vip, Global.userData.Vip.Status);
            lock (_game.Server.World)
                me.VipAt -= 3600;
            Activities.Recommend(_game, JumpType.Vip);
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIVIPEarning>() != null, 10), "no earnings panel");
            long money = me.Money;
            _game.Click(UnityEngine.Object.FindObjectOfType<UIVIPEarning>().name + "/claim");
            Assert.True(_game.RunUntil(() => me.Money > money, 10));
            Assert.InRange(me.Money - money, GameServer.Server.VipPerHour - 50, GameServer.Server.VipPerHour + 50);
            Assert.Equal(me.Money, Global.userData.Money.Value);
            VIPMgr.HideAllPanel();
            CloseBetNotice();
            // A second card first pays out the coins the first piled up, and the server pushes them (nobleMoney).
            lock (_game.Server.World)
                me.VipAt -= 3600;
            money = me.Money;
            BuyWithMoney(card);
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
            Assert.True(_game.RunUntil(() => PaymentData.GetItemList("diamond")?.Count > 0, 10));
            PayCumulationMgr recharge = CSharpSingleton<PayCumulationMgr>.Instance;
            ShopListItem diamonds = PaymentData.GetItemList("diamond").First(i => i.PropName == "diamond" && i.BuyNum >= 100);
            int before = me.Diamonds;
            BuyWithMoney(diamonds);
            Assert.Equal(before + diamonds.BuyNum, me.Diamonds);
            recharge.RequestData();
            Assert.True(_game.RunUntil(() => recharge.IsDataBack, 10));
            Assert.True(recharge.IsDone(0));
            bool? got = null;
            recharge.GetReward(2, ok => got = ok, false);
            Assert.True(_game.RunUntil(() => got != null, 10));
            Assert.False(got.Value);
            long money = me.Money;
            recharge.GetReward(1, ok => got = ok);
            Assert.True(_game.RunUntil(() => got == true, 10));
            _game.CloseReward();
            Assert.True(recharge.IsReceived(0));
            Assert.True(me.Money > money);
        }

        [Fact]
        public void StarUpBoxOpensOnceItsStarsAreReached()
        {
            GameServer.Player me = _game.Server.World.Me;
            Assert.True(_game.RunUntil(() => MonoSingleton<ActivityCenterMgr>.Instance.isDataBack, 30));
            SevenDaysStarData days = CSharpSingleton<SevenDaysStarData>.Instance;
            int stars = me.Stars;
            StarBoxData first = days.starBoxData[0];
            me.Stars = Global.userData.__stars = first.star;
            bool done = false;
            CoroutineProxy.Start(Then(days.RequestData(), () => done = true));
            Assert.True(_game.RunUntil(() => done, 10));
            Assert.Equal((int)StarUpRewardStatus.Can, days.starBoxData[0].status);
            Assert.Equal((int)StarUpRewardStatus.No, days.starBoxData[1].status);
            Assert.True(days.CanGetReard);
            me.Stars = Global.userData.__stars = stars;
        }

        private static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, System.Action done)
        {
            yield return routine;
            done();
        }
    }
}
