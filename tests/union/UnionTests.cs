using System.Linq;
using LitJson;
using UnityEngine.UI;
using Xunit;

namespace Tests.Union
{
    [Collection("game")]
    public class UnionTests
    {
        private readonly GameFixture _game;

        public UnionTests(GameFixture game)
        {
            _game = game;
        }

        // The create panel's call: the player founds a union, pays for it, leads it and is let into its chat room.
        internal static void EnsureOwnUnion(GameFixture game)
        {
            if (CSharpSingleton<UnionData>.Instance.UnionId != 0)
                return;
            Afford(game);
            var info = new UnionInfoData();
            info.SetName("Sailors");
            info.SetFlag(3);
            info.SetApprove(UnionApproveType.AnyOne);
            info.SetNeedStar(0);
            info.SetNotice("ahoy");
            UnionManager.Instance.GetUnionModel().GetUnionCreateModfiy().CreateUnionRequest(info);
            game.RunUntil(() => CSharpSingleton<UnionData>.Instance.UnionId != 0, 10);
        }

        // The player holds the diamonds a new union costs (other tests spend them).
        static void Afford(GameFixture game)
        {
            GameServer.Player me = game.Server.World.Me;
            lock (game.Server.World)
                me.Diamonds = System.Math.Max(me.Diamonds, GameServer.Server.UnionCreateCost);
            Global.userData.Diamond.Value = me.Diamonds;
        }

        // The confirm button of the member panel's quit.
        static void Quit(GameFixture game)
        {
            new UnionSelfHandleInfo(UnionHandleType.Exit, CSharpSingleton<UnionData>.Instance.SelfData).FinishHandle();
            game.RunUntil(() => CSharpSingleton<UnionData>.Instance.UnionId == 0, 10);
        }

        // An active row of a panel's list whose label reads text.
        UnityEngine.Transform Row(string list, string label, string text)
        {
            return _game.Find(list)?.transform.Cast<UnityEngine.Transform>().FirstOrDefault(r => r.gameObject.activeSelf && r.name == "Item(Clone)" && r.Find(label).GetComponent<Text>().text.StartsWith(text));
        }

        // By clicks, from the side menu's leaderboards: a union anyone may join joined from its info and quit; a union found by the
        // search box applied to; a union created (paid in diamonds), set to ask approval and its notice changed; the world's player without a
        // union applies, the chief approves, raises her to elder, lowers her again and kicks her; sign-in, the sign-in task's reward, the
        // union dinner; the union ranking. The race tab stays closed on this platform (UnionWarApplyInfoMgr.LockUnionWar).
        [Fact]
        public void UnionFromTheLeaderboardByClicks()
        {
            const string Panel = "UI_UnionPanel(Clone)/", My = Panel + "Union/Tabs/My/", Info = "UI_UnionInfoPanel(Clone)/", Member = "UI_UnionMemberInfoPanel(Clone)/";
            GameServer.World world = _game.Server.World;
            bool Wait(System.Func<bool> done) => _game.RunUntil(done, 30);
            bool Shows(string path) => _game.Find(path)?.activeInHierarchy == true;
            void Click(string path) { Assert.True(Wait(() => Shows(path)), path); _game.Click(path); }
            void Handle(string button)
            {
                Click(My + "MemberButton");
                Assert.True(Wait(() => Row(Info + "Vlist", "nick", "Fay") != null));
                _game.Click(Row(Info + "Vlist", "nick", "Fay").Find("SelfButton").gameObject);
                Click(Member + button);
                Click("UI_UnionMemberHandlePanel(Clone)/OkButton");
            }
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 60));
            if (CSharpSingleton<UnionData>.Instance.UnionId != 0)
                Quit(_game);
            GameServer.Union open = world.Unions.First(u => u.JoinOption == 2 && u.NeedStar <= world.Me.Stars);
            GameServer.Union asking = world.Unions.First(u => u.JoinOption == 1 && u.NeedStar <= world.Me.Stars);
            GameServer.Player fay = world.Players.First(p => p.Name == "Fay");
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Normal/leaderboards/Info");
            Click("LeaderboardPanel(Clone)/Tabs/Union/button");
            _game.Click("LeaderboardPanel(Clone)/UnionRank/Tabs/Power/button");
            UnityEngine.Transform row = null;
            Assert.True(Wait(() => (row = Row("LeaderboardPanel(Clone)/UnionRank/Power", "unionName", Utils.ShortenNick(open.Name, 6))) != null));
            _game.Click(row.Find("unionInfoBtn").gameObject);
            Click(Info + "ApplyButton");
            Assert.True(Wait(() => _game.Find(My + "NameLabel")?.GetComponent<Text>().text == open.Name));
            Assert.Equal(4, open.Members[world.Me.Uid]);

            Click(My + "MemberButton");
            Click(Info + "QuitButton");
            Click("UI_UnionMemberHandlePanel(Clone)/OkButton");
            Assert.True(Wait(() => Shows(Panel + "NonUnion/_createBtn")));
            Assert.Equal(0, CSharpSingleton<UnionData>.Instance.UnionId);
            Assert.DoesNotContain(world.Me.Uid, open.Members.Keys);
            _game.Type(Panel + "NonUnion/_queryInput", asking.Name.Substring(0, 4));
            _game.Click(Panel + "NonUnion/_queryBtn");
            Assert.True(Wait(() => (row = Row(Panel + "NonUnion/List", "_nameLabel", asking.Name.Substring(0, 4))) != null && _game.Find(Panel + "NonUnion/List").transform.Cast<UnityEngine.Transform>().Count(r => r.gameObject.activeSelf) == 1));
            _game.Click(row.Find("_applyBtn").gameObject);
            Assert.True(Wait(() => asking.Applies.Contains(world.Me.Uid) && row.Find("_finishImage").gameObject.activeSelf));

            Afford(_game);
            long diamonds = world.Me.Diamonds;
            Click(Panel + "NonUnion/_createBtn");
            _game.Type("UI_UnionCreatePanel(Clone)/_unionNameInput", "Sailors");
            Click("UI_UnionCreatePanel(Clone)/_createBtn");
            Assert.True(Wait(() => _game.Find(My + "NameLabel")?.GetComponent<Text>().text == "Sailors"));
            GameServer.Union union = world.Unions.Single(u => u.Id == CSharpSingleton<UnionData>.Instance.UnionId);
            Assert.Equal(1, union.Members[world.Me.Uid]);
            Assert.Equal(diamonds - GameServer.Server.UnionCreateCost, Global.userData.Diamond.ValueInt);
            Assert.Contains(world.Me.Uid, world.ImRoom(union.Id.ToString()).Members);
            Click(My + "MemberButton");
            Click(Info + "SettingButton");
            Click("UI_UnionCreatePanel(Clone)/_approveRightBtn");
            _game.Type("UI_UnionCreatePanel(Clone)/_unionNoticeInput", "ahoy");
            _game.Click("UI_UnionCreatePanel(Clone)/_modifyBtn");
            Assert.True(Wait(() => _game.Find(Info + "NoticeLabel").GetComponent<Text>().text == "ahoy" && union.Applies.Contains(fay.Uid)));
            Assert.Equal(1, union.JoinOption);
            Click(Info + "MessageButton");
            Assert.True(Wait(() => (row = Row("UI_UnionMessagePanel(Clone)/Vlist", "NameLabel", "Fay")) != null));
            _game.Click(row.Find("AgreeBtn").gameObject);
            Assert.True(Wait(() => union.Members.ContainsKey(fay.Uid) && _game.Find(My + "MemberLabel").GetComponent<Text>().text.StartsWith("2/")));
            _game.Click("UI_UnionMessagePanel(Clone)/CloseBtn");
            _game.Click(Info + "CloseButton");
            Handle("PostButton");
            Assert.True(Wait(() => union.Members[fay.Uid] == 3));
            _game.Click(Info + "CloseButton");
            Handle("DemationButton");
            Assert.True(Wait(() => union.Members[fay.Uid] == 4));
            _game.Click(Info + "CloseButton");
            Handle("FireButton");
            Assert.True(Wait(() => !union.Members.ContainsKey(fay.Uid) && _game.Find(My + "MemberLabel").GetComponent<Text>().text.StartsWith("1/")));
            _game.Click(Member + "CloseBtn");
            _game.Click(Info + "CloseButton");

            long money = world.Me.Money;
            Click(My + "_signPanel/_signBtn");
            _game.CloseReward();
            Assert.Contains(world.Me.Uid, union.Signed);
            _game.Click(Panel + "Union/Tabs/Buttons/Task");
            // The row shows its reward button once the task data is in (UIUnionTaskItem.Init).
            Click(Panel + "Union/Tabs/Task/Tasks/T0/_rewardBtn");
            Assert.True(Wait(() => world.Me.UnionTaskRewarded[0]));
            _game.CloseReward();
            Assert.True(Wait(() => UnionManager.Instance.CanReward));
            _game.Click(Panel + "Union/Tabs/Task/Dinner/_rewardBtn");
            _game.CloseReward();
            Assert.Equal(1, world.Me.DinnerLevel);
            Assert.Equal(money + GameServer.Server.UnionSignMoney + GameServer.Server.UnionTasks[0].Money + GameServer.Server.DinnerMoney[0], world.Me.Money);
            Assert.Equal(1, CSharpSingleton<UnionData>.Instance.TaskData.CurrentDinnerIndex);
            _game.Click(Panel + "Union/Tabs/Buttons/War");
            Assert.True(Shows(Panel + "Union/Tabs/War/_notOpenText") && !Shows(Panel + "Union/Tabs/War/_rankBtn") && !Shows(Panel + "Union/Tabs/War/_enterBtn"));

            _game.Click(Panel + "Union/Tabs/Buttons/My");
            Click(My + "RankButton");
            Assert.True(Wait(() => _game.Find("UI_UnionRankPanel(Clone)/Mine/NameLabel")?.GetComponent<Text>().text == "Sailor.."));
            _game.Click("UI_UnionRankPanel(Clone)/_closeBtn");
            _game.Click(Panel + "_CloseBtn");
            Assert.True(Wait(() => !UnionManager.Instance.IsUnionPanel));
            _game.Click("LeaderboardPanel(Clone)/_closeButton");
            Assert.True(Wait(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.LeaderboardPanel)));
        }

        // The player applies by the search box to a union that asks approval; its chief approves from his device: the player's client takes
        // in his membership, his union panel then shows that union and its chat room lets him in.
        [Fact]
        public void AnApprovedApplicationMakesThePlayerAMember()
        {
            const string Panel = "UI_UnionPanel(Clone)/";
            GameServer.World world = _game.Server.World;
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 60));
            if (CSharpSingleton<UnionData>.Instance.UnionId != 0)
                Quit(_game);
            GameServer.Union asking = world.Unions.First(u => u.JoinOption == 1 && u.NeedStar <= world.Me.Stars);
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            _game.Click("UI_Main/Head");
            Assert.True(_game.RunUntil(() => _game.Find("UI_Profile(Clone)")?.activeInHierarchy == true, 10));
            _game.Click("UI_Profile(Clone)/JoinUnionButton");
            Assert.True(_game.RunUntil(() => _game.Find(Panel + "NonUnion/_queryInput")?.activeInHierarchy == true, 10));
            _game.Type(Panel + "NonUnion/_queryInput", asking.Name.Substring(0, 4));
            _game.Click(Panel + "NonUnion/_queryBtn");
            UnityEngine.Transform row = null;
            Assert.True(_game.RunUntil(() => (row = Row(Panel + "NonUnion/List", "_nameLabel", asking.Name.Substring(0, 4))) != null, 10));
            _game.Click(row.Find("_applyBtn").gameObject);
            Assert.True(_game.RunUntil(() => asking.Applies.Contains(world.Me.Uid), 10));
            _game.Click(Panel + "_CloseBtn");
            Assert.True(_game.RunUntil(() => !UnionManager.Instance.IsUnionPanel, 10));

            var form = new System.Collections.Generic.Dictionary<string, string>
                { ["_uid"] = asking.Members.First(m => m.Value == 1).Key.ToString(), ["familyId"] = asking.Id.ToString(), ["uidList"] = world.Me.Uid.ToString() };
            new System.Net.Http.HttpClient().PostAsync(_game.Server.Root + "family/agreeJoin", new System.Net.Http.FormUrlEncodedContent(form)).Wait();
            Assert.True(_game.RunUntil(() => CSharpSingleton<UnionData>.Instance.UnionId == asking.Id, 10));
            Assert.True(_game.RunUntil(() => MyChatMgr.Instance.GetRoomId(MyChatMgr.RoomType.Union) == Utils.GetMD5RoomId(asking.Id.ToString()), 10));
            _game.CloseWindows();
            _game.Click("UI_Main/Head");
            Assert.True(_game.RunUntil(() => _game.Find("UI_Profile(Clone)")?.activeInHierarchy == true, 10));
            _game.Click("UI_Profile(Clone)/JoinUnionButton");
            Assert.True(_game.RunUntil(() => _game.Find(Panel + "Union/Tabs/My/NameLabel")?.GetComponent<Text>().text == asking.Name, 10));
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.DisableCamera, 10));
            _game.Click(Panel + "_CloseBtn");
            Assert.True(_game.RunUntil(() => !UnionManager.Instance.IsUnionPanel, 10));
            _game.CloseWindows();
            Quit(_game);
        }

        // The player's union dinner as the server's day left it: the union's food covers every level (or none: food 0), the player gave
        // some and took `taken` levels (yesterday's dinner, or today's).
        void DinnerDay(bool yesterday, int taken, int food = 1)
        {
            GameServer.World world = _game.Server.World;
            GameServer.Player me = world.Me;
            GameServer.Union union = world.UnionOf(me);
            long today = GameServer.World.Today;
            lock (world)
            {
                me.UnionDay = union.Day = yesterday ? today - 1 : today;
                for (int i = 0; i < 3; i++)
                {
                    union.Food[i] = food;
                    me.UnionFood[i] = i == 0 ? food : 0;
                }
                me.DinnerLevel = taken;
                me.YesterdayDinner = me.YesterdayTaken = 0;
            }
        }

        // The player, in a union, opens it from the profile (HUD head).
        void OpenUnion()
        {
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 60));
            EnsureOwnUnion(_game);
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            _game.Click("UI_Main/Head");
            Assert.True(_game.RunUntil(() => _game.Find("UI_Profile(Clone)")?.activeInHierarchy == true, 10), "no profile");
            _game.Click("UI_Profile(Clone)/JoinUnionButton");
            // The panel has settled once the camera is off behind it: its opening turns it off a second after the window is open, so
            // a close before that leaves it off.
            Assert.True(_game.RunUntil(() => UnionManager.Instance.IsUnionPanel && Global.Camera.Status == CameraStatus.DisableCamera, 10), "no union panel");
        }

        // The last dinner level's reward window offers the fun props; the player taps one and confirms.
        void ChooseProp(string prop)
        {
            RewardItem_Bubble item = null;
            Assert.True(_game.RunUntil(() => (item = UnityEngine.Object.FindObjectsOfType<RewardItem_Bubble>().FirstOrDefault(b => b.PropertyKey == prop && b.gameObject.activeInHierarchy)) != null, 10), "no props to choose");
            _game.Run(2);
            _game.Click(item.transform.Find("Root/Button").gameObject);
            _game.Click(UnityEngine.Object.FindObjectOfType<UIDisplayReward>().name + "/Buttons/Close");
        }

        // Yesterday's union dinner reached every level and the player took the first: the union panel offers the rest in its back-reward
        // window, whose button takes the second level's coins, then the last level's props are offered and the one tapped is given.
        [Fact]
        public void YesterdaysDinnerIsOfferedAndTakenWithAChosenProp()
        {
            const string Win = "UnionBackRewardPanel(Clone)/";
            GameServer.Player me = _game.Server.World.Me;
            OpenUnion();
            _game.Click("UI_UnionPanel(Clone)/_CloseBtn");
            DinnerDay(true, 1);
            long money = me.Money, police = me.Get("police");
            OpenUnion();
            Assert.True(_game.RunUntil(() => _game.Find(Win + "SureBtn")?.activeInHierarchy == true, 10), "no back reward");
            Assert.Equal(new[] { "ui.union.backreward.finish", "ui.union.backreward.canreward", "ui.union.backreward.canreward" }.Select(k => Language.GetText(k)),
                Enumerable.Range(0, 3).Select(i => _game.Find(Win + "Levels/" + i + "/State/Text").GetComponent<Text>().text));
            _game.Click(Win + "SureBtn");
            _game.CloseReward();
            Assert.Equal(money + GameServer.Server.DinnerMoney[1], me.Money);
            ChooseProp("police");
            Assert.True(_game.RunUntil(() => me.YesterdayTaken == 3, 10), "the prop is not given");
            Assert.Equal(police + 1, me.Get("police"));
            _game.Run(3);
            _game.Click("UI_UnionPanel(Clone)/_CloseBtn");
            DinnerDay(false, 0, 0);
        }

        // Today's last dinner level: the dinner's button offers the fun props, the one tapped is given and the dinner is done.
        [Fact]
        public void TodaysLastDinnerLevelGivesTheChosenProp()
        {
            GameServer.Player me = _game.Server.World.Me;
            OpenUnion();
            _game.Click("UI_UnionPanel(Clone)/_CloseBtn");
            DinnerDay(false, 2);
            long mercy = me.Get("mercy");
            OpenUnion();
            _game.Click("UI_UnionPanel(Clone)/Union/Tabs/Buttons/Task");
            Assert.True(_game.RunUntil(() => UnionManager.Instance.CanReward, 10), "the dinner is not offered");
            _game.Click("UI_UnionPanel(Clone)/Union/Tabs/Task/Dinner/_rewardBtn");
            ChooseProp("mercy");
            Assert.True(_game.RunUntil(() => me.DinnerLevel == 3 && CSharpSingleton<UnionData>.Instance.TaskData.CurrentDinnerIndex == 3, 10), "the prop is not given");
            Assert.Equal(mercy + 1, me.Get("mercy"));
            _game.Run(3);
            _game.Click("UI_UnionPanel(Clone)/_CloseBtn");
            DinnerDay(false, 0, 0);
        }

        // The dinner can be taken by a member who gave food once the union's food covers the next level's needs, never past the third level.
        [Fact]
        public void DinnerRewardNeedsTheNextLevelsFoodAndOwnFood()
        {
            var data = new UnionTaskData();
            string json = "{\"task\":[],\"dinner\":0,\"dinnerCfg\":{\"1\":{\"aftEnergy\":1,\"goodMood\":1,\"seasoning\":1},\"2\":{\"aftEnergy\":3,\"goodMood\":3,\"seasoning\":3},\"3\":{\"aftEnergy\":6,\"goodMood\":6,\"seasoning\":6}},\"fyDinner\":{\"aftEnergy\":3,\"goodMood\":3,\"seasoning\":2}";
            data.InitData(JsonMapper.ToObject(json + "}"));
            Assert.False(data.IsCanReward());
            data.InitData(JsonMapper.ToObject(json + ",\"userDinner\":{\"goodMood\":1}}"));
            Assert.True(data.IsCanReward());
            data.SetCurrentDinnerIndex(1);
            Assert.False(data.IsCanReward());
            data.SetCurrentDinnerIndex(3);
            Assert.False(data.IsCanReward());
        }
    
        // Who may do what to whom (the member panel's buttons), and how a union push about a member is handled.
        [Fact]
        public void PositionsDecideTheMemberButtonsAndPushesTheirHandling()
        {
            var types = new[] { UnionMemberType.Chief, UnionMemberType.Deputy, UnionMemberType.Elder, UnionMemberType.Member };
            string Can(System.Func<UnionMemberType, bool> rule) => string.Concat(types.Select(t => rule(t) ? "1" : "0"));
            string All(UnionMemberType type)
            {
                PositionBase p = PositionProxy.Instance.SetPosition(type);
                return string.Join(" ", Can(p.Post), Can(p.Demation), Can(p.Fire), Can(p.Transfer));
            }
            Assert.Equal("0011 0110 0001 0100", All(UnionMemberType.Chief));
            Assert.Equal("0011 0010 0001 0000", All(UnionMemberType.Deputy));
            Assert.Equal("0001 0000 0001 0000", All(UnionMemberType.Elder));
            Assert.Equal("0000 0000 0000 0000", All(UnionMemberType.Member));

            UnionHandleType Pushed(string type, int oldPosition, int position)
            {
                var data = new HandleData();
                data.PareJsonData(JsonMapper.ToObject("{\"type\":\"" + type + "\",\"uid\":1,\"oldPosition\":" + oldPosition + ",\"position\":" + position + "}"));
                return data.HandleType;
            }
            Assert.Equal(UnionHandleType.Post, Pushed("Appoint", 4, 3));
            Assert.Equal(UnionHandleType.Demation, Pushed("Appoint", 2, 3));
            Assert.Equal(UnionHandleType.Transfer, Pushed("Appoint", 2, 1));
            Assert.Equal(UnionHandleType.Fire, Pushed("Kicking", 4, 0));
            Assert.Equal(UnionHandleType.Join, Pushed("AgreeJoin", 0, 4));
        }
    }
}
