using System.Linq;
using GameServer;
using LitJson;
using Xunit;

namespace Tests.Island
{
    // Job 20: the last build of an island sends the player on to the next one.
    [Collection("game")]
    public class NewIslandTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public NewIslandTests(GameFixture game)
        {
            _game = game;
            IslandPlay.Ready(game);
        }

        [Fact]
        public void LastBuildSailsToTheNextIsland()
        {
            Player me = W.Me;
            int island = me.Island;
            lock (W)
            {
                for (int b = 0; b < Tables.BuildingNum; b++)
                {
                    me.Buildings[b] = b == 0 ? Tables.MaxLevel - 1 : Tables.MaxLevel;
                    me.Hp[b] = 1;
                }
                me.Money += Server.BuildPrice(me, 0, Tables.MaxLevel - 1);
            }
            Global.islandData.ParseBuildings(JsonMapper.ToObject(Server.Planet(me).ToJsonString()), false);
            Global.userData.Money.Value = me.Money;
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Upper/build/Info");
            Assert.True(_game.RunUntil(() => UIIslandUpgrade.Visible, 20));
            _game.Click("UI_IslandUpgrade(Clone)/Item0");
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIFindNewIsland>() != null, 30), IslandPlay.State());
            Assert.Equal(island + 1, me.Island);
            Assert.True(me.Buildings.All(lv => lv == 0));
            Assert.True(_game.RunUntil(() => _game.Find("UINewIsland(Clone)/Confirm") != null && _game.Find("UINewIsland(Clone)/Confirm").activeInHierarchy, 20), IslandPlay.State());
            _game.Click("UINewIsland(Clone)/Confirm");
            Assert.True(_game.RunUntil(() => Global.islandData.islandId == island + 1, 60), IslandPlay.State());
            Assert.True(Global.islandData.buildings.All(lv => lv == 0));
            Assert.Equal(me.Stars, Global.userData.stars);
            Assert.True(_game.RunUntil(() => !Global.isFindingNewIsland, 30));
        }
    }
}
