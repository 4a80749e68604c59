// Stand-in for the game's server: the raid state of players and world (raids suffered, wanted orders, shields, fun props, slingshot, dungeon, carnival).
using System.Collections.Generic;

namespace GameServer
{
    // Someone who attacked ("attack") or stole from ("steal") a player.
    public class Raid
    {
        public int Uid;
        public string Type;
        public long Money;
        public long Time;
    }

    public class Dungeon
    {
        public string Id;
        public int Owner;
        public int Hp, RemainHp;
        public long Until;
        public readonly Dictionary<int, int> Damage = new Dictionary<int, int>();
        public readonly HashSet<int> Rewarded = new HashSet<int>();
    }

    public class Bomb
    {
        public ulong Id;
        public int Attacker;
        public long Until;
        public int RightLine;
        // line -> uid of the friend who cut it
        public readonly Dictionary<int, int> Cut = new Dictionary<int, int>();
        public int Status = 3;
    }

    public class Carnival
    {
        // Its kind, "boom" or "gainCoin" (collect coins): the operator's schedule, here the CARNIVAL setting.
        public string Id = "1", Type = System.Environment.GetEnvironmentVariable("CARNIVAL") ?? "boom";
        public long Start, End;
        // The islands a player must have lit to play it (0: open to all).
        public int Planet;
    }

    public partial class Player
    {
        public readonly List<Raid> Raids = new List<Raid>();
        // 1-based building ids under a mini shield, and the mini shields put in today.
        public readonly List<int> MiniProtected = new List<int>();
        public int MiniUsed;
        public long MiniDay;
        // Fun props in use: times left and when they run out; the friend this player guards with his umbrella.
        public int MercyTimes, PoliceTimes;
        public long MercyUntil, PoliceUntil;
        public int Protecting;
        public long ProtectUntil;
        public long SosDay = -1;
        public readonly HashSet<int> SosFrom = new HashSet<int>();
        // A wanted order on this player: who placed it, until when, and whether it was carried out.
        public int WantedBy;
        public long WantedUntil;
        public bool WantedDone;
        public bool WantedGuided;
        // Slingshot: the twelve gift boxes on the windbell, the dragon and the super box, picture pieces 1-6.
        public readonly bool[] Boxes = new bool[12];
        public long BoxesEmptyAt;
        public bool Dragon;
        public int SuperBox;
        public readonly int[] SlingshotPics = new int[6];
        public readonly Dictionary<int, int> Sent = new Dictionary<int, int>();
        public int SlingshotTarget;
        // Slingshot news, typed as the client's AngryBirdMsgType: a friend's shot at a box (GiftSteal) or a piece he sent (Send).
        public readonly List<(int Uid, int Id, long Time, int Type)> Slingshots = new List<(int, int, long, int)>();
        // Dungeon: the boss this player summoned, the ones he fights in, his daily free summons, the day his shells and summon were last given.
        public Dungeon Dungeon;
        public int FreeSummons = 1;
        public bool DungeonGuided;
        public long DungeonDay;
        // Carnival: bombs on this player's buildings (1-based), guide done, exchanges made per id.
        public readonly Dictionary<int, Bomb> Bombs = new Dictionary<int, Bomb>();
        public bool BoomGuided;
        public readonly Dictionary<int, int> Exchanged = new Dictionary<int, int>();
    }

    public partial class World
    {
        public readonly Dictionary<string, Dungeon> Dungeons = new Dictionary<string, Dungeon>();
        public Carnival Carnival;
        public ulong NextBomb = 1;
    }
}
