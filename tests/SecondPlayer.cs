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
        private static readonly string[] Popups = { "UINewbieLogin(Clone)/_closeBtn", "UIGiftBag(Clone)/Close", "ConnectFBReward(Clone)/_closeBtn" };
        private readonly GameFixture _game;
        private readonly Process _start;
        private readonly List<string> _out = new List<string>();
        private int _shows;

        // With settings ("SEED=7 NEW_VERSION=9.9.9"), the start runs its own server with them instead of joining.
        public SecondPlayer(GameFixture game, string settings = null)
        {
            _game = game;
            string folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var start = new ProcessStartInfo("dotnet", "\"" + typeof(Program).Assembly.Location + "\"")
            {
                WorkingDirectory = folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["GAME_SERVER"] = settings == null ? game.Server.Host : "";
            foreach (string setting in (settings ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
                start.Environment[setting.Substring(0, setting.IndexOf('='))] = setting.Substring(setting.IndexOf('=') + 1);
            _start = Process.Start(start);
            _start.OutputDataReceived += (sender, line) => { if (line.Data != null) lock (_out) _out.Add(line.Data); };
            _start.BeginOutputReadLine();
        }

        public void Do(params string[] commands)
        {
            foreach (string command in commands)
                _start.StandardInput.WriteLine(command);
            _start.StandardInput.Flush();
        }

        // The lines of a `show` once the commands before it have run (a click on nothing marks its end).
        public List<string> Show()
        {
            string end = "no object end-of-show-" + ++_shows;
            int from;
            lock (_out) from = _out.Count;
            Do("show", "click end-of-show-" + _shows);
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
        // it), closing the start's pop-ups as they come; its line.
        public string WaitFor(string path, bool underFinger = false, int seconds = 60)
        {
            for (int i = 0; i < seconds; i++)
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
            Assert.Fail("the second player doesn't see " + path + (underFinger ? " under the guide's finger" : ""));
            return null;
        }

        public void Tap(string path)
        {
            WaitFor(path);
            Do("click " + path, "wait 1");
        }

        // A new guest on this device: the login, then the forced novice guide, each tap once the guide's finger is on it (closing
        // the pop-ups that come), following its swipe hints and notices, back on the wheel at its end. His id from his profile.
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
                "UI_GuideConsume(Clone)/Go>UI_GuideConsume(Clone)/Go",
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
            Do("back", "wait 1");
            return int.Parse(Regex.Match(label, @"UID：(\d+)").Groups[1].Value);
        }

        public void Dispose()
        {
            try
            {
                Do("quit");
                if (!_start.WaitForExit(20000))
                    _start.Kill(true);
            }
            catch (Exception)
            {
            }
        }
    }
}
