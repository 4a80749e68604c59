using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Chat
{
    // Jobs 42 and 43: notices while online, the notice board after login, quiet messages to friends.
    [Collection("game")]
    public class NoticeTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public NoticeTests(GameFixture game)
        {
            _game = game;
        }

        // Job 42: a friend steals while the player is online: the game socket's UserSteal (as the raid routes send it)
        // sets his coins and pops the UIInform notice, which its confirm button hides.
        [Fact]
        public void StolenWhileOnlinePopsTheNotice()
        {
            Assert.True(_game.RunUntil(() => _game.Server.Online(W.Me) && Global.gameStatus == GameStatus.Playing, 60));
            Player thief = W.Find(W.Me.Friends[1]);
            long before, stolen = 1234;
            lock (W)
            {
                before = W.Me.Money;
                W.Me.Money -= stolen;
                thief.Money += stolen;
            }
            Assert.True(_game.Server.Push(W.Me, new JsonObject { ["msgType"] = "UserSteal", ["uid"] = thief.Uid, ["name"] = thief.Name, ["stealMoney"] = stolen, ["totalMoney"] = before, ["friSrc"] = 1 }));
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value == before - stolen, 10));
            Assert.True(_game.RunUntil(() => Object.FindObjectOfType<UIInform>() != null, 10));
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
            _game.Click("UINoticeBoard(Clone)/_closeBtn");
            Assert.True(_game.RunUntil(() => done, 10));
        }

        private static System.Collections.IEnumerator Show(System.Action done)
        {
            yield return CSharpSingleton<NoticeCoordinator>.Instance.ShowNoticeByOrderOnGameStart();
            done();
        }

        // Job 43: a guest has no platform friends to tell: the quiet message after a steal (StealController) is refused at once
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
    }
}
