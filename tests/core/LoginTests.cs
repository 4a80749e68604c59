using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Core
{
    // Job 1: from the first scene's objects, log in as a guest against the stand-in server.
    public class LoginTests
    {
        [Fact]
        public void GuestLoginFromTheStartReachesTheGameServer()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-login-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Directory.SetCurrentDirectory(folder);
            using (var server = GameServer.Server.Start())
            {
                GameSettings.Instance.SetCustomServerHost(server.Host);
                new GameObject("StartScene").AddComponent<StartScene>();
                new GameObject("GameController").AddComponent<GameController>();
                Run(10);
                Click("Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton");
                Run(2);
                Click("UIIOSGuestLoginConfirm_NoAccount(Clone)/_buttonGuestLogin");
                for (int i = 0; i < 60 && Global.userData.uid == 0; i++)
                    Run(1);
                Assert.Equal(server.World.Me.Uid, Global.userData.uid);
            }
        }

        private static void Run(float seconds)
        {
            for (int i = 0; i < seconds / PlayerLoop.FrameTime; i++)
            {
                PlayerLoop.RunFrame();
                System.Threading.Thread.Sleep(1);
            }
        }

        private static void Click(string path)
        {
            int slash = path.IndexOf('/');
            Transform target = GameObject.Find(path.Substring(0, slash)).transform.Find(path.Substring(slash + 1));
            ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }
}
