using System.Linq;
using GameServer;
using Xunit;

namespace Tests.Wheel
{
    // Spins by taps on the wheel's button, the bet ring, the super wheel, destiny and skins.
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

        // The player drags the bet ring a quarter turn to bet 2: the spin spends and pays twice. A multiple the island has
        // not opened is refused (130009): nothing is spent or paid, the game takes the server's energy and the bet goes back to 1.
        [Fact]
        public void BetMultipliesTheSpinAndALockedMultipleFallsBackToOne()
        {
            try
            {
                // A start-up pop-up opening over the wheel stops the drag; the player drags again.
                for (int i = 0; i < 3 && BetData.Multiple != 2; i++)
                {
                    Assert.True(_game.RunUntil(ButtonEnabled, 30), "the spin button stays off");
                    Program.Execute("drag Wheel/buttonContainer/BetRing -90 0");
                    _game.RunUntil(() => BetData.Multiple == 2, 10);
                }
                Assert.Equal(2, BetData.Multiple);
                Assert.Equal("2", _game.Find("Wheel/buttonContainer/BetRing/_energyText").GetComponent<UnityEngine.UI.Text>().text);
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
                UIBet.ChangeMultiple(1);
                BetData.SetMultiple(1);
            }
        }

        // With its energy full, a tap on the super wheel opens it (magicWheel/trigger); its three spins spend no energy and
        // pay what it lands on, and when they run out the island's wheel comes back.
        [Fact]
        public void SuperWheelOpensByATapAndSpinsUntilItsSpinsRunOut()
        {
            lock (W)
            {
                W.Me.MagicEnergy = Server.MagicMaxEnergy;
                W.Me.NextMagicType = "money";
                W.Me.Energy = W.Me.MaxEnergy;
            }
            Assert.True(Global.wheelData.superWheelData.FullEnergy, "the super wheel's energy is not full");
            Assert.True(_game.RunUntil(ButtonEnabled, 30), "the spin button stays off");
            long money = W.Me.Money;
            _game.Click("Wheel/_superwheelRaycastHelper");
            Assert.True(_game.RunUntil(() => global::Wheel.OnSuperWheel && _game.Find("Wheel/WheelBody/Container/SuperWheelContainer/Wheel(Clone)") != null, 30), "the super wheel does not open");
            Assert.Equal(Server.MagicSpinCount, W.Me.MagicSpins);
            for (int spins = Server.MagicSpinCount; spins > 0; spins--)
            {
                Assert.True(_game.RunUntil(() => ButtonEnabled() && !global::Wheel.Instance.IsPlaying, 30), "the spin button stays off");
                _game.Click("Wheel/buttonContainer/WheelButton");
                Assert.True(_game.RunUntil(() => W.Me.MagicSpins == spins - 1, 30), "the super wheel sends no spin");
            }
            Assert.True(_game.RunUntil(() => !global::Wheel.OnSuperWheel && _game.Find("Wheel/WheelBody/Container/SuperWheelContainer/Wheel(Clone)") == null, 60), "the super wheel stays");
            Assert.True(W.Me.Money >= money + Server.MagicSpinCount * Tables.Segment(W.Me.Island, 0).Value);
            Assert.Equal(W.Me.MaxEnergy, W.Me.Energy);
            Assert.Equal(W.Me.Money, Global.userData.Money.realValue);
            Assert.Equal(0, Global.wheelData.superWheelData.remainSpinCount);
        }

        // From island 3 (DynamicConfig WheelAutoPlayUnlockIslandId) a finger held on the spin button turns auto-play on and
        // shows its tip; with the finger lifted the wheel goes on spinning (the energy on the wheel falls), through a steal the
        // player digs and help cards (the wheel waits while they are out; the one the countdown picks is played on a friend's
        // island by a swipe up, and pays), until a tap on the button stops it and hides the tip. Below that island a hold spins only while held.
        [Fact]
        public void HoldingTheSpinButtonTurnsAutoPlayOnFromIslandThree()
        {
            const string Tips = "Wheel/buttonContainer/WheelButton/_autoPlayTips";
            bool Shown(string path) => _game.Find(path) is var go && go != null && go.activeInHierarchy;
            // The spins seen: the energy the wheel shows falls by two, no finger down.
            void SpinsGoOn(string what)
            {
                int shown = EnergyShown();
                Assert.True(_game.RunUntil(() => EnergyShown() <= shown - 2 && Global.Camera.Status == CameraStatus.Play, 60), what + ": energy " + shown + " → " + EnergyShown() + ", auto-play " + WheelButton.Instance.IsAutoPlay + ", " + Tests.Island.IslandPlay.State());
                Assert.False(UnityEngine.Input.GetMouseButton(0));
                Assert.True(Shown(Tips));
            }
            void Next(int segment, bool keep)
            {
                lock (W)
                {
                    W.Me.NextSegment = segment;
                    W.Me.KeepSegment = keep;
                }
            }
            Next(0, true);
            try
            {
                if (Global.islandData.islandId < WheelAutoPlay.UnlockIslandId)
                {
                    Hold();
                    Assert.False(Shown(Tips));
                    while (Global.islandData.islandId < WheelAutoPlay.UnlockIslandId)
                        SailOn();
                    // The new island opens a bet multiple: its window is closed by its button.
                    if (_game.RunUntil(() => Shown("UIBetUnlockMultiple(Clone)/CloseButton"), 10))
                        _game.Click("UIBetUnlockMultiple(Clone)/CloseButton");
                }
                for (int i = 0; i < 3 && !Shown(Tips); i++)
                    Hold();
                Assert.True(Shown(Tips), "no auto-play tip");
                SpinsGoOn("auto-play stops");

                // It lands on a steal: the player digs an island, and auto-play goes on from the result.
                Next(5, false);
                Assert.True(_game.RunUntil(() => _game.Find("StealSelect/Island1")?.GetComponent<UnityEngine.UI.Button>().interactable == true, 60), "no steal");
                Next(0, true);
                long money = W.Me.Money;
                _game.Click("StealSelect/Island1");
                Assert.True(_game.RunUntil(() => W.Me.Money > money && W.Me.WheelStatus == "", 30), "the steal is not settled");
                SpinsGoOn("auto-play doesn't go on after the steal");

                // It deals help cards: no spin while they are out; the card flies to a friend's island, a swipe up plays it.
                lock (W)
                    W.Me.NextHelpType = (int)FriendHelpType.Money;
                Next(Enumerable.Range(0, Tables.SegmentCount).First(i => Tables.Segment(W.Me.Island, i).Type == "help"), false);
                Assert.True(_game.RunUntil(() => _game.Find("FriendHelpCardContainer(Clone)") != null, 60), "no help cards");
                Next(0, true);
                int energy = W.Me.Energy;
                Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Help && AttackTargetPanel.Instance != null && AttackTargetPanel.Instance.Visible, 60), "the card does not fly to an island");
                Assert.Equal(energy, W.Me.Energy);
                money = W.Me.Money;
                _game.Run(1);
                Program.Execute("swipe 0 300");
                Assert.True(_game.RunUntil(() => ConfirmPanel.Visible, 30), "the card is not played");
                Assert.Equal(money + Server.HelpReward, W.Me.Money);
                _game.Click("ConfirmPanel(Clone)/confirmButton");
                SpinsGoOn("auto-play doesn't go on after the help card");
                lock (W)
                    foreach (Player f in W.Me.Friends.Select(W.Find))
                        f.HelpGifts.RemoveAll(g => g.From == W.Me.Uid);

                _game.Click("Wheel/buttonContainer/WheelButton");
                Assert.False(Shown(Tips), "the tap leaves the tip");
                Assert.True(_game.RunUntil(() => !global::Wheel.Instance.IsPlaying && Global.Camera.Status == CameraStatus.Play, 30));
                int stopped = EnergyShown();
                _game.Run(10);
                Assert.Equal(stopped, EnergyShown());
            }
            finally
            {
                Next(-1, false);
            }
        }

        private int EnergyShown()
        {
            return int.Parse(_game.Find("Wheel/wheelCanvas/energy").GetComponent<UnityEngine.UI.Text>().text.Split('/')[0]);
        }

        // The player holds a finger on the spin button for 4 seconds; the wheel spins.
        private void Hold()
        {
            lock (W)
                W.Me.Energy = W.Me.MaxEnergy;
            Assert.True(_game.RunUntil(() => { _game.CloseWindows(); return ButtonEnabled() && !global::Wheel.Instance.IsPlaying; }, 60), Tests.Island.IslandPlay.State());
            Program.Execute("hold Wheel/buttonContainer/WheelButton 4");
            Assert.True(W.Me.Energy < W.Me.MaxEnergy, "the hold does not spin");
        }

        // The server's world pays the island's last build; the player builds it from the build menu and sails to the next island.
        private void SailOn()
        {
            Tests.Island.IslandPlay.Ready(_game);
            int island = W.Me.Island;
            Tests.Island.IslandPlay.BuildTheLast(_game);
            // A spin's pushed reward may show on the way: the player takes it.
            Assert.True(_game.RunUntil(() => { _game.CloseStartPopups(); return _game.Find("UINewIsland(Clone)/Confirm") != null && _game.Find("UINewIsland(Clone)/Confirm").activeInHierarchy; }, 30), Tests.Island.IslandPlay.State());
            _game.Click("UINewIsland(Clone)/Confirm");
            Assert.True(_game.RunUntil(() => { _game.CloseStartPopups(); return Global.islandData.islandId == island + 1 && !Global.isFindingNewIsland; }, 90), Tests.Island.IslandPlay.State());
        }

        // The destiny segment's god moves coins or energy on the server, and the game follows it.
        [Fact]
        public void DestinyChangesCoinsOrEnergyAsTheServerSays()
        {
            long money = W.Me.Money;
            Spin(Enumerable.Range(0, Tables.SegmentCount).First(i => Tables.Segment(1, i).Type == "destiny"));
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

        // A skin is won where the game gets one, the carnival's piece exchange (its skin row): the profile's skin button (HUD head,
        // then profile) opens the skin window, which lists it unlocked beside the one every player owns, the other still locked;
        // choosing it puts it on the wheel and closes both windows.
        [Fact]
        public void SkinWonAtTheCarnivalExchangeIsUnlockedAndUsed()
        {
            lock (W)
            {
                W.Me.WheelSkins.Clear();
                W.Me.Exchanged.Remove(3);
                W.Me.Props["carnivalPiece"] = 6;
            }
            WheelSkinMgr skins = MonoSingleton<WheelSkinMgr>.Instance;
            bool Shown(string path) => _game.Find(path) is var win && win != null && win.activeInHierarchy;
            Tests.Meta.Activities.Open(_game, "Limit", "carnival");
            UnityEngine.Transform row = null;
            Assert.True(_game.RunUntil(() => (row = _game.Find("UICarnival(Clone)/List")?.transform.Cast<UnityEngine.Transform>().Where(t => t.name == "Item(Clone)").ElementAtOrDefault(2))
                ?.Find("_expendTxt").GetComponent<UnityEngine.UI.Text>().text == "6/6", 10), "no skin row");
            _game.Click(row.Find("_exchangeBtn").gameObject);
            _game.CloseReward();
            Tests.Meta.Activities.Close(_game, WinID.UICarnival);
            Assert.Equal(0, W.Me.Get("carnivalPiece"));
            _game.Click("UI_Main/Head");
            Assert.True(_game.RunUntil(() => Shown("UI_Profile(Clone)"), 10), "no profile");
            _game.Click("UI_Profile(Clone)/WheelSkin");
            Assert.True(_game.RunUntil(() => Shown("UI_WheelSkinChange(Clone)"), 30), "no skin window");
            Assert.Equal(new[] { 0, 1, 2 }, skins.skinData.unlockList.Select(s => s.Id));
            Assert.Equal(new[] { 3 }, skins.skinData.lockList);
            Program.Execute("click UI_WheelSkinChange(Clone)/Container/List/Item(Clone)#2/Icon");
            _game.Click("UI_WheelSkinChange(Clone)/Container/Use");
            Assert.True(_game.RunUntil(() => skins.GetCurrentId() == 2 && !Shown("UI_WheelSkinChange(Clone)") && !Shown("UI_Profile(Clone)"), 30), "the skin is not put on");
            _game.Run(5);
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
            int open = BetData.GetMultipleByPlanetId(Global.islandData.islandId);
            Assert.Equal(open, BetData.UnlockedMultiple);
            int saved = UserPrefs.GetInt("custom_multiple", 1);
            BetData.SavedMultiple = open + 1;
            Assert.Equal(1, BetData.SavedMultiple);
            BetData.SavedMultiple = open;
            Assert.Equal(open, BetData.SavedMultiple);
            BetData.SavedMultiple = saved;
        }
    }
}
