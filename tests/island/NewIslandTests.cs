using System.Linq;
using GameServer;
using Xunit;

namespace Tests.Island
{
    // The last build of an island sends the player on to the next one.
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
            const string FirstPay = "UI_ActivityCenter/Switch/Outer/firstPay";
            Player me = W.Me;
            int island = me.Island;
            long patches = me.Get("pet4");
            RewardDetailData shared = Global.islandData.shareReward.GetRewardByIndex(0);
            // The first purchase's button shows from the second island to a player who never paid.
            Assert.True(_game.RunUntil(() => ActivityCenterUI.Instance != null && ActivityCenterUI.Instance.isInit, 30));
            Assert.Equal(island >= 2 && me.Paid == 0, _game.Find(FirstPay).activeSelf);
            IslandPlay.BuildTheLast(_game);
            Assert.True(_game.RunUntil(() => { _game.CloseStartPopups(); return UnityEngine.Object.FindObjectOfType<UIFindNewIsland>() != null; }, 30), IslandPlay.State());
            Assert.Equal(island + 1, me.Island);
            Assert.True(me.Buildings.All(lv => lv == 0));
            // The find pays the first pet's patches for its next level, which the game counts.
            Assert.True(me.Get("pet4") > patches);
            // Sharing the find gives what the panel showed.
            Assert.Equal((shared.propertyKey, shared.Num), me.ShareReward[0]);
            Assert.True(_game.RunUntil(() => { _game.CloseStartPopups(); return _game.Find("UINewIsland(Clone)/Confirm") != null && _game.Find("UINewIsland(Clone)/Confirm").activeInHierarchy; }, 20), IslandPlay.State());
            // Confirm tapped twice, 0.3 s apart: the second tap comes while the first holds input off, and reaches nothing.
            long money = me.Money, found = me.Get("pet4");
            _game.Click("UINewIsland(Clone)/Confirm");
            Program.Execute("wait 0.3");
            var said = new System.IO.StringWriter();
            System.IO.TextWriter output = System.Console.Out;
            System.Console.SetOut(said);
            Program.Execute("click UINewIsland(Clone)/Confirm");
            System.Console.SetOut(output);
            Assert.Contains("input off UINewIsland(Clone)/Confirm" + System.Environment.NewLine, said.ToString());
            Assert.True(_game.RunUntil(() => Global.islandData.islandId == island + 1, 60), IslandPlay.State());
            Assert.True(Global.islandData.buildings.All(lv => lv == 0));
            // The new island's curse begins at the next login, where the client learns it: till then both price it plain.
            Assert.Equal(Server.BuildPrice(me, 0, 0), Global.islandData.config.GetBuildingPrice(0, 0));
            Assert.Equal(me.Stars, Global.userData.stars);
            Assert.True(_game.RunUntil(() => { _game.CloseStartPopups(); return !Global.isFindingNewIsland; }, 30));
            // One move, paid once: the server's island and rewards are the find's (a guest shares nothing), and the device shows them.
            Assert.Equal(island + 1, me.Island);
            Assert.Equal((money, found), (me.Money, me.Get("pet4")));
            Assert.Equal(me.Money, Global.userData.Money.Value);
            Assert.Equal(me.Get("pet4"), Global.userData.GetUserPropertyData("pet4").Value);
            Assert.Equal(me.Paid == 0, _game.Find(FirstPay).activeSelf);
        }
    }
}
