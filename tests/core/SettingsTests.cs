using UnityEngine;
using Xunit;

namespace Tests.Core
{
    // Job 61: the settings window from the side menu; turning the music slider down switches the game's music off.
    [Collection("game")]
    public class SettingsTests
    {
        private readonly GameFixture _game;

        public SettingsTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void MusicSliderInTheSettingsWindowSwitchesTheMusic()
        {
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Normal/settings/Info");
            Assert.True(_game.RunUntil(() => _game.Find("SettingsPanel(Clone)") != null, 5));
            SettingsPanel panel = _game.Find("SettingsPanel(Clone)").GetComponent<SettingsPanel>();
            Assert.Equal(Settings.music, panel.musicSlider.value);

            // The slider's change event calls OnMusicChange (wired in the panel's prefab).
            panel.musicSlider.value = 0;
            panel.OnMusicChange();
            Assert.True(Settings.musicOff);
            Assert.Equal(0f, Settings.music);
            Assert.Equal(1, PlayerPrefs.GetInt("musicOff"));

            panel.musicSlider.value = 0.5f;
            panel.OnMusicChange();
            Assert.False(Settings.musicOff);
            Assert.Equal(0.5f, Settings.music);

            panel.OnCloseClickCallBack();
            Assert.True(_game.RunUntil(() => _game.Find("SettingsPanel(Clone)") == null, 5));
        }
    }
}
