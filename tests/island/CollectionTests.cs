using System.Linq;
using GameServer;
using Xunit;

namespace Tests.Island
{
    // Jobs 25-27: pets, the handbook and the puzzle, through the managers their panels call.
    [Collection("game")]
    public class CollectionTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public CollectionTests(GameFixture game)
        {
            _game = game;
            IslandPlay.Ready(game);
        }

        private PetMgr Pets()
        {
            Assert.True(_game.RunUntil(() => PetMgr.Instance != null && PetMgr.Instance.CheckID(Server.FirstPet), 20));
            return PetMgr.Instance;
        }

        [Fact]
        public void PetLevelsUpWithItsPatches()
        {
            PetMgr pets = Pets();
            Player me = W.Me;
            Pet pet = me.Pets[Server.FirstPet];
            int level = pet.Level;
            lock (W)
                me.Props["pet4"] = 5 * (level + 1);
            Global.userData.GetUserPropertyData("pet4").Value = me.Get("pet4");
            pets.LoadDatas();
            Assert.True(_game.RunUntil(() => !pets.IsLoading && pets.GetData(4).CanLevelUp, 10));
            pets.LevelUp(4);
            Assert.True(_game.RunUntil(() => pets.GetData(4).level == level + 1, 10));
            Assert.Equal(level + 1, pet.Level);
            Assert.Equal(0, me.Get("pet4"));
            Assert.Equal(0, pets.GetData(4).PatchData.Value);
            Assert.False(pets.GetData(4).CanLevelUp);
        }

        // Feeding spends a heart for one energy; with no patches the level-up is refused; a socket the player's stars don't open
        // is refused and the panel reloads the pets as the server has them.
        [Fact]
        public void PetFeedLevelAndCarryRules()
        {
            PetMgr pets = Pets();
            Player me = W.Me;
            Pet pet = me.Pets[Server.FirstPet];
            lock (W)
            {
                pet.Mp = 0;
                pet.MpAt = World.Now;
                me.Props["heart"] = 2;
                me.Props["pet4"] = 0;
            }
            pets.LoadDatas();
            Assert.True(_game.RunUntil(() => !pets.IsLoading && pets.GetData(4).mp == 0, 10));
            pets.Feed(4);
            Assert.True(_game.RunUntil(() => pets.GetData(4).mp == 1, 10));
            Assert.Equal(1, me.Get("heart"));
            Assert.Equal(1, Global.userData.Heart.Value);

            int level = pet.Level;
            pets.LevelUp(4);
            _game.Run(3);
            Assert.Equal(level, pet.Level);
            Assert.Equal(level, pets.GetData(4).level);

            Assert.True(me.Stars < Server.PetSocketStar);
            pets.SetCarryStatus(4, PetStatus.carryStar);
            pets.RequestStatusChange(false);
            Assert.True(_game.RunUntil(() => !pets.IsCarring && !pets.IsLoading, 10));
            _game.Run(2);
            Assert.Equal(4, pets.GetData(PetStatus.carryFree).id);
            Assert.Equal(0, pets.GetData(PetStatus.carryStar).id);
            Assert.Equal(0, pet.Status);
        }

        [Fact]
        public void HandbookPageLightsOnceItsBuildingIsDone()
        {
            Player me = W.Me;
            bool? done = null;
            HandbookMgr.LoadData(ok => done = ok);
            Assert.True(_game.RunUntil(() => done == true, 10));
            Assert.False(HandbookMgr.Instance.IsLighten(1));

            done = null;
            HandbookMgr.Instance.LightHandbook(me.Island + 1, ok => done = ok);
            Assert.True(_game.RunUntil(() => done != null, 10));
            Assert.False(done);

            lock (W)
            {
                if (me.Island == 1)
                {
                    me.Buildings[Server.HandbookBuilding] = Tables.MaxLevel;
                    me.Hp[Server.HandbookBuilding] = 1;
                }
            }
            done = null;
            HandbookMgr.Instance.LightHandbook(1, ok => done = ok);
            Assert.True(_game.RunUntil(() => done != null, 10));
            Assert.True(done);
            Assert.True(HandbookMgr.Instance.IsLighten(1));
            Assert.True(me.Handbook.ContainsKey(1));
        }

        // A piece sent to a friend leaves the player's pieces for his; a finished picture is rewarded once.
        [Fact]
        public void PuzzlePieceSentAndPictureRewarded()
        {
            Player me = W.Me, friend = W.Find(me.Friends[0]);
            Assert.True(_game.RunUntil(() => MonoSingleton<FriendMgr>.Instance.IsFriendDataBack, 20));
            if (UIPuzzle.Data == null)
                UIPuzzle.Data = new PuzzleData();
            PuzzleData puzzle = UIPuzzle.Data;
            Assert.True(_game.RunUntil(() => puzzle.totalPuzzleList.Count == Server.PicCount, 10));
            lock (W)
            {
                for (int i = 0; i < Server.PicCount; i++)
                    me.Pics[i] = i == 0 ? 2 : 1;
                me.PicComplete = false;
            }
            int mine = me.Pics[0], his = friend.Pics[0];
            CoroutineProxy.Start(puzzle.SendPuzzle(friend.Uid, 1));
            Assert.True(_game.RunUntil(() => me.Pics[0] == mine - 1, 10));
            Assert.Equal(his + 1, friend.Pics[0]);
            Assert.Contains(friend.PicMessages, m => m.From == me.Uid && m.PicId == 1);

            CoroutineProxy.Start(puzzle.RequestComplete());
            Assert.True(_game.RunUntil(() => puzzle.isComplete, 10));
            Assert.True(me.PicComplete);
            Assert.All(me.Pics, n => Assert.Equal(0, n));
            long money = me.Money;
            int rewards = me.PicRewards;
            bool rewarded = false;
            CoroutineProxy.Start(puzzle.RequestReward(() => rewarded = true));
            Assert.True(_game.RunUntil(() => rewarded, 10));
            Assert.Equal(rewards + 1, me.PicRewards);
            Assert.True(me.Money > money);
            Assert.Equal(me.Money, Global.userData.Money.Value);
            Assert.False(me.PicComplete);
        }
    }
}
