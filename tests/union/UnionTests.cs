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
            var info = new UnionInfoData();
            info.SetName("Sailors");
            info.SetFlag(3);
            info.SetApprove(UnionApproveType.AnyOne);
            info.SetNeedStar(0);
            info.SetNotice("ahoy");
            UnionManager.Instance.GetUnionModel().GetUnionCreateModfiy().CreateUnionRequest(info);
            game.RunUntil(() => CSharpSingleton<UnionData>.Instance.UnionId != 0, 10);
        }

        // The confirm button of the member panel's quit.
        static void Quit(GameFixture game)
        {
            new UnionSelfHandleInfo(UnionHandleType.Exit, CSharpSingleton<UnionData>.Instance.SelfData).FinishHandle();
            game.RunUntil(() => CSharpSingleton<UnionData>.Instance.UnionId == 0, 10);
        }

        // Job 44: create a union, sign in to it, then quit it (which disbands it, the chief being alone).
        [Fact]
        public void CreatingSigningInAndQuittingAUnion()
        {
            GameServer.World world = _game.Server.World;
            if (CSharpSingleton<UnionData>.Instance.UnionId != 0)
                Quit(_game);
            long diamonds = world.Me.Diamonds;
            EnsureOwnUnion(_game);
            int id = CSharpSingleton<UnionData>.Instance.UnionId;
            GameServer.Union union = world.Unions.Single(u => u.Id == id);
            Assert.Equal(1, union.Members[world.Me.Uid]);
            Assert.Equal(diamonds - GameServer.Server.UnionCreateCost, Global.userData.Diamond.ValueInt);
            Assert.Contains(world.Me.Uid, world.ImRoom(id.ToString()).Members);

            UnionManager.Instance.GetUnionModel().GetUnionSign().RequestSign();
            Assert.True(_game.RunUntil(() => union.Signed.Contains(world.Me.Uid), 10));
            Assert.Equal(GameServer.Server.UnionSignCtb, union.Contribution);

            Quit(_game);
            Assert.Equal(0, CSharpSingleton<UnionData>.Instance.UnionId);
            Assert.DoesNotContain(union, world.Unions);
            Assert.DoesNotContain(world.Me.Uid, world.ImRoom(id.ToString()).Members);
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
