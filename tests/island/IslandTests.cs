using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using LitJson;
using Xunit;

namespace Tests.Island
{
    // Jobs 21-24: the map, visiting a friend's island, the island curse and the bankruptcy rescue.
    [Collection("game")]
    public class IslandTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public IslandTests(GameFixture game)
        {
            _game = game;
            IslandPlay.Ready(game);
        }

        private static JsonData Json(JsonNode node)
        {
            return JsonMapper.ToObject(node.ToJsonString());
        }

        private void CameraTo(CameraStatus status)
        {
            IslandPlay.CameraTo(_game, status);
        }

        [Fact]
        public void MapEntranceShowsFriendsOnTheirIslands()
        {
            CameraTo(CameraStatus.Island);
            _game.Click("UI_Island(Clone)/Right/MapAerialEntrance");
            MapDataManager map = CSharpSingleton<MapDataManager>.Instance;
            Assert.True(IslandPlay.RunUntil(_game, map.IsShipDataGot, 30));
            foreach (Player friend in W.Me.Friends.Select(W.Find))
                Assert.Contains(map.GetFriendData(friend.Island), f => f.uid == friend.Uid && f.star == friend.Stars);
            CoroutineProxy.Start(UIMapAerialView.GoBackAndDestroy());
            IslandPlay.RunUntil(_game, () => UnityEngine.Object.FindObjectOfType<UIMapAerialView>() == null, 10);
        }

        [Fact]
        public void CheckIslandShowsTheFriendsBuildings()
        {
            Player friend = W.Find(W.Me.Friends[1]);
            IslandData seen = null;
            UnityEngine.Events.UnityAction<object> back = d => seen = d as IslandData;
            EventCenter.AddListener("FriendIslandDataBack", back);
            UICheckIsland.CheckIsland(new CheckIslandInfo(friend.Uid, friend.Name, "", false, 1));
            Assert.True(IslandPlay.RunUntil(_game, () => seen != null, 30), IslandPlay.State());
            EventCenter.RemoveListener("FriendIslandDataBack", back);
            Assert.Equal(friend.Uid, seen.uid);
            Assert.Equal(friend.Island, seen.islandId);
            Assert.Equal(friend.Buildings, seen.buildings);
            Assert.True(IslandPlay.RunUntil(_game, () => Global.Camera.Status == CameraStatus.Friend, 20), IslandPlay.State());
            UnityEngine.Object.FindObjectOfType<UICheckIsland>().OnBtnCloseClick();
            Assert.True(IslandPlay.RunUntil(_game, () => GameStateMgr.Instance.InputEnabled.Value && Global.Camera.Status != CameraStatus.Friend, 20), IslandPlay.State());
            CameraTo(CameraStatus.Play);
        }

        // The medal of an island finished under its curse, as the curse panel's button takes it.
        [Fact]
        public void FinishedCursedIslandGivesItsMedal()
        {
            Player me = W.Me;
            long money;
            var login = new JsonObject();
            lock (W)
            {
                me.Curses[me.Island] = new IslandCurse { Start = World.Now - 2 * Server.CurseDay - 60, Status = (int)RewardStatus.CanGet, Light = 3 };
                Server.IslandLogin(me, login);
                money = me.Money;
            }
            IslandCurseMgr curse = MonoSingleton<IslandCurseMgr>.Instance;
            curse.ParseData(Json(login["curse"]));
            Assert.True(curse.IsBeCursed());
            Assert.Equal(3, curse.CurrentLevel);
            CoroutineProxy.Start(curse.GetReward());
            Assert.True(IslandPlay.RunUntil(_game, () => curse.Status == RewardStatus.HasGot, 10));
            Assert.Equal(3, curse.CompleteLevel);
            Assert.Equal((int)RewardStatus.HasGot, me.Curses[me.Island].Status);
            Assert.Equal(money + Tables.Price(me.Island, 0, 0) * 3, me.Money);
            Assert.False(curse.IsBeCursed());
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIIslandCurseReward);
        }

        // The client reckons the curse level down a level a day as the server does, and prices the island by its rate.
        [Fact]
        public void CurseFadesByTheDayAndRaisesPrices()
        {
            Player me = W.Me;
            var login = new JsonObject();
            lock (W)
            {
                me.Curses[me.Island] = new IslandCurse { Start = World.Now - Server.CurseDay - 60 };
                Server.IslandLogin(me, login);
                me.Curses[me.Island].Start -= Server.CurseDay;
            }
            Assert.Equal(4, login["curse"]["curCurseLv"].GetValue<int>());
            login["curse"]["curDownTime"] = login["curse"]["curDownTime"].GetValue<long>() - Server.CurseDay;
            IslandCurseMgr curse = MonoSingleton<IslandCurseMgr>.Instance;
            curse.ParseData(Json(login["curse"]));
            Assert.True(curse.TotalLeftSecond > 0);
            Assert.Equal(3, curse.CurrentLevel);
            Assert.Equal(Server.CurseLevel(me, me.Island), curse.CurrentLevel);
            Assert.Equal(Server.BuildPrice(me, 2, 1), Global.islandData.config.GetBuildingPrice(2, 1));
            Assert.True(Server.BuildPrice(me, 2, 1) > Tables.Price(me.Island, 2, 1));
            lock (W)
                me.Curses[me.Island].Status = (int)RewardStatus.HasGot;
            curse.ClearDataAndStatus();
            Assert.Equal(Tables.Price(me.Island, 2, 1), Global.islandData.config.GetBuildingPrice(2, 1));
        }

        // A broke player with broken buildings is owed a rescue: on the island the NPC mends them; no rescue is due twice.
        [Fact]
        public void BankruptPlayerGetsBrokenBuildingsMended()
        {
            Player me = W.Me;
            long money = me.Money;
            var login = new JsonObject();
            lock (W)
            {
                me.Money = 0;
                me.Buildings[1] = System.Math.Max(1, me.Buildings[1]);
                me.Hp[1] = 0.3f;
                Server.IslandLogin(me, login);
            }
            Global.islandData.ParseBuildings(Json(Server.Planet(me)), false);
            Assert.Equal(1, login["bkLevel"].GetValue<int>());
            CameraTo(CameraStatus.Play);
            BrokeProtect.Init(Json(login));
            IslandPlay.RunUntil(_game, () => false, 2);
            CameraTo(CameraStatus.Island);
            Assert.True(IslandPlay.RunUntil(_game, () => me.Hp[1] >= 1, 20), IslandPlay.State());
            Assert.True(IslandPlay.RunUntil(_game, () => Global.islandData.buildingHps[1] >= 1, 5));
            lock (W)
            {
                var again = new JsonObject();
                Server.IslandLogin(me, again);
                Assert.False(again.ContainsKey("bkLevel"));
                me.Money = money;
            }
            // The rescue's show needs the handbook page art, which is not shipped (ResetRole fails): its hold on the game ends as
            // its last animation event (OnEffectFinish) ends it.
            _game.Run(2);
            GameStateMgr.Instance.InputEnabled.SetValue(true, GameStateChannel.BrokeProtect);
            GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.BrokeProtect);
            CameraTo(CameraStatus.Play);
        }
    }
}
