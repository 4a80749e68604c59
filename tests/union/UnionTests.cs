using System.Linq;
using LitJson;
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

        // Job 44: the union panel (as the profile's union button opens it), its create button, the name typed, the create button:
        // the player founds a union, pays for it, leads it and is let into its chat room; he signs in to it, then quits it
        // (which disbands it, the chief being alone), then joins another from the panel's list.
        [Fact]
        public void CreatingSigningInAndQuittingAUnion()
        {
            GameServer.World world = _game.Server.World;
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing, 60));
            if (CSharpSingleton<UnionData>.Instance.UnionId != 0)
                Quit(_game);
            Afford(_game);
            long diamonds = world.Me.Diamonds;
            CoroutineProxy.Start(UnionManager.Instance.EnterUnion(0));
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionPanel(Clone)/NonUnion/_createBtn") != null, 10));
            _game.Click("UI_UnionPanel(Clone)/NonUnion/_createBtn");
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionCreatePanel(Clone)/_createBtn") != null, 10));
            _game.Type("UI_UnionCreatePanel(Clone)/_unionNameInput", "Sailors");
            _game.Click("UI_UnionCreatePanel(Clone)/_createBtn");
            Assert.True(_game.RunUntil(() => CSharpSingleton<UnionData>.Instance.UnionId != 0, 10));
            int id = CSharpSingleton<UnionData>.Instance.UnionId;
            GameServer.Union union = world.Unions.Single(u => u.Id == id);
            Assert.Equal("Sailors", union.Name);
            Assert.Equal(1, union.Members[world.Me.Uid]);
            Assert.Equal(diamonds - GameServer.Server.UnionCreateCost, Global.userData.Diamond.ValueInt);
            Assert.Contains(world.Me.Uid, world.ImRoom(id.ToString()).Members);
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionPanel(Clone)/_unionPanel").activeInHierarchy, 5));

            UnionManager.Instance.GetUnionModel().GetUnionSign().RequestSign();
            Assert.True(_game.RunUntil(() => union.Signed.Contains(world.Me.Uid), 10));
            Assert.Equal(GameServer.Server.UnionSignCtb, union.Contribution);

            Quit(_game);
            Assert.Equal(0, CSharpSingleton<UnionData>.Instance.UnionId);
            Assert.DoesNotContain(union, world.Unions);
            Assert.DoesNotContain(world.Me.Uid, world.ImRoom(id.ToString()).Members);
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionPanel(Clone)/NonUnion").activeInHierarchy, 5));

            // A listed union that lets anyone in is joined by its row's button; its member then quits it, and it goes on.
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionPanel(Clone)/NonUnion/List/Item(Clone)/_applyBtn")?.activeInHierarchy == true, 10));
            _game.Click("UI_UnionPanel(Clone)/NonUnion/List/Item(Clone)/_applyBtn");
            Assert.True(_game.RunUntil(() => CSharpSingleton<UnionData>.Instance.UnionId != 0, 10));
            GameServer.Union joined = world.Unions.Single(u => u.Id == CSharpSingleton<UnionData>.Instance.UnionId);
            Assert.Equal(2, joined.JoinOption);
            Assert.True(joined.Members[world.Me.Uid] > 1);
            Assert.True(_game.RunUntil(() => _game.Find("UI_UnionPanel(Clone)/_unionPanel").activeInHierarchy, 5));
            Quit(_game);
            Assert.Contains(joined, world.Unions);
            Assert.DoesNotContain(world.Me.Uid, joined.Members.Keys);
            _game.Click("UI_UnionPanel(Clone)/_CloseBtn");
            Assert.True(_game.RunUntil(() => !UnionManager.Instance.IsUnionPanel, 10));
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
