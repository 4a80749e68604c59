using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using Xunit;

namespace Tests.Social
{
    [Collection("game")]
    public class SocialTests
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }
        private Player Me { get { return W.Me; } }
        private FriendMgr Friends { get { return MonoSingleton<FriendMgr>.Instance; } }

        public SocialTests(GameFixture game)
        {
            _game = game;
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && Friends.IsFriendDataBack && FriendSendEnergyMgr.Instance != null && FriendSendEnergyMgr.Instance.isSpinsBack, 30));
        }

        // Another player's client posting a route (the server takes the player from _uid).
        private byte[] Post(Player p, string route, (string Key, object Value)[] form)
        {
            var fields = new Dictionary<string, string> { ["_uid"] = p.Uid.ToString() };
            foreach (var f in form)
                fields[f.Key] = f.Value.ToString();
            return Http.PostAsync(_game.Server.Root + route, new FormUrlEncodedContent(fields)).Result.Content.ReadAsByteArrayAsync().Result;
        }

        private JsonObject As(Player p, string route, params (string Key, object Value)[] form)
        {
            return JsonNode.Parse(Post(p, route, form)).AsObject();
        }

        private int HelpAs(Player p, params (string Key, object Value)[] form)
        {
            return ProtoBuf.Serializer.Deserialize<pb.FriendHelpRsp>(new System.IO.MemoryStream(Post(p, "friendHelp/help", form))).ret;
        }

        private Player Named(string name)
        {
            return W.Players.First(p => p.Name == name);
        }

        // The back key closes the window on top.
        private void Back()
        {
            UnityEngine.Input.PressKey(UnityEngine.KeyCode.Escape);
            _game.Run(1);
        }

        // The friends button beside the wheel opens the friends panel; its in-game tab lists the game's friends.
        private void OpenInGameFriends()
        {
            _game.CloseStartPopupsAsTheyCome();
            Assert.True(_game.RunUntil(() => _game.Find("UI_FriendsEnter(Clone)/_btnEnter") != null, 20));
            _game.Click("UI_FriendsEnter(Clone)/_btnEnter");
            Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/Tabs") != null, 10));
            _game.Click("UI_MyFriends(Clone)/Tabs/InGame");
        }

        private List<UnityEngine.Transform> FriendRows(string name)
        {
            UnityEngine.Transform list = _game.Find("UI_MyFriends(Clone)/InGame/List").transform;
            return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(t => t.name == name && t.gameObject.activeSelf).ToList();
        }

        // The friends button lists the server's friends, then the recommended players under their caption, whose add
        // button sends the request; an id typed in the search finds the player, whose add button counts the request as sent.
        [Fact]
        public void FriendsPanelListsFriendsAndAddsATypedId()
        {
            Player fay = Named("Fay");
            OpenInGameFriends();
            _game.Run(2);
            var stars = FriendRows("Friend(Clone)").Select(t => t.Find("_lv").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(Me.Friends.Select(u => W.Find(u).Stars.ToString()).OrderBy(s => s), stars.OrderBy(s => s));
            Assert.Equal(Language.GetText("UI.MyFriends.newFriends.recommend"), FriendRows("Title(Clone)").Single().Find("Text").GetComponent<UnityEngine.UI.Text>().text);
            UnityEngine.Transform recommended = FriendRows("Recommend(Clone)").Single(t => t.Find("_nick").GetComponent<UnityEngine.UI.Text>().text.StartsWith("Fay"));
            _game.Click(recommended.Find("_btnAdd").gameObject);
            Assert.True(_game.RunUntil(() => { lock (W) return fay.Applies.Contains(Me.Uid); }, 10));
            _game.Type("UI_MyFriends(Clone)/InGame/_searchInput", fay.Uid.ToString());
            _game.Click("UI_MyFriends(Clone)/InGame/_searchButton");
            Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/InGame/List/Search(Clone)") is var row && row != null && row.activeInHierarchy, 10));
            Assert.Equal("3", _game.Find("UI_MyFriends(Clone)/InGame/List/Search(Clone)/_lv").GetComponent<UnityEngine.UI.Text>().text);
            _game.Click("UI_MyFriends(Clone)/InGame/List/Search(Clone)/_btnAdd");
            _game.Run(1);
            Assert.Equal(1, fay.Applies.Count(u => u == Me.Uid));
            _game.Click("UI_MyFriends(Clone)/InGame/_cleanSearchButton");
            Back();
            Assert.Null(_game.Find("UI_MyFriends(Clone)"));
        }

        // By clicks, with two players: Bruno's main task after his first (his stars are past it) is the friends task, whose
        // button (go: JumpType.AddFriends) opens his new-friends window on his phone; a new guest asked him by id in the friends window,
        // and Emil (as his client asks) too. Bruno ignores Emil's request and accepts the guest's: the guest lists him, and Emil may ask
        // again. The guest then asks the player, whose add makes them friends at once; the friend's head in the player's friends list
        // deletes him, spending the player's friendship breaker; with none left (the guest asked again and the player's add made
        // them friends at once), the delete offers one in the quick-buy window.
        [Fact]
        public void FriendListRequestAcceptAndDelete()
        {
            const string Task = "UITaskCenter(Clone)/Container/Content/Task/MainMission/Content/", Requests = "UI_MyNewFriends(Clone)/List/",
                Search = "UI_MyFriends(Clone)/InGame/";
            Player emil = Named("Emil"), bruno = Named("Bruno");
            using (var b = new SecondPlayer(_game))
            {
                int uid = b.SignInAsNewGuest();
                Player guest = W.Find(uid);
                b.Do("click UI_FriendsEnter(Clone)/_btnEnter", "wait 2", "click UI_MyFriends(Clone)/Tabs/InGame", "wait 2",
                    "type " + Search + "_searchInput " + bruno.Uid, "click " + Search + "_searchButton");
                b.Tap(Search + "List/Search(Clone)/_btnAdd");
                Assert.True(WithinReal(() => { lock (W) return bruno.Applies.Contains(uid); }, 10), "the guest's request doesn't reach Bruno");
                b.Do("click " + Search + "_cleanSearchButton", "click UI_MyFriends(Clone)/Close", "wait 1");
                Assert.Equal(0, (int)As(emil, "relation/add/", ("fuid", bruno.Uid))["autoAgree"]);
                using (var phone = new SecondPlayer(_game, null, "2000000000" + bruno.Uid))
                {
                    phone.SignIn(true);
                    phone.Tap("UI_ActivityCenter/Switch/Outer/task");
                    if (bruno.MainTask == 0)
                    {
                        phone.Tap(Task + "Button");
                        phone.Tap("UIDisplayReward(Clone)/Buttons/Close");
                    }
                    Assert.Equal(1, bruno.MainTask);
                    // The friends task's button, then a row's ignore and the other's accept.
                    phone.Tap(Task + "Button");
                    phone.WaitFor(Requests + "Item(Clone)");
                    phone.Tap(RequestRow(phone, emil.Name) + "/_btnIgnore");
                    Assert.True(WithinReal(() => { lock (W) return !bruno.Applies.Contains(emil.Uid); }, 10), "Bruno's ignore doesn't reach the server");
                    phone.Tap(RequestRow(phone, guest.Name) + "/_btnAccept");
                    Assert.True(WithinReal(() => { lock (W) return bruno.Friends.Contains(uid); }, 10), "Bruno's accept doesn't reach the server");
                    phone.WaitFor("UI_MyNewFriends(Clone)/NoRelations");
                    Assert.Equal(0, (int)As(emil, "relation/add/", ("fuid", bruno.Uid))["autoAgree"]);
                }
                // The guest lists Bruno, then asks the player by his id; the player's add makes them friends at once.
                b.Do("click UI_FriendsEnter(Clone)/_btnEnter", "wait 2", "click UI_MyFriends(Clone)/Tabs/InGame", "wait 2");
                bool listed = false;
                for (int i = 0; i < 30 && !listed; i++, b.Do("wait 1"))
                    listed = b.Show().Any(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^UI_MyFriends\(Clone\)/InGame/List/Friend\(Clone\)(#\d+)?/_rectNick  ""Brun"));
                Assert.True(listed, "the guest doesn't list Bruno");
                b.Do("type " + Search + "_searchInput " + Me.Uid, "click " + Search + "_searchButton");
                b.Tap(Search + "List/Search(Clone)/_btnAdd");
                Assert.True(WithinReal(() => { lock (W) return Me.Applies.Contains(uid); }, 10), "the guest's request doesn't reach the player");
                b.Do("click " + Search + "_cleanSearchButton");
                OpenInGameFriends();
                AddById(uid);
                Assert.True(_game.RunUntil(() => Friends.HasFriendExceptUnion(uid), 10));
                // The guest sees the player in his friends list before the player deletes him (a delete that comes before the
                // guest's list is back is not seen by his client).
                b.FirstPlayersRow();
                b.Do("click UI_MyFriends(Clone)/Close", "wait 1");
                // The player deletes his new friend from his friends list, spending his friendship breaker.
                Assert.Equal(1, Me.Get("broken"));
                _game.Run(2);
                DeleteByClicks(guest);
                Assert.True(_game.RunUntil(() => !Friends.HasFriendExceptUnion(uid), 10));
                Assert.DoesNotContain(uid, Me.Friends);
                Assert.DoesNotContain(Me.Uid, guest.Friends);
                Assert.Equal(0, Me.Get("broken"));
                Assert.Equal(0, Global.userData.Broken.Value);
                // The guest, once the player is gone from his friends list, asks again, and the player's add makes them friends at
                // once; with no breaker left, the delete offers one.
                b.Do("click UI_FriendsEnter(Clone)/_btnEnter", "wait 2", "click UI_MyFriends(Clone)/Tabs/InGame", "wait 2");
                b.FirstPlayerLeavesTheList();
                b.Do("type " + Search + "_searchInput " + Me.Uid, "click " + Search + "_searchButton");
                b.Tap(Search + "List/Search(Clone)/_btnAdd");
                Assert.True(WithinReal(() => { lock (W) return Me.Applies.Contains(uid); }, 10), "the guest's second request doesn't reach the player");
                AddById(uid);
                Assert.True(_game.RunUntil(() => Friends.HasFriendExceptUnion(uid), 10));
                _game.Run(2);
                DeleteByClicks(guest);
                Assert.True(_game.RunUntil(() => QuickBuyProp.Active && GameStateMgr.Instance.InputEnabled.Value, 10));
                _game.Click("QuickBuyProp(Clone)/closeButton");
                Assert.True(_game.RunUntil(() => !QuickBuyProp.Active, 5));
                _game.Click("UI_MyFriends(Clone)/Close");
                Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)") == null, 5));
                lock (W)
                {
                    Me.Props["broken"] = 1;
                    bruno.Applies.Remove(emil.Uid);
                }
            }
        }

        // The friends window's search finds the player by id, and its add button asks him (or makes them friends if he asked first).
        private void AddById(int uid)
        {
            _game.Type("UI_MyFriends(Clone)/InGame/_searchInput", uid.ToString());
            _game.Click("UI_MyFriends(Clone)/InGame/_searchButton");
            Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/InGame/List/Search(Clone)/_btnAdd") is var add && add != null && add.activeInHierarchy, 10));
            _game.Click("UI_MyFriends(Clone)/InGame/List/Search(Clone)/_btnAdd");
            _game.Run(1);
            _game.Click("UI_MyFriends(Clone)/InGame/_cleanSearchButton");
        }

        // The second player's row of the request from the player so named in his new-friends window (its nick cut to four letters).
        private static string RequestRow(SecondPlayer b, string name)
        {
            string nick = b.Show().FirstOrDefault(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^UI_MyNewFriends\(Clone\)/List/Item\(Clone\)(#\d+)?/_nick  """ + name.Substring(0, Math.Min(4, name.Length))));
            Assert.True(nick != null, "no request from " + name);
            return nick.Substring(0, nick.IndexOf("/_nick"));
        }

        private void DeleteByClicks(Player friend)
        {
            UnityEngine.Transform row = FriendRows("Friend(Clone)").Single(t => t.Find("_rectNick").GetComponent<UnityEngine.UI.Text>().text.StartsWith(friend.Name.Substring(0, Math.Min(4, friend.Name.Length))));
            _game.Click(row.Find("_headClick").gameObject);
            Assert.True(_game.RunUntil(() => UIMyFriendMoreOption.Visible, 5));
            _game.Run(1);
            _game.Click("HeadMoreOption(Clone)/Options/_delete");
            Assert.True(_game.RunUntil(() => _game.Find("TipsPanel(Clone)/_okBtn") is var ok && ok != null && ok.activeInHierarchy, 5));
            _game.Click("TipsPanel(Clone)/_okBtn");
        }

        // ApplyAddFriend: no request to oneself or to a friend; a stranger gets the request, a second ask (124010) counts as sent;
        // when the stranger asks back, the pending request turns into a friendship at once (autoAgree).
        [Fact]
        public void AddingFriendsFollowsTheRequestRules()
        {
            Player fay = Named("Fay");
            var results = new List<bool>();
            Friends.ApplyAddFriend(Me.Uid, FriendType.Search, false, false, results.Add);
            Friends.ApplyAddFriend(Me.Friends[0], FriendType.Search, false, false, results.Add);
            Assert.Equal(new[] { false, false }, results);
            Friends.ApplyAddFriend(fay.Uid, FriendType.Search, true, false, results.Add);
            Assert.True(_game.RunUntil(() => results.Count == 3, 10));
            Assert.True(results[2]);
            Assert.Contains(Me.Uid, fay.Applies);
            Assert.True(Friends.HasApplyAddFriend(fay.Uid));
            Friends.ApplyAddFriend(fay.Uid, FriendType.Search, true, false, results.Add);
            Assert.True(_game.RunUntil(() => results.Count == 4, 10));
            Assert.True(results[3]);
            Assert.Equal(1, fay.Applies.Count(u => u == Me.Uid));
            Assert.Equal(1, (int)As(fay, "relation/add/", ("fuid", Me.Uid))["autoAgree"]);
            Assert.True(_game.RunUntil(() => Friends.HasFriendExceptUnion(fay.Uid), 10));
            lock (W)
                Me.Add("broken", 1);
            bool? deleted = null;
            Friends.DeleteFriend(fay.Uid, ok => deleted = ok);
            Assert.True(_game.RunUntil(() => deleted != null, 10));
            Assert.DoesNotContain(fay.Uid, Me.Friends);
        }

        // In the friends list the friends button opens, a friend's spin icon first claims
        // his gift for one energy and counts it in the day's claims, then sends ours, which can't be sent twice a day.
        [Fact]
        public void SendAndClaimEnergy()
        {
            Player friend = W.Find(Me.Friends[1]);
            Assert.Equal(0, (int)As(friend, "userfriend/send/", ("puid", Me.Uid))["ret"]);
            FriendSendEnergyMgr energy = FriendSendEnergyMgr.Instance;
            bool? loaded = null;
            energy.LoadSpinsData(ok => loaded = ok);
            Assert.True(_game.RunUntil(() => loaded != null, 10));
            OpenInGameFriends();
            _game.Run(1);
            UIMyFriend item = UnityEngine.Object.FindObjectsOfType<UIMyFriend>().First(f => f.name == "Friend(Clone)" && f.gameObject.activeInHierarchy && f.transform.Find("_lv").GetComponent<UnityEngine.UI.Text>().text == friend.Stars.ToString());
            int before = Me.Energy, claims = energy.spinsHaveClaimed;
            _game.Click(item.transform.Find("Spin").gameObject);
            Assert.True(_game.RunUntil(() => !energy.GetFriendByUid(friend.Uid).canClaim, 10));
            Assert.Equal(before + Server.GiftEnergy, Me.Energy);
            Assert.Equal(claims + 1 + "/" + energy.spinsClaimLimit, _game.Find("UI_MyFriends(Clone)/InGame/_spinNotice").GetComponent<UnityEngine.UI.Text>().text);
            _game.Click(item.transform.Find("Spin").gameObject);
            Assert.True(_game.RunUntil(() => !energy.GetFriendByUid(friend.Uid).canSend, 10));
            Assert.True(friend.GiftFrom.ContainsKey(Me.Uid));
            _game.Click("UI_MyFriends(Clone)/Close");
            Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)") == null, 5));
        }

        // Claim1Spin asks nothing once the day's claims reach the limit the list gave; Send1Spin refuses a non-friend.
        [Fact]
        public void EnergyLimitsStopTheRequests()
        {
            Player friend = W.Find(Me.Friends[2]);
            As(friend, "userfriend/send/", ("puid", Me.Uid));
            lock (W)
            {
                Me.ClaimDay = World.Today;
                Me.Claimed = Server.GiftClaimLimit;
            }
            FriendSendEnergyMgr energy = FriendSendEnergyMgr.Instance;
            bool? loaded = null;
            energy.LoadSpinsData(ok => loaded = ok);
            Assert.True(_game.RunUntil(() => loaded != null, 10));
            Assert.True(energy.SpinsDailyLimited);
            bool? claimed = null;
            energy.Claim1Spin(friend.Uid, ok => claimed = ok);
            Assert.False(claimed);
            _game.Run(1);
            Assert.True(Me.GiftFrom.ContainsKey(friend.Uid));
            bool? sent = null;
            energy.Send1Spin(Named("Fay").Uid, ok => sent = ok);
            Assert.False(sent);
            lock (W)
                Me.Claimed = 0;
            energy.LoadSpinsData();
            _game.Run(1);
        }

        private FriendHelpMgr NoHelpGifts()
        {
            FriendHelpMgr help = MonoSingleton<FriendHelpMgr>.Instance;
            lock (W)
                Me.HelpGifts.Clear();
            if (help.HasGift)
            {
                help.Preprocess();
                Assert.True(_game.RunUntil(() => !help.HasGift, 10));
            }
            return help;
        }

        private static int HelpSegment { get { return Enumerable.Range(0, Tables.SegmentCount).First(i => Tables.Segment(1, i).Type == "help"); } }

        // A player's spin (his client's) lands on the help segment and deals him a card of the type given.
        private void DealHelp(Player p, FriendHelpType type)
        {
            lock (W)
            {
                p.NextSegment = HelpSegment;
                p.NextHelpType = (int)type;
                p.Energy = Math.Max(p.Energy, 1);
            }
            Assert.Equal(0, (int)As(p, "zhuanpan/play/", ("multiple", 1))["ret"]);
        }

        // A friend's help card leaves a gift (frdHelp push); opening it pays its coins.
        [Fact]
        public void FriendHelpGiftIsOpened()
        {
            Player friend = W.Find(Me.Friends[0]);
            FriendHelpMgr help = NoHelpGifts();
            DealHelp(friend, FriendHelpType.Money);
            Assert.Equal(0, HelpAs(friend, ("type", (int)FriendHelpType.Money), ("fUid", Me.Uid)));
            Assert.True(_game.RunUntil(() => _game.Find("UI_Island(Clone)/Right/HelpGift").activeSelf, 10));
            long money = Me.Money;
            _game.Click("UI_Island(Clone)/Right/HelpGift");
            _game.CloseReward();
            Assert.False(help.HasGift);
            Assert.Equal(money + Server.HelpReward, Me.Money);
            Assert.Empty(Me.HelpGifts);
        }

        // A quick flick of the finger up from the lower screen: a swipe (LeanTouch: 50 px within 0.3 s), too fast for the start's drag.
        private void SwipeUp()
        {
            var at = new UnityEngine.Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 5);
            for (int i = 0; i < 4; i++)
            {
                UnityEngine.Input.AddTouch(new UnityEngine.Touch { position = at + new UnityEngine.Vector2(0, 100 * i), phase = i == 0 ? UnityEngine.TouchPhase.Began : i == 3 ? UnityEngine.TouchPhase.Ended : UnityEngine.TouchPhase.Moved });
                _game.Run(UnityEngine.PlayerLoop.FrameTime);
            }
            _game.Run(1);
        }

        // The player's help card, dealt and shown, is played: it flies to the friend's island (a tapped card: where the attack panel's
        // tab opens its list over the card and the back key closes it), where a swipe up uses it; the result's button goes back to the
        // wheel. Returns the friend helped.
        private Player PlayHelpCard(bool tap)
        {
            if (tap)
            {
                Assert.True(_game.RunUntil(() => _game.Find("FriendHelpCardContainer(Clone)/Main/Card1/Raycast") is var card && card != null && card.GetComponents<UnityEngine.BoxCollider>().Length > 0, 30), "no help cards");
                _game.Click("FriendHelpCardContainer(Clone)/Main/Card1/Raycast");
            }
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Help && AttackTargetPanel.Instance != null && AttackTargetPanel.Instance.Visible, 60), "the card does not fly to an island");
            Player friend = W.Find(MonoSingleton<AttackIslandMgr>.Instance.currentIslandData.uid);
            _game.Run(1);
            if (tap)
            {
                // The attack panel's tab opens its list over the cards (the camera above the UI goes under it); the back key closes it.
                SliderPanel list = _game.Find("AttackTargetPanel/Container/PanelMask/Panel").GetComponent<SliderPanel>();
                _game.Click("AttackTargetPanel/Container/Head/Tab/TabGroup/TabButton_1");
                Assert.True(_game.RunUntil(() => list.visible && Global.aboveUICamera.depth == 0f, 5), "the tab opens no list over the cards");
                Program.Execute("back");
                Assert.True(_game.RunUntil(() => !list.visible && Global.aboveUICamera.depth == 3f, 5), "the back key leaves the list open");
                _game.Run(1);
            }
            SwipeUp();
            Assert.True(_game.RunUntil(() => ConfirmPanel.Visible, 30), "no result");
            _game.Click("ConfirmPanel(Clone)/confirmButton");
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !ConfirmPanel.Visible, 30), "not back on the wheel");
            return friend;
        }

        // By clicks: the wheel's help segment deals four cards; the one tapped (a repair) flies to the friend whose building
        // lies broken, where a swipe up plays it: the building is mended, the friend gets a repair gift and the player the help's coins.
        [Fact]
        public void HelpSegmentPlaysACardOnAFriendsIsland()
        {
            _game.CloseWindows();
            Player broken = W.Find(Me.Friends[0]);
            lock (W)
            {
                broken.Buildings[0] = Math.Max(broken.Buildings[0], 1);
                broken.Hp[0] = 0.5f;
                Me.NextSegment = HelpSegment;
                Me.NextHelpType = (int)FriendHelpType.Repair;
                Me.Energy = Math.Max(Me.Energy, 1);
            }
            Global.userData.Energy.realValue = Me.Energy;
            long money = Me.Money;
            _game.Click("Wheel/buttonContainer/WheelButton");
            Assert.Same(broken, PlayHelpCard(true));
            Assert.Equal(1, broken.Hp[0]);
            // His island, where the card was played, holds the mended building alone.
            Assert.Equal(new[] { "1_" + broken.Buildings[0] + "_0" }, _game.Find("AttackIsland").transform.Cast<UnityEngine.Transform>().Select(t => t.name).Where(n => n.StartsWith("1_")));
            Assert.Equal((int)FriendHelpType.Repair, broken.HelpGifts.Single().Type);
            Assert.Equal(money + Server.HelpReward, Me.Money);
            lock (W)
                broken.HelpGifts.Clear();
        }

        // A help card dealt before the game was left is played after the next login (friendHelp/getTarget): its cards show again.
        [Fact]
        public void HelpCardLeftUnplayedResumesAtLogin()
        {
            DealHelp(Me, FriendHelpType.Money);
            AsFacebook(() =>
            {
                Player friend = PlayHelpCard(false);
                Assert.Equal((int)FriendHelpType.Money, friend.HelpGifts.Single().Type);
                Assert.Equal("", Me.WheelStatus);
                lock (W)
                    friend.HelpGifts.Clear();
            });
        }

        // The wheel's star segment pays its coins for each of the player's stars.
        [Fact]
        public void StarSegmentPaysCoinsForEachStar()
        {
            _game.CloseWindows();
            int star = Enumerable.Range(0, Tables.SegmentCount).First(i => Tables.Segment(1, i).Type == "starMutiple");
            lock (W)
            {
                Me.NextSegment = star;
                Me.Energy = Math.Max(Me.Energy, 1);
            }
            Global.userData.Energy.realValue = Me.Energy;
            long money = Me.Money;
            _game.Click("Wheel/buttonContainer/WheelButton");
            Assert.True(_game.RunUntil(() => Me.NextSegment < 0 && !global::Wheel.Instance.IsPlaying, 30));
            Assert.Equal(money + Me.Stars * Tables.Segment(Me.Island, star).Value, Me.Money);
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value == Me.Money, 10));
        }

        // With every friend's gifts full, the help card has nobody to go to: it pays its coins at once and leaves nothing to resume.
        [Fact]
        public void HelpCardWithNobodyToHelpPaysCoins()
        {
            _game.CloseWindows();
            var friends = Me.Friends.Select(W.Find).ToList();
            lock (W)
            {
                foreach (Player f in friends)
                    while (f.HelpGifts.Count < Server.HelpGiftLimit)
                        f.HelpGifts.Add(new HelpGift { From = 1, Type = (int)FriendHelpType.Spin });
                Me.NextSegment = HelpSegment;
                Me.NextHelpType = (int)FriendHelpType.Money;
                Me.Energy = Math.Max(Me.Energy, 1);
            }
            Global.userData.Energy.realValue = Me.Energy;
            long money = Me.Money;
            try
            {
                _game.Click("Wheel/buttonContainer/WheelButton");
                Assert.True(_game.RunUntil(() => _game.Find("FriendHelpCardContainer(Clone)/Main/Card0/Raycast") is var card && card != null && card.GetComponents<UnityEngine.BoxCollider>().Length > 0, 30), "no help cards");
                _game.Click("FriendHelpCardContainer(Clone)/Main/Card0/Raycast");
                _game.CloseReward();
                Assert.Equal(money + Server.HelpReward, Me.Money);
                Assert.NotEqual(0, (int)As(Me, "friendHelp/getTarget")["ret"]);
                Assert.Equal(Global.userData.Money.realValue, Me.Money);
            }
            finally
            {
                lock (W)
                    foreach (Player f in friends)
                        f.HelpGifts.Clear();
            }
        }

        // helpInfo (protobuf) shows a gift left while away; Reward with nothing left on the server (144908) empties the gift.
        [Fact]
        public void HelpGiftLeftWhileAwayAndEmptyList()
        {
            Player friend = W.Find(Me.Friends[0]);
            FriendHelpMgr help = NoHelpGifts();
            lock (W)
                Me.HelpGifts.Add(new HelpGift { From = friend.Uid, Type = (int)FriendHelpType.Spin, Time = World.Now });
            help.Preprocess();
            Assert.True(_game.RunUntil(() => help.HasGift, 10));
            int energy = Me.Energy;
            help.Reward();
            _game.CloseReward();
            Assert.False(help.HasGift);
            Assert.True(Me.Energy > energy);
            lock (W)
                Me.HelpGifts.Add(new HelpGift { From = friend.Uid, Type = (int)FriendHelpType.Money, Time = World.Now });
            help.Preprocess();
            Assert.True(_game.RunUntil(() => help.HasGift, 10));
            lock (W)
                Me.HelpGifts.Clear();
            long money = Me.Money;
            help.Reward();
            Assert.True(_game.RunUntil(() => !help.HasGift, 10));
            Assert.Equal(money, Me.Money);
        }



        private const string CronyPanel = "UI_CronyWhithBoxPanel(Clone)/";

        // Crony opens only on the game's own two server hosts (CronyMgr's gate), so its entrances stay shut here. Behind the
        // gate, with the activity closeFriend/list gives: its window (the box panel the quick pay opens) lists as many friends as are
        // left to invite; select-all and the confirm window invite them (closeFriend/sendMsg pays for each), and the first box, now
        // reached, pays its coins (closeFriend/reward) and then shows what it held.
        [Fact]
        public void CronyInvitesFriendsAndOpensABoxBehindItsGate()
        {
            CronyMgr crony = CSharpSingleton<CronyMgr>.Instance;
            Assert.False(crony.CanInviteByType(CronyType.Normal));
            Assert.False(crony.HaveCrony(CronyType.Normal));
            _game.CloseWindows();
            crony.InitData(CronyType.Normal, LitJson.JsonMapper.ToObject(As(Me, "closeFriend/list", ("type", "common")).ToJsonString()));
            Friends.StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UICronyWithBoxPanel, null, CronyType.Normal));
            UnityEngine.Transform list = null;
            Assert.True(_game.RunUntil(() => _game.Find(CronyPanel + "List/Content") is var content && content != null && (list = content.transform).childCount == Server.CronyMax, 10));
            Assert.Subset(Me.Friends.Select(u => W.Find(u).Name).ToHashSet(), Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("_nickText").GetComponent<UnityEngine.UI.Text>().text).ToHashSet());
            int energy = Me.Energy;
            _game.Click(CronyPanel + "List/InviteAll");
            Assert.True(_game.RunUntil(() => _game.Find("UI_CronyConfirm(Clone)/_sureBtn") is var sure && sure != null && sure.activeInHierarchy, 10));
            _game.Click("UI_CronyConfirm(Clone)/_sureBtn");
            _game.CloseReward();
            Assert.Equal(Server.CronyMax, Me.CronyInvited["common"].Count);
            Assert.Equal(energy + 2 * Server.CronyMax, Me.Energy);
            Assert.True(_game.RunUntil(() => _game.Find(CronyPanel + "Boxes/SliderText").GetComponent<UnityEngine.UI.Text>().text == Server.CronyMax + "/" + Server.CronyMax, 10));
            long money = Me.Money;
            _game.Click(CronyPanel + "Boxes/Box1");
            _game.CloseReward();
            Assert.Equal(money + Server.ShareReward, Me.Money);
            Assert.Contains(1, Me.CronyBoxes["common"]);
            _game.Click(CronyPanel + "Boxes/Box1");
            Assert.True(_game.RunUntil(() => _game.Find(CronyPanel + "Boxes/Box1/RecallStageReward(Clone)/Rewards/Item") is var item && item != null && item.activeInHierarchy, 5));
            _game.Click(CronyPanel + "Close");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UICronyWithBoxPanel), 5));
            lock (W)
            {
                Me.CronyInvited.Clear();
                Me.CronyBoxes.Clear();
            }
        }

        // The guest plays a job the game hides from guests as a Facebook player (the settings' Facebook button binds his account and
        // logs in with it); a logout and the guest button bring the guest back.
        private void AsFacebook(Action job)
        {
            _game.CloseWindows();
            _game.OpenSettings();
            _game.Click("SettingsPanel(Clone)/facebookButton");
            _game.MainScreen(LoginType.Facebook);
            _game.CloseWindows();
            try
            {
                job();
            }
            finally
            {
                // Back as the guest even when the job failed, so the tests after it start from the guest's main screen.
                _game.CloseWindows();
                // The logout the settings' quit window sends (it offers one only while the island has something to build).
                EventCenter.Invoke("Logout", null);
                Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<LoginButtonFacebook>() != null, 30));
                _game.Click("Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton");
                Assert.True(_game.RunUntil(() => _game.Find("UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest") != null, 5));
                _game.Click("UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest");
                _game.MainScreen(LoginType.Guest);
            }
        }

        // By clicks: the side menu's invite button opens the invite panel, whose Facebook button sends the app request; the
        // friends it went to are counted on the server (userinvite/send) and the day's invite reward is paid; the invited account,
        // signing in on another device (a second player whose Facebook account the invite went to), is a friend, and the task
        // center's Invite tab (action/detail/ id invite) pays his step.
        [Fact]
        public void FacebookPlayerInvitesFromTheMenu()
        {
            const string Dialogue = "UIInviteFriend(Clone)/Container/ButtonAnchor/Buttons(Clone)/Facebook/Dialogue";
            lock (W)
                Me.InviteGroup = 0;
            int invited = Me.Invited;
            AsFacebook(() =>
            {
                int energy = Me.Energy;
                if (!UIMenu.Instance.HasPopup)
                    _game.Click("UI_Menu/Switch");
                _game.Click("UI_Menu/Normal/friends/Info");
                Assert.True(_game.RunUntil(() => _game.Find(Dialogue + "/Bubble") is var bubble && bubble != null && bubble.activeInHierarchy, 10));
                _game.Click(Dialogue);
                _game.CloseReward();
                Assert.Equal(invited + 1, Me.Invited);
                Assert.Equal(1, Me.InviteGroup);
                Assert.Equal(energy + 2, Me.Energy);
                _game.Click("UIInviteFriend(Clone)/Container/Top/Close");
                // The invited Facebook account signs in on his phone, a second player: it joins as a friend, and the task center's
                // Invite tab pays the first step.
                string id;
                lock (W)
                    id = W.Invites.First(i => i.Value == Me.Uid).Key;
                using (var b = new SecondPlayer(_game, null, id))
                    b.SignIn(true);
                Assert.True(W.Accounts.TryGetValue(LoginType.Facebook + ":" + id, out int uid) && Me.Friends.Contains(uid) && !W.Invites.ContainsKey(id));
                _game.Click("UI_ActivityCenter/Switch/Outer/task");
                Assert.True(_game.RunUntil(() => _game.Find("UITaskCenter(Clone)/Container/Tab/Group/Invite") is var tab && tab != null && tab.activeSelf, 10));
                _game.Click("UITaskCenter(Clone)/Container/Tab/Group/Invite");
                Assert.True(_game.RunUntil(() => _game.Find("UITaskCenter(Clone)/Container/Content/Invite/Scroll/Item(Clone)/Get") is var get && get != null && get.activeSelf, 10));
                long money = Me.Money;
                _game.Click("UITaskCenter(Clone)/Container/Content/Invite/Scroll/Item(Clone)/Get");
                _game.CloseReward();
                Assert.Equal(money + Server.InviteStepRewards[0], Me.Money);
                Assert.Equal(1, Me.InviteTaken);
            });
        }

        private List<UnityEngine.Transform> RecallRows(string name)
        {
            UnityEngine.Transform list = _game.Find(RecallPage + "/Scroll").transform;
            return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(t => t.name == name && t.gameObject.activeSelf).ToList();
        }

        private const string RecallPage = "UITaskCenter(Clone)/Container/Content/Recall";

        // By clicks, as a Facebook player: the task center's Recall tab (activity callBack) lists the friends away a week; its
        // button calls them all back by a Facebook request (paying the day's call-all reward); a called friend who signs in on his
        // phone (a second player with his Facebook account) is listed (after the server's message) with his return reward, paid by his row's button, and the first stage's box pays;
        // the next stage's box shows what it holds.
        [Fact]
        public void FacebookPlayerRecallsFriendsFromTheTaskCenter()
        {
            AsFacebook(() =>
            {
                var away = Me.Friends.Select(W.Find).Where(f => World.Now - f.LastLogin >= Server.InactiveDays * 86400L && !Me.Recalled.Contains(f.Uid)).ToList();
                int energy = Me.Energy;
                _game.Click("UI_ActivityCenter/Switch/Outer/task");
                Assert.True(_game.RunUntil(() => _game.Find("UITaskCenter(Clone)/Container/Tab/Group/Recall") is var tab && tab != null && tab.activeSelf, 10));
                _game.Click("UITaskCenter(Clone)/Container/Tab/Group/Recall");
                Assert.True(_game.RunUntil(() => RecallRows("Item(Clone)").Count == away.Count, 10));
                _game.Click(RecallPage + "/Recall");
                Assert.True(_game.RunUntil(() => { lock (W) return away.All(f => Me.Recalled.Contains(f.Uid)) && Me.RecallAllDay == World.Today; }, 10));
                _game.CloseReward();
                Assert.Equal(energy + Server.RecallAllReward.Num, Me.Energy);
                Assert.Empty(RecallRows("Item(Clone)"));
                Player back = away[0];
                int returned = Me.RecallSucc;
                // The friend signs in on his phone, a second player with his Facebook account.
                using (var b = new SecondPlayer(_game, null, (200000000000000L + back.Uid).ToString()))
                    b.SignIn(true);
                Assert.True(_game.RunUntil(() => !MonoSingleton<RecallMgr>.Instance.data.IsDataBack, 10));
                _game.Click("UITaskCenter(Clone)/Container/Tab/Group/Task");
                _game.Click("UITaskCenter(Clone)/Container/Tab/Group/Recall");
                Assert.True(_game.RunUntil(() => RecallRows("Reward(Clone)").Count == 1, 10));
                Assert.Equal(back.Name, RecallRows("Reward(Clone)")[0].Find("Name").GetComponent<UnityEngine.UI.Text>().text);
                Assert.Equal(returned + 1 + "/" + Server.RecallSteps.Last(), _game.Find(RecallPage + "/Top/Process/Value").GetComponent<UnityEngine.UI.Text>().text);
                long money = Me.Money;
                _game.Click(RecallRows("Reward(Clone)")[0].Find("Button").gameObject);
                _game.CloseReward();
                Assert.True(_game.RunUntil(() => RecallRows("Reward(Clone)").Count == 0, 10));
                Assert.Equal(money + Server.RecallBackReward.Num, Me.Money);
                Assert.Empty(Me.BackRewards);
                energy = Me.Energy;
                _game.Click(RecallPage + "/Top/Process/Rewards/0");
                Assert.True(_game.RunUntil(() => Me.RecallTaken == 1, 10));
                _game.CloseReward();
                Assert.Equal(energy + Server.RecallStep(0).Num, Me.Energy);
                // A stage not yet reached shows what its box holds.
                _game.Click(RecallPage + "/Top/Process/Rewards/1");
                Assert.True(_game.RunUntil(() => _game.Find(RecallPage + "/Top/Process/Rewards/1/RecallStageReward(Clone)/Rewards/Item") is var item && item != null && item.activeInHierarchy, 5));
                Assert.Contains(Server.RecallStep(1).Num.ToString(), _game.Find(RecallPage + "/Top/Process/Rewards/1/RecallStageReward(Clone)/Rewards/Item/_numText").GetComponent<UnityEngine.UI.Text>().text);
                _game.Click("UITaskCenter(Clone)/Container/Close");
            });
        }

        // An invite sent to a group pays its energy; once the day's limit the login gave is reached, nothing more is asked.
        [Fact]
        public void InviteRewardsStopAtTheDailyLimit()
        {
            InviteMgr invite = MonoSingleton<InviteMgr>.Instance;
            Assert.True(invite.CanGetDialogueReward);
            int energy = Me.Energy, group = Me.InviteGroup;
            bool? paid = null;
            invite.GetSendDialogueInviteReward(ok => paid = ok);
            Assert.True(_game.RunUntil(() => paid != null, 10));
            Assert.True(paid);
            _game.CloseReward();
            Assert.Equal(group + 1, Me.InviteGroup);
            Assert.Equal(energy + 2, Me.Energy);
            while (invite.CanGetDialogueReward)
            {
                paid = null;
                invite.GetSendDialogueInviteReward(ok => paid = ok);
                Assert.True(_game.RunUntil(() => paid != null, 10));
                _game.CloseReward();
            }
            Assert.Equal(Server.InviteGroupLimit, Me.InviteGroup);
            paid = null;
            invite.GetSendDialogueInviteReward(ok => paid = ok);
            _game.Run(1);
            Assert.Null(paid);
            Assert.Equal(Server.InviteGroupLimit, Me.InviteGroup);
        }

        // The friends-online strip's head of the player, or null.
        private string HeadOf(int uid)
        {
            return Enumerable.Range(0, 3).Select(i => "UI_FriendsEnter(Clone)/Head" + i).FirstOrDefault(h => _game.Find(h).GetComponent<UIFriendsEnterHead>().Uid == uid);
        }

        // Waits up to SECONDS of real time, the game running at the real pace, as a second player's start answers in real time.
        private bool WithinReal(Func<bool> done, int seconds)
        {
            for (var clock = System.Diagnostics.Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < seconds; Thread.Sleep(100))
                _game.Run(0.1f);
            return done();
        }

        // With two players: a new guest on another device becomes a friend and quits his game, so he is shown away; when he
        // signs in again on his phone he is shown online, and when he quits, his head beside the friends button goes; when he signs
        // in once more his head comes, and a click on it opens the in-game friends list.
        [Fact]
        public void FriendComesOnlineAndLeaves()
        {
            using (var b = new SecondPlayer(_game))
            {
                int uid = b.SignInAsNewGuest();
                b.BecomeFriends();
                b.Quit();
                Assert.True(WithinReal(() => !Friends.GetFriendByUid(uid).isOnline, 10), "the friend is not shown away");
                using (var again = new SecondPlayer(_game, b))
                {
                    again.SignIn();
                    Assert.True(WithinReal(() => Friends.GetFriendByUid(uid).isOnline, 20), "the friend is not shown online");
                    again.Quit();
                    Assert.True(WithinReal(() => !Friends.GetFriendByUid(uid).isOnline && HeadOf(uid) == null, 10), "the friend's head doesn't go");
                }
                using (var again = new SecondPlayer(_game, b))
                {
                    again.SignIn();
                    Assert.True(WithinReal(() => Friends.GetFriendByUid(uid).isOnline && HeadOf(uid) != null, 20), "the friend's head doesn't come");
                    _game.Click(HeadOf(uid) + "/_head");
                    Assert.True(WithinReal(() => _game.Find("UI_MyFriends(Clone)/InGame") is var page && page != null && page.activeInHierarchy, 10));
                    Assert.False(_game.Find("UI_MyFriends(Clone)/Platform").activeSelf);
                    Back();
                }
            }
        }

        // The active rows of the puzzle's message window, in order.
        private List<UnityEngine.Transform> Messages()
        {
            UnityEngine.Transform list = _game.Find("UI_PuzzleMsg(Clone)/vlist").transform;
            return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(t => t.name == "Item(Clone)" && t.gameObject.activeSelf).ToList();
        }

        // The puzzle window, from the activity center's inner list.
        private void OpenPuzzle()
        {
            _game.CloseWindows();
            Tests.Meta.Activities.OpenInner(_game, "pic");
            Assert.True(_game.RunUntil(() => _game.Find("UI_Puzzle(Clone)/msg") != null, 10));
        }

        // The second player's puzzle window (pic) or windbell (slingshot), from his activity center's inner list.
        private static void OpenActivity(SecondPlayer b, string id)
        {
            b.WaitFor("UI_ActivityCenter/Switch/_actSwitchBtn");
            // A tap that came as his activity center was made anew (a login's activities) leaves the list shut: he taps again.
            for (int i = 0; i < 5 && SecondPlayer.Line(b.Show(), "UI_ActivityCenter/Switch/Inner/" + id) == null; i++)
                b.Do("click UI_ActivityCenter/Switch/_actSwitchBtn", "wait 2");
            b.Tap("UI_ActivityCenter/Switch/Inner/" + id);
        }

        // The friend's row in the trade's friends list, opened from the puzzle or the slingshot's exchange window.
        private UnityEngine.Transform TradeFriendRow(Player friend)
        {
            UnityEngine.Transform row = null;
            Assert.True(_game.RunUntil(() => (row = Tests.Island.IslandPlay.Row(_game, "UITradeFriendList(Clone)/Friends/FriendsList(Clone)/List", friend.Name.Substring(0, 3), "nick")) != null, 10), "the friend is not in the trade list");
            return row;
        }

        // The trade panel's offer: the player's index-th piece for the friend's, and Trade.
        private void OfferTrade(int self, int friend)
        {
            _game.Click("UITradePanel(Clone)/Self");
            ChoosePiece(self);
            _game.Click("UITradePanel(Clone)/Friend");
            ChoosePiece(friend);
            _game.Run(1);
            _game.Click("UITradePanel(Clone)/Trade");
        }

        // The index-th piece of the trade panel's choice, once it shows.
        private void ChoosePiece(int index)
        {
            _game.Run(1);
            _game.Click(_game.Find("UITradePanel(Clone)/Choose/Content").transform.GetChild(index).Find("Prop").gameObject);
        }

        // The friend's Send in the trade's friends list, then the panel's Send, which asks for the piece (the index-th), and Send again.
        private void SendPiece(Player friend, int index)
        {
            _game.Click(TradeFriendRow(friend).Find("Send").gameObject);
            Assert.True(_game.RunUntil(() => _game.Find("UITradePanel(Clone)/Send") is var send && send != null && send.activeInHierarchy, 10), "the panel has no Send");
            _game.Click("UITradePanel(Clone)/Send");
            ChoosePiece(index);
            _game.Run(1);
            _game.Click("UITradePanel(Clone)/Send");
        }

        // The line of a row's child (with its text) in the second player's puzzle's message window: a trade still to be answered
        // (_lookTradeBtn) or a message's text.
        private static string MessageLine(SecondPlayer b, string child)
        {
            string line = null;
            for (int i = 0; i < 20 && (line = b.Show().FirstOrDefault(l => System.Text.RegularExpressions.Regex.IsMatch(l, @"^UI_PuzzleMsg\(Clone\)/vlist/Item\(Clone\)(#\d+)?/" + System.Text.RegularExpressions.Regex.Escape(child) + "$"))) == null; i++)
                b.Do("wait 1");
            Assert.True(line != null, "the second player's message window doesn't list " + child);
            return line;
        }

        // By clicks on both sides, with two players: a new guest on another device becomes a friend and binds Facebook in his
        // settings (a guest may not trade); the player, on Facebook too, picks him in the puzzle's friends list, a piece of his own and
        // one of the friend's, and offers the trade (his piece held back); the friend opens it from his puzzle's message window and
        // accepts (the pieces swap). The friend then offers the player a trade the same way, which the player refuses from his
        // message window (the friend's piece comes back). While the friend looks at his puzzle, the player sends him a piece from the
        // friends list: the player's count goes down, the friend's up on his device, whose messages read it as the player's gift to him
        // (and the player's own as sent by him); a second send to him that day is refused.
        [Fact]
        public void PuzzleTradeWithAFriendByClicks()
        {
            using (var b = new SecondPlayer(_game))
            {
                int uid = b.SignInAsNewGuest();
                b.BecomeFriends();
                Player friend = W.Find(uid);
                b.Do("click UI_Menu/Switch", "wait 1");
                b.Tap("UI_Menu/Normal/settings/Info");
                b.Tap("SettingsPanel(Clone)/facebookButton");
                Assert.True(WithinReal(() => W.Accounts.Any(a => a.Key.StartsWith(LoginType.Facebook + ":") && a.Value == uid), 30), "the friend's Facebook isn't bound");
                // His game signs in again with Facebook: back on his main screen, it offers the connect reward (which he closes).
                b.WaitFor("ConnectFBReward(Clone)");
                lock (W)
                    Me.Pics[0] = Math.Max(Me.Pics[0], 2);
                int[] mine = (int[])Me.Pics.Clone(), his = (int[])friend.Pics.Clone();
                AsFacebook(() =>
                {
                    OpenPuzzle();
                    _game.Click("UI_Puzzle(Clone)/msg");
                    _game.Click(TradeFriendRow(friend).Find("Trade").gameObject);
                    Assert.True(_game.RunUntil(() => _game.Find("UITradePanel(Clone)/Friend/Name") is var name && name != null && name.GetComponent<UnityEngine.UI.Text>().text != "", 10));
                    OfferTrade(0, 1);
                    Assert.True(_game.RunUntil(() => { lock (W) return W.Trades.Any(t => t.From == Me.Uid && t.To == uid && t.Id == 1 && t.ExpId == 2); }, 10));
                    Assert.Equal(mine[0] - 1, Me.Pics[0]);
                    Assert.True(_game.RunUntil(() => _game.Find("UI_PuzzleMsg(Clone)/vlist") != null, 10));
                    _game.CloseWindows();

                    // The friend accepts from his puzzle's message window: the pieces swap, and the player's puzzle has the friend's piece.
                    OpenActivity(b, "pic");
                    b.Tap("UI_Puzzle(Clone)/Container/Body/Frame/Share");
                    b.Do("click " + MessageLine(b, "_lookTradeBtn"), "wait 1");
                    b.Tap("UITradePanel(Clone)/Accept");
                    Assert.True(WithinReal(() => UIPuzzle.Data.totalPuzzleList[1] == mine[1] + 1, 30), "the friend's piece doesn't come");
                    Assert.Equal(new[] { mine[0] - 1, mine[1] + 1 }, new[] { Me.Pics[0], Me.Pics[1] });
                    Assert.Equal(new[] { his[0] + 1, his[1] - 1 }, new[] { friend.Pics[0], friend.Pics[1] });
                    _game.CloseWindows();

                    // The friend offers his piece 3 for the player's piece 1 from his friends list; the player refuses it from his message window.
                    b.Do("back", "wait 1", "back", "wait 1");
                    OpenActivity(b, "pic");
                    b.Tap("UI_Puzzle(Clone)/msg");
                    b.Tap("UITradeFriendList(Clone)/Friends/FriendsList(Clone)/List/Item(Clone)/Trade");
                    b.Tap("UITradePanel(Clone)/Self");
                    b.Tap("UITradePanel(Clone)/Choose/Content/Item(Clone)#2/Prop");
                    b.Tap("UITradePanel(Clone)/Friend");
                    b.Tap("UITradePanel(Clone)/Choose/Content/Item(Clone)/Prop");
                    b.Tap("UITradePanel(Clone)/Trade");
                    Assert.True(WithinReal(() => { lock (W) return W.Trades.Any(t => t.From == uid && t.To == Me.Uid && t.Id == 3 && t.ExpId == 1); }, 30), "the friend's offer doesn't reach the server");
                    Assert.Equal(his[2] - 1, friend.Pics[2]);
                    OpenPuzzle();
                    _game.Click("UI_Puzzle(Clone)/Container/Body/Frame/Share");
                    UnityEngine.Transform offer = null;
                    Assert.True(_game.RunUntil(() => _game.Find("UI_PuzzleMsg(Clone)/vlist") != null && (offer = Messages().FirstOrDefault(m => m.Find("_lookTradeBtn").gameObject.activeSelf)) != null, 10));
                    _game.Click(offer.Find("_lookTradeBtn").gameObject);
                    Assert.True(_game.RunUntil(() => _game.Find("UITradePanel(Clone)/Refuse") != null, 10));
                    _game.Click("UITradePanel(Clone)/Refuse");
                    Assert.True(_game.RunUntil(() => { lock (W) return W.Trades.Count == 0; }, 10));
                    Assert.Equal(his[2], friend.Pics[2]);
                    Assert.Equal(mine[0] - 1, Me.Pics[0]);
                    _game.CloseWindows();

                    b.Do("back", "wait 1", "back", "wait 1");
                    OpenActivity(b, "pic");
                    b.WaitFor("UI_Puzzle(Clone)/bottomList/2/codeNumText  \"x" + (his[1] - 1) + "\"", false, 20);
                    OpenPuzzle();
                    _game.Click("UI_Puzzle(Clone)/msg");
                    SendPiece(friend, 1);
                    Assert.True(_game.RunUntil(() => UIPuzzle.Data.totalPuzzleList[1] == mine[1] && _game.Find("UITradePanel(Clone)") == null, 10), "the piece isn't sent");
                    Assert.Equal(new[] { mine[1], his[1] }, new[] { Me.Pics[1], friend.Pics[1] });
                    b.WaitFor("UI_Puzzle(Clone)/bottomList/2/codeNumText  \"x" + his[1] + "\"", false, 20);
                    // His messages read it as sent to him, beside the player's head (the nick it comes with).
                    b.Tap("UI_Puzzle(Clone)/Container/Body/Frame/Share");
                    string received = MessageLine(b, "_msgDescText  \"" + Me.Name.ShortenNick(5) + " sent you piece 2\"");
                    Assert.Contains(b.Show(), l => l.StartsWith(received.Substring(0, received.IndexOf("/_msgDescText")) + "/_nickInfo  \"" + Me.Name.ShortenNick(4) + "<"));
                    SendPiece(friend, 2);
                    string refusal = ErrorCodeHelper.GetErrorMessage((int)pb.CALVOTEC_ERR.E_PIC_SEND_PIC_LIMIT);
                    Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<TopTip>().Any(t => t.GetComponentInChildren<UnityEngine.UI.Text>().text == refusal), 10), "the second send isn't refused");
                    Assert.Equal(new[] { mine[2], his[2] }, new[] { Me.Pics[2], friend.Pics[2] });
                    // The player's own messages read it as sent by him, beside his head.
                    OpenPuzzle();
                    _game.Click("UI_Puzzle(Clone)/Container/Body/Frame/Share");
                    Assert.True(_game.RunUntil(() => _game.Find("UI_PuzzleMsg(Clone)/vlist") != null && Messages().Any(m => m.Find("_msgDescText").GetComponent<UnityEngine.UI.Text>().text == "You sent " + friend.Name.ShortenNick(5) + " piece 2"
                        && m.Find("_nickInfo").GetComponent<UnityEngine.UI.Text>().text.StartsWith(Global.userData.nick.ShortenNick(4) + "<")), 10), "the player's messages don't show the piece he sent");
                    _game.CloseWindows();
                });
            }
        }

        // By clicks, with Anna's phone: the player, on Facebook, opens his windbell by the activity center's slingshot
        // button; its exchange window's trade button lists his friends, whose Send gives Anna a piece while she looks at her exchange
        // window: his count goes down, hers up; a second send to her that day is refused (the piece comes back). He then offers her
        // his piece for one of hers, which she accepts from her windbell's messages: the pieces swap.
        [Fact]
        public void SlingshotPieceSentAndTradedWithAFriendByClicks()
        {
            const string View = "AngryBirdView(Clone)/", Exchange = "AngryBirdExchangePanel(Clone)/";
            Player anna = Named("Anna");
            lock (W)
            {
                Array.Fill(Me.SlingshotPics, 0);
                Array.Fill(anna.SlingshotPics, 0);
                Me.SlingshotPics[0] = 2;
                anna.SlingshotPics[3] = 1;
            }
            using (var phone = new SecondPlayer(_game, null, "2000000000" + anna.Uid))
            {
                phone.SignIn(true);
                OpenActivity(phone, "slingshot");
                phone.Tap(View + "exchangeBtn");
                phone.WaitFor(Exchange + "prop1/count  \"0\"", false, 20);
                AsFacebook(() =>
                {
                    Func<int, string> count = i => _game.Find(Exchange + "prop" + i + "/count").GetComponent<UnityEngine.UI.Text>().text;
                    Tests.Meta.Activities.OpenInner(_game, "slingshot");
                    Assert.True(_game.RunUntil(() => _game.Find(View + "magicStick")?.activeSelf == true && _game.Find(View + "exchangeBtn") != null, 15), "the own windbell doesn't open");
                    _game.Run(1);
                    _game.Click(View + "exchangeBtn");
                    Assert.True(_game.RunUntil(() => _game.Find(Exchange + "_tradeBtn") != null, 10), "no exchange window");
                    _game.Click(Exchange + "_tradeBtn");
                    SendPiece(anna, 0);
                    Assert.True(_game.RunUntil(() => count(1) == "1" && _game.Find("UITradePanel(Clone)") == null, 10), "the piece isn't sent");
                    Assert.Equal(new[] { 1, 1 }, new[] { Me.SlingshotPics[0], anna.SlingshotPics[0] });
                    phone.WaitFor(Exchange + "prop1/count  \"1\"", false, 20);
                    // The second is refused: the panel stays open and the piece his (a sent piece would close it).
                    SendPiece(anna, 0);
                    Assert.False(WithinReal(() => _game.Find("UITradePanel(Clone)") == null, 2), "the second send isn't refused");
                    Assert.Equal("1", count(1));
                    Assert.Equal(new[] { 1, 1 }, new[] { Me.SlingshotPics[0], anna.SlingshotPics[0] });

                    _game.Click("UITradePanel(Clone)/Close");
                    _game.Click(TradeFriendRow(anna).Find("Trade").gameObject);
                    Assert.True(_game.RunUntil(() => _game.Find("UITradePanel(Clone)/Trade") != null, 10));
                    OfferTrade(0, 3);
                    Assert.True(_game.RunUntil(() => { lock (W) return W.Trades.Any(t => t.Kind == "slingshot" && t.From == Me.Uid && t.To == anna.Uid && t.Id == 1 && t.ExpId == 4); }, 10), "the offer doesn't reach the server");
                    Assert.Equal(0, Me.SlingshotPics[0]);

                    phone.Tap(Exchange + "_closeBtn");
                    phone.Tap(View + "message");
                    string offer = null;
                    for (int i = 0; i < 20 && (offer = phone.Show().FirstOrDefault(l => l.StartsWith("AngryBirdMessagePanel(Clone)/scroll/list/") && l.EndsWith("/_tradeContent  \"" + Language.GetText("AngryBirdMsg.Trade.recv") + "\""))) == null; i++)
                        phone.Do("wait 1");
                    Assert.True(offer != null, "Anna's messages list no trade to answer");
                    phone.Tap(offer.Substring(0, offer.IndexOf("/_tradeContent")) + "/_lookTradeBtn");
                    phone.Tap("UITradePanel(Clone)/Accept");
                    Assert.True(WithinReal(() => { lock (W) return !W.Trades.Any(t => t.Kind == "slingshot"); }, 30), "Anna's accept doesn't reach the server");
                    Assert.Equal(new[] { 0, 1, 2, 0 }, new[] { Me.SlingshotPics[0], Me.SlingshotPics[3], anna.SlingshotPics[0], anna.SlingshotPics[3] });
                    Assert.True(_game.RunUntil(() => count(4) == "1", 10), "the friend's piece doesn't come");
                    _game.CloseWindows();
                    _game.Run(3);
                    _game.Click(View + "exitBtn");
                    Assert.True(_game.RunUntil(() => _game.Find("AngryBirdView(Clone)") == null && Global.Camera.Status == CameraStatus.Play && !Global.Camera.Busy, 15));
                });
            }
        }

        // ChangTradeStatus: refusing a friend's offer (state 1) gives his piece back.
        [Fact]
        public void RefusedTradeGivesThePieceBack()
        {
            Player friend = W.Find(Me.Friends[2]);
            lock (W)
                friend.Pics[0] = Math.Max(friend.Pics[0], 1);
            int[] mine = (int[])Me.Pics.Clone(), his = (int[])friend.Pics.Clone();
            TradeSystemMgr trade = MonoSingleton<TradeSystemMgr>.Instance;
            trade.tradeSource = TradeSource.Puzzle;
            Assert.Equal(0, (int)As(friend, "pic/change/", ("fuid", Me.Uid), ("id", 1), ("expId", 3))["ret"]);
            Assert.Equal(his[0] - 1, friend.Pics[0]);
            trade.ChangTradeStatus(new TradeInfo(3, Friends.GetFriendByUid(friend.Uid), TradeType.TradeRecv, 1), false);
            Assert.True(_game.RunUntil(() => { lock (W) return !W.Trades.Any(t => t.From == friend.Uid); }, 10));
            Assert.Equal(his[0], friend.Pics[0]);
            Assert.Equal(mine[2], Me.Pics[2]);
            _game.CloseWindows();
        }

        // A click on the HUD's head opens the profile window, which shows the player's uid, stars and his ranks among all
        // players and among his friends, as profile/get counts them from the world; its close button closes it.
        [Fact]
        public void ProfileShowsRanksFromTheWorld()
        {
            _game.CloseWindows();
            _game.Click("UI_Main/Head");
            UIProfile profile = null;
            Assert.True(_game.RunUntil(() => (profile = UnityEngine.Object.FindObjectOfType<UIProfile>()) != null && profile.MineShellProduct.text != "", 10));
            int world = W.Players.Count(p => p.Stars > Me.Stars) + 1, friend = Me.Friends.Count(u => W.Find(u).Stars > Me.Stars) + 1;
            Assert.Equal(Language.GetText("UI.info.world") + world, profile.WorldRankLabel.text);
            Assert.Equal(Language.GetText("UI.info.friend") + friend, profile.FriendRankLabel.text);
            Assert.Equal(Me.Stars.ToString(), profile.StarLabel.text);
            Assert.Equal("(UID：" + Me.Uid + ")", profile.UidLabel.text);
            _game.Click("UI_Profile(Clone)/Close");
            Assert.True(_game.RunUntil(() => !profile || !profile.gameObject.activeInHierarchy, 10), "the profile stays open");
        }

        // By clicks: a friend found by id who had asked first becomes a friend at once (the list reloads); a gold mine
        // level-up that lifts the stars past a friend's shows the beyond-friend ranking; for a Facebook player its button posts the
        // share (on by default), which the server pays once a day, and closes it with the game's input back.
        [Fact]
        public void GoldMineStarPastAFriendShowsTheBeyondPanel()
        {
            _game.CloseWindows();
            Player emil = Named("Emil");
            int stars = Me.Stars;
            Player passed = Me.Friends.Select(W.Find).Where(f => f != emil && f.Stars >= stars).OrderBy(f => f.Stars).First();
            int passedStars = passed.Stars;
            lock (W)
            {
                emil.Stars = passed.Stars = stars;
                if (!Me.Applies.Contains(emil.Uid))
                    Me.Applies.Add(emil.Uid);
            }
            AsFacebook(() =>
            {
                OpenInGameFriends();
                _game.Type("UI_MyFriends(Clone)/InGame/_searchInput", emil.Uid.ToString());
                _game.Click("UI_MyFriends(Clone)/InGame/_searchButton");
                // The list keeps an earlier search's row (inactive) until the reply fills it.
                Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/InGame/List/Search(Clone)") is var row && row != null && row.activeInHierarchy, 10));
                _game.Click("UI_MyFriends(Clone)/InGame/List/Search(Clone)/_btnAdd");
                Assert.True(_game.RunUntil(() => Friends.HasFriendExceptUnion(emil.Uid) && Friends.GetFriendByUid(passed.Uid).star == stars, 10));
                _game.Click("UI_MyFriends(Clone)/InGame/_cleanSearchButton");
                Back();
                if (!UIMenu.Instance.HasPopup)
                    _game.Click("UI_Menu/Switch");
                _game.Click("UI_Menu/Upper/Gold/Info");
                Assert.True(_game.RunUntil(() => UISavingPot.Instance != null && UISavingPot.Instance.IsShow, 10));
                lock (W)
                    Me.Money = Global.userData.Money.Value = SavingPotMgr.Data.GetLevelUpCost();
                _game.Click(UISavingPot.Instance.name + "/levelUpgrade");
                _game.Run(1);
                _game.Click(UISavingPot.Instance.name + "/Detail/levelUpgrade_ensure");
                Assert.True(_game.RunUntil(() => Me.Stars == stars + 1, 10));
                _game.Run(3);
                Back();
                Assert.True(_game.RunUntil(() => _game.Find("BeyondFriend(Clone)/Sure/_sureButton") is var sure && sure != null && sure.activeInHierarchy, 20));
                _game.Run(3);
                var rows = Enumerable.Range(0, 3).Select(i => _game.Find("BeyondFriend(Clone)/Items/" + i)).Select(r => r.transform.Find("_nameText").GetComponent<UnityEngine.UI.Text>().text + " " + r.transform.Find("_starText").GetComponent<UnityEngine.UI.Text>().text).ToList();
                Assert.Contains(Global.userData.nick + " " + (stars + 1), rows);
                Assert.Contains(rows, r => r.EndsWith(" " + stars));
                long money = Me.Money;
                int reports = W.Reports.Count;
                _game.Click("BeyondFriend(Clone)/Sure/_sureButton");
                _game.CloseReward();
                Assert.True(_game.RunUntil(() => _game.Find("BeyondFriend(Clone)") == null && GameStateMgr.Instance.InputEnabled.Value, 10));
                Assert.Contains(W.Reports.Skip(reports), r => r.Route.StartsWith("report/share") && r.Get("subType") == "BeyondFriend");
                Assert.Equal(money + Server.ShareReward, Me.Money);
            });
            lock (W)
                Me.Add("broken", 1);
            bool? deleted = null;
            Friends.DeleteFriend(emil.Uid, ok => deleted = ok);
            Assert.True(_game.RunUntil(() => deleted != null, 10));
            lock (W)
            {
                passed.Stars = passedStars;
                Me.Applies.Add(emil.Uid);
            }
        }

        // The message bottle (activity userRelation with its report waiting) opens the relation net report, which shows
        // the friends as userRelation/get ranks them; opening it marks the day's report seen, and closing it reports the share closed.
        [Fact]
        public void MessageBottleOpensTheRelationNetReport()
        {
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            Assert.True(_game.RunUntil(() => _game.Find("RelationNetMessageBottle(Clone)") != null, 30));
            _game.Click("RelationNetMessageBottle(Clone)");
            Assert.True(_game.RunUntil(() => Me.RelationSeenDay == World.Today && _game.Find("UIRelationNetReport(Clone)/Heads/Pos#0/UserHead#0") is var head && head != null && head.activeSelf, 10));
            _game.Run(1);
            var names = Enumerable.Range(0, 6).Select(i => _game.Find("UIRelationNetReport(Clone)/Heads/Pos#" + i + "/UserHead#" + i)).Where(h => h.activeSelf).Select(h => h.transform.Find("_textUserName").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(Me.Friends.Take(6).Select(u => W.Find(u).Name).OrderBy(n => n), names.OrderBy(n => n));
            _game.Click("UIRelationNetReport(Clone)/_buttonClose");
            Assert.True(_game.RunUntil(() => _game.Find("UIRelationNetReport(Clone)") == null, 5));
            Assert.True(_game.RunUntil(() => { lock (W) return W.Reports.Any(r => r.Route.StartsWith("report/share") && r.Get("subType") == "RelationNetReport"); }, 5));
        }

        // The share list (activity attackShare, position SocialShareList), as a Facebook player: the share an attack's result offers
        // when the island kept 3 shields (AttackController.ShowShare; the click path stops before it, at the mini shield's break effect)
        // opens the share window, whose button posts to Facebook; share/reward pays, and the attack's callback hears the success.
        [Fact]
        public void AttackShareWindowPaysTheShareReward()
        {
            AsFacebook(() =>
            {
                bool? shared = null;
                MonoSingleton<SocialShareMgr>.Instance.Show("attackShare", ok => shared = ok, true);
                Assert.True(_game.RunUntil(() => _game.Find("UISocialShare(Clone)/_shareBtn") != null, 10));
                long money = Me.Money;
                _game.Click("UISocialShare(Clone)/_shareBtn");
                // The share's report (report/share, ShieldShare) pays too, then share/reward.
                _game.CloseReward();
                _game.CloseReward();
                Assert.True(_game.RunUntil(() => shared != null, 10));
                Assert.True(shared);
                Assert.Equal(money + 2 * Server.ShareReward, Me.Money);
                Assert.Equal(World.Today, Me.SharedDay["share:attackShare"]);
            });
        }

        private bool Share(TencentShareType type, ShareResultStatus status)
        {
            int reports = W.Reports.Count;
            PlatformShareReportRecord record = CSharpSingleton<PlatformShareReportRecord>.Instance;
            record.ReportOpenType(type, ShareOpenType.Initiative);
            record.ReportShareResult(status);
            record.ReportShareData();
            return _game.RunUntil(() => { lock (W) return W.Reports.Count > reports; }, 10);
        }

        // A share that went out is reported (report/share with the ShareReport table's type) and pays once a day;
        // the same share again, or a cancelled one, pays nothing.
        [Fact]
        public void ShareReportPaysOnceADay()
        {
            long money = Me.Money;
            Assert.True(Share(TencentShareType.FindIsland, ShareResultStatus.Friend));
            Request report = W.Reports.Last();
            Assert.Equal(Server.ShareType.ToString(), report.Get("type"));
            Assert.Equal("FindIsland", report.Get("subType"));
            Assert.Equal(money + Server.ShareReward, Me.Money);
            _game.CloseReward();
            Assert.True(Share(TencentShareType.FindIsland, ShareResultStatus.Session));
            Assert.True(Share(TencentShareType.HandBook, ShareResultStatus.Cancel));
            Assert.Equal(money + Server.ShareReward, Me.Money);
        }
    }
}
