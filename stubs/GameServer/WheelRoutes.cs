// Stand-in for the game's server: the wheel routes (spin with a bet, energy regrowth, super wheel, skins, spin news for friends).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Player
    {
        // What the last spin left to play out ("fire" or "steal"), its bet and its targets; the raid routes settle it.
        public string WheelStatus = "";
        public int WheelMultiple = 1;
        public int FireTarget;
        public int[] StealTargets = new int[0];
        public int MagicEnergy, MagicSpins;
        public string MagicType = "", MagicReward = "";
        public bool MagicGuided;
        // The segment (0-based) the next spin lands on once (every time while KeepSegment), -1 for a random one, and the next super
        // wheel's type, "" for a random one (a rigged wheel).
        public int NextSegment = -1;
        public bool KeepSegment;
        public string NextMagicType = "";
        // Wheel skin id -> unix time it runs out, -1 for never.
        public readonly Dictionary<int, long> WheelSkins = new Dictionary<int, long>();
    }

    public partial class Server
    {
        public const int MagicMaxEnergy = 30, MagicSpinCount = 3, DestinyEnergy = 10;
        static readonly string[] MagicTypes = { "tili", "money", "attack" };
        static readonly string[] Destinies = { "daCaiShen", "xiaoShuaiShen", "xiaoFuShen" };

        partial void AddWheelRoutes()
        {
            Route("zhuanpan/play", Spin);
            Route("zhuanpan/exchange", r =>
            {
                World.Recover(r.Player);
                return Ok(new JsonObject { ["data"] = new JsonObject { ["tili"] = r.Player.Energy, ["time"] = World.NextEnergy(r.Player) } });
            });
            Route("userfriend/wheel", r =>
            {
                foreach (int uid in r.Player.Friends)
                    Push(World.Find(uid), new JsonObject { ["msgType"] = "spine", ["uid"] = r.Player.Uid, ["type"] = r.Get("spineType") });
                return Ok();
            });
            Route("magicWheel/newbie", r =>
            {
                Player p = r.Player;
                if (p.MagicGuided || !Open(p, "superWheel"))
                    return Fail((int)pb.CALVOTEC_ERR.E_MAGIC_WHEEL_NEWBIE, "super wheel guide done");
                p.MagicGuided = true;
                p.MagicEnergy = MagicMaxEnergy;
                return Ok(new JsonObject { ["data"] = Magic(p) });
            });
            Route("magicWheel/trigger", r =>
            {
                Player p = r.Player;
                if (p.MagicSpins > 0)
                    return Fail((int)pb.CALVOTEC_ERR.E_MAGIC_WHEEL_HAS_TRIGGER, "super wheel already on");
                if (p.MagicEnergy < MagicMaxEnergy)
                    return Fail((int)pb.CALVOTEC_ERR.E_MAGIC_WHEEL_TRIGGER_ENERGY_NOT_ENOUGH, "super wheel energy not full");
                p.MagicEnergy = 0;
                p.MagicSpins = MagicSpinCount;
                p.MagicType = p.NextMagicType != "" ? p.NextMagicType : MagicTypes[World.Random.Next(MagicTypes.Length)];
                p.NextMagicType = "";
                return Ok(new JsonObject { ["data"] = Magic(p) });
            });
            Route("magicWheel/play", MagicSpin);
            Route("wheelSkin/get", r =>
            {
                var unlock = new JsonObject();
                foreach (var skin in r.Player.WheelSkins.Where(s => s.Value < 0 || s.Value > World.Now))
                    unlock[skin.Key.ToString()] = skin.Value < 0 ? -1 : skin.Value - World.Now;
                return Ok(new JsonObject { ["unlock"] = unlock });
            });
            LoginParts.Add((p, reply) => reply["MagicWheel"] = Magic(p));
            Configs[ConfigKeys.WheelFiles] = () =>
            {
                var files = new pb.WheelFilesConfigAry();
                foreach (var (id, type) in SkinFiles)
                    files.ary.Add(new pb.WheelFilesConfig { id = (uint)id, fileName = "wheelskin/skin_" + id + "-" + id, device = "all", plat = "all", wheelType = type });
                return files;
            };
        }

        // WheelFiles.bytes: skin id and its kind (0 every player owns, 1 won in play; 10000 the skins' icon bundle, kind 3).
        static readonly (int, uint)[] SkinFiles = { (1, 0), (2, 1), (3, 1), (10000, 3) };

        // A skin won in play is the player's for good; the reward list names it as the game's RewardMgr reads it (type wheelSkin, its id as param).
        public static JsonObject SkinReward(Player p, int id)
        {
            p.WheelSkins[id] = -1;
            return new JsonObject { ["reward"] = SkinItems(id) };
        }

        public static JsonArray SkinItems(int id)
        {
            return new JsonArray(new JsonObject { ["type"] = "wheelSkin", ["param"] = id, ["num"] = 1 });
        }

        static bool Open(Player p, string function)
        {
            return (p.UnlockBits & (1 << Array.IndexOf(Tables.Functions, function))) != 0;
        }

        // 1, 2 once betting is open, and the multiples the bet table opens on the player's island.
        static bool BetAllowed(Player p, int multiple)
        {
            return multiple == 1 || Open(p, "bet") && (multiple == 2 || ((pb.BetMultipleConfigAry)BetConfigs()).ary.Any(c => c.conditionType == "planet" && c.planet <= p.Island && c.multiple == multiple));
        }

        // zhuanpan/play/: type 0 is the island's wheel; a carnival wheel (type > 0) needs a running carnival, which this world has not.
        private object Spin(Request r)
        {
            Player p = r.Player;
            int multiple = r.GetInt("multiple", 1);
            int index = p.NextSegment >= 0 ? p.NextSegment : World.Random.Next(Tables.SegmentCount);
            if (!p.KeepSegment)
                p.NextSegment = -1;
            World.Recover(p);
            if (r.GetInt("type") != 0)
                return Fail((int)pb.CALVOTEC_ERR.E_ZHUANPAN_CANNOT_BOOM, "no carnival running");
            if (!BetAllowed(p, multiple))
                return Tili(Fail((int)pb.CALVOTEC_ERR.E_ZHUANPAN_MULTIPLE_INVALID, "multiple not unlocked"), p);
            if (p.Energy < multiple)
                return Tili(Fail((int)pb.CALVOTEC_ERR.E_ZHUANPAN_TILI_NOT_ENOUGH, "not enough energy"), p);
            p.Energy -= multiple;
            UnionProgress(p, "spin");
            if (Open(p, "superWheel"))
                p.MagicEnergy = Math.Min(MagicMaxEnergy, p.MagicEnergy + multiple);
            var segment = Tables.Segment(p.Island, index);
            return Ok(new JsonObject { ["data"] = Land(p, index + 1, segment.Type, segment.Value, multiple) });
        }

        // magicWheel/play/: one of the triggered spins of the super wheel, on the items its login config shows.
        private object MagicSpin(Request r)
        {
            Player p = r.Player;
            World.Recover(p);
            if (p.MagicSpins <= 0)
                return Tili(Fail((int)pb.CALVOTEC_ERR.E_MAGIC_WHEEL_TIMES_OVER, "no super wheel spins left"), p);
            p.MagicSpins--;
            var items = MagicItems(p.MagicType, p.Island);
            int index = World.Random.Next(items.Length);
            p.MagicReward = items[index].Type;
            JsonObject data = Land(p, index + 1, items[index].Type, items[index].Value, 1);
            foreach (var field in Magic(p).ToArray())
                data[field.Key] = field.Value?.DeepClone();
            return Ok(new JsonObject { ["data"] = data });
        }

        static JsonObject Tili(JsonObject reply, Player p)
        {
            reply["tili"] = p.Energy;
            return reply;
        }

        // Gives what the wheel landed on (times the bet) and answers it as Wheel.ParseData reads it.
        private JsonObject Land(Player p, int rewardId, string type, long value, int multiple)
        {
            Player[] kings = World.Players.Select(King).ToArray();
            var data = new JsonObject { ["rewardId"] = rewardId, ["rewardType"] = type };
            p.WheelStatus = "";
            switch (type)
            {
                case "money":
                    p.Money += value * multiple;
                    break;
                case "starMutiple":
                    p.Money += p.Stars * value * multiple;
                    break;
                case "tili":
                    p.Energy += (int)(value * multiple);
                    break;
                case "shield":
                    data["preShield"] = p.Shields;
                    long shields = p.Shields + value * multiple;
                    p.Shields = (int)Math.Min(Tables.MaxShield, shields);
                    data["shield"] = p.Shields;
                    data["fullShield"] = shields - p.Shields;
                    break;
                case "fire":
                    // An island with a building standing, if any is left; not a friend the player guards with his own umbrella.
                    Player[] aims = World.Others(p).Where(o => Guard(o) != p && o.Buildings.Where((l, i) => l > 0 && o.Hp[i] > 0).Any()).DefaultIfEmpty(World.Others(p).First(o => Guard(o) != p)).ToArray();
                    Player target = aims[World.Random.Next(aims.Length)];
                    var friends = new JsonArray();
                    foreach (Player f in p.Friends.Select(World.Find).Where(f => f != null))
                        friends.Add(new JsonObject { ["uid"] = f.Uid, ["name"] = f.Name, ["cur_pic"] = f.Head, ["fbpic"] = f.HeadUrl, ["sex"] = f.Sex, ["star"] = f.Stars });
                    JsonObject fire = Target(target);
                    fire["friend"] = friends;
                    data["fireTarget"] = fire;
                    p.FireTarget = target.Uid;
                    break;
                case "steal":
                    var rich = World.Others(p).OrderByDescending(o => o.Money).ToList();
                    p.StealTargets = Enumerable.Range(0, 3).Select(i => rich[i % rich.Count].Uid).ToArray();
                    data["stealTarget"] = new JsonArray(p.StealTargets.Select(uid => (JsonNode)Target(World.Find(uid))).ToArray());
                    break;
                case "help":
                    DealHelpCard(p, data, multiple);
                    break;
                case "destiny":
                    string destiny = Destinies[World.Random.Next(Destinies.Length)];
                    long reward = (destiny == "xiaoFuShen" ? DestinyEnergy : value) * multiple;
                    data["subRewardType"] = destiny;
                    data["rewardVal"] = reward;
                    data["multiple"] = multiple;
                    if (destiny == "xiaoFuShen")
                        p.Energy += (int)reward;
                    else
                        p.Money = Math.Max(0, p.Money + (destiny == "daCaiShen" ? 1 : -1) * reward);
                    break;
            }
            if (type == "fire" || type == "steal")
            {
                p.WheelStatus = type;
                p.WheelMultiple = multiple;
            }
            data["money"] = p.Money;
            data["tili"] = p.Energy;
            data["time"] = World.NextEnergy(p);
            for (int i = 0; i < kings.Length; i++)
            {
                Player king = King(World.Players[i]);
                if (king != null && king != kings[i])
                    Push(World.Players[i], new JsonObject
                    {
                        ["msgType"] = "Cashking",
                        ["info"] = new JsonObject { ["isChanged"] = 1, ["name"] = king.Name, ["money"] = king.Money },
                        ["stealTarget"] = new JsonObject { ["uid"] = king.Uid, ["cur_pic"] = king.Head, ["fbpic"] = king.HeadUrl },
                    });
            }
            return data;
        }

        Player King(Player p)
        {
            return World.Others(p).OrderByDescending(o => o.Money).FirstOrDefault();
        }

        // A player and his island as IslandData/AttackTargetData parse them.
        static JsonObject Target(Player t)
        {
            return new JsonObject { ["uid"] = t.Uid, ["name"] = t.Name, ["cur_pic"] = t.Head, ["fbpic"] = t.HeadUrl, ["sex"] = t.Sex, ["star"] = t.Stars, ["money"] = t.Money, ["planet"] = Planet(t) };
        }

        // The super wheels show what the island's wheel gives: its energy, its coins, or an attack worth a building's first level.
        static (string Type, long Value)[] MagicItems(string wheelType, int island)
        {
            if (wheelType == "attack")
                return Enumerable.Range(0, Tables.BuildingNum).Select(b => ("fire", Tables.Price(island, b, 0))).ToArray();
            return Segments(island).Where(s => s.Type == wheelType).ToArray();
        }

        // The MagicWheel block (SuperWheelDataBase.Parse), with every super wheel's items as SuperWheelConfig reads them.
        static JsonObject Magic(Player p)
        {
            var config = new JsonObject();
            foreach (string type in MagicTypes)
                config[type] = new JsonArray(MagicItems(type, p.Island).Select(i => (JsonNode)new JsonObject { ["type"] = i.Type, ["value"] = i.Value }).ToArray());
            return new JsonObject
            {
                ["currentEnergy"] = p.MagicEnergy,
                ["maxEnergy"] = MagicMaxEnergy,
                ["remainSpinCount"] = p.MagicSpins,
                ["wheelType"] = p.MagicType,
                ["rewardType"] = p.MagicReward,
                ["needGuide"] = Open(p, "superWheel") && !p.MagicGuided ? 1 : 0,
                ["config"] = config,
            };
        }
    }
}
