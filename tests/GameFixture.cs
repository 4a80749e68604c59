using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The game as the start runs it: the stand-in server, the first scene's object, frames of game time, and a
    // guest login. The engine's state is static, so every test that plays the game shares this one run.
    public class GameFixture : IDisposable
    {
        public readonly GameServer.Server Server;

        public GameFixture()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            // The suite's game time runs about an hour: the server's day is that of a time zone where it is one at night, so no day
            // turns in the middle of a run.
            GameServer.World.TimeZone = (37 - DateTime.UtcNow.Hour) % 24 - 12;
            Server = GameServer.Server.Start();
            GameSettings.Instance.SetCustomServerHost(Server.Host);
            new GameObject("StartScene").AddComponent<StartScene>();
            Run(10);
            Click("Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton");
            Run(2);
            Click("UIIOSGuestLoginConfirm_NoAccount(Clone)/_buttonGuestLogin");
            RunUntil(() => Global.userData.uid != 0, 30);
        }

        public void Run(float seconds)
        {
            for (int i = 0; i < seconds / PlayerLoop.FrameTime; i++)
                PlayerLoop.RunFrame();
        }

        // Game time runs faster than real time: a reply or push still on its way when the game time is spent gets up to five real
        // seconds more (a busy machine answers late), a frame at the real pace.
        public bool RunUntil(Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += 0.5f)
                Run(0.5f);
            for (var clock = System.Diagnostics.Stopwatch.StartNew(); clock.ElapsedMilliseconds < 5000 && !done(); System.Threading.Thread.Sleep((int)(PlayerLoop.FrameTime * 1000)))
                Run(PlayerLoop.FrameTime);
            return done();
        }

        public GameObject Find(string path)
        {
            int slash = path.IndexOf('/');
            GameObject root = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
            // Walks the children by name: the engine's Find would make blank children under a placeholder.
            Transform found = root == null ? null : root.transform;
            if (slash >= 0)
                foreach (string part in path.Substring(slash + 1).Split('/'))
                    found = found == null ? null : found.Cast<Transform>().FirstOrDefault(c => c.name == part);
            return found == null ? null : found.gameObject;
        }

        public void Click(string path)
        {
            GameObject target = Find(path);
            Assert.True(target != null, "no object " + path);
            Click(target);
        }

        // While the game holds input off (a window showing or hiding, the camera moving), a tap reaches nothing: the player waits
        // for the blocker to go, then taps.
        public void Click(GameObject target)
        {
            Assert.True(RunUntil(() => !Program.InputOff(target), 30), "input stays off for " + target.name);
            Program.Click(target);
            Run(PlayerLoop.FrameTime);
        }

        // The help its button opens lists the scene's three pages in order, each with its title and tip, and so again when it opens a
        // second time (its list's items taken back from their pool); the back key closes it.
        public void ReadHelp(string button, string scene)
        {
            for (int open = 0; open < 2; open++)
            {
                Click(button);
                Assert.True(RunUntil(() => Find("UI_Assistant(Clone)/listRect") != null, 5), "no help");
                UIAssistantListItem[] pages = Find("UI_Assistant(Clone)/listRect").GetComponentsInChildren<UIAssistantListItem>();
                Assert.Equal(Enumerable.Range(0, 3).Select(i => Language.GetText("UI.Assistant." + scene + ".title" + i, true)), pages.Select(p => p.title.text));
                Assert.All(pages, p => Assert.True(p.title.text != "" && p.desc.text != ""));
                Run(1);
                Program.Execute("back");
                Assert.True(RunUntil(() => Find("UI_Assistant(Clone)") == null, 5), "the help stays");
            }
        }

        // The player closes the reward pop-up a reply opened.
        public void CloseReward()
        {
            Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<UIDisplayReward>() != null, 10), "no reward pop-up: " + Tests.Island.IslandPlay.State());
            Run(3);
            Click(UnityEngine.Object.FindObjectOfType<UIDisplayReward>().name + "/Buttons/Close");
            Run(3);
        }

        // The player closes the pop-ups the start opens (the day's newbie login, the gift bag) and a reward a spin's push brought, that are showing.
        public void CloseStartPopups()
        {
            foreach (string close in new[] { "UINewbieLogin(Clone)/_closeBtn", "UIGiftBag(Clone)/Close", "UIGainPushReward(Clone)/Get" })
                if (Find(close) != null && Find(close).activeInHierarchy)
                    Click(close);
            FollowPuzzleGuide();
        }

        // The puzzle guide that the first pushed piece starts holds the wheel until it is followed: the player taps what its finger
        // points at (the activity switch's button, the puzzle button), reads its lines in the puzzle window and closes the window.
        public void FollowPuzzleGuide()
        {
            if (!GuideMgr.Instance.IsGuideingById(GuideID.Puzzle))
                return;
            for (int i = 0; i < 60 && GuideMgr.Instance.IsGuideingById(GuideID.Puzzle); i++)
            {
                GuideFinger finger = UIGuide.Instance == null ? null : UIGuide.Instance.GetComponentInChildren<GuideFinger>(true);
                Button button = finger == null || finger.hidden || finger.target == null || finger.target.transform == null ? null : finger.target.transform.GetComponentInChildren<Button>();
                if (button != null && button.gameObject.activeInHierarchy)
                    Click(button.gameObject);
                Run(1);
            }
            if (UIPuzzle.Instance != null && UIPuzzle.Instance.gameObject.activeInHierarchy)
                Program.Execute("back");
            Run(1);
        }

        // The player closes the start's pop-ups as they come, for eight seconds.
        public void CloseStartPopupsAsTheyCome()
        {
            for (int i = 0; i < 8; i++) { CloseStartPopups(); Run(1); }
        }

        // The main screen after a login, with the windows its start-up opens (the bind reward, the message center...) closed.
        public void MainScreen(int loginType)
        {
            Assert.True(RunUntil(() => Global.loginType == loginType && Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null && MonoSingleton<FriendMgr>.Instance.IsFriendDataBack, 60));
            for (float quiet = 0, t = 0; quiet < 5 && t < 60; quiet += 0.5f, t += 0.5f)
            {
                Run(0.5f);
                CloseStartPopups();
                if (UnityEngine.Object.FindObjectOfType<ConnectFBReward>() != null)
                {
                    Click("ConnectFBReward(Clone)/_rewardBtn");
                    CloseReward();
                    quiet = 0;
                }
                if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter))
                {
                    Click("UIMessageCenter(Clone)/Container/Context/BodyMask/Body/Footer/Close");
                    quiet = 0;
                }
            }
        }

        // The side menu's settings window, once it is up (its show holds input off).
        public void OpenSettings()
        {
            if (!UIMenu.Instance.HasPopup)
                Click("UI_Menu/Switch");
            Click("UI_Menu/Normal/settings/Info");
            Assert.True(RunUntil(() => Find("SettingsPanel(Clone)") != null && !Program.InputOff(Find("SettingsPanel(Clone)")), 5));
        }

        // The player closes the windows earlier tests left open over the main screen: a notice and a reward by their button, the others
        // by the back key.
        public void CloseWindows()
        {
            CloseStartPopups();
            bool Open() => UnityEngine.Object.FindObjectsOfType<Popup>().Any(p => p.visible && p.name != "UI_Island(Clone)" && p.name != "UI_FriendsEnter(Clone)");
            for (int i = 0; i < 12 && Open(); i++)
            {
                // A window still opening is not closed by a tap or the back key: the player acts once it is up.
                Run(1);
                UIInform inform = UnityEngine.Object.FindObjectsOfType<UIInform>().FirstOrDefault(p => p.gameObject.activeInHierarchy);
                GameObject reward = Find("UIDisplayReward(Clone)/Buttons/Close");
                if (inform != null)
                    Click(inform.transform.Find("confirmButton").gameObject);
                else if (reward != null && reward.activeInHierarchy)
                    Click(reward);
                else if (Open())
                    Program.Execute("back");
                Run(1);
            }
        }

        public void Type(string path, string text)
        {
            InputField field = Find(path).GetComponent<InputField>();
            field.ActivateInputField();
            field.text = text;
            field.DeactivateInputField();
            Run(PlayerLoop.FrameTime);
        }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
