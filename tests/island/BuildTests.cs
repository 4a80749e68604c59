using System.Linq;
using GameServer;
using LitJson;
using Xunit;

namespace Tests.Island
{
    // Job 19: the build menu opens the island upgrade panel; a building bought there spends coins and raises its level and the stars.
    [Collection("game")]
    public class BuildTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public BuildTests(GameFixture game)
        {
            _game = game;
            IslandPlay.Ready(game);
        }

        private UIIslandUpgrade OpenPanel()
        {
            if (!UIIslandUpgrade.Visible)
                CoroutineProxy.Start(new MenuBuildData(true).OnClick());
            Assert.True(IslandPlay.RunUntil(_game, () => UIIslandUpgrade.Visible, 20));
            return UnityEngine.Object.FindObjectOfType<UIIslandUpgrade>();
        }

        private void Click(UIIslandUpgrade panel, int index)
        {
            panel.OnBuildClick(index);
            Assert.True(IslandPlay.RunUntil(_game, () => !UIIslandUpgrade.IsRequesting, 10));
        }

        // The island as the server has it, parsed into the game's own island data (as a server push would).
        private void SyncIsland()
        {
            lock (W)
                Global.islandData.ParseBuildings(JsonMapper.ToObject(Server.Planet(W.Me).ToJsonString()), false);
            Global.userData.Money.Value = W.Me.Money;
        }

        [Fact]
        public void BuildMenuBuysALevel()
        {
            UIIslandUpgrade panel = OpenPanel();
            Player me = W.Me;
            int b = Enumerable.Range(0, 5).First(i => me.Buildings[i] < Tables.MaxLevel && me.Hp[i] >= 1);
            int level = me.Buildings[b], stars = me.Stars;
            long money = me.Money, price = Server.BuildPrice(me, b, level);
            Click(panel, b);
            Assert.Equal(level + 1, me.Buildings[b]);
            Assert.Equal(money - price, me.Money);
            Assert.Equal(stars + 1, me.Stars);
            Assert.Equal(level + 1, Global.islandData.buildings[b]);
            Assert.Equal(me.Money, Global.userData.Money.Value);
            Assert.Equal(me.Stars, Global.userData.stars);
            UIIslandUpgrade.Hide();
        }

        // A damaged building is repaired for its lost share of the level's price; a buy the server refuses (coins gone meanwhile)
        // puts the level and the coins the panel took back.
        [Fact]
        public void RepairPaysTheLostShareAndARefusedBuyIsUndone()
        {
            UIIslandUpgrade panel = OpenPanel();
            Player me = W.Me;
            lock (W)
            {
                me.Buildings[4] = 2;
                me.Hp[4] = 0.5f;
            }
            SyncIsland();
            long money = me.Money, price = Server.RepairPrice(me, 4);
            Click(panel, 4);
            Assert.Equal(1f, me.Hp[4]);
            Assert.Equal(2, me.Buildings[4]);
            Assert.Equal(money - price, me.Money);
            Assert.Equal(1f, Global.islandData.buildingHps[4]);
            Assert.Equal(0, Global.islandData.GetBuildingStatus(4));

            money = me.Money;
            lock (W)
                me.Money = 0;
            Click(panel, 4);
            Assert.Equal(2, me.Buildings[4]);
            Assert.Equal(2, Global.islandData.buildings[4]);
            Assert.Equal(money, Global.userData.Money.Value);
            lock (W)
                me.Money = money;
            UIIslandUpgrade.Hide();
        }
    }
}
