using System.Linq;
using System.Text;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Tests.Chat
{
    // Job 40: chat over the chat socket, as the chat foot's send button calls MyChatMgr.
    [Collection("game")]
    public class ChatTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public ChatTests(GameFixture game)
        {
            _game = game;
            Assert.True(_game.RunUntil(() => MyChatMgr.Instance != null && MyChatMgr.Instance.IsJoinRoomSucc(MyChatMgr.RoomType.Global), 30));
        }

        private bool RoomHas(string text)
        {
            lock (W)
                return W.ImRooms[MyChatMgr.Instance.GetRoomId(MyChatMgr.RoomType.Global)].History.Any(m => Encoding.UTF8.GetString(m.Content) == text);
        }

        // Job 40 by clicks: the chat tip over the main screen (a Horn.Guide line or the last line said) opens the world chat; the horn
        // tip confirmed, a typed line sent uses a horn, reaches the world room's history, comes back into the list and then into the tip.
        [Fact]
        public void WorldChatFromTheChatTip()
        {
            const string Tip = "UI_ChatTip(Clone)/Tip";
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing, 60));
            long horns = W.Me.Get("speaker");
            Assert.True(horns > 0);
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            Assert.True(_game.RunUntil(() => _game.Find(Tip)?.activeInHierarchy == true && _game.Find(Tip + "/Msg/Cur").GetComponent<Text>().text != "", 10));
            _game.Click(Tip);
            Assert.True(_game.RunUntil(() => _game.Find("UI_SpeakerTip(Clone)/Confirm") != null, 5));
            _game.Click("UI_SpeakerTip(Clone)/Confirm");
            _game.Type("UI_ChatCenter(Clone)/_chatFoot/chatInput", "hello islands");
            _game.Click("UI_ChatCenter(Clone)/_chatFoot/_btnEnter");
            Assert.True(_game.RunUntil(() => RoomHas("hello islands"), 10));
            Assert.Equal(horns - 1, W.Me.Get("speaker"));
            Assert.Equal(horns - 1, Global.userData.Speaker.Value);
            Assert.True(_game.RunUntil(() => Shown("hello islands"), 5));
            _game.Click("UI_ChatCenter(Clone)/_btnClose");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.ChatCenter), 5));
            Assert.True(_game.RunUntil(() => _game.Find(Tip + "/Msg/Cur").GetComponent<Text>().text.EndsWith(":hello islands"), 15));
        }

        private bool Shown(string text)
        {
            return _game.Find("UI_ChatCenter(Clone)/Chat/List").GetComponentsInChildren<Text>().Any(t => t.text == text);
        }

        // UseSpeaker's failure branches: a speaking ban (126050) and an empty horn stock keep the line out of the room.
        [Fact]
        public void NoHornNoWorldLine()
        {
            lock (W)
            {
                W.Me.SpeakBanUntil = World.Now + 600;
                W.Me.SpeakBanReason = "spam";
            }
            long horns = W.Me.Get("speaker");
            MyChatMgr.Instance.SendMessageGlobal("banned line");
            _game.Run(3);
            Assert.False(RoomHas("banned line"));
            Assert.Equal(horns, W.Me.Get("speaker"));
            lock (W)
            {
                W.Me.SpeakBanUntil = 0;
                W.Me.Props["speaker"] = 0;
            }
            MyChatMgr.Instance.SendMessageGlobal("silent line");
            _game.Run(3);
            Assert.False(RoomHas("silent line"));
            lock (W)
                W.Me.Props["speaker"] = horns;
            Global.userData.Speaker.Value = horns;
        }

        // A private line to a friend who is away is kept for him; one to a player who is no friend is not sent.
        [Fact]
        public void PrivateChatReachesOnlyFriends()
        {
            Assert.True(_game.RunUntil(() => MonoSingleton<FriendMgr>.Instance.IsFriendDataBack, 20));
            int friend = W.Me.Friends[0];
            MyChatMgr.Instance.SendMessagePersonal("see you on my island", friend);
            Assert.True(_game.RunUntil(() => { lock (W) return W.ImInbox.TryGetValue(friend, out var kept) && kept.Any(m => Encoding.UTF8.GetString(m.Content) == "see you on my island"); }, 10));
            Assert.True(_game.RunUntil(() => MyChatMgr.Instance.GetPersonalChatList(friend).Any(m => m.msg == "see you on my island"), 5));
            int stranger = W.Players.Select(p => p.Uid).Max() + 1;
            MyChatMgr.Instance.SendMessagePersonal("hi stranger", stranger);
            _game.Run(2);
            lock (W)
                Assert.False(W.ImInbox.ContainsKey(stranger));
        }
    }
}
