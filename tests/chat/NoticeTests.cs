using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Chat
{
    // Notices while online, the notice board after login, quiet messages to friends.
    [Collection("game")]
    public class NoticeTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public NoticeTests(GameFixture game)
        {
            _game = game;
        }

        // A friend's client attacks the player's island while he is on the main screen (userweapon/attack/ as the friend): the
        // server's UserAttack push damages the building in the player's island data and pops the UIInform notice, which its button hides.
        [Fact]
        public void AttackedWhileOnlinePopsTheNotice()
        {
            Assert.True(_game.RunUntil(() => _game.Server.Online(W.Me) && Global.gameStatus == GameStatus.Playing, 60));
            Player friend = W.Me.Friends.Select(W.Find).First(f => f.Friends.Contains(W.Me.Uid));
            int b = OpenTo(W, friend);
            Assert.Equal(0, (int)Tests.Raid.RaidJobTests.Post(_game, friend, "userweapon/attack/", ("puid", W.Me.Uid), ("type", 2), ("id", b + 1))["ret"]);
            Assert.Equal(0.5f, W.Me.Hp[b]);
            Assert.Contains(W.Me.Raids, r => r.Uid == friend.Uid && r.Type == "attack");
            Assert.True(_game.RunUntil(() => Object.FindObjectOfType<UIInform>() != null, 10));
            Assert.Equal(0.5f, Global.islandData.buildingHps[b]);
            _game.Click(Object.FindObjectOfType<UIInform>().name + "/confirmButton");
            Assert.True(_game.RunUntil(() => Object.FindObjectOfType<UIInform>() == null, 10));
        }

        // The notice board fetched at login (notice/get/) is shown by NoticeCoordinator once the game has started, then emptied.
        [Fact]
        public void NoticeBoardShowsTheServersNotices()
        {
            var notice = new Notice { Title = "Island festival", Desc = "Double coins\n/n\nall weekend", Img = "festival.png" };
            lock (W)
                W.Notices.Add(notice);
            UINoticeBoard.CheckPreinitialize();
            _game.Run(2);
            bool done = false;
            CoroutineProxy.Start(Show(() => done = true));
            Assert.True(_game.RunUntil(() => Object.FindObjectsOfType<UINoticeBoardItem>().Any(i => i.GetComponentsInChildren<Text>(true).Any(t => t.text == "Island festival")), 10));
            lock (W)
                W.Notices.Remove(notice);
            _game.Click("UINoticeBoard(Clone)/Close");
            Assert.True(_game.RunUntil(() => done, 10));
        }

        private static System.Collections.IEnumerator Show(System.Action done)
        {
            yield return CSharpSingleton<NoticeCoordinator>.Instance.ShowNoticeByOrderOnGameStart();
            done();
        }

        // A guest has no platform friends to tell: the quiet message after a steal (StealController) is refused at once
        // and nothing is reported.
        [Fact]
        public void GuestQuietMessageIsRefused()
        {
            Assert.True(Global.isGuest);
            FriendShareResult result = null;
            int reports = W.Reports.Count;
            CSharpSingleton<QuietMgr>.Instance.SendQuiet("Steal", W.Me.Friends[0].ToString(), r => result = r, null);
            _game.Run(1);
            Assert.NotNull(result);
            Assert.False(result.IsSucc);
            Assert.DoesNotContain(W.Reports.Skip(reports), r => r.Route == "report/share");
        }
    

        // The player's island lies open to the friend's raid: a standing building at full health, no shield, no guard; the friend may
        // fire. The building's index.
        internal static int OpenTo(World W, Player friend)
        {
            lock (W)
            {
                int b = System.Math.Max(0, System.Array.FindIndex(W.Me.Buildings, l => l > 0));
                W.Me.Buildings[b] = System.Math.Max(1, W.Me.Buildings[b]);
                W.Me.Hp[b] = 1;
                W.Me.Shields = 0;
                W.Me.MiniProtected.Clear();
                foreach (Player guard in W.Players.Where(g => g.Protecting == W.Me.Uid))
                    guard.Protecting = 0;
                friend.WheelStatus = "fire";
                return b;
            }
        }
    }
}
