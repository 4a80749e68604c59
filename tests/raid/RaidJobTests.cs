using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

namespace Tests.Raid
{
    // The raid jobs (11-18) played through the game's own managers and panels against the stand-in server.
    [Collection("game")]
    public class RaidJobTests : System.IDisposable
    {
        private readonly GameFixture _game;
        private readonly World _world;
        private Player Me { get { return _world.Me; } }
        private readonly int[] _buildings;
        private readonly float[] _hp;

        public RaidJobTests(GameFixture game)
        {
            _game = game;
            _world = game.Server.World;
            _game.RunUntil(() => Global.gameStatus == GameStatus.Playing && Global.Camera != null, 60);
            lock (_world)
            {
                _buildings = (int[])Me.Buildings.Clone();
                _hp = (float[])Me.Hp.Clone();
            }
        }

        // The player's island is left as the other tests found it.
        public void Dispose()
        {
            lock (_world)
            {
                _buildings.CopyTo(Me.Buildings, 0);
                _hp.CopyTo(Me.Hp, 0);
            }
        }

        // Another player's request, as his own client would post it.
        internal static JsonNode Post(GameFixture game, Player as_, string route, params (string Key, object Value)[] fields)
        {
            var form = new Dictionary<string, string> { ["_uid"] = as_.Uid.ToString() };
            foreach (var f in fields)
                form[f.Key] = f.Value.ToString();
            using var http = new HttpClient();
            var reply = http.PostAsync(game.Server.Root + route, new FormUrlEncodedContent(form)).Result;
            byte[] body = reply.Content.ReadAsByteArrayAsync().Result;
            return JsonNode.Parse(body);
        }

        // Job 11: a spin left an attack on Anna; the island is shown and the cannon fires at her first building.
        [Fact]
        public void AttackHitsTheChosenBuildingOfTheTarget()
        {
            Player anna = _world.Find(10002);
            long before;
            lock (_world)
            {
                anna.Shields = 0;
                anna.Hp[0] = 1;
                Me.WheelStatus = "fire";
                Me.FireTarget = anna.Uid;
                Me.WheelMultiple = 1;
                before = Me.Money;
            }
            var spin = new JsonObject { ["fireTarget"] = _game.Server.FireTarget(Me, anna) };
            AttackController.Instance.Initialize(LitJson.JsonMapper.ToObject(spin.ToJsonString()), 1);
            MonoSingleton<AttackIslandMgr>.Instance.ShowIsland(AttackController.Instance.attackInfoData.randomIslandData);
            Assert.True(_game.RunUntil(() => MonoSingleton<AttackActionMgr>.Instance.Island.data != null, 10));
            AttackController.Instance.StartCoroutine(MonoSingleton<AttackMgr>.Instance.RequestShoot(0));
            Assert.True(_game.RunUntil(() => AttackController.Instance.attackResultData != null, 10));

            Assert.Equal(0.5f, anna.Hp[0]);
            Assert.Equal(before + GameServer.Tables.Price(anna.Island, 0, 0), Me.Money);
            Assert.Equal("", Me.WheelStatus);
            Assert.Contains(anna.Raids, x => x.Uid == Me.Uid && x.Type == "attack");
            Assert.Equal(0.5f, AttackController.Instance.attackResultData.leftHp);
            Assert.False(AttackController.Instance.attackResultData.IsDefend);
            Assert.Equal(Me.Money, Global.userData.Money.realValue);
        }

        // Job 12: Bruno's spin lands on steal and he digs on the player's island; the game learns it from the UserSteal push.
        [Fact]
        public void StealTakesCoinsAndTellsTheVictim()
        {
            Player bruno = _world.Find(10003);
            lock (_world)
            {
                bruno.WheelStatus = "steal";
                bruno.WheelMultiple = 1;
                bruno.StealTargets = new[] { Me.Uid, 10002, 10004 };
            }
            long mine = Me.Money, his = bruno.Money;
            JsonNode reply = Post(_game, bruno, "userweapon/steal/", ("id", 0));
            Assert.Equal(0, (int)reply["ret"]);
            long stolen = mine - Me.Money;
            Assert.True(stolen > 0);
            Assert.Equal(his + stolen, bruno.Money);
            Assert.Equal(stolen, (long)reply["data"]["stealInfo"][0]["money"]);
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value == Me.Money, 5));
        }

        // Job 13: a mini shield put on the second building through its panel; Chen's attack on it is then blocked by it.
        [Fact]
        public void MiniShieldProtectsABuildingFromOneAttack()
        {
            Player chen = _world.Find(10004);
            lock (_world)
            {
                Me.MiniProtected.Clear();
                Me.Buildings[1] = System.Math.Max(1, Me.Buildings[1]);
                Me.Props["miniShield"] = 1;
                Me.Hp[1] = 1;
                Me.Shields = 0;
            }
            CoroutineProxy.Start(UIUseMiniShield.Show(2, Vector3.zero, null));
            _game.Run(2);
            Object.FindObjectOfType<UIUseMiniShield>().Use();
            Assert.True(_game.RunUntil(() => Global.miniShieldData.ProtectedBuildings.Contains(2), 5));
            Assert.Equal(0, Global.userData.MiniShield.ValueInt);
            Assert.Equal(new[] { 2 }, Me.MiniProtected);

            lock (_world)
            {
                chen.WheelStatus = "fire";
                chen.FireTarget = Me.Uid;
            }
            JsonNode hit = Post(_game, chen, "userweapon/attack/", ("puid", Me.Uid), ("id", 2), ("type", 0));
            Assert.Equal(3, (int)hit["shield"]);
            Assert.Equal(1f, Me.Hp[1]);
            Assert.Empty(Me.MiniProtected);
        }

        // Job 14: Dita attacked the player; from her line in the bad guys list a wanted order is put on her.
        [Fact]
        public void WantedOrderIsPlacedOnABadGuy()
        {
            Player dita = _world.Find(10005);
            lock (_world)
            {
                Me.Raids.Add(new GameServer.Raid { Uid = dita.Uid, Type = "attack", Money = 1000, Time = World.Now });
                Me.Props["tongjiling"] = 2;
                dita.WantedUntil = 0;
            }
            Global.userData.Wanted.Value = 2;
            CoroutineProxy.Start(UIWantedUse.Show(dita.Uid.ToString(), dita.Name));
            _game.Run(2);
            Object.FindObjectOfType<UIWantedUse>().OnUseClick();
            Assert.True(_game.RunUntil(() => Global.userData.Wanted.ValueInt == 1, 10));
            Assert.Equal(Me.Uid, dita.WantedBy);
            Assert.True(dita.WantedUntil > World.Now);
        }

        // Job 15: the mercy prop is used from its panel; the server counts its times and the game shows it in use.
        [Fact]
        public void MercyPropIsUsedOnTheOwnIsland()
        {
            lock (_world)
            {
                Me.Props["mercy"] = 1;
                Me.MercyTimes = 0;
            }
            Assert.True(_game.RunUntil(() => MonoSingleton<FunPropMgr>.Instance.IsFunPropOpen(FunPropType.Mercy), 10));
            MonoSingleton<FunPropMgr>.Instance.UseProp(FunPropType.Mercy);
            Assert.True(_game.RunUntil(() => MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Mercy).Status == FunPropStatus.Using, 10));
            Assert.Equal(GameServer.Server.FunPropTimes, Me.MercyTimes);
            Assert.Equal(0, Me.Get("mercy"));
            Assert.Equal(0, Global.userData.FunProp_Mercy.ValueInt);
        }

        // Job 16: the slingshot is entered from the friend list event; its gifts and snowballs come from the server.
        [Fact]
        public void AngryBirdEntersWithTheServersWindbell()
        {
            lock (_world)
            {
                Me.Props["snowBall"] = 4;
                System.Array.Fill(Me.Boxes, true);
            }
            EventCenter.Invoke("AngryBirdEnter", null);
            Assert.True(_game.RunUntil(() => AngryBirdContext.Instance.data.ShotBirdCount == 4, 15));
            Assert.True(AngryBirdContext.Instance.data.windbellData.windbellGifts.All(g => g));
            CoroutineProxy.Start(AngryBirdContext.Instance.Exit());
            _game.Run(3);
        }

        // Job 17: the dungeon is entered and a boss summoned with the free summon of the day.
        [Fact]
        public void DungeonBossIsSummoned()
        {
            lock (_world)
            {
                Me.Dungeon = null;
                Me.FreeSummons = 1;
            }
            CoroutineProxy.Start(MonoSingleton<DungeonMgr>.Instance.EnterDungeon(0));
            Assert.True(_game.RunUntil(() => MonoSingleton<DungeonMgr>.Instance.Data != null && MonoSingleton<DungeonMgr>.Instance.Data.shellNumEveryDay > 0, 15));
            bool? created = null;
            MonoSingleton<DungeonMgr>.Instance.CreateBattle(ok => created = ok);
            Assert.True(_game.RunUntil(() => created != null, 10));
            Assert.True(created);
            Assert.NotNull(Me.Dungeon);
            Assert.Equal(Me.Dungeon.Id, MonoSingleton<DungeonMgr>.Instance.Data.id);
            Assert.Equal(Me.Dungeon.Hp, MonoSingleton<DungeonMgr>.Instance.Data.joinTotalHp);
            Assert.Equal(0, Me.FreeSummons);
        }

        // Job 18: Anna's carnival bomb lands on the player's first building (boom push); the game asks its detail and cuts the right line.
        [Fact]
        public void CarnivalBombIsDefusedOnTheRightLine()
        {
            Player anna = _world.Find(10002);
            lock (_world)
            {
                Me.Bombs.Clear();
                Me.Buildings[0] = System.Math.Max(1, Me.Buildings[0]);
                Me.Shields = 0;
                Me.Hp[0] = 1;
                anna.WheelStatus = "boom";
                anna.FireTarget = Me.Uid;
                Me.Props["boomPiece"] = 0;
            }
            Assert.Equal(0, (int)Post(_game, anna, "userweapon/boom/", ("puid", Me.Uid), ("id", 1), ("type", 0))["ret"]);
            Assert.True(_game.RunUntil(() => Global.islandData.bombDataDict.ContainsKey(0) && Global.islandData.bombDataDict[0].Status != BombStatus.None, 20));
            CarnivalBombData bomb = Global.islandData.bombDataDict[0];
            CoroutineProxy.Start(MonoSingleton<CarnivalMgr>.Instance.CheckBombDetail(bomb, false));
            Assert.True(_game.RunUntil(() => bomb.HasCheck, 10));
            Assert.Equal(Me.Bombs[1].Id, bomb.BombId);
            CoroutineProxy.Start(MonoSingleton<CarnivalMgr>.Instance.DefuseBomb(bomb, Me.Bombs[1].RightLine));
            Assert.True(_game.RunUntil(() => Me.Bombs.Count == 0, 10));
            Assert.True(_game.RunUntil(() => bomb.DefuseStatus == BombDefuseStatus.CutRight, 10));
            Assert.Equal(1, Me.Get("boomPiece"));
            Assert.Equal(1f, Me.Hp[0]);
        }
    }
}
