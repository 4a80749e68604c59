// Stand-in for the game's server: the core CGI routes (login, update check, game update, reports, account binding, feedback, gift codes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        public const string WorldChatRoom = "1";
        public const int MaxFeedbackLength = 500;
        // Each part may add its own keys to the login reply (familyInfo, MagicWheel, status/stealTarget, bkLevel...).
        public readonly List<Action<Player, JsonObject>> LoginParts = new List<Action<Player, JsonObject>>();

        public string SocketUrl { get { return "ws://" + Host + "/ws"; } }
        public string ChatUrl { get { return "ws://" + Host + "/imws"; } }

        partial void AddCoreRoutes()
        {
            Route("game/login", Login);
            Route("game/update", r =>
            {
                World.Recover(r.Player);
                return Ok(new JsonObject { ["money"] = r.Player.Money, ["zhuanpan"] = Wheel(r.Player), ["planet"] = Planet(r.Player) });
            });
            // The newest version is the setting NEW_VERSION (else the asking client's own), which FORCE_UPDATE=1 makes the least one too.
            // The operator's pages where it is got and where the game is rated are this server's own.
            Route("appUpdate/check", r =>
            {
                string version = r.Get("_version"), newest = Environment.GetEnvironmentVariable("NEW_VERSION") ?? version;
                string least = Environment.GetEnvironmentVariable("FORCE_UPDATE") == "1" ? newest : version;
                string news = newest == version ? "" : "Version " + newest + " is out|New islands to build|Bug fixes";
                return Ok(new JsonObject { ["version"] = newest, ["minVersion"] = least, ["update_url"] = Root + "update.html", ["comment_url"] = Root + "rate.html", ["update_msg"] = news, ["enableEn"] = false, ["isReview"] = 0 });
            });
            Route("report", Report);
            Route("game/bind", Bind);
            Route("feedback/submit", SubmitFeedback);
            Route("feedback/get", r =>
            {
                var list = new JsonArray();
                foreach (Feedback f in World.Feedbacks.Where(f => f.Uid == r.Player.Uid).Reverse().Take(r.GetInt("limit", 30)))
                    list.Add(new JsonObject { ["id"] = f.Id, ["content"] = f.Content, ["type"] = f.Type });
                return Ok(new JsonObject { ["data"] = list });
            });
            Route("code/reward", GiftCode);
            Route("userinfo/update", r =>
            {
                if (r.Get("name") == "")
                    return Fail((int)pb.CALVOTEC_ERR.E_PARAM_EMPTY, "name empty");
                r.Player.Name = r.Get("name");
                r.Player.Head = r.GetInt("cur_pic", r.Player.Head);
                return Ok();
            });
            Route("guide/bindReward", r =>
            {
                if (!r.Player.BindRewardDue)
                    return Fail((int)pb.CALVOTEC_ERR.E_CODE_HAD_REWARD, "no bind reward");
                r.Player.BindRewardDue = false;
                return Ok(new JsonObject { ["data"] = Reward(r.Player, ("money", Tables.BindReward)) });
            });
            AddDownloads();
        }

        // The English Language bundle ({CDN_ROOT}i18n/English/Language.txt, a string table as TextParser reads it).
        public static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            ["UI.menu.build"] = "Build",
            ["UI.menu.Gold"] = "Gold mine",
            ["UI.menu.handbook"] = "Handbook",
            ["UI.menu.friends"] = "Friends",
            ["UI.menu.leaderboards"] = "Leaderboards",
            ["UI.menu.news"] = "News",
            ["UI.menu.settings"] = "Settings",
            ["UI.menu.community"] = "Community",
            ["UI.menu.shop"] = "Shop",
            ["UI.menu.badguys"] = "Bad guys",
            ["Island.progress"] = "Loading island {PROGRESS}%",
            ["Feedback.welcome"] = "Hi! Tell us about any problem or idea.",
            ["Feedback.feedSuccess"] = "Thanks, we got your message.",
        };

        // {CDN_ROOT}i18n/LANG.pbbytes lists the local's bundles: English has the Language bundle, the other locals fall back to English.
        private object I18N(Request r)
        {
            string file = FileName(r);
            if (file == "Language.txt")
                return string.Concat(Texts.Select(t => t.Key + " = " + t.Value + "\n")) + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer", "Language.txt"));
            string language = Path.GetFileNameWithoutExtension(file);
            if (!SupportedLanguages.ServerMap.ContainsKey(language))
                return null;
            var config = new pb.I18NBundleConfig();
            string path = I18NUrlProcessor.PlaceHolder_CdnRoot + "i18n/English/Language.txt";
            if (language == SupportedLanguages.English)
                config.ary.Add(new pb.I18NBundleConfigItem { name = "Language", resourcePath_Android = path, resourcePath_iOS = path, retrieverType = "http", unpackerType = "stringtable", loadPolicy = "LoadOnInit" });
            return Proto(config);
        }

        // The account (loginType:siteuid) signs in to the player it was bound to, else it is bound to the asking (local) player.
        private object Login(Request r)
        {
            string account = r.Get("loginType") + ":" + r.Get("siteuid");
            int uid;
            Player p = World.Accounts.TryGetValue(account, out uid) ? World.Find(uid) : World.NewAccount(r.Player, r.Get("loginType"));
            World.Accounts[account] = p.Uid;
            if (r.Get("name") != "")
                p.Name = r.Get("name");
            if (r.Get("deviceToken") != "")
                p.DeviceToken = r.Get("deviceToken");
            long now = World.Now;
            bool firstToday = World.DayOf(p.LastLogin) != World.DayOf(now);
            p.LastLogin = now;
            World.Recover(p);
            var props = new JsonObject();
            foreach (var prop in p.Props)
                props[prop.Key] = prop.Value;
            var reply = new JsonObject
            {
                ["uid"] = p.Uid,
                ["name"] = p.Name,
                ["cur_pic"] = p.Head,
                ["fbpic"] = p.HeadUrl,
                ["siteuid"] = r.Get("siteuid"),
                ["createtime"] = p.CreateTime,
                ["mtkey"] = p.MtKey,
                ["skey"] = p.SKey,
                ["deviceToken"] = p.DeviceToken,
                ["_t"] = now,
                ["timezone"] = World.TimeZone,
                ["dailyFirstIn"] = firstToday ? 1 : 0,
                ["guide"] = p.Guide,
                ["guideMark"] = p.GuideMark,
                ["bit2"] = p.UnlockBits,
                ["bindReward"] = p.BindRewardDue ? 1 : 0,
                ["planetCount"] = p.Island,
                ["isCode"] = World.GiftCodes.Count > 0 ? 1 : 0,
                ["money"] = p.Money,
                ["diamond"] = p.Diamonds,
                ["props"] = props,
                ["planet"] = Planet(p),
                ["zhuanpan"] = Wheel(p),
                ["miniProtect"] = new JsonObject { ["miniShield"] = p.Get("miniShield") },
                ["systemLimit"] = new JsonObject { ["prop"] = new JsonObject { ["limit"] = new JsonObject { ["tili"] = p.MaxEnergy } } },
                ["BRODACAST_URL"] = new JsonArray(SocketUrl),
                ["chat"] = new JsonObject { ["id"] = WorldChatRoom, ["sex"] = p.Sex, ["addr"] = ChatUrl, ["sign"] = p.MtKey },
                ["APP_ROOT"] = CdnRoot,
                ["CDN_ROOT"] = CdnRoot,
                ["gaeBytes"] = RecordFile,
                ["AssetBundles"] = BundleConfigFile,
            };
            foreach (var part in LoginParts)
                part(p, reply);
            return Ok(reply);
        }

        // The island in the protocol's form (lv, hp, st, as GuideLocalData writes it): a damaged building (hp < 1) has st 1, a
        // destroyed one (level and hp 0, as AttackResultData leaves it) st 2.
        public static JsonObject Planet(Player p)
        {
            var buildings = new JsonArray();
            for (int i = 0; i < p.Buildings.Length; i++)
                buildings.Add(new JsonObject { ["lv"] = p.Buildings[i], ["hp"] = p.Hp[i], ["st"] = p.Hp[i] <= 0 ? 2 : p.Hp[i] < 1 ? 1 : 0 });
            return new JsonObject { ["cur_planet"] = p.Island, ["star"] = p.Stars, ["shield"] = p.Shields, ["building"] = buildings };
        }

        // The wheel block (WheelData.Parse): energy, seconds to the next energy, the lit islands and the richest other player to steal from.
        public JsonObject Wheel(Player p)
        {
            var wheel = new JsonObject { ["tili"] = p.Energy, ["time"] = World.NextEnergy(p), ["lightPlanet"] = p.Island };
            Player king = World.Others(p).OrderByDescending(o => o.Money).FirstOrDefault();
            if (king != null)
                wheel["stealTarget"] = new JsonObject { ["uid"] = king.Uid, ["name"] = king.Name, ["money"] = king.Money, ["cur_pic"] = king.Head, ["fbpic"] = king.HeadUrl };
            return wheel;
        }

        // Gives the rewards and answers them as RewardDisplayInfo reads them: each property's new value and the "reward" list.
        public static JsonObject Reward(Player p, params (string Type, long Num)[] items)
        {
            var reply = new JsonObject();
            var list = new JsonArray();
            foreach (var item in items)
            {
                p.Add(item.Type, item.Num);
                reply[item.Type] = p.Get(item.Type);
                list.Add(new JsonObject { ["type"] = item.Type, ["num"] = item.Num });
            }
            reply["reward"] = list;
            return reply;
        }

        // report/* are kept in the world; report/active/ and report/task/ are answered as pb.CSCommonRsp.
        private object Report(Request r)
        {
            World.Reports.Add(r);
            if (r.Route == "report/token")
                r.Player.DeviceToken = r.Get("token");
            return r.Route == "report/active" || r.Route == "report/task" ? Proto(new pb.CSCommonRsp { ret = 0 }) : Ok();
        }

        // Binds a third-party account to the asking player, who is then owed the bind reward; 127605 if it is bound to another player.
        private object Bind(Request r)
        {
            if (r.Get("loginType") == "" || r.Get("siteuid") == "")
                return Fail((int)pb.CALVOTEC_ERR.E_GAME_BIND_FIELD_EMPTY, "bind fields empty");
            string account = r.Get("loginType") + ":" + r.Get("siteuid");
            int uid;
            bool bound = World.Accounts.TryGetValue(account, out uid);
            if (bound && uid != r.Player.Uid)
                return Fail((int)pb.CALVOTEC_ERR.E_GAME_BIND_HAD_BIND_USER, "account already bound");
            if (!bound)
            {
                World.Accounts[account] = r.Player.Uid;
                r.Player.BindRewardDue = true;
            }
            if (r.Get("name") != "")
                r.Player.Name = r.Get("name");
            return Ok();
        }

        private object SubmitFeedback(Request r)
        {
            string content = r.Get("content").Trim();
            if (content == "")
                return Fail((int)pb.CALVOTEC_ERR.E_FEEDBACK_CONTENT_EMPTY, "feedback empty");
            if (content.Length > MaxFeedbackLength)
                return Fail((int)pb.CALVOTEC_ERR.E_FEEDBACK_CONTENT_OVER_LEN, "feedback too long");
            World.Feedbacks.Add(new Feedback { Id = World.Feedbacks.Count + 1, Uid = r.Player.Uid, Content = content, Type = 0 });
            return Ok();
        }

        private object GiftCode(Request r)
        {
            string code = r.Get("code").Trim().ToUpperInvariant();
            (string Type, long Num)[] items;
            if (!World.GiftCodes.TryGetValue(code, out items))
                return Fail((int)pb.CALVOTEC_ERR.E_CODE_INVALID_CODE, "invalid code");
            if (!r.Player.UsedCodes.Add(code))
                return Fail((int)pb.CALVOTEC_ERR.E_CODE_HAD_REWARD, "code already used");
            // The tip names the reward in the words of the language bundle the server serves (PropName.*): "20,000 Coins, 10 Energy".
            string[] bundle = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "GameServer", "Language.txt"));
            string desc = string.Join(", ", items.Select(i => i.Num.ToString("N0", CultureInfo.InvariantCulture) + " " + bundle.First(l => l.StartsWith("PropName." + i.Type + " = ")).Split(" = ")[1]));
            return Ok(new JsonObject { ["rewardDesc"] = desc, ["data"] = Reward(r.Player, items) });
        }
    }
}
