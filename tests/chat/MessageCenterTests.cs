/*
 * Exercises the in-game message center against the test server: each test drives the UI by clicks
 * or starts MessageCenterMgr coroutines directly, then checks both the client manager's lists and
 * the player's server record in W. Refresh and OpenTab both press the side menu's news button and
 * wait until the manager has its data and no request is running; Refresh closes the window again,
 * while OpenTab leaves it open on a tab. TakeReward turns the GetReward coroutine's callback into
 * a plain return value. Tests in the "game" collection share one fixture, and server state is
 * changed under lock (W).
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine.UI;
using Xunit;

namespace Tests.Chat
{
    // The message center as the side menu's news button (MessageCenterMgr.ShowByClick) and its mail and message items use it.
    [Collection("game")]
    public class MessageCenterTests
    {
        private readonly GameFixture _game;
        /// <summary>
        /// The server's world, read directly for the player's mails, money and messages; each
        /// change to it here is made inside lock (W).
        /// </summary>
        private World W { get { return _game.Server.World; } }
        /// <summary>
        /// Looked up from the singleton on each access.
        /// </summary>
        private MessageCenterMgr Mgr { get { return MonoSingleton<MessageCenterMgr>.Instance; } }

        public MessageCenterTests(GameFixture game)
        {
            _game = game;
            // The test waits for the server to report the player online; if that wait fails, the
            // test fails at construction.
            Assert.True(_game.RunUntil(() => _game.Server.Online(W.Me), 30));
        }

        // The side menu's news button, then the window is closed again.
        private void Refresh()
        {
            Assert.True(_game.RunUntil(() => !Mgr.IsRequestingData && Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            // Switch is clicked only while HasPopup is false; the news button is clicked in either
            // case.
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Normal/news/Info");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter), 5));
            // Refresh waits until the data is back and no request is running, so the manager's
            // lists are current when Refresh returns.
            Assert.True(_game.RunUntil(() => Mgr.IsDataBack && !Mgr.IsRequestingData, 10));
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter);
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter), 5));
        }

        /// <summary>
        /// Runs GetReward as a coroutine and returns the flag it reports; the result stays null
        /// until the callback runs, which is what the wait polls for.
        /// </summary>
        private bool TakeReward(int id)
        {
            bool? result = null;
            CoroutineProxy.Start(Mgr.GetReward(id, ok => result = ok));
            Assert.True(_game.RunUntil(() => result != null, 10));
            // If no answer arrives, the assert above fails before .Value is read.
            return result.Value;
        }

        // By clicks: the side menu's news button, the mail tab, the Welcome mail's row opened and its gift taken.
        [Fact]
        public void WelcomeMailIsListedAndItsGiftTaken()
        {
            const string Win = "UIMessageCenter(Clone)/Container/Context/";
            Assert.True(_game.RunUntil(() => !Mgr.IsRequestingData && Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            OpenTab("Mail");
            // Single requires exactly one mail titled Welcome in the client list.
            MailData mail = Mgr.mailDataList.Single(m => m.title == "Welcome");
            // Rows are named by 1-based position, so the mail at list index 0 is row
            // ".../Content/1".
            string row = Win + "BodyMask/Body/Mail/Content/" + (Mgr.mailDataList.IndexOf(mail) + 1);
            Assert.True(_game.RunUntil(() => _game.Find(row + "/Cover/Title")?.GetComponent<Text>().text == "Welcome", 5));
            // The first reward shows "x10K", which the money check below expects as 10000.
            Assert.Equal("x10K", _game.Find(row + "/Detail/RewardRoot/Rewards/1/_numText").GetComponent<Text>().text);
            long money = W.Me.Money, horns = W.Me.Get("speaker");
            _game.Click(row + "/Cover");
            _game.Click(row + "/Detail/RewardRoot/GetReward");
            _game.CloseReward();
            // Taking the gift drops the mail from the client list, while the server keeps it
            // marked Rewarded.
            Assert.DoesNotContain(mail, Mgr.mailDataList);
            Assert.True(W.Me.Mails.Single(m => m.Id == mail.id).Rewarded);
            Assert.Equal(money + 10000, W.Me.Money);
            Assert.Equal(horns + 2, W.Me.Get("speaker"));
            // Close is clicked only if the window is still showing after the reward popup.
            if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter))
                _game.Click(Win + "BodyMask/Body/Footer/Close");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter), 5));
        }

        // By clicks: a friend's client attacks the player's island and steals from him (posted as that client would); the news
        // button's message tab lists both, newest first, with what happened and the wanted button on each.
        [Fact]
        public void RaidsByAFriendAreListedInTheMessageTab()
        {
            const string Win = "UIMessageCenter(Clone)/Container/Context/";
            Assert.True(_game.RunUntil(() => !Mgr.IsRequestingData && Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            Player friend = W.Me.Friends.Select(W.Find).First(f => f.Friends.Contains(W.Me.Uid));
            // The attack names the building as b + 1; the notice test checks Hp[b] after the same
            // post, so the route's id is one more than the index.
            int b = NoticeTests.OpenTo(W, friend);
            lock (W)
                friend.WantedUntil = 0;
            // A ret of 0 means the server accepted the post.
            Assert.Equal(0, (int)Tests.Raid.RaidJobTests.Post(_game, friend, "userweapon/attack/", ("puid", W.Me.Uid), ("type", 2), ("id", b + 1))["ret"]);
            lock (W)
            {
                W.Me.PoliceTimes = 0;
                friend.WheelStatus = "steal";
                // Every entry is the player, so the steal posted with id 0 lands on him.
                friend.StealTargets = new[] { W.Me.Uid, W.Me.Uid, W.Me.Uid };
            }
            long money = W.Me.Money;
            Assert.Equal(0, (int)Tests.Raid.RaidJobTests.Post(_game, friend, "userweapon/steal/", ("id", 0))["ret"]);
            // The amount is taken from the drop in money: 5000 before and 4200 after gives 800,
            // which must then appear in the message text.
            long stolen = money - W.Me.Money;
            // The raids' news pops up as it comes; each is closed by its button.
            while (_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIInform>() != null, 3))
            {
                _game.Click(UnityEngine.Object.FindObjectOfType<UIInform>().confirmButton.gameObject);
                _game.Run(1);
            }
            _game.CloseWindows();

            OpenTab("Message");
            string rows = Win + "BodyMask/Body/Message/Content/";
            // Row 1 is the newest raid, the steal, and row 2 is the attack; each space of the
            // expected text is a no-break space (U+00A0), matching the shown label.
            Assert.True(_game.RunUntil(() => _game.Find(rows + "1/Container/LeftContent/Content/Msg")?.GetComponent<Text>().text == ("Your friend stole " + stolen + " coins from you").Replace(" ", "\u00A0"), 5));
            Assert.Equal("Your friend damaged one of your buildings".Replace(" ", "\u00A0"), _game.Find(rows + "2/Container/LeftContent/Content/Msg").GetComponent<Text>().text);
            Assert.StartsWith(friend.Name, _game.Find(rows + "1/Container/LeftContent/Content/Name").GetComponent<Text>().text);
            Assert.True(_game.Find(rows + "1/Container/WantedButton").activeSelf);
            _game.Click(Win + "BodyMask/Body/Footer/Close");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter), 5));
        }

        // A mail sent while online is counted at once (NewMessage 800); its reading is reported when the window closes;
        // a reward is paid once; a deleted mail is gone.
        [Fact]
        public void MailsAreReadPaidOnceAndDeleted()
        {
            // Baseline for the push count: two mails sent while online must raise it by two before
            // any refresh.
            int handle = Mgr.canHandleMailCount;
            Mail letter, gift;
            lock (W)
            {
                letter = _game.Server.SendMail(W.Me, "Letter", "", "Just a letter");
                gift = _game.Server.SendMail(W.Me, "Gift", "", "", ("money", 111));
            }
            Assert.True(_game.RunUntil(() => Mgr.canHandleMailCount == handle + 2, 10));
            Refresh();
            // ShowByClick(false) opens the window without the menu clicks.
            CoroutineProxy.Start(Mgr.ShowByClick(false));
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter), 5));
            // Marks the letter read only on the client; closing the window must report it, which
            // the server shows by letter.Read, and the set is then emptied.
            Mgr.readMailIdSet.Add(letter.Id);
            _game.Run(1);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIMessageCenter);
            Assert.True(_game.RunUntil(() => letter.Read && Mgr.readMailIdSet.Count == 0, 10));

            long money = W.Me.Money;
            // The first take pays and the second is refused, so money rises by 111 only once.
            Assert.True(TakeReward(gift.Id));
            Assert.False(TakeReward(gift.Id));
            Assert.Equal(money + 111, W.Me.Money);

            MailData mail = Mgr.mailDataList.Single(m => m.id == letter.Id);
            // Deletion is checked on the client list first, then on the server's mails.
            CoroutineProxy.Start(Mgr.DeleteMail(mail));
            Assert.True(_game.RunUntil(() => !Mgr.mailDataList.Contains(mail), 10));
            Assert.DoesNotContain(W.Me.Mails, m => m.Id == letter.Id);
            // Closes the reward popup left by the gift taken above.
            _game.CloseReward();
        }

        // "Get all" when every listed mail's gift was taken: the list carries no gift, so the game says so (UI.msg.Tips.NoMailCanGet)
        // without asking the server.
        [Fact]
        public void GetAllWithNoGiftLeftSaysSo()
        {
            const string Win = "UIMessageCenter(Clone)/Container/Context/";
            List<Mail> kept;
            Mail taken;
            lock (W)
            {
                // The player's mails are set aside and cleared, so the list holds only the old
                // gift; they are put back at the end.
                kept = W.Me.Mails.ToList();
                W.Me.Mails.Clear();
                taken = _game.Server.SendMail(W.Me, "Old gift", "", "", ("money", 5));
                // Both flags are set, so the listed mail carries no reward to take.
                taken.Rewarded = taken.Read = true;
            }
            Assert.True(_game.RunUntil(() => !Mgr.IsRequestingData && Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 30));
            OpenTab("Mail");
            // Single also checks that exactly one mail is listed.
            Assert.Equal(0, Mgr.mailDataList.Single().rewardData.RewardCount);
            _game.Click(Win + "BodyMask/Body/Mail/GetAll");
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text == "No mail has a gift to take"), 5));
            // No request was started, since the refusal is decided in the client.
            Assert.False(Mgr.IsRequestingData);
            _game.Click(Win + "BodyMask/Body/Footer/Close");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIMessageCenter), 5));
            lock (W)
            {
                W.Me.Mails.Remove(taken);
                W.Me.Mails.AddRange(kept);
            }
        }

        // A reward message is announced (NewMessage) and paid by its handle button (an invite's through userinvite/eachReward/),
        // an Ask is answered by msgcenter/report; a report without a reward is refused.
        [Fact]
        public void RewardMessagesAreHandledOnce()
        {
            // Baseline for the reward count; the wait below asks for at least three more among the
            // four messages added.
            int count = Mgr.systemRewardCount;
            var spec = new pb.MessageCenterMessageItemSystemReward();
            // The same 500 money is passed to the server, so the paid amount matches what the
            // message lists.
            spec.reward.Add(new pb.CommonRewardItem { type = "money", num = 500 });
            CenterMessage gift, ask, steal, invite;
            lock (W)
            {
                // Uses the first two friends, so the player needs at least two.
                Player thief = W.Find(W.Me.Friends[0]);
                invite = _game.Server.AddMessage(W.Me, MessageDataType.InviteReward, W.Find(W.Me.Friends[1]), null, new[] { ("money", 300L) });
                steal = _game.Server.AddMessage(W.Me, MessageDataType.Steal, thief, new pb.MessageCenterMessageItemSteal { stealMoney = 100 });
                gift = _game.Server.AddMessage(W.Me, MessageDataType.SystemReward1, null, spec, new[] { ("money", 500L) });
                ask = _game.Server.AddMessage(W.Me, MessageDataType.Ask, null, new pb.MessageCenterMessageItemAsk { askUrl = "survey" });
            }
            Assert.True(_game.RunUntil(() => Mgr.systemRewardCount >= count + 3, 10));
            Refresh();
            MessageData data = Mgr.messageDataList.Single(m => m.id == gift.Id);
            Assert.IsType<MessageData_SystemReward1>(data);
            Assert.True(data.IsShowHandleButton());
            Assert.IsType<MessageData_Steal>(Mgr.messageDataList.Single(m => m.id == steal.Id));

            long money = W.Me.Money;
            bool? paid = null;
            // The callback sets paid; null means the server has not answered yet.
            data.OnClickHandleButton(ok => paid = ok);
            Assert.True(_game.RunUntil(() => paid != null, 10));
            Assert.True(paid);
            Assert.Equal(money + 500, W.Me.Money);
            // A paid message is removed from the player's server messages.
            Assert.DoesNotContain(gift, W.Me.CenterMessages);
            // A steal message carries no reward, so taking one is refused.
            Assert.False(TakeReward(steal.Id));

            paid = null;
            Mgr.messageDataList.Single(m => m.id == invite.Id).OnClickHandleButton(ok => paid = ok);
            Assert.True(_game.RunUntil(() => paid != null, 10));
            Assert.True(paid);
            // 800 is the 500 gift plus the 300 invite reward.
            Assert.Equal(money + 800, W.Me.Money);
            Assert.Equal(1, W.Me.InviteRewardTimes);

            bool answered = false;
            // Ask reports the answer through msgcenter/report; the callback sets answered, and the
            // message is then gone from the server.
            CoroutineProxy.Start(Mgr.Ask(ask.Id, () => answered = true));
            Assert.True(_game.RunUntil(() => answered, 10));
            Assert.DoesNotContain(ask, W.Me.CenterMessages);
            // Two CloseReward calls follow the two payments above.
            _game.CloseReward();
            _game.CloseReward();
        }

        // The message center from the side menu, once its data is back, on the tab named.
        private void OpenTab(string tab)
        {
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Normal/news/Info");
            // The tab is clicked only after the data is back, so its list is already filled.
            Assert.True(_game.RunUntil(() => Mgr.IsDataBack && !Mgr.IsRequestingData, 10));
            _game.Click("UIMessageCenter(Clone)/Container/Context/Head/TabGroup/" + tab);
        }
    }
}
