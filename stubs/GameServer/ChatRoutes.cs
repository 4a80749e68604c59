// Stand-in for the game's server: the message center (messages and mails), the horn prop and the notice board.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using pb;

namespace GameServer
{
    public class Mail
    {
        public int Id;
        public string Title, SubTitle, Content;
        public long Time, Expire;
        public bool Read, Rewarded;
        public (string Type, long Num)[] Rewards = new (string, long)[0];
    }

    // A message center entry; Rewards (or an Ask) make it one the player handles, after which it is gone.
    public class CenterMessage
    {
        public int Id;
        public MessageDataType Type;
        public int From;
        public long Time;
        public byte[] Spec;
        public (string Type, long Num)[] Rewards;
        // The name of who put the wanted order an attack message speaks of.
        public string TName;

        public bool Handled { get { return Rewards != null || Type == MessageDataType.Ask; } }
    }

    public class Notice
    {
        public string Title, Desc, Img;
    }

    // A news window the game shows at its start (pb.IslandNewsConfig): for one version of the game, between two times, its pages
    // (one a day, "\n/n\n" between a page's paragraphs).
    public class News
    {
        public string Version, Img;
        public long Start, End;
        public string[] Pages;
    }

    public partial class Player
    {
        public readonly List<Mail> Mails = new List<Mail>();
        public readonly List<CenterMessage> CenterMessages = new List<CenterMessage>();
        public bool Welcomed;
        public long SpeakBanUntil;
        public string SpeakBanReason = "";
        public int InviteRewardDay, InviteRewardTimes;
    }

    public partial class World
    {
        public int NextMessageId = 1;
        // The operator's notices: the notice board the game shows after login (UINoticeBoard), kept until he takes a notice down,
        // and the news windows (IslandNews config) shown before it.
        public readonly List<Notice> Notices = new List<Notice>();
        public readonly List<News> News = new List<News>();
    }

    public partial class Server
    {
        public const int StartSpeakers = 3, MaxCenterMessages = 50, MailLife = 30 * 86400, InviteRewardLimit = 10;
        public static readonly (string Type, long Num)[] WelcomeGift = { ("money", 10000), ("speaker", 2) };

        partial void AddChatRoutes()
        {
            LoginParts.Add(Welcome);
            Texts["Horn.Guide0"] = "Tap here to chat with players all over the world";
            Texts["UI.HeadOption.chat"] = "Chat";
            Texts["union.sign.chat.msg"] = "I signed in for our union today!";
            Texts["UnionGroup.extra.msg.dungeonhelp"] = "Tap to help in the dungeon";
            Texts["FB.quiet.WantedSend.tittle0"] = "Wanted!";
            Texts["FB.quiet.WantedSend.desc0"] = "I put a wanted order on a bad guy. Come and catch him!";
            Route("props/use", UseProp);
            Route("msgcenter/get", r => Proto(CenterList(r.Player)));
            Route("msgcenter/changeStatus", ChangeMailStatus);
            Route("msgcenter/reward", CenterReward);
            Route("msgcenter/report", r =>
            {
                CenterMessage ask = r.Player.CenterMessages.FirstOrDefault(m => m.Id == r.GetInt("id") && m.Type == MessageDataType.Ask);
                if (ask == null)
                    return Fail((int)CALVOTEC_ERR.E_MAIL_MSG_NOT_EXIST, "no such message");
                r.Player.CenterMessages.Remove(ask);
                return Ok();
            });
            Route("userinvite/eachReward", InviteReward);
            // The server started with the setting NOTICES=1 has its operator's notices posted: this version's news and a maintenance notice.
            if (Environment.GetEnvironmentVariable("NOTICES") == "1")
            {
                World.News.Add(new News
                {
                    Version = "1.0.0", Img = "news.png", Start = World.Now - 86400, End = World.Now + 30 * 86400,
                    Pages = new[] { "Welcome to the islands!\n/n\nSpin the wheel, build your island and visit your friends.", "Chat with the world: every line there costs a horn." },
                });
                World.Notices.Add(new Notice { Title = "Server maintenance", Desc = "The islands rest on Monday from 2:00 to 3:00 (UTC) for maintenance.", Img = "maintenance.png" });
            }
            Configs[ConfigKeys.IslandNewsConfig] = () =>
            {
                var news = new IslandNewsConfigAry();
                foreach (News n in World.News)
                {
                    var config = new IslandNewsConfig { version = n.Version, img = n.Img, startTime = (uint)n.Start, endTime = (uint)n.End };
                    config.msg.AddRange(n.Pages.Select(page => new IslandNewsMsg { lang = "English", desc = page, image = n.Img }));
                    news.ary.Add(config);
                }
                return news;
            };
            Route("notice/get", r => Ok(new JsonObject { ["list"] = new JsonArray(World.Notices.Select(n => (JsonNode)new JsonObject { ["title"] = n.Title, ["desc"] = n.Desc, ["img"] = n.Img }).ToArray()) }));
        }

        // A player's first login brings his first horns and the welcome mail.
        private void Welcome(Player p, JsonObject reply)
        {
            if (p.Welcomed)
                return;
            p.Welcomed = true;
            p.Add("speaker", StartSpeakers);
            ((JsonObject)reply["props"])["speaker"] = p.Get("speaker");
            SendMail(p, "Welcome", "A gift for the start", "Here is a gift to start your island.", WelcomeGift);
        }

        // Puts a mail in the player's box and tells him (NewMessage 800) if he is online.
        public Mail SendMail(Player to, string title, string subTitle, string content, params (string Type, long Num)[] rewards)
        {
            var mail = new Mail { Id = World.NextMessageId++, Title = title, SubTitle = subTitle, Content = content, Time = World.Now, Expire = World.Now + MailLife, Rewards = rewards };
            to.Mails.Add(mail);
            Push(to, new JsonObject { ["msgType"] = "NewMessage", ["userMsgType"] = 800 });
            return mail;
        }

        // Records in the player's message center what happened to him (spec: the type's pb.MessageCenterMessageItem* detail);
        // one he has to handle is announced by NewMessage with its type.
        public CenterMessage AddMessage(Player to, MessageDataType type, Player from, object spec = null, (string Type, long Num)[] rewards = null)
        {
            var msg = new CenterMessage { Id = World.NextMessageId++, Type = type, From = from != null ? from.Uid : 0, Time = World.Now, Spec = spec != null ? Proto(spec) : null, Rewards = rewards };
            to.CenterMessages.Add(msg);
            if (to.CenterMessages.Count > MaxCenterMessages)
                to.CenterMessages.Remove(to.CenterMessages.First(m => !m.Handled));
            if (msg.Handled)
                Push(to, new JsonObject { ["msgType"] = "NewMessage", ["userMsgType"] = (int)type });
            return msg;
        }

        // What a raid did to its target, in his message center (the raid routes call these). tj: he may put a wanted order on the raider.
        static uint MayWant(Player raider)
        {
            return raider.WantedUntil > World.Now && !raider.WantedDone ? 0u : 1u;
        }

        // An attack (type 1 revenge, 3 on a wanted player, else from the wheel) that the building's shield took, damaged or destroyed it.
        public void AttackMessage(Player to, Player from, string result, int building, int type)
        {
            MessageDataType kind = result == "defense" ? MessageDataType.AttackDefense : result == "damage" ? MessageDataType.AttackDamage : MessageDataType.AttackDestroy;
            Player wanter = type == 3 ? World.Find(to.WantedBy) : null;
            var spec = new MessageCenterMessageItemAttackCommon { buildingId = (uint)building, tj = MayWant(from), attackSrc = type == 1 ? 1u : type == 3 ? 3u : 2u, attackerWanted = wanter == from ? 1u : 0u };
            AddMessage(to, kind, from, spec).TName = wanter != null ? wanter.Name : null;
        }

        // A steal; what his police caught back is a message of its own.
        public void StealMessage(Player to, Player from, long stolen, long caught)
        {
            AddMessage(to, MessageDataType.Steal, from, new MessageCenterMessageItemSteal { stealMoney = stolen, tj = MayWant(from) });
            if (caught > 0)
                AddMessage(to, MessageDataType.PoliceProp, from, new MessageCenterMessageItemPoliceProp { money = caught });
        }

        // Props used on the player: a wanted order on him, a friend's umbrella over his island, the mercy money an attacker took instead.
        public void WantedMessage(Player to, Player from)
        {
            AddMessage(to, MessageDataType.WantedByOthers, from, new MessageCenterMessageItemWantedByOthers { tj = 0 });
        }

        public void ProtectMessage(Player to, Player from)
        {
            AddMessage(to, MessageDataType.ProtectProp, from, new MessageCenterMessageItemProtectProp { subType = 1 });
        }

        public void MercyMessage(Player to, Player from, long money)
        {
            AddMessage(to, MessageDataType.MercyProp, from, new MessageCenterMessageItemMercyProp { money = money });
        }

        // Uses one of the player's props (the chat's horn: type "speaker"); a player banned from speaking gets 126050.
        private object UseProp(Request r)
        {
            string type = r.Get("type");
            if (type == "speaker" && r.Player.SpeakBanUntil > World.Now)
                return new JsonObject { ["ret"] = (int)CALVOTEC_ERR.E_PROPS_USE_BANNER, ["BanSpeakReason"] = r.Player.SpeakBanReason };
            if (r.Player.Get(type) <= 0)
                return Fail((int)CALVOTEC_ERR.E_UPDATE_USER_PROPERTY, "no " + type + " left");
            r.Player.Add(type, -1);
            return Ok(new JsonObject { [type] = r.Player.Get(type) });
        }

        static CommonRewardItem[] RewardItems((string Type, long Num)[] rewards)
        {
            return rewards.Select(x => new CommonRewardItem { type = x.Type, num = x.Num }).ToArray();
        }

        // Messages newest first with their sender as he is now; mails not yet expired, time and expire as the client reads them,
        // a mail's rewards only while they are still to be taken.
        private MessageCenterRsp CenterList(Player p)
        {
            long now = World.Now;
            // His bombs that ran out go off first.
            p.Bombs.Keys.ToList().ForEach(b => LiveBomb(p, b));
            var rsp = new MessageCenterRsp { ret = 0, serverTime = (uint)now };
            foreach (CenterMessage m in Enumerable.Reverse(p.CenterMessages))
            {
                var item = new MessageCenterMessageItem { type = (uint)m.Type, time = (uint)m.Time, id = m.Id, uid = (uint)m.From, isReward = m.Rewards != null ? 1 : 0, specData = m.Spec, tName = m.TName };
                Player from = World.Find(m.From);
                if (from != null)
                {
                    item.name = from.Name;
                    item.sex = from.Sex == "m" ? 1u : 2u;
                    item.star = (uint)from.Stars;
                    item.curPic = (uint)from.Head;
                    item.fbPic = from.HeadUrl;
                    item.friSrc = p.Friends.Contains(from.Uid) ? 1u : 0u;
                }
                rsp.messageList.Add(item);
            }
            foreach (Mail mail in p.Mails.Where(x => x.Expire > now))
            {
                var item = new MessageCenterMailItem { id = (uint)mail.Id, time = (uint)mail.Time, status = mail.Read ? 1u : 0u, isReward = mail.Rewarded ? 1u : 0u, expire = (uint)(mail.Expire - now), mainTitle = mail.Title, subTitle = mail.SubTitle, content = mail.Content };
                if (mail.Rewards.Length > 0 && !mail.Rewarded)
                {
                    item.reward = new MessageCenterMailItemReward();
                    item.reward.reward.AddRange(RewardItems(mail.Rewards));
                }
                rsp.mailList.Add(item);
            }
            return rsp;
        }

        // type=change: the listed mails (msgid "1,2") are read; type=delMail: the mail is deleted.
        private object ChangeMailStatus(Request r)
        {
            var ids = r.Get("msgid").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => int.TryParse(s, out int id) ? id : 0).ToList();
            List<Mail> mails = r.Player.Mails.Where(m => ids.Contains(m.Id)).ToList();
            if (ids.Count == 0 || mails.Count < ids.Count)
                return Fail((int)CALVOTEC_ERR.E_MAIL_DEL_ARGS, "no such mail");
            switch (r.Get("type"))
            {
                case "change":
                    mails.ForEach(m => m.Read = true);
                    return Ok();
                case "delMail":
                    mails.ForEach(m => r.Player.Mails.Remove(m));
                    return Ok();
            }
            return Fail((int)CALVOTEC_ERR.E_MAIL_MSG_UPDATE, "unknown status");
        }

        // id: a message or a mail with rewards; isAll=1: every listed mail, the rewards of each in the data array.
        private object CenterReward(Request r)
        {
            Player p = r.Player;
            if (r.GetInt("isAll") == 1)
            {
                var all = new JsonArray();
                foreach (string id in r.Get("id").Split(','))
                {
                    Mail mail = p.Mails.FirstOrDefault(m => m.Id.ToString() == id);
                    if (mail != null && MailRewardError(mail) == 0)
                        all.Add(RewardMail(p, mail));
                }
                return all.Count > 0 ? Ok(new JsonObject { ["data"] = all }) : Fail((int)CALVOTEC_ERR.E_MSG_CENTER_REWARD_DATA_EMPTY, "nothing to take");
            }
            int wanted = r.GetInt("id");
            Mail one = p.Mails.FirstOrDefault(m => m.Id == wanted);
            if (one != null)
            {
                int error = MailRewardError(one);
                return error != 0 ? Fail(error, "mail reward refused") : Ok(new JsonObject { ["data"] = RewardMail(p, one) });
            }
            CenterMessage msg = p.CenterMessages.FirstOrDefault(m => m.Id == wanted);
            if (msg == null)
                return Fail((int)CALVOTEC_ERR.E_MAIL_MSG_NOT_EXIST, "no such message");
            if (msg.Rewards == null)
                return Fail((int)CALVOTEC_ERR.E_MSG_CENTER_REWARD_TYPE, "message has no reward");
            p.CenterMessages.Remove(msg);
            return Ok(new JsonObject { ["data"] = Reward(p, msg.Rewards) });
        }

        int MailRewardError(Mail mail)
        {
            if (mail.Rewards.Length == 0)
                return (int)CALVOTEC_ERR.E_MSG_CENTER_REWARD_DATA_EMPTY;
            if (mail.Rewarded)
                return (int)CALVOTEC_ERR.E_MSG_CENTER_REWARD_HAD_DONE;
            return mail.Expire <= World.Now ? (int)CALVOTEC_ERR.E_MSG_CENTER_REWARD_MAIL_EXPIRE : 0;
        }

        static JsonObject RewardMail(Player p, Mail mail)
        {
            mail.Rewarded = mail.Read = true;
            return Reward(p, mail.Rewards);
        }

        // The reward for a friend who came by the player's invite (his InviteReward message), InviteRewardLimit a day.
        private object InviteReward(Request r)
        {
            Player p = r.Player;
            CenterMessage msg = p.CenterMessages.FirstOrDefault(m => m.Type == MessageDataType.InviteReward && m.From.ToString() == r.Get("fuid"));
            if (msg == null)
                return Fail((int)CALVOTEC_ERR.E_INVITE_FRIEND_EMPTY, "no invite reward from " + r.Get("fuid"));
            int today = (int)World.Today;
            if (p.InviteRewardDay != today)
            {
                p.InviteRewardDay = today;
                p.InviteRewardTimes = 0;
            }
            if (p.InviteRewardTimes >= InviteRewardLimit)
                return Fail((int)CALVOTEC_ERR.E_INVITE_ACTION_OVER_LIMIT_OR_FINISHED, "invite rewards used up today");
            p.InviteRewardTimes++;
            p.CenterMessages.Remove(msg);
            return Ok(new JsonObject { ["data"] = Reward(p, msg.Rewards ?? new (string, long)[0]), ["rewardTimes"] = p.InviteRewardTimes, ["rewardLimit"] = InviteRewardLimit });
        }
    }
}
