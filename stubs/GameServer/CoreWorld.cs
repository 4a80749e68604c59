// Stand-in for the game's server: the player state and world lists the core routes keep (accounts, props, reports, feedback, gift codes, energy).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Player
    {
        public string SKey = Guid.NewGuid().ToString("N");
        public string Sex = "m";
        public int Head = 1;
        public string HeadUrl = "";
        public string DeviceToken = "";
        public long CreateTime = World.Now;
        public long LastLogin;
        public long EnergyAt = World.Now;
        public bool BindRewardDue;
        // 0: the forced novice guide is done; GuideMark has a bit (id - 1) for each finished GuideID (Novice 11, NoviceMainTask 12, SuperWheel 16).
        public int Guide;
        public long GuideMark = (1L << ((int)GuideID.Novice - 1)) | (1L << ((int)GuideID.NoviceMainTask - 1)) | (1L << ((int)GuideID.SuperWheel - 1));
        public int UnlockBits = (1 << Tables.Functions.Length) - 1;
        public float[] Hp = { 1, 1, 1, 1, 1 };
        public readonly Dictionary<string, long> Props = new Dictionary<string, long>();
        public readonly HashSet<string> UsedCodes = new HashSet<string>();

        public long Get(string prop)
        {
            switch (prop)
            {
                case "money": return Money;
                case "tili": return Energy;
                case "diamond": return Diamonds;
                case "shield": return Shields;
            }
            long value;
            return Props.TryGetValue(prop, out value) ? value : 0;
        }

        public void Add(string prop, long num)
        {
            switch (prop)
            {
                case "money": Money += num; break;
                case "tili": Energy += (int)num; break;
                case "diamond": Diamonds += (int)num; break;
                case "shield": Shields += (int)num; break;
                default: Props[prop] = Get(prop) + num; break;
            }
        }
    }

    public class Feedback
    {
        public int Id;
        public int Uid;
        public string Content;
        public int Type;
    }

    public partial class World
    {
        // "loginType:siteuid" -> uid of the player the account signs in to.
        public readonly Dictionary<string, int> Accounts = new Dictionary<string, int>();
        public readonly List<Request> Reports = new List<Request>();
        public readonly List<Feedback> Feedbacks = new List<Feedback>();
        public readonly Dictionary<string, (string Type, long Num)[]> GiftCodes = new Dictionary<string, (string, long)[]>
        {
            ["WELCOME"] = new[] { ("money", 20000L), ("tili", 10L) },
            ["ISLAND"] = new[] { ("diamond", 5L), ("heart", 1L) },
        };

        // The server's clock runs on the game's real time in the process it runs in (the start's or the tests'), so `wait` and
        // `pause` move it as they move the game.
        static readonly long StartedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        public static long Now { get { return StartedAt + (long)UnityEngine.Time.realtimeSinceStartup; } }

        // The server's day begins at midnight in the time zone it tells the client at login (NewDays counts the same), the machine's
        // unless set.
        public static int TimeZone = (int)TimeZoneInfo.Local.BaseUtcOffset.TotalHours;
        public static long DayOf(long time) { return (time + TimeZone * 3600L) / 86400; }
        public static long Today { get { return DayOf(Now); } }
        public static long Tomorrow { get { return (Today + 1) * 86400 - TimeZone * 3600L; } }

        // Energy comes back by Tables.EnergyRecover every Tables.EnergyTime seconds up to MaxEnergy; a spin should call this before spending.
        public void Recover(Player p)
        {
            long periods = (Now - p.EnergyAt) / Tables.EnergyTime;
            if (p.Energy >= p.MaxEnergy)
            {
                p.EnergyAt = Now;
            }
            else if (periods > 0)
            {
                p.Energy = (int)Math.Min(p.MaxEnergy, p.Energy + periods * Tables.EnergyRecover);
                p.EnergyAt += periods * Tables.EnergyTime;
            }
        }

        public int NextEnergy(Player p)
        {
            return p.Energy >= p.MaxEnergy ? 0 : (int)(p.EnergyAt + Tables.EnergyTime - Now);
        }
    }
}
