using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Core
{
    // Job 61: the settings window from the side menu; turning the music slider down switches the game's music off, and feedback
    // typed in its feedback window reaches the server and shows in the window's list.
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

        [Fact]
        public void FeedbackFromTheSettingsWindowReachesTheServer()
        {
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Normal/settings/Info");
            Assert.True(_game.RunUntil(() => _game.Find("SettingsPanel(Clone)") != null, 5));
            _game.Click("SettingsPanel(Clone)/feedbackButton");
            Assert.True(_game.RunUntil(() => _game.Find("FeedbackPanel(Clone)/scrollRect/Content/AdminItem(Clone)") != null, 5));

            _game.Type("FeedbackPanel(Clone)/inputField", "The wheel stopped twice");
            _game.Click("FeedbackPanel(Clone)/submitButton");
            GameServer.World world = _game.Server.World;
            Assert.True(_game.RunUntil(() => world.Feedbacks.Any(f => f.Uid == Global.userData.uid && f.Content == "The wheel stopped twice"), 5));
            Assert.True(_game.RunUntil(() => _game.Find("FeedbackPanel(Clone)/scrollRect/Content").GetComponentsInChildren<Text>().Any(t => t.text == GameServer.Server.Texts["Feedback.feedSuccess"]), 5));
            Assert.Equal(string.Empty, _game.Find("FeedbackPanel(Clone)/inputField").GetComponent<InputField>().text);

            _game.Click("FeedbackPanel(Clone)/closeButton");
            _game.Click("SettingsPanel(Clone)/closeButton");
            Assert.True(_game.RunUntil(() => _game.Find("SettingsPanel(Clone)") == null && _game.Find("FeedbackPanel(Clone)") == null, 5));
        }
    }
}
