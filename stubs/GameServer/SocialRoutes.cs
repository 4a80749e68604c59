// Stand-in for the game's server: the social routes (friends and requests, energy gifts, friend help, recall, invites, shares, beyond friend, relation net, trades, profile).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class HelpGift
    {
        public int From;
        public int Type;
        public long Time;
    }

    public class Trade
    {
        public string Kind;
        public int From, To, Id, ExpId;
        public long Time;
    }

    public partial class Player
    {
        // Friend uid -> FriendType source (frdSrc); a friend without an entry was added by search (2).
        public readonly Dictionary<int, int> FriendSrc = new Dictionary<int, int>();
        public readonly List<int> Applies = new List<int>();
        public int NewApplies;
        // Energy gifts: friend -> day sent to him; friend -> day his gift came (unclaimed); gifts claimed on ClaimDay.
        public readonly Dictionary<int, long> SentDay = new Dictionary<int, long>();
        public readonly Dictionary<int, long> GiftFrom = new Dictionary<int, long>();
        public int Claimed;
        public long ClaimDay;
        public readonly List<HelpGift> HelpGifts = new List<HelpGift>();
        public bool FriendHelpGuided;
        // The help card the last spin dealt and its reply, kept while it is unplayed (WheelStatus "help"); the next card's type, 0 for a random one.
        public int HelpType, NextHelpType;
        public JsonObject HelpData;
        // Who interacted with this player and how often (helps, energy gifts), for the relation net.
        public readonly Dictionary<int, int> HelpedBy = new Dictionary<int, int>();
        public readonly Dictionary<int, int> GiftedBy = new Dictionary<int, int>();
        public readonly HashSet<int> Overtaken = new HashSet<int>();
        public long RelationSeenDay = -1;
        // Recall: friends this player called back, who called him back, returned friends whose reward is due (id -> uid), stage bits taken.
        public readonly HashSet<int> Recalled = new HashSet<int>();
        public int RecalledBy;
        public readonly Dictionary<int, int> BackRewards = new Dictionary<int, int>();
        public int RecallSucc, RecallRound, RecallTaken;
        public long RecallAllDay = -1;
        public int InviteGroup, InviteMoment, Invited, InviteTaken;
        public long InviteDay;
        public readonly Dictionary<string, long> SharedDay = new Dictionary<string, long>();
        // Crony activity (by type): friends invited, box targets taken.
        public readonly Dictionary<string, HashSet<int>> CronyInvited = new Dictionary<string, HashSet<int>>();
        public readonly Dictionary<string, HashSet<int>> CronyBoxes = new Dictionary<string, HashSet<int>>();
    }

    public partial class World
    {
        // Piece trades offered and not yet settled.
        public readonly List<Trade> Trades = new List<Trade>();
        // Facebook ids sent an invite, and who sent it.
        public readonly Dictionary<string, int> Invites = new Dictionary<string, int>();
    }

    public partial class Server
    {
        public const int FriendLimit = 50, GiftClaimLimit = 50, GiftEnergy = 1, HelpGiftLimit = 5, InactiveDays = 7;
        public const int InviteGroupLimit = 3, InviteMomentLimit = 3, InviteLimit = 100, ShareReward = 10000, HelpReward = 5000;
        public const uint ShareType = 2, ShareLimit = 3;
        public const int CronyMax = 3;
        // platFriend: the friend sources (FriendType) pieces may be traded with: every kind of friend.
        public const string TradeFriends = "1,2,3,4,11";
        public static readonly int[] RecallSteps = { 1, 3, 5 };
        // Recall rewards (CallBackShow.bytes): calling back all friends (once a day), a returned friend, stage i (RecallStep(i)).
        public static readonly (string Type, long Num) RecallAllReward = ("tili", 5), RecallBackReward = ("money", ShareReward);
        public static (string Type, long Num) RecallStep(int i) { return ("tili", 5L * (i + 1)); }
        public static readonly long[] InviteStepRewards = { 20000, 50000, 100000 };

        static long Today { get { return World.Today; } }

        partial void AddSocialRoutes()
        {
            string[] strangers = { "Emil", "Fay" };
            foreach (string name in strangers)
                World.Players.Add(new Player { Uid = World.Players.Max(o => o.Uid) + 1, Name = name, Money = 20000, Energy = Tables.EnergyMax, Stars = 3, Island = 1 });
            World.Me.Applies.Add(World.Players[World.Players.Count - 2].Uid);
            World.Me.NewApplies = 1;
            // A friendship breaker (login props), which deleting a friend spends; the shop sells more.
            World.Me.Props["broken"] = 1;
            Player anna = World.Find(World.Me.Friends[0]);
            anna.SentDay[World.Me.Uid] = World.Me.GiftFrom[anna.Uid] = Today;
            World.Me.GiftedBy[anna.Uid] = 1;
            // The first friends play on Facebook too (their siteuid is what recall and quiet messages are sent to).
            foreach (int uid in World.Me.Friends)
                World.Accounts[LoginType.Facebook + ":" + (200000000000000L + uid)] = uid;

            Route("relation/list", r => Ok(new JsonObject { ["list"] = new JsonArray(r.Player.Friends.Select(World.Find).Where(f => f != null).Select(f => (JsonNode)Friend(r.Player, f)).ToArray()) }));
            Route("relation/get", r =>
            {
                var data = new JsonArray();
                foreach (Player a in r.Player.Applies.Select(World.Find).Where(a => a != null))
                {
                    JsonObject item = User(a);
                    item["status"] = 0;
                    item["friCount"] = a.Friends.Count;
                    data.Add(item);
                }
                return Ok(new JsonObject { ["friendLimit"] = FriendLimit, ["new"] = r.Player.NewApplies, ["data"] = data });
            });
            Route("relation/clear", r =>
            {
                r.Player.NewApplies = 0;
                return Ok();
            });
            Route("relation/recommend", Recommend);
            Route("relation/add", AddFriend);
            Route("relation/agree", AgreeFriends);
            Route("relation/reject", r =>
            {
                int n = r.Player.Applies.RemoveAll(Uids(r.Get("fuid")).Contains);
                return n > 0 ? Ok() : Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_REJECT, "no such request");
            });
            Route("relation/del", DeleteFriend);
            Route("userinfo/get", r =>
            {
                Player u = World.Find(r.GetInt("fuid"));
                return u == null ? Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_DATA_EMPTY, "no such player") : Ok(User(u));
            });

            Route("userfriend/list", EnergyList);
            Route("userfriend/send", SendEnergy);
            Route("userfriend/get", ClaimEnergy);
            Route("userfriend/beyond", r =>
            {
                Player p = r.Player;
                var passed = p.Friends.Select(World.Find).Where(f => f != null && f.Stars <= p.Stars && !p.Overtaken.Contains(f.Uid)).ToList();
                if (passed.Count == 0)
                    return Fail((int)pb.CALVOTEC_ERR.E_GET_USER_FRIEND, "no friend overtaken");
                foreach (Player f in passed)
                    p.Overtaken.Add(f.Uid);
                return Ok(new JsonObject { ["data"] = Reward(p, ("money", (long)HelpReward * passed.Count)) });
            });
            Route("report/beyondFriend", r =>
            {
                World.Reports.Add(r);
                return Proto(new pb.BeyondFriendResportRsp { ret = 0 });
            });

            Route("friendHelp/helpInfo", r => Proto(new pb.FriendHelpInfoRsp { ret = 0, next = NextHelp(r.Player), isFull = r.Player.HelpGifts.Count >= HelpGiftLimit ? 1 : 0 }));
            Route("friendHelp/reward", OpenHelpGift);
            Route("friendHelp/help", Help);
            Route("friendHelp/getTarget", r =>
            {
                if (r.Player.WheelStatus != "help")
                    return Fail((int)pb.CALVOTEC_ERR.E_FRIEND_HELP_DEFAULT_TARGET_ISLAND_NOT_FOUND, "no help pending");
                JsonObject reply = (JsonObject)r.Player.HelpData.DeepClone();
                reply["ret"] = 0;
                reply["multiple"] = r.Player.WheelMultiple;
                return reply;
            });
            Route("friendHelp/guide", r =>
            {
                if (r.Player.FriendHelpGuided)
                    return Fail((int)pb.CALVOTEC_ERR.E_FRIEND_HELP_GUIDE_HAD_DONE, "help guide done");
                r.Player.FriendHelpGuided = true;
                r.Player.Energy += GiftEnergy;
                // The guide's spin deals a help card.
                r.Player.NextSegment = Enumerable.Range(0, Tables.SegmentCount).First(i => Tables.Segment(r.Player.Island, i).Type == "help");
                return Ok(new JsonObject { ["tili"] = r.Player.Energy, ["time"] = World.NextEnergy(r.Player) });
            });

            Route("callBackAction/getcallBackList", r => Ok(RecallInfo(r.Player)));
            Route("callBackAction/callBack", CallBack);
            Route("callBackAction/backReward", r =>
            {
                Player p = r.Player;
                if (!p.BackRewards.Remove(r.GetInt("id")))
                    return Fail((int)pb.CALVOTEC_ERR.E_CALL_BACK_FRIEND_LIST_EMPTY, "no such returned friend");
                return Ok(new JsonObject { ["data"] = Reward(p, RecallBackReward), ["totalCall"] = p.RecallSucc, ["maxCall"] = RecallSteps[RecallSteps.Length - 1] });
            });
            Route("callBackAction/callReward", r =>
            {
                Player p = r.Player;
                int num = r.GetInt("num", -1);
                if (num < 0 || num >= RecallSteps.Length || Step(p, num) != (int)RewardStatus.CanGet)
                    return Fail((int)pb.CALVOTEC_ERR.E_CALL_BACK_FRIEND_LIST_EMPTY, "stage not reached");
                p.RecallTaken |= 1 << num;
                JsonObject data = Reward(p, RecallStep(num));
                if (p.RecallTaken == (1 << RecallSteps.Length) - 1)
                {
                    p.RecallRound++;
                    p.RecallTaken = 0;
                }
                return Ok(new JsonObject { ["success"] = true, ["data"] = data, ["round"] = p.RecallRound, ["step"] = Steps(p) });
            });

            Route("userinvite/send", r =>
            {
                foreach (string id in r.Get("target").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    World.Invites[id] = r.Player.Uid;
                    r.Player.Invited++;
                }
                return Ok();
            });
            Route("userinvite/sendReward", SendInviteReward);
            ActionDetails["invite"] = r => Ok(InviteSteps(r.Player));
            ActionRewards["invite"] = InviteStepReward;
            Route("report/share", ReportShare);
            Route("share/reward", r =>
            {
                string type = r.Get("type");
                if (type == "" || !Shared(r.Player, "share:" + type))
                    return Fail((int)pb.CALVOTEC_ERR.E_SHARE_ACTION_TIME_MAX, "shared today");
                return type == "olTimeShare" ? Ok(new JsonObject { ["leftDrawTimes"] = 1 }) : Ok(new JsonObject { ["data"] = Reward(r.Player, ("money", (long)ShareReward)) });
            });
            Route("userRelation/get", r =>
            {
                r.Player.RelationSeenDay = Today;
                return Proto(Relations(r.Player));
            });

            Route("pic/change", r => OfferTrade(r, "pic"));
            Route("slingshot/change", r => OfferTrade(r, "slingshot"));
            Route("pic/changeState", r => SettleTrade(r, "pic"));
            Route("slingshot/changeState", r => SettleTrade(r, "slingshot"));
            Route("profile/get", Profile);
            Route("closeFriend/list", r => Ok(Crony(r.Player, r.Get("type"))));
            Route("closeFriend/sendMsg", CronyInvite);
            Route("closeFriend/reward", r =>
            {
                Player p = r.Player;
                string type = r.Get("type");
                int target = r.GetInt("target");
                HashSet<int> taken = Get(p.CronyBoxes, type);
                if (target < 1 || target > CronyMax || Get(p.CronyInvited, type).Count < target || !taken.Add(target))
                    return Fail((int)pb.CALVOTEC_ERR.E_CODE_CLOSEFRIEND_TARGET_WRONG, "box not reached or taken");
                return Ok(new JsonObject { ["data"] = Reward(p, ("money", (long)ShareReward * target)) });
            });

            Texts["Map.DailyMoneyForm"] = "{0}/day";
            Texts["Relation.101.Name"] = "Helper";
            Texts["Relation.201.Name"] = "Gift giver";
            Texts["Relation.301.Name"] = "Friend";
            Configs[ConfigKeys.ShareReportConfig] = ShareReportConfigs;
            Configs[ConfigKeys.CallbackConfig] = RecallConfigs;
            LoginParts.Add((p, reply) =>
            {
                if (p.WheelStatus == "help")
                    reply["helpData"] = 1;
                reply["invite_limit"] = InviteLimit;
                reply["inviteNum"] = InviteNum(p);
                reply["nextShareReward"] = Items(FindReward(p.Island + 1));
                // An invited Facebook account that signs in joins its inviter as a friend (frdSrc 11), reaching his next invite step.
                foreach (var invite in World.Invites.Where(i => World.Accounts.TryGetValue(LoginType.Facebook + ":" + i.Key, out int uid) && uid == p.Uid).ToList())
                {
                    World.Invites.Remove(invite.Key);
                    MakeFriends(World.Find(invite.Value), p, (int)FriendType.SocialInvite);
                    Push(World.Find(invite.Value), new JsonObject { ["msgType"] = "AddFriend", ["action"] = "agree", ["uid"] = p.Uid });
                }
                Player by = World.Find(p.RecalledBy);
                if (by != null)
                {
                    by.Recalled.Remove(p.Uid);
                    by.RecallSucc++;
                    by.BackRewards[by.BackRewards.Keys.DefaultIfEmpty(0).Max() + 1] = p.Uid;
                    Push(by, new JsonObject { ["msgType"] = "NewMessage", ["userMsgType"] = (int)MessageDataType.RecallReward });
                    p.RecalledBy = 0;
                }
            });
        }

        // ShareReport.bytes: every share the client reports (TencentShareType) is a type-2 report, ShareLimit a day.
        static object ShareReportConfigs()
        {
            var configs = new pb.ShareReportConfigAry();
            foreach (TencentShareType share in Enum.GetValues<TencentShareType>().Where(t => t != TencentShareType.None))
                configs.ary.Add(new pb.ShareReportConfig { subType = share.ToString(), subTypeValue = (uint)share, type = "share", typeValue = ShareType, max = ShareLimit });
            return configs;
        }

        // CallBackShow.bytes: one row (id 0, the callBack activity's subId) with the recall rewards and stages.
        static object RecallConfigs()
        {
            var row = new pb.CallBackShowConfig();
            row.speedReward.Add(new pb.CommonRewardItem { type = RecallAllReward.Type, num = RecallAllReward.Num });
            row.callReward.Add(new pb.CommonRewardItem { type = RecallBackReward.Type, num = RecallBackReward.Num });
            for (int i = 0; i < RecallSteps.Length; i++)
            {
                var stage = new pb.CallBackStageRewardItem { rewardNum = (uint)RecallSteps[i] };
                stage.reward.Add(new pb.CommonRewardItem { type = RecallStep(i).Type, num = RecallStep(i).Num });
                row.stageReward.Add(stage);
            }
            var configs = new pb.CallBackShowConfigAry();
            configs.ary.Add(row);
            return configs;
        }

        static int[] Uids(string list)
        {
            return list.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s, out int u) ? u : 0).ToArray();
        }

        // A player as RelationData/FriendData read him.
        static JsonObject User(Player u)
        {
            return new JsonObject { ["uid"] = u.Uid, ["name"] = u.Name, ["cur_pic"] = u.Head, ["fbpic"] = u.HeadUrl, ["sex"] = u.Sex, ["star"] = u.Stars, ["vip"] = 0 };
        }

        // The player's Facebook id, where he plays on Facebook (what recall and quiet messages are sent to), else "".
        string SiteUid(Player p)
        {
            return World.Accounts.Where(a => a.Value == p.Uid && a.Key.StartsWith(LoginType.Facebook + ":")).Select(a => a.Key.Substring(a.Key.IndexOf(':') + 1)).FirstOrDefault() ?? "";
        }

        JsonObject Friend(Player p, Player f)
        {
            JsonObject item = User(f);
            string site = SiteUid(f);
            // A friendship the world began with is a Facebook one once both play on Facebook (a Facebook friend can't be deleted).
            item["frdSrc"] = (p.FriendSrc.TryGetValue(f.Uid, out int src) ? src : SiteUid(p) != "" && site != "" ? (int)FriendType.FBandTencent : (int)FriendType.Search).ToString();
            item["online"] = Online(f) ? 1 : 0;
            item["siteuid"] = site;
            item["bit2"] = f.UnlockBits;
            item["createtime"] = f.CreateTime;
            item["ssShot"] = Refill(f).Boxes.Any(b => b) ? 2 : f.BoxesEmptyAt + SlingshotRefill;
            item["dungeonExpire"] = f.Dungeon != null && f.Dungeon.RemainHp > 0 && Active(f.Dungeon.Until) ? f.Dungeon.Until : 0;
            return item;
        }

        void MakeFriends(Player a, Player b, int src)
        {
            foreach (var (x, y) in new[] { (a, b), (b, a) })
            {
                if (!x.Friends.Contains(y.Uid))
                    x.Friends.Add(y.Uid);
                x.FriendSrc[y.Uid] = src;
                x.Applies.Remove(y.Uid);
            }
        }

        // relation/recommend/: players who are neither friends nor asked, page by page (friendNum a page).
        private object Recommend(Request r)
        {
            Player p = r.Player;
            int size = r.GetInt("friendNum", 10);
            var all = World.Others(p).Where(o => !p.Friends.Contains(o.Uid) && !o.Applies.Contains(p.Uid)).ToList();
            var list = new JsonArray();
            foreach (Player o in all.Skip(r.GetInt("page") * size).Take(size))
                list.Add(User(o));
            return Ok(new JsonObject { ["count"] = all.Count, ["refresh"] = 60, ["list"] = list });
        }

        // relation/add/: asks a player to be friends; if he had asked first, both become friends at once (autoAgree).
        private object AddFriend(Request r)
        {
            Player p = r.Player, f = World.Find(r.GetInt("fuid"));
            if (f == null || f == p)
                return Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_DATA_EMPTY, "no such player");
            if (p.Friends.Contains(f.Uid))
                return Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_HAS_BEEN_FRIEND, "already friends");
            if (f.Applies.Contains(p.Uid))
                return Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_ADD_SECOND, "already asked");
            if (p.Friends.Count >= FriendLimit || f.Friends.Count >= FriendLimit)
                return Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_MINE_COUNT_LIMIT, "too many friends");
            if (p.Applies.Contains(f.Uid))
            {
                MakeFriends(p, f, (int)FriendType.Search);
                Push(f, new JsonObject { ["msgType"] = "AddFriend", ["action"] = "agree", ["uid"] = p.Uid });
                return Ok(new JsonObject { ["autoAgree"] = 1 });
            }
            f.Applies.Add(p.Uid);
            f.NewApplies++;
            Push(f, new JsonObject { ["msgType"] = "AddFriend", ["action"] = "add", ["uid"] = p.Uid });
            return Ok(new JsonObject { ["autoAgree"] = 0 });
        }

        private object AgreeFriends(Request r)
        {
            Player p = r.Player;
            var asked = Uids(r.Get("fuid")).Select(World.Find).Where(f => f != null && p.Applies.Contains(f.Uid)).ToList();
            if (asked.Count == 0)
                return Uids(r.Get("fuid")).Any(p.Friends.Contains) ? Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_HAS_BEEN_FRIEND, "already friends") : Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_AGREE_BUT_NO_APPLY, "no such request");
            if (p.Friends.Count + asked.Count > FriendLimit)
                return Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_MINE_COUNT_LIMIT, "too many friends");
            foreach (Player f in asked)
            {
                MakeFriends(p, f, (int)FriendType.Search);
                Push(f, new JsonObject { ["msgType"] = "AddFriend", ["action"] = "agree", ["uid"] = p.Uid });
            }
            return Ok();
        }

        // relation/del/: ends a friendship both ways; it spends a friendship breaker (broken), whose count the reply gives.
        private object DeleteFriend(Request r)
        {
            Player p = r.Player, f = World.Find(r.GetInt("fuid"));
            if (f == null || !p.Friends.Contains(f.Uid))
                return Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_DEL_FRIEND, "not a friend");
            if (p.Get("broken") < 1)
                return Fail((int)pb.CALVOTEC_ERR.E_RELATIONSHIP_DEL_FRIEND, "no friendship breaker");
            p.Add("broken", -1);
            foreach (var (x, y) in new[] { (p, f), (f, p) })
            {
                x.Friends.Remove(y.Uid);
                x.FriendSrc.Remove(y.Uid);
                x.SentDay.Remove(y.Uid);
                x.GiftFrom.Remove(y.Uid);
            }
            Push(f, new JsonObject { ["msgType"] = "AddFriend", ["action"] = "del", ["uid"] = p.Uid });
            return Ok(new JsonObject { ["broken"] = p.Get("broken") });
        }

        static void NewDay(Player p)
        {
            if (p.ClaimDay != Today)
            {
                p.ClaimDay = Today;
                p.Claimed = 0;
            }
        }

        // userfriend/list/: each friend's gift state: one gift a day can go to each friend, and a friend's gift waits to be claimed.
        private object EnergyList(Request r)
        {
            Player p = r.Player;
            NewDay(p);
            var list = new JsonArray();
            foreach (int uid in p.Friends)
                list.Add(new JsonObject
                {
                    ["uid"] = uid,
                    ["canSend"] = p.SentDay.TryGetValue(uid, out long day) && day == Today ? 0 : 1,
                    ["canClaim"] = p.GiftFrom.ContainsKey(uid) ? 1 : 0,
                    ["received"] = p.GiftFrom.ContainsKey(uid) ? 1 : 0,
                });
            return Ok(new JsonObject { ["max"] = GiftClaimLimit, ["cur"] = p.Claimed, ["list"] = list });
        }

        private object SendEnergy(Request r)
        {
            Player p = r.Player;
            var sent = new List<int>();
            foreach (int uid in Uids(r.Get("puid")))
            {
                Player f = World.Find(uid);
                if (f == null || !p.Friends.Contains(uid) || p.SentDay.TryGetValue(uid, out long day) && day == Today)
                    continue;
                p.SentDay[uid] = Today;
                f.GiftFrom[p.Uid] = Today;
                f.GiftedBy[p.Uid] = f.GiftedBy.GetValueOrDefault(p.Uid) + 1;
                sent.Add(uid);
            }
            return sent.Count > 0 ? Ok(new JsonObject { ["succ"] = string.Join(",", sent) }) : Fail((int)pb.CALVOTEC_ERR.E_GET_USER_FRIEND, "nothing to send");
        }

        // userfriend/get/: claims the waiting gifts, each worth GiftEnergy, up to GiftClaimLimit a day.
        private object ClaimEnergy(Request r)
        {
            Player p = r.Player;
            NewDay(p);
            World.Recover(p);
            var got = new List<int>();
            foreach (int uid in Uids(r.Get("puid")))
            {
                if (p.Claimed >= GiftClaimLimit || !p.GiftFrom.Remove(uid))
                    continue;
                p.Claimed++;
                p.Energy += GiftEnergy;
                got.Add(uid);
            }
            if (got.Count == 0)
                return Fail(p.Claimed >= GiftClaimLimit ? (int)pb.CALVOTEC_ERR.E_RELATIONSHIP_ADD_DAILY_LIMIT : (int)pb.CALVOTEC_ERR.E_GET_USER_FRIEND, "nothing to claim");
            return Ok(new JsonObject { ["tili"] = p.Energy, ["succ"] = string.Join(",", got) });
        }

        pb.FriendHelpItem NextHelp(Player p)
        {
            if (p.HelpGifts.Count == 0)
                return null;
            HelpGift g = p.HelpGifts[0];
            Player from = World.Find(g.From);
            return new pb.FriendHelpItem { type = g.Type, uid = g.From, time = (uint)g.Time, fbPic = from != null ? from.HeadUrl : "", name = from != null ? from.Name : "" };
        }

        static (string Type, long Num) HelpGiftReward(int type)
        {
            switch ((FriendHelpType)type)
            {
                case FriendHelpType.Spin: return ("tili", 2);
                case FriendHelpType.Minishield: return ("miniShield", 1);
                default: return ("money", HelpReward);
            }
        }

        static pb.CommonRewardData ProtoReward(Player p, params (string Type, long Num)[] items)
        {
            var data = new pb.CommonRewardData();
            foreach (var item in items)
            {
                p.Add(item.Type, item.Num);
                data.amount.Add(new pb.CommonRewardItem { type = item.Type, num = p.Get(item.Type) });
                data.reward.Add(new pb.CommonRewardItem { type = item.Type, num = item.Num });
            }
            return data;
        }

        // friendHelp/reward/: opens the oldest help gift a friend left.
        private object OpenHelpGift(Request r)
        {
            Player p = r.Player;
            if (p.HelpGifts.Count == 0)
                return Proto(new pb.FriendHelpRewardRsp { ret = (int)pb.CALVOTEC_ERR.E_FRIEND_HELP_REWARD_LIST_EMPTY });
            HelpGift g = p.HelpGifts[0];
            p.HelpGifts.RemoveAt(0);
            Player from = World.Find(g.From);
            return Proto(new pb.FriendHelpRewardRsp { ret = 0, data = ProtoReward(p, HelpGiftReward(g.Type)), name = from != null ? from.Name : "", type = g.Type, next = NextHelp(p) });
        }

        static bool CanRepair(Player f)
        {
            return Enumerable.Range(0, f.Buildings.Length).Any(i => f.Buildings[i] > 0 && f.Hp[i] < 1);
        }

        // The wheel's help segment deals a card of a random type to play on a friend's island: the reply (FriendHelpInfoData) names
        // a friend it can help (fireTarget) and every friend with whether the card can go to him. With nobody to help (limitType:
        // 1 no friend, 2 no building to mend, 3 every friend's gifts full) the card turns into coins at once.
        void DealHelpCard(Player p, JsonObject data, int multiple)
        {
            int type = p.NextHelpType > 0 ? p.NextHelpType : World.Random.Next((int)FriendHelpType.Spin, (int)FriendHelpType.Repair + 1);
            p.NextHelpType = 0;
            var friends = p.Friends.Select(World.Find).Where(f => f != null).ToList();
            Func<Player, bool> full = f => f.HelpGifts.Count >= HelpGiftLimit;
            var helpable = friends.Where(f => !full(f) && (type != (int)FriendHelpType.Repair || CanRepair(f))).ToList();
            data["type"] = type;
            if (helpable.Count == 0)
            {
                data["limitType"] = friends.Count == 0 ? 1 : friends.All(full) ? 3 : 2;
                data["data"] = Reward(p, ("money", (long)HelpReward * multiple));
                return;
            }
            JsonObject target = Target(helpable[World.Random.Next(helpable.Count)]);
            target["friend"] = new JsonArray(friends.Select(f =>
            {
                JsonObject o = Target(f);
                o["canRepair"] = CanRepair(f) ? 1 : 0;
                o["limit"] = full(f) ? 1 : 0;
                o["helpType"] = p.HelpGifts.Where(g => g.From == f.Uid).Select(g => g.Type).LastOrDefault();
                return (JsonNode)o;
            }).ToArray());
            data["fireTarget"] = target;
            p.WheelStatus = "help";
            p.WheelMultiple = multiple;
            p.HelpType = type;
            p.HelpData = (JsonObject)data.DeepClone();
        }

        // friendHelp/help: plays the dealt help card on a friend's island (a repair mends the building), leaves him a gift and pays the helper.
        private object Help(Request r)
        {
            Player p = r.Player, f = World.Find(r.GetInt("fUid"));
            int type = r.GetInt("type");
            if (p.WheelStatus != "help" || type != p.HelpType)
                return Proto(new pb.FriendHelpRsp { ret = (int)pb.CALVOTEC_ERR.E_FRIEND_HELP_TYPE_ERROR });
            if (f == null || !p.Friends.Contains(f.Uid))
                return Proto(new pb.FriendHelpRsp { ret = (int)pb.CALVOTEC_ERR.E_FRIEND_HELP_NOT_FRIEND });
            int index = r.GetInt("index") - 1;
            bool limit = f.HelpGifts.Count >= HelpGiftLimit, mend = type == (int)FriendHelpType.Repair;
            if (limit || mend && (index < 0 || index >= f.Hp.Length || f.Hp[index] >= 1))
            {
                // The card can't go to him: it is spent, and pays its coins to the player.
                p.WheelStatus = "";
                return Proto(new pb.FriendHelpRsp
                {
                    ret = limit ? (int)pb.CALVOTEC_ERR.E_FREIND_HELP_HELP_LIMIT : (int)pb.CALVOTEC_ERR.E_FRIEND_HELP_HELP_BUILDING_CAN_NOT_REPAIR,
                    limitType = (int)(limit ? FriendHelpFailType.HelpLimit : FriendHelpFailType.NobuildingFix),
                    data = ProtoReward(p, ("money", (long)HelpReward * p.WheelMultiple)),
                });
            }
            if (mend)
                f.Hp[index] = 1;
            p.WheelStatus = "";
            f.HelpGifts.Add(new HelpGift { From = p.Uid, Type = type, Time = World.Now });
            f.HelpedBy[p.Uid] = f.HelpedBy.GetValueOrDefault(p.Uid) + 1;
            Push(f, new JsonObject { ["msgType"] = "frdHelp", ["uid"] = p.Uid, ["helpType"] = type, ["fbpic"] = p.HeadUrl, ["name"] = p.Name, ["isFull"] = f.HelpGifts.Count >= HelpGiftLimit ? 1 : 0, ["planet"] = Planet(f) });
            return Proto(new pb.FriendHelpRsp { ret = 0, data = ProtoReward(p, ("money", (long)HelpReward * p.WheelMultiple)), multiple = p.WheelMultiple, friSrc = 1 });
        }

        static int Step(Player p, int i)
        {
            if ((p.RecallTaken & (1 << i)) != 0)
                return (int)RewardStatus.HasGot;
            return p.RecallSucc - p.RecallRound * RecallSteps[RecallSteps.Length - 1] >= RecallSteps[i] ? (int)RewardStatus.CanGet : (int)RewardStatus.CanNotGet;
        }

        static JsonObject Steps(Player p)
        {
            var steps = new JsonObject();
            for (int i = 0; i < RecallSteps.Length; i++)
                steps["step" + (i + 1)] = Step(p, i);
            return steps;
        }

        // callBackAction/getcallBackList: friends away InactiveDays or more and not yet called, the returned ones owed a reward, the stages.
        JsonObject RecallInfo(Player p)
        {
            var friends = new JsonArray();
            foreach (Player f in p.Friends.Select(World.Find).Where(f => f != null && World.Now - f.LastLogin >= InactiveDays * 86400L && !p.Recalled.Contains(f.Uid)))
                friends.Add(new JsonObject { ["uid"] = f.Uid });
            JsonObject reward = Steps(p);
            reward["succCallCount"] = p.RecallSucc;
            reward["round"] = p.RecallRound;
            reward["callReward"] = new JsonArray(p.BackRewards.Select(b => (JsonNode)new JsonObject { ["uid"] = b.Value, ["id"] = b.Key }).ToArray());
            return new JsonObject { ["isCall"] = p.RecallAllDay == Today ? 1 : 0, ["friend"] = friends, ["callReward"] = reward };
        }

        // callBackAction/callBack: calls back inactive friends; calling them all pays once a day.
        private object CallBack(Request r)
        {
            Player p = r.Player;
            var called = Uids(r.Get("fuid")).Select(World.Find).Where(f => f != null && p.Friends.Contains(f.Uid) && !p.Recalled.Contains(f.Uid) && World.Now - f.LastLogin >= InactiveDays * 86400L).ToList();
            if (called.Count == 0)
                return Fail((int)pb.CALVOTEC_ERR.E_CALL_BACK_FRIEND_LIST_EMPTY, "nobody to call back");
            foreach (Player f in called)
            {
                p.Recalled.Add(f.Uid);
                f.RecalledBy = p.Uid;
                Push(f, new JsonObject { ["msgType"] = "callback", ["uid"] = p.Uid });
            }
            var reply = new JsonObject();
            if (r.GetInt("isSendAll") == 1 && p.RecallAllDay != Today)
            {
                p.RecallAllDay = Today;
                reply["data"] = Reward(p, RecallAllReward);
            }
            return Ok(reply);
        }

        JsonObject InviteNum(Player p)
        {
            if (p.InviteDay != Today)
            {
                p.InviteDay = Today;
                p.InviteGroup = p.InviteMoment = 0;
            }
            var reward = new JsonObject
            {
                ["groupReward"] = new JsonArray(new JsonObject { ["type"] = "tili", ["num"] = 2 }),
                ["momentReward"] = new JsonArray(new JsonObject { ["type"] = "money", ["num"] = ShareReward }),
            };
            return new JsonObject { ["group"] = p.InviteGroup, ["moment"] = p.InviteMoment, ["groupLimit"] = InviteGroupLimit, ["momentLimit"] = InviteMomentLimit, ["reward"] = reward };
        }

        // userinvite/sendReward: an invite sent to a group (tili) or a moment (coins) pays up to its daily limit.
        private object SendInviteReward(Request r)
        {
            Player p = r.Player;
            InviteNum(p);
            bool group = r.Get("inviteType") == "group";
            if (!group && r.Get("inviteType") != "moment")
                return Fail((int)pb.CALVOTEC_ERR.E_INVITE_ACTION_REWARD_PARAM, "bad invite type");
            if ((group ? p.InviteGroup : p.InviteMoment) >= (group ? InviteGroupLimit : InviteMomentLimit))
            {
                JsonObject over = InviteNum(p);
                over["ret"] = (int)pb.CALVOTEC_ERR.E_INVITE_ACTION_OVER_LIMIT_OR_FINISHED;
                return over;
            }
            if (group) p.InviteGroup++; else p.InviteMoment++;
            JsonObject reply = InviteNum(p);
            reply["data"] = group ? Reward(p, ("tili", 2L)) : Reward(p, ("money", (long)ShareReward));
            return Ok(reply);
        }

        // The invite activity (action/detail/ id invite): step i pays once the i-th friend who came by invite (frdSrc 11) has joined.
        JsonObject InviteSteps(Player p)
        {
            var invited = p.Friends.Where(u => p.FriendSrc.TryGetValue(u, out int src) && src == (int)FriendType.SocialInvite).ToList();
            var data = new JsonArray();
            for (int i = 0; i < InviteStepRewards.Length; i++)
                data.Add(new JsonObject
                {
                    ["reward"] = new JsonArray(new JsonObject { ["type"] = "money", ["num"] = InviteStepRewards[i] }),
                    ["info"] = new JsonObject { ["uid"] = i < invited.Count ? invited[i].ToString() : "", ["status"] = (p.InviteTaken & (1 << i)) != 0 ? 2 : i < invited.Count ? 1 : 0 },
                });
            return new JsonObject { ["page"] = 0, ["data"] = data };
        }

        private JsonObject InviteStepReward(Request r)
        {
            Player p = r.Player;
            int i = r.GetInt("step") - 1;
            JsonObject steps = InviteSteps(p);
            if (i < 0 || i >= InviteStepRewards.Length || (int)steps["data"][i]["info"]["status"] != 1)
                return Fail((int)pb.CALVOTEC_ERR.E_INVITE_ACTION_REWARD_FINISHED, "step not reached or taken");
            p.InviteTaken |= 1 << i;
            return Ok(new JsonObject { ["data"] = Reward(p, ("money", InviteStepRewards[i])), ["list"] = InviteSteps(p) });
        }

        bool Shared(Player p, string key)
        {
            if (p.SharedDay.TryGetValue(key, out long day) && day == Today)
                return false;
            p.SharedDay[key] = Today;
            return true;
        }

        // report/share: type 1 reports an invite; any other share (type, subType) that went out (subTypeSrc Session/Friend/Space) pays once a day.
        private object ReportShare(Request r)
        {
            World.Reports.Add(r);
            if (r.GetInt("type") == 1)
                return Ok();
            if (r.GetInt("subTypeSrc") > (int)ShareResultStatus.Space || !Shared(r.Player, "report:" + r.Get("type") + ":" + r.Get("subType")))
                return Ok();
            return Ok(new JsonObject { ["data"] = Reward(r.Player, ("money", (long)ShareReward)) });
        }

        // The userRelation activity's reward flag: the day's relation report is waiting until the player opens it.
        bool RelationReportDue(Player p)
        {
            return p.Friends.Count > 0 && p.RelationSeenDay != Today;
        }

        // userRelation/get: up to six friends who helped you or sent you energy most (pointer 2: they to you), then the other friends.
        pb.UserRelationShipRsp Relations(Player p)
        {
            var rsp = new pb.UserRelationShipRsp { ret = 0 };
            var people = p.Friends.Select(World.Find).Where(f => f != null)
                .Select(f => (f, helps: p.HelpedBy.GetValueOrDefault(f.Uid), gifts: p.GiftedBy.GetValueOrDefault(f.Uid)))
                .OrderByDescending(x => x.helps * 2 + x.gifts).Take(6).ToList();
            foreach (var (f, helps, gifts) in people)
                rsp.personList.Add(new pb.UserRelationShipPerson { relationType = helps > 0 ? 101 : gifts > 0 ? 201 : 301, fbPic = f.HeadUrl, pointer = helps + gifts > 0 ? 2 : 1, name = f.Name });
            rsp.wordID = people.Count == 0 ? 0 : people.Any(x => x.helps > 0) ? 1 : people.Any(x => x.gifts > 0) ? 2 : 3;
            return rsp;
        }

        // Puzzle pieces (Player.Pics) or slingshot pieces (Player.SlingshotPics), 1-based; change moves the count.
        static int Pieces(Player p, string kind, int id, int change = 0)
        {
            int[] pieces = kind == "pic" ? p.Pics : p.SlingshotPics;
            if (id < 1 || id > pieces.Length)
                return 0;
            return pieces[id - 1] += change;
        }

        // pic/change/, slingshot/change: offers a friend one of your pieces (id, held back meanwhile) for one of his (expId).
        private object OfferTrade(Request r, string kind)
        {
            Player p = r.Player, f = World.Find(r.GetInt("fuid"));
            int id = r.GetInt("id"), expId = r.GetInt("expId");
            bool pic = kind == "pic";
            if (f == null || !p.Friends.Contains(f.Uid))
                return Fail(pic ? (int)pb.CALVOTEC_ERR.E_PIC_SEND_NOT_APP_FRIEND : (int)pb.CALVOTEC_ERR.E_SLINGSHOT_IS_NOT_FRIEND, "not a friend");
            if (World.Trades.Any(t => t.Kind == kind && t.From == p.Uid && t.To == f.Uid))
                return Fail(pic ? (int)pb.CALVOTEC_ERR.E_PIC_CHANGE_HAD_APPLY : (int)pb.CALVOTEC_ERR.E_SLINGSHOT_CHANGE_OVER_LIMIT, "already offered");
            if (Pieces(p, kind, id) < 1)
                return Fail(pic ? (int)pb.CALVOTEC_ERR.E_PIC_CHANGE_PIC_NOT_ENOUGH : (int)pb.CALVOTEC_ERR.E_SLINGSHOT_CHANGE_NO_BABY, "not enough pieces");
            Pieces(p, kind, id, -1);
            World.Trades.Add(new Trade { Kind = kind, From = p.Uid, To = f.Uid, Id = id, ExpId = expId, Time = World.Now });
            Push(f, new JsonObject { ["msgType"] = pic ? "picChange" : "slingshotChange", ["type"] = (int)TradeType.TradeSend, ["fuid"] = p.Uid, ["id"] = id, ["expId"] = expId });
            return Ok();
        }

        // pic/changeState/, slingshot/changeState: state 0 the asked friend accepts (the pieces swap), 1 he refuses, 2 the asker cancels.
        private object SettleTrade(Request r, string kind)
        {
            Player p = r.Player;
            int other = r.GetInt("fuid"), state = r.GetInt("state");
            bool pic = kind == "pic";
            Trade t = World.Trades.FirstOrDefault(x => x.Kind == kind && (state == 2 ? x.From == p.Uid && x.To == other : x.From == other && x.To == p.Uid));
            if (t == null)
                return Fail(pic ? (int)pb.CALVOTEC_ERR.E_PIC_CHANGE_HAS_MSG_CHECK_NOT_FOUND : (int)pb.CALVOTEC_ERR.E_SLINGSHOT_CHANGE_GET_MSG, "no such trade");
            Player from = World.Find(t.From), to = World.Find(t.To);
            string msgType = pic ? "picChange" : "slingshotChange";
            if (state == 0)
            {
                if (Pieces(to, kind, t.ExpId) < 1)
                    return Fail(pic ? (int)pb.CALVOTEC_ERR.E_PIC_CHANGE_STATE_UID_PIC_NOT_ENOUGH : (int)pb.CALVOTEC_ERR.E_SLINGSHOT_CHANGE_STATE_UID_BABY_NOT_ENOUGH, "not enough pieces");
                Pieces(to, kind, t.ExpId, -1);
                Pieces(to, kind, t.Id, 1);
                Pieces(from, kind, t.ExpId, 1);
                Push(from, new JsonObject { ["msgType"] = msgType, ["type"] = (int)TradeType.TradeRecv, ["fuid"] = to.Uid, ["id"] = t.Id, ["expId"] = t.ExpId });
            }
            else
            {
                Pieces(from, kind, t.Id, 1);
                Player told = state == 2 ? to : from;
                Push(told, new JsonObject { ["msgType"] = msgType, ["type"] = (int)TradeType.TradeCancel, ["fuid"] = p.Uid, ["id"] = t.Id, ["expId"] = t.ExpId });
            }
            World.Trades.Remove(t);
            return Ok();
        }

        // The trades a player offered or was offered, as trade messages (PuzzleMsgData): picId the offered piece, expPicId the one asked for.
        IEnumerable<JsonObject> TradeMessages(Player p, string kind)
        {
            foreach (Trade t in World.Trades.Where(t => t.Kind == kind && (t.From == p.Uid || t.To == p.Uid)))
            {
                Player f = World.Find(t.From == p.Uid ? t.To : t.From);
                yield return new JsonObject { ["uid"] = f.Uid, ["star"] = f.Stars, ["picId"] = t.Id, ["expPicId"] = t.ExpId, ["sex"] = f.Sex, ["time"] = t.Time, ["remainTime"] = Math.Max(0, t.Time + 86400 - World.Now), ["type"] = (int)PuzzleMsgType.Trade, ["changeType"] = (int)(t.From == p.Uid ? TradeType.TradeSend : TradeType.TradeRecv) };
            }
        }

        static HashSet<int> Get(Dictionary<string, HashSet<int>> byType, string type)
        {
            if (!byType.TryGetValue(type, out HashSet<int> set))
                byType[type] = set = new HashSet<int>();
            return set;
        }

        // closeFriend/list: the crony activity of a type: invites made of CronyMax, a box at each count, the friends still to invite.
        JsonObject Crony(Player p, string type)
        {
            HashSet<int> invited = Get(p.CronyInvited, type), taken = Get(p.CronyBoxes, type);
            var process = new JsonArray();
            for (int n = 1; n <= CronyMax; n++)
                process.Add(new JsonObject { ["num"] = n, ["status"] = taken.Contains(n) ? 1 : 0, ["reward"] = new JsonArray(new JsonObject { ["type"] = "money", ["num"] = ShareReward * n }) });
            var list = new JsonArray();
            foreach (Player f in p.Friends.Where(u => !invited.Contains(u)).Select(World.Find).Where(f => f != null))
                list.Add(new JsonObject { ["openid"] = f.Uid.ToString(), ["nick_name"] = f.Name, ["head_img_url"] = f.HeadUrl });
            var data = new JsonObject { ["cur"] = invited.Count, ["max"] = CronyMax, ["perReward"] = new JsonArray(new JsonObject { ["type"] = "tili", ["num"] = 2 }), ["process"] = process };
            return new JsonObject { ["model_id"] = 1, ["data"] = data, ["list"] = list };
        }

        // closeFriend/sendMsg: invites friends (sopenid) up to CronyMax, each paying perReward; the openids that could not be invited come back in list.
        private object CronyInvite(Request r)
        {
            Player p = r.Player;
            HashSet<int> invited = Get(p.CronyInvited, r.Get("type"));
            var failed = new JsonArray();
            int sent = 0;
            foreach (string openid in r.Get("sopenid").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(openid, out int uid) && p.Friends.Contains(uid) && invited.Count < CronyMax && invited.Add(uid))
                    sent++;
                else
                    failed.Add(openid);
            }
            var reply = new JsonObject { ["list"] = failed };
            if (sent > 0)
                reply["data"] = Reward(p, ("tili", 2L * sent));
            return Ok(reply);
        }

        // profile/get: the player's star rank among everyone and among his friends.
        private object Profile(Request r)
        {
            Player p = r.Player;
            int world = World.Players.Count(o => o.Stars > p.Stars) + 1;
            int friend = p.Friends.Select(World.Find).Count(f => f != null && f.Stars > p.Stars) + 1;
            return Ok(new JsonObject
            {
                ["rank"] = new JsonObject { ["world"] = world, ["local"] = world, ["friend"] = friend },
                ["mineshell"] = new JsonObject { ["product"] = p.Get("mineShell") },
                ["pet"] = new JsonArray(),
            });
        }
    }
}
