using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    // A second player: the start run as another process in its own folder, so another device joining the fixture's server
    // (GAME_SERVER), played through the start's commands. While a test waits on what he sees, the first player's game runs on.
    // Started with server settings, it is a device on a server of its own.
    public sealed class SecondPlayer : IDisposable
    {
        private static readonly string[] Popups = { "UINewbieLogin(Clone)/_closeBtn", "UIGiftBag(Clone)/Close", "ConnectFBReward(Clone)/_closeBtn", "UIGainPushReward(Clone)/Get" };
        private readonly GameFixture _game;
        private readonly Process _start;
        private readonly string _folder;
        private readonly List<string> _out = new List<string>();
        private int _shows;

        // The guest's id, once he has signed in.
        public int Uid { get; private set; }

        // With settings ("SEED=7 NEW_VERSION=9.9.9"), the start runs its own server with them instead of joining.
        public SecondPlayer(GameFixture game, string settings = null)
        {
            _game = game;
            _folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
            {
                WorkingDirectory = _folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["GAME_SERVER"] = settings == null ? game.Server.Host : "";
            // A server of its own keeps the suite's day: its time zone is the fixture's, where no day turns in the run.
            start.Environment["TZ"] = "Etc/GMT" + (-GameServer.World.TimeZone).ToString("+0;-0");
            foreach (string setting in (settings ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                start.Environment[setting.Substring(0, setting.IndexOf('='))] = setting.Substring(setting.IndexOf('=') + 1);
            _start = Process.Start(start);
            _start.OutputDataReceived += (sender, line) => { if (line.Data != null) lock (_out) _out.Add(line.Data); };
            _start.BeginOutputReadLine();
        }

        // A start on a device of its own joining the fixture's server: the device of a player whose start has quit (he plays
        // again on his phone; his friendships end with the first start's Dispose), or a new one whose Facebook account (the Facebook
        // stand-in's FB.LocalUserId) is facebookId.
        public SecondPlayer(GameFixture game, SecondPlayer device, string facebookId = null)
        {
            _game = game;
            string folder = device?._start.StartInfo.WorkingDirectory ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "PersistentData"));
            if (facebookId != null)
                File.WriteAllText(Path.Combine(folder, "PersistentData", "PlayerPrefs.json"), "{\"FB.LocalUserId\":[\"s\",\"" + facebookId + "\"]}");
            var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
                { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            start.Environment["GAME_SERVER"] = game.Server.Host;
            _start = Process.Start(start);
            _start.OutputDataReceived += (sender, line) => { if (line.Data != null) lock (_out) _out.Add(line.Data); };
            _start.BeginOutputReadLine();
        }

        // The player quits his game: his start ends, and with it his device's connections.
        public void Quit()
        {
            Do("quit");
            Assert.True(_start.WaitForExit(30000), "the second player's start doesn't quit");
        }

        // The player signs in from the login screen, as the device's guest or with its Facebook account, and waits for the main screen.
        public void SignIn(bool facebook = false)
        {
            Do("wait 10", "click Login(Clone)/LoginButtons/LoginButton(Clone)/" + (facebook ? "FacebookButton" : "GuestButton"), "wait 1");
            if (!facebook)
                Do("click UIIOSGuestLoginConfirm_NoAccount(Clone)/_buttonGuestLogin");
            WaitFor("UI_Main/moneyDisplay");
        }

        // His commands; a click is taken again while his start answers it "input off".
        public void Do(params string[] commands)
        {
            foreach (string command in commands)
                if (command.StartsWith("click "))
                    Click(command.Substring(6));
                else
                    Send(command);
        }

        private void Send(params string[] commands)
        {
            foreach (string command in commands)
                _start.StandardInput.WriteLine(command);
            _start.StandardInput.Flush();
        }

        // The lines of a `show` once the commands before it have run.
        public List<string> Show()
        {
            return Answer("show");
        }

        // His tap while his game holds input off reaches nothing (his start answers "input off"): he taps again a second later.
        private void Click(string path)
        {
            for (int i = 0; Answer("click " + path).Any(l => l.StartsWith("input off ")); i++)
            {
                Assert.True(i < 30, "the second player's input stays off for " + path);
                Send("wait 1");
            }
        }

        // The lines the start printed for the command, once the commands before it have run (a click on nothing marks their end).
        private List<string> Answer(string command)
        {
            string end = "no object end-of-show-" + ++_shows;
            int from;
            lock (_out) from = _out.Count;
            Send(command, "click end-of-show-" + _shows);
            // The first player's game runs on meanwhile, at the pace of the real time the other device takes.
            var clock = Stopwatch.StartNew();
            Func<bool> shown = () => { lock (_out) return _out.Skip(from).Contains(end); };
            while (!shown())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 120, "the second player's start stopped");
                _game.Run(PlayerLoop.FrameTime);
                System.Threading.Thread.Sleep((int)(PlayerLoop.FrameTime * 1000));
            }
            lock (_out) return _out.Skip(from).TakeWhile(l => l != end).ToList();
        }

        // The shown line of the object at PATH (with its text), or null.
        public static string Line(List<string> shown, string path)
        {
            return shown.FirstOrDefault(l => l == path || l.StartsWith(path + "  "));
        }

        // Waits, a second of his game time between looks, until the second player sees the object at PATH (and, with
        // underFinger, the guide's finger on it or on what holds it; for a PATH/ ending in a slash, the finger on anything in
        // it), closing the start's pop-ups as they come, for ten real seconds at least (a busy machine answers late); its line.
        public string WaitFor(string path, bool underFinger = false, int seconds = 60)
        {
            var clock = Stopwatch.StartNew();
            for (int i = 0; i < seconds || clock.Elapsed.TotalSeconds < 10; i++)
            {
                List<string> shown = Show();
                foreach (string popup in Popups.Where(p => Line(shown, p) != null))
                    Do("click " + popup);
                string line = Line(shown, path), finger = shown.FirstOrDefault(l => l.EndsWith("  <- finger"));
                if (underFinger && path.EndsWith("/") && finger != null && finger.StartsWith(path))
                    return finger;
                if (line != null && (!underFinger || finger != null && (path + "/").StartsWith(Regex.Replace(finger, "  .*$", "/"))))
                    return line;
                Do("wait 1");
            }
            List<string> seen = Show();
            Assert.Fail("the second player doesn't see " + path + (underFinger ? " under the guide's finger" : "") + "; he sees: " + string.Join(" ", seen.Select(l => l.Split('/', ' ')[0]).Distinct())
                + " " + Line(seen, "Wheel/wheelCanvas/energy"));
            return null;
        }

        public void Tap(string path)
        {
            WaitFor(path);
            Do("click " + path, "wait 1");
        }

        // His spin (aimed at the attack) opens his target panel; on its friends tab he attacks the player whose name starts so and
        // taps the building. He taps the tab again while it lists nobody so (a reload of his friends may leave it empty).
        public void AttackFromFriendsTab(string name, string building)
        {
            const string Tab = "AttackTargetPanel/Container/Head/Tab/TabGroup/TabButton_1", Rows = "AttackTargetPanel/Container/PanelMask/Panel/InnerBg/ScrollRect/Item(Clone)";
            Tap("Wheel/buttonContainer/WheelButton");
            // A tap while his wheel is still held (a window closing) does nothing: he taps again while his spin stays on it.
            for (int i = 0; i < 10; i++)
            {
                Do("wait 2");
                List<string> shown = Show();
                if (Line(shown, Tab) != null || Line(shown, "Wheel/wheelCanvas/energy")?.Contains("\"" + GameServer.Server.GiftEnergy + "/") != true)
                    break;
                Do("click Wheel/buttonContainer/WheelButton", "wait 1");
            }
            Tap(Tab);
            string nick = null;
            for (int i = 0; i < 30 && (nick = Show().FirstOrDefault(l => l.StartsWith(Rows) && l.Contains("/Nick  \"" + name))) == null; i++)
                Do(i % 5 == 4 ? "click " + Tab : "wait 1");
            Assert.True(nick != null, "the player is not on the guest's target panel");
            Do("click " + nick.Substring(0, nick.IndexOf("/Nick")) + "/AttackButton", "wait 3");
            Tap(building);
        }

        // A new guest on this device: the login, then the forced novice guide, each tap once the guide's finger is on it (closing
        // the pop-ups that come), following its swipe hints and notices, and the main task guide after it. His id from his profile.
        public int SignInAsNewGuest()
        {
            const string Spin = "Wheel/buttonContainer/WheelButton", Build = "UI_Menu/Upper/build/Info", Buy = "UI_IslandUpgrade(Clone)/Item2",
                Back = "UI_Island(Clone)/BackContainer/BackBtn", Confirm = "ConfirmPanel(Clone)/confirmButton", Attack = "AttackSelect/Building0";
            Do("wait 10", "click Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton", "wait 1",
                "click UIIOSGuestLoginConfirm_NoAccount(Clone)/_buttonGuestLogin", "wait 20");
            string[] steps =
            {
                Build, Buy, Build, Buy, Build, Buy, "UI_Guide/_swipeRight>" + Back, Spin, Spin, Spin, "UI_Guide/_swipeLeft>" + Build, Build, Buy,
                "UI_Inform(Clone)/confirmButton>UI_Inform(Clone)/confirmButton", "Island/canvas/RepairPanel(Clone)/Repair2", "UI_Guide/_swipeRight>" + Back,
                Spin, "AttackTargetPanel/Container/Head/Tab/TabGroup/TabButton_0", "@AttackTargetPanel/Container/PanelMask/",
                Attack, Confirm, Spin, Spin, Spin, Attack, Confirm, Spin, Spin, "StealSelect/Island0>StealSelect/Island0", Confirm, Spin,
                "UI_ActivityCenter/Switch/Outer/task/AttachingPoint/MainMissionTips(Clone)", "UITaskCenter(Clone)/Container/Content/Task/MainMission/Content/Button",
                "UIDisplayReward(Clone)/Buttons/Close>UIDisplayReward(Clone)/Buttons/Close", "UITaskCenter(Clone)/Container/Close",
            };
            // A step: the object to tap under the finger; "@ROW/" the finger's own object in a list; "HINT>PATH" PATH once HINT shows.
            foreach (string step in steps)
            {
                bool hint = step.Contains('>');
                string tap = step.StartsWith("@") ? Regex.Replace(WaitFor(step.Substring(1), true), "  .*$", "") : step.Substring(step.IndexOf('>') + 1);
                if (!step.StartsWith("@"))
                    WaitFor(hint ? step.Substring(0, step.IndexOf('>')) : step, !hint);
                Do("wait " + (hint ? 3 : 0.5), "click " + tap, "wait 1");
            }
            Do("wait 5", "click " + Back, "wait 3", "click UI_Main/Head");
            WaitFor("UI_Profile(Clone)");
            string label = Show().First(l => l.Contains("(UID："));
            // A back key before the profile has opened goes nowhere: he presses it again while the profile shows.
            for (int i = 0; i < 5 && Line(Show(), "UI_Profile(Clone)") != null; i++)
                Do("back", "wait 1");
            return Uid = int.Parse(Regex.Match(label, @"UID：(\d+)").Groups[1].Value);
        }

        private const string Friends = "UI_MyFriends(Clone)/InGame/";

        // The first player's friends window, on its in-game tab.
        private void OpenFriends()
        {
            _game.CloseWindows();
            _game.Click("UI_FriendsEnter(Clone)/_btnEnter");
            Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/Tabs") != null, 10));
            _game.Click("UI_MyFriends(Clone)/Tabs/InGame");
            _game.Run(1);
        }

        // The first player's row of this player in his friends list.
        private Transform Row()
        {
            return _game.Find(Friends + "List")?.transform.Cast<Transform>().FirstOrDefault(t => t.name == "Friend(Clone)" && t.gameObject.activeSelf
                && t.Find("_rectNick").GetComponent<UnityEngine.UI.Text>().text.StartsWith("Gues"));
        }

        // The row of the first player in this player's friends list, once it shows (its nick cut to four letters).
        public string FirstPlayersRow()
        {
            string nick = null;
            List<string> shown = null;
            for (int i = 0; i < 30 && (nick = (shown = Show()).FirstOrDefault(IsFirstPlayersNick)) == null; i++)
                Do("wait 1");
            Assert.True(nick != null, "the second player doesn't list the first: " + string.Join(" | ", shown.Where(l => l.Contains("UI_MyFriends") && l.Contains("\""))));
            return nick.Substring(0, nick.IndexOf("/_rectNick"));
        }

        private static bool IsFirstPlayersNick(string line)
        {
            return Regex.IsMatch(line, "^" + Regex.Escape(Friends) + "List/Friend\\(Clone\\)(#\\d+)?/_rectNick  \"" + Global.userData.nick.Substring(0, Math.Min(4, Global.userData.nick.Length)));
        }

        // Waits until the first player's row is gone from this player's open friends list (a delete reaches his client as a push).
        public void FirstPlayerLeavesTheList()
        {
            bool listed = true;
            for (int i = 0; i < 30 && (listed = Show().Any(IsFirstPlayersNick)); i++)
                Do("wait 1");
            Assert.False(listed, "the second player still lists the first");
        }

        // The first player adds this new guest by his id in the friends window's search, and the guest adds him back by his, which
        // makes them friends; each then sees the other in his friends list.
        public void BecomeFriends()
        {
            OpenFriends();
            _game.Type(Friends + "_searchInput", Uid.ToString());
            _game.Click(Friends + "_searchButton");
            Assert.True(_game.RunUntil(() => _game.Find(Friends + "List/Search(Clone)/_btnAdd") is var add && add != null && add.activeInHierarchy, 10));
            _game.Click(Friends + "List/Search(Clone)/_btnAdd");
            GameServer.World world = _game.Server.World;
            Assert.True(_game.RunUntil(() => { lock (world) return world.Find(Uid).Applies.Contains(world.Me.Uid); }, 10), "the first player's request doesn't reach the guest");
            _game.Click(Friends + "_cleanSearchButton");
            Do("click UI_FriendsEnter(Clone)/_btnEnter", "wait 2", "click UI_MyFriends(Clone)/Tabs/InGame", "wait 2",
                "type " + Friends + "_searchInput " + Global.userData.uid, "click " + Friends + "_searchButton");
            WaitFor(Friends + "List/Search(Clone)/_btnAdd");
            Do("click " + Friends + "List/Search(Clone)/_btnAdd", "wait 2", "click " + Friends + "_cleanSearchButton", "wait 2");
            Show();
            Assert.True(_game.RunUntil(() => { lock (world) return world.Me.Friends.Contains(Uid); }, 10), "the guest's add doesn't make them friends");
            Assert.NotNull(FirstPlayersRow());
            Do("click UI_MyFriends(Clone)/Close", "wait 1");
            _game.Click("UI_MyFriends(Clone)/Close");
            OpenFriends();
            // A push that comes while the list is being asked for waits for the next asking (every 20 s of the device's clock).
            for (var clock = Stopwatch.StartNew(); Row() == null && clock.Elapsed.TotalSeconds < 30; System.Threading.Thread.Sleep(500))
                _game.Run(0.5f);
            Assert.True(Row() != null, "the guest is not in the friends list");
            _game.Click("UI_MyFriends(Clone)/Close");
        }

        // Each sends the other an energy gift from his friends list, then taps the other's row again until the other's gift
        // has come (the friends list is asked for again every 20 s) and is taken: one energy more each.
        public void TradeEnergyGifts()
        {
            OpenFriends();
            _game.Click(Row().Find("Spin").gameObject);
            Do("click UI_FriendsEnter(Clone)/_btnEnter", "wait 2", "click UI_MyFriends(Clone)/Tabs/InGame", "wait 2");
            string row = FirstPlayersRow();
            long energy = Global.userData.Energy.Value;
            // His tap does nothing while his client asks for its friends again (it does every friendInterval of his device's clock): he taps again.
            var clock = Stopwatch.StartNew();
            for (int i = 0; Global.userData.Energy.Value == energy && clock.Elapsed.TotalSeconds < 60; i++, System.Threading.Thread.Sleep(500))
            {
                if (i % 10 == 0)
                    Do("click " + row + "/Spin", "wait 1");
                _game.Run(1);
                if (Row() != null)
                    _game.Click(Row().Find("Spin").gameObject);
            }
            Assert.Equal(energy + GameServer.Server.GiftEnergy, Global.userData.Energy.Value);
            string spins = null;
            for (int i = 0; i < 60 && !(spins = WaitFor("Wheel/wheelCanvas/energy")).Contains("\"" + GameServer.Server.GiftEnergy + "/"); i++)
                Do("click " + row + "/Spin", "wait 1");
            Assert.Contains("\"" + GameServer.Server.GiftEnergy + "/", spins);
            Do("click UI_MyFriends(Clone)/Close", "wait 2");
            _game.Click("UI_MyFriends(Clone)/Close");
        }

        // The guest leaves: his start quits and his friendships end as his client would end them, with a breaker each (he stays in the world: a new
        // account never takes an id that the game may still know).
        public void Dispose()
        {
            GameServer.World world = _game.Server.World;
            if (Uid != 0 && world.Find(Uid) is GameServer.Player me)
            {
                // A breaker a friendship, which his client spends.
                lock (world)
                    me.Add("broken", me.Friends.Count);
                foreach (int friend in me.Friends.ToList())
                {
                    var form = new Dictionary<string, string> { ["_uid"] = Uid.ToString(), ["fuid"] = friend.ToString() };
                    new System.Net.Http.HttpClient().PostAsync(_game.Server.Root + "relation/del", new System.Net.Http.FormUrlEncodedContent(form)).Wait();
                }
                _game.RunUntil(() => !MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(Uid), 10);
            }
            try
            {
                Do("quit");
                if (!_start.WaitForExit(20000))
                    _start.Kill(true);
                Directory.Delete(_folder, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
