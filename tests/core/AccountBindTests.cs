using UnityEngine;
using Xunit;

namespace Tests.Core
{
    // The guest binds Facebook in the settings window: the server binds the account to the guest's player and the game
    // logs in again as Facebook; the settings window's logout and the login scene's guest button bring the guest back.
    [Collection("game")]
    public class AccountBindTests
    {
        private readonly GameFixture _game;

        public AccountBindTests(GameFixture game)
        {
            _game = game;
        }



        [Fact]
        public void GuestBindsFacebookAndLogsBackInAsGuest()
        {
            int uid = Global.userData.uid;
            GameServer.World world = _game.Server.World;
            _game.MainScreen(LoginType.Guest);
            _game.OpenSettings();
            _game.Click("SettingsPanel(Clone)/facebookButton");
            _game.MainScreen(LoginType.Facebook);
            Assert.Equal(uid, Global.userData.uid);
            Assert.Contains(world.Accounts, a => a.Key.StartsWith(LoginType.Facebook + ":") && a.Value == uid);
            Assert.True(world.Me.ConnectRewarded);
            Assert.Single(Object.FindObjectsOfType<GameController>());

            _game.OpenSettings();
            _game.Click("SettingsPanel(Clone)/disconnetButton");
            Assert.True(_game.RunUntil(() => _game.Find("UI_QuitPreEvent(Clone)/_logoutOrQuitBtn") != null, 5));
            _game.Click("UI_QuitPreEvent(Clone)/_logoutOrQuitBtn");
            Assert.True(_game.RunUntil(() => Object.FindObjectOfType<LoginButtonFacebook>() != null, 30));
            _game.Click("Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton");
            Assert.True(_game.RunUntil(() => _game.Find("UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest") != null, 5));
            _game.Click("UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest");
            _game.MainScreen(LoginType.Guest);
            Assert.Equal(uid, Global.userData.uid);
        }
    }
}
