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

        // Job 44 by clicks: the side menu's leaderboards, the union tab, a union anyone may join opened and joined (its union panel
        // opens); the member list's quit confirmed, the panel's create button, a name typed, created (paid in diamonds); the sign-in button.
        [Fact]
        public void JoiningQuittingCreatingAndSigningInFromTheLeaderboard()
        {
            const string Panel = "UI_UnionPanel(Clone)/", My = Panel + "Union/Tabs/My/";
            GameServer.World world = _game.Server.World;
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 60));
            if (CSharpSingleton<UnionData>.Instance.UnionId != 0)
                Quit(_game);
            GameServer.Union open = world.Unions.First(u => u.JoinOption == 2 && u.NeedStar <= world.Me.Stars);
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Normal/leaderboards/Info");
            Assert.True(_game.RunUntil(() => _game.Find("LeaderboardPanel(Clone)/Tabs/Union/button") != null, 10));
            _game.Click("LeaderboardPanel(Clone)/Tabs/Union/button");
            _game.Click("LeaderboardPanel(Clone)/UnionRank/Tabs/Power/button");
            UnityEngine.Transform row = null;
            Assert.True(_game.RunUntil(() => (row = _game.Find("LeaderboardPanel(Clone)/UnionRank/Power").transform.Cast<UnityEngine.Transform>()
                .FirstOrDefault(r => r.name == "Item(Clone)" && r.Find("unionName").GetComponent<Text>().text == Utils.ShortenNick(open.Name, 6))) != null, 10));
            Program.Click(row.Find("unionInfoBtn").gameObject);
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionInfoPanel(Clone)/ApplyButton")?.activeInHierarchy == true, 10));
            _game.Click("UI_UnionInfoPanel(Clone)/ApplyButton");
            Assert.True(_game.RunUntil(() => _game.Find(My + "NameLabel")?.GetComponent<Text>().text == open.Name, 10));
            Assert.Equal(open.Id, CSharpSingleton<UnionData>.Instance.UnionId);
            Assert.Equal(4, open.Members[world.Me.Uid]);

            _game.Click(My + "MemberButton");
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionInfoPanel(Clone)/QuitButton")?.activeInHierarchy == true, 10));
            _game.Click("UI_UnionInfoPanel(Clone)/QuitButton");
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionMemberHandlePanel(Clone)/OkButton") != null, 5));
            _game.Click("UI_UnionMemberHandlePanel(Clone)/OkButton");
            Assert.True(_game.RunUntil(() => _game.Find(Panel + "NonUnion/_createBtn")?.activeInHierarchy == true, 10));
            Assert.Equal(0, CSharpSingleton<UnionData>.Instance.UnionId);
            Assert.DoesNotContain(world.Me.Uid, open.Members.Keys);

            Afford(_game);
            long diamonds = world.Me.Diamonds;
            _game.Click(Panel + "NonUnion/_createBtn");
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionCreatePanel(Clone)/_createBtn") != null, 10));
            _game.Type("UI_UnionCreatePanel(Clone)/_unionNameInput", "Sailors");
            _game.Click("UI_UnionCreatePanel(Clone)/_createBtn");
            Assert.True(_game.RunUntil(() => _game.Find(My + "NameLabel")?.GetComponent<Text>().text == "Sailors", 10));
            GameServer.Union union = world.Unions.Single(u => u.Id == CSharpSingleton<UnionData>.Instance.UnionId);
            Assert.Equal("Sailors", union.Name);
            Assert.Equal(1, union.Members[world.Me.Uid]);
            Assert.Equal(diamonds - GameServer.Server.UnionCreateCost, Global.userData.Diamond.ValueInt);
            Assert.Contains(world.Me.Uid, world.ImRoom(union.Id.ToString()).Members);

            Assert.True(_game.RunUntil(() => _game.Find(My + "_signPanel/_signBtn")?.activeInHierarchy == true, 10));
            _game.Click(My + "_signPanel/_signBtn");
            Assert.True(_game.RunUntil(() => union.Signed.Contains(world.Me.Uid), 10));
            Assert.Equal(GameServer.Server.UnionSignCtb, union.Contribution);

            _game.Click(Panel + "_CloseBtn");
            Assert.True(_game.RunUntil(() => !UnionManager.Instance.IsUnionPanel, 10));
            _game.Click("LeaderboardPanel(Clone)/_closeButton");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.LeaderboardPanel), 10));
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
    }
}
