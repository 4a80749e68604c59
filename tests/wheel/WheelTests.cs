using System.Linq;
using GameServer;
using Xunit;

namespace Tests.Wheel
{
    // Jobs 5, 6, 9, 10: spins by taps on the wheel's button, the bet, destiny and skins.
    [Collection("game")]
    public class WheelTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public WheelTests(GameFixture game)
        {
            _game = game;
            _game.CloseWindows();
            Assert.True(_game.RunUntil(() => global::Wheel.Instance != null && Global.wheelData.items != null && Global.wheelData.items.Length == Tables.SegmentCount, 30));
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !global::Wheel.Instance.IsPlaying, 30));
        }

        // The player closes the start-up pop-ups as they come, until the spin button can be pressed.
        private bool ButtonEnabled()
        {
            _game.CloseStartPopups();
            return GameStateMgr.Instance.WheelButonEnabled;
        }

        // The player taps the spin button; the server's wheel lands on a segment (0-based) and the wheel turns to a stop.
        private void Spin(int segment)
        {
            lock (W)
            {
                W.Me.NextSegment = segment;
                W.Me.Energy = W.Me.MaxEnergy;
            }
            Assert.True(_game.RunUntil(ButtonEnabled, 30), "the spin button stays off");
            _game.Click("Wheel/buttonContainer/WheelButton");
            Assert.True(_game.RunUntil(() => W.Me.NextSegment < 0, 30), "the spin button sends no spin");
            Assert.True(_game.RunUntil(() => !global::Wheel.Instance.IsPlaying && Global.userData.Energy.realValue == W.Me.Energy, 60), "the wheel never stops turning");
            _game.Run(3);
        }

        [Fact]
        public void SpinSpendsEnergyAndPaysTheSegment()
        {
            long money = W.Me.Money;
            Spin(3);
            Assert.Equal(W.Me.MaxEnergy - 1, W.Me.Energy);
            Assert.Equal(money + Tables.Segment(W.Me.Island, 3).Value, W.Me.Money);
            Assert.Equal(W.Me.Money, Global.userData.Money.realValue);
            Assert.Equal(Utils.FormatNum(W.Me.Money), _game.Find("UI_Main/moneyDisplay").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(W.Me.Energy + "/" + W.Me.MaxEnergy, _game.Find("Wheel/wheelCanvas/energy").GetComponent<UnityEngine.UI.Text>().text);
        }

        // Job 6: a bet of 2 (as the bet button's UIBet.ChangeMultiple sets it) spends and pays twice; a multiple the island has
        // not opened is refused (130009): nothing is spent or paid, the game takes the server's energy and the bet goes back to 1.
        // A shield ends its win animation with the shield's own clip, and the wheel turns again.
        [Fact]
        public void ShieldSpinAddsAShieldAndTheWheelTurnsAgain()
        {
            lock (W)
                W.Me.Shields = 0;
            Spin(4);
            Assert.Equal(1, W.Me.Shields);
            Spin(0);
        }

        [Fact]
        public void BetMultipliesTheSpinAndALockedMultipleFallsBackToOne()
        {
            try
            {
                UIBet.ChangeMultiple(2);
                Assert.True(_game.RunUntil(() => BetData.Multiple == 2, 60), "the bet does not change");
                long money = W.Me.Money;
                Spin(0);
                Assert.Equal(W.Me.MaxEnergy - 2, W.Me.Energy);
                Assert.Equal(money + 2 * Tables.Segment(W.Me.Island, 0).Value, W.Me.Money);

                BetData.SetMultiple(5);
                money = W.Me.Money;
                Spin(0);
                Assert.Equal(W.Me.MaxEnergy, W.Me.Energy);
                Assert.Equal(money, W.Me.Money);
                Assert.True(_game.RunUntil(() => Global.userData.Energy.Value == W.Me.MaxEnergy, 60));
                Assert.True(_game.RunUntil(() => BetData.Multiple == 1, 60), "the refused bet stays");
            }
            finally
            {
                BetData.SetMultiple(1);
            }
        }

        // Job 9: the destiny segment's god moves coins or energy on the server, and the game follows it.
        [Fact]
        public void DestinyChangesCoinsOrEnergyAsTheServerSays()
        {
            long money = W.Me.Money;
            Spin(Tables.SegmentCount - 1);
            WheelDestinyType type = MonoSingleton<WheelDestinyMgr>.Instance.GetDestinyType();
            long reward = MonoSingleton<WheelDestinyMgr>.Instance.GetRewardNum();
            Assert.NotEqual(WheelDestinyType.None, type);
            if (type == WheelDestinyType.Tili)
                Assert.Equal(W.Me.MaxEnergy - 1 + reward, W.Me.Energy);
            else
                Assert.Equal(System.Math.Max(0, money + (type == WheelDestinyType.AddMoney ? reward : -reward)), W.Me.Money);
            Assert.Equal(W.Me.Money, Global.userData.Money.realValue);
            Assert.Equal(W.Me.Energy, Global.userData.Energy.realValue);
        }

        // Job 10: opening the skin window asks the server for the player's skins; a skin he owns is listed unlocked.
        [Fact]
        public void SkinWindowListsTheServersSkins()
        {
            lock (W)
                W.Me.WheelSkins[3] = -1;
            CoroutineProxy.Start(MonoSingleton<WheelSkinMgr>.Instance.OpenChangeSkinWin());
            Assert.True(_game.RunUntil(() => MonoSingleton<WheelSkinMgr>.Instance.skinData.unlockList.Any(s => s.Id == 3) && _game.Find("UI_WheelSkinChange(Clone)") != null, 120));
            _game.Click("UI_WheelSkinChange(Clone)/Container/Head/Close");
            var win = _game.Find("UI_WheelSkinChange(Clone)");
            Assert.True(_game.RunUntil(() => win == null || !win.activeInHierarchy, 10), "the skin window stays open");
        }
    }

    // BetData's unlock rules on the downloaded BetMultiple table: the best planet row at or below the island, at least 2 once
    // betting is open, the VIP row apart, and a saved multiple above what is open reads as 1.
    [Collection("game")]
    public class BetRuleTests
    {
        public BetRuleTests(GameFixture game)
        {
            Assert.True(game.RunUntil(() => BetData.VipUnlockedMultiple > 0, 30));
        }

        [Fact]
        public void BetMultiplesOpenWithTheIslands()
        {
            Assert.Equal(2, BetData.GetMultipleByPlanetId(1));
            Assert.Equal(2, BetData.GetMultipleByPlanetId(2));
            Assert.Equal(3, BetData.GetMultipleByPlanetId(4));
            Assert.Equal(5, BetData.GetMultipleByPlanetId(8));
            Assert.Equal(10, BetData.GetMaxMultiple);
            Assert.Equal(10, BetData.VipUnlockedMultiple);
            Assert.Equal(2, BetData.UnlockedMultiple);
            int saved = UserPrefs.GetInt("custom_multiple", 1);
            BetData.SavedMultiple = 3;
            Assert.Equal(1, BetData.SavedMultiple);
            BetData.SavedMultiple = 2;
            Assert.Equal(2, BetData.SavedMultiple);
            BetData.SavedMultiple = saved;
        }
    }
}
