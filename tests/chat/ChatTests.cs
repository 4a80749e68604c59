using System.Linq;
using System.Text;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Tests.Chat
{
    // Chat over the chat socket, as the chat foot's send button calls MyChatMgr.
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

        // By clicks: the chat tip over the main screen (a Horn.Guide line or the last line said) opens the world chat; the horn
        // tip (shown until the player confirms it) closed by its button, a typed line sent uses a horn, reaches the world room's
        // history, comes back into the list and then into the tip.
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
            bool hornTip = MyChatMgr.Instance.canShowSpeakerTip;
            OpenChatFromTip(_game);
            if (hornTip)
            {
                Assert.True(_game.RunUntil(() => _game.Find("UI_SpeakerTip(Clone)/Confirm")?.activeInHierarchy == true, 5));
                _game.Click("UI_SpeakerTip(Clone)/Confirm");
                Assert.True(_game.RunUntil(() => _game.Find("UI_SpeakerTip(Clone)")?.activeSelf != true, 5));
            }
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

        // By clicks, out of horns: the player says lines until his horns are spent; the next line opens the horn's quick-buy
        // (its description, count and price in diamonds), whose buy button trades diamonds for horns; the line typed again is said.
        [Fact]
        public void AHornIsBoughtFromTheChat()
        {
            const string Win = "UI_ChatCenter(Clone)/", Buy = "QuickBuyProp(Clone)/";
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && PaymentData.IsDataBack("official"), 60));
            long horns = W.Me.Get("speaker");
            int diamonds = W.Me.Diamonds, price = int.Parse(PaymentData.GetPropItem("speaker").price);
            lock (W)
                W.Me.Diamonds = System.Math.Max(diamonds, price);
            Global.userData.Diamond.Value = W.Me.Diamonds;
            OpenChatPastTheHornTip(_game);
            for (long left = horns; left > 0; left--)
            {
                _game.Type(Win + "_chatFoot/chatInput", "line " + left);
                _game.Click(Win + "_chatFoot/_btnEnter");
                Assert.True(_game.RunUntil(() => _game.Find(Win + "_chatFoot/_speakerNum").GetComponent<Text>().text == (left - 1).ToString(), 10));
            }
            _game.Type(Win + "_chatFoot/chatInput", "a bought horn");
            _game.Click(Win + "_chatFoot/_btnEnter");
            Assert.True(_game.RunUntil(() => QuickBuyProp.Active && GameStateMgr.Instance.InputEnabled.Value && _game.Find(Buy + "price").GetComponent<Text>().text == price.ToString(), 10));
            Assert.Equal("A horn lets you speak to every island in the world chat.", _game.Find(Buy + "content").GetComponent<Text>().text);
            Assert.False(RoomHas("a bought horn"));
            _game.Click(Buy + "buyButton");
            _game.CloseReward();
            Assert.True(_game.RunUntil(() => !QuickBuyProp.Active && _game.Find(Win + "_chatFoot/_speakerNum").GetComponent<Text>().text == "5", 10));
            Assert.Equal(W.Me.Diamonds, Global.userData.Diamond.Value);
            Assert.Equal(System.Math.Max(diamonds, price) - price, W.Me.Diamonds);
            _game.Type(Win + "_chatFoot/chatInput", "a bought horn");
            _game.Click(Win + "_chatFoot/_btnEnter");
            Assert.True(_game.RunUntil(() => RoomHas("a bought horn") && Shown("a bought horn"), 10));
            Assert.Equal(4, W.Me.Get("speaker"));
            _game.Click(Win + "_btnClose");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.ChatCenter), 5));
            lock (W)
            {
                W.Me.Props["speaker"] = horns;
                W.Me.Diamonds = diamonds;
            }
            Global.userData.Speaker.Value = horns;
            Global.userData.Diamond.Value = diamonds;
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

        // By clicks: the friends list's in-game tab, a friend's head, its chat option; a typed line sent is kept for the friend
        // (away) and listed; the friend's answer comes as a push. A line to a player who is no friend is not sent.
        [Fact]
        public void PrivateChatWithAFriend()
        {
            const string Win = "UI_PrivateChat(Clone)/";
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && MonoSingleton<FriendMgr>.Instance.IsFriendDataBack, 60));
            Player friend = W.Me.Friends.Select(W.Find).First(f => f.Friends.Contains(W.Me.Uid));
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            Assert.True(_game.RunUntil(() => _game.Find("UI_FriendsEnter(Clone)/_btnEnter")?.activeInHierarchy == true, 10));
            _game.Click("UI_FriendsEnter(Clone)/_btnEnter");
            Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/Tabs/InGame") != null, 5));
            _game.Click("UI_MyFriends(Clone)/Tabs/InGame");
            UnityEngine.Transform row = null;
            Assert.True(_game.RunUntil(() => (row = _game.Find("UI_MyFriends(Clone)/InGame/List").transform.Cast<UnityEngine.Transform>()
                .FirstOrDefault(r => r.name == "Friend(Clone)" && r.Find("_rectNick").GetComponent<Text>().text.StartsWith(friend.Name.ShortenNick(4) + "<"))) != null, 10));
            _game.Click(row.Find("_headClick").gameObject);
            Assert.True(_game.RunUntil(() => _game.Find("HeadMoreOption(Clone)/Options/common") != null, 5));
            // A tap while the option grows leaves it on the back key's list: the player taps it once it is open.
            _game.Run(1);
            _game.Click("HeadMoreOption(Clone)/Options/common");
            Assert.True(_game.RunUntil(() => _game.Find(Win + "_nick")?.GetComponent<Text>().text == friend.Name, 5));
            _game.Type(Win + "_chatFoot/chatInput", "see you on my island");
            _game.Click(Win + "_chatFoot/_btnEnter");
            Assert.True(_game.RunUntil(() => { lock (W) return W.ImInbox.TryGetValue(friend.Uid, out var kept) && kept.Any(m => Encoding.UTF8.GetString(m.Content) == "see you on my island"); }, 10));
            Assert.True(_game.RunUntil(() => Listed(_game, Win, "Mine(Clone)", "see you on my island"), 5));
            _game.Click(Win + "_btnClose");
            _game.Click("UI_MyFriends(Clone)/Close");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.PrivateChat) && _game.Find("UI_MyFriends(Clone)/Close") == null, 5));
            // The answer pops up over the friend's head on the main screen; its bubble opens the chat again, with both lines.
            Assert.True(_game.Server.ImSay(friend, pb.FORWARD_TYPE.FORWARD_TYPE_USER, W.Me.Uid.ToString(), "on my way"));
            UIFriendsEnterHead head = null;
            Assert.True(_game.RunUntil(() => (head = UnityEngine.Object.FindObjectsOfType<UIFriendsEnterHead>().FirstOrDefault(h => h.Uid == friend.Uid && h.transform.Find("_btnChat").gameObject.activeSelf)) != null, 10));
            Assert.Equal("on my wa..", head.transform.Find("_btnChat").GetComponentInChildren<Text>().text);
            _game.Click(head.transform.Find("_btnChat").gameObject);
            Assert.True(_game.RunUntil(() => Listed(_game, Win, "Other(Clone)", "on my way") && Listed(_game, Win, "Mine(Clone)", "see you on my island"), 10));
            _game.Click(Win + "_btnClose");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.PrivateChat), 5));

            int stranger = W.Players.Select(p => p.Uid).Max() + 1;
            MyChatMgr.Instance.SendMessagePersonal("hi stranger", stranger);
            _game.Run(2);
            lock (W)
                Assert.False(W.ImInbox.ContainsKey(stranger));
        }

        // Union chat: the chat center's union tab (shown while the family function is open) lists the union room: a mate's
        // line and his dungeon-help message come as pushes, the latter as its special item. A guest gets no chat foot there (UIChatCenter).
        [Fact]
        public void UnionChatListsAMatesLineAndHelpMessage()
        {
            const string Win = "UI_ChatCenter(Clone)/";
            bool founding = CSharpSingleton<UnionData>.Instance.UnionId == 0;
            Tests.Union.UnionTests.EnsureOwnUnion(_game);
            Assert.True(_game.RunUntil(() => MyChatMgr.Instance.IsJoinRoomSucc(MyChatMgr.RoomType.Union) && (!founding || UnionManager.Instance.IsUnionPanel), 10));
            GameServer.Union union = W.Unions.Single(u => u.Id == CSharpSingleton<UnionData>.Instance.UnionId);
            Player mate = W.Players.First(p => p != W.Me && W.Unions.All(u => !u.Members.ContainsKey(p.Uid)));
            lock (W)
            {
                union.Members[mate.Uid] = 4;
                W.ImRoom(union.Id.ToString()).Members.Add(mate.Uid);
            }
            if (founding)
            {
                // The panel is closed once it has settled (the camera off behind it), as its opening ends by turning it off.
                Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.DisableCamera, 10));
                _game.Click("UI_UnionPanel(Clone)/_CloseBtn");
                Assert.True(_game.RunUntil(() => !UnionManager.Instance.IsUnionPanel && Global.Camera.Status == CameraStatus.Play, 10));
            }
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            bool hornTip = MyChatMgr.Instance.canShowSpeakerTip;
            OpenChatFromTip(_game);
            Assert.True(_game.RunUntil(() => _game.Find(Win + "Tabs/Union")?.activeSelf == true, 5));
            if (hornTip)
            {
                Assert.True(_game.RunUntil(() => _game.Find("UI_SpeakerTip(Clone)/Confirm") != null, 5));
                _game.Click("UI_SpeakerTip(Clone)/Confirm");
            }
            _game.Click(Win + "Tabs/Union");
            Assert.True(_game.Find(Win + "_noUnionTip").activeSelf);
            Assert.False(_game.Find(Win + "_chatFoot").activeSelf);
            string room = MyChatMgr.Instance.GetRoomId(MyChatMgr.RoomType.Union);
            Assert.True(_game.Server.ImSay(mate, pb.FORWARD_TYPE.FORWARD_TYPE_ROOM, room, "ahoy mates"));
            var help = new System.Text.Json.Nodes.JsonObject { ["ExtraChatType"] = (int)ExtraChatType.DungeonHelp, ["dungeonId"] = "7", ["friendId"] = mate.Uid, ["remainHp"] = 50, ["totalHp"] = 100 };
            Assert.True(_game.Server.ImSay(mate, pb.FORWARD_TYPE.FORWARD_TYPE_ROOM, room, "Help me beat my dungeon boss!", help));
            Assert.True(_game.RunUntil(() => Listed(_game, Win, "Other(Clone)", "ahoy mates"), 10));
            Assert.True(_game.RunUntil(() => _game.Find(Win + "Chat/List/DungeonOther(Clone)/_desc")?.GetComponent<Text>().text == "Tap to help in the dungeon", 5));
            lock (W)
            {
                union.Members.Remove(mate.Uid);
                W.ImRoom(union.Id.ToString()).Members.Remove(mate.Uid);
            }
            _game.Click(Win + "_btnClose");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.ChatCenter), 5));
        }

        // The tip takes a tap only while it shows a line (not while it scrolls to the next): the player taps until the chat opens.
        internal static void OpenChatFromTip(GameFixture game)
        {
            Assert.True(game.RunUntil(() =>
            {
                if (!MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.ChatCenter) && game.Find("UI_ChatTip(Clone)/Tip")?.activeInHierarchy == true)
                    game.Click("UI_ChatTip(Clone)/Tip");
                return MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.ChatCenter);
            }, 15));
        }

        // The chat opened from the tip over a clear main screen; the horn's tip, shown the first time, is confirmed.
        internal static void OpenChatPastTheHornTip(GameFixture game)
        {
            game.CloseStartPopupsAsTheyCome();
            game.CloseWindows();
            bool hornTip = MyChatMgr.Instance.canShowSpeakerTip;
            OpenChatFromTip(game);
            if (hornTip)
            {
                Assert.True(game.RunUntil(() => game.Find("UI_SpeakerTip(Clone)/Confirm")?.activeInHierarchy == true, 5));
                game.Click("UI_SpeakerTip(Clone)/Confirm");
            }
        }

        internal static bool Listed(GameFixture game, string win, string item, string text)
        {
            return game.Find(win + "Chat/List").transform.Cast<UnityEngine.Transform>().Any(r => r.name == item && r.Find("_content")?.GetComponent<Text>().text == text);
        }
    }
}
