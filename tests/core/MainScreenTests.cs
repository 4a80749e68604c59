using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Core
{
    // After the login the start-up reaches GameStart and the main screen: the HUD shows the server's coins (again
    // after the game comes back from the background), its buy, diamond and star buttons open the shop at its coins and
    // diamonds pages and the stars' help, the side menu opens its windows and the back key closes them, a swipe moves the
    // camera from the wheel to the island and back, and with no window open the back key asks to quit.
    [Collection("game")]
    public class MainScreenTests
    {
        private readonly GameFixture _game;

        public MainScreenTests(GameFixture game)
        {
            _game = game;
        }

        private static string Digits(string text)
        {
            return new string(text.Where(char.IsDigit).ToArray());
        }

        private static int ShopPage()
        {
            return Object.FindObjectOfType<UIShop>().GetComponentInChildren<TabGroup>().SelectedIndex;
        }

        [Fact]
        public void GameStartShowsTheHudAndTheSideMenuOpensAndBackClosesAWindow()
        {
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            // Coins the server paid while the game was in the background show on the HUD after the game's update on resume.
            GameServer.Player me = _game.Server.World.Me;
            me.Money += 1234;
            Program.Execute("pause 5");
            Assert.True(_game.RunUntil(() => Digits(_game.Find("UI_Main/moneyDisplay").GetComponent<Text>().text) == me.Money.ToString(), 5));

            _game.Click("UI_Main/leftBuyArea/Buy");
            Assert.True(_game.RunUntil(() => UIShop.active && ShopPage() == 1, 5));
            // The back key while a window is still opening is lost: the player presses it once the window is up.
            _game.Run(1);
            Input.PressKey(KeyCode.Escape);
            Assert.True(_game.RunUntil(() => !UIShop.active, 5));
            _game.Click("UI_Main/rightBuyArea/Diamond");
            Assert.True(_game.RunUntil(() => UIShop.active && ShopPage() == 3, 5));
            _game.Run(1);
            Input.PressKey(KeyCode.Escape);
            Assert.True(_game.RunUntil(() => !UIShop.active, 5));
            _game.Click("UI_Main/Star");
            Assert.True(_game.RunUntil(() => _game.Find("UI_Assistant(Clone)/listRect") != null, 5));
            Text[] tips = _game.Find("UI_Assistant(Clone)/listRect").GetComponentsInChildren<UIAssistantListItem>().Select(i => i.title).ToArray();
            Assert.Equal(2, tips.Length);
            Assert.All(tips, t => Assert.NotEmpty(t.text));
            _game.Run(1);
            Input.PressKey(KeyCode.Escape);
            Assert.True(_game.RunUntil(() => _game.Find("UI_Assistant(Clone)") == null, 5));

            _game.Click("UI_Menu/Switch");
            Assert.True(UIMenu.Instance.HasPopup);
            _game.Click("UI_Menu/Normal/settings/Info");
            Assert.True(_game.RunUntil(() => _game.Find("SettingsPanel(Clone)") != null, 5));
            Assert.False(UIMenu.Instance.HasPopup);

            _game.Run(1);
            Input.PressKey(KeyCode.Escape);
            Assert.True(_game.RunUntil(() => _game.Find("SettingsPanel(Clone)") == null, 5));

            // The start-up's pop-ups and the message center it opens once the screen is free closed, the camera swipes.
            _game.MainScreen(Global.loginType);
            Program.Execute("swipe -350 0");
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Island, 10), "the swipe left leaves the camera at the wheel");
            Program.Execute("swipe 350 0");
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !Global.Camera.AniMoving, 10), "the swipe right leaves the camera at the island");
            _game.Run(1);

            // With no window open the back key asks to quit (the quit panel, or the one that first shows what is left to do) and
            // closes that panel again; the friends bar and the island's UI stay.
            string[] quit = { "UI_Quit(Clone)", "UI_QuitPreEvent(Clone)" };
            Input.PressKey(KeyCode.Escape);
            Assert.True(_game.RunUntil(() => quit.Any(q => _game.Find(q)?.activeInHierarchy == true), 5), "the back key opens no quit panel: " + Tests.Island.IslandPlay.State());
            _game.Run(1);
            Input.PressKey(KeyCode.Escape);
            Assert.True(_game.RunUntil(() => !quit.Any(q => _game.Find(q)?.activeInHierarchy == true), 5));
            Assert.True(_game.Find("UI_FriendsEnter(Clone)").activeInHierarchy && _game.Find("UI_Island(Clone)").activeInHierarchy);
        }
    }
}
