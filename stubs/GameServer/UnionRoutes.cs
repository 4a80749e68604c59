// Stand-in for the game's server: unions (family/* routes: create, join, positions, sign-in, tasks, dinner, ranks, groups) and their pushes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Union
    {
        public int Id;
        public string Name = "", Notice = "", GroupNum = "";
        public int Icon = 1, JoinOption = 2, NeedStar, Level = 1, Contribution, Kicks;
        // uid -> position (1 chief, 2 deputy, 3 elder, 4 member), in joining order.
        public readonly Dictionary<int, int> Members = new Dictionary<int, int>();
        public readonly List<int> Applies = new List<int>();
        public readonly List<int> History = new List<int>();
        public readonly HashSet<int> Signed = new HashSet<int>();
        // aftEnergy, goodMood, seasoning put in by the members' tasks today (Day), and yesterday.
        public readonly int[] Food = new int[3], YesterdayFood = new int[3];
        public long Day;
    }

    public partial class Player
    {
        public int UnionId;
        public long UnionJoined;
        // The dinner levels taken today (UnionDay); yesterday's levels the union's dinner reached for him and those he took.
        public int UnionCtbToday, UnionCtbWeek, DinnerLevel, YesterdayDinner, YesterdayTaken;
        public long UnionDay;
        public readonly int[] UnionTaskTimes = new int[Server.UnionTasks.Length];
        public readonly bool[] UnionTaskRewarded = new bool[Server.UnionTasks.Length];
        public readonly int[] UnionFood = new int[3];
    }

    public partial class World
    {
        public readonly List<Union> Unions = new List<Union>();

        public Union UnionOf(Player p)
        {
            return Unions.FirstOrDefault(u => u.Id == p.UnionId);
        }
    }

    public partial class Server
    {
        public const int UnionCreateCost = 5, UnionMaxMembers = 30, UnionDeputies = 2, UnionMaxKicks = 5, UnionRefreshCost = 5, UnionSignCtb = 10;
        public const int UnionLevels = 5, UnionLevelCtb = 500, UnionSignMoney = 2000;
        public static readonly string[] Foods = { "aftEnergy", "goodMood", "seasoning" };
        // content, times, type, food it brings (index into Foods), coins, where its skip button jumps (scenes).
        public static readonly (string Content, int Times, string Type, int Food, long Money, JumpType Scenes)[] UnionTasks =
        {
            ("union.task.sign", 1, "sign", 0, 1000, JumpType.Union), ("union.task.spin", 20, "spin", 1, 5000, JumpType.Wheel), ("union.task.attack", 3, "attack", 2, 5000, JumpType.Wheel),
        };
        // Food (by Foods) the union needs for each dinner level (a member must have given some); the first levels pay coins, the
        // last one a fun prop the member chooses.
        static readonly int[][] DinnerFood = { new[] { 1, 0, 0 }, new[] { 1, 1, 0 }, new[] { 1, 1, 1 } };
        public static readonly long[] DinnerMoney = { 10000, 30000 };
        public static readonly string[] DinnerProps = { "mercy", "police", "umbrella" };

        partial void AddUnionRoutes()
        {
            // The last of the world's players has no union: it looks for one that asks for approval (UnionSeekers).
            if (World.Unions.Count == 0)
                for (int i = 1; i < World.Players.Count - 1; i++)
                {
                    Player chief = World.Players[i];
                    var union = new Union { Id = 100 + i, Name = chief.Name + "'s Union", JoinOption = i % 2 == 1 ? 2 : 1, NeedStar = 5 * (i / 3), Notice = "Welcome" };
                    World.Unions.Add(union);
                    JoinUnion(union, chief, 1);
                }
            AddCompetition();
            // FamilyLevel.bytes: a level takes UnionLevelCtb more contribution, signing in pays UnionSignMoney times the level.
            Configs[ConfigKeys.FamilyLevelConfig] = () =>
            {
                var levels = new pb.FamilyLevelConfigAry();
                for (int level = 1; level <= UnionLevels; level++)
                    levels.ary.Add(new pb.FamilyLevelConfig { level = level, signReward = level, maxContribution = UnionLevelCtb * level, maxMember = UnionMaxMembers, dinnerLevel = DinnerFood.Length });
                return levels;
            };
            LoginParts.Add((p, reply) =>
            {
                Union u = World.UnionOf(p);
                reply["familyInfo"] = u == null ? new JsonObject() : new JsonObject { ["familyId"] = u.Id, ["familyName"] = u.Name, ["icon"] = u.Icon, ["position"] = u.Members[p.Uid] };
            });
            Route("family/getConfig", r => Ok(new JsonObject
            {
                ["data"] = new JsonObject
                {
                    ["createCost"] = UnionCreateCost, ["createCostOld"] = UnionCreateCost, ["maxMembers"] = UnionMaxMembers, ["deputiseLimit"] = UnionDeputies,
                    ["disExpire"] = 0, ["defaultJoin"] = 2, ["defaultNeedStar"] = 0, ["deptyFireNum"] = UnionMaxKicks, ["elderFireNum"] = UnionMaxKicks,
                    ["starConfig"] = new JsonArray(0, 10, 20, 50, 100),
                },
            }));
            Route("family/create", CreateUnion);
            Route("family/modify", r =>
            {
                Union u = World.UnionOf(r.Player);
                if (u == null || u.Id != r.GetInt("familyId") || u.Members[r.Player.Uid] > 2)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_UID_HAS_NOT_PERMISSION, "not allowed");
                if (r.Get("name").Trim() == "")
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_NAME, "name empty");
                if (World.Unions.Any(o => o != u && o.Name == r.Get("name").Trim()))
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_EXIST, "name taken");
                SetUnionInfo(u, r);
                UnionSeekers(u);
                return Ok();
            });
            Route("family/info", r =>
            {
                Union u = World.Unions.FirstOrDefault(o => o.Id == r.GetInt("familyId"));
                RollUnionDay(r.Player);
                return u == null ? Fail((int)pb.CALVOTEC_ERR.E_FAMILY_NOT_FOUND, "no union") : Ok(new JsonObject { ["data"] = UnionInfo(u, r.Player) });
            });
            Route("family/familyList", r =>
            {
                string key = r.Get("familyName").Trim();
                var list = new JsonArray();
                foreach (Union u in World.Unions.Where(u => u.Id != r.Player.UnionId && (key == "" || u.Name.Contains(key, StringComparison.OrdinalIgnoreCase) || u.Id.ToString() == key))
                    .Skip(10 * (Math.Max(1, r.GetInt("page", 1)) - 1)).Take(10))
                    list.Add(new JsonObject
                    {
                        ["familyId"] = u.Id, ["familyName"] = u.Name, ["star"] = u.NeedStar, ["icon"] = u.Icon, ["notice"] = u.Notice, ["joinOp"] = u.JoinOption,
                        ["level"] = u.Level, ["apply"] = u.Applies.Contains(r.Player.Uid) ? 1 : 0, ["totalStar"] = UnionStars(u), ["nowNumber"] = u.Members.Count, ["number"] = UnionMaxMembers,
                    });
                return Ok(new JsonObject { ["list"] = list });
            });
            Route("family/begJoin", UnionBegJoin);
            Route("family/begJoinList", r =>
            {
                Union u = World.UnionOf(r.Player);
                if (u == null || u.Members[r.Player.Uid] > 3)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_UID_HAS_NOT_PERMISSION, "not allowed");
                return Ok(new JsonObject { ["data"] = new JsonObject { ["list"] = UnionMemberList(u, u.Applies), ["history"] = UnionMemberList(u, u.History) } });
            });
            Route("family/agreeJoin", r => UnionApprove(r, true));
            Route("family/ignoreJoin", r => UnionApprove(r, false));
            Route("family/appoint", UnionAppoint);
            Route("family/kicking", r =>
            {
                Union u = World.UnionOf(r.Player);
                Player target = World.Find(r.GetInt("fuid"));
                if (u == null || target == null || !u.Members.ContainsKey(target.Uid))
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_NOT_HAS_UID, "not a member");
                if (target == r.Player)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_KICKING_MYSELF, "kicking oneself");
                if (u.Members[r.Player.Uid] > 3 || u.Members[target.Uid] <= u.Members[r.Player.Uid])
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_UID_HAS_NOT_PERMISSION, "not allowed");
                if (u.Kicks >= UnionMaxKicks)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_KICKOVERFLOW, "no kicks left");
                u.Kicks++;
                UnionNotice(u, "Kicking", target, u.Members[target.Uid], 0);
                LeaveUnion(u, target);
                return Ok(new JsonObject { ["kicking"] = u.Kicks });
            });
            Route("family/quit", r =>
            {
                Union u = World.UnionOf(r.Player);
                if (u == null || u.Id != r.GetInt("familyId"))
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_ID_NOT_MATCH, "not in this union");
                if (u.Members[r.Player.Uid] == 1 && u.Members.Count > 1)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_PATRIARCH_CANT_QUIT, "the chief must hand over first");
                UnionNotice(u, "quit", r.Player, u.Members[r.Player.Uid], 0);
                LeaveUnion(u, r.Player);
                if (u.Members.Count == 0)
                    World.Unions.Remove(u);
                return Ok();
            });
            Route("family/sign", r =>
            {
                Union u = World.UnionOf(r.Player);
                if (u == null)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_TASK_CHECK_TASK_NO_FAMILY_ID, "no union");
                RollUnionDay(r.Player);
                if (!u.Signed.Add(r.Player.Uid))
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_SAVE, "signed today");
                AddUnionCtb(u, r.Player, UnionSignCtb);
                UnionProgress(r.Player, "sign");
                var reply = Ok(new JsonObject { ["data"] = Reward(r.Player, ("money", (long)UnionSignMoney * u.Level)) });
                reply["level"] = u.Level;
                reply["contribution"] = u.Contribution;
                return reply;
            });
            Route("family/userCtb", r => World.UnionOf(r.Player) == null ? Fail((int)pb.CALVOTEC_ERR.E_FAMILY_TASK_CHECK_TASK_NO_FAMILY_ID, "no union") : Ok(UnionTaskInfo(RollUnionDay(r.Player))));
            Route("family/refresh", r =>
            {
                if (World.UnionOf(r.Player) == null)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_TASK_CHECK_TASK_NO_FAMILY_ID, "no union");
                RollUnionDay(r.Player);
                if (r.Player.Diamonds < UnionRefreshCost)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_DIAMOND_LESS, "not enough diamonds");
                r.Player.Diamonds -= UnionRefreshCost;
                Array.Clear(r.Player.UnionTaskTimes);
                Array.Clear(r.Player.UnionTaskRewarded);
                var reply = Ok(new JsonObject { ["list"] = UnionTaskList(r.Player) });
                reply["diamond"] = r.Player.Diamonds;
                return reply;
            });
            Route("family/taskReward", r =>
            {
                Union u = World.UnionOf(r.Player);
                int i = r.GetInt("index") - 1;
                if (u == null || i < 0 || i >= UnionTasks.Length)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_PARAMS, "no such task");
                RollUnionDay(r.Player);
                if (r.Player.UnionTaskTimes[i] < UnionTasks[i].Times || r.Player.UnionTaskRewarded[i])
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_PARAMS, "task not done or taken");
                r.Player.UnionTaskRewarded[i] = true;
                u.Food[UnionTasks[i].Food]++;
                r.Player.UnionFood[UnionTasks[i].Food]++;
                AddUnionCtb(u, r.Player, UnionTasks[i].Times);
                var reply = Ok(new JsonObject { ["data"] = Reward(r.Player, ("money", UnionTasks[i].Money)) });
                reply["list"] = new JsonArray(new JsonObject { ["reward"] = new JsonObject { [Foods[UnionTasks[i].Food]] = 1 } });
                foreach (int uid in u.Members.Keys)
                    if (UnionDinnerReady(u, RollUnionDay(World.Find(uid))))
                        Push(World.Find(uid), new JsonObject { ["msgType"] = "fyDinner", ["canReward"] = true });
                return reply;
            });
            Route("family/dinnerReward", r =>
            {
                Player p = r.Player;
                if (World.UnionOf(p) == null)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_TASK_CHECK_TASK_NO_FAMILY_ID, "no union");
                var (taken, reached, yesterday) = Dinner(r);
                if (taken >= DinnerFood.Length)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_DINNER_REWARD_MAX_OVER, "no dinner left");
                if (taken >= reached)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_DINNER_REWARD_CTB, "dinner not ready");
                JsonObject reply;
                if (taken == DinnerMoney.Length)
                {
                    // The last level's props are chosen first (family/reward).
                    reply = Ok(new JsonObject { ["props"] = new JsonArray(DinnerProps.Select(x => (JsonNode)new JsonObject { ["type"] = x, ["num"] = 1 }).ToArray()) });
                }
                else
                {
                    reply = Ok(new JsonObject { ["data"] = Reward(p, ("money", DinnerMoney[taken])) });
                    taken = TakeDinner(p, yesterday);
                }
                reply["dnLevel"] = taken;
                reply["level"] = reached;
                return reply;
            });
            Route("family/yestodayDinner", r =>
            {
                RollUnionDay(r.Player);
                var rewards = new JsonObject();
                for (int i = 0; i < DinnerFood.Length; i++)
                    rewards[(i + 1).ToString()] = new JsonArray(i < DinnerMoney.Length ? "money" : "prop");
                return Ok(new JsonObject { ["dnLevel"] = r.Player.YesterdayDinner, ["level"] = r.Player.YesterdayTaken, ["rewards"] = rewards });
            });
            // The chosen prop of a dinner's last level (today's or yesterday's).
            Route("family/reward", r =>
            {
                Player p = r.Player;
                if (World.UnionOf(p) == null)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_TASK_CHECK_TASK_NO_FAMILY_ID, "no union");
                var (taken, reached, yesterday) = Dinner(r);
                if (r.Get("props") == "")
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_DINNER_REWARD_PROPS_EMPTY, "no prop chosen");
                if (!DinnerProps.Contains(r.Get("props")))
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_DINNER_REWARD_PROPS_NOT_FOUND, "no such prop");
                if (taken != DinnerMoney.Length || taken >= reached)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_DINNER_REWARD_CTB, "no prop dinner ready");
                var reply = Ok(new JsonObject { ["data"] = Reward(p, (r.Get("props"), 1)) });
                reply["dnLevel"] = TakeDinner(p, yesterday);
                reply["level"] = reached;
                return reply;
            });
            Route("family/ctbRank", r => UnionRankList(r.Player, u => u.Contribution));
            Route("family/starRank", r => UnionRankList(r.Player, UnionStars));
            Route("family/pastRank", r =>
            {
                Union u = World.UnionOf(r.Player);
                if (u == null)
                    return Ok(new JsonObject { ["ctb"] = 0, ["star"] = 0 });
                return Ok(new JsonObject { ["ctb"] = UnionPlace(u, o => o.Contribution), ["star"] = UnionPlace(u, UnionStars) });
            });
            Route("family/bindGroup", r =>
            {
                Union u = World.UnionOf(r.Player);
                if (u == null || u.Members[r.Player.Uid] != 1)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_BIND_GROUP_NOT_PATRIARCH, "only the chief binds");
                u.GroupNum = r.Get("bindType") == "bind" ? r.Get("groupNum") : "";
                return Ok(new JsonObject { ["groupNum"] = u.GroupNum });
            });
            Route("family/bindNotice", r =>
            {
                Union u = World.UnionOf(r.Player);
                if (u == null || u.GroupNum == "")
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_BIND_NOT_IN_GROUP, "no group bound");
                return Ok();
            });
        }

        int UnionStars(Union u)
        {
            return u.Members.Keys.Sum(uid => World.Find(uid).Stars);
        }

        int UnionPlace(Union u, Func<Union, int> by)
        {
            return World.Unions.OrderByDescending(by).ToList().IndexOf(u) + 1;
        }

        void SetUnionInfo(Union u, Request r)
        {
            u.Name = r.Get("name").Trim();
            u.Icon = r.GetInt("icon", u.Icon);
            u.JoinOption = r.GetInt("joinOption", u.JoinOption);
            u.NeedStar = r.GetInt("star", u.NeedStar);
            u.Notice = r.Get("notice");
        }

        object CreateUnion(Request r)
        {
            Player p = r.Player;
            if (p.UnionId != 0)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_CREATOR_HAS, "already in a union");
            if (r.Get("name").Trim() == "")
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_NAME, "name empty");
            if (World.Unions.Any(u => u.Name == r.Get("name").Trim()))
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_EXIST, "name taken");
            if (p.Diamonds < UnionCreateCost)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_DIAMOND_LESS, "not enough diamonds");
            p.Diamonds -= UnionCreateCost;
            var union = new Union { Id = World.Unions.Count == 0 ? 101 : World.Unions.Max(u => u.Id) + 1 };
            SetUnionInfo(union, r);
            World.Unions.Add(union);
            JoinUnion(union, p, 1);
            UnionSeekers(union);
            return Ok(new JsonObject { ["data"] = new JsonObject { ["familyId"] = union.Id, ["diamond"] = p.Diamonds } });
        }

        // A union that lets anyone in takes the player at once (status 1); one that asks for approval keeps the request (status 0).
        object UnionBegJoin(Request r)
        {
            return UnionBegJoin(r.Player, World.Unions.FirstOrDefault(o => o.Id == r.GetInt("familyId")));
        }

        object UnionBegJoin(Player p, Union u)
        {
            if (u == null)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_NOT_FOUND, "no union");
            if (p.UnionId != 0)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_CREATOR_HAS, "already in a union");
            if (u.JoinOption == 3)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_FORBIDDEN_JOIN, "closed");
            if (p.Stars < u.NeedStar)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_JOIN_STAR_NOT_ENOUGH, "not enough stars");
            if (u.Members.Count >= UnionMaxMembers)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_FULL, "full");
            int status = u.JoinOption == 2 ? 1 : 0;
            if (status == 1)
            {
                JoinUnion(u, p, 4);
                UnionNotice(u, "AgreeJoin", p, 0, 4);
            }
            else if (!u.Applies.Contains(p.Uid))
            {
                u.Applies.Add(p.Uid);
                foreach (var m in u.Members.Where(m => m.Value <= 3))
                    Push(World.Find(m.Key), new JsonObject { ["msgType"] = "family", ["type"] = "BegJoin" });
            }
            return Ok(new JsonObject { ["msg"] = new JsonObject { ["familyId"] = u.Id, ["status"] = status } });
        }

        // The world's players without a union apply to a union that asks for approval, when it is founded or set so.
        void UnionSeekers(Union u)
        {
            if (u.JoinOption == 1)
                foreach (Player p in World.Players.Where(o => o.UnionId == 0 && !_online.ContainsKey(o.Uid) && o.Stars >= u.NeedStar).ToList())
                    UnionBegJoin(p, u);
        }

        object UnionApprove(Request r, bool agree)
        {
            Union u = World.UnionOf(r.Player);
            if (u == null || u.Id != r.GetInt("familyId") || u.Members[r.Player.Uid] > 3)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_UID_HAS_NOT_PERMISSION, "not allowed");
            var allowed = new JsonArray();
            foreach (string part in r.Get("uidList").Split(','))
            {
                int uid;
                if (!int.TryParse(part, out uid) || !u.Applies.Remove(uid))
                    continue;
                Player p = World.Find(uid);
                u.History.Add(uid);
                if (!agree)
                    continue;
                if (p.UnionId != 0)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_APPLY, "joined another union");
                if (u.Members.Count >= UnionMaxMembers)
                    return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_FULL, "full");
                JoinUnion(u, p, 4);
                UnionNotice(u, "AgreeJoin", p, 0, 4);
                allowed.Add(uid);
            }
            if (u.Applies.Count == 0)
                foreach (var m in u.Members.Where(m => m.Value <= 3))
                    Push(World.Find(m.Key), new JsonObject { ["msgType"] = "family", ["type"] = "JoinEmpty" });
            return Ok(new JsonObject { ["data"] = new JsonObject { ["allowed"] = allowed } });
        }

        // Raising to chief hands the union over (the old chief becomes a member); a deputy place is limited; one can only move those below oneself.
        object UnionAppoint(Request r)
        {
            Union u = World.UnionOf(r.Player);
            Player target = World.Find(r.GetInt("fuid"));
            int position = r.GetInt("position");
            if (u == null || target == null || !u.Members.ContainsKey(target.Uid))
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_NOT_HAS_UID, "not a member");
            if (target == r.Player)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_APPOINT_MYSELF, "appointing oneself");
            int mine = u.Members[r.Player.Uid], old = u.Members[target.Uid];
            if (position < 1 || position > 4 || mine > 3 || old <= mine || position < mine || position == 1 && mine != 1)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_UID_HAS_NOT_PERMISSION, "not allowed");
            if (position == 2 && u.Members.Values.Count(v => v == 2) >= UnionDeputies)
                return Fail((int)pb.CALVOTEC_ERR.E_FAMILY_APPOINT_LIMIT, "no deputy place left");
            u.Members[target.Uid] = position;
            if (position == 1)
            {
                u.Members[r.Player.Uid] = 4;
                u.GroupNum = "";
                UnionNotice(u, "Appoint", r.Player, 1, 4);
            }
            UnionNotice(u, "Appoint", target, old, position);
            return Ok();
        }

        void JoinUnion(Union u, Player p, int position)
        {
            u.Members[p.Uid] = position;
            p.UnionId = u.Id;
            p.UnionJoined = World.Now;
            World.ImRoom(u.Id.ToString()).Members.Add(p.Uid);
        }

        void LeaveUnion(Union u, Player p)
        {
            u.Members.Remove(p.Uid);
            u.Signed.Remove(p.Uid);
            p.UnionId = 0;
            p.UnionCtbToday = p.UnionCtbWeek = 0;
            LeaveImRoom(p, u.Id.ToString());
        }

        // Tells the union's members (and the player it is about) what happened, as UnionSysHandleInfo reads it.
        void UnionNotice(Union u, string type, Player about, int oldPosition, int position)
        {
            var to = new HashSet<int>(u.Members.Keys) { about.Uid };
            foreach (int uid in to)
                Push(World.Find(uid), new JsonObject
                {
                    ["msgType"] = "family", ["type"] = type, ["uid"] = about.Uid, ["name"] = about.Name, ["familyId"] = u.Id, ["familyName"] = u.Name,
                    ["oldPosition"] = oldPosition, ["position"] = position, ["memberId"] = about.Uid,
                });
        }

        void AddUnionCtb(Union u, Player p, int ctb)
        {
            u.Contribution += ctb;
            u.Level = Math.Min(UnionLevels, 1 + u.Contribution / UnionLevelCtb);
            p.UnionCtbToday += ctb;
            p.UnionCtbWeek += ctb;
        }

        public void UnionProgress(Player p, string type)
        {
            RollUnionDay(p);
            for (int i = 0; i < UnionTasks.Length; i++)
                if (p.UnionId != 0 && UnionTasks[i].Type == type && p.UnionTaskTimes[i] < UnionTasks[i].Times)
                    p.UnionTaskTimes[i]++;
        }

        static bool UnionDinnerReady(Union u, Player p)
        {
            return p.DinnerLevel < DinnerReached(u.Food, p.UnionFood);
        }

        // The dinner levels a union's food covers for a member, none if he gave no food.
        static int DinnerReached(int[] food, int[] given)
        {
            return given.Any(f => f > 0) ? DinnerFood.Count(need => need.Select((n, i) => food[i] >= n).All(b => b)) : 0;
        }

        // A new day starts a new dinner: the union keeps yesterday's food, the member what it reached for him and what he took; his
        // tasks, food and today's contribution start again, as do the union's sign-ins.
        Player RollUnionDay(Player p)
        {
            long today = World.Today;
            Union u = World.UnionOf(p);
            if (u != null && u.Day != today)
            {
                for (int i = 0; i < u.Food.Length; i++)
                    u.YesterdayFood[i] = u.Day == today - 1 ? u.Food[i] : 0;
                Array.Clear(u.Food);
                u.Signed.Clear();
                u.Day = today;
            }
            if (p.UnionDay != today)
            {
                bool yesterday = u != null && p.UnionDay == today - 1;
                p.YesterdayDinner = yesterday ? DinnerReached(u.YesterdayFood, p.UnionFood) : 0;
                p.YesterdayTaken = yesterday ? p.DinnerLevel : 0;
                p.DinnerLevel = p.UnionCtbToday = 0;
                Array.Clear(p.UnionFood);
                Array.Clear(p.UnionTaskTimes);
                Array.Clear(p.UnionTaskRewarded);
                p.UnionDay = today;
            }
            return p;
        }

        // A dinner reward's request: the levels taken and reached, today's or yesterday's (yestoday=1).
        (int Taken, int Reached, bool Yesterday) Dinner(Request r)
        {
            Player p = RollUnionDay(r.Player);
            return r.GetInt("yestoday") == 1 ? (p.YesterdayTaken, p.YesterdayDinner, true) : (p.DinnerLevel, DinnerReached(World.UnionOf(p).Food, p.UnionFood), false);
        }

        static int TakeDinner(Player p, bool yesterday)
        {
            return yesterday ? ++p.YesterdayTaken : ++p.DinnerLevel;
        }

        static JsonObject UnionFood(Func<int, int> num)
        {
            var food = new JsonObject();
            for (int i = 0; i < Foods.Length; i++)
                food[Foods[i]] = num(i);
            return food;
        }

        static JsonArray UnionTaskList(Player p)
        {
            var tasks = new JsonArray();
            for (int i = 0; i < UnionTasks.Length; i++)
            {
                var t = UnionTasks[i];
                tasks.Add(new JsonObject
                {
                    ["content"] = t.Content, ["times"] = t.Times, ["realTimes"] = p.UnionTaskTimes[i], ["type"] = t.Type, ["condition"] = t.Type, ["scenes"] = (int)t.Scenes,
                    ["foodReward"] = UnionFood(f => f == t.Food ? 1 : 0), ["propReward"] = new JsonObject { ["money"] = t.Money }, ["reward"] = p.UnionTaskRewarded[i] ? 1 : 0,
                });
            }
            return tasks;
        }

        // The task panel's data (UnionTaskData.InitData).
        JsonObject UnionTaskInfo(Player p)
        {
            Union u = World.UnionOf(p);
            var cfg = new JsonObject();
            var rewards = new JsonObject();
            for (int i = 0; i < DinnerFood.Length; i++)
            {
                int[] need = DinnerFood[i];
                cfg[(i + 1).ToString()] = UnionFood(f => need[f]);
                rewards[(i + 1).ToString()] = new JsonObject { ["max"] = u.Members.Count, ["num"] = World.Players.Count(o => o.UnionId == u.Id && o.DinnerLevel > i), ["must"] = i < DinnerMoney.Length ? Items(("money", DinnerMoney[i])) : new JsonArray() };
            }
            return new JsonObject
            {
                ["task"] = UnionTaskList(p), ["dinner"] = p.DinnerLevel, ["dinnerCfg"] = cfg, ["refresh"] = UnionRefreshCost, ["userDinner"] = UnionFood(f => p.UnionFood[f]),
                ["fyDinner"] = UnionFood(f => u.Food[f]), ["foodCtb"] = UnionFood(f => 1), ["dinnerReward"] = rewards, ["ctb"] = p.UnionCtbToday,
            };
        }

        JsonArray UnionMemberList(Union u, IEnumerable<int> uids)
        {
            var list = new JsonArray();
            foreach (int uid in uids)
            {
                Player p = World.Find(uid);
                int position;
                list.Add(new JsonObject
                {
                    ["uid"] = p.Uid, ["name"] = p.Name, ["position"] = u.Members.TryGetValue(uid, out position) ? position : 0, ["star"] = p.Stars, ["vip"] = 0,
                    ["fbpic"] = p.HeadUrl, ["cur_pic"] = p.Head, ["today"] = p.UnionCtbToday, ["week"] = p.UnionCtbWeek, ["joinTime"] = p.UnionJoined.ToString(),
                    ["sex"] = p.Sex, ["online"] = _online.ContainsKey(uid) ? 1 : 0, ["lasttime"] = p.LastLogin, ["type"] = u.Applies.Contains(uid) ? 1 : 0,
                });
            }
            return list;
        }

        // family/info's data as UnionInfoData.InitDataInfo reads it.
        JsonObject UnionInfo(Union u, Player asking)
        {
            return new JsonObject
            {
                ["familyId"] = u.Id, ["name"] = u.Name, ["joinStar"] = u.NeedStar, ["icon"] = u.Icon, ["totalStar"] = UnionStars(u), ["memNum"] = u.Members.Count,
                ["number"] = UnionMaxMembers, ["status"] = u.Applies.Contains(asking.Uid) ? 1 : 0, ["rank"] = UnionPlace(u, o => o.Contribution), ["kicking"] = u.Kicks,
                ["MaxKicking"] = UnionMaxKicks, ["notice"] = u.Notice, ["dnLevel"] = asking.DinnerLevel, ["level"] = u.Level, ["contribution"] = u.Contribution,
                ["joinOp"] = u.JoinOption, ["members"] = UnionMemberList(u, u.Members.Keys), ["isSigned"] = u.Signed.Contains(asking.Uid) ? 1 : 0,
                ["groupNum"] = u.GroupNum, ["canBind"] = u.Members.TryGetValue(asking.Uid, out int pos) && pos == 1 ? 1 : 0,
            };
        }

        JsonObject UnionRankList(Player p, Func<Union, int> by)
        {
            var list = new JsonArray();
            JsonObject Row(Union u) => new JsonObject
            {
                ["familyId"] = u.Id, ["name"] = u.Name, ["joinStar"] = u.NeedStar, ["icon"] = u.Icon, ["memNum"] = u.Members.Count, ["number"] = UnionMaxMembers,
                ["rank"] = UnionPlace(u, by), ["star"] = UnionStars(u), ["ctb"] = u.Contribution, ["level"] = u.Level, ["joinOp"] = u.JoinOption,
            };
            foreach (Union u in World.Unions.OrderByDescending(by))
                list.Add(Row(u));
            Union mine = World.UnionOf(p);
            return Ok(new JsonObject { ["list"] = list, ["mine"] = mine == null ? new JsonObject { ["rank"] = -1 } : Row(mine) });
        }
    }
}
