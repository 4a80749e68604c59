// Stand-in for the game's server: the one small world it answers from.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Player
    {
        public int Uid;
        public string Name;
        public long Money;
        public int Energy;
        public int MaxEnergy = Tables.EnergyMax;
        public int Stars;
        public int Shields;
        public int Diamonds;
        public int Island = 1;
        public int[] Buildings = new int[Tables.BuildingNum];
        public List<int> Friends = new List<int>();
        public string MtKey = Guid.NewGuid().ToString("N");
    }

    public partial class World
    {
        // The server's chance (wheel segments, super wheel types, destiny, lottery...): seeded by the setting SEED, so a run repeats.
        public readonly Random Random = int.TryParse(Environment.GetEnvironmentVariable("SEED"), out int seed) ? new Random(seed) : new Random();
        public readonly List<Player> Players = new List<Player>();

        public World()
        {
            Players.Add(new Player { Uid = 10001, Name = "Player", Money = 50000, Energy = Tables.EnergyMax, Diamonds = 20 });
            string[] names = { "Anna", "Bruno", "Chen", "Dita" };
            for (int i = 0; i < names.Length; i++)
            {
                var other = new Player { Uid = 10002 + i, Name = names[i], Money = 200000 * (i + 1), Energy = Tables.EnergyMax, Stars = 10 * (i + 1), Shields = i % 2, Island = 1 + i };
                for (int b = 0; b < other.Buildings.Length; b++)
                    other.Buildings[b] = 1 + (i + b) % 3;
                Players.Add(other);
                Me.Friends.Add(other.Uid);
                other.Friends.Add(Me.Uid);
            }
        }

        public Player Me { get { return Players[0]; } }

        public Player Find(int uid)
        {
            return Players.FirstOrDefault(p => p.Uid == uid);
        }

        public IEnumerable<Player> Others(Player player)
        {
            return Players.Where(p => p != player);
        }
    }
}
