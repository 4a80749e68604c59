// Stand-in for the game's server: the meta routes (activity center, sign-ins, online box, tasks, shop and payment, VIP, gold mine, ranks, weekly paper, rating, function unlock, fight friends, the next version's preview).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Player
    {
        public int SignCount;
        public long SignDay = -1;
        public readonly bool[] NewbieTaken = new bool[Server.NewbieDays];
        public readonly int[] NewbieChoice = Enumerable.Repeat(-1, Server.NewbieDays).ToArray();
        public int BoxStep;
        public long BoxDay, BoxReadyAt;
        public int OnlineDraws;
        public long OnlineDay = -1;
        // Energy spun toward the next wheel card and the next carnival piece.
        public int CardEnergy, PieceEnergy;
        public long TaskDay = -1;
        public readonly Dictionary<string, long> TaskDone = new Dictionary<string, long>();
        public readonly HashSet<string> TaskTaken = new HashSet<string>();
        public bool DayAwardTaken;
        public int MainTask;
        // Unix time the noble card runs out (0: never bought); its coins pile up from VipAt.
        public long VipUntil, VipAt, VipRewardDay = -1;
        public double VipCoins;
        public int MineLevel;
        // The mine makes coins from the player's start, or from its unlock.
        public long MineAt = World.Now;
        public double MineCoins;
        public long PaperShareWeek = -1;
        public int Mark;
        public bool GiftBagBought;
        public decimal Paid;
        public int ChargedDiamonds, RechargeTaken;
        public int StarUpOrigin = -1, StarUpTaken;
        public int HappyTimes, HappyBit, HappyTaken;
        public int FightCount, FightTaken;
        public (string Type, long Num)[] BackReward;
        public long SeenAt = World.Now;
    }

    public class Order
    {
        public string Id;
        public int Uid;
        public string Pid;
        public bool Paid, Delivered;
    }

    public partial class World
    {
        public readonly Dictionary<string, Order> Orders = new Dictionary<string, Order>();
        // The next version's preview the operator has posted (its picture), if any.
        public string Preview;
    }

    public partial class Server
    {
        public const int WheelCardEnergy = 10, CarnivalPieceEnergy = 20;
        public const int NewbieDays = 8, BoxSteps = 5, BoxWait = 600, MineMaxLevel = 5, VipPerHour = 5000, VipMax = 60000, MarkStars = 10, ActivityDays = 30;
        // action/reward/ answers by the activity's "id" (as action/detail/ does): each part may add the activity it owns.
        public readonly Dictionary<string, Func<Request, JsonObject>> ActionRewards = new Dictionary<string, Func<Request, JsonObject>>();
        // The activities: where each shows, its order, where it jumps and the description its item shows.
        static readonly (string Id, ActivityType Position, int Order, JumpType Jump, string Desc)[] Activities =
        {
            ("CumuReward", ActivityType.LongTimeActList, 1, JumpType.DailySign, "Sign in every day and collect a bigger reward each day."),
            ("newerSignIn", ActivityType.InnerActList, 3, JumpType.NewbieLogin, "A gift for each of your first days, and you pick tomorrow's."),
            ("box", ActivityType.OuterExtList, 4, JumpType.Lottery, "Stay online to open the boxes one after another."),
            ("olTime", ActivityType.OuterExtList, 5, JumpType.Lottery, "Draw a prize of the online gift's ten, three times a day."),
            ("weeklyPaper", ActivityType.LongTimeActList, 5, JumpType.WeeklyPaper, "Your week: stars, coins and your friends' battles."),
            ("dailyTask", ActivityType.TaskList, 6, JumpType.DailyTask, "Finish the day's tasks for rewards."),
            ("vip", ActivityType.LongTimeActList, 7, JumpType.Vip, "The noble card piles up coins for you every hour."),
            ("bigItem", ActivityType.LimitTimeActList, 8, JumpType.SuperGiftBag, "A big bag of coins, energy and a shield, today only."),
            ("firstPay", ActivityType.OuterExtList, 9, JumpType.None, "Your first purchase comes with a gift."),
            ("cumuRecharge", ActivityType.LimitTimeActList, 10, JumpType.CumuRecharge, "Buy diamonds and collect a reward at each step."),
            ("starUp", ActivityType.LimitTimeActList, 11, JumpType.StarUp, "Gain stars within seven days to open the boxes."),
            ("happy", ActivityType.LimitTimeActList, 12, JumpType.ActivityConsume, "Spend diamonds on draws and collect rewards for the draws made."),
            ("fightFriend", ActivityType.LimitTimeActList, 14, JumpType.Wheel, "Attack your friends and open a reward after each run of attacks."),
            ("carnival", ActivityType.LimitTimeActList, 13, JumpType.Carnival, "The carnival is on: play its wheel."),
            ("family", ActivityType.InnerActList, 5, JumpType.Union, "Join a union and play with its members."),
            ("pet", ActivityType.InnerActList, 2, JumpType.Pet, "Raise your pets."),
            ("dungeon", ActivityType.InnerActList, 4, JumpType.Dungeon, "Summon a boss and fight it with your friends."),
            ("pic", ActivityType.InnerActList, 8, JumpType.Puzzle, "Collect the puzzle pieces."),
            ("slingshot", ActivityType.InnerActList, 6, JumpType.AngryBird, "Shoot the gifts off your friends' windbells."),
            ("callBack", ActivityType.TaskList, 13, JumpType.CallBack, "Call your friends back to the game."),
            ("invite", ActivityType.TaskList, 14, JumpType.InviteReward, "Invite friends for rewards."),
            ("attackShare", ActivityType.SocialShareList, 0, JumpType.None, "Share your attacks."),
            ("userRelation", ActivityType.None, 0, JumpType.None, "Your relations."),
            ("preview", ActivityType.None, 0, JumpType.None, "A look at the next version."),
        };
        // Diamond lottery: the diamonds a draw of 1 or 10 costs, what a draw may give (rare or not), and the rewards for the draws made.
        static readonly Dictionary<int, int> HappyPrices = new Dictionary<int, int> { [1] = 10, [10] = 90 };
        static readonly (string Type, long Num, bool Rare)[] HappyPool = { ("money", 20000, false), ("tili", 5, false), ("miniShield", 1, false), ("diamond", 50, true) };
        static readonly (int Times, string Type, long Num)[] HappyTiers = { (10, "money", 100000), (30, "tili", 50), (50, "diamond", 30) };
        // Fight friends: the attacks on friends (a bet's multiple counts as so many) each reward asks for after the last, and the reward.
        static readonly (int Attacks, string Type, long Num)[] FightTiers = { (2, "money", 50000), (3, "tili", 20), (5, "diamond", 10) };
        // The online gift (olTime): OnlineDrawsADay draws a day, each on one of its ten prizes; the tenth is the one worth most.
        const int OnlineDrawsADay = 3;
        static readonly (string Type, long Num)[] OnlinePrizes =
        {
            ("money", 5000), ("tili", 5), ("money", 10000), ("miniShield", 1), ("money", 20000), ("tili", 10), ("speaker", 1), ("money", 50000), ("tili", 20), ("diamond", 10),
        };
        // A player back after BackDays away is owed the comeback reward.
        const int BackDays = 3;
        static readonly (string Type, long Num)[] BackItems = { ("money", 100000), ("tili", 30) };
        // Seven-day stars: three boxes for reaching the stars the player had when it began plus these, within StarUpDays; the second
        // holds the goldfish's patches for its unlock and its next level.
        const int StarUpDays = 7;
        static readonly (int Stars, string Type, long Num)[] StarUpBoxes = { (5, "money", 50000), (15, "pet1", 15), (30, "diamond", 20) };
        // Cumulative recharge tiers: diamonds bought with money, and the reward.
        static readonly (int Diamonds, string Type, long Num)[] RechargeTiers = { (100, "money", 200000), (500, "tili", 200), (1000, "diamond", 100) };
        static readonly (string Type, long Num)[] SignRewards = { ("money", 10000), ("tili", 10), ("money", 30000), ("miniShield", 1), ("tili", 20), ("money", 80000), ("diamond", 5) };
        static readonly (string Type, long Num)[][] NewbieChoices = { new[] { ("money", 50000L), ("tili", 20L) }, new[] { ("diamond", 3L), ("miniShield", 1L) } };
        static readonly (string Id, long Max, string Type, long Num)[] DailyTasks =
        {
            ("daiyBouns", 1, "money", 20000), ("boxReward", 3, "tili", 10), ("collectMine", 10000, "money", 30000), ("buyShell", 1, "diamond", 2), ("useBetPlay", 5, "tili", 5),
        };
        static readonly (string Type, long Num) DayAward = ("diamond", 5);
        // Main tasks, in turn: id, type, target, reward and where the task's button jumps (go).
        static readonly (string Id, string Type, long Target, string Reward, long Num, JumpType Go)[] MainTasks =
        {
            ("1", "getStar", 5, "money", 20000, JumpType.BuildIsland), ("4", "addFriend", 5, "tili", 10, JumpType.AddFriends),
            ("2", "buyMiner", 1, "diamond", 5, JumpType.GoldIsland), ("3", "getStar", 15, "tili", 30, JumpType.BuildIsland),
        };
        // A new account's main task before these (MainTask -1) is the novice guide's, done once the guide is; the main task guide plays on it.
        static readonly (string Id, string Type, long Target, string Reward, long Num, JumpType Go) GuideTask = ("0", "finishGuide", 1, "diamond", 5, JumpType.None);
        // Shop rows: pid, tab (none for an activity's product), buyType, price (diamonds, or money for buyType 100 and up), what it gives.
        static readonly (string Pid, string Tab, ShopType Type, string Price, (string Type, long Num)[] Items)[] Shop =
        {
            ("tili_1", "tili", ShopType.Energy, "10", new[] { ("tili", 50L) }), ("tili_2", "tili", ShopType.Energy, "30", new[] { ("tili", 160L) }),
            ("money_1", "money", ShopType.Money, "10", new[] { ("money", 100000L) }), ("money_2", "money", ShopType.Money, "40", new[] { ("money", 450000L) }),
            ("miniShield_1", "item", ShopType.Prop, "15", new[] { ("miniShield", 1L) }),
            ("heart_1", "item", ShopType.Prop, "5", new[] { ("heart", 5L) }),
            ("speaker_1", "item", ShopType.Prop, "5", new[] { ("speaker", 5L) }),
            ("snowBall_1", "item", ShopType.Prop, "10", new[] { ("snowBall", 5L) }),
            ("mercy_1", "item", ShopType.Prop, "10", new[] { ("mercy", 1L) }), ("police_1", "item", ShopType.Prop, "10", new[] { ("police", 1L) }), ("umbrella_1", "item", ShopType.Prop, "10", new[] { ("umbrella", 1L) }),
            ("tongjiling_1", "item", ShopType.Prop, "10", new[] { ("tongjiling", 1L) }), ("dungeongun_1", "item", ShopType.Prop, "10", new[] { ("dungeongun", 5L) }), ("magicBottle_1", "item", ShopType.Prop, "10", new[] { ("magicBottle", 1L) }),
            ("diamond_1", "diamond", ShopType.Diamond, "0.99", new[] { ("diamond", 20L) }), ("diamond_2", "diamond", ShopType.Diamond, "4.99", new[] { ("diamond", 120L) }),
            ("vip_30", "diamond", ShopType.VIP, "9.99", new[] { ("vip", 30 * 86400L) }),
            ("broken_1", "item", ShopType.Prop, "10", new[] { ("broken", 1L) }),
            ("bigItem_1", null, ShopType.SuperGiftBagDiamond, "30", new[] { ("money", 300000L), ("tili", 100L), ("miniShield", 1L) }),
            ("firstPay_1", null, ShopType.FirstPay, "4.99", new[] { ("diamond", 100L), ("money", 500000L) }),
        };
        const int GiftBagOriginalPrice = 60;

        static long Day { get { return World.Today; } }

        partial void AddMetaRoutes()
        {
            ActionDetails["CumuReward"] = r => Ok(new JsonObject { ["data"] = SignInfo(r.Player) });
            ActionRewards["CumuReward"] = SignReward;
            ActionDetails["newerSignIn"] = r => Ok(new JsonObject { ["data"] = Newbie(r.Player) });
            ActionRewards["newerSignIn"] = NewbieReward;
            ActionDetails["box"] = r => Ok(Box(r.Player, new JsonObject()));
            ActionRewards["box"] = BoxReward;
            ActionDetails["olTime"] = r => Ok(new JsonObject { ["data"] = new JsonObject { ["reward"] = Items(OnlinePrizes), ["worth"] = OnlinePrizes.Length, ["userData"] = OnlineGift(r.Player) } });
            ActionRewards["olTime"] = OnlineDraw;
            ActionDetails["starUp"] = r => Ok(new JsonObject { ["data"] = StarUp(r.Player) });
            ActionRewards["starUp"] = StarUpReward;
            ActionDetails["cumuRecharge"] = r => Ok(new JsonObject { ["data"] = Recharge(r.Player) });
            ActionRewards["cumuRecharge"] = RechargeReward;
            ActionDetails["happy"] = r => Ok(new JsonObject { ["data"] = Happy(r.Player) });
            ActionRewards["happy"] = HappyReward;
            ActionDetails["fightFriend"] = r => Ok(new JsonObject { ["data"] = Fight(r.Player) });
            ActionRewards["fightFriend"] = FightReward;
            // An attack on a friend chosen on the target panel's friends tab (the type the client gives that tab's friends) counts for fight friends.
            var attack = _routes["userweapon/attack"];
            Route("userweapon/attack", r =>
            {
                object reply = attack(r);
                if (reply is JsonObject json && json["ret"].GetValue<int>() == 0 && json["friSrc"]?.GetValue<int>() == 1 && r.GetInt("type") == (int)AttackTargetType.EMPTY_ISLAND)
                    r.Player.FightCount += json["multiple"].GetValue<int>();
                return reply;
            });
            Route("happy/lottery", HappyLottery);
            var spin = _routes["zhuanpan/play"];
            Route("zhuanpan/play", r =>
            {
                object reply = spin(r);
                if (reply is JsonObject json && json["ret"].GetValue<int>() == 0)
                    PushRewards(r.Player, r.GetInt("multiple", 1));
                return reply;
            });
            Route("reward/action", r =>
            {
                Player p = r.Player;
                if (p.BackReward == null)
                    return Fail((int)pb.CALVOTEC_ERR.E_REWARD_HAS_BEEN, "no comeback reward");
                var items = p.BackReward;
                p.BackReward = null;
                return Ok(new JsonObject { ["data"] = Reward(p, items) });
            });
            // WeChat message subscriptions exist only for a player signed in with WeChat; none is taken out here.
            ActionDetails["WxSubscribe"] = r => Ok(new JsonObject
            {
                ["list"] = new JsonArray(World.Accounts.Any(a => a.Value == r.Player.Uid && a.Key.StartsWith(LoginType.WX + ":"))
                    ? Enum.GetValues<SubscriptionType>().Where(t => t != SubscriptionType.None).Select(t => (JsonNode)new JsonObject { ["type"] = (int)t, ["status"] = 0 }).ToArray()
                    : new JsonNode[0]),
            });
            Route("action/get", r => Ok(new JsonObject { ["lists"] = new JsonArray(Activities.Where(a => Listed(r.Player, a.Id)).Select(a => (JsonNode)Activity(r.Player, a.Id)).ToArray()) }));
            Route("action/recommend", r => Ok(new JsonObject
            {
                ["data"] = new JsonObject { ["pop"] = 0, ["pic"] = new JsonArray(Activities.Where(a => Listed(r.Player, a.Id) && !Done(r.Player, a.Id)).Select(a => (JsonNode)new JsonObject { ["image"] = a.Id, ["desc"] = a.Desc, ["jump"] = (int)a.Jump, ["jumpValue"] = "", ["ctime"] = "", ["remainSec"] = 0 }).ToArray()) },
            }));
            Route("action/reward", r =>
            {
                Func<Request, JsonObject> reward;
                return ActionRewards.TryGetValue(r.Get("id"), out reward) ? reward(r) : Fail((int)pb.CALVOTEC_ERR.E_ACTION_OFF_ONLINE, "no activity " + r.Get("id"));
            });
            // The client's report that a registration reward was triggered is kept with the reports.
            Route("reward/register", r =>
            {
                World.Reports.Add(r);
                return Ok();
            });
            Route("newerSignIn/select", NewbieSelect);
            Route("task/list", r => Ok(TaskList(r.Player)));
            Route("task/report", r =>
            {
                TaskList(r.Player);
                if (DailyTasks.Any(t => t.Id == r.Get("id")))
                    Progress(r.Player, r.Get("id"), 1);
                return Ok();
            });
            Route("task/reward", TaskReward);
            Route("task/mainReward", MainReward);
            Route("paycenter/get", r => Ok(new JsonObject { ["list"] = new JsonArray(new JsonObject { ["type"] = "android" }, new JsonObject { ["type"] = "ios" }) }));
            Route("paycenter/list", r =>
            {
                var list = new JsonObject();
                foreach (var tab in Shop.Where(s => s.Tab != null).GroupBy(s => s.Tab))
                    list[tab.Key] = new JsonArray(tab.Select(s => (JsonNode)Product(s.Pid)).ToArray());
                return Ok(new JsonObject { ["list"] = list });
            });
            Route("paycenter/order", r =>
            {
                if (!Shop.Any(s => s.Pid == r.Get("pid") && s.Type >= ShopType.Diamond && s.Type != ShopType.SuperGiftBagDiamond))
                    return Fail((int)pb.CALVOTEC_ERR.E_PAYCENTER_BUYTYPE_ERROR, "not sold for money");
                var order = new Order { Id = Guid.NewGuid().ToString("N"), Uid = r.Player.Uid, Pid = r.Get("pid") };
                World.Orders[order.Id] = order;
                return Ok(new JsonObject { ["orderId"] = order.Id });
            });
            Route("paycenter/oadelivery", Deliver);
            Route("paycenter/exchange", Exchange);
            Route("userinfo/nobleCard", r => Vip(r.Player, false));
            Route("userinfo/obtainNoble", r => Vip(r.Player, true));
            Route("props/reward", r =>
            {
                Player p = r.Player;
                if (p.VipUntil <= World.Now || p.VipRewardDay == Day)
                    return Fail((int)pb.CALVOTEC_ERR.E_VIP_ACTION_REWARD_CHECK, "no noble reward today");
                p.VipRewardDay = Day;
                return Ok(new JsonObject { ["data"] = Reward(p, ("money", VipMax), ("tili", 10)) });
            });
            Route("mineShell/list", r => Mine(r.Player));
            Route("mineShell/buy", MineBuy);
            Route("mineShell/money", MineCollect);
            Route("rank/getNew", Rank);
            Route("weeklypaper/get", r => Proto(Paper(r.Player)));
            Route("weeklypaper/share", r =>
            {
                long week = Day / 7;
                if (r.Player.PaperShareWeek == week)
                    return Fail((int)pb.CALVOTEC_ERR.E_REWARD_HAS_BEEN, "shared this week");
                r.Player.PaperShareWeek = week;
                return Ok(new JsonObject { ["data"] = Reward(r.Player, ("diamond", 2)) });
            });
            Route("markReward/reward", r =>
            {
                Player p = r.Player;
                int mark = r.GetInt("mark");
                if (mark < 1 || mark > 5)
                    return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "mark 1-5");
                if (p.Mark > 0)
                    return Fail((int)pb.CALVOTEC_ERR.E_MARK_REWARD_HAD_REWARD, "already rated");
                if (mark < 5)
                    return Fail((int)pb.CALVOTEC_ERR.E_MARK_REWARD_STAR_LESS, "too few stars");
                p.Mark = mark;
                return Ok(new JsonObject { ["data"] = Reward(p, ("diamond", 5)) });
            });
            Route("funcUnLock/unlock", Unlock);
            // The operator's notices (the setting NOTICES=1) include the next version's preview, shown to a player with every function open.
            if (Environment.GetEnvironmentVariable("NOTICES") == "1")
                World.Preview = "preview.png";
            // A new island asks a player who has the stars and has not rated the game yet to rate it (isMark).
            var next = _routes["userplanet/next"];
            Route("userplanet/next", r =>
            {
                object reply = next(r);
                if (reply is JsonObject json && json["data"] is JsonObject data && data["uid"] != null)
                    data["isMark"] = r.Player.Mark == 0 && r.Player.Stars >= MarkStars;
                return reply;
            });
            Configs[ConfigKeys.GoldMineConfig] = () =>
            {
                var configs = new pb.ShellConfigAry();
                for (int g = 0; g <= MineMaxLevel; g++)
                    configs.ary.Add(new pb.ShellConfig { grade = (uint)g, rate = MineRate, product = (uint)MineProduct(g), maxProduct = (uint)MinePerDay(g) });
                return configs;
            };
            LoginParts.Add((p, reply) =>
            {
                if (reply["props"] is JsonObject props)
                    props["vip"] = p.VipUntil == 0 ? -1 : Math.Max(0, p.VipUntil - World.Now);
                reply["vipReward"] = p.VipUntil > World.Now && p.VipRewardDay != Day ? 1 : 0;
                if (World.Now - p.SeenAt >= BackDays * 86400)
                    p.BackReward = BackItems;
                p.SeenAt = World.Now;
                if (p.BackReward != null)
                    reply["system_reward"] = new JsonObject { ["reward"] = Items(p.BackReward), ["words"] = "" };
            });
        }

        static JsonArray Items(params (string Type, long Num)[] items)
        {
            return new JsonArray(items.Select(i => (JsonNode)new JsonObject { ["type"] = i.Type, ["num"] = i.Num }).ToArray());
        }

        // A function the player unlocks (FucUnlockData) is listed once it is open, as the client adds it on unlocking; the next
        // version's preview once the operator has posted it.
        bool Listed(Player p, string id)
        {
            return id == "preview" ? World.Preview != null : id != "family" && id != "pet" && id != "dungeon" && id != "slingshot" || Open(p, id);
        }

        bool Done(Player p, string id)
        {
            switch (id)
            {
                case "newerSignIn": return p.NewbieTaken.All(t => t);
                case "box": return Box(p, new JsonObject())["boxDownTime"].GetValue<long>() < 0;
                case "bigItem": return p.GiftBagBought;
                case "firstPay": return p.Paid > 0;
                case "starUp": return p.StarUpTaken == (1 << StarUpBoxes.Length) - 1 || World.Now >= p.CreateTime + StarUpDays * 86400;
            }
            return false;
        }

        // An activity as ActivityData and its subclasses parse it from action/get/.
        JsonObject Activity(Player p, string id)
        {
            var a = Activities.First(x => x.Id == id);
            var json = new JsonObject
            {
                ["id"] = id, ["position"] = (int)a.Position, ["order"] = a.Order, ["desc"] = a.Desc, ["jump"] = (int)a.Jump, ["url"] = "",
                ["operation"] = (int)ActivityDataOperationType.Jump, ["showTime"] = 0, ["passSec"] = World.Now - p.CreateTime, ["remainSec"] = id == "box" ? World.Tomorrow - World.Now : ActivityDays * 86400,
                ["reward"] = 0, ["done"] = Done(p, id) ? 1 : 0,
            };
            bool notice = false;
            switch (id)
            {
                case "CumuReward": notice = p.SignDay != Day; break;
                case "newerSignIn": json["data"] = Newbie(p); break;
                case "box": Box(p, json); json["showTime"] = 1; break;
                case "olTime": json["actStart"] = DateTimeOffset.FromUnixTimeSeconds(p.CreateTime).ToString("MM/dd"); json["actEnd"] = DateTimeOffset.FromUnixTimeSeconds(World.Now + ActivityDays * 86400).ToString("MM/dd"); notice = OnlineGift(p)["leftCount"].GetValue<int>() > 0; break;
                case "dailyTask": notice = DailyTasks.Any(t => TaskReady(p, t.Id, t.Max)); break;
                case "vip": notice = p.VipUntil > World.Now && p.VipRewardDay != Day; break;
                case "bigItem": json["showTime"] = 1; json["remainSec"] = World.Tomorrow - World.Now; json["product"] = Product("bigItem_1"); break;
                case "userRelation": json["reward"] = RelationReportDue(p) ? 1 : 0; break;
                case "attackShare": json["showLimit"] = 1; break;
                case "preview": json["content"] = World.Preview; break;
                case "carnival": json["conf"] = CarnivalConf(); break;
                case "firstPay": json["planet"] = 2; json["product"] = Product("firstPay_1"); break;
                case "starUp": foreach (var field in StarUp(p).ToArray()) json[field.Key] = field.Value?.DeepClone(); break;
                case "cumuRecharge": notice = RechargeTiers.Where((t, i) => p.ChargedDiamonds >= t.Diamonds && (p.RechargeTaken & 1 << i) == 0).Any(); break;
                case "fightFriend": json["showTime"] = 1; json["remainSec"] = p.CreateTime + ActivityDays * 86400 - World.Now; notice = FightDone(p) != p.FightTaken; break;
            }
            json["notice"] = notice ? 1 : 0;
            return json;
        }

        // The energy a spin spends brings a wheel card every WheelCardEnergy: a puzzle piece of the kind the player has fewest of, while
        // he has fewer than a set's limit of it; and while the carnival runs for him, a carnival piece every CarnivalPieceEnergy (its
        // detail's tiliSend). Both come as the game's push rewards.
        void PushRewards(Player p, int energy)
        {
            for (p.CardEnergy += energy; p.CardEnergy >= WheelCardEnergy && p.Pics.Min() < PicRewardLimit; p.CardEnergy -= WheelCardEnergy)
            {
                int kind = Array.IndexOf(p.Pics, p.Pics.Min());
                p.Pics[kind]++;
                Push(p, new JsonObject { ["msgType"] = "wheelCard", ["data"] = new JsonObject { ["reward"] = new JsonArray(new JsonObject { ["type"] = "piece", ["param"] = kind + 1, ["num"] = 1 }) } });
            }
            Carnival c = World.Carnival;
            if (c == null || !Active(c.End) || Active(c.Start) || p.Handbook.Count < c.Planet)
                return;
            for (p.PieceEnergy += energy; p.PieceEnergy >= CarnivalPieceEnergy; p.PieceEnergy -= CarnivalPieceEnergy)
                Push(p, new JsonObject { ["msgType"] = "CarnivalPiece", ["data"] = Reward(p, ("carnivalPiece", 1)) });
        }

        // Daily sign-in: count is the index of today's reward, isReward whether it is taken.
        JsonObject SignInfo(Player p)
        {
            bool today = p.SignDay == Day;
            return new JsonObject { ["count"] = Math.Min(SignRewards.Length - 1, today ? p.SignCount - 1 : p.SignCount), ["isReward"] = today ? 1 : 0, ["rewardList"] = Items(SignRewards) };
        }

        JsonObject SignReward(Request r)
        {
            Player p = r.Player;
            if (p.SignDay == Day)
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_HAS_BEEN, "signed today");
            var item = SignRewards[Math.Min(p.SignCount, SignRewards.Length - 1)];
            p.SignDay = Day;
            p.SignCount++;
            Progress(p, "daiyBouns", 1);
            return Ok(new JsonObject { ["data"] = Reward(p, item) });
        }

        // Newbie login: day n of the player's life (1-8); each day has a default reward, and may be swapped for one of two choices picked the day before.
        int NewbieIndex(Player p)
        {
            return (int)Math.Min(NewbieDays, Day - World.DayOf(p.CreateTime) + 1);
        }

        (string Type, long Num) NewbieDefault(int day)
        {
            return SignRewards[day % SignRewards.Length];
        }

        (string Type, long Num) NewbieItem(Player p, int day)
        {
            return p.NewbieChoice[day] < 0 ? NewbieDefault(day) : NewbieChoices[day % 2][p.NewbieChoice[day]];
        }

        JsonObject Newbie(Player p)
        {
            var list = new JsonArray();
            for (int d = 0; d < NewbieDays; d++)
            {
                var day = new JsonObject { ["index"] = d + 1, ["default"] = Items(NewbieDefault(d)), ["reward"] = Items(NewbieChoices[d % 2]), ["isReward"] = p.NewbieTaken[d] ? 1 : 0 };
                day["select"] = p.NewbieChoice[d] < 0 ? new JsonArray() : Items(NewbieItem(p, d));
                list.Add(day);
            }
            return new JsonObject { ["signInIndex"] = NewbieIndex(p), ["signList"] = list };
        }

        JsonObject NewbieReward(Request r)
        {
            Player p = r.Player;
            int d = NewbieIndex(p) - 1;
            if (p.NewbieTaken[d])
                return Fail((int)pb.CALVOTEC_ERR.E_NEWER_SIGN_IN_HAD_REWARD, "newbie reward taken today");
            p.NewbieTaken[d] = true;
            return Ok(Reward(p, NewbieItem(p, d)));
        }

        object NewbieSelect(Request r)
        {
            Player p = r.Player;
            int tomorrow = NewbieIndex(p), index = r.GetInt("index", -1);
            if (tomorrow >= NewbieDays)
                return Fail((int)pb.CALVOTEC_ERR.E_NEWER_SIGN_IN_NEXT_REWARD_NOT_FOUND, "no next day");
            if (index < 0 || index >= NewbieChoices[tomorrow % 2].Length)
                return Fail((int)pb.CALVOTEC_ERR.E_NEWER_SIGN_IN_REWARD_INDEX_INVALID, "bad index");
            if (p.NewbieChoice[tomorrow] >= 0)
                return Fail((int)pb.CALVOTEC_ERR.E_NEWER_SIGN_IN_NEXT_REWARD_SELECTED, "already selected");
            p.NewbieChoice[tomorrow] = index;
            return Ok();
        }

        // Online box: BoxSteps boxes a day, each BoxWait seconds after the last is taken; boxDownTime -1 once all are taken.
        JsonObject Box(Player p, JsonObject json)
        {
            if (p.BoxDay != Day)
            {
                p.BoxDay = Day;
                p.BoxStep = 0;
                p.BoxReadyAt = World.Now;
            }
            json["step"] = p.BoxStep;
            json["maxStep"] = BoxSteps - 1;
            json["boxDownTime"] = p.BoxStep >= BoxSteps ? -1 : Math.Max(0, p.BoxReadyAt - World.Now);
            json["midSeconds"] = World.Tomorrow - World.Now;
            return json;
        }

        JsonObject BoxReward(Request r)
        {
            Player p = r.Player;
            Box(p, new JsonObject());
            if (p.BoxStep >= BoxSteps || r.GetInt("step", -1) != p.BoxStep)
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "not this box");
            if (p.BoxReadyAt > World.Now)
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_CONDITION, "box not open yet");
            var item = p.BoxStep % 2 == 0 ? ("money", 5000L * (p.BoxStep + 1)) : ("tili", 5L);
            p.BoxStep++;
            p.BoxReadyAt = World.Now + BoxWait * p.BoxStep;
            Progress(p, "boxReward", 1);
            return Ok(Box(p, new JsonObject { ["data"] = Reward(p, item) }));
        }

        // The day's draws of the online gift: left, and todayEnd once all are made (no energy is asked for one).
        JsonObject OnlineGift(Player p)
        {
            if (p.OnlineDay != Day)
            {
                p.OnlineDay = Day;
                p.OnlineDraws = 0;
            }
            return new JsonObject { ["leftCount"] = OnlineDrawsADay - p.OnlineDraws, ["needTili"] = 0, ["todayEnd"] = p.OnlineDraws >= OnlineDrawsADay ? 1 : 0, ["maxPlayCount"] = OnlineDrawsADay };
        }

        // rewardIndex counts the prizes from 1.
        JsonObject OnlineDraw(Request r)
        {
            Player p = r.Player;
            if (OnlineGift(p)["todayEnd"].GetValue<int>() == 1)
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_CONDITION, "no draw left today");
            p.OnlineDraws++;
            int index = World.Random.Next(OnlinePrizes.Length);
            return Ok(new JsonObject { ["rewardIndex"] = index + 1, ["todayEnd"] = OnlineGift(p)["todayEnd"].DeepClone(), ["data"] = Reward(p, OnlinePrizes[index]) });
        }

        // status: 0 not reached, 1 reached, 2 taken (StarUpRewardStatus); a box's star is counted from the stars at the start.
        JsonObject StarUp(Player p)
        {
            if (p.StarUpOrigin < 0)
                p.StarUpOrigin = p.Stars;
            long left = p.CreateTime + StarUpDays * 86400 - World.Now;
            return new JsonObject
            {
                ["remainDay"] = left / 86400,
                ["remainTime"] = left,
                ["originStar"] = p.StarUpOrigin,
                ["detail"] = new JsonArray(StarUpBoxes.Select((b, i) => (JsonNode)new JsonObject
                {
                    ["star"] = p.StarUpOrigin + b.Stars,
                    ["status"] = (p.StarUpTaken & 1 << i) != 0 ? 2 : p.Stars >= p.StarUpOrigin + b.Stars ? 1 : 0,
                    ["reward"] = Items((b.Type, b.Num)),
                }).ToArray()),
            };
        }

        JsonObject StarUpReward(Request r)
        {
            Player p = r.Player;
            StarUp(p);
            int i = Array.FindIndex(StarUpBoxes, b => p.StarUpOrigin + b.Stars == r.GetInt("star"));
            if (i < 0)
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "no such box");
            if ((p.StarUpTaken & 1 << i) != 0)
                return Fail((int)pb.CALVOTEC_ERR.E_HAS_REWARD, "box taken");
            if (p.Stars < r.GetInt("star"))
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_CONDITION, "not enough stars");
            p.StarUpTaken |= 1 << i;
            return Ok(new JsonObject { ["data"] = Reward(p, (StarUpBoxes[i].Type, StarUpBoxes[i].Num)) });
        }

        // Cumulative recharge over the activity's ActivityDays: bitDone has bit i once tier i is reached, bitecv once it is taken.
        JsonObject Recharge(Player p)
        {
            DateTime start = DateTimeOffset.FromUnixTimeSeconds(p.CreateTime).UtcDateTime;
            int done = RechargeTiers.Select((t, i) => p.ChargedDiamonds >= t.Diamonds ? 1 << i : 0).Sum();
            return new JsonObject
            {
                ["config"] = new JsonArray(RechargeTiers.Select((t, i) => (JsonNode)new JsonObject { ["id"] = i + 1, ["diamond"] = t.Diamonds, ["reward"] = Items((t.Type, t.Num)) }).ToArray()),
                ["remainSec"] = p.CreateTime + ActivityDays * 86400 - World.Now,
                ["startDate"] = start.ToString("yyyyMMdd"),
                ["endDate"] = start.AddDays(ActivityDays).ToString("yyyyMMdd"),
                ["db"] = new JsonObject { ["diamond"] = p.ChargedDiamonds, ["bitDone"] = done, ["bitecv"] = p.RechargeTaken },
            };
        }

        // Index counts the tiers from 1.
        JsonObject RechargeReward(Request r)
        {
            Player p = r.Player;
            int i = r.GetInt("Index") - 1;
            if (i < 0 || i >= RechargeTiers.Length)
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "no tier");
            if ((p.RechargeTaken & 1 << i) != 0)
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_HAS_BEEN, "tier taken");
            if (p.ChargedDiamonds < RechargeTiers[i].Diamonds)
                return Fail((int)pb.CALVOTEC_ERR.E_CUMU_RECHARGE_REWARD_NONE, "tier not reached");
            p.RechargeTaken |= 1 << i;
            return Ok(new JsonObject { ["data"] = Reward(p, (RechargeTiers[i].Type, RechargeTiers[i].Num)) });
        }

        // Fight friends: bit i of FightDone once tier i's attacks are made (each tier's after the ones before), of FightTaken once it is taken.
        static int FightDone(Player p)
        {
            int done = 0;
            for (int i = 0, sum = 0; i < FightTiers.Length; i++)
                done |= p.FightCount >= (sum += FightTiers[i].Attacks) ? 1 << i : 0;
            return done;
        }

        JsonObject Fight(Player p)
        {
            return new JsonObject
            {
                ["config"] = new JsonArray(FightTiers.Select(t => (JsonNode)new JsonObject { ["param"] = t.Attacks, ["reward"] = Items((t.Type, t.Num)) }).ToArray()),
                ["db"] = new JsonObject { ["CumuFit"] = p.FightCount, ["bitDone"] = FightDone(p), ["bitecv"] = p.FightTaken },
            };
        }

        // Index counts the tiers from 1.
        JsonObject FightReward(Request r)
        {
            Player p = r.Player;
            int i = r.GetInt("Index") - 1;
            if (i < 0 || i >= FightTiers.Length)
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "no tier");
            if ((p.FightTaken & 1 << i) != 0)
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_HAS_BEEN, "tier taken");
            if ((FightDone(p) & 1 << i) == 0)
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_CONDITION, "tier not reached");
            p.FightTaken |= 1 << i;
            return Ok(new JsonObject { ["data"] = Reward(p, (FightTiers[i].Type, FightTiers[i].Num)) });
        }

        JsonObject Happy(Player p)
        {
            DateTime start = DateTimeOffset.FromUnixTimeSeconds(p.CreateTime).UtcDateTime;
            var price = new JsonObject();
            foreach (var h in HappyPrices)
                price[h.Key.ToString()] = new JsonObject { ["diamond"] = h.Value };
            return new JsonObject
            {
                ["action"] = new JsonObject { ["startDate"] = start.ToString("yyyyMMdd"), ["endDate"] = start.AddDays(ActivityDays).ToString("yyyyMMdd") },
                ["rare"] = Items(HappyPool.Where(h => h.Rare).Select(h => (h.Type, h.Num)).ToArray()),
                ["cumu"] = new JsonArray(HappyTiers.Select(t => (JsonNode)new JsonObject { ["cumu_times"] = t.Times, ["reward"] = Items((t.Type, t.Num)) }).ToArray()),
                ["price"] = price,
                ["db"] = new JsonObject { ["CumuTimes"] = p.HappyTimes, ["bit"] = p.HappyBit, ["bitecv"] = p.HappyTaken },
            };
        }

        // type is the number of draws; each draws one of HappyPool.
        object HappyLottery(Request r)
        {
            Player p = r.Player;
            int times = r.GetInt("type"), price;
            if (!HappyPrices.TryGetValue(times, out price))
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "bad draw");
            if (p.Diamonds < price)
                return Fail((int)pb.CALVOTEC_ERR.E_DIAMOND_NOT_ENOUGH, "not enough diamonds");
            p.Diamonds -= price;
            p.HappyTimes += times;
            p.HappyBit |= p.HappyTimes >= 10 ? 3 : 1;
            var drawn = Enumerable.Range(0, times).Select(i => HappyPool[World.Random.Next(HappyPool.Length)]).ToArray();
            JsonObject data = Reward(p, drawn.Select(d => (d.Type, d.Num)).ToArray());
            var list = (JsonArray)data["reward"];
            for (int i = 0; i < drawn.Length; i++)
                list[i]["rare"] = drawn[i].Rare ? 1 : 0;
            data["diamond"] = p.Diamonds;
            return Ok(new JsonObject { ["data"] = data });
        }

        // Index counts the tiers from 1.
        JsonObject HappyReward(Request r)
        {
            Player p = r.Player;
            int i = r.GetInt("Index") - 1;
            if (i < 0 || i >= HappyTiers.Length)
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "no tier");
            if ((p.HappyTaken & 1 << i) != 0)
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_HAS_BEEN, "tier taken");
            if (p.HappyTimes < HappyTiers[i].Times)
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_CONDITION, "tier not reached");
            p.HappyTaken |= 1 << i;
            return Ok(new JsonObject { ["data"] = Reward(p, (HappyTiers[i].Type, HappyTiers[i].Num)) });
        }

        // Daily tasks reset each day; their progress is counted where the player does the thing.
        void Progress(Player p, string id, long count)
        {
            NewTaskDay(p);
            long done;
            p.TaskDone.TryGetValue(id, out done);
            p.TaskDone[id] = done + count;
        }

        static void NewTaskDay(Player p)
        {
            if (p.TaskDay == Day)
                return;
            p.TaskDay = Day;
            p.TaskDone.Clear();
            p.TaskTaken.Clear();
            p.DayAwardTaken = false;
        }

        static bool TaskReady(Player p, string id, long max)
        {
            long done;
            return p.TaskDay == Day && p.TaskDone.TryGetValue(id, out done) && done >= max && !p.TaskTaken.Contains(id);
        }

        static (string Id, string Type, long Target, string Reward, long Num, JumpType Go) Main(Player p)
        {
            return p.MainTask < 0 ? GuideTask : MainTasks[p.MainTask];
        }

        JsonObject MainTask(Player p)
        {
            var t = Main(p);
            long real = t.Type == "buyMiner" ? p.MineLevel : t.Type == "addFriend" ? p.Friends.Count : t.Type == "finishGuide" ? (p.Guide == 0 ? 1 : 0) : p.Stars;
            return new JsonObject { ["id"] = t.Id, ["type"] = t.Type, ["condition"] = "", ["real"] = real, ["target"] = t.Target, ["go"] = (int)t.Go, ["reward"] = Items((t.Reward, t.Num)) };
        }

        JsonObject TaskList(Player p)
        {
            NewTaskDay(p);
            var list = new JsonArray();
            foreach (var t in DailyTasks)
            {
                long done;
                p.TaskDone.TryGetValue(t.Id, out done);
                list.Add(new JsonObject { ["id"] = t.Id, ["max"] = t.Max, ["done"] = Math.Min(done, t.Max), ["has_reward"] = p.TaskTaken.Contains(t.Id) ? 1 : 0, ["reward"] = Items((t.Type, t.Num)) });
            }
            var json = new JsonObject { ["data"] = list, ["finish"] = TasksFinished(p) ? 1 : 0, ["fReward"] = p.DayAwardTaken ? 2 : 0 };
            if (p.MainTask < MainTasks.Length)
                json["mainTask"] = MainTask(p);
            return json;
        }

        static bool TasksFinished(Player p)
        {
            return DailyTasks.All(t => p.TaskTaken.Contains(t.Id));
        }

        object TaskReward(Request r)
        {
            Player p = r.Player;
            string id = r.Get("id");
            NewTaskDay(p);
            if (id == "all")
            {
                if (!TasksFinished(p) || p.DayAwardTaken)
                    return Fail((int)pb.CALVOTEC_ERR.E_REWARD_CONDITION, "day award not due");
                p.DayAwardTaken = true;
                return Ok(new JsonObject { ["fReward"] = 2, ["data"] = Reward(p, DayAward) });
            }
            var task = DailyTasks.FirstOrDefault(t => t.Id == id);
            if (task.Id == null)
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "no task " + id);
            if (p.TaskTaken.Contains(id))
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_HAS_BEEN, "task reward taken");
            if (!TaskReady(p, id, task.Max))
                return Fail((int)pb.CALVOTEC_ERR.E_REWARD_CONDITION, "task not done");
            p.TaskTaken.Add(id);
            return Ok(new JsonObject { ["finish"] = TasksFinished(p) ? 1 : 0, ["data"] = Reward(p, (task.Type, task.Num)) });
        }

        // 122101: the main task is not done yet; the reply carries its real progress.
        object MainReward(Request r)
        {
            Player p = r.Player;
            if (p.MainTask >= MainTasks.Length || r.Get("id") != Main(p).Id)
                return Fail((int)pb.CALVOTEC_ERR.E_PARAM_VALIDITY, "not the current main task");
            JsonObject task = MainTask(p);
            var t = Main(p);
            if (task["real"].GetValue<long>() < t.Target)
            {
                JsonObject fail = Fail(122101, "main task not done");
                fail["task"] = task;
                return fail;
            }
            p.MainTask++;
            var reply = new JsonObject { ["data"] = Reward(p, (t.Reward, t.Num)) };
            if (p.MainTask < MainTasks.Length)
                reply["task"] = MainTask(p);
            return Ok(reply);
        }

        // A shop row as ShopListItem and GiftBagData read it: GiftBagData reads an activity's price as a whole number (a money
        // product's in cents, shown at the store's price), and only the diamond gift bag has an original price beside it.
        static JsonObject Product(string pid)
        {
            var row = Shop.First(s => s.Pid == pid);
            bool money = row.Tab == null && row.Type >= ShopType.Diamond && row.Type != ShopType.SuperGiftBagDiamond;
            JsonNode price = money ? (int)(decimal.Parse(row.Price, CultureInfo.InvariantCulture) * 100) : row.Price;
            return new JsonObject { ["pid"] = row.Pid, ["buyType"] = (int)row.Type, ["price"] = price, ["originalPrice"] = row.Type == ShopType.SuperGiftBagDiamond ? GiftBagOriginalPrice : 0, ["buyItem"] = Items(row.Items), ["endTime"] = World.Tomorrow - World.Now };
        }

        // A diamonds purchase: the price in diamonds times num, for what the row gives times num; the gift bag sells once.
        object Exchange(Request r)
        {
            Player p = r.Player;
            int num = Math.Max(1, r.GetInt("num", r.GetInt("count", 1)));
            var row = Shop.FirstOrDefault(s => s.Pid == r.Get("pid"));
            if (row.Pid == null || row.Type == ShopType.SuperGiftBagDiamond && (p.GiftBagBought || num > 1))
                return Fail((int)pb.CALVOTEC_ERR.E_PAYCENTER_BUYITEM_EMPTY, "no item " + r.Get("pid"));
            if (row.Type >= ShopType.Diamond && row.Type != ShopType.SuperGiftBagDiamond)
                return Fail((int)pb.CALVOTEC_ERR.E_PAYCENTER_BUYTYPE_ERROR, "sold for money");
            int price = int.Parse(row.Price) * num;
            if (p.Diamonds < price)
                return Fail((int)pb.CALVOTEC_ERR.E_DIAMOND_NOT_ENOUGH, "not enough diamonds");
            p.Diamonds -= price;
            p.GiftBagBought |= row.Type == ShopType.SuperGiftBagDiamond;
            return Ok(new JsonObject { ["diamond"] = p.Diamonds, ["data"] = Reward(p, row.Items.Select(i => (i.Type, i.Num * num)).ToArray()) });
        }

        // A money purchase is delivered only for an order the billing service has paid (never, unless a test pays it).
        object Deliver(Request r)
        {
            string orderId = "";
            try { orderId = JsonNode.Parse(r.Get("receipt"))?["orderId"]?.GetValue<string>() ?? ""; }
            catch (JsonException) { }
            Order order;
            if (!World.Orders.TryGetValue(orderId, out order) || order.Uid != r.Player.Uid || !order.Paid)
                return Fail((int)pb.CALVOTEC_ERR.E_PAYCENTER_GET_ORDERID_DATA, "no paid order");
            if (order.Delivered)
                return new JsonObject { ["ret"] = 1 };
            order.Delivered = true;
            Player p = r.Player;
            var row = Shop.First(s => s.Pid == order.Pid);
            p.Paid += decimal.Parse(row.Price, CultureInfo.InvariantCulture);
            p.ChargedDiamonds += (int)row.Items.Where(i => i.Type == "diamond").Sum(i => i.Num);
            var items = row.Items.Where(i => i.Type != "vip").ToArray();
            JsonObject data = Reward(p, items);
            foreach (var vip in row.Items.Where(i => i.Type == "vip"))
            {
                VipCoins(p);
                // A new card first pays out the coins the last one piled up.
                if (p.VipCoins >= 1)
                {
                    p.Money += (long)p.VipCoins;
                    p.VipCoins = 0;
                    Push(p, new JsonObject { ["msgType"] = "nobleMoney", ["output"] = 0, ["max"] = VipMax, ["perHour"] = VipPerHour, ["downTime"] = VipMax * 3600L / VipPerHour, ["money"] = p.Money });
                }
                p.VipUntil = Math.Max(p.VipUntil, World.Now) + vip.Num;
                data["vip"] = p.VipUntil - World.Now;
                ((JsonArray)data["reward"]).Add(new JsonObject { ["type"] = vip.Type, ["num"] = vip.Num });
            }
            return Ok(new JsonObject { ["diamond"] = p.Diamonds, ["data"] = data });
        }

        // The noble card's coins grow VipPerHour up to VipMax while it runs.
        void VipCoins(Player p)
        {
            long until = Math.Min(World.Now, p.VipUntil);
            if (until > p.VipAt)
                p.VipCoins = Math.Min(VipMax, p.VipCoins + (until - p.VipAt) * VipPerHour / 3600.0);
            p.VipAt = World.Now;
        }

        object Vip(Player p, bool collect)
        {
            if (p.VipUntil == 0)
                return Fail((int)pb.CALVOTEC_ERR.E_VIP_ACTION_REWARD_CHECK, "no noble card");
            VipCoins(p);
            if (collect)
            {
                p.Money += (long)p.VipCoins;
                p.VipCoins = 0;
            }
            bool full = p.VipCoins >= VipMax;
            return Ok(new JsonObject { ["output"] = (long)p.VipCoins, ["max"] = VipMax, ["perHour"] = VipPerHour, ["downTime"] = full ? -1 : (long)((VipMax - p.VipCoins) * 3600 / VipPerHour), ["money"] = p.Money });
        }

        // Gold mine rows (Shell.bytes): raising grade g costs MineRate times its product; grade g yields the products of grades 0..g a day, and holds a day's worth.
        const float MineRate = 2f;

        static long MineProduct(int grade)
        {
            return 20000L * (grade + 1);
        }

        static long MinePerDay(int grade)
        {
            return Enumerable.Range(0, grade + 1).Sum(g => MineProduct(g));
        }

        static void MineGrow(Player p)
        {
            p.MineCoins = Math.Min(MinePerDay(p.MineLevel), p.MineCoins + (World.Now - p.MineAt) * MinePerDay(p.MineLevel) / 86400.0);
            p.MineAt = World.Now;
        }

        object Mine(Player p)
        {
            if (!Open(p, "mineShell"))
                return Fail((int)pb.CALVOTEC_ERR.E_ACTION_IS_NOT_UNLOCK, "gold mine locked");
            MineGrow(p);
            return Ok(new JsonObject { ["nowGrade"] = p.MineLevel, ["maxGrade"] = MineMaxLevel, ["getMoney"] = p.MineCoins, ["star"] = p.Stars, ["totalMoney"] = p.Money });
        }

        object MineBuy(Request r)
        {
            Player p = r.Player;
            if (!Open(p, "mineShell"))
                return Fail((int)pb.CALVOTEC_ERR.E_ACTION_IS_NOT_UNLOCK, "gold mine locked");
            if (p.MineLevel >= MineMaxLevel)
                return Fail((int)pb.CALVOTEC_ERR.E_MINE_SHELL_UPDATE, "gold mine at top grade");
            long cost = (long)Math.Round(MineRate * MineProduct(p.MineLevel));
            if (p.Money < cost)
            {
                JsonObject fail = Fail(100018, "not enough coins");
                fail["money"] = p.Money;
                return fail;
            }
            MineGrow(p);
            p.Money -= cost;
            p.MineLevel++;
            p.Stars++;
            Progress(p, "buyShell", 1);
            return Mine(p);
        }

        object MineCollect(Request r)
        {
            Player p = r.Player;
            if (!Open(p, "mineShell"))
                return Fail((int)pb.CALVOTEC_ERR.E_ACTION_IS_NOT_UNLOCK, "gold mine locked");
            MineGrow(p);
            long coins = Math.Min(r.GetInt("money"), (long)Math.Ceiling(p.MineCoins));
            if (coins <= 0)
                return Fail((int)pb.CALVOTEC_ERR.E_MINE_SHELL_GET_SHELL_DATA_EMPTY, "nothing to collect");
            p.MineCoins = Math.Max(0, p.MineCoins - coins);
            p.Money += coins;
            Progress(p, "collectMine", coins);
            return Ok(new JsonObject { ["totalMoney"] = p.Money });
        }

        // Star ranking: global and local are every player, friend the player and his friends; self is the player's place (1000 if out).
        object Rank(Request r)
        {
            string type = r.Get("type");
            if (type != "global" && type != "local" && type != "friend")
                return Fail((int)pb.CALVOTEC_ERR.E_RANK_TYPE, "bad rank type");
            Player me = r.Player;
            var players = World.Players.Where(o => type != "friend" || o == me || me.Friends.Contains(o.Uid)).OrderByDescending(o => o.Stars).ThenBy(o => o.Uid).ToList();
            var list = new JsonArray();
            for (int i = 0; i < players.Count; i++)
            {
                Player o = players[i];
                list.Add(new JsonObject { ["uid"] = o.Uid, ["name"] = o.Name, ["star"] = o.Stars, ["rank"] = i + 1, ["cur_pic"] = o.Head, ["fbpic"] = o.HeadUrl, ["sex"] = o.Sex, ["vip"] = o.VipUntil > World.Now ? 1 : 0 });
            }
            return Ok(new JsonObject { ["list"] = list, ["self"] = players.IndexOf(me) + 1 });
        }

        // The weekly paper: the player's stars, coins and island, and his friends' as the battles of the week.
        pb.WeeklyPaperRsp Paper(Player p)
        {
            var paper = new pb.WeeklyPaperRsp { ret = 0, weeklyTitle = new pb.WeeklyPaperTitle { titleID = 1, wordID = (uint)Math.Min(3, 1 + p.Stars / 10) } };
            paper.weeklyTitle.dataList.AddRange(new[] { p.Stars.ToString(), p.Money.ToString(), p.Island.ToString() });
            foreach (Player f in p.Friends.Select(World.Find).Where(f => f != null))
            {
                var battle = new pb.WeeklyPaperBattle { battleType = 1, name = f.Name, imageURL = f.HeadUrl };
                battle.dataList.AddRange(new long[] { f.Stars, f.Money });
                paper.battleList.Add(battle);
            }
            return paper;
        }

        // Opens the function once the player has its stars; bit2 is the new unlock bits.
        object Unlock(Request r)
        {
            Player p = r.Player;
            int index = Array.IndexOf(Tables.Functions, r.Get("id"));
            if (index < 0)
                return Fail((int)pb.CALVOTEC_ERR.E_FUNC_UNLOCK_ACTION_NOT_FOUND, "no function " + r.Get("id"));
            if ((p.UnlockBits & (1 << index)) != 0)
                return Fail((int)pb.CALVOTEC_ERR.E_FUNC_UNLOCK_HAD_UNLOCK, "already open");
            if (p.Stars < Tables.FunctionStars[index])
                return Fail((int)pb.CALVOTEC_ERR.E_FUNC_UNLOCK_STAR_NOT_ENOUGH, "not enough stars");
            p.UnlockBits |= 1 << index;
            if (Tables.Functions[index] == "mineShell")
                p.MineAt = World.Now;
            // The pet guide's spin lands on a steal, where the new octopus's skill is chosen; the new pet comes with the hearts that fill
            // its energy (the guide feeds it), pushed as assets the game shows before the guide goes on. It rests: the guide has it
            // carried in the pet window's empty socket.
            if (Tables.Functions[index] == "pet")
            {
                p.Pets[FirstPet].Status = 3;
                p.NextSegment = Enumerable.Range(0, Tables.SegmentCount).First(i => Tables.Segment(p.Island, i).Type == "steal");
                Push(p, new JsonObject { ["msgType"] = "AddAsset", ["data"] = Reward(p, ("heart", PetMp(p.Pets[FirstPet].Level))) });
            }
            return Ok(new JsonObject { ["bit2"] = p.UnlockBits });
        }
    }
}
