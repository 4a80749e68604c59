using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests.Core
{
    // From the first scene's objects, log in as a guest against the stand-in server (the fixture plays it); on a new
    // device a failed login (the guest confirm window's QQ, which this build has no platform for) shows its tip and brings
    // the login buttons back, and a guest login after it succeeds.
    [Collection("game")]
    public class LoginTests
    {
        private const string Guest = "Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton", Confirm = "UIIOSGuestLoginConfirm_NoAccount(Clone)/";

        private readonly GameFixture _game;

        public LoginTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void GuestLoginFromTheStartReachesTheGameServer()
        {
            Assert.Equal(_game.Server.World.Me.Uid, Global.userData.uid);
            Assert.Equal(LoginType.Guest, Global.loginType);
        }

        [Fact]
        public void FailedLoginShowsItsTipAndTheButtonsComeBackForAGuestLogin()
        {
            GameServer.World world = _game.Server.World;
            int accounts = world.Accounts.Count;
            using (var player = new SecondPlayer(_game))
            {
                player.Tap(Guest);
                player.Tap(Confirm + "_buttonQQLogin");
                List<string> shown = player.Show();
                Assert.StartsWith("GlobalCanvas(Clone)/TopTip(Clone)  \"", SecondPlayer.Line(shown, "GlobalCanvas(Clone)/TopTip(Clone)"));
                Assert.Null(SecondPlayer.Line(shown, Guest));
                player.Tap(Guest);
                Assert.Equal(accounts, world.Accounts.Count);

                player.Tap(Confirm + "_buttonGuestLogin");
                player.WaitFor("UI_Main/moneyDisplay");
                Assert.Equal(accounts + 1, world.Accounts.Count);
            }
        }
    }
}
