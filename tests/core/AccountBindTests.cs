using UnityEngine;
using Xunit;

namespace Tests.Core
{
    // Job 2: the guest binds Facebook in the settings window: the server binds the account to the guest's player and the game
    // logs in again as Facebook; the settings window's logout and the login scene's guest button bring the guest back.
    [Collection("game")]
    public class AccountBindTests
    {
        private readonly GameFixture _game;

        public AccountBindTests(GameFixture game)
        {
            _game = game;
        }

        // The main screen after a login, with the windows its start-up opens (the bind reward, the message center...) closed.
        private void MainScreen(int loginType)
        {
            Assert.True(_game.RunUntil(() => Global.loginType == loginType && Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 60));
            for (float quiet = 0, t = 0; quiet < 5 && t < 60; quiet += 0.5f, t += 0.5f)
            {
                _game.Run(0.5f);
                _game.CloseStartPopups();
                if (Object.FindObjectOfType<ConnectFBReward>() != null)
                {
                    _game.Click("ConnectFBReward(Clone)/_rewardBtn");
                    _game.CloseReward();
                    quiet = 0;
                }
                if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter))
                {
                    _game.Click("UIMessageCenter(Clone)/Container/Context/BodyMask/Body/Footer");
                    quiet = 0;
                }
            }
        }

        private void OpenSettings()
        {
            _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Normal/settings/Info");
            Assert.True(_game.RunUntil(() => _game.Find("SettingsPanel(Clone)") != null, 5));
        }

        [Fact]
        public void GuestBindsFacebookAndLogsBackInAsGuest()
        {
            int uid = Global.userData.uid;
            GameServer.World world = _game.Server.World;
            MainScreen(LoginType.Guest);
            OpenSettings();
            _game.Click("SettingsPanel(Clone)/facebookButton");
            MainScreen(LoginType.Facebook);
            Assert.Equal(uid, Global.userData.uid);
            Assert.Contains(world.Accounts, a => a.Key.StartsWith(LoginType.Facebook + ":") && a.Value == uid);
            Assert.True(world.Me.ConnectRewarded);
            Assert.Single(Object.FindObjectsOfType<GameController>());

            OpenSettings();
            _game.Click("SettingsPanel(Clone)/disconnetButton");
            Assert.True(_game.RunUntil(() => _game.Find("UI_QuitPreEvent(Clone)/_logoutOrQuitBtn") != null, 5));
            _game.Click("UI_QuitPreEvent(Clone)/_logoutOrQuitBtn");
            Assert.True(_game.RunUntil(() => Object.FindObjectOfType<LoginButtonFacebook>() != null, 30));
            _game.Click("Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton");
            Assert.True(_game.RunUntil(() => _game.Find("UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest") != null, 5));
            _game.Click("UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest");
            MainScreen(LoginType.Guest);
            Assert.Equal(uid, Global.userData.uid);
        }
    }
}
