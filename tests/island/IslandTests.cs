using System;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using LitJson;
using Xunit;

namespace Tests.Island
{
    // The map, visiting a friend's island, the island curse and the bankruptcy rescue.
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

        [Fact]
        public void MapEntranceShowsFriendsOnTheirIslands()
        {
            IslandPlay.ToIsland(_game);
            _game.Click("UI_Island(Clone)/Right/MapAerialEntrance");
            MapDataManager map = CSharpSingleton<MapDataManager>.Instance;
            Assert.True(_game.RunUntil(() => map.IsShipDataGot() && Global.Camera.Status == CameraStatus.DisableCamera, 30), IslandPlay.State());
            foreach (Player friend in W.Me.Friends.Select(W.Find))
                Assert.Contains(map.GetFriendData(friend.Island), f => f.uid == friend.Uid && f.star == friend.Stars);
            // Each sea's islands, named; a head over each other island of the player's sea where friends are.
            const string Islands = "UIMapAerialView(Clone)/_objIslandIconsRoot/IslandGroup#";
            Assert.True(_game.RunUntil(() => _game.Find(Islands + "2/_sceneName") != null, 10));
            Assert.Equal("Sea 2", _game.Find(Islands + "2/_sceneName").GetComponent<UnityEngine.UI.Text>().text);
            for (int island = 1; island <= Tables.IslandsPerScene; island++)
                Assert.Equal("Island " + island, _game.Find(Islands + "1/Island" + island + "/_textName").GetComponent<UnityEngine.UI.Text>().text);
            int heads = W.Me.Friends.Select(W.Find).Select(f => f.Island).Where(i => i != W.Me.Island && i <= Tables.IslandsPerScene).Distinct().Count();
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectsOfType<UIMapAerialViewFriendHead>().Count(h => h.gameObject.activeInHierarchy) == heads, 10));
            _game.Click("UIMapAerialView(Clone)/_buttonGoBack");
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIMapAerialView>() == null, 10));
            IslandPlay.BackToWheel(_game);
        }

        // A friend's head in the friends panel offers his island; its check button shows his buildings; back returns.
        [Fact]
        public void FriendsHeadOpensHisIsland()
        {
            IslandData seen = null;
            UnityEngine.Events.UnityAction<object> back = d => seen = d as IslandData;
            EventCenter.AddListener("FriendIslandDataBack", back);
            _game.Click("UI_FriendsEnter(Clone)/_btnEnter");
            Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/Tabs") != null, 10));
            _game.Click("UI_MyFriends(Clone)/Tabs/InGame");
            _game.Run(2);
            _game.Click("UI_MyFriends(Clone)/InGame/List/Friend(Clone)/_headClick");
            Assert.True(_game.RunUntil(() => UIMyFriendMoreOption.Visible, 10));
            // A tap while the option grows leaves it on the back key's list: the player taps it once it is open.
            _game.Run(1);
            _game.Click("HeadMoreOption(Clone)/Options/Check");
            Assert.True(_game.RunUntil(() => seen != null, 30), IslandPlay.State());
            EventCenter.RemoveListener("FriendIslandDataBack", back);
            Player friend = W.Find(seen.uid);
            Assert.Contains(friend.Uid, W.Me.Friends);
            Assert.Equal(friend.Island, seen.islandId);
            Assert.Equal(friend.Buildings, seen.buildings);
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Friend && GameStateMgr.Instance.InputEnabled.Value && !Global.Camera.AniMoving, 20), IslandPlay.State());
            // His island rises with its land and his buildings at their levels; the back button takes it away with the view.
            Func<int, bool> standing = i => seen.buildings[i] == 0 || _game.Find("FriendIsland/" + global::Island.GetBuildingName(i, seen.buildings[i], seen.GetBuildingStatus(i))) != null;
            Assert.True(_game.RunUntil(() => _game.Find("FriendIsland/Land(Clone)") != null && Enumerable.Range(0, Tables.BuildingNum).All(standing), 20));
            _game.Click("UI_CheckIsland(Clone)/_btnBack");
            Assert.True(_game.RunUntil(() => _game.Find("UI_CheckIsland(Clone)")?.activeInHierarchy != true && _game.Find("FriendIsland/Land(Clone)") == null, 10));
            Func<bool> friends = () => _game.Find("UI_MyFriends(Clone)/Tabs") != null && _game.Find("UI_MyFriends(Clone)/Tabs").activeInHierarchy;
            Assert.True(_game.RunUntil(() => friends() && GameStateMgr.Instance.InputEnabled.Value, 20), IslandPlay.State());
            UnityEngine.Input.PressKey(UnityEngine.KeyCode.Escape);
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !Global.Camera.AniMoving && !friends(), 20), IslandPlay.State());
        }

        // The medal of an island whose handbook building was finished under its curse: the curse entrance on the island opens the curse
        // panel, whose button takes it; the medal is the reward (the game reads no coins from it).
        [Fact]
        public void CurseEntranceGivesTheMedalOfAHandbookBuildingFinishedUnderTheCurse()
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
            IslandPlay.ToIsland(_game);
            Assert.True(_game.RunUntil(() => _game.Find("UI_Island(Clone)/Right/IslandCurse").activeSelf, 5));
            _game.Click("UI_Island(Clone)/Right/IslandCurse");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIIslandCurse), 10));
            _game.Click("UIIslandCurse(Clone)/Container/Button");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIIslandCurseReward), 10));
            Assert.Equal(RewardStatus.HasGot, curse.Status);
            Assert.Equal(3, curse.CompleteLevel);
            Assert.Equal((int)RewardStatus.HasGot, me.Curses[me.Island].Status);
            Assert.Equal(money, me.Money);
            Assert.False(curse.IsBeCursed());
            _game.Run(5);
            _game.Click("UIIslandCurseReward(Clone)/Content/Close");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIIslandCurseReward), 10));
            IslandPlay.BackToWheel(_game);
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
            // The curse is cleared as at a logout, whose reset also drops the curse window's queued task.
            ((GameTask)typeof(IslandCurseMgr).GetField("_autoShowCurseGameTask", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(curse)).Complete();
            curse.ClearDataAndStatus();
            Assert.Equal(Tables.Price(me.Island, 2, 1), Global.islandData.config.GetBuildingPrice(2, 1));
        }

        // A broke player whose building another player's attack damaged gets the rescue: the player spends his last coins on a
        // building; a new guest, his friend, spins an attack and shoots the player's other building from the target panel's friends
        // tab. The attack's news tells it, and at the player's next look at his island the NPC mends the broken building, whose
        // mended model stands alone on the island; no rescue is due twice.
        [Fact]
        public void ABrokePlayersBuildingDamagedByAnotherPlayerBringsTheRescue()
        {
            Player me = W.Me;
            long money = me.Money;
            int shields = me.Shields, mercy = me.MercyTimes, b = new[] { 0, 2, 3, 4 }.First(i => me.Buildings[i] < Tables.MaxLevel);
            // The guest's attack is news in the player's message center, which would open by itself at his next login.
            var messages = me.CenterMessages.ToList();
            lock (W)
            {
                me.Buildings[1] = System.Math.Max(1, me.Buildings[1]);
                me.Hp[1] = 1;
                me.Shields = 0;
                me.MiniProtected.Clear();
                // No mercy asked of the guest, no guard's umbrella turning his shot.
                me.MercyTimes = 0;
                foreach (Player guard in W.Players.Where(g => g.Protecting == me.Uid))
                    guard.ProtectUntil = 0;
            }
            var guest = new SecondPlayer(_game);
            try
            {
                int uid = guest.SignInAsNewGuest();
                guest.BecomeFriends();
                // The novice guide spends all his energy: his friend's gift gives him a spin.
                guest.TradeEnergyGifts();
                lock (W)
                {
                    me.Money = Server.BuildPrice(me, b, me.Buildings[b]);
                    Global.islandData.ParseBuildings(Json(Server.Planet(me)), false);
                    Global.userData.Money.Value = me.Money;
                }
                // The island shows the building the world gave it, as a planet push makes it do.
                CoroutineProxy.Start(Global.selfIsland.UpdateBuildings());
                if (!UIMenu.Instance.HasPopup)
                    _game.Click("UI_Menu/Switch");
                _game.Click("UI_Menu/Upper/build/Info");
                Assert.True(_game.RunUntil(() => UIIslandUpgrade.Visible, 20));
                _game.Click("UI_IslandUpgrade(Clone)/Item" + b);
                Assert.True(_game.RunUntil(() => me.Money == 0 && !UIIslandUpgrade.IsRequesting && GameStateMgr.Instance.InputEnabled.Value && !Global.Camera.AniMoving, 10));
                UnityEngine.Input.PressKey(UnityEngine.KeyCode.Escape);
                Assert.True(_game.RunUntil(() => !UIIslandUpgrade.Visible, 5));
                IslandPlay.BackToWheel(_game);

                lock (W)
                    W.Find(uid).NextSegment = 2;
                guest.AttackFromFriendsTab(me.Name.Substring(0, 4), "AttackSelect/Building1");
                guest.Tap("ConfirmPanel(Clone)/confirmButton");
                Assert.True(_game.RunUntil(() => me.Hp[1] < 1, 30), "the guest's shot doesn't land");
                IslandPlay.CloseNews(_game);
                IslandPlay.Settle(_game);
                _game.Click(Global.selfIsland.gameObject);
                Assert.True(_game.RunUntil(() => me.Hp[1] >= 1, 20), IslandPlay.State());
                Assert.True(_game.RunUntil(() => Global.islandData.buildingHps[1] >= 1, 5));
                lock (W)
                {
                    var again = new JsonObject();
                    Server.IslandLogin(me, again);
                    Assert.False(again.ContainsKey("bkLevel"));
                }
                // The rescue's show ends (its last animation event) with the island's role telling what was mended.
                Assert.True(_game.RunUntil(() => GuideMgr.Instance.IsGuideingById(GuideID.BrokeProtect), 20), IslandPlay.State());
                Assert.True(_game.RunUntil(() => !GuideMgr.Instance.IsGuideing && GameStateMgr.Instance.InputEnabled.Value && GameStateMgr.Instance.UIMainVisible.Value, 30), IslandPlay.State());
                Assert.Equal(new[] { "2_" + me.Buildings[1] + "_0" }, Global.selfIsland.transform.Cast<UnityEngine.Transform>().Select(t => t.name).Where(n => n.StartsWith("2_")));
                IslandPlay.BackToWheel(_game);
            }
            finally
            {
                guest.Dispose();
                lock (W)
                {
                    me.Money = money;
                    me.Shields = shields;
                    me.MercyTimes = mercy;
                    me.CenterMessages.Clear();
                    me.CenterMessages.AddRange(messages);
                }
                Global.userData.Money.Value = money;
            }
        }
    }
}
