using System.Linq;
using GameServer;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Island
{
    // The side menu's build button opens the island upgrade panel; a click on a building there buys a level or repairs it.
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

        private void OpenPanel()
        {
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Upper/build/Info");
            Assert.True(_game.RunUntil(() => UIIslandUpgrade.Visible, 20), IslandPlay.State());
        }

        private void Build(int index)
        {
            _game.Click("UI_IslandUpgrade(Clone)/Item" + index);
            Assert.True(_game.RunUntil(() => !UIIslandUpgrade.IsRequesting, 10));
        }

        // The back key closes the panel.
        private void Close()
        {
            Assert.True(_game.RunUntil(() => GameStateMgr.Instance.InputEnabled.Value && !Global.Camera.AniMoving, 10), IslandPlay.State());
            Input.PressKey(KeyCode.Escape);
            Assert.True(_game.RunUntil(() => !UIIslandUpgrade.Visible, 5));
            IslandPlay.BackToWheel(_game);
        }

        private string Hud(string path)
        {
            return new string(_game.Find("UI_Main/" + path).GetComponent<Text>().text.Where(char.IsDigit).ToArray());
        }

        [Fact]
        public void BuildMenuBuysALevel()
        {
            OpenPanel();
            Player me = W.Me;
            int b = Enumerable.Range(0, Tables.BuildingNum).First(i => me.Buildings[i] < Tables.MaxLevel && me.Hp[i] >= 1);
            int level = me.Buildings[b], stars = me.Stars;
            long money = me.Money, price = Server.BuildPrice(me, b, level);
            Build(b);
            Assert.Equal(level + 1, me.Buildings[b]);
            Assert.Equal(money - price, me.Money);
            Assert.Equal(stars + 1, me.Stars);
            Assert.Equal(level + 1, Global.islandData.buildings[b]);
            Close();
            Assert.True(_game.RunUntil(() => Hud("moneyDisplay") == me.Money.ToString() && Hud("starsDisplay") == me.Stars.ToString(), 10));
        }

        // A building that another player's attack damaged shows a repair button over it on the island, whose tap repairs it for the
        // lost share of its level's price; the button goes.
        [Fact]
        public void TheIslandsRepairButtonMendsWhatAnotherPlayerDamaged()
        {
            Player me = W.Me, bruno = W.Find(10003);
            int shields = me.Shields, b = IslandPlay.Standing(_game);
            lock (W)
            {
                me.Shields = 0;
                bruno.WheelStatus = "fire";
                bruno.FireTarget = me.Uid;
            }
            // Bruno's attack, posted as his client would, damages the building.
            Tests.Raid.RaidJobTests.Post(_game, bruno, "userweapon/attack/", ("puid", me.Uid), ("id", b + 1), ("type", 0));
            lock (W)
                me.Shields = shields;
            Assert.Equal(0.5f, me.Hp[b]);
            IslandPlay.CloseNews(_game);
            IslandPlay.Settle(_game);
            long money = me.Money, price = Server.RepairPrice(me, b);
            IslandPlay.ToIsland(_game);
            string repair = "Island/canvas/RepairPanel(Clone)/Repair" + b;
            Assert.True(_game.RunUntil(() => _game.Find(repair) is var button && button != null && button.activeInHierarchy, 10), IslandPlay.State());
            _game.Click(repair);
            Assert.True(_game.RunUntil(() => me.Hp[b] >= 1 && !UIIslandUpgrade.IsRequesting, 10), IslandPlay.State());
            Assert.Equal(money - price, me.Money);
            Assert.Equal(me.Money, Global.userData.Money.Value);
            Assert.Equal(1f, Global.islandData.buildingHps[b]);
            Assert.True(_game.RunUntil(() => !_game.Find(repair).activeInHierarchy, 5));
            IslandPlay.BackToWheel(_game);
        }

        private string Cell(int building, int level)
        {
            return _game.Find("UI_IslandUpgrade(Clone)/Item" + building + (level > 1 ? "_" + level : "") + "/t").GetComponent<Text>().text;
        }

        private void Damage(int building, int level, float hp)
        {
            Player me = W.Me;
            lock (W)
            {
                me.Buildings[building] = level;
                me.Hp[building] = hp;
                Global.islandData.ParseBuildings(JsonMapper.ToObject(Server.Planet(me).ToJsonString()), false);
                Global.userData.Money.Value = me.Money;
            }
            EventCenter.Invoke("BuildUpdate", null);
        }

        // The panel has a cell a level: a damaged level-2 building (as the server's attack push tells it) shows its repair price on
        // its second cell and is repaired for the lost share of the level's price; then the third cell shows the next level's price.
        // A destroyed one (its level gone, as the attack leaves it) is raised by its first cell for that price on both sides. A buy the
        // server refuses (coins gone meanwhile) puts the level and the coins the panel took back.
        [Fact]
        public void EachLevelHasACellAndOnePriceRuleHolds()
        {
            Player me = W.Me;
            int before = me.Buildings[4];
            OpenPanel();
            Damage(4, 2, 0.5f);
            long money = me.Money, price = Server.RepairPrice(me, 4);
            Assert.Equal(Utils.FormatNum(price), Cell(4, 2));
            Build(4);
            Assert.Equal(1f, me.Hp[4]);
            Assert.Equal(2, me.Buildings[4]);
            Assert.Equal(money - price, me.Money);
            Assert.Equal(1f, Global.islandData.buildingHps[4]);
            Assert.Equal(0, Global.islandData.GetBuildingStatus(4));
            Assert.Equal(Utils.FormatNum(Server.BuildPrice(me, 4, 2)), Cell(4, 3));

            Damage(4, 0, 0);
            Assert.Equal(2, Global.islandData.GetBuildingStatus(4));
            money = me.Money;
            price = Server.BuildPrice(me, 4, 0);
            Assert.Equal(Utils.FormatNum(price), Cell(4, 1));
            Build(4);
            Assert.Equal(1, me.Buildings[4]);
            Assert.Equal(1f, me.Hp[4]);
            Assert.Equal(money - price, me.Money);
            Assert.Equal(me.Money, Global.userData.Money.Value);

            money = me.Money;
            lock (W)
                me.Money = 0;
            Build(4);
            Assert.Equal(1, me.Buildings[4]);
            Assert.Equal(1, Global.islandData.buildings[4]);
            Assert.Equal(money, Global.userData.Money.Value);
            lock (W)
                me.Money = money;
            Damage(4, before, 1);
            Close();
        }
    }
}
