using System.Collections.Generic;
using System.Linq;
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

        // Job 5 with chance set: a server started with SEED=N lands the same spins in every run.
        [Fact]
        public void ASeededServerRepeatsItsSpins()
        {
            List<string> first = Spins("SEED=7"), second = Spins("SEED=7");
            Assert.Equal(first, second);
            Assert.NotEqual(first[0], first[4]);
        }

        // Job 1: a server offering a newer version shows the upgrade window before the login, with both versions and the news;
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
    }
}