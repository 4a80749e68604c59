using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Core
{
    [Collection("game")]
    public class OtherPlayersTests
    {
        private readonly GameFixture _game;

        public OtherPlayersTests(GameFixture game)
        {
            _game = game;
        }

        // The HUD's coins and energy after each of five spins of a guest on a server of his own (the first player of its world).
        private List<string> Spins(string settings)
        {
            using (var start = new SecondPlayer(_game, settings))
            {
                start.Do("wait 10", "click Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton", "wait 1",
                    "click UIIOSGuestLoginConfirm_NoAccount(Clone)/_buttonGuestLogin");
                start.WaitFor("UI_Main/moneyDisplay");
                start.Do("wait 10");
                var hud = new List<string>();
                for (int i = 0; i < 5; i++)
                {
                    start.WaitFor("Wheel/buttonContainer/WheelButton");
                    start.Do("click Wheel/buttonContainer/WheelButton", "wait 20");
                    List<string> shown = start.Show();
                    hud.Add(SecondPlayer.Line(shown, "UI_Main/moneyDisplay") + " " + SecondPlayer.Line(shown, "Wheel/wheelCanvas/energy"));
                }
                return hud;
            }
        }

        // With chance set: a server started with SEED=N lands the same spins in every run.
        [Fact]
        public void ASeededServerRepeatsItsSpins()
        {
            List<string> first = Spins("SEED=7"), second = Spins("SEED=7");
            Assert.Equal(first, second);
            Assert.NotEqual(first[0], first[4]);
        }

        // With time passing: in a start that runs its own server, `wait 610` moves the device's clock with the server's, so after
        // the first online box the second comes due (its red point) and opens.
        [Fact]
        public void WaitingTenMinutesBringsTheSecondOnlineBox()
        {
            using (var start = new SecondPlayer(_game, "SEED=7"))
            {
                start.SignIn();
                start.Do("wait 10", "click UINewbieLogin(Clone)/_closeBtn", "click UI_Island(Clone)/BackContainer/BackBtn", "click UIGiftBag(Clone)/Close", "wait 2",
                    "click UI_ActivityCenter/Switch/Outer/box");
                start.WaitFor("UIDisplayReward(Clone)/Buttons/Close");
                start.Do("click UIDisplayReward(Clone)/Buttons/Close", "wait 60");
                Assert.Null(SecondPlayer.Line(start.Show(), "UI_ActivityCenter/Switch/Outer/box/RedPoint"));
                start.Do("wait 550");
                start.WaitFor("UI_ActivityCenter/Switch/Outer/box/RedPoint");
                start.Do("click UI_ActivityCenter/Switch/Outer/box");
                start.WaitFor("UIDisplayReward(Clone)/RewardRoot/RewardBottom/0/Anchor/StarItem(Clone)/Num");
            }
        }

        // A server offering a newer version shows the upgrade window before the login, with both versions and the news;
        // "later" goes on to the login. A forced update offers no "later".
        [Fact]
        public void ANewerVersionOnTheServerShowsTheUpgradeWindow()
        {
            const string Window = "UIUpgrade(Clone)/Container/";
            using (var start = new SecondPlayer(_game, "NEW_VERSION=9.9.9"))
            {
                Assert.Equal(Window + "Content/VersionInfo/New  \"V9.9.9\"", start.WaitFor(Window + "Content/VersionInfo/New"));
                List<string> shown = start.Show();
                Assert.Equal(Window + "Content/VersionInfo/Current  \"V" + Global.version + "\"", SecondPlayer.Line(shown, Window + "Content/VersionInfo/Current"));
                Assert.NotNull(SecondPlayer.Line(shown, Window + "Content/WhatsNew/Text1"));
                Assert.Null(SecondPlayer.Line(shown, "Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton"));
                start.Do("click " + Window + "Buttons/Later");
                start.WaitFor("Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton");
            }
            using (var start = new SecondPlayer(_game, "NEW_VERSION=9.9.9 FORCE_UPDATE=1"))
            {
                start.WaitFor(Window + "Buttons/Upgrade");
                Assert.Null(SecondPlayer.Line(start.Show(), Window + "Buttons/Later"));
            }
        }

        // With two players: the first player (this run) adds a new guest on another device by his id, who adds him back, so
        // they are friends; each sends the other an energy gift from the friends list and takes the other's once the list shows
        // it; the guest's spin lands on attack and he hits the first player's island from the target panel, whose news pops up.
        [Fact]
        public void TwoStartsOnOneServerPlayAsTwoPlayers()
        {
            GameServer.World world = _game.Server.World;
            int[] buildings = (int[])world.Me.Buildings.Clone();
            float[] hp = (float[])world.Me.Hp.Clone();
            using (var b = new SecondPlayer(_game))
            try
            {
                int uid = b.SignInAsNewGuest();
                b.BecomeFriends();
                b.TradeEnergyGifts();

                // The first player's island has a building to hit; the guest's spin is aimed at the attack.
                _game.CloseWindows();
                if (!UIMenu.Instance.HasPopup)
                    _game.Click("UI_Menu/Switch");
                _game.Click("UI_Menu/Upper/build/Info");
                Assert.True(_game.RunUntil(() => UIIslandUpgrade.Visible, 20));
                if (world.Me.Buildings[0] == 0)
                    _game.Click("UI_IslandUpgrade(Clone)/Item0");
                Assert.True(_game.RunUntil(() => world.Me.Buildings[0] > 0, 10));
                _game.CloseWindows();
                lock (world)
                {
                    world.Find(uid).NextSegment = 2;
                    world.Me.Shields = 0;
                }
                b.AttackFromFriendsTab("Play", "AttackSelect/Building0");
                Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIInform>() != null, 30), "no news of the attack");
                Assert.True(world.Me.Hp[0] < 1);
                _game.Click(UnityEngine.Object.FindObjectOfType<UIInform>().confirmButton.gameObject);
                b.Tap("ConfirmPanel(Clone)/confirmButton");
                // The news shows the damage on the island; its back button returns to the wheel.
                _game.Run(3);
                if (Global.Camera.Status == CameraStatus.Island)
                    _game.Click("UI_Island(Clone)/BackContainer/BackBtn");
                Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && GameStateMgr.Instance.WheelButonEnabled.Value, 30), "not back on the wheel");
            }
            finally
            {
                lock (world)
                {
                    buildings.CopyTo(world.Me.Buildings, 0);
                    hp.CopyTo(world.Me.Hp, 0);
                }
                _game.CloseWindows();
            }
        }
    }
}