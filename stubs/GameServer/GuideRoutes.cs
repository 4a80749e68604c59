// Stand-in for the game's server: the guide routes (novice guide progress, guide marks, connect reward) and new accounts.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Player
    {
        public bool ConnectRewarded;
        // The wanted guide's bad guy, whom the attacks after tongji/guide offer until one hits him (-1: asked, none offered yet).
        public int WantedGuideTarget;
    }

    public partial class World
    {
        // An account the world has not seen: the first guest account signs in to the world's local player (this device's
        // guest, past the guide); any other is a new player at the novice guide's first step, and its main task, as the real server makes one.
        public Player NewAccount(Player asking, string loginType)
        {
            if (loginType == LoginType.Guest.ToString() && !Accounts.ContainsValue(asking.Uid))
                return asking;
            var p = new Player { Uid = Players.Max(o => o.Uid) + 1, Name = "Guest", Energy = Tables.EnergyMax, Guide = 1, GuideMark = 0, UnlockBits = 0, MainTask = -1 };
            Players.Add(p);
            return p;
        }
    }

    public partial class Server
    {
        public const int GuideFinalStep = 19, GuideBuildingStars = 25, ConnectReward = 10, WantedGuideEnergy = 20;

        partial void AddGuideRoutes()
        {
            Route("guide/process", GuideProcess);
            Route("guideMark/set", r =>
            {
                int pos = r.GetInt("pos");
                if (pos < 1 || pos > 63)
                    return Fail((int)pb.CALVOTEC_ERR.E_GUIDE_MARK_UPDATE_MARK, "bad guide mark");
                r.Player.GuideMark |= 1L << (pos - 1);
                return Ok();
            });
            Route("guideNew/conn", r =>
            {
                if (!ConnectRewardDue(r.Player))
                    return Fail((int)pb.CALVOTEC_ERR.E_CODE_HAD_REWARD, "no connect reward");
                r.Player.ConnectRewarded = true;
                return Ok(new JsonObject { ["data"] = Reward(r.Player, ("diamond", ConnectReward)) });
            });
            LoginParts.Add((p, reply) =>
            {
                reply["connectFbReward"] = ConnectRewardDue(p) ? 1 : 0;
                if (p.Guide > 0)
                    reply["guideInfo"] = GuideInfo(p);
                // The energy a new player spins from his login before the wanted guide asks for its attack (tongji/guide).
                if (!p.WantedGuided)
                    reply["wantGuide"] = new JsonObject { ["tili"] = WantedGuideEnergy };
            });
        }

        // Due once to a player a Facebook account (login type 1) signs in to.
        bool ConnectRewardDue(Player p)
        {
            return !p.ConnectRewarded && World.Accounts.Any(a => a.Value == p.Uid && a.Key.StartsWith(LoginType.Facebook + ":"));
        }

        // guide/process/: the novice guide's step reports; the last step (19) hands the island and purse the guide played
        // locally over to the server and ends the guide.
        private object GuideProcess(Request r)
        {
            Player p = r.Player;
            int step = r.GetInt("step");
            if (p.Guide == 0 || step < p.Guide || step > GuideFinalStep)
                return Fail((int)pb.CALVOTEC_ERR.E_GUIDE_PROCESS_SET_USER_STEP, "guide step " + step + " at " + p.Guide);
            if (step < GuideFinalStep)
            {
                p.Guide = step + r.GetInt("finish");
                return Ok();
            }
            foreach (string build in r.Get("build").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = build.Split('_');
                p.Buildings[int.Parse(parts[1]) - 1] = int.Parse(parts[2]);
            }
            p.Stars = p.Buildings.Sum() + (p.Island - 1) * GuideBuildingStars;
            long money;
            if (long.TryParse(r.Get("money"), out money))
                p.Money = money;
            p.Energy = r.GetInt("tili", p.Energy);
            p.Shields = Math.Min(Tables.MaxShield, r.GetInt("shield"));
            p.Head = r.GetInt("cur_pic", p.Head);
            if (r.Get("name") != "")
                p.Name = r.Get("name");
            p.Guide = 0;
            p.GuideMark |= 1L << ((int)GuideID.Novice - 1);
            return Ok(new JsonObject { ["data"] = new JsonObject { ["star"] = p.Stars, ["planet"] = Planet(p) } });
        }

        // The guide's raids are played on the world's players (GuideLocalData.CombineData merges them into the guide's
        // script): one attacks the player at step 8 and is the revenge row of the attacks at steps 10 and 13 (step 10's
        // revenge goes to his island), step 18 steals from three and names the richest as the cash king.
        JsonArray GuideInfo(Player p)
        {
            Player[] others = World.Others(p).Where(o => o.Guide == 0).OrderByDescending(o => o.Money).ToArray();
            Player attacker = others[8 % others.Length];
            var info = new JsonArray(new JsonObject { ["id"] = 8, ["d"] = new JsonObject { ["name"] = attacker.Name } });
            foreach (int id in new[] { 10, 13 })
            {
                Player t = others[id % others.Length];
                JsonObject fire = Target(t);
                JsonObject revenge = Target(attacker);
                fire["vip"] = 0;
                revenge["vip"] = 0;
                fire["revenge"] = new JsonObject { ["list"] = new JsonArray(revenge) };
                info.Add(new JsonObject
                {
                    ["id"] = id,
                    ["d"] = new JsonObject { ["fireTarget"] = fire, ["tili"] = p.Energy, ["uid"] = t.Uid },
                    ["userplanet_get"] = new JsonObject { ["planet"] = Planet(attacker) },
                });
            }
            Player[] rich = Enumerable.Range(0, 3).Select(i => others[i % others.Length]).ToArray();
            var stealInfo = new JsonArray(rich.Select(t => (JsonNode)new JsonObject { ["uid"] = t.Uid, ["name"] = t.Name, ["cur_pic"] = t.Head, ["fbpic"] = t.HeadUrl, ["money"] = t.Money / 10 }).ToArray());
            info.Add(new JsonObject
            {
                ["id"] = 18,
                ["d"] = new JsonObject { ["stealTarget"] = new JsonArray(rich.Select(t => (JsonNode)Target(t)).ToArray()) },
                ["userweapon_steal"] = new JsonObject { ["data"] = new JsonObject { ["nextTarget"] = Target(others[3 % others.Length]), ["stealInfo"] = stealInfo } },
            });
            return info;
        }
    }
}
