using UnityEngine.UI;
using Xunit;

namespace Tests.Core
{
    // After the login the game downloads the server's I18N Language bundle; the side menu's names come from it.
    [Collection("game")]
    public class LanguageTests
    {
        private readonly GameFixture _game;

        public LanguageTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void TheSideMenuShowsTheDownloadedLanguageBundle()
        {
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            string settings = GameServer.Server.Texts["UI.menu.settings"];
            Assert.Equal(settings, _game.Find("UI_Menu/Normal/settings/Info/Name").GetComponent<Text>().text);
            Assert.Equal(settings, CSharpSingleton<I18NManager>.Instance.QueryLanguageText("UI.menu.settings"));
            // A key no bundle has reads as empty, a text group no bundle has as no texts.
            Assert.Equal(string.Empty, Language.GetText("UI.menu.none"));
            Assert.Empty(Language.GetArray("UI.menu.none"));
        }
    }
}
