using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Guide
{
    // By clicks: a new Facebook player plays the forced novice guide from its first step to its last, tapping what the
    // guide points at and swiping where it hints a swipe to the wheel; the revenge row names the player who attacked him; the
    // server ends his guide and takes over the island and coins the guide played on the client; the main task guide follows.
    [Collection("game")]
    public class NoviceGuideTests
    {
        private const string Spin = "Wheel/buttonContainer/WheelButton", Build = "UI_Menu/Upper/build/Info", Buy = "UI_IslandUpgrade(Clone)/Item2",
            Confirm = "ConfirmPanel(Clone)/confirmButton", Login = "Login(Clone)/LoginButtons/LoginButton(Clone)/";
        private readonly GameFixture _game;
        private GameObject _tapped;

        public NoviceGuideTests(GameFixture game)
        {
            _game = game;
        }

        private GuideFinger Finger
        {
            get { return UIGuide.Instance == null ? null : UIGuide.Instance.GetComponentInChildren<GuideFinger>(true); }
        }

        // The start's pop-ups a new player gets (the newbie login, the gift bag, the Facebook connect reward) closed.
        private bool ClosePopups()
        {
            _game.CloseStartPopups();
            if (_game.Find("ConnectFBReward(Clone)/_closeBtn") != null && _game.Find("ConnectFBReward(Clone)/_closeBtn").activeInHierarchy)
                _game.Click("ConnectFBReward(Clone)/_closeBtn");
            return true;
        }

        // The player taps the object under the guide's finger (path, or the finger's own target).
        private void Tap(string path = null)
        {
            GameObject tapped = null;
            Assert.True(_game.RunUntil(() => ClosePopups() && Finger != null && !Finger.hidden && Finger.target != null && Finger.target.transform != null
                && (tapped = path == null ? Finger.target.transform.gameObject : _game.Find(path)) != null && tapped.activeInHierarchy
                && tapped.transform.IsChildOf(Finger.target.transform) && (path != null || tapped != _tapped), 60), "no finger on " + (path ?? "a target") + " at step " + Global.userData.Guide);
            _game.Run(0.5f);
            _game.Click(_tapped = tapped);
            _game.Run(1);
        }

        // The player follows the guide's hint (or the notice it waits on) with the button it asks for, or (path null) the swipe
        // its hint shows: to the left, to the island; to the right, to the wheel.
        private void Follow(string hint, string path)
        {
            Assert.True(_game.RunUntil(() => _game.Find(hint) != null && _game.Find(hint).activeInHierarchy, 60), "no " + hint + " at step " + Global.userData.Guide);
            _game.Run(0.5f);
            if (path == null)
                Program.Execute(hint.EndsWith("Left") ? "swipe -350 0" : "swipe 350 0");
            else
                _game.Click(path);
            _game.Run(1);
        }

        private void Attack()
        {
            Tap();
            Tap(Confirm);
        }

        // The login scene's buttons, once the scene has made them.
        private void LoginWith(string button)
        {
            Assert.True(_game.RunUntil(() => Object.FindObjectOfType<LoginButtonFacebook>() != null, 30));
            _game.Run(1);
            _game.Click(Login + button);
        }

        private void MainScreen(int loginType)
        {
            Assert.True(_game.RunUntil(() => Global.loginType == loginType && Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 60));
            _game.Run(5);
            ClosePopups();
            _game.CloseWindows();
        }

        [Fact]
        public void NewPlayerPlaysTheNoviceGuideToItsEnd()
        {
            World w = _game.Server.World;
            MainScreen(LoginType.Guest);
            int guest = Global.userData.uid;
            string fbUser = PlayerPrefs.GetString("FB.LocalUserId", "");
            // The logout the settings' quit window sends (a guest has none); the sign-in stand-in then answers for another local Facebook user.
            EventCenter.Invoke("Logout", null);
            PlayerPrefs.DeleteKey("FB.LocalUserId");
            LoginWith("FacebookButton");
            PlayerPrefs.SetString("FB.LocalUserId", fbUser);
            Assert.True(_game.RunUntil(() => GuideMgr.Instance.IsGuideingById(GuideID.Novice), 60));
            Player p = w.Find(Global.userData.uid);
            Assert.Equal(1, p.Guide);
            ClosePopups();

            for (int i = 0; i < 3; i++)
            {
                Tap(Build);
                Tap(Buy);
            }
            Follow("UI_Guide/_swipeRight", null);
            Tap(Spin);
            Tap(Spin);
            Tap(Spin);
            Follow("UI_Guide/_swipeLeft", null);
            Tap(Build);
            Tap(Buy);
            Assert.True(_game.RunUntil(() => _game.Find("UI_Inform(Clone)/content/defaultText(Clone)") != null, 60), "no attack at step " + Global.userData.Guide);
            string attacker = _game.Find("UI_Inform(Clone)/content/defaultText(Clone)").GetComponent<Text>().text.Split(' ')[0];
            Follow("UI_Inform(Clone)/confirmButton", "UI_Inform(Clone)/confirmButton");
            Tap("Island/canvas/RepairPanel(Clone)/Repair2");
            Follow("UI_Guide/_swipeRight", null);
            Tap(Spin);
            Tap("AttackTargetPanel/Container/Head/Tab/TabGroup/TabButton_0");
            Assert.True(_game.RunUntil(() => Finger != null && !Finger.hidden && Finger.target?.transform?.name == "AttackButton", 60), "no revenge row");
            Assert.StartsWith(attacker + "<", Finger.target.transform.parent.Find("Nick").GetComponent<Text>().text);
            Tap();
            Attack();
            Tap(Spin);
            Tap(Spin);
            Tap(Spin);
            Attack();
            Tap(Spin);
            Tap(Spin);
            Assert.True(_game.RunUntil(() => _game.Find("StealSelect/Island0")?.GetComponent<Button>().interactable == true, 30));
            _game.Click("StealSelect/Island0");
            Tap(Confirm);
            Tap(Spin);

            Assert.True(_game.RunUntil(() => Global.userData.Guide == 0 && p.Guide == 0 && GuideMgr.Instance.IsGuideingById(GuideID.NoviceMainTask), 30));
            Assert.NotEqual(0, p.GuideMark & (1L << ((int)GuideID.Novice - 1)));
            Assert.Equal(Global.islandData.buildings, p.Buildings);
            Assert.Equal(p.Stars, Global.userData.stars);
            Assert.Equal(p.Money, Global.userData.Money.Value);
            // The main task guide follows on his first main task, the guide's own: the task's tip, its claim, the task center's close.
            Tap("UI_ActivityCenter/Switch/Outer/task/AttachingPoint/MainMissionTips(Clone)");
            Tap("UITaskCenter(Clone)/Container/Content/Task/MainMission/Content/Button");
            _game.CloseReward();
            Tap("UITaskCenter(Clone)/Container/Close");
            Assert.True(_game.RunUntil(() => !GuideMgr.Instance.IsGuideing && p.MainTask == 0, 10));

            _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Normal/settings/Info");
            Follow("SettingsPanel(Clone)/disconnetButton", "SettingsPanel(Clone)/disconnetButton");
            Follow("UI_QuitPreEvent(Clone)/_logoutOrQuitBtn", "UI_QuitPreEvent(Clone)/_logoutOrQuitBtn");
            // The world is left as the other tests found it.
            lock (w)
            {
                w.Players.Remove(p);
                foreach (string account in w.Accounts.Where(a => a.Value == p.Uid).Select(a => a.Key).ToList())
                    w.Accounts.Remove(account);
            }
            LoginWith("GuestButton");
            Follow("UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest", "UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest");
            MainScreen(LoginType.Guest);
            Assert.Equal(guest, Global.userData.uid);
        }
    }
}
