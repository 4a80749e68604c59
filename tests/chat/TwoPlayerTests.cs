using System.Linq;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Tests.Chat
{
    // With a second player: a new guest on another device says his lines to the player.
    [Collection("game")]
    public class TwoPlayerTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public TwoPlayerTests(GameFixture game)
        {
            _game = game;
            Assert.True(_game.RunUntil(() => MyChatMgr.Instance != null && MyChatMgr.Instance.IsJoinRoomSucc(MyChatMgr.RoomType.Global), 30));
        }

        // The second player's line in the world chat, typed into his chat center, is listed in the player's; made friends by
        // their searches, his line typed into the private chat with the player is listed in the player's private chat with him,
        // opened from his row on the friends window's chat tab.
        [Fact]
        public void ASecondPlayersLinesReachThePlayer()
        {
            const string Win = "UI_ChatCenter(Clone)/";
            using var b = new SecondPlayer(_game);
            Player bob = W.Find(b.SignInAsNewGuest());
            b.Tap("UI_ChatTip(Clone)/Tip");
            b.WaitFor(Win + "_chatFoot/chatInput");
            if (SecondPlayer.Line(b.Show(), "UI_SpeakerTip(Clone)/Confirm") != null)
                b.Do("click UI_SpeakerTip(Clone)/Confirm", "wait 1");
            b.Do("type " + Win + "_chatFoot/chatInput ahoy from the new island", "click " + Win + "_chatFoot/_btnEnter", "wait 2");

            ChatTests.OpenChatPastTheHornTip(_game);
            Assert.True(_game.RunUntil(() => ChatTests.Listed(_game, Win, "Other(Clone)", "ahoy from the new island"), 30));
            _game.Click(Win + "_btnClose");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.ChatCenter), 5));

            // Friends, then his private line.
            const string Friends = "UI_MyFriends(Clone)/";
            b.BecomeFriends();
            b.Tap("UI_FriendsEnter(Clone)/_btnEnter");
            b.Tap(Friends + "Tabs/InGame");
            b.Tap(Friends + "InGame/List/Friend(Clone)/_headClick");
            b.Tap("HeadMoreOption(Clone)/Options/common");
            b.WaitFor("UI_PrivateChat(Clone)/_chatFoot/chatInput");
            b.Do("type UI_PrivateChat(Clone)/_chatFoot/chatInput come and see my island", "click UI_PrivateChat(Clone)/_chatFoot/_btnEnter", "wait 2");

            const string Chat = "UI_PrivateChat(Clone)/";
            // The friends window's chat tab lists him first (the newest), with his line and the new mark; his row opens the chat.
            _game.Click("UI_FriendsEnter(Clone)/_btnEnter");
            Assert.True(_game.RunUntil(() => _game.Find(Friends + "Tabs/Chat") != null, 5));
            _game.Click(Friends + "Tabs/Chat");
            UnityEngine.Transform row = null;
            Assert.True(_game.RunUntil(() => (row = _game.Find(Friends + "Chat/List").transform.Cast<UnityEngine.Transform>().FirstOrDefault()) != null
                && row.Find("_lastMsg").GetComponent<Text>().text == "come and see my island".ShortenNick(13), 30));
            Assert.StartsWith(bob.Name.ShortenNick(6) + "<", row.Find("_nick").GetComponent<Text>().text);
            Assert.True(row.Find("_notice").gameObject.activeSelf);
            _game.Click(row.Find("Bg").gameObject);
            Assert.True(_game.RunUntil(() => _game.Find(Chat + "_nick")?.GetComponent<Text>().text == bob.Name && ChatTests.Listed(_game, Chat, "Other(Clone)", "come and see my island"), 10));
            Assert.False(row.Find("_notice").gameObject.activeSelf);
            _game.Click(Chat + "_btnClose");
            _game.Click(Friends + "Close");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.PrivateChat) && _game.Find(Friends + "Close") == null, 5));
        }

        // With a second player: friends, they trade energy gifts; the guest's spin lands on a steal and he taps the first player's
        // island (the richest) in the steal select; the first player, online, sees the notice of the theft pop up, naming his friend and
        // the coins, and his coins go down by them; its button closes it.
        [Fact]
        public void ASecondPlayersStealPopsTheNotice()
        {
            long money = W.Me.Money;
            using var b = new SecondPlayer(_game);
            try
            {
                Player guest = W.Find(b.SignInAsNewGuest());
                b.BecomeFriends();
                b.TradeEnergyGifts();
                _game.CloseWindows();
                lock (W)
                {
                    W.Me.Money = W.Others(W.Me).Max(o => o.Money) + 100000;
                    guest.NextSegment = 5;
                }
                long rich = W.Me.Money;
                b.Tap("Wheel/buttonContainer/WheelButton");
                b.WaitFor("StealSelect/Island0/button");
                b.Do("wait 3");
                b.Tap("StealSelect/Island" + System.Array.IndexOf(guest.StealTargets, W.Me.Uid));
                UIInform inform = null;
                Assert.True(_game.RunUntil(() => (inform = UnityEngine.Object.FindObjectOfType<UIInform>()) != null, 30), "no notice of the steal");
                GameServer.Raid steal = W.Me.Raids.Last(r => r.Uid == guest.Uid && r.Type == "steal");
                Assert.Equal("Your friend " + guest.Name.ShortenNick(6) + " stole $" + Utils.FormatNum(steal.Money) + " from you!", string.Concat(inform.content.GetComponentsInChildren<Text>().Select(t => t.text)));
                Assert.Equal(rich - steal.Money, Global.userData.Money.Value);
                _game.Run(1);
                _game.Click(inform.name + "/confirmButton");
                Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIInform>() == null, 10));
                b.Tap("ConfirmPanel(Clone)/confirmButton");
            }
            finally
            {
                lock (W)
                    W.Me.Money = money;
                Global.userData.Money.Value = money;
                _game.CloseWindows();
            }
        }
    }
}
