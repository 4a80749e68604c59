/*
 * Drives the settings window of the running game through the fixture. Each test waits for Playing
 * with the side menu up, opens the window and acts on one control. It then checks both the UI and
 * the state behind it (Settings, PlayerPrefs, the chat manager, the server's world, the language
 * bundle) and closes what it opened.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Core
{
    // The settings window from the side menu; the music slider dragged to the left switches the game's music off and
    // dragged back on, the chat switch hides the chat tips and shows them again, and feedback typed in its feedback window
    // reaches the server and shows in the window's list; About shows the game's version and Help lists its questions.
    [Collection("game")]
    public class SettingsTests
    {
        private readonly GameFixture _game;

        public SettingsTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void MusicSliderAndChatSwitchInTheSettingsWindow()
        {
            // Waiting for Playing and UIMenu.Instance keeps the clicks from landing before the
            // side menu exists.
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            _game.OpenSettings();
            Slider music = _game.Find("SettingsPanel(Clone)/musicSlider").GetComponent<Slider>();
            float before = Settings.music;
            // The slider starts at the stored music volume, so the later checks compare against
            // this value.
            Assert.Equal(before, music.value);

            // A drag far past the left end pins the slider at 0, which turns music off and stores
            // musicOff as 1 in PlayerPrefs.
            Program.Execute("drag SettingsPanel(Clone)/musicSlider -1000 0");
            Assert.Equal(0f, music.value);
            Assert.True(Settings.musicOff);
            Assert.Equal(0f, Settings.music);
            Assert.Equal(1, PlayerPrefs.GetInt("musicOff"));

            // A short drag to the right leaves a positive value, which becomes the new volume and
            // clears musicOff.
            Program.Execute("drag SettingsPanel(Clone)/musicSlider 50 0");
            Assert.True(music.value > 0);
            Assert.False(Settings.musicOff);
            Assert.Equal(music.value, Settings.music);

            Assert.True(MyChatMgr.Instance.canShowChatTip);
            _game.Click("SettingsPanel(Clone)/chatSwitcher");
            Assert.False(MyChatMgr.Instance.canShowChatTip);
            // The flag flips at once on the click, but the on and off labels get up to 2 seconds
            // to swap.
            GameObject on = _game.Find("SettingsPanel(Clone)/chatSwitcher/onText"), off = _game.Find("SettingsPanel(Clone)/chatSwitcher/offText");
            Assert.True(_game.RunUntil(() => off.activeSelf && !on.activeSelf, 2));
            _game.Click("SettingsPanel(Clone)/chatSwitcher");
            Assert.True(MyChatMgr.Instance.canShowChatTip);
            Assert.True(_game.RunUntil(() => on.activeSelf && !off.activeSelf, 2));

            // Restoring the volume read at the start keeps later tests from running with the
            // dragged value.
            Settings.music = before;
            _game.Click("SettingsPanel(Clone)/closeButton");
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
            // An AdminItem in the list shows the feedback window's content has loaded before the
            // text is typed.
            Assert.True(_game.RunUntil(() => _game.Find("FeedbackPanel(Clone)/scrollRect/Content/AdminItem(Clone)") != null, 5));

            _game.Type("FeedbackPanel(Clone)/inputField", "The wheel stopped twice");
            _game.Click("FeedbackPanel(Clone)/submitButton");
            GameServer.World world = _game.Server.World;
            // The server's world must record this uid with the exact text; the window then shows
            // the server's success text and clears its input.
            Assert.True(_game.RunUntil(() => world.Feedbacks.Any(f => f.Uid == Global.userData.uid && f.Content == "The wheel stopped twice"), 5));
            Assert.True(_game.RunUntil(() => _game.Find("FeedbackPanel(Clone)/scrollRect/Content").GetComponentsInChildren<Text>().Any(t => t.text == GameServer.Server.Texts["Feedback.feedSuccess"]), 5));
            Assert.Equal(string.Empty, _game.Find("FeedbackPanel(Clone)/inputField").GetComponent<InputField>().text);

            _game.Click("FeedbackPanel(Clone)/closeButton");
            _game.Click("SettingsPanel(Clone)/closeButton");
            Assert.True(_game.RunUntil(() => _game.Find("SettingsPanel(Clone)") == null && _game.Find("FeedbackPanel(Clone)") == null, 5));
        }

        [Fact]
        public void AboutShowsTheVersionAndHelpListsTheQuestions()
        {
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            _game.OpenSettings();
            _game.Click("SettingsPanel(Clone)/aboutButton");
            Assert.True(_game.RunUntil(() => _game.Find("AboutPanel(Clone)/_versionText") != null, 5));
            Assert.Contains(Global.fullVersion, _game.Find("AboutPanel(Clone)/_versionText").GetComponent<Text>().text);
            _game.Click("AboutPanel(Clone)/_closeBtn");
            Assert.True(_game.RunUntil(() => _game.Find("AboutPanel(Clone)") == null, 5));

            _game.Click("SettingsPanel(Clone)/helpButton");
            // The questions come from the downloaded language bundle, and the list must hold one
            // item per question before the items are compared.
            string[] questions = Language.GetArray("Help.question");
            Assert.NotEmpty(questions);
            Assert.True(_game.RunUntil(() => _game.Find("HelpPanel(Clone)/list") != null && _game.Find("HelpPanel(Clone)/list").GetComponentsInChildren<HelpListItem>().Length == questions.Length, 5));
            HelpListItem[] items = _game.Find("HelpPanel(Clone)/list").GetComponentsInChildren<HelpListItem>();
            // Questions and answers are compared in order, so item i must pair with entry i of
            // both arrays.
            Assert.Equal(questions, items.Select(i => i.questionText.text));
            Assert.Equal(Language.GetArray("Help.answer"), items.Select(i => i.answerText.text));
            _game.Click("HelpPanel(Clone)/closeButton");
            _game.Click("SettingsPanel(Clone)/closeButton");
            Assert.True(_game.RunUntil(() => _game.Find("HelpPanel(Clone)") == null && _game.Find("SettingsPanel(Clone)") == null, 5));
        }
    }
}
