// Stand-in for the game's server: the raid routes (attack, steal, mini shield, bad guys and wanted orders, fun props, slingshot, dungeon, carnival).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using E = pb.CALVOTEC_ERR;

namespace GameServer
{
    public partial class Server
    {
        public const int MiniDailyMax = 3, MiniMaxProtect = 2, FunPropTimes = 3, FunPropSeconds = 86400, UmbrellaSeconds = 28800, WantedSeconds = 86400;
        // action/detail/ answers by its "id": each part may add the activity it owns.
        public readonly Dictionary<string, Func<Request, JsonObject>> ActionDetails = new Dictionary<string, Func<Request, JsonObject>>();

        partial void AddRaidRoutes()
        {
            foreach (Player p in World.Players)
            {
                p.Props["tongjiling"] = 1;
                p.Props["miniShield"] = 2;
                p.Props["mercy"] = p.Props["police"] = p.Props["umbrella"] = 1;
                p.Props["snowBall"] = 5;
                p.Props["magicBottle"] = 1;
                p.Props["dungeongun"] = 5;
                p.Dragon = true;
                Array.Fill(p.Boxes, true);
                // The world's players are past the wanted guide, and past the dungeon's: their dungeon is open from the start, so its unlock
                // never leads them to a training boss, and no training (dunGuide) holds back the cannon's quick buy on a friend's boss.
                p.WantedGuided = p.DungeonGuided = true;
            }
            // Dita has summoned a boss her friends can fight.
            World.Find(10005).FreeSummons = 0;
            Summon(World.Find(10005));
            World.Carnival = new Carnival { Start = World.Now - 3600, End = World.Now + 7 * 86400 };
            // The target list's news line for a player with no news is drawn from these.
            Texts["AttackTarget.jokeNews0"] = "Looks like an easy target!";
            // The dungeon's rule window: its section titles, and the last section's timers (the boss's return, the daily shells).
            Texts["UI.Dungeon.Rules.title0"] = "Summon";
            Texts["UI.Dungeon.Rules.title1"] = "Fight";
            Texts["UI.Dungeon.Rules.title2"] = "Rewards";
            Texts["UI.Dungeon.Rules.title3"] = "Times";
            Texts["UI.Dungeon.Rules.title3.tip0"] = "{0} comes back in {1}";
            Texts["UI.Dungeon.Rules.title3.tip1"] = "{0} shells every day, next in {1}";
            Texts["UI.Dungeon.BossName"] = "Boss";
            Route("userweapon/attack", Attack);
            Route("userweapon/steal", Steal);
            Route("userplanet/protect", MiniShield);
            Route("tongji/list", r => Ok(new JsonObject { ["data"] = BadGuys(r.Player) }));
            Route("tongji/use", UseWanted);
            Route("tongji/guide", r =>
            {
                if (r.Player.WantedGuided)
                    return Fail((int)E.E_TONGJI_GUIDE_TIMES, "wanted guide done");
                r.Player.WantedGuided = true;
                // The guide's attack is the next one the wheel gives: its target list leads with the guide's own bad guy.
                r.Player.WantedGuideTarget = -1;
                return Ok();
            });
            Route("funWay/detail", r => FunWay(r.Player, Ok(new JsonObject { ["mercy"] = FunProp(r.Player, "mercy"), ["police"] = FunProp(r.Player, "police"), ["umbrella"] = FunProp(r.Player, "umbrella") })));
            Route("funWay/use", UseFunProp);
            Route("funWay/useUmbrella", UseUmbrella);
            Route("funWay/umbrellaMsg", UmbrellaList);
            Route("funWay/getUserDetail", r =>
            {
                Player f = World.Find(r.GetInt("fuid"));
                return f == null ? Fail((int)E.E_FUNWAY_UMBRELLA_GET_DETAIL, "no such friend") : FunWay(r.Player, Ok(FunProp(r.GetInt("type") == 0 ? Guard(r.Player) ?? f : f, "umbrella")));
            });
            Route("funWay/useUmCheck", r => FunWay(r.Player, Ok(new JsonObject { ["fstate"] = UmbrellaState(r.Player, World.Find(r.GetInt("fuid"))) })));
            Route("funWay/sendSos", SendSos);
            Route("funWay/acceptMercy", AcceptMercy);
            Route("action/detail", r =>
            {
                Func<Request, JsonObject> detail;
                return ActionDetails.TryGetValue(r.Get("id"), out detail) ? detail(r) : Fail((int)E.E_PARAM_VALIDITY, "no such activity");
            });
            Func<Request, object> spin = _routes["zhuanpan/play"];
            Route("zhuanpan/play", r => r.GetInt("type") > 0 ? CarnivalSpin(r) : WithTargets(r.Player, spin(r)));
            LoginParts.Add(RaidLogin);
            AddSlingshotRoutes();
            AddDungeonRoutes();
            AddCarnivalRoutes();
        }

        static bool Active(long until)
        {
            return until > World.Now;
        }

        // The friend guarding the player with his umbrella, if any.
        Player Guard(Player t)
        {
            return World.Players.FirstOrDefault(g => g.Protecting == t.Uid && Active(g.ProtectUntil));
        }

        static long AttackReward(Player t, int building, int multiple)
        {
            return Tables.Price(t.Island, building, 0) * multiple;
        }

        static long MercyMoney(Player t)
        {
            return Tables.Price(t.Island, 0, 0);
        }

        static long StealAmount(Player t, int multiple)
        {
            return Math.Min(t.Money, t.Money * multiple / 20);
        }

        static bool HasMercy(Player t)
        {
            return t.MercyTimes > 0 && Active(t.MercyUntil);
        }

        static JsonObject Mercy(Player t)
        {
            return new JsonObject { ["hasMercy"] = HasMercy(t) ? 1 : 0, ["reward"] = new JsonObject { ["money"] = MercyMoney(t) } };
        }

        // A target island as the attack reads it (IslandData.Parse): its owner, mercy, umbrella and buildings with their bombs.
        JsonObject Aim(Player t)
        {
            JsonObject aim = Target(t);
            aim["mercy"] = Mercy(t);
            aim["beProtect"] = Guard(t) != null ? 1 : 0;
            MarkBombs(t, aim["planet"]);
            return aim;
        }

        // A planet's buildings with the seconds left of their live bombs (IslandData.ParseBuildings reads bombLeftSecond).
        static void MarkBombs(Player p, JsonNode planet)
        {
            foreach (var bomb in p.Bombs.Where(b => Active(b.Value.Until)))
                planet["building"][bomb.Key - 1]["bombLeftSecond"] = bomb.Value.Until - World.Now;
        }

        // The attack targets of a pending "fire": the random one, the friends, and the revenge/wanted lists.
        public JsonObject FireTarget(Player p, Player t)
        {
            JsonObject fire = Aim(t);
            fire["friend"] = new JsonArray(p.Friends.Select(World.Find).Where(f => f != null).Select(f => (JsonNode)Target(f)).ToArray());
            var revenge = new JsonArray(p.Raids.Select(x => x.Uid).Distinct().Select(World.Find).Where(o => o != null).Select(o => (JsonNode)Target(o)).ToArray());
            var wanted = new JsonArray();
            foreach (Player w in World.Others(p).Where(w => Active(w.WantedUntil) && !w.WantedDone && (w.WantedBy == p.Uid || p.Friends.Contains(w.WantedBy))))
            {
                JsonObject o = Target(w);
                o["srcuid"] = w.WantedBy;
                o["srcname"] = World.Find(w.WantedBy).Name;
                wanted.Add(o);
            }
            // The wanted guide's bad guy leads an attack's lists: another island than the spin's, built, with the fewest buildings
            // destroyed (the guide's finger points at its first).
            Player guided = p.WantedGuideTarget != 0 && p.WheelStatus == "fire"
                ? World.Others(p).Where(o => o != t && o.Buildings.Any(l => l > 0)).OrderBy(o => o.Hp.Count(h => h <= 0)).FirstOrDefault() : null;
            if (guided != null)
            {
                p.WantedGuideTarget = guided.Uid;
                fire["wantGuide"] = Target(guided);
            }
            fire["revenge"] = new JsonObject { ["list"] = revenge, ["tongji"] = wanted, ["tongji_reward"] = new JsonArray(new JsonObject { ["type"] = "money", ["num"] = AttackReward(t, 0, p.WheelMultiple) }) };
            return fire;
        }

        // The island wheel's "fire" gets the full target lists (revenge, wanted, mercy, umbrella).
        object WithTargets(Player p, object reply)
        {
            if (p.WheelStatus == "fire" && reply is JsonObject json && json["data"] is JsonObject data && data["fireTarget"] != null)
                data["fireTarget"] = FireTarget(p, World.Find(p.FireTarget));
            return reply;
        }

        // What a target type allows: 0 the spin's random target, 1 a bad guy, 2 a friend, 3 a wanted player, 5 a friend's friend.
        int TargetError(Player p, Player t, int type, Request r)
        {
            switch (type)
            {
                case 0:
                    return t.Uid == p.FireTarget ? 0 : (int)E.E_USER_WEAPON_ATTACK_TYPE;
                case 1:
                    return p.Raids.Any(x => x.Uid == t.Uid) ? 0 : (int)E.E_USER_WEAPON_ATTACK_TYPE_REVENGE;
                case 2:
                    return p.Friends.Contains(t.Uid) ? 0 : (int)E.E_USER_WEAPON_ATTACK_TYPE_FRIEND;
                case 3:
                    if (r.GetInt("wantGuide") == 1)
                        return t.Uid == p.WantedGuideTarget ? 0 : (int)E.E_USER_WEAPON_ATTACK_TYPE_WANT;
                    if (!Active(t.WantedUntil) || t.WantedDone)
                        return (int)E.E_USER_WEAPON_ATTACK_WANT_FINISHED;
                    return t.WantedBy == p.Uid || p.Friends.Contains(t.WantedBy) ? 0 : (int)E.E_USER_WEAPON_ATTACK_TYPE_WANT;
                case 5:
                    Player via = World.Find(r.GetInt("tofrienduid"));
                    return via != null && p.Friends.Contains(via.Uid) && via.Friends.Contains(t.Uid) ? 0 : (int)E.E_USER_WEAPON_ATTACK_TYPE_TO_FRIEND_FLAG;
            }
            return (int)E.E_USER_WEAPON_ATTACK_TYPE;
        }

        // userweapon/attack/: the pending "fire" of a spin hits a building; a guard's umbrella turns the shot to the guard, a mini
        // shield on the building or a shield blocks it (half the reward), else the building is damaged, then destroyed (its level
        // gone with its hp, as the game's AttackResultData writes it).
        private object Attack(Request r)
        {
            Player p = r.Player, t = World.Find(r.GetInt("puid"));
            int type = r.GetInt("type"), id = r.GetInt("id"), pre = r.GetInt("preUid");
            if (p.WheelStatus != "fire")
                return Fail((int)E.E_USER_WEAPON_ATTACK_NO_ATTACK_TIMES, "no attack pending");
            if (t == null || t == p)
                return Fail((int)E.E_USER_WEAPON_ATTACK_GET_TARGET_PLANET, "no such target");
            Player aimed = pre != 0 ? World.Find(pre) : t;
            if (aimed == null || pre != 0 && Guard(aimed) != t)
                return Fail((int)E.E_FUNWAY_FIRE_UNPROTECT, "target not guarded by him");
            int error = TargetError(p, aimed, type, r);
            if (error != 0)
                return Fail(error, "target not allowed");
            if (id < 1 || id > t.Buildings.Length)
                return Fail((int)E.E_PARAM_VALIDITY, "no such building");
            Player guard = pre == 0 ? Guard(t) : null;
            if (guard != null)
                return Ok(new JsonObject { ["umbrella"] = guard.Uid, ["fireTarget"] = Aim(guard) });
            int b = id - 1;
            if (t.Buildings[b] == 0 || t.Hp[b] <= 0)
                return Fail((int)E.E_USER_WEAPON_ATTACK_TARGET_BUILD_FINISH, "building already destroyed");
            long reward = AttackReward(t, b, p.WheelMultiple), wanted = 0;
            int defend = t.MiniProtected.Remove(id) ? 3 : t.Shields > 0 ? 1 : 0;
            JsonObject pets = AttackPets(r, t, b, ref defend, reward);
            string result;
            if (defend > 0)
            {
                t.Shields -= defend == 1 ? 1 : 0;
                reward /= 2;
                result = "defense";
            }
            else
            {
                t.Hp[b] = t.Hp[b] >= 1 ? 0.5f : 0;
                t.Buildings[b] = t.Hp[b] > 0 ? t.Buildings[b] : 0;
                result = t.Hp[b] > 0 ? "damage" : "destroy";
            }
            var reply = new JsonObject();
            if (type == 3 && aimed.Uid == p.WantedGuideTarget)
            {
                p.WantedGuideTarget = 0;
                wanted = reward;
            }
            else if (type == 3)
            {
                aimed.WantedDone = true;
                wanted = reward;
                reply["via"] = new JsonArray(new JsonObject { ["t"] = "wanted", ["uid"] = aimed.WantedBy, ["reward"] = wanted });
            }
            p.Money += reward + wanted;
            p.WheelStatus = "";
            UnionProgress(p, "attack");
            int friend = p.Friends.Contains(t.Uid) ? 1 : 0;
            t.Raids.Add(new Raid { Uid = p.Uid, Type = "attack", Money = reward, Time = World.Now });
            Push(t, new JsonObject
            {
                ["msgType"] = "UserAttack", ["uid"] = p.Uid, ["name"] = p.Name, ["result"] = result, ["dfType"] = defend, ["id"] = id,
                ["shield"] = t.Shields, ["planet"] = Planet(t), ["friSrc"] = friend, ["attackSrc"] = type == 1 ? 1 : 0,
            });
            AttackMessage(t, p, result, id, type);
            reply["money"] = p.Money;
            reply["reward"] = reward;
            reply["hp"] = t.Hp[b];
            reply["shield"] = defend;
            reply["defenseTimes"] = t.Shields;
            reply["friSrc"] = friend;
            reply["multiple"] = p.WheelMultiple;
            reply["tongjiReward"] = wanted;
            AttackPetsDone(pets, p, t, b, reply);
            return Ok(reply);
        }

        // userweapon/steal/: the pending "steal" of a spin takes coins from one of its three rich targets; his police keeps half.
        private object Steal(Request r)
        {
            Player p = r.Player;
            int id = r.GetInt("id", -1);
            if (p.WheelStatus != "steal")
                return Fail((int)E.E_USER_WEAPON_NOT_STEAL_TIMES, "no steal pending");
            if (id < 0 || id >= p.StealTargets.Length)
                return Fail((int)E.E_USER_WEAPON_STEAL_ID, "no such steal target");
            Player t = World.Find(p.StealTargets[id]), king = King(p);
            if (t == null)
                return Fail((int)E.E_USER_WEAPON_STEAL_TARGET_EMPTY, "steal target gone");
            long stolen = StealAmount(t, p.WheelMultiple), caught = t.PoliceTimes > 0 && Active(t.PoliceUntil) ? stolen / 2 : 0;
            var info = new JsonArray();
            foreach (Player o in p.StealTargets.Select(World.Find))
                info.Add(new JsonObject { ["name"] = o.Name, ["cur_pic"] = o.Head, ["fbpic"] = o.HeadUrl, ["money"] = o == t ? stolen - caught : StealAmount(o, p.WheelMultiple), ["king"] = o == king });
            long before = t.Money;
            t.Money -= stolen - caught;
            p.Money += stolen - caught;
            p.WheelStatus = "";
            UnionProgress(p, "attack");
            t.Raids.Add(new Raid { Uid = p.Uid, Type = "steal", Money = stolen - caught, Time = World.Now });
            int friend = p.Friends.Contains(t.Uid) ? 1 : 0;
            Push(t, new JsonObject { ["msgType"] = "UserSteal", ["uid"] = p.Uid, ["name"] = p.Name, ["stealMoney"] = stolen - caught, ["totalMoney"] = before, ["friSrc"] = friend });
            StealMessage(t, p, stolen - caught, caught);
            if (caught > 0)
            {
                t.PoliceTimes--;
                Push(t, new JsonObject { ["msgType"] = "Police", ["name"] = p.Name, ["money"] = caught, ["times"] = t.PoliceTimes, ["expire"] = t.PoliceUntil - World.Now });
            }
            Player next = King(p);
            var data = new JsonObject { ["stealInfo"] = info, ["money"] = p.Money, ["king"] = t == king, ["isChanged"] = next != king ? 1 : 0, ["friSrc"] = friend, ["siteuid"] = SiteUid(t), ["police"] = caught > 0 ? 1 : 0 };
            StealPets(r, t, t == king, stolen - caught, data);
            PushBankrupt(t);
            if (next != null)
                data["nextTarget"] = new JsonObject { ["name"] = next.Name, ["cur_pic"] = next.Head, ["fbpic"] = next.HeadUrl, ["money"] = next.Money };
            return Ok(new JsonObject { ["data"] = data });
        }

        static JsonObject MiniData(Player p)
        {
            if (p.MiniDay != World.Today)
            {
                p.MiniDay = World.Today;
                p.MiniUsed = 0;
            }
            return new JsonObject
            {
                ["miniShield"] = p.Get("miniShield"), ["mini_d_s"] = p.MiniUsed, ["daily_max"] = MiniDailyMax, ["max_protect"] = MiniMaxProtect,
                ["mini_p"] = new JsonArray(p.MiniProtected.Select(b => (JsonNode)b).ToArray()),
            };
        }

        // userplanet/protect/: puts a mini shield on a built building (1-based id).
        private object MiniShield(Request r)
        {
            Player p = r.Player;
            int id = r.GetInt("id");
            MiniData(p);
            if (id < 1 || id > p.Buildings.Length || p.Buildings[id - 1] == 0)
                return Fail((int)E.E_PARAM_VALIDITY, "no such building");
            if (p.MiniProtected.Contains(id))
                return Fail((int)E.E_USER_ISLAND_BUILD_PROTECT, "building already shielded");
            if (p.MiniUsed >= MiniDailyMax)
                return Fail((int)E.E_USER_ISLAND_PROTECT_DAILY_MAX, "no more mini shields today");
            if (p.Get("miniShield") < 1 || p.MiniProtected.Count >= MiniMaxProtect)
                return Fail((int)E.E_USER_ISLAND_PROTECT_MAX, "no mini shield to put");
            p.Add("miniShield", -1);
            p.MiniUsed++;
            p.MiniProtected.Add(id);
            return Ok(new JsonObject { ["data"] = MiniData(p) });
        }

        // tongji/list/: who attacked and who stole from the player, with their wanted status (11 I want him, 12 done, 21 he wants me, 31 wanted by another) and whether an order may be put on them (status 1).
        JsonObject BadGuys(Player p)
        {
            var data = new JsonObject { ["tongjiling"] = p.Get("tongjiling") };
            foreach (string type in new[] { "attack", "steal" })
            {
                var list = new JsonArray();
                foreach (var group in p.Raids.Where(x => x.Type == type).GroupBy(x => x.Uid).OrderByDescending(g => g.Max(x => x.Time)))
                {
                    Player o = World.Find(group.Key);
                    bool wanted = Active(o.WantedUntil);
                    int status = !wanted ? 0 : o.WantedBy == p.Uid ? (o.WantedDone ? 12 : 11) : 31;
                    if (status == 0 && p.WantedBy == o.Uid && Active(p.WantedUntil))
                        status = p.WantedDone ? 12 : 21;
                    list.Add(new JsonObject
                    {
                        ["uid"] = o.Uid, ["name"] = o.Name, ["cur_pic"] = o.Head, ["fbpic"] = o.HeadUrl, ["sex"] = o.Sex, ["star"] = o.Stars,
                        ["attack"] = p.Raids.Count(x => x.Uid == o.Uid && x.Type == "attack"), ["steal"] = p.Raids.Count(x => x.Uid == o.Uid && x.Type == "steal"),
                        ["type"] = status, ["status"] = wanted && !o.WantedDone ? 0 : 1, ["overTime"] = wanted ? o.WantedUntil - World.Now : 0,
                    });
                }
                data[type] = list;
            }
            return data;
        }

        // tongji/use/: spends a wanted order on a bad guy; he and the friends who may now attack him are told.
        private object UseWanted(Request r)
        {
            Player p = r.Player, t = World.Find(r.GetInt("puid"));
            if (t == null || !p.Raids.Any(x => x.Uid == t.Uid))
                return Fail((int)E.E_TONGJI_GET_ENEMY_INFO, "not a bad guy");
            if (Active(t.WantedUntil) && !t.WantedDone)
                return Fail((int)E.E_TONGJI_HAD_BEEN_TONGJI, "already wanted");
            if (p.Get("tongjiling") < 1)
                return Fail((int)E.E_TONGJI_LESS_PROP, "no wanted order");
            p.Add("tongjiling", -1);
            t.WantedBy = p.Uid;
            t.WantedUntil = World.Now + WantedSeconds;
            t.WantedDone = false;
            Push(t, new JsonObject { ["msgType"] = "BeenWanted", ["uid"] = p.Uid, ["name"] = p.Name });
            WantedMessage(t, p);
            return Ok(new JsonObject { ["tongjiling"] = p.Get("tongjiling") });
        }

        // A fun prop as FunPropData reads it: times left, seconds left, the maxima and how many the player owns.
        JsonObject FunProp(Player p, string type)
        {
            int times = type == "mercy" ? p.MercyTimes : type == "police" ? p.PoliceTimes : Active(p.ProtectUntil) ? 1 : 0;
            long until = type == "mercy" ? p.MercyUntil : type == "police" ? p.PoliceUntil : p.ProtectUntil;
            Player guard = Guard(p);
            var prop = new JsonObject
            {
                ["times"] = times, ["time"] = Math.Max(0, until - World.Now), ["maxTimes"] = type == "umbrella" ? 1 : FunPropTimes,
                ["expire"] = type == "umbrella" ? UmbrellaSeconds : FunPropSeconds, ["num"] = p.Get(type),
            };
            if (type == "umbrella")
            {
                prop["type"] = Active(p.ProtectUntil) ? 2 : guard != null ? 1 : 0;
                if (guard != null && !Active(p.ProtectUntil))
                    prop["time"] = guard.ProtectUntil - World.Now;
            }
            return prop;
        }

        // Every fun way reply says which props are open ("mercy|police|umbrella").
        static JsonObject FunWay(Player p, JsonObject reply)
        {
            reply["fwActive"] = "1|1|1";
            return reply;
        }

        private object UseFunProp(Request r)
        {
            Player p = r.Player;
            string type = r.Get("type");
            if (type != "mercy" && type != "police")
                return FunWay(p, Fail((int)E.E_PARAM_VALIDITY, "no such prop"));
            bool inUse = type == "mercy" ? HasMercy(p) : p.PoliceTimes > 0 && Active(p.PoliceUntil);
            if (inUse)
            {
                JsonObject used = FunProp(p, type);
                used["ret"] = (int)E.E_FUNWAY_CARD_CAR_IN_USE;
                return FunWay(p, used);
            }
            if (p.Get(type) < 1)
                return FunWay(p, Fail((int)E.E_FUNWAY_CARD_NOT_ENOUGH, "no such prop"));
            p.Add(type, -1);
            if (type == "mercy")
            {
                p.MercyTimes = FunPropTimes;
                p.MercyUntil = World.Now + FunPropSeconds;
            }
            else
            {
                p.PoliceTimes = FunPropTimes;
                p.PoliceUntil = World.Now + FunPropSeconds;
            }
            return FunWay(p, Ok(new JsonObject { ["data"] = FunProp(p, type) }));
        }

        // The friend's umbrella state seen by the player: 1 I guard him, 2 he guards me, 3 another guards him, 4 he guards another,
        // 5 his island is empty, 6 I guard someone already.
        int UmbrellaState(Player p, Player f)
        {
            if (f == null)
                return 0;
            Player guard = Guard(f);
            if (guard == p)
                return 1;
            if (Active(f.ProtectUntil))
                return f.Protecting == p.Uid ? 2 : 4;
            if (guard != null)
                return 3;
            if (f.Buildings.All(b => b == 0))
                return 5;
            return Active(p.ProtectUntil) ? 6 : 0;
        }

        // funWay/useUmbrella/: the player guards a friend for a while; attacks on the friend are turned to the player's island.
        private object UseUmbrella(Request r)
        {
            Player p = r.Player, f = World.Find(r.GetInt("fuid"));
            if (f == null || !p.Friends.Contains(f.Uid))
                return FunWay(p, Fail((int)E.E_FUNWAY_FIRE_PARAMS, "not a friend"));
            if (Guard(f) != null)
                return FunWay(p, Fail((int)E.E_FUNWAY_HAD_BEEN_PROTECT, "friend already guarded"));
            if (Active(p.ProtectUntil))
                return FunWay(p, Fail((int)E.E_FUNWAY_HAD_PROTECT_SOMEONE, "already guarding someone"));
            if (p.Buildings.All(b => b == 0))
                return FunWay(p, Fail((int)E.E_FUNWAY_PROECTER_PLANET_EMPTY, "own island empty"));
            if (f.Buildings.All(b => b == 0))
                return FunWay(p, Fail((int)E.E_FUNWAY_BEPROTECT_PLANET_EMPTY, "friend island empty"));
            if (p.Get("umbrella") < 1)
                return FunWay(p, Fail((int)E.E_FUNWAY_CARD_NOT_ENOUGH, "no umbrella"));
            p.Add("umbrella", -1);
            p.Protecting = f.Uid;
            p.ProtectUntil = World.Now + UmbrellaSeconds;
            f.SosFrom.Remove(p.Uid);
            p.SosFrom.Remove(f.Uid);
            Push(f, new JsonObject { ["msgType"] = "Umbrella", ["type"] = "beProtect", ["uid"] = p.Uid, ["expire"] = UmbrellaSeconds });
            ProtectMessage(f, p);
            return FunWay(p, Ok(new JsonObject { ["data"] = new JsonObject { ["time"] = UmbrellaSeconds, ["num"] = p.Get("umbrella") } }));
        }

        // funWay/umbrellaMsg/: each friend's umbrella state and who asked whom for protection (1 he asked me, 2 I asked him, 3 both).
        private object UmbrellaList(Request r)
        {
            Player p = r.Player;
            var list = new JsonObject();
            foreach (Player f in p.Friends.Select(World.Find).Where(f => f != null))
            {
                int state = UmbrellaState(p, f);
                Player guard = Guard(f);
                long until = state == 1 || state == 3 ? guard.ProtectUntil : state == 2 || state == 4 ? f.ProtectUntil : World.Now;
                int ask = (p.SosFrom.Contains(f.Uid) ? 1 : 0) | (f.SosFrom.Contains(p.Uid) ? 2 : 0);
                list[f.Uid.ToString()] = new JsonObject { ["state"] = state > 4 ? 0 : state, ["askProtect"] = ask, ["time"] = until - World.Now };
            }
            return FunWay(p, Ok(new JsonObject { ["sosLimit"] = p.SosDay == World.Today ? 1 : 0, ["list"] = list }));
        }

        // funWay/sendSos/: once a day the player asks a friend to guard him.
        private object SendSos(Request r)
        {
            Player p = r.Player, f = World.Find(r.GetInt("fuid"));
            if (f == null || !p.Friends.Contains(f.Uid))
                return FunWay(p, Fail((int)E.E_FUNWAY_FIRE_PARAMS, "not a friend"));
            if (p.SosDay == World.Today)
            {
                JsonObject fail = Fail((int)E.E_FUNWAY_SOS_LIMIT, "already asked today");
                fail["sosLimit"] = 1;
                return FunWay(p, fail);
            }
            p.SosDay = World.Today;
            f.SosFrom.Add(p.Uid);
            Push(f, new JsonObject { ["msgType"] = "Umbrella", ["type"] = "sos", ["uid"] = p.Uid });
            return FunWay(p, Ok(new JsonObject { ["sosLimit"] = 1 }));
        }

        // funWay/acceptMercy/: instead of attacking (fire) or bombing (boom), the player takes the mercy money the target pays to be spared.
        private object AcceptMercy(Request r)
        {
            Player p = r.Player, t = World.Find(r.GetInt("fuid"));
            string type = r.Get("attackType", "fire");
            if (p.WheelStatus != type || t == null)
                return Fail((int)E.E_FUNWAY_MERCY_FIRE, "no attack pending");
            if (!HasMercy(t))
                return Fail((int)E.E_FUNWAY_MERCY_NOT_IN_USE, "no mercy in use");
            long money = Math.Min(t.Money, MercyMoney(t));
            t.Money -= money;
            p.Money += money;
            t.MercyTimes--;
            p.WheelStatus = "";
            Push(t, new JsonObject { ["msgType"] = "Mercy", ["name"] = p.Name, ["money"] = money, ["times"] = t.MercyTimes, ["expire"] = t.MercyUntil - World.Now });
            MercyMessage(t, p, money);
            return Ok(new JsonObject { ["data"] = new JsonObject { ["money"] = p.Money } });
        }

        // Login keys of the raid: a pending attack/steal/bomb with its targets, the player's own mercy and umbrella, his mini shields.
        void RaidLogin(Player p, JsonObject reply)
        {
            reply["mercy"] = Mercy(p);
            reply["beProtect"] = Guard(p) != null ? 1 : 0;
            reply["miniProtect"] = MiniData(p);
            reply["multiple"] = p.WheelMultiple;
            Player target = World.Find(p.FireTarget);
            if ((p.WheelStatus == "fire" || p.WheelStatus == "boom") && target != null)
            {
                reply["status"] = p.WheelStatus;
                reply["fireTarget"] = FireTarget(p, target);
            }
            else if (p.WheelStatus == "steal" && p.StealTargets.Length == 3)
            {
                reply["status"] = p.WheelStatus;
                reply["stealTarget"] = new JsonArray(p.StealTargets.Select(uid => (JsonNode)Target(World.Find(uid))).ToArray());
            }
        }
    }

    public partial class Server
    {
        public const int SlingshotRefill = 3600, DungeonSeconds = 28800, DungeonShells = 5, DungeonDamageCoins = 1000, BombSeconds = 14400;
        public const string DungeonSalt = "SIGN_SALT_PLACEHOLDER";
        static readonly int[][] PicSets = { new[] { 1, 2, 3 }, new[] { 1, 2, 3, 4 }, new[] { 1, 2, 3, 5 }, new[] { 1, 2, 3, 4, 5 }, new[] { 1, 2, 3, 4, 5, 6 } };

        void AddSlingshotRoutes()
        {
            ActionDetails["slingshot"] = r =>
            {
                Player t = World.Find(r.GetInt("target"));
                return t == null ? Ok(new JsonObject { ["data"] = Slingshot(r.Player) }) : SlingshotFriend(r.Player, t);
            };
            ActionRewards["slingshot"] = SlingshotExchange;
            Route("slingshot/shot", Shot);
            Route("slingshot/getBox", r => Ok(new JsonObject { ["targetBox"] = Boxes(World.Find(r.GetInt("uid")) ?? r.Player) }));
            Route("slingshot/quitFriend", r =>
            {
                r.Player.SlingshotTarget = 0;
                return Ok();
            });
            Route("slingshot/useMagicBottle", r =>
            {
                Player p = r.Player;
                if (p.Get("magicBottle") < 1)
                    return Fail((int)E.E_SLINGSHOT_USE_GET_DATA, "no magic bottle");
                p.Add("magicBottle", -1);
                Array.Fill(p.Boxes, true);
                p.Dragon = true;
                p.SuperBox = 1 + World.Random.Next(p.Boxes.Length);
                JsonObject data = Windbell(p);
                data["magicBottle"] = p.Get("magicBottle");
                return Ok(new JsonObject { ["data"] = data });
            });
            Route("slingshot/send", SendSlingshotPic);
            Route("slingshot/friends", r => Ok(new JsonObject
            {
                ["tipTime"] = SlingshotRefill,
                ["data"] = new JsonArray(r.Player.Friends.Select(World.Find).Where(f => f != null).Select(f => (JsonNode)new JsonObject { ["uid"] = f.Uid, ["canShot"] = Refill(f).Boxes.Any(b => b) ? 1 : 0, ["lastRefreshTime"] = f.BoxesEmptyAt }).ToArray()),
            }));
            Route("slingshot/getShotMsg", r =>
            {
                var rsp = new pb.SlingshotStealMsgRsp { ret = 0 };
                foreach (var m in r.Player.Slingshots.Where(m => m.Type == (int)AngryBirdMsgType.GiftSteal))
                    rsp.list.Add(new pb.SlingshotMsg { fuid = (ulong)m.Uid, id = (uint)m.Id, time = (uint)(World.Now - m.Time), type = (uint)m.Type });
                return Proto(rsp);
            });
            // The pieces sent to the player, and the trades he offered or was offered (AngryBirdMsgItemData): id the offered piece, expId the one asked for.
            Route("slingshot/msgcenter", r => Ok(new JsonObject
            {
                ["data"] = new JsonArray(r.Player.Slingshots.Where(m => m.Type != (int)AngryBirdMsgType.GiftSteal).Select(m => (JsonNode)new JsonObject { ["fuid"] = m.Uid, ["id"] = m.Id, ["time"] = World.Now - m.Time, ["type"] = m.Type, ["remainTime"] = m.Time + 86400 - World.Now })
                    .Concat(World.Trades.Where(t => t.Kind == "slingshot" && (t.From == r.Player.Uid || t.To == r.Player.Uid)).Select(t => (JsonNode)new JsonObject { ["fuid"] = t.From == r.Player.Uid ? t.To : t.From, ["id"] = t.Id, ["expId"] = t.ExpId, ["time"] = World.Now - t.Time, ["type"] = (int)AngryBirdMsgType.Trade, ["changeType"] = (int)(t.From == r.Player.Uid ? TradeType.TradeSend : TradeType.TradeRecv), ["remainTime"] = t.Time + 86400 - World.Now })).ToArray()),
            }));
        }

        // Empty boxes come back SlingshotRefill seconds after the last was shot.
        static Player Refill(Player t)
        {
            if (t.Boxes.All(b => !b) && World.Now - t.BoxesEmptyAt >= SlingshotRefill)
                Array.Fill(t.Boxes, true);
            return t;
        }

        static JsonArray Boxes(Player t)
        {
            return new JsonArray(Refill(t).Boxes.Select(b => (JsonNode)(b ? 1 : 0)).ToArray());
        }

        static JsonObject SlingshotPics(Player p)
        {
            var pics = new JsonObject();
            for (int i = 0; i < p.SlingshotPics.Length; i++)
                pics[(i + 1).ToString()] = p.SlingshotPics[i];
            return pics;
        }

        // A windbell as WindbellData reads it, with the seconds to its refill once empty.
        static JsonObject Windbell(Player t)
        {
            bool any = Refill(t).Boxes.Any(b => b);
            return new JsonObject
            {
                ["box"] = Boxes(t), ["canShot"] = any ? 1 : 0, ["dragon"] = t.Dragon ? 1 : 0, ["super"] = t.SuperBox,
                ["nextMagicTime"] = any ? 0 : t.BoxesEmptyAt + SlingshotRefill - World.Now,
            };
        }

        // The slingshot activity of the player himself (AngryBirdData.Parse).
        JsonObject Slingshot(Player p)
        {
            JsonObject data = Windbell(p);
            var rewards = new JsonObject();
            for (int i = 0; i < PicSets.Length; i++)
                rewards[string.Join("_", PicSets[i])] = new JsonArray(new JsonObject { ["type"] = "money", ["num"] = PicReward(p, i) });
            data["snowBall"] = p.Get("snowBall");
            data["magicBottle"] = p.Get("magicBottle");
            data["hasMsg"] = p.Slingshots.Count > 0 ? 1 : 0;
            data["endTime"] = 7 * 86400;
            // The pieces are exchanged as long as the activity runs.
            data["rewardEndTime"] = 7 * 86400;
            data["magicTime"] = data["nextMagicTime"]?.DeepClone();
            data["recoverTime"] = SlingshotRefill;
            data["rewardInfo"] = rewards;
            data["rewardLimit"] = PicSets.Length;
            data["pic"] = SlingshotPics(p);
            data["lock"] = new JsonObject();
            data["changeList"] = new JsonObject();
            // The friends pieces may be sent to and traded with (TradeFriendsInfo): every kind, as the puzzle's platFriend.
            data["platFriend_send"] = TradeFriends;
            return data;
        }

        static long PicReward(Player p, int set)
        {
            return 20000L * (set + 1) * p.Island;
        }

        JsonObject SlingshotFriend(Player p, Player t)
        {
            if (!p.Friends.Contains(t.Uid))
                return Fail((int)E.E_SLINGSHOT_IS_NOT_FRIEND, "not a friend");
            p.SlingshotTarget = t.Uid;
            JsonObject data = Windbell(t);
            data["snowBall"] = p.Get("snowBall");
            data["name"] = t.Name;
            data["cur_pic"] = t.Head;
            data["fbpic"] = t.HeadUrl;
            return Ok(new JsonObject { ["data"] = data });
        }

        // A shot box gives the shooter coins (a reward list, as RewardData reads it) and a random picture piece.
        JsonArray Gift(Player p, Player t, int box)
        {
            t.Boxes[box] = false;
            p.SlingshotPics[World.Random.Next(p.SlingshotPics.Length)]++;
            long money = 1000L * t.Island * (box + 1 == t.SuperBox ? 5 : 1);
            p.Money += money;
            return new JsonArray(new JsonObject { ["type"] = "money", ["num"] = money });
        }

        // slingshot/shot/: a snowball at a gift box (1-12) of the player's or a friend's windbell, or at the dragon (100) which bursts them all;
        // a miss (no box) spends its snowball too.
        private object Shot(Request r)
        {
            Player p = r.Player, t = World.Find(r.GetInt("target"));
            int box = r.GetInt("boxId");
            if (t == null)
                return Fail((int)E.E_SLINGSHOT_SHOT_DATA_EMPTY, "no such windbell");
            if (t != p && !p.Friends.Contains(t.Uid))
                return Fail((int)E.E_SLINGSHOT_IS_NOT_FRIEND, "not a friend");
            if (p.Get("snowBall") < 1)
                return Fail((int)E.E_SLINGSHOT_SHOT_NO_BALL, "no snowball");
            Refill(t);
            var data = new JsonObject();
            if (box == 100 && t.Dragon && t.Boxes.Any(b => b))
            {
                var boom = new JsonObject();
                for (int i = 0; i < t.Boxes.Length; i++)
                    if (t.Boxes[i])
                        boom[(i + 1).ToString()] = Gift(p, t, i);
                t.Dragon = false;
                data["boomReward"] = boom;
            }
            else if (box >= 1 && box <= t.Boxes.Length && t.Boxes[box - 1])
                data["reward"] = Gift(p, t, box - 1);
            else if (box > 0)
                return Fail((int)E.E_SLINGSHOT_SHOT_BOX, "no gift there");
            p.Add("snowBall", -1);
            if (t.Boxes.All(b => !b))
                t.BoxesEmptyAt = World.Now;
            if (t != p && box > 0)
            {
                t.Slingshots.Add((p.Uid, box, World.Now, (int)AngryBirdMsgType.GiftSteal));
                Push(t, new JsonObject { ["msgType"] = "slingshot", ["type"] = "steal", ["uid"] = p.Uid, ["fuid"] = t.Uid, ["id"] = box, ["nextMagicTime"] = Windbell(t)["nextMagicTime"]?.DeepClone() });
            }
            foreach (var field in Windbell(t))
                data[field.Key] = field.Value?.DeepClone();
            data["targetBox"] = Boxes(t);
            data["snowBall"] = p.Get("snowBall");
            data["magicBottle"] = p.Get("magicBottle");
            data["pic"] = SlingshotPics(p);
            data["money"] = p.Money;
            return Ok(new JsonObject { ["data"] = data });
        }

        // slingshot/send/: gives a friend one picture piece, once a day per friend.
        private object SendSlingshotPic(Request r)
        {
            Player p = r.Player, f = World.Find(r.GetInt("target"));
            int pic = r.GetInt("picId");
            if (f == null || !p.Friends.Contains(f.Uid))
                return Fail((int)E.E_SLINGSHOT_IS_NOT_FRIEND, "not a friend");
            if (pic < 1 || pic > p.SlingshotPics.Length || p.SlingshotPics[pic - 1] < 1)
                return Fail((int)E.E_SLINGSHOT_SEND_NO_BABY, "no such piece");
            int sent;
            if (p.Sent.TryGetValue(f.Uid, out sent) && sent == World.Today)
                return Fail((int)E.E_SLINGSHOT_SEND_OVER_LIMIT, "already sent today");
            p.Sent[f.Uid] = (int)(World.Today);
            p.SlingshotPics[pic - 1]--;
            f.SlingshotPics[pic - 1]++;
            f.Slingshots.Add((p.Uid, pic, World.Now, (int)AngryBirdMsgType.Send));
            Push(f, new JsonObject { ["msgType"] = "slingshot", ["type"] = "receive", ["uid"] = p.Uid, ["id"] = pic, ["pic"] = SlingshotPics(f) });
            return Ok(new JsonObject { ["data"] = new JsonObject { ["pic"] = SlingshotPics(p) } });
        }

        // action/reward/ id=slingshot: a full set of picture pieces (index 1-5) for coins.
        JsonObject SlingshotExchange(Request r)
        {
            Player p = r.Player;
            int index = r.GetInt("index") - 1;
            if (index < 0 || index >= PicSets.Length)
                return Fail((int)E.E_PARAM_VALIDITY, "no such set");
            if (PicSets[index].Any(i => p.SlingshotPics[i - 1] < 1))
                return Fail((int)E.E_SLINGSHOT_REWARD_BABY_LESS, "pieces missing");
            foreach (int i in PicSets[index])
                p.SlingshotPics[i - 1]--;
            JsonObject data = Reward(p, ("money", PicReward(p, index)));
            data["pic"] = SlingshotPics(p);
            data["lock"] = new JsonObject();
            return Ok(new JsonObject { ["data"] = data });
        }

        System.Threading.Timer _dungeonHelp;

        void AddDungeonRoutes()
        {
            _dungeonHelp = new System.Threading.Timer(_ => { lock (World) DungeonHelpers(); }, null, 100, 100);
            Texts["UI.Dungeon.RewardList.reward.noMultiple"] = "Your {0} is beaten: {2}";
            Texts["UI.Dungeon.RewardList.reward.assist.noMultiple"] = "You helped beat {1}'s {0}: {2}";
            Texts["UI.actionBonus.money"] = "{0} coins";
            Route("dungeon/entrance", r => Ok(new JsonObject { ["data"] = DungeonEntrance(r.Player) }));
            Route("dungeon/create", CreateDungeon);
            Route("dungeon/join", r =>
            {
                Dungeon d = LiveDungeon(r.Get("dungeon_id"));
                if (d == null)
                    return Fail((int)E.E_DUNGEON_GET_DUNGEON_EMPTY, "no such dungeon");
                if (d.RemainHp <= 0)
                    return Fail((int)E.E_DUNGEON_JOIN_BUT_DEATH, "boss already dead");
                return Ok(new JsonObject { ["data"] = Fight(r.Player, d) });
            });
            Route("dungeon/attack", AttackBoss);
            Route("dungeon/detail", r =>
            {
                Dungeon d;
                return World.Dungeons.TryGetValue(r.Get("dungeon_id"), out d) ? Ok(new JsonObject { ["data"] = Damages(d) }) : Fail((int)E.E_DUNGEON_GET_DUNGEON_EMPTY, "no such dungeon");
            });
            Route("dungeon/rewards", r => Ok(new JsonObject
            {
                ["data"] = new JsonArray(World.Dungeons.Values.Where(d => d.Damage.ContainsKey(r.Player.Uid) && (d.RemainHp <= 0 || !Active(d.Until))).Select(d => (JsonNode)new JsonObject
                {
                    ["dungeon_id"] = d.Id, ["uid"] = d.Owner, ["name"] = World.Find(d.Owner).Name, ["damage"] = d.Damage[r.Player.Uid], ["multiple"] = 1,
                    ["type"] = d.Rewarded.Contains(r.Player.Uid) ? "rewardDone" : d.RemainHp > 0 ? "rewardOut" : "reward",
                    ["result"] = Items(("money", DungeonReward(d, r.Player))),
                }).ToArray()),
            }));
            Route("dungeon/reward", r =>
            {
                Player p = r.Player;
                Dungeon d;
                if (!World.Dungeons.TryGetValue(r.Get("dungeon_id"), out d) || !d.Damage.ContainsKey(p.Uid) || d.RemainHp > 0)
                    return Fail((int)E.E_DUNGEON_REWARD_EXPIRE, "no reward");
                if (!d.Rewarded.Add(p.Uid))
                    return Fail((int)E.E_DUNGEON_REWARD_HAD_REWARD, "reward already taken");
                return Ok(new JsonObject { ["data"] = Reward(p, ("money", DungeonReward(d, p))) });
            });
            Route("dungeon/friends", r => Ok(new JsonObject
            {
                ["list"] = new JsonArray(r.Player.Friends.Select(World.Find).Where(f => f != null && f.Dungeon != null && f.Dungeon.RemainHp > 0 && Active(f.Dungeon.Until)).Select(f => (JsonNode)new JsonObject
                {
                    ["uid"] = f.Uid, ["dungeon_id"] = f.Dungeon.Id, ["hp"] = f.Dungeon.Hp, ["remain_hp"] = f.Dungeon.RemainHp, ["percent"] = 100 * f.Dungeon.RemainHp / f.Dungeon.Hp,
                    ["remain_time"] = f.Dungeon.Until - World.Now, ["dmgList"] = Damages(f.Dungeon),
                }).ToArray()),
            }));
        }

        Dungeon LiveDungeon(string id)
        {
            Dungeon d;
            return World.Dungeons.TryGetValue(id, out d) && Active(d.Until) ? d : null;
        }

        // The killers share the boss's coins by their damage.
        static long DungeonReward(Dungeon d, Player p)
        {
            int damage;
            d.Damage.TryGetValue(p.Uid, out damage);
            return (long)DungeonDamageCoins * damage;
        }

        // What a killed boss owes one of its hitters (DungeonRewardInfo): his damage and rank, the reward by prop name.
        static JsonObject DungeonInfo(Dungeon d, Player p)
        {
            return new JsonObject
            {
                ["dungeon_id"] = d.Id, ["damage"] = d.Damage[p.Uid], ["rank"] = d.Damage.Count(x => x.Value > d.Damage[p.Uid]) + 1, ["status"] = 1, ["addRate"] = 1,
                ["reward"] = new JsonObject { ["money"] = DungeonReward(d, p) },
            };
        }

        JsonArray Damages(Dungeon d)
        {
            return new JsonArray(d.Damage.OrderByDescending(x => x.Value).Select(x => (JsonNode)new JsonObject { ["uid"] = x.Key.ToString(), ["name"] = World.Find(x.Key).Name, ["damage"] = x.Value }).ToArray());
        }

        // Each day brings the day's free summon and tops the shells up to DungeonShells.
        JsonObject DungeonEntrance(Player p)
        {
            if (p.DungeonDay != World.Today)
            {
                p.DungeonDay = World.Today;
                p.FreeSummons = 1;
                p.Props["dungeongun"] = Math.Max(p.Get("dungeongun"), DungeonShells);
            }
            Dungeon mine = p.Dungeon != null && Active(p.Dungeon.Until) && p.Dungeon.RemainHp > 0 ? p.Dungeon : null;
            var data = new JsonObject
            {
                ["dunGuide"] = p.DungeonGuided ? 0 : 1, ["my_dungeon"] = mine?.Id ?? "", ["hp"] = mine?.Hp ?? 0, ["remain_hp"] = mine?.RemainHp ?? 0,
                ["remain_attack"] = p.Get("dungeongun"), ["summon_num"] = 1, ["props_summon"] = p.Get("summon"), ["call_num"] = p.FreeSummons,
                ["attack_num"] = DungeonShells, ["call_limit"] = 1, ["get_call_time"] = World.Tomorrow - World.Now, ["downTime"] = mine == null ? 0 : mine.Until - World.Now,
                ["dungeon_expire"] = DungeonSeconds, ["multiple"] = new JsonObject { ["times"] = 1, ["endTime"] = 0 },
                ["has_reward"] = World.Dungeons.Values.Any(d => d.RemainHp <= 0 && d.Damage.ContainsKey(p.Uid) && !d.Rewarded.Contains(p.Uid)) ? 1 : 0,
                // The rule window's: what a point of damage pays, and the least damage that is paid (DungeonRewardRules).
                ["reward_tips"] = new JsonObject { ["baseRate"] = DungeonDamageCoins, ["minDamage"] = 1 },
            };
            return data;
        }

        // dungeon/create: a free summon of the day, else a summon prop, calls a boss whose hp grows with the island.
        private object CreateDungeon(Request r)
        {
            Player p = r.Player;
            if (p.Dungeon != null && Active(p.Dungeon.Until) && p.Dungeon.RemainHp > 0)
                return Fail((int)E.E_DUNGEON_CREATE, "boss already summoned");
            if (p.FreeSummons > 0)
                p.FreeSummons--;
            else if (p.Get("summon") > 0)
                p.Add("summon", -1);
            else
                return Fail((int)E.E_DUNGEON_NO_FREE_AND_SUMMON, "nothing to summon with");
            Summon(p);
            p.DungeonGuided = true;
            JsonObject data = Fight(p, p.Dungeon);
            data["call_num"] = p.FreeSummons;
            data["props_summon"] = p.Get("summon");
            return Ok(new JsonObject { ["data"] = data });
        }

        void Summon(Player p)
        {
            int hp = 100 * p.Island;
            p.Dungeon = new Dungeon { Id = p.Uid + "_" + World.Now + "_" + World.Dungeons.Count, Owner = p.Uid, Hp = hp, RemainHp = hp, Until = World.Now + DungeonSeconds };
            World.Dungeons[p.Dungeon.Id] = p.Dungeon;
        }

        JsonObject Fight(Player p, Dungeon d)
        {
            return new JsonObject
            {
                ["dungeon_id"] = d.Id, ["hp"] = d.Hp, ["remain_hp"] = d.RemainHp, ["remain_time"] = d.Until - World.Now, ["attack_num"] = DungeonShells,
                ["remain_attack"] = p.Get("dungeongun"), ["addRate"] = 1, ["player_list"] = Damages(d),
            };
        }

        // The client's attack data: digits swapped by DungeonData.Replace, then type (1), damage (4 digits), multiple (2), time.
        static (int Damage, int Multiple) DecodeHit(string data)
        {
            const string plain = "0123456789", cipher = "3469721058";
            string digits = new string(data.Select(c => plain[cipher.IndexOf(c)]).ToArray());
            return (int.Parse(digits.Substring(1, 4)), int.Parse(digits.Substring(5, 2)));
        }

        // dungeon/attack: a signed hit spends a shell; the last hit kills the boss and everyone who hit it is owed a reward.
        private object AttackBoss(Request r)
        {
            Player p = r.Player;
            string id = r.Get("dungeon_id"), data = r.Get("data");
            Dungeon d = LiveDungeon(id);
            if (d == null)
                return Fail((int)E.E_DUNGEON_GET_DUNGEON_EMPTY, "no such dungeon");
            string sign = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(data + id + DungeonSalt)));
            if (data.Length < 8 || data.Any(c => !char.IsDigit(c)) || !sign.Equals(r.Get("sign"), StringComparison.OrdinalIgnoreCase))
                return Fail((int)E.E_DUNGEON_SIGN, "bad sign");
            if (d.RemainHp <= 0)
                return Fail((int)E.E_DUNGEON_ATTACK_BOSS_DIE, "boss already dead");
            if (p.Get("dungeongun") < 1)
                return Fail((int)E.E_DUNGEON_REMAIN_ATTACK_ZERO, "no shell");
            var hit = DecodeHit(data);
            Hit(d, p, Math.Max(1, hit.Damage) * Math.Max(1, hit.Multiple));
            JsonObject reply = Fight(p, d);
            reply["status"] = 0;
            if (d.RemainHp <= 0)
                reply["dungeon_info"] = DungeonInfo(d, p);
            return Ok(new JsonObject { ["data"] = reply });
        }

        // A hit spends a shell; the others in the fight see it (DungeonData.ParseWebsocket reads "ramain_hp"), and on the kill each is told what he is owed.
        void Hit(Dungeon d, Player p, int damage)
        {
            damage = Math.Min(d.RemainHp, damage);
            p.Add("dungeongun", -1);
            d.RemainHp -= damage;
            int done;
            d.Damage[p.Uid] = (d.Damage.TryGetValue(p.Uid, out done) ? done : 0) + damage;
            foreach (Player o in d.Damage.Keys.Append(d.Owner).Distinct().Where(uid => uid != p.Uid).Select(World.Find))
            {
                Push(o, new JsonObject { ["msgType"] = "dungeon", ["type"] = "attack", ["dungeon_id"] = d.Id, ["ramain_hp"] = d.RemainHp, ["damage"] = damage, ["uid"] = p.Uid.ToString(), ["name"] = p.Name, ["addRate"] = 1 });
                if (d.RemainHp <= 0)
                    Push(o, new JsonObject { ["msgType"] = "dungeon", ["type"] = "over", ["dungeon_id"] = d.Id, ["dungeon_info"] = d.Damage.ContainsKey(o.Uid) ? DungeonInfo(d, o) : null });
            }
        }

        // A friend with no client (he never signed in) asked to help, by a dungeon-help message to him or to a union room he is in,
        // joins the boss and fires a shell every tenth of a second while he has shells, as a playing friend would.
        void DungeonHelpers()
        {
            var asked = World.ImInbox.SelectMany(m => m.Value.Select(msg => (Uid: m.Key, Msg: msg)))
                .Concat(World.ImRooms.Values.Where(room => room.Members != null).SelectMany(room => room.History.SelectMany(msg => room.Members.Select(uid => (Uid: uid, Msg: msg)))));
            var helps = new HashSet<(int, string)>();
            foreach (var a in asked)
            {
                JsonNode help = JsonNode.Parse(a.Msg.Ext)["append"];
                if ((int?)help?["ExtraChatType"] == (int)ExtraChatType.DungeonHelp)
                    helps.Add((a.Uid, (string)help["dungeonId"]));
            }
            foreach (var (uid, id) in helps)
            {
                Player f = World.Find(uid);
                Dungeon d = LiveDungeon(id);
                if (d != null && d.RemainHp > 0 && f.LastLogin == 0 && f.Get("dungeongun") > 0)
                    Hit(d, f, World.Random.Next(50, 81));
            }
        }

        // The carnival as the activity list shows it (CarnivalActivityData: conf type/id/planet, seconds to start and end).
        public JsonObject CarnivalConf()
        {
            Carnival c = World.Carnival;
            return c == null ? null : new JsonObject { ["type"] = c.Type, ["id"] = c.Id, ["planet"] = c.Planet, ["startTime"] = c.Start - World.Now, ["endTime"] = c.End - World.Now };
        }

        // The carnival's piece: one property whatever its kind (the client draws it as boomPiece or CollectCoinsPiece by kind).
        const string Piece = "carnivalPiece";
        static readonly (string Type, long Value)[] CarnivalSegments =
        {
            ("money", 3000), ("carnival", 1), ("tili", 5), (Piece, 1), ("money", 10000), ("carnival", 1), (Piece, 2), ("tili", 10)
        };
        // Coins, or a wheel skin (the exchange UICarnivalExchangeItem checks the player doesn't own yet).
        static readonly (int Id, int Need, long Money, int Limit, int Skin)[] CarnivalExchanges = { (1, 3, 30000, 3, 0), (2, 10, 150000, 1, 0), (3, 6, 0, 1, 2) };
        // Collect coins: three launchers drop for 5 s (ms, ms between drops), and what they drop (fall seconds, scale %, drop rate).
        static readonly (int Time, int Frequency)[] GainCoinLaunches = { (3000, 1000), (2000, 700) };
        static readonly (uint Id, string Type, int Num, int Speed, int Scale, int Rate)[] GainCoinItems =
        {
            (1, "money", 500, 3, 100, 40), (2, "money", 1000, 3, 120, 20), (3, "money", 3000, 2, 150, 5), (4, "tili", 2, 3, 100, 5), (5, "boom", 0, 3, 100, 10), (6, "empty", 0, 3, 100, 15), (7, Piece, 1, 3, 100, 5),
        };

        void AddCarnivalRoutes()
        {
            Configs[ConfigKeys.CarnivalWheelConfig] = () =>
            {
                var configs = new pb.ZhuanPanShowConfigAry();
                foreach (int island in AllIslands)
                {
                    var row = new pb.ZhuanPanShowConfig { planetId = (uint)island };
                    foreach (var s in CarnivalSegments)
                        row.rand.Add(new pb.ZhuanPanShowItem { key = s.Type, value = s.Type == "money" ? s.Value * island : s.Value });
                    configs.ary.Add(row);
                }
                return configs;
            };
            Configs[ConfigKeys.CarnivalCollectCoinsEmitter] = () =>
            {
                var row = new pb.CarnivalGainCoinConfig { launcher = 3 };
                row.freInfo.AddRange(GainCoinLaunches.Select(x => new pb.GainCoinLauncherItem { time = x.Time, frequency = x.Frequency }));
                var configs = new pb.CarnivalGainCoinConfigAry();
                configs.ary.Add(row);
                return configs;
            };
            Configs[ConfigKeys.CarnivalCollectCoinsItem] = () =>
            {
                var configs = new pb.CarnivalGainCoinItemConfigAry();
                configs.ary.AddRange(GainCoinItems.Select(x => new pb.CarnivalGainCoinItemConfig { id = x.Id, type = x.Type, num = x.Num, speed = x.Speed, scale = x.Scale, rate = x.Rate }));
                return configs;
            };
            ActionDetails["carnival"] = r => World.Carnival == null ? Fail((int)E.E_PARAM_VALIDITY, "no carnival") : Ok(new JsonObject
            {
                ["tiliSend"] = CarnivalPieceEnergy,
                ["exchange"] = new JsonArray(CarnivalExchanges.Select(x => (JsonNode)new JsonObject
                {
                    ["id"] = x.Id, ["limit"] = x.Limit, ["hasExchange"] = Exchanged(r.Player, x.Id), ["type"] = Piece, ["num"] = r.Player.Get(Piece), ["needNum"] = x.Need,
                    ["reward"] = x.Skin > 0 ? SkinItems(x.Skin) : Items(("money", x.Money)),
                }).ToArray()),
            });
            Route("carnival/reward", r =>
            {
                Player p = r.Player;
                var x = CarnivalExchanges.FirstOrDefault(e => e.Id == r.GetInt("id"));
                if (x.Id == 0)
                    return Fail((int)E.E_PARAM_VALIDITY, "no such exchange");
                if (Exchanged(p, x.Id) >= x.Limit)
                    return Fail((int)E.E_CARNIVAL_BOOM_REWARD_OVER_LIMIT, "exchange limit reached");
                if (p.Get(Piece) < x.Need)
                    return Fail((int)E.E_CARNIVAL_BOOM_REWARD_PIECE_NOT_ENOUGH, "not enough pieces");
                p.Add(Piece, -x.Need);
                p.Exchanged[x.Id] = Exchanged(p, x.Id) + 1;
                return Ok(new JsonObject { ["data"] = x.Skin > 0 ? SkinReward(p, x.Skin) : Reward(p, ("money", x.Money)) });
            });
            Route("carnival/boomGuide", r =>
            {
                if (r.Player.BoomGuided)
                    return Fail((int)E.E_CARNIVAL_BOOM_ADD_GUIDE_HAD_DONE, "bomb guide done");
                r.Player.BoomGuided = true;
                // The guide's spin lands on the bomb.
                r.Player.NextSegment = Array.FindIndex(CarnivalSegments, x => x.Type == "carnival");
                return Ok(new JsonObject { ["data"] = Reward(r.Player, ("tili", 1)) });
            });
            Route("carnival/boomQuery", r =>
            {
                Player owner = World.Find(r.GetInt("fuid"));
                Bomb bomb = owner == null ? null : LiveBomb(owner, r.GetInt("buildingId"));
                if (bomb == null)
                    return Proto(new pb.CarinvalBoomQueryRsp { ret = (int)E.E_CARNIVAL_BOOM_DOWN_LINE_EMPTY });
                Player attacker = World.Find(bomb.Attacker);
                var rsp = new pb.CarinvalBoomQueryRsp { ret = 0, name = attacker.Name, curPic = attacker.Head, fbPic = attacker.HeadUrl, boomId = bomb.Id, expire = (int)(bomb.Until - World.Now) };
                rsp.line.AddRange(Lines(bomb));
                return Proto(rsp);
            });
            Route("carnival/boomDown", Defuse);
            // The items the collect-coins game caught: coins grow with the island's coefficient, everything with the spin's bet.
            Route("carnival/gainCoinReward", r =>
            {
                Player p = r.Player;
                if (World.Carnival == null || World.Carnival.Type != "gainCoin" || p.WheelStatus != "gainCoin")
                    return Fail((int)E.E_CARNIVAL_GAINCOIN_QUERY_EMPTY, "no collect-coins game");
                var caught = r.Get("rewardData").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(id => GainCoinItems.FirstOrDefault(x => x.Id.ToString() == id)).ToArray();
                if (caught.Any(x => x.Id == 0 || x.Type == "boom" || x.Type == "empty"))
                    return Fail((int)E.E_CARNIVAL_GAINCOIN_REWARD_ERROR, "no such item");
                p.WheelStatus = "";
                return Ok(new JsonObject { ["data"] = Reward(p, caught.GroupBy(x => x.Type).Select(g => (g.Key, g.Sum(x => x.Type == "money" ? x.Num * Tables.Coefficient(p.Island) / 100L : x.Num) * p.WheelMultiple)).ToArray()) });
            });
            Route("userweapon/boom", PlantBomb);
            // The owner's own bombs come with the login's planet.
            LoginParts.Add((p, reply) => MarkBombs(p, reply["planet"]));
        }

        static int Exchanged(Player p, int id)
        {
            int n;
            return p.Exchanged.TryGetValue(id, out n) ? n : 0;
        }

        // A bomb that ran out blows its building up; the owner's message center tells him it went off, at its time.
        Bomb LiveBomb(Player owner, int building)
        {
            Bomb bomb;
            if (!owner.Bombs.TryGetValue(building, out bomb))
                return null;
            if (Active(bomb.Until))
                return bomb;
            owner.Hp[building - 1] = owner.Buildings[building - 1] = 0;
            owner.Bombs.Remove(building);
            AddMessage(owner, MessageDataType.CarnivalBomb, World.Find(bomb.Attacker), new pb.MessageCenterMessageItemCarnivalBoom { subType = (int)BombMsgType.BombBoom_Victim }).Time = bomb.Until;
            return null;
        }

        IEnumerable<pb.CarinvalBoomLineRsp> Lines(Bomb bomb)
        {
            for (int i = 0; i < 4; i++)
            {
                int uid;
                bool cut = bomb.Cut.TryGetValue(i, out uid);
                yield return new pb.CarinvalBoomLineRsp { lineNum = (uint)i, state = (uint)(!cut ? 0 : i == bomb.RightLine ? 2 : 1), fUid = (uint)uid, name = cut ? World.Find(uid).Name : "" };
            }
        }

        // carnival/play (zhuanpan/play/ with the carnival's wheel id): lands on its wheel; "carnival" leaves a bomb to plant.
        private object CarnivalSpin(Request r)
        {
            Player p = r.Player;
            int multiple = r.GetInt("multiple", 1);
            Carnival c = World.Carnival;
            World.Recover(p);
            if (c == null || r.Get("type") != c.Id || !Active(c.End) || Active(c.Start))
                return Fail((int)E.E_ZHUANPAN_CANNOT_BOOM, "no carnival running");
            if (!BetAllowed(p, multiple))
                return Tili(Fail((int)E.E_ZHUANPAN_MULTIPLE_INVALID, "multiple not unlocked"), p);
            if (p.Energy < multiple)
                return Tili(Fail((int)E.E_ZHUANPAN_TILI_NOT_ENOUGH, "not enough energy"), p);
            p.Energy -= multiple;
            int index = p.NextSegment >= 0 ? p.NextSegment : World.Random.Next(CarnivalSegments.Length);
            p.NextSegment = -1;
            var s = CarnivalSegments[index];
            long value = s.Type == "money" ? s.Value * p.Island : s.Value;
            var data = new JsonObject { ["rewardId"] = index + 1, ["rewardType"] = s.Type };
            p.WheelStatus = "";
            p.WheelMultiple = multiple;
            if (s.Type == "carnival" && c.Type == "gainCoin")
                // The collect-coins game opens; carnival/gainCoinReward pays what it catches.
                p.WheelStatus = "gainCoin";
            else if (s.Type == "carnival")
            {
                // A friend with a building standing and no bomb on it, else (a new player has no friends) another player with one, if any.
                Func<Player, bool> open = f => f.Buildings.Where((l, i) => l > 0 && f.Hp[i] > 0 && LiveBomb(f, i + 1) == null).Any();
                Player[] aims = p.Friends.Select(World.Find).Where(f => f != null && open(f)).ToArray();
                if (aims.Length == 0)
                    aims = World.Others(p).Where(open).DefaultIfEmpty(World.Others(p).First()).ToArray();
                Player target = aims[World.Random.Next(aims.Length)];
                p.WheelStatus = "boom";
                p.FireTarget = target.Uid;
                data["fireTarget"] = FireTarget(p, target);
            }
            else
                p.Add(s.Type, value * multiple);
            data["money"] = p.Money;
            data["tili"] = p.Energy;
            data["time"] = World.NextEnergy(p);
            return Ok(new JsonObject { ["data"] = data });
        }

        // userweapon/boom/: the pending bomb is planted on a building; a shield blocks it, else the owner's friends have BombSeconds to defuse it.
        private object PlantBomb(Request r)
        {
            Player p = r.Player, t = World.Find(r.GetInt("puid"));
            int type = r.GetInt("type"), id = r.GetInt("id");
            if (p.WheelStatus != "boom")
                return Fail((int)E.E_USER_WEAPON_ATTACK_NO_BOOM_TIMES, "no bomb pending");
            if (t == null || t == p)
                return Fail((int)E.E_USER_WEAPON_ATTACK_GET_TARGET_PLANET, "no such target");
            int error = TargetError(p, t, type, r);
            if (error != 0)
                return Fail(error, "target not allowed");
            if (id < 1 || id > t.Buildings.Length || t.Buildings[id - 1] == 0)
                return Fail((int)E.E_CARNIVAL_BOOM_ADD_BOOM_BUILDING_NOT_EXIST, "no such building");
            if (LiveBomb(t, id) != null)
                return Fail((int)E.E_CARNIVAL_BOOM_BOOM_HAD_ADD, "bomb already there");
            if (t.Hp[id - 1] <= 0)
                return Fail((int)E.E_USER_WEAPON_ATTACK_TARGET_BUILD_FINISH, "building already destroyed");
            long reward = AttackReward(t, id - 1, p.WheelMultiple);
            int defend = t.Shields > 0 ? 1 : 0;
            if (defend > 0)
            {
                t.Shields--;
                reward /= 2;
            }
            else
            {
                var bomb = new Bomb { Id = World.NextBomb++, Attacker = p.Uid, Until = World.Now + BombSeconds, RightLine = World.Random.Next(4) };
                t.Bombs[id] = bomb;
                Push(t, new JsonObject { ["msgType"] = "boom", ["subType"] = 0, ["uid"] = t.Uid, ["fuid"] = p.Uid, ["fname"] = p.Name, ["buildingId"] = id, ["boomId"] = bomb.Id, ["expire"] = BombSeconds });
            }
            p.Money += reward;
            p.WheelStatus = "";
            t.Raids.Add(new Raid { Uid = p.Uid, Type = "attack", Money = reward, Time = World.Now });
            return Ok(new JsonObject
            {
                ["money"] = p.Money, ["reward"] = reward, ["hp"] = t.Hp[id - 1], ["shield"] = defend, ["defenseTimes"] = t.Shields, ["friSrc"] = p.Friends.Contains(t.Uid) ? 1 : 0, ["multiple"] = p.WheelMultiple,
            });
        }

        // carnival/boomDown: the owner or a friend cuts one of the four lines; the right one defuses the bomb (a piece for the cutter),
        // the second wrong one blows the building up.
        private object Defuse(Request r)
        {
            Player p = r.Player, owner = World.Find(r.GetInt("fuid"));
            int building = r.GetInt("buildingId"), line = r.GetInt("line");
            Bomb bomb = owner == null ? null : LiveBomb(owner, building);
            if (bomb == null || bomb.Id.ToString() != r.Get("boomId"))
                return Proto(new pb.CarinvalBoomDownRsp { ret = (int)E.E_CARNIVAL_BOOM_DOWN_LINE_EMPTY });
            var rsp = new pb.CarinvalBoomDownRsp();
            if (owner != p && !owner.Friends.Contains(p.Uid))
                rsp.ret = (int)E.E_CARNIVAL_BOOM_DOWN_NOT_IN_ROOM;
            else if (line < 0 || line > 3 || bomb.Cut.ContainsKey(line))
                rsp.ret = (int)E.E_CARNIVAL_BOOM_DOWN_HAD_CUT;
            else
            {
                bomb.Cut[line] = p.Uid;
                rsp.boom = line == bomb.RightLine ? 2 : bomb.Cut.Count(x => x.Key != bomb.RightLine) >= 2 ? 1 : 0;
                if (rsp.boom == 1)
                    owner.Hp[building - 1] = owner.Buildings[building - 1] = 0;
                if (rsp.boom != 0)
                    owner.Bombs.Remove(building);
                if (rsp.boom == 2)
                {
                    p.Add(Piece, 1);
                    rsp.data = new pb.CommonRewardData();
                    rsp.data.reward.Add(new pb.CommonRewardItem { type = Piece, num = 1 });
                }
            }
            rsp.line.AddRange(Lines(bomb));
            // The reply's planet is the cutter's own island, as the client writes it on his; the owner hears of his in the push.
            rsp.planet = new pb.PlanetData { curPlanet = p.Island, star = p.Stars, shield = p.Shields };
            for (int i = 0; i < p.Buildings.Length; i++)
                rsp.planet.building.Add(new pb.BuildingData { lv = p.Buildings[i], hp = p.Hp[i], bombLeftSecond = p.Bombs.TryGetValue(i + 1, out Bomb b) ? (int)(b.Until - World.Now) : 0 });
            if (rsp.ret == 0)
                Push(owner, new JsonObject
                {
                    ["msgType"] = "boom", ["subType"] = 1, ["uid"] = owner.Uid, ["buildingId"] = building, ["boomId"] = bomb.Id, ["boom"] = rsp.boom, ["line"] = line,
                    ["fuid"] = p.Uid, ["cutName"] = p.Name, ["fname"] = p.Name, ["planet"] = Planet(owner),
                });
            return Proto(rsp);
        }
    }
}
