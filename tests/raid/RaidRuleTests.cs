/*
 * Tests the raid rules against the running game server. Each test sets player state directly under
 * a lock on the shared World, then sends requests through Post and compares each reply's numeric
 * ret with a CALVOTEC_ERR value. Some replies are also fed to the game's own LitJson parsers, to
 * check that the client reads them the same way the server meant. The constructor copies
 * friendships, buildings, hp, mini shields and windbell state for every player present, and
 * Dispose writes those copies back in place. Friends and Fire set up a friendship or a pending
 * fire shot without going through the server's own requests.
 */
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using Xunit;
using E = pb.CALVOTEC_ERR;

namespace Tests.Raid
{
    // The rules and error paths the raid tests rest on: the server's answers and how the game's own data reads them.
    [Collection("game")]
    public class RaidRuleTests : System.IDisposable
    {
        private readonly GameFixture _game;
        private readonly World _world;
        private readonly Player _anna, _bruno, _chen;
        /// <summary>
        /// Copies taken in the constructor, keyed by player. Dispose walks the keys of _friends, so
        /// only players present at construction are restored.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Player, int[]> _friends, _buildings, _miniShields;
        private readonly System.Collections.Generic.Dictionary<Player, float[]> _hp;
        /// <summary>
        /// Windbell state per player: which gift boxes still stand, whether the dragon is up, and
        /// the BoxesEmptyAt value, all restored together.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<Player, (bool[] Boxes, bool Dragon, long EmptyAt)> _windbells;

        public RaidRuleTests(GameFixture game)
        {
            _game = game;
            _world = game.Server.World;
            _anna = _world.Find(10002);
            _bruno = _world.Find(10003);
            _chen = _world.Find(10004);
            // The copies are read under the same lock the tests take for their writes, so they are
            // read in step with those writes.
            lock (_world)
            {
                // ToArray takes a separate copy, so later edits to the live friend and shield
                // lists cannot change the copy; Clone does the same for the int and float arrays.
                _friends = _world.Players.ToDictionary(p => p, p => p.Friends.ToArray());
                _buildings = _world.Players.ToDictionary(p => p, p => (int[])p.Buildings.Clone());
                _miniShields = _world.Players.ToDictionary(p => p, p => p.MiniProtected.ToArray());
                _hp = _world.Players.ToDictionary(p => p, p => (float[])p.Hp.Clone());
                _windbells = _world.Players.ToDictionary(p => p, p => ((bool[])p.Boxes.Clone(), p.Dragon, p.BoxesEmptyAt));
            }
        }

        // The friendships, islands, mini shields and windbells the rules need are undone for the other tests.
        public void Dispose()
        {
            // The copies are written back into the existing lists and arrays, so anything still
            // holding a reference to them sees the restored values.
            lock (_world)
                foreach (var f in _friends)
                {
                    // Clear then AddRange keeps the same list object and replaces only its
                    // contents.
                    f.Key.Friends.Clear();
                    f.Key.Friends.AddRange(f.Value);
                    // CopyTo fills the live arrays from index 0. It would throw if a live array
                    // had become shorter than its copy.
                    _buildings[f.Key].CopyTo(f.Key.Buildings, 0);
                    _hp[f.Key].CopyTo(f.Key.Hp, 0);
                    f.Key.MiniProtected.Clear();
                    f.Key.MiniProtected.AddRange(_miniShields[f.Key]);
                    (bool[] boxes, f.Key.Dragon, f.Key.BoxesEmptyAt) = _windbells[f.Key];
                    // The box array is deconstructed out of the tuple first and then copied into
                    // the live Boxes array, while Dragon and BoxesEmptyAt are assigned straight
                    // back.
                    boxes.CopyTo(f.Key.Boxes, 0);
                }
        }

        /// <summary>
        /// Passes this fixture to RaidJobTests.Post, so every request here goes to the same server
        /// as the other raid tests.
        /// </summary>
        private JsonNode Post(Player p, string route, params (string, object)[] fields)
        {
            return RaidJobTests.Post(_game, p, route, fields);
        }

        /// <summary>
        /// Reads the reply's numeric "ret" field; 0 means success, and any other value is compared
        /// with a CALVOTEC_ERR code.
        /// </summary>
        private static int Ret(JsonNode reply)
        {
            return (int)reply["ret"];
        }

        /// <summary>
        /// Both directions are removed first, so calling with true never adds a second entry, and
        /// calling with false leaves the two players unfriended on both sides.
        /// </summary>
        private void Friends(Player a, Player b, bool friends)
        {
            lock (_world)
            {
                a.Friends.Remove(b.Uid);
                b.Friends.Remove(a.Uid);
                if (friends)
                {
                    a.Friends.Add(b.Uid);
                    b.Friends.Add(a.Uid);
                }
            }
        }

        /// <summary>
        /// Leaves the attacker as though a spin had just landed on fire aimed at the target, with a
        /// multiple of 1, which the attack request then spends.
        /// </summary>
        private void Fire(Player attacker, Player target)
        {
            lock (_world)
            {
                attacker.WheelStatus = "fire";
                attacker.FireTarget = target.Uid;
                attacker.WheelMultiple = 1;
            }
        }

        [Fact]
        public void AttackNeedsAPendingFireAnAllowedTargetAndAStandingBuilding()
        {
            // The setup leaves every check unmet: no pending fire, building index 2 standing at
            // level 1 with no hp, no wanted order on chen, and no raid history for bruno.
            lock (_world)
            {
                _bruno.WheelStatus = "";
                _chen.Hp[2] = 0;
                _chen.Buildings[2] = 1;
                _chen.WantedUntil = 0;
                _bruno.Raids.Clear();
            }
            Friends(_bruno, _chen, false);
            // The request id is the building index plus one, so id 3 here names building index 2,
            // the one left with no hp.
            Assert.Equal((int)E.E_USER_WEAPON_ATTACK_NO_ATTACK_TIMES, Ret(Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 1), ("type", 0))));
            Fire(_bruno, _anna);
            // With the fire aimed at anna, each attack type on chen is refused with its own code:
            // the plain shot, revenge with no raids, wanted with no order, and friend with the two
            // unfriended.
            Assert.Equal((int)E.E_USER_WEAPON_ATTACK_TYPE, Ret(Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 1), ("type", 0))));
            Assert.Equal((int)E.E_USER_WEAPON_ATTACK_TYPE_REVENGE, Ret(Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 1), ("type", 1))));
            Assert.Equal((int)E.E_USER_WEAPON_ATTACK_WANT_FINISHED, Ret(Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 1), ("type", 3))));
            Assert.Equal((int)E.E_USER_WEAPON_ATTACK_TYPE_FRIEND, Ret(Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 1), ("type", 2))));
            Fire(_bruno, _chen);
            // Aimed correctly this time, so the only check left failing is the building with zero
            // hp.
            Assert.Equal((int)E.E_USER_WEAPON_ATTACK_TARGET_BUILD_FINISH, Ret(Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 3), ("type", 0))));
            // A refused attack leaves the pending fire in place, so one pending fire survives
            // every refusal above.
            Assert.Equal("fire", _bruno.WheelStatus);
        }

        // A shield blocks the shot for half the coins; a damaged building is destroyed by the next one, its level gone. AttackResultData
        // reads both, and the island's data reads the destroyed building so.
        [Fact]
        public void ShieldBlocksThenBuildingsBreakInTwoShots()
        {
            lock (_world)
            {
                _chen.Shields = 1;
                _chen.MiniProtected.Clear();
                _chen.Hp[0] = 1;
                _chen.Buildings[0] = 2;
            }
            // Price is read before the shot. For a price of 1000 the blocked shot pays bruno 500;
            // the integer division rounds an odd price down.
            long money = _bruno.Money, price = Tables.Price(_chen.Island, 0, 0);
            Fire(_bruno, _chen);
            JsonNode blocked = Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 1), ("type", 0));
            Assert.Equal(1, (int)blocked["shield"]);
            Assert.Equal(0, _chen.Shields);
            Assert.Equal(1f, _chen.Hp[0]);
            Assert.Equal(money + price / 2, _bruno.Money);
            // The System.Text.Json reply is turned back into a string and parsed by LitJson,
            // because the game's parsers only take LitJson data.
            var defended = LitJson.JsonMapper.ToObject(blocked.ToJsonString());
            Assert.Equal(AttackDefendType.ShieldDefend, (AttackDefendType)JsonUtils.GetInt(defended, "shield", 0));

            Fire(_bruno, _chen);
            // With the shield spent, the second shot succeeds and leaves hp at 0.5. The third shot
            // then takes it to 0 and also drops the building level from 2 to 0.
            Assert.Equal(0, Ret(Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 1), ("type", 0))));
            Assert.Equal(0.5f, _chen.Hp[0]);
            Fire(_bruno, _chen);
            JsonNode destroyed = Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 1), ("type", 0));
            Assert.Equal(0f, (float)destroyed["hp"]);
            Assert.Equal(0f, _chen.Hp[0]);
            Assert.Equal(0, _chen.Buildings[0]);
            var island = new IslandData();
            island.ParseBuildings(LitJson.JsonMapper.ToObject(Server.Planet(_chen).ToJsonString()), false);
            Assert.Equal(2, island.GetBuildingStatus(0));
        }

        // A friend's umbrella turns the shot to the guard's island, and the guard's own spin never aims at him; a mercy spares the
        // target for coins he pays.
        [Fact]
        public void UmbrellaTurnsTheShotAndMercySparesTheTarget()
        {
            lock (_world)
            {
                // Anna's and bruno's ProtectUntil and every player's Protecting are cleared, so no
                // earlier guard gets in the way of the umbrella; her hp and shields are reset so
                // the turned shot lands in full.
                _anna.Props["umbrella"] = 1;
                _anna.ProtectUntil = 0;
                _bruno.ProtectUntil = 0;
                foreach (Player p in _world.Players)
                    p.Protecting = 0;
                _anna.Hp[1] = 1;
                _anna.Shields = 0;
                _anna.MiniProtected.Clear();
            }
            Friends(_anna, _bruno, true);
            Friends(_chen, _bruno, true);
            Assert.Equal(0, Ret(Post(_anna, "funWay/useUmbrella/", ("fuid", _bruno.Uid))));
            // Bruno already has a guard, so chen's umbrella on him is refused.
            Assert.Equal((int)E.E_FUNWAY_HAD_BEEN_PROTECT, Ret(Post(_chen, "funWay/useUmbrella/", ("fuid", _bruno.Uid))));
            // Her own attack spins never aim her at the friend she guards: the shot would be turned on herself.
            for (int i = 0; i < 12; i++)
            {
                lock (_world)
                {
                    // Each spin is given the forced next segment and full energy, so all twelve
                    // spins end in fire and the check covers twelve target picks rather than one.
                    _anna.NextSegment = 2;
                    _anna.Energy = _anna.MaxEnergy;
                }
                Assert.Equal(0, Ret(Post(_anna, "zhuanpan/play/", ("multiple", 1))));
                Assert.Equal("fire", _anna.WheelStatus);
                Assert.NotEqual(_bruno.Uid, _anna.FireTarget);
            }
            // The fire left over from the last spin is cleared so it plays no part in the shots
            // that follow.
            lock (_world)
                _anna.WheelStatus = "";
            Fire(_chen, _bruno);
            // The shot at bruno is not spent. The reply names anna as the new fireTarget, and the
            // pending fire set just above carries over to the next request.
            JsonNode turned = Post(_chen, "userweapon/attack/", ("puid", _bruno.Uid), ("id", 2), ("type", 0));
            Assert.Equal(_anna.Uid, (int)turned["fireTarget"]["uid"]);
            // preUid names the guarded friend, and the shot lands on anna's building index 1
            // through the same pending fire, taking her hp from 1 to 0.5.
            JsonNode hit = Post(_chen, "userweapon/attack/", ("puid", _anna.Uid), ("id", 2), ("type", 0), ("preUid", _bruno.Uid));
            Assert.Equal(0, Ret(hit));
            Assert.Equal(0.5f, _anna.Hp[1]);

            lock (_world)
            {
                _bruno.Props["mercy"] = 1;
                _bruno.MercyTimes = 0;
                // Anna's guard is cleared again so it plays no part in the mercy shots below.
                _anna.ProtectUntil = 0;
            }
            Fire(_chen, _bruno);
            // Accepting a mercy before bruno has used one is refused; using a second while the
            // first is in force is refused as well.
            Assert.Equal((int)E.E_FUNWAY_MERCY_NOT_IN_USE, Ret(Post(_chen, "funWay/acceptMercy/", ("fuid", _bruno.Uid), ("attackType", "fire"))));
            Assert.Equal(0, Ret(Post(_bruno, "funWay/use/", ("type", "mercy"))));
            Assert.Equal((int)E.E_FUNWAY_CARD_CAR_IN_USE, Ret(Post(_bruno, "funWay/use/", ("type", "mercy"))));
            Fire(_chen, _bruno);
            long his = _bruno.Money, mine = _chen.Money;
            var target = new IslandData();
            // FireTarget's reply is what chen's game would read before the shot; its mercy amount
            // is the sum the accept must move between the two players.
            target.Parse(LitJson.JsonMapper.ToObject(_game.Server.FireTarget(_chen, _bruno).ToJsonString()));
            Assert.True(target.mercyParms.hasMercy);
            Assert.Equal(0, Ret(Post(_chen, "funWay/acceptMercy/", ("fuid", _bruno.Uid), ("attackType", "fire"))));
            Assert.Equal(his - target.mercyParms.money, _bruno.Money);
            Assert.Equal(mine + target.mercyParms.money, _chen.Money);
            // The accepted mercy spends one use, leaving bruno's count one below FunPropTimes, and
            // clears chen's pending spin, so he cannot shoot afterwards.
            Assert.Equal(GameServer.Server.FunPropTimes - 1, _bruno.MercyTimes);
            Assert.Equal("", _chen.WheelStatus);
        }

        // Police keeps half of what a thief takes; a steal needs its pending spin and one of its three targets.
        [Fact]
        public void StealRulesAndPolice()
        {
            lock (_world)
            {
                _chen.WheelStatus = "";
                _anna.PoliceTimes = 1;
                // Anna has one police use running for 100 more than World.Now, so it is in force
                // during the steal below.
                _anna.PoliceUntil = World.Now + 100;
            }
            Assert.Equal((int)E.E_USER_WEAPON_NOT_STEAL_TIMES, Ret(Post(_chen, "userweapon/steal/", ("id", 0))));
            lock (_world)
            {
                _chen.WheelStatus = "steal";
                _chen.WheelMultiple = 1;
                // The three targets are picked by a 0-based id, so id 3 is out of range; bruno
                // appearing twice does not matter here.
                _chen.StealTargets = new[] { _anna.Uid, _bruno.Uid, _bruno.Uid };
            }
            Assert.Equal((int)E.E_USER_WEAPON_STEAL_ID, Ret(Post(_chen, "userweapon/steal/", ("id", 3))));
            long hers = _anna.Money;
            JsonNode reply = Post(_chen, "userweapon/steal/", ("id", 0));
            // Worked example: anna holding 1000 gives full = 50; police keeps 25 and she loses 25.
            // With 1020, full = 51, police keeps 25 and she loses 26, which is also what stealInfo
            // reports to the thief.
            long full = hers / 20;
            Assert.Equal(hers - (full - full / 2), _anna.Money);
            var info = new StealData();
            info.Parse(LitJson.JsonMapper.ToObject(reply["data"]["stealInfo"][0].ToJsonString()));
            Assert.Equal(full - full / 2, info.money);
            Assert.Equal(0, _anna.PoliceTimes);
        }

        // A wanted order needs a bad guy, a wanted prop and no running order; attacking the wanted player pays the wanted reward once.
        [Fact]
        public void WantedOrderRules()
        {
            lock (_world)
            {
                // This raid record makes chen one of anna's bad guys; bruno has none, so the order
                // on him is refused before props are even counted.
                _anna.Raids.Add(new GameServer.Raid { Uid = _chen.Uid, Type = "steal", Money = 10, Time = World.Now });
                _anna.Props["tongjiling"] = 0;
                _chen.WantedUntil = 0;
            }
            Assert.Equal((int)E.E_TONGJI_GET_ENEMY_INFO, Ret(Post(_anna, "tongji/use/", ("puid", _bruno.Uid))));
            Assert.Equal((int)E.E_TONGJI_LESS_PROP, Ret(Post(_anna, "tongji/use/", ("puid", _chen.Uid))));
            lock (_world)
                _anna.Props["tongjiling"] = 2;
            Assert.Equal(0, Ret(Post(_anna, "tongji/use/", ("puid", _chen.Uid))));
            // Anna still holds a prop here, so this refusal comes from the order already running
            // on chen, not from a lack of props.
            Assert.Equal((int)E.E_TONGJI_HAD_BEEN_TONGJI, Ret(Post(_anna, "tongji/use/", ("puid", _chen.Uid))));
            var list = BadGuysData.AnalyseData(LitJson.JsonMapper.ToObject(Post(_anna, "tongji/list/")["data"].ToJsonString()));
            // List index 1 of the parsed bad-guy data should show chen with anna's own order on
            // him.
            Assert.True(list.GetListFromIndex(1).First(b => b.uid == _chen.Uid.ToString()).IsIWanted);

            lock (_world)
            {
                _chen.Shields = 0;
                _chen.MiniProtected.Clear();
                _chen.Buildings[4] = 1;
                _chen.Hp[4] = 1;
            }
            // Bruno is made anna's friend before shooting chen with type 3, so his wanted attack
            // counts for her order.
            Friends(_bruno, _anna, true);
            Fire(_bruno, _chen);
            JsonNode hit = Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 5), ("type", 3));
            // The reward equals the price of building index 4, the one id 5 names; via[0] records
            // that it came through the wanted order.
            Assert.Equal(Tables.Price(_chen.Island, 4, 0), (long)hit["tongjiReward"]);
            Assert.Equal("wanted", (string)hit["via"][0]["t"]);
            Fire(_bruno, _chen);
            // The same order refuses a second wanted attack, so the reward is paid once.
            Assert.Equal((int)E.E_USER_WEAPON_ATTACK_WANT_FINISHED, Ret(Post(_bruno, "userweapon/attack/", ("puid", _chen.Uid), ("id", 5), ("type", 3))));
        }

        // A mini shield goes only on a built building, once, within the daily and standing limits.
        [Fact]
        public void MiniShieldLimits()
        {
            lock (_world)
            {
                _bruno.Props["miniShield"] = 5;
                _bruno.MiniProtected.Clear();
                _bruno.MiniUsed = 0;
                _bruno.MiniDay = World.Today;
                // Building index 3 is left unbuilt while bruno has five props and a fresh day
                // count.
                _bruno.Buildings[3] = 0;
            }
            // Id 4 names the unbuilt index 3 and is refused as a bad parameter.
            Assert.Equal((int)E.E_PARAM_VALIDITY, Ret(Post(_bruno, "userplanet/protect/", ("id", 4))));
            Assert.Equal(0, Ret(Post(_bruno, "userplanet/protect/", ("id", 1))));
            Assert.Equal((int)E.E_USER_ISLAND_BUILD_PROTECT, Ret(Post(_bruno, "userplanet/protect/", ("id", 1))));
            JsonNode second = Post(_bruno, "userplanet/protect/", ("id", 2));
            // Refused after two shields while three props remain, so the cap here is not the prop
            // count; the parsed data shows shields on ids 1 and 2, three props left and two used
            // today.
            Assert.Equal((int)E.E_USER_ISLAND_PROTECT_MAX, Ret(Post(_bruno, "userplanet/protect/", ("id", 3))));
            var data = new MiniShieldData();
            data.ParseData(LitJson.JsonMapper.ToObject(second["data"].ToJsonString()));
            Assert.Equal(new[] { 1, 2 }, data.ProtectedBuildings);
            Assert.Equal(3, data.Amount);
            Assert.Equal(2, data.UsedAmountToday);
        }

        // Shots cost snowballs and need a gift; the dragon bursts every gift left; a set of pieces is exchanged once owned.
        [Fact]
        public void SlingshotRules()
        {
            lock (_world)
            {
                _bruno.Props["snowBall"] = 0;
                // Every box stands except index 0, and the dragon is up, so only the missing box
                // and the out-of-range dragon id behave differently.
                System.Array.Fill(_anna.Boxes, true);
                _anna.Boxes[0] = false;
                _anna.Dragon = true;
                _anna.BoxesEmptyAt = 0;
                System.Array.Fill(_bruno.SlingshotPics, 0);
            }
            Friends(_bruno, _anna, true);
            Assert.Equal((int)E.E_SLINGSHOT_SHOT_NO_BALL, Ret(Post(_bruno, "slingshot/shot/", ("target", _anna.Uid), ("boxId", 2))));
            lock (_world)
                _bruno.Props["snowBall"] = 3;
            // boxId is 1-based, so boxId 1 is index 0, the box already gone; boxId 2 is standing
            // and the shot succeeds.
            Assert.Equal((int)E.E_SLINGSHOT_SHOT_BOX, Ret(Post(_bruno, "slingshot/shot/", ("target", _anna.Uid), ("boxId", 1))));
            Assert.Equal(0, Ret(Post(_bruno, "slingshot/shot/", ("target", _anna.Uid), ("boxId", 2))));
            // boxId 100 is the dragon; bursting it empties every box, and the reply carries a
            // reward for each.
            JsonNode boom = Post(_bruno, "slingshot/shot/", ("target", _anna.Uid), ("boxId", 100));
            Assert.Equal(10, boom["data"]["boomReward"].AsObject().Count);
            Assert.True(_anna.Boxes.All(b => !b));
            var bird = new AngryBirdData();
            bird.OnShot(LitJson.JsonMapper.ToObject(boom["data"].ToJsonString()));
            Assert.Equal(1, bird.ShotBirdCount);
            Assert.Equal(11, bird.selfProps.Sum());
            // The client's IsCanExchange answer for index 4 is compared with bruno's piece counts
            // as the server holds them.
            Assert.Equal(bird.IsCanExchange(4), _bruno.SlingshotPics.Any(n => n == 0));
            // The client uses 0-based indexes and the request uses 1-based ones. FirstOrDefault
            // gives -1 when every index answers true, and then no exchange is sent.
            int index = Enumerable.Range(0, 5).FirstOrDefault(i => !bird.IsCanExchange(i), -1);
            if (index >= 0)
                Assert.Equal(0, Ret(Post(_bruno, "action/reward/", ("id", "slingshot"), ("index", index + 1))));
            // With every piece count zeroed, the next exchange must be refused for missing pieces.
            lock (_world)
                System.Array.Fill(_bruno.SlingshotPics, 0);
            Assert.Equal((int)E.E_SLINGSHOT_REWARD_BABY_LESS, Ret(Post(_bruno, "action/reward/", ("id", "slingshot"), ("index", 1))));
        }

        // The boss takes the damage the game's encrypted, signed hit carries; a bad sign or no shell is refused; the killer's reward is taken once,
        // as the reward list then says; a new day gives the day's shells and free summon back.
        [Fact]
        public void DungeonHitsAreDecodedSignedAndRewardedOnce()
        {
            lock (_world)
            {
                // Clearing Dungeon and giving one free summon lets create open a fresh boss for
                // anna.
                _anna.Dungeon = null;
                _anna.FreeSummons = 1;
                _anna.Props["dungeongun"] = 2;
            }
            string id = (string)Post(_anna, "dungeon/create")["data"]["dungeon_id"];
            Dungeon boss = _world.Dungeons[id];
            string data = DungeonData.AttackDataEncryption(20, 2);
            // The sign is the MD5 of the payload, the dungeon id and the salt, in that order; the
            // bad sign deals no damage, since hp then falls by only the one signed hit.
            string sign = Utils.StringToMD5(data + id + GameServer.Server.DungeonSalt);
            Assert.Equal((int)E.E_DUNGEON_SIGN, Ret(Post(_anna, "dungeon/attack", ("dungeon_id", id), ("data", data), ("sign", "x"))));
            Assert.Equal(0, Ret(Post(_anna, "dungeon/attack", ("dungeon_id", id), ("data", data), ("sign", sign))));
            // The payload built from 20 and 2 takes 40 hp off the boss.
            Assert.Equal(boss.Hp - 40, boss.RemainHp);
            lock (_world)
                boss.RemainHp = 10;
            // The boss has 10 left, so this hit ends at 0 rather than going below it.
            JsonNode kill = Post(_anna, "dungeon/attack", ("dungeon_id", id), ("data", data), ("sign", sign));
            Assert.Equal(0, boss.RemainHp);
            var info = new DungeonRewardInfo(LitJson.JsonMapper.ToObject(kill["data"].ToJsonString()));
            Assert.True(info.IsBossDeafeat());
            // The 50 matches the damage anna dealt: 40 from the first hit plus the 10 left at the
            // kill.
            Assert.Equal(GameServer.Server.DungeonDamageCoins * 50L, JsonUtils.GetLong(info.rewardJson, "money", 0));
            Assert.Equal((int)E.E_DUNGEON_ATTACK_BOSS_DIE, Ret(Post(_anna, "dungeon/attack", ("dungeon_id", id), ("data", data), ("sign", sign))));
            // The reward is first only claimable; taking it pays the same sum, a second claim is
            // refused, and the list then shows it taken, with one reward entry.
            Assert.True(RewardItem(id).CanReward());
            long money = _anna.Money;
            Assert.Equal(0, Ret(Post(_anna, "dungeon/reward", ("dungeon_id", id))));
            Assert.Equal(money + GameServer.Server.DungeonDamageCoins * 50L, _anna.Money);
            Assert.Equal((int)E.E_DUNGEON_REWARD_HAD_REWARD, Ret(Post(_anna, "dungeon/reward", ("dungeon_id", id))));
            Assert.True(RewardItem(id).HasRewarded());
            Assert.Equal(1, new RewardData(RewardItem(id).rewardJson).RewardCount);
            lock (_world)
                _anna.DungeonDay = 0;
            JsonNode day = Post(_anna, "dungeon/entrance")["data"];
            Assert.Equal((5, 1), ((int)day["remain_attack"], (int)day["call_num"]));
            Assert.Equal(5, _anna.Get("dungeongun"));
        }

        private DungeonRewardInfoItem RewardItem(string id)
        {
            // Asks the server for the reward list and picks the entry for this dungeon id; Single
            // throws if there is none or more than one.
            return JsonUtils.GetArray(LitJson.JsonMapper.ToObject(Post(_anna, "dungeon/rewards").ToJsonString()), "data").Select(j => new DungeonRewardInfoItem(j)).Single(i => i.id == id);
        }

        // Only the owner and his friends may cut, a friend's cut answering with his own island; two wrong lines blow the building up;
        // a shield keeps the bomb off.
        [Fact]
        public void CarnivalBombRules()
        {
            lock (_world)
            {
                _chen.Bombs.Clear();
                _chen.Shields = 0;
                _chen.Buildings[1] = 1;
                _chen.Hp[1] = 1;
                _bruno.WheelStatus = "boom";
                _bruno.FireTarget = _chen.Uid;
            }
            Friends(_bruno, _chen, false);
            Assert.Equal(0, Ret(Post(_bruno, "userweapon/boom/", ("puid", _chen.Uid), ("id", 2), ("type", 0))));
            // The bomb is looked up by the building id the boom named, 2.
            Bomb bomb = _chen.Bombs[2];
            int[] wrong = Enumerable.Range(0, 4).Where(l => l != bomb.RightLine).ToArray();
            pb.CarinvalBoomDownRsp Cut(Player p, int line)
            {
                // The cut is posted as a plain form with HttpClient because its reply is protobuf,
                // not the JSON that Post reads.
                var form = new System.Collections.Generic.Dictionary<string, string> { ["_uid"] = p.Uid.ToString(), ["fuid"] = _chen.Uid.ToString(), ["buildingId"] = "2", ["boomId"] = bomb.Id.ToString(), ["line"] = line.ToString() };
                using var http = new System.Net.Http.HttpClient();
                var bytes = http.PostAsync(_game.Server.Root + "carnival/boomDown", new System.Net.Http.FormUrlEncodedContent(form)).Result.Content.ReadAsByteArrayAsync().Result;
                return ProtoBuf.Serializer.Deserialize<pb.CarinvalBoomDownRsp>(new System.IO.MemoryStream(bytes));
            }
            // Bruno is not yet chen's friend, so his cut is refused.
            Assert.Equal((int)E.E_CARNIVAL_BOOM_DOWN_NOT_IN_ROOM, Cut(_bruno, wrong[0]).ret);
            // A friend's cut answers with the cutter's own island, which his game writes on his own (CarnivalMgr.DefuseBomb).
            Friends(_bruno, _chen, true);
            pb.CarinvalBoomDownRsp cut = Cut(_bruno, wrong[0]);
            Assert.Equal((0, _bruno.Stars, _bruno.Island), (cut.boom, cut.planet.star, cut.planet.curPlanet));
            // A line that is already cut is refused even to the island's owner.
            Assert.Equal((int)E.E_CARNIVAL_BOOM_DOWN_HAD_CUT, Cut(_chen, wrong[0]).ret);
            // The second wrong line blows the bomb: building index 1 loses its hp and level, and
            // the bomb is gone.
            pb.CarinvalBoomDownRsp blown = Cut(_chen, wrong[1]);
            Assert.Equal(BombDefuseStatus.CutBoom, (BombDefuseStatus)blown.boom);
            Assert.Equal((0f, 0), (_chen.Hp[1], _chen.Buildings[1]));
            Assert.Empty(_chen.Bombs);

            lock (_world)
            {
                _chen.Shields = 1;
                _chen.Hp[1] = _chen.Buildings[1] = 1;
                _bruno.WheelStatus = "boom";
            }
            // With a shield up, the boom returns shield 1 and places no bomb.
            Assert.Equal(1, (int)Post(_bruno, "userweapon/boom/", ("puid", _chen.Uid), ("id", 2), ("type", 0))["shield"]);
            Assert.Empty(_chen.Bombs);

            // A player without friends (a new guest) gets a bomb for an island with a building standing, not the first player's empty one:
            // there the carnival's guide would wait for a building to point at forever.
            Player me = _world.Me;
            lock (_world)
            {
                // ToList copies the friend list first, because Friends removes entries from the
                // live list while it is being walked.
                foreach (int friend in _bruno.Friends.ToList())
                    Friends(_bruno, _world.Find(friend), false);
                // The first player's buildings are all cleared, so a bomb aimed there would have
                // nothing standing.
                System.Array.Clear(me.Buildings, 0, me.Buildings.Length);
                _bruno.Energy = 1;
                _bruno.NextSegment = 1;
            }
            // The spin is asked for the carnival wheel, with one energy and the next segment
            // forced.
            Assert.Equal("carnival", (string)Post(_bruno, "zhuanpan/play/", ("type", _world.Carnival.Id), ("multiple", 1))["data"]["rewardType"]);
            Assert.Equal("boom", _bruno.WheelStatus);
            Player aim = _world.Find(_bruno.FireTarget);
            // Whoever the boom ends up aimed at must have at least one building with a level above
            // 0 and hp above 0.
            Assert.Contains(Enumerable.Range(0, Tables.BuildingNum), i => aim.Buildings[i] > 0 && aim.Hp[i] > 0);
            _bruno.WheelStatus = "";
        }

        // A carnival exchange row affords only with the pieces it needs and stops at its limit; the server refuses the same.
        [Fact]
        public void CarnivalExchangeNeedsThePiecesAndStopsAtItsLimit()
        {
            lock (_world)
            {
                _anna.Props["carnivalPiece"] = 2;
                _anna.Exchanged.Clear();
            }
            // Each call fetches the carnival detail again and parses its first exchange row, so
            // every check sees the server's current counts.
            CarnivalExchangeData Row() => new CarnivalExchangeData(LitJson.JsonMapper.ToObject(Post(_anna, "action/detail", ("id", "carnival"))["exchange"][0].ToJsonString()));
            Assert.False(Row().Afford);
            Assert.Equal((int)E.E_CARNIVAL_BOOM_REWARD_PIECE_NOT_ENOUGH, Ret(Post(_anna, "carnival/reward", ("id", 1))));
            lock (_world)
                _anna.Props["carnivalPiece"] = 9;
            Assert.True(Row().Afford);
            // Row() is fetched again at each loop check, so the limit is read from the server each
            // time; all of those exchanges must succeed.
            for (int i = 0; i < Row().ExchangeLimit; i++)
                Assert.Equal(0, Ret(Post(_anna, "carnival/reward", ("id", 1))));
            Assert.True(Row().IsArriveExchangeMax);
            Assert.Equal((int)E.E_CARNIVAL_BOOM_REWARD_OVER_LIMIT, Ret(Post(_anna, "carnival/reward", ("id", 1))));
            // The nine pieces are all used up across those exchanges, and one more exchange past
            // the limit is refused.
            Assert.Equal(0, _anna.Get("carnivalPiece"));
        }
    }
}
