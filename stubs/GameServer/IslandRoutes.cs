// Stand-in for the game's server: the island routes (build, repair, next island, visits, map, curse, bankruptcy, pets, handbook, puzzle).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class IslandCurse
    {
        public long Start;
        // RewardStatus: 0 not yet, 1 the island's handbook building reached its top level under the curse (Light is its level then),
        // 2 the medal is taken.
        public int Status;
        public int Light;
    }

    public class Pet
    {
        public int Level;
        public int Mp;
        // PetStatus: 0-2 carried in the free/vip/star socket, 3 resting, 4 not owned.
        public int Status = (int)PetStatus.notOwn;
        public long MpAt = World.Now;
    }

    // A piece one player sent another, in the lists of both.
    public class PicMessage
    {
        public int From, To;
        public int PicId;
        public long Time;
    }

    public partial class Player
    {
        public readonly Dictionary<int, IslandCurse> Curses = new Dictionary<int, IslandCurse>();
        // Island -> unix time its handbook page was lit.
        public readonly Dictionary<int, long> Handbook = new Dictionary<int, long>();
        public (string Type, long Num)[] ShareReward = new (string, long)[0];
        public readonly Dictionary<int, Pet> Pets = Enumerable.Range(1, Server.PetCount).ToDictionary(id => id, id => id == Server.FirstPet ? new Pet { Level = 1, Mp = 4, Status = (int)PetStatus.carryFree } : new Pet());
        public int[] Pics = { 2, 1, 1, 1, 1, 1, 1, 1, 1 };
        public int[] PicsFromFriends = new int[Server.PicCount];
        public bool PicComplete, PicGuided;
        public int PicRewards;
        public readonly List<PicMessage> PicMessages = new List<PicMessage>();
    }

    public partial class Server
    {
        public const int CurseLevels = 5, CurseDay = 86400, CurseBaseRate = 100, CurseRateStep = 20;
        public const int PetCount = 7, FirstPet = 4, PetMaxLevel = 30, PetLevelsPerIsland = 5, PetSocketStar = 50, PetRecover = 3600;
        public const int PicCount = 9, PicRewardLimit = 5, BankruptRepairs = 3, HandbookBuilding = Tables.BuildingNum - 1;
        public const int PetSp = 1;
        // Initiative pets and their skill (PetData's typeToUseScene): in attacks the eel's shot goes through a shield, the shark's
        // earns more, the manta breaks the shields; in steals the goldfish takes more, the octopus finds the cash king. The turtle
        // and the starfish are passive: carried, they guard their owner's island.
        static readonly Dictionary<int, string> PetSkills = new Dictionary<int, string> { [PetID.goldFish] = "steal", [PetID.electricEel] = "shield", [PetID.octopus] = "cashKing", [PetID.shark] = "fire", [PetID.manta] = "decShield" };

        partial void AddIslandRoutes()
        {
            Configs[ConfigKeys.IslandCurseConfig] = CurseConfigs;
            LoginParts.Add(IslandLogin);
            // Dita carries the turtle and the starfish, which guard her island; her octopus rests.
            Player dita = World.Find(10005);
            dita.Pets[PetID.turtle] = new Pet { Level = 1, Mp = PetMp(1), Status = (int)PetStatus.carryFree };
            dita.Pets[PetID.starFish] = new Pet { Level = 1, Mp = PetMp(1), Status = (int)PetStatus.carryVip };
            dita.Pets[FirstPet].Status = (int)PetStatus.rest;
            Route("userplanet/buy", r => Build(r, false));
            Route("userplanet/repair", r => Build(r, true));
            Route("userplanet/next", NextIsland);
            Route("userplanet/shareReward", r =>
            {
                if (r.Player.ShareReward.Length == 0)
                    return Fail((int)pb.CALVOTEC_ERR.E_ISLAND_GO_NEXT_SHARE_BIT, "share reward taken");
                var items = r.Player.ShareReward;
                r.Player.ShareReward = new (string, long)[0];
                return Ok(new JsonObject { ["data"] = Reward(r.Player, items) });
            });
            Route("userplanet/get", r =>
            {
                Player target = World.Find(r.GetInt("puid"));
                if (target == null)
                    return Fail((int)pb.CALVOTEC_ERR.E_USER_NOT_EXSIT, "no such player");
                return Ok(new JsonObject { ["uid"] = target.Uid, ["name"] = target.Name, ["cur_pic"] = target.Head, ["fbpic"] = target.HeadUrl, ["curseLv"] = CurseMedal(target, target.Island), ["planet"] = Planet(target), ["mercy"] = Mercy(target) });
            });
            Route("bigMap/getData", r =>
            {
                var friends = new JsonObject();
                foreach (var island in r.Player.Friends.Select(World.Find).Where(f => f != null).GroupBy(f => f.Island))
                    friends[island.Key.ToString()] = new JsonArray(island.Select(f => (JsonNode)new JsonObject { ["uid"] = f.Uid, ["star"] = f.Stars }).ToArray());
                return Ok(new JsonObject { ["friend"] = friends });
            });
            Route("userplanet/curse", ClearCurse);
            Route("bankrupt/reward", Rescue);
            Route("userplanet/emptyPlanet", Rescue);
            Route("pet/list", r => Ok(PetList(r.Player)));
            Route("pet/carry", CarryPets);
            Route("pet/feed", FeedPet);
            Route("pet/levelUp", LevelUpPet);
            Route("handBook/get", r =>
            {
                var book = new JsonObject();
                for (int island = 1; island <= r.Player.Island; island++)
                    book[island.ToString()] = HandbookPage(r.Player, island);
                return Ok(new JsonObject { ["handBook"] = book });
            });
            Route("handBook/light", LightHandbook);
            Route("pic/List", r => Ok(new JsonObject { ["data"] = Puzzle(r.Player) }));
            Route("pic/take", TakePuzzle);
            Route("pic/reward", PuzzleReward);
            Route("pic/send", SendPic);
            Route("pic/sendMessage", r =>
            {
                var list = new JsonArray();
                foreach (PicMessage m in r.Player.PicMessages)
                {
                    // The other player: the friend the piece went to (the player sent it) or came from (he received it).
                    bool sent = m.From == r.Player.Uid;
                    Player other = World.Find(sent ? m.To : m.From);
                    list.Add(new JsonObject { ["uid"] = other.Uid, ["star"] = other.Stars, ["picId"] = m.PicId, ["sex"] = other.Sex, ["time"] = m.Time, ["remainTime"] = Math.Max(0, m.Time + 86400 - World.Now), ["type"] = (int)(sent ? PuzzleMsgType.Send : PuzzleMsgType.Acquire) });
                }
                foreach (JsonObject t in TradeMessages(r.Player, "pic"))
                    list.Add(t);
                return Ok(new JsonObject { ["data"] = list });
            });
            Route("pic/checkGuide", r =>
            {
                bool first = !r.Player.PicGuided;
                r.Player.PicGuided = true;
                return Ok(new JsonObject { ["picGuide"] = first ? 1 : 0 });
            });
        }

        // The number of islands (UserData.maxIslandId), bkLevel (how many broken buildings the rescue mends) or emptyPlanet,
        // and the curse of the island the player is on, which begins at his first login there (the client reads it only at login).
        public static void IslandLogin(Player p, JsonObject reply)
        {
            reply["planetCount"] = Tables.Islands;
            if (p.Island > 1 && !p.Curses.ContainsKey(p.Island))
                p.Curses[p.Island] = new IslandCurse { Start = World.Now };
            if (EmptyIsland(p))
                reply["emptyPlanet"] = 1;
            else if (Broke(p) && Damaged(p).Any())
                reply["bkLevel"] = Math.Min(BankruptRepairs, Damaged(p).Count());
            int level = CurseLevel(p, p.Island);
            if (level > 0)
            {
                IslandCurse curse = p.Curses[p.Island];
                reply["curse"] = new JsonObject { ["curCurseLv"] = level, ["curDownTime"] = curse.Start + (CurseLevels - level + 1) * CurseDay - World.Now, ["lightLv"] = curse.Light, ["curseStatus"] = curse.Status };
            }
        }

        // The curse of an island falls a level a day from CurseLevels after the player lands on it; 0 once it is over or its medal is taken.
        public static int CurseLevel(Player p, int island)
        {
            IslandCurse curse;
            if (!p.Curses.TryGetValue(island, out curse) || curse.Status == (int)RewardStatus.HasGot)
                return 0;
            return Math.Max(0, CurseLevels - (int)((World.Now - curse.Start) / CurseDay));
        }

        static int CurseMedal(Player p, int island)
        {
            IslandCurse curse;
            return p.Curses.TryGetValue(island, out curse) && curse.Status == (int)RewardStatus.HasGot ? curse.Light : 0;
        }

        static int CurseRate(int level)
        {
            return CurseBaseRate + CurseRateStep * level;
        }

        // A building's price on the player's island as the client reckons it (TotalIslandConfig): the table price times the curse rate.
        public static long BuildPrice(Player p, int building, int level)
        {
            int curse = CurseLevel(p, p.Island);
            long price = Tables.Price(p.Island, building, level);
            return curse > 0 ? (int)(price * (CurseRate(curse) / 100f)) : price;
        }

        public static long RepairPrice(Player p, int building)
        {
            return (long)Math.Ceiling(BuildPrice(p, building, p.Buildings[building] - 1) * (1f - p.Hp[building]));
        }

        // A damaged building (0 < hp < 1) is repaired for its lost share; a standing or destroyed one (hp 1 or 0) is raised a level
        // (the build panel's Repair and Buy cells, UIBuildItem); -1: nothing to pay for.
        static bool Repairable(Player p, int building)
        {
            return p.Buildings[building] > 0 && p.Hp[building] > 0 && p.Hp[building] < 1;
        }

        public static long Price(Player p, int building)
        {
            if (Repairable(p, building))
                return RepairPrice(p, building);
            return p.Buildings[building] < Tables.MaxLevel ? BuildPrice(p, building, p.Buildings[building]) : -1;
        }

        public static bool Completed(Player p)
        {
            return Enumerable.Range(0, Tables.BuildingNum).All(b => p.Buildings[b] >= Tables.MaxLevel && p.Hp[b] >= 1);
        }

        static IEnumerable<int> Damaged(Player p)
        {
            return Enumerable.Range(0, Tables.BuildingNum).Where(b => p.Buildings[b] > 0 && p.Hp[b] < 1).OrderByDescending(b => BuildPrice(p, b, p.Buildings[b] - 1));
        }

        // Broke: the player can pay for nothing left to build or mend on his island.
        public static bool Broke(Player p)
        {
            for (int b = 0; b < Tables.BuildingNum; b++)
            {
                long price = Price(p, b);
                if (price >= 0 && price <= p.Money)
                    return false;
            }
            return !Completed(p);
        }

        static bool EmptyIsland(Player p)
        {
            return p.Island > 1 && Broke(p) && p.Buildings.All(lv => lv == 0);
        }

        // userplanet/buy/ and userplanet/repair/: id is the building's index + 1; a build raises it a level (a destroyed one stands again) and the stars by one.
        private object Build(Request r, bool repair)
        {
            Player p = r.Player;
            int b = r.GetInt("id") - 1;
            if (b < 0 || b >= Tables.BuildingNum)
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "no such building");
            long price = Price(p, b);
            if (repair != Repairable(p, b) || price < 0)
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, repair ? "building not damaged" : "building can't be raised");
            if (price > p.Money)
                return Fail((int)pb.CALVOTEC_ERR.E_LESS_MONEY, "not enough money");
            p.Money -= price;
            p.Hp[b] = 1;
            if (!repair)
            {
                p.Buildings[b]++;
                p.Stars++;
            }
            IslandCurse curse;
            if (p.Buildings[HandbookBuilding] >= Tables.MaxLevel && p.Curses.TryGetValue(p.Island, out curse) && curse.Status == (int)RewardStatus.CanNotGet && CurseLevel(p, p.Island) > 0)
            {
                curse.Light = CurseLevel(p, p.Island);
                curse.Status = (int)RewardStatus.CanGet;
            }
            PushBankrupt(p);
            return Ok(new JsonObject { ["money"] = p.Money, ["planet"] = Planet(p) });
        }

        // A player left broke with a broken building (by his last coins spent, an attack or a theft) is told the rescue is due, as
        // his login would tell it (bkLevel): the game's BrokeProtect shows it at his next look at his island.
        void PushBankrupt(Player p)
        {
            if (Broke(p) && Damaged(p).Any())
                Push(p, new JsonObject { ["msgType"] = "bankrupt", ["bkLevel"] = Math.Min(BankruptRepairs, Damaged(p).Count()) });
        }

        // A finished island sails on to the next, which starts empty; the reward (the first pet's patches for a level) comes now, the share reward (the one the login's
        // nextShareReward showed) on userplanet/shareReward; shareReward is the one for finding the island after. The game asks this before sharing and takes
        // its reply after the share's coins (userplanet/shareReward, report/share), so it pays no coins: its coin count would undo theirs.
        private object NextIsland(Request r)
        {
            Player p = r.Player;
            if (!Completed(p) || p.Island >= Tables.Islands)
            {
                var fail = Fail((int)pb.CALVOTEC_ERR.E_GET_CUR_PLANET, p.Island >= Tables.Islands ? "last island" : "island not finished");
                fail["data"] = new JsonObject { ["planet"] = Planet(p) };
                return fail;
            }
            p.Island++;
            p.Buildings = new int[Tables.BuildingNum];
            p.Hp = Enumerable.Repeat(1f, Tables.BuildingNum).ToArray();
            p.ShareReward = new[] { FindReward(p.Island) };
            JsonObject data = Reward(p, ("pet" + FirstPet, PetUpCost(p.Pets[FirstPet].Level)));
            data["uid"] = p.Uid;
            data["name"] = p.Name;
            data["cur_pic"] = p.Head;
            data["planet"] = Planet(p);
            data["shareReward"] = Items(FindReward(p.Island + 1));
            return Ok(new JsonObject { ["data"] = data });
        }

        // The share reward for finding an island: the login's nextShareReward shows it, userplanet/shareReward pays it.
        static (string Type, long Num) FindReward(int island)
        {
            return ("money", Tables.Coefficient(island) * 100L);
        }

        // The medal of an island whose handbook building was finished under its curse, of the level it was finished at (the reward the
        // client shows; it reads no coins from this reply).
        private object ClearCurse(Request r)
        {
            Player p = r.Player;
            IslandCurse curse;
            if (!p.Curses.TryGetValue(r.GetInt("planet", p.Island), out curse) || curse.Status == (int)RewardStatus.CanNotGet)
                return Fail((int)pb.CALVOTEC_ERR.E_HANDBOOK_CURSE_PLANET_FINISH, "handbook building not finished under the curse");
            if (curse.Status == (int)RewardStatus.HasGot)
                return Fail((int)pb.CALVOTEC_ERR.E_HANDBOOK_CURSE_HAS_BEEN, "curse medal taken");
            curse.Status = (int)RewardStatus.HasGot;
            return Ok(new JsonObject { ["curCurseLv"] = curse.Light });
        }

        // bankrupt/reward mends up to BankruptRepairs broken buildings, the dearest first; userplanet/emptyPlanet/ raises the first ones to level 1.
        private object Rescue(Request r)
        {
            Player p = r.Player;
            bool empty = r.Route.StartsWith("userplanet");
            if (empty ? !EmptyIsland(p) : !Broke(p) || !Damaged(p).Any())
                return Fail(empty ? (int)pb.CALVOTEC_ERR.E_EMPTY_PLANET_NOT_EMPTY : (int)pb.CALVOTEC_ERR.E_BANKRUPT_CONDITION, "no rescue due");
            if (empty)
            {
                for (int b = 0; b < BankruptRepairs; b++)
                {
                    p.Buildings[b] = 1;
                    p.Hp[b] = 1;
                    p.Stars++;
                }
            }
            else
            {
                foreach (int b in Damaged(p).Take(BankruptRepairs).ToList())
                    p.Hp[b] = 1;
            }
            return Ok(Planet(p));
        }

        static int PetMax(Player p)
        {
            return Math.Min(PetMaxLevel, PetLevelsPerIsland * p.Island);
        }

        static int PetMp(int level)
        {
            return 3 + level;
        }

        // Patches (prop "petID") needed for the next level; level 0 -> 1 is the unlock.
        static int PetUpCost(int level)
        {
            return 5 * (level + 1);
        }

        static void RecoverPet(Pet pet)
        {
           
            long periods = (World.Now - pet.MpAt) / PetRecover;
            if (pet.Mp >= PetMp(pet.Level))
                pet.MpAt = World.Now;
            else if (periods > 0)
            {
                pet.Mp = (int)Math.Min(PetMp(pet.Level), pet.Mp + periods);
                pet.MpAt += periods * PetRecover;
            }
        }

        static JsonObject PetInfo(Player p, int id)
        {
            Pet pet = p.Pets[id];
            RecoverPet(pet);
            string skill;
            var info = new JsonObject
            {
                ["id"] = id,
                ["isType"] = PetSkills.TryGetValue(id, out skill) ? 1 : 0,
                ["type"] = skill ?? "",
                ["isPet"] = pet.Level > 0 ? 1 : 0,
                ["status"] = pet.Status,
                ["lv"] = pet.Level,
                ["upLv"] = PetUpCost(pet.Level),
                ["mp"] = pet.Mp,
                ["maxMP"] = PetMp(pet.Level),
                ["nextMaxMP"] = PetMp(pet.Level + 1),
                ["sp"] = PetSp,
                ["nextSp"] = PetSp,
                ["rate"] = 10 * pet.Level,
                ["nextRate"] = 10 * (pet.Level + 1),
                ["petMaxLv"] = PetMaxLevel,
                ["time"] = pet.Mp >= PetMp(pet.Level) ? 0 : pet.MpAt + PetRecover - World.Now,
                ["recoverTime"] = PetRecover,
            };
            info["pet" + id] = p.Get("pet" + id);
            return info;
        }

        // A carried pet (a sent one needn't be) with the energy for its skill spends it.
        static bool SpendPet(Player p, int id, bool sent = false)
        {
            Pet pet;
            if (!p.Pets.TryGetValue(id, out pet) || pet.Level == 0 || pet.Status > (int)PetStatus.carryStar && !sent)
                return false;
            RecoverPet(pet);
           
            if (pet.Mp < PetSp)
                return false;
            pet.Mp -= PetSp;
            return true;
        }

        // The pet (pid) sent with an attack or a steal, if its skill is of that scene and it has the energy; 0: none.
        static int SentPet(Request r, string scene)
        {
            int id = r.GetInt("pid");
            string skill;
            if (!PetSkills.TryGetValue(id, out skill) || (skill == "fire" || skill == "shield" || skill == "decShield") != (scene == "attack"))
                return 0;
            return SpendPet(r.Player, id, true) ? id : 0;
        }

        static long PetExtra(Player p, int id, long money, int level)
        {
            return money * 10 * Math.Min(level, p.Pets[id].Level) / 100;
        }

        // userweapon/attack/, before the shot lands: the eel's shot breaks a shield and goes on, the manta breaks all of them
        // (decShield), and a target without a shield is guarded by his turtle (shield 2).
        public static JsonObject AttackPets(Request r, Player t, int b, ref int defend, long reward)
        {
            var pets = new JsonObject { ["hp"] = t.Hp[b], ["lv"] = t.Buildings[b] };
            int id = SentPet(r, "attack");
            if (id > 0)
                pets["pid"] = id;
            if (id == PetID.electricEel && defend == 1)
            {
                t.Shields--;
                defend = 0;
                pets["via"] = new JsonObject { ["t"] = "pet", ["petId"] = id };
            }
            if (id == PetID.manta && t.Shields > 0)
            {
                pets["decShield"] = t.Shields;
                pets["decShieldMoney"] = t.Shields * reward / 2;
                t.Shields = 0;
                defend = defend == 1 ? 0 : defend;
            }
            if (defend == 0 && SpendPet(t, PetID.turtle))
                defend = 2;
            return pets;
        }

        // userweapon/attack/, after it: the shark's extra coins, the manta's coins for the shields, the pet's energy; the target's
        // starfish mends the building the shot damaged or destroyed ("repair": id -> [hp, mended]).
        public void AttackPetsDone(JsonObject pets, Player p, Player t, int b, JsonObject reply)
        {
            float hp = pets["hp"].GetValue<float>();
            int lv = pets["lv"].GetValue<int>();
            int id = pets["pid"]?.GetValue<int>() ?? 0;
            long extra = id == PetID.shark ? PetExtra(p, id, reply["reward"].GetValue<long>(), PetMaxLevel) : 0;
            if (extra > 0)
                pets["via"] = new JsonObject { ["t"] = "pet", ["petId"] = id, ["extra"] = extra };
            p.Money += extra + (pets["decShieldMoney"]?.GetValue<long>() ?? 0);
            reply["money"] = p.Money;
            reply["extReward"] = extra;
            if (pets["via"] != null)
                reply["via"] = reply["via"] is JsonArray via ? via : new JsonArray();
            foreach (var kv in pets.ToList())
            {
                pets.Remove(kv.Key);
                if (kv.Key == "via")
                    ((JsonArray)reply["via"]).Add(kv.Value);
                else if (kv.Key != "pid" && kv.Key != "hp" && kv.Key != "lv")
                    reply[kv.Key] = kv.Value;
            }
            if (id > 0)
                reply["pet"] = PetInfo(p, id);
            if (t.Hp[b] < hp && SpendPet(t, PetID.starFish))
            {
                reply["repair"] = new JsonObject { [(b + 1).ToString()] = new JsonArray(t.Hp[b], hp) };
                t.Hp[b] = hp;
                t.Buildings[b] = lv;
                Push(t, new JsonObject { ["msgType"] = "Architecture", ["message"] = Planet(t) });
            }
            PushBankrupt(t);
        }

        // userweapon/steal/, after it: the goldfish takes a share more from the target, the octopus (of the level petLv) as much from
        // the cash king.
        public static void StealPets(Request r, Player t, bool king, long stolen, JsonObject data)
        {
            Player p = r.Player;
            int id = SentPet(r, "steal");
            if (id == 0)
                return;
            long extra = id == PetID.goldFish || king ? Math.Min(t.Money, PetExtra(p, id, stolen, r.GetInt("petLv", PetMaxLevel))) : 0;
            t.Money -= extra;
            p.Money += extra;
            data["money"] = p.Money;
            data["pet"] = PetInfo(p, id);
            data["via"] = new JsonArray(new JsonObject { ["t"] = "pet", ["petId"] = id, ["extra"] = extra });
        }

        static JsonObject PetList(Player p)
        {
            return new JsonObject { ["maxLv"] = PetMax(p), ["socketStar"] = PetSocketStar, ["list"] = new JsonArray(p.Pets.Keys.Select(id => (JsonNode)PetInfo(p, id)).ToArray()) };
        }

        // carry = "free,vip,star" pet ids (0 for an empty socket); an owned pet in none of them rests.
        private object CarryPets(Request r)
        {
            Player p = r.Player;
            int[] ids = r.Get("carry").Split(',').Select(s => int.TryParse(s, out int id) ? id : -1).ToArray();
            if (ids.Length != 3 || ids.Any(id => id < 0 || id > 0 && (!p.Pets.ContainsKey(id) || p.Pets[id].Level == 0)))
                return Fail((int)pb.CALVOTEC_ERR.E_PET_CHANGE_STATUS_PET_ID, "bad pets");
            if (ids.Where(id => id > 0).Distinct().Count() != ids.Count(id => id > 0) || ids[2] > 0 && p.Stars < PetSocketStar)
                return Fail((int)pb.CALVOTEC_ERR.E_PET_CHANGE_STATUS_OVER_MAX_TAKE, "socket not open");
            foreach (Pet pet in p.Pets.Values.Where(pet => pet.Level > 0))
                pet.Status = (int)PetStatus.rest;
            for (int socket = 0; socket < ids.Length; socket++)
                if (ids[socket] > 0)
                    p.Pets[ids[socket]].Status = socket;
            return Ok();
        }

        // A heart fills a pet's energy by one; the starfish spends an energy on each damaged building to mend it ("repair": id -> [hp before, after]).
        private object FeedPet(Request r)
        {
            Player p = r.Player;
            Pet pet;
            int num = r.GetInt("num", 1);
            if (!p.Pets.TryGetValue(r.GetInt("id"), out pet) || pet.Level == 0)
                return Fail((int)pb.CALVOTEC_ERR.E_PET_NOT_EXIST, "no such pet");
            if (num <= 0 || p.Get("heart") < num)
                return Fail((int)pb.CALVOTEC_ERR.E_PET_FEED_HEART_LESS, "not enough hearts");
            RecoverPet(pet);
            num = Math.Min(num, PetMp(pet.Level) - pet.Mp);
            p.Add("heart", -num);
            pet.Mp += num;
            var repair = new JsonObject();
            foreach (int b in r.GetInt("id") == PetID.starFish ? Damaged(p).Take(pet.Mp).ToList() : new List<int>())
            {
                repair[(b + 1).ToString()] = new JsonArray(p.Hp[b], 1f);
                p.Hp[b] = 1;
                pet.Mp--;
            }
            JsonObject reply = Ok(PetInfo(p, r.GetInt("id")));
            reply["heart"] = p.Get("heart");
            reply["repair"] = repair;
            return reply;
        }

        private object LevelUpPet(Request r)
        {
            Player p = r.Player;
            Pet pet;
            int id = r.GetInt("id");
            if (!p.Pets.TryGetValue(id, out pet))
                return Fail((int)pb.CALVOTEC_ERR.E_PET_NOT_EXIST, "no such pet");
            if (pet.Level >= PetMax(p))
                return Fail((int)pb.CALVOTEC_ERR.E_PET_UP_OVER_MAX_GRADE, "pet at its top level");
            if (p.Get("pet" + id) < PetUpCost(pet.Level))
                return Fail((int)pb.CALVOTEC_ERR.E_PET_PUZZLE_LESS, "not enough patches");
            p.Add("pet" + id, -PetUpCost(pet.Level));
            pet.Level++;
            // Level 0 -> 1 unlocks the pet: it rests until carried.
            if (pet.Status == (int)PetStatus.notOwn)
                pet.Status = (int)PetStatus.rest;
            pet.Mp = PetMp(pet.Level);
            return Ok(PetInfo(p, id));
        }

        static JsonObject HandbookPage(Player p, int island)
        {
            long lit;
            IslandCurse curse;
            p.Curses.TryGetValue(island, out curse);
            return new JsonObject
            {
                ["lightTime"] = p.Handbook.TryGetValue(island, out lit) ? DateTimeOffset.FromUnixTimeSeconds(lit).ToString("yyyy-MM-dd") : "0",
                ["curseStatus"] = curse != null ? curse.Status : 0,
                ["curseLv"] = curse != null ? curse.Light : 0,
            };
        }

        // A page lights once its island's handbook building stands at the top level (every passed island qualifies).
        private object LightHandbook(Request r)
        {
            Player p = r.Player;
            int island = r.GetInt("planet");
            if (island < 1 || island > p.Island)
                return Fail((int)pb.CALVOTEC_ERR.E_HANDBOOK_LIGHT_PLANET_GREATER, "island not reached");
            if (p.Handbook.ContainsKey(island))
                return Fail((int)pb.CALVOTEC_ERR.E_HANDBOOK_LIGHT_HAS_BEEN, "page lit");
            if (island == p.Island && (p.Buildings[HandbookBuilding] < Tables.MaxLevel || p.Hp[HandbookBuilding] < 1))
                return Fail((int)pb.CALVOTEC_ERR.E_HANDBOOK_LIGHT_PLANET_FINISH, "building not finished");
            p.Handbook[island] = World.Now;
            return Ok(HandbookPage(p, island));
        }

        static JsonArray Ints(IEnumerable<int> values)
        {
            return new JsonArray(values.Select(v => (JsonNode)v).ToArray());
        }

        JsonObject Puzzle(Player p)
        {
            return new JsonObject
            {
                ["pic"] = Ints(p.Pics),
                ["friendSend"] = Ints(p.PicsFromFriends),
                ["picSource"] = "puzzle_" + p.Island,
                ["picDownTime"] = World.Tomorrow - World.Now,
                ["reward"] = new JsonArray(new JsonObject { ["type"] = "money", ["num"] = PuzzlePrize(p) }),
                ["isComplete"] = p.PicComplete ? 1 : 0,
                ["rewardCount"] = p.PicRewards,
                ["rewardLimit"] = PicRewardLimit,
                ["platFriend"] = TradeFriends,
                ["maxPicSet"] = PicRewardLimit,
                ["totalNum"] = p.Pics.Sum(),
            };
        }

        static long PuzzlePrize(Player p)
        {
            return Tables.Price(p.Island, Tables.BuildingNum - 1, Tables.MaxLevel - 1);
        }

        // The picture is finished with a piece of each kind; picMulti lists the kinds ("1_3") filled by wild pieces (powPic) instead.
        private object TakePuzzle(Request r)
        {
            Player p = r.Player;
            int[] wild = r.Get("picMulti").Split('_', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            if (p.Get("powPic") < wild.Length)
                return Fail((int)pb.CALVOTEC_ERR.E_PIC_POWER_PIC_NOT_ENOUGH, "not enough wild pieces");
            if (Enumerable.Range(1, PicCount).Any(id => !wild.Contains(id) && p.Pics[id - 1] <= 0))
                return Fail((int)pb.CALVOTEC_ERR.E_PIC_TAKE_PIC_NOT_ENOUGH, "pieces missing");
            for (int id = 1; id <= PicCount; id++)
                if (!wild.Contains(id))
                    p.Pics[id - 1]--;
            p.Add("powPic", -wild.Length);
            p.PicComplete = true;
            return Ok(new JsonObject { ["data"] = new JsonObject { ["isComplete"] = true } });
        }

        private object PuzzleReward(Request r)
        {
            Player p = r.Player;
            if (!p.PicComplete)
                return Fail((int)pb.CALVOTEC_ERR.E_PIC_ACTION_REWARD_EMPTY, "picture not finished");
            if (p.PicRewards >= PicRewardLimit)
                return Fail((int)pb.CALVOTEC_ERR.E_PIC_REWARD_OVER_MAX, "reward limit");
            p.PicComplete = false;
            p.PicRewards++;
            for (int i = 0; i < PicCount; i++)
                p.PicsFromFriends[i] = Math.Max(0, p.PicsFromFriends[i] - 1);
            JsonObject data = Reward(p, ("money", PuzzlePrize(p)));
            data["randReward"] = new JsonArray(new JsonObject { ["type"] = "money", ["num"] = PuzzlePrize(p) });
            return Ok(new JsonObject { ["data"] = data });
        }

        // Gives a friend pieces of one kind, once a day per friend; he finds them in his pieces, his "from friends" counts and his messages.
        private object SendPic(Request r)
        {
            Player p = r.Player;
            int id = r.GetInt("id"), num = r.GetInt("num", 1);
            Player friend = World.Find(r.GetInt("puid"));
            if (friend == null || !p.Friends.Contains(friend.Uid))
                return Fail((int)pb.CALVOTEC_ERR.E_PIC_SEND_NOT_APP_FRIEND, "not a friend");
            if (id < 1 || id > PicCount || num <= 0 || p.Pics[id - 1] < num)
                return Fail((int)pb.CALVOTEC_ERR.E_PIC_SEND_PIC_NOT_ENOUGH, "not enough pieces");
            if (friend.PicMessages.Any(m => m.From == p.Uid && World.DayOf(m.Time) == World.Today))
                return Fail((int)pb.CALVOTEC_ERR.E_PIC_SEND_PIC_LIMIT, "already sent today");
            p.Pics[id - 1] -= num;
            friend.Pics[id - 1] += num;
            friend.PicsFromFriends[id - 1] += num;
            for (int i = 0; i < num; i++)
            {
                var message = new PicMessage { From = p.Uid, To = friend.Uid, PicId = id, Time = World.Now };
                friend.PicMessages.Add(message);
                p.PicMessages.Add(message);
                Push(friend, new JsonObject { ["msgType"] = "Action", ["type"] = "pic", ["picId"] = id });
            }
            return Ok(new JsonObject { ["data"] = new JsonObject { [id.ToString()] = num } });
        }

        static object CurseConfigs()
        {
            var configs = new pb.PlanetCurseConfigAry();
            foreach (int island in AllIslands)
            {
                var row = new pb.PlanetCurseConfig { planetId = (uint)island };
                for (int level = 1; level <= CurseLevels; level++)
                    row.level.Add(new pb.curseRateAndLevel { curseRate = (uint)CurseRate(level), day = CurseDay / 86400 });
                configs.ary.Add(row);
            }
            return configs;
        }
    }
}
