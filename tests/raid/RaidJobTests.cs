using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Raid
{
    // The raids played through the game's own managers and panels against the stand-in server.
    [Collection("game")]
    public class RaidJobTests : System.IDisposable
    {
        private readonly GameFixture _game;
        private readonly World _world;
        private Player Me { get { return _world.Me; } }
        private readonly Dictionary<Player, (int[] Buildings, float[] Hp, int Shields)> _islands;

        public RaidJobTests(GameFixture game)
        {
            _game = game;
            _world = game.Server.World;
            Assert.True(_game.RunUntil(() => Global.gameStatus == GameStatus.Playing && Global.Camera != null && global::Wheel.Instance != null && Global.wheelData.items != null, 60));
            _game.Run(3);
            _game.CloseStartPopups();
            // The news of a raid on the player comes by a push in real time: it may open after the test that caused it was over, and
            // keeps the wheel's button off until the player closes it.
            for (float t = 0; !(Global.Camera.Status == CameraStatus.Play && !global::Wheel.Instance.IsPlaying && GameStateMgr.Instance.WheelButonEnabled.Value); t += 0.5f)
            {
                Assert.True(t < 30, "the wheel stays busy");
                UIInform news = UnityEngine.Object.FindObjectOfType<UIInform>();
                if (news != null)
                    _game.Click(news.confirmButton.gameObject);
                _game.Run(0.5f);
            }
            lock (_world)
            {
                _islands = _world.Players.ToDictionary(p => p, p => ((int[])p.Buildings.Clone(), (float[])p.Hp.Clone(), p.Shields));
            }
        }

        // The islands are left as the other tests found them.
        public void Dispose()
        {
            lock (_world)
            {
                foreach (var island in _islands)
                {
                    island.Value.Buildings.CopyTo(island.Key.Buildings, 0);
                    island.Value.Hp.CopyTo(island.Key.Hp, 0);
                    island.Key.Shields = island.Value.Shields;
                }
            }
        }

        // The spin button, with the wheel rigged to land on a segment (0-based).
        private void Spin(int segment)
        {
            lock (_world)
            {
                Me.NextSegment = segment;
                Me.Energy = Me.MaxEnergy;
            }
            Global.userData.Energy.realValue = Me.MaxEnergy;
            _game.Click("Wheel/buttonContainer/WheelButton");
            Assert.True(_game.RunUntil(() => Me.NextSegment < 0, 30), "the spin button does not spin");
        }

        // The result's confirm button, then the camera is back on the wheel; the result's text.
        private string Confirm()
        {
            Assert.True(_game.RunUntil(() => ConfirmPanel.Visible, 30), "no result");
            string shown = string.Concat(_game.Find("ConfirmPanel(Clone)/content").GetComponentsInChildren<Text>().Select(t => t.text));
            _game.Click("ConfirmPanel(Clone)/confirmButton");
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !ConfirmPanel.Visible, 30), "not back on the wheel");
            return shown;
        }

        // The news pop-ups a raid on the player opened are closed by their confirm button.
        private void CloseNews()
        {
            while (_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIInform>() != null, 3))
            {
                _game.Click(UnityEngine.Object.FindObjectOfType<UIInform>().confirmButton.gameObject);
                _game.Run(1);
            }
        }

        // Another player's attack on the player's first standing building and his steal from him, as their own clients post them
        // after their spins; the news pop-ups they bring are closed.
        private void AttackedBy(Player other)
        {
            lock (_world)
            {
                // The island has a building to hit (the islands are restored after the test).
                Me.Buildings[0] = System.Math.Max(1, Me.Buildings[0]);
                Me.Hp[0] = 1;
                other.WheelStatus = "fire";
                other.FireTarget = Me.Uid;
            }
            Assert.Equal(0, (int)Post(_game, other, "userweapon/attack/", ("puid", Me.Uid), ("id", 1), ("type", 0))["ret"]);
            CloseNews();
        }

        // The shown row of a list whose nick starts with a name.
        private Transform Row(string list, string nick, string nickPath)
        {
            return Tests.Island.IslandPlay.Row(_game, list, nick, nickPath);
        }

        // Another player's request, as his own client would post it.
        internal static JsonNode Post(GameFixture game, Player as_, string route, params (string Key, object Value)[] fields)
        {
            var form = new Dictionary<string, string> { ["_uid"] = as_.Uid.ToString() };
            foreach (var f in fields)
                form[f.Key] = f.Value.ToString();
            using var http = new HttpClient();
            var reply = http.PostAsync(game.Server.Root + route, new FormUrlEncodedContent(form)).Result;
            byte[] body = reply.Content.ReadAsByteArrayAsync().Result;
            return JsonNode.Parse(body);
        }

        // By clicks: a spin lands on attack, a friend other than the spin's own target is chosen on the target panel's
        // friend tab and his first standing building, damaged before, tapped; his mercy is in use, so he asks to be spared,
        // which the player refuses. The result, destroyed, is confirmed; the coins are in the HUD. The next attack on him no longer
        // offers the building.
        [Fact]
        public void AttackOnAFriendChosenOnTheTargetPanel()
        {
            const string Panel = "AttackTargetPanel/Container/";
            lock (_world)
                foreach (Player o in _world.Others(Me))
                    o.Shields = 0;
            Spin(2);
            Assert.True(_game.RunUntil(() => AttackController.Instance.Status == AttackStatus.Ready && AttackTargetPanel.Instance.Visible, 30));
            _game.Click(Panel + "Head/Tab/TabGroup/TabButton_1");
            Player target = null;
            Transform row = null;
            Assert.True(_game.RunUntil(() => (row = Me.Friends.Select(_world.Find).Where(f => f.Uid != Me.FireTarget && f.Buildings.Where((l, i) => l > 0 && f.Hp[i] > 0).Count() > 1).Select(f => Row(Panel + "PanelMask/Panel/InnerBg/ScrollRect", (target = f).Name, "Nick"))
                .FirstOrDefault(r => r != null && r.Find("AttackButton").GetComponent<Button>().interactable)) != null, 10));
            _game.Run(1);
            int b = Enumerable.Range(0, target.Buildings.Length).First(i => target.Buildings[i] > 0 && target.Hp[i] > 0);
            lock (_world)
            {
                target.MercyTimes = GameServer.Server.FunPropTimes;
                target.MercyUntil = World.Now + GameServer.Server.FunPropSeconds;
                target.Hp[b] = 0.5f;
            }
            _game.Click(row.Find("AttackButton").gameObject);
            Assert.True(_game.RunUntil(() => AttackController.Instance.currentIslandData?.uid == target.Uid, 10));
            long before = Me.Money;
            Assert.True(_game.RunUntil(() => _game.Find("AttackSelect/Building" + b)?.GetComponent<Button>().interactable == true, 10));
            _game.Click("AttackSelect/Building" + b);
            Assert.True(_game.RunUntil(() => _game.Find("UI_MercyConfirm(Clone)/cancelButton")?.activeInHierarchy == true, 10), "the friend asks no mercy");
            _game.Run(1);
            _game.Click("UI_MercyConfirm(Clone)/cancelButton");
            string shown = Confirm();
            lock (_world)
                target.MercyTimes = 0;
            Assert.StartsWith(Language.GetText("Island.destory").Split('{')[0], shown);

            Assert.Equal(0f, target.Hp[b]);
            Assert.Equal(0, target.Buildings[b]);
            Assert.Equal(before + GameServer.Tables.Price(target.Island, b, 0), Me.Money);
            Assert.Contains(target.Raids, x => x.Uid == Me.Uid && x.Type == "attack");
            Assert.Equal("", Me.WheelStatus);
            Assert.Equal(AttackStatus.Inactive, AttackController.Instance.Status);
            Assert.Equal(Me.Money, Global.userData.Money.Value);

            Spin(2);
            Assert.True(_game.RunUntil(() => AttackController.Instance.Status == AttackStatus.Ready && AttackTargetPanel.Instance.Visible, 30));
            Tests.Island.IslandPlay.AimAt(_game, target, 1);
            int other = Enumerable.Range(0, target.Buildings.Length).First(i => target.Buildings[i] > 0 && target.Hp[i] > 0);
            Assert.True(_game.RunUntil(() => _game.Find("AttackSelect/Building" + other)?.GetComponent<Button>().interactable == true, 10));
            Assert.Equal(2, AttackController.Instance.currentIslandData.GetBuildingStatus(b));
            Assert.True(_game.Find("AttackIsland/" + (b + 1) + "_0_2") != null, "no ruin: " + Tests.Island.IslandPlay.State());
            Assert.True(_game.Find("AttackSelect/Building" + b)?.activeInHierarchy != true);
            _game.Click("AttackSelect/Building" + other);
            Confirm();
        }

        // By clicks: Dita attacks the player; revenge on her from the target panel's revenge tab; her shield stops the shell
        // (it enters the shield's trigger): she loses the shield and keeps her building, the player gets half the reward.
        [Fact]
        public void RevengeOnAShieldedIslandIsBlocked()
        {
            Player dita = _world.Find(10005);
            AttackedBy(dita);
            lock (_world)
            {
                dita.Shields = 1;
                dita.MiniProtected.Clear();
            }
            Spin(2);
            Assert.True(_game.RunUntil(() => AttackController.Instance.Status == AttackStatus.Ready && AttackTargetPanel.Instance.Visible, 30));
            Tests.Island.IslandPlay.AimAt(_game, dita, 0);
            int b = Enumerable.Range(0, dita.Buildings.Length).First(i => dita.Buildings[i] > 0 && dita.Hp[i] > 0);
            float hp = dita.Hp[b];
            long before = Me.Money;
            Assert.True(_game.RunUntil(() => _game.Find("AttackSelect/Building" + b)?.GetComponent<Button>().interactable == true, 10));
            _game.Click("AttackSelect/Building" + b);
            Assert.True(_game.RunUntil(() => ConfirmPanel.Visible, 30), "the shell never met the shield");
            Assert.True(AttackController.Instance.attackResultData.IsNormalShieldDefend);
            Confirm();

            Assert.Equal(0, dita.Shields);
            Assert.Equal(hp, dita.Hp[b]);
            Assert.Equal(before + GameServer.Tables.Price(dita.Island, b, 0) / 2, Me.Money);
            Assert.Equal(Me.Money, Global.userData.Money.Value);
        }

        // By clicks: a spin lands on steal, the second island is dug and the result confirmed; its owner's police keeps half
        // of the coins, and the thief is told.
        [Fact]
        public void StealDigsTheChosenIslandAndTakesItsCoins()
        {
            Spin(5);
            Assert.True(_game.RunUntil(() => _game.Find("StealSelect/Island1")?.GetComponent<Button>().interactable == true, 30));
            Player target = _world.Find(Me.StealTargets[1]);
            long mine = Me.Money, his;
            lock (_world)
            {
                target.PoliceTimes = 1;
                target.PoliceUntil = World.Now + GameServer.Server.FunPropSeconds;
                his = target.Money;
            }
            _game.Click("StealSelect/Island1");
            Assert.Equal(Language.GetText("Island.stealFail.police"), Confirm());
            Assert.Equal(0, target.PoliceTimes);

            long stolen = Me.Money - mine;
            Assert.True(stolen > 0);
            Assert.Equal(his - stolen, target.Money);
            Assert.Contains(target.Raids, x => x.Uid == Me.Uid && x.Type == "steal");
            Assert.Equal("", Me.WheelStatus);
            Assert.Equal(Me.Money, Global.userData.Money.Value);
        }

        // The victim's side: Bruno steals from the player; the game learns it from the UserSteal push.
        [Fact]
        public void StealTakesCoinsAndTellsTheVictim()
        {
            Player bruno = _world.Find(10003);
            lock (_world)
            {
                bruno.WheelStatus = "steal";
                bruno.WheelMultiple = 1;
                bruno.StealTargets = new[] { Me.Uid, 10002, 10004 };
            }
            long mine = Me.Money, his = bruno.Money;
            JsonNode reply = Post(_game, bruno, "userweapon/steal/", ("id", 0));
            Assert.Equal(0, (int)reply["ret"]);
            long stolen = mine - Me.Money;
            Assert.True(stolen > 0);
            Assert.Equal(his + stolen, bruno.Money);
            Assert.Equal(stolen, (long)reply["data"]["stealInfo"][0]["money"]);
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value == Me.Money, 5));
            CloseNews();
        }

        // A mini shield put on the second building from the build panel's mini-shield button, the building's icon and the OK button;
        // one more, refused, is closed by the window's close button. Chen's attack on the second building is then blocked by its mini shield.
        [Fact]
        public void MiniShieldProtectsABuildingFromOneAttack()
        {
            Player chen = _world.Find(10004);
            lock (_world)
            {
                Me.MiniProtected.Clear();
                Me.Buildings[0] = System.Math.Max(1, Me.Buildings[0]);
                Me.Buildings[1] = System.Math.Max(1, Me.Buildings[1]);
                Me.Props["miniShield"] = 1;
                Me.Hp[1] = 1;
                Me.Shields = 0;
            }
            // The island shows the building the world gave it, as a planet push makes it do.
            Global.islandData.ParseBuildings(LitJson.JsonMapper.ToObject(Server.Planet(Me).ToJsonString()), false);
            CoroutineProxy.Start(Global.selfIsland.UpdateBuildings());
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Upper/build/Info");
            Assert.True(_game.RunUntil(() => UIIslandUpgrade.Visible, 20));
            _game.Click("UI_IslandUpgrade(Clone)/miniShield");
            _game.Click("UI_IslandUpgrade(Clone)/Item1/raycast");
            Assert.True(_game.RunUntil(() => UIUseMiniShield.visible, 5));
            _game.Click("UI_UseMiniShield(Clone)/okButton");
            Assert.True(_game.RunUntil(() => Global.miniShieldData.ProtectedBuildings.Contains(2), 5));
            Assert.Equal(0, Global.userData.MiniShield.ValueInt);
            Assert.Equal(new[] { 2 }, Me.MiniProtected);
            Assert.True(_game.RunUntil(() => GameStateMgr.Instance.InputEnabled.Value && !Global.Camera.AniMoving, 10));
            // With none left, a mini shield on the first building is refused: the window stays until its close button closes it.
            _game.Click("UI_IslandUpgrade(Clone)/miniShield");
            _game.Click("UI_IslandUpgrade(Clone)/Item0/raycast");
            Assert.True(_game.RunUntil(() => UIUseMiniShield.visible, 5));
            _game.Click("UI_UseMiniShield(Clone)/okButton");
            _game.Run(3);
            Assert.True(UIUseMiniShield.visible);
            Assert.Equal(new[] { 2 }, Me.MiniProtected);
            _game.Click("UI_UseMiniShield(Clone)/closeButton");
            Assert.True(_game.RunUntil(() => !UIUseMiniShield.visible && GameStateMgr.Instance.InputEnabled.Value, 5), "the mini shield window stays open");
            Input.PressKey(KeyCode.Escape);
            Assert.True(_game.RunUntil(() => !UIIslandUpgrade.Visible, 5));
            Tests.Island.IslandPlay.BackToWheel(_game);

            lock (_world)
            {
                chen.WheelStatus = "fire";
                chen.FireTarget = Me.Uid;
            }
            JsonNode hit = Post(_game, chen, "userweapon/attack/", ("puid", Me.Uid), ("id", 2), ("type", 0));
            Assert.Equal(3, (int)hit["shield"]);
            Assert.Equal(1f, Me.Hp[1]);
            Assert.Empty(Me.MiniProtected);
            Assert.True(_game.RunUntil(() => Global.selfIsland.shield.transform.Cast<Transform>().Any(e => e.name == "miniShieldEffect(Clone)" && e.GetChild(1).gameObject.activeInHierarchy), 10));
            CloseNews();
        }

        // With two players: the player's spin lands on a shield; a new guest on another device, his friend, spins an attack,
        // chooses him on the target panel's friends tab and taps his building: the shield blocks the shell, the player keeps his building
        // and loses the shield. The player's bad guys list then shows the guest, the one who really attacked him. A guest's wanted button
        // leads to account binding; once a Facebook account is bound from the settings, the button puts his one wanted order on the guest,
        // and with none left the count's button opens the buy window, priced as the shop sells the order, whose button buys one.
        // The next attack spin's target panel shows its bounty on the friends tab, where the guest heads the list; the attack on him pays it,
        // and the guest's own bad guys list shows the order as done.
        [Fact]
        public void AGuestsAttackOnTheShieldedPlayerIsBlockedAndAWantedOrderIsPutOnHim()
        {
            const string Panel = "AttackTargetPanel/Container/", Win = "UI_Badman(Clone)/";
            lock (_world)
            {
                Me.Shields = 0;
                Me.MiniProtected.Clear();
                Me.Buildings[0] = System.Math.Max(1, Me.Buildings[0]);
                Me.Hp[0] = 1;
                Me.Props["tongjiling"] = 1;
                // The mercy of the island button's test would ask the guest first whether to spare him; no guard's umbrella turns the shot.
                Me.MercyTimes = 0;
                foreach (Player guard in _world.Players.Where(g => g.Protecting == Me.Uid))
                    guard.ProtectUntil = 0;
            }
            Spin(4);
            Image shield = _game.Find("UI_Main/Left/Shield1").GetComponent<Image>();
            Assert.True(_game.RunUntil(() => shield.enabled && !global::Wheel.Instance.IsPlaying, 30), "no shield on the HUD");
            Assert.Equal(1, Me.Shields);
            using (var b = new SecondPlayer(_game))
            {
                int uid = b.SignInAsNewGuest();
                b.BecomeFriends();
                // The novice guide spends all his energy: his friend's gift gives him a spin.
                b.TradeEnergyGifts();
                lock (_world)
                    _world.Find(uid).NextSegment = 2;
                b.AttackFromFriendsTab(Me.Name.Substring(0, 4), "AttackSelect/Building0");
                b.Tap("ConfirmPanel(Clone)/confirmButton");
                Assert.True(_game.RunUntil(() => !shield.enabled, 30), "the shield stays on the HUD");
                Assert.Equal(0, Me.Shields);
                Assert.Equal(1f, Me.Hp[0]);
                CloseNews();
                Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && GameStateMgr.Instance.WheelButonEnabled.Value, 30), "not back on the wheel");

                // The guest's row of the bad guys list, by his id.
                BadmanListItem row = null;
                void OpenList()
                {
                    _game.CloseWindows();
                    if (!UIMenu.Instance.HasPopup)
                        _game.Click("UI_Menu/Switch");
                    _game.Click("UI_Menu/Normal/badguys/Info");
                    Assert.True(_game.RunUntil(() => (row = _game.Find(Win + "AttackList/Content")?.GetComponentsInChildren<BadmanListItem>().FirstOrDefault(r => r.uid == uid.ToString())) != null, 10), "the guest is not among the bad guys");
                    _game.Run(1);
                }
                OpenList();
                Assert.Equal("1", row.attack.text);
                Assert.Equal("1", _game.Find(Win + "wantedCount").GetComponent<Text>().text);
                // A guest's wanted button leads to account binding (Global.GuestOpenWanted is never set), closed again.
                _game.Click(row.btn);
                Assert.True(_game.RunUntil(() => _game.Find("UIIOSGuestAccountBinding(Clone)/_buttonClose") != null, 5));
                _game.Click("UIIOSGuestAccountBinding(Clone)/_buttonClose");
                Assert.True(_game.RunUntil(() => _game.Find("UIIOSGuestAccountBinding(Clone)/_buttonClose") == null, 5));
                _game.Click(Win + "closeBtn");
                Assert.True(_game.RunUntil(() => _game.Find(Win + "TabGroup") == null, 5), "the list stays open");
                // The settings' Facebook button binds an account to the player; his wanted button then opens the order's dialog.
                _game.CloseWindows();
                _game.OpenSettings();
                _game.Click("SettingsPanel(Clone)/facebookButton");
                _game.MainScreen(LoginType.Facebook);
                try
                {
                    OpenList();
                    _game.Click(row.btn);
                    Assert.True(_game.RunUntil(() => _game.Find("UI_Wanted_Use(Clone)/UseButton") != null, 5));
                    _game.Run(1);
                    _game.Click("UI_Wanted_Use(Clone)/UseButton");
                    Assert.True(_game.RunUntil(() => Global.userData.Wanted.ValueInt == 0, 10));
                    Player guest = _world.Find(uid);
                    Assert.Equal(Me.Uid, guest.WantedBy);
                    Assert.True(guest.WantedUntil > World.Now);
                    int diamonds = Me.Diamonds;
                    lock (_world)
                        Me.Diamonds = 10;
                    Global.userData.Diamond.Value = 10;
                    OpenList();
                    _game.Click(Win + "wantedCount");
                    Assert.True(_game.RunUntil(() => _game.Find("UI_Wanted_Buy(Clone)/priceText")?.GetComponent<Text>().text == "10", 10), "no price in the buy window");
                    _game.Click("UI_Wanted_Buy(Clone)/buyButton");
                    _game.CloseReward();
                    Assert.Equal(1, Me.Get("tongjiling"));
                    Assert.Equal(0, Me.Diamonds);
                    Assert.True(_game.RunUntil(() => Global.userData.Wanted.ValueInt == 1 && _game.Find("UI_Wanted_Buy(Clone)") == null, 10));
                    lock (_world)
                        Me.Diamonds = diamonds;
                    Global.userData.Diamond.Value = diamonds;
                    _game.CloseWindows();
                    if (UIMenu.Instance.HasPopup)
                        _game.Click("UI_Menu/Switch");
                    Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && GameStateMgr.Instance.WheelButonEnabled.Value, 30), Tests.Island.IslandPlay.State());
                    Spin(2);
                    Assert.True(_game.RunUntil(() => AttackController.Instance.Status == AttackStatus.Ready && AttackTargetPanel.Instance.Visible, 30), "no target panel");
                    Assert.NotEqual("+0", _game.Find(Panel + "Head/Tab/TabGroup/TabButton_1/Flag/Text").GetComponent<Text>().text);
                    _game.Click(Panel + "Head/Tab/TabGroup/TabButton_1");
                    Transform target = null;
                    Assert.True(_game.RunUntil(() => (target = Row(Panel + "PanelMask/Panel/InnerBg/ScrollRect", guest.Name, "Nick")) != null && target.Find("AttackButton/WantedFlag").gameObject.activeSelf, 10), "the wanted guest is not on the friends tab");
                    _game.Run(1);
                    _game.Click(target.Find("AttackButton").gameObject);
                    Assert.True(_game.RunUntil(() => AttackController.Instance.currentIslandData?.uid == uid, 10));
                    int n = Enumerable.Range(0, guest.Buildings.Length).First(i => guest.Buildings[i] > 0 && guest.Hp[i] > 0);
                    float hp = guest.Hp[n];
                    long before = Me.Money, price = GameServer.Tables.Price(guest.Island, n, 0);
                    Assert.True(_game.RunUntil(() => _game.Find("AttackSelect/Building" + n)?.GetComponent<Button>().interactable == true, 10));
                    _game.Click("AttackSelect/Building" + n);
                    Confirm();
                    // The reward and as much again for the order (halves of them when his shield blocks the shell); the game attacks
                    // the spin's own target as such, even from his wanted row, with no bounty.
                    bool wanted = Me.FireTarget != uid;
                    Assert.Equal(wanted, guest.WantedDone);
                    Assert.Equal(before + (guest.Hp[n] < hp ? 2 : 1) * price / (wanted ? 1 : 2), Me.Money);
                    // The guest closes the news of the order and of the attack; his own bad guys list shows the order done once carried out.
                    b.Do("click UI_Inform(Clone)/confirmButton", "wait 1", "click UI_Inform(Clone)/confirmButton", "wait 1", "click UI_Menu/Switch", "click UI_Menu/Normal/badguys/Info", "wait 3");
                    Assert.Contains(wanted ? "\"Done\"" : "\"Wants you\"", b.WaitFor(Win + "AttackList/Content/Item(Clone)/text"));
                }
                finally
                {
                    // Back to the guest, as the social tests leave a Facebook session.
                    _game.CloseWindows();
                    EventCenter.Invoke("Logout", null);
                    Assert.True(_game.RunUntil(() => Object.FindObjectOfType<LoginButtonFacebook>() != null, 30));
                    _game.Click("Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton");
                    Assert.True(_game.RunUntil(() => _game.Find("UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest") != null, 5));
                    _game.Click("UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest");
                    _game.MainScreen(LoginType.Guest);
                }
            }
        }

        // By clicks: the island's mercy button, then the use button of its panel; the server counts its times and the
        // button shows it in use.
        [Fact]
        public void MercyPropIsUsedFromTheIslandButton()
        {
            const string Mercy = "UI_Island(Clone)/EntranceContainer/FunPropEntrance/Mercy/";
            Assert.True(_game.RunUntil(() => _game.Find(Mercy + "Num")?.GetComponent<Text>().text == "1", 10));
            _game.Click(Mercy + "Icon");
            Assert.True(_game.RunUntil(() => _game.Find("UI_FunPropUse(Clone)/ensureBtn") != null, 5));
            _game.Click("UI_FunPropUse(Clone)/ensureBtn");
            Assert.True(_game.RunUntil(() => _game.Find(Mercy + "UsingEffect")?.activeInHierarchy == true, 10));
            Assert.Equal(FunPropStatus.Using, MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Mercy).Status);
            Assert.Equal(GameServer.Server.FunPropTimes, Me.MercyTimes);
            Assert.Equal(0, Me.Get("mercy"));
            Assert.Equal("0", _game.Find(Mercy + "Num").GetComponent<Text>().text);
            Assert.Null(_game.Find("UI_FunPropUse(Clone)"));
        }

        // Buying: the buy button of the umbrella's friend list opens the umbrella's buy window, priced as the shop sells it;
        // its button buys one for diamonds.
        [Fact]
        public void UmbrellaIsBoughtFromItsFriendList()
        {
            const string Protect = "UI_Island(Clone)/EntranceContainer/FunPropEntrance/Protect/", List = "UIProtectFriendList(Clone)/Content/";
            int diamonds = Me.Diamonds;
            long umbrellas = Me.Get("umbrella");
            lock (_world)
                Me.Diamonds = 10;
            Global.userData.Diamond.Value = 10;
            _game.Click(Protect + "Icon");
            Assert.True(_game.RunUntil(() => _game.Find(List + "Inner/BuyBtn") != null, 5));
            _game.Click(List + "Inner/BuyBtn");
            Assert.True(_game.RunUntil(() => _game.Find("UI_FunPropBuy(Clone)/text_greenBtn")?.GetComponent<Text>().text == "10", 5), "no price on the buy button");
            _game.Click("UI_FunPropBuy(Clone)/ensureBtn");
            _game.CloseReward();
            Assert.Equal(umbrellas + 1, Me.Get("umbrella"));
            Assert.Equal(0, Me.Diamonds);
            Assert.True(_game.RunUntil(() => _game.Find(Protect + "Num").GetComponent<Text>().text == (umbrellas + 1).ToString(), 5));
            _game.Click(List + "Close");
            lock (_world)
                Me.Diamonds = diamonds;
            Global.userData.Diamond.Value = diamonds;
        }

        // A friend's row on the in-game tab of the friend list, opened from the main screen.
        private Transform FriendRow(string nick)
        {
            _game.CloseStartPopupsAsTheyCome();
            Assert.True(_game.RunUntil(() => _game.Find("UI_FriendsEnter(Clone)/_btnEnter") != null, 20));
            _game.Click("UI_FriendsEnter(Clone)/_btnEnter");
            Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/Tabs/InGame") != null, 10));
            _game.Click("UI_MyFriends(Clone)/Tabs/InGame");
            Transform row = null;
            Assert.True(_game.RunUntil(() => (row = _game.Find("UI_MyFriends(Clone)/InGame/List")?.transform.Cast<Transform>().FirstOrDefault(r => r.name == "Friend(Clone)" && r.gameObject.activeSelf && r.Find("_rectNick").GetComponent<Text>().text?.StartsWith(nick) == true)) != null, 10));
            return row;
        }

        // By clicks: Anna's slingshot button (her windbell has gifts, ssShot) opens her windbell, loaded from the server
        // with the player's snowballs; the sling pulled full down and let go hits her top gift: it is gone from her windbell, a
        // snowball is spent and the gift's coins are the player's. A miss spends its snowball too; out of snowballs, the sling opens
        // the quick-buy window, which buys them for diamonds. The exchange window's first row opens its set's reward window, whose
        // button gives the set of pieces for coins; the exit button leads back.
        [Fact]
        public void AngryBirdShotHitsAGiftOnAFriendsWindbell()
        {
            Player anna = _world.Players.First(p => p.Name == "Anna");
            int diamonds = Me.Diamonds;
            lock (_world)
            {
                Me.Props["snowBall"] = 2;
                System.Array.Fill(anna.Boxes, true);
                System.Array.Fill(Me.SlingshotPics, 0);
                Me.SlingshotPics[0] = Me.SlingshotPics[1] = Me.SlingshotPics[2] = 1;
                Me.Diamonds = 10;
            }
            Global.userData.Diamond.Value = 10;
            Transform btn = FriendRow("Anna").Find("_btnSlingshot");
            Assert.True(btn.GetComponent<Button>().interactable);
            _game.Click(btn.gameObject);
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdView(Clone)/friendHead/_nick")?.GetComponent<Text>().text?.StartsWith("Anna") == true && AngryBirdContext.Instance.data.ShotBirdCount == 2, 15));
            Assert.Equal(anna.Uid, Me.SlingshotTarget);
            Assert.True(AngryBirdContext.Instance.data.windbellData.windbellGifts.All(g => g));
            long mine = Me.Money, shown = Global.userData.Money.Value;
            _game.Run(3);
            Program.Execute("drag AngryBirdView(Clone)/sling 0 -300");
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value > shown, 10), "no gift hit");
            Assert.False(anna.Boxes[0]);
            Assert.Equal(1, Me.Get("snowBall"));
            Assert.False(_game.Find("AngryBirdView(Clone)/Gift0").activeSelf);
            Assert.Equal("1", _game.Find("AngryBirdView(Clone)/birdCount").GetComponent<Text>().text);
            Assert.Equal(Me.Money - mine, Global.userData.Money.Value - shown);
            _game.Run(3);
            Program.Execute("drag AngryBirdView(Clone)/sling 300 -40");
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdView(Clone)/birdCount").GetComponent<Text>().text == "0", 10), "the miss spends no snowball");
            Assert.Equal(0, Me.Get("snowBall"));
            Assert.Equal(11, anna.Boxes.Count(b => b));
            _game.Run(3);
            Program.Execute("drag AngryBirdView(Clone)/sling 0 -300");
            Assert.True(_game.RunUntil(() => QuickBuyProp.Active && _game.Find("QuickBuyProp(Clone)/price").GetComponent<Text>().text == "10", 10), "no quick-buy window");
            _game.Click("QuickBuyProp(Clone)/buyButton");
            _game.CloseReward();
            Assert.Equal(5, Me.Get("snowBall"));
            Assert.Equal(0, Me.Diamonds);
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdView(Clone)/birdCount").GetComponent<Text>().text == "5", 10));
            mine = Me.Money;
            _game.Click("AngryBirdView(Clone)/exchangeBtn");
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdExchangePanel(Clone)/list/itemPrefab(Clone)/exchangeBtn") != null, 10), "no exchange window");
            _game.Click("AngryBirdExchangePanel(Clone)/list/itemPrefab(Clone)/exchangeBtn");
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdRewardPanel(Clone)/_exchangeBtn")?.GetComponent<Button>().interactable == true, 10), "the row's set can't be exchanged");
            // The window shows what the set gives before it is exchanged.
            string preview = _game.Find("AngryBirdRewardPanel(Clone)/_rewardList/_rewardItemPrefab(Clone)/Num")?.GetComponent<Text>().text;
            _game.Click("AngryBirdRewardPanel(Clone)/_exchangeBtn");
            _game.CloseReward();
            Assert.True(Me.Money > mine);
            Assert.Equal(Utils.ShortenMoney(Me.Money - mine, false), preview);
            Assert.Equal(1, Me.SlingshotPics.Sum());
            Assert.Equal(Me.Money, Global.userData.Money.Value);
            Assert.Equal(1, Enumerable.Range(1, 6).Sum(i => int.Parse(_game.Find("AngryBirdExchangePanel(Clone)/prop" + i + "/count").GetComponent<Text>().text)));
            _game.Click("AngryBirdExchangePanel(Clone)/_closeBtn");
            _game.Click("AngryBirdView(Clone)/exitBtn");
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdView(Clone)") == null && Global.Camera.Status == CameraStatus.Play && !Global.Camera.Busy, 15));
            lock (_world)
                Me.Diamonds = diamonds;
            Global.userData.Diamond.Value = diamonds;
        }

        // The windbell's buttons by clicks: in Anna's windbell, opened from her row, the friends button lists the windbells to visit and its
        // messages button the shots at the player's own (Anna's, posted as her phone would); a visit to Bruno's shows the way back,
        // which leads to the player's own windbell, without the gift Anna shot. The messages, rules and snowball buttons open their
        // windows. Out of it, the activity center's slingshot button opens the own windbell again, where the magic stick, confirmed in
        // its dialog, spends the player's magic bottle and fills his windbell, and a shot at his own gift pays.
        [Fact]
        public void AngryBirdButtonsLeadToTheirWindowsAndTheMagicStickFillsTheWindbell()
        {
            const string View = "AngryBirdView(Clone)/", Panel = "AngryBirdFriendPanel(Clone)/";
            Player anna = _world.Find(10002);
            lock (_world)
            {
                Me.Props["magicBottle"] = 1;
                Me.Props["snowBall"] = 1;
                anna.Props["snowBall"] = 1;
                System.Array.Fill(Me.Boxes, true);
            }
            Assert.Equal(0, (int)Post(_game, anna, "slingshot/shot/", ("target", Me.Uid), ("boxId", 1))["ret"]);
            _game.Click(FriendRow("Anna").Find("_btnSlingshot").gameObject);
            Assert.True(_game.RunUntil(() => _game.Find(View + "friendHead/_nick")?.GetComponent<Text>().text?.StartsWith("Anna") == true, 15));
            _game.Run(1);
            _game.Click(View + "friend");
            Transform bruno = null;
            Assert.True(_game.RunUntil(() => (bruno = _game.Find(Panel + "friendList/FriendsList(Clone)/List")?.transform.Cast<Transform>()
                .FirstOrDefault(r => r.gameObject.activeSelf && r.Find("nick").GetComponent<Text>().text.StartsWith("Bruno"))) != null, 10), "no windbells to visit");
            _game.Click(Panel + "msgBtn");
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdMessagePanel(Clone)/scroll/list/Item(Clone)/_giftContent")?.GetComponent<Text>().text == "Anna shot a gift from your windbells", 10), "no shot message");
            _game.Click("AngryBirdMessagePanel(Clone)/closeBtn");
            _game.Click(bruno.Find("enterBtn").gameObject);
            Assert.True(_game.RunUntil(() => _game.Find(View + "friendHead/_nick")?.GetComponent<Text>().text?.StartsWith("Brun") == true && _game.Find(View + "returnBtn").activeSelf, 15), "not in Bruno's windbell");
            _game.Click(View + "returnBtn");
            Assert.True(_game.RunUntil(() => _game.Find(View + "magicStick")?.activeSelf == true && !_game.Find(View + "friendHead").activeSelf, 15), "not back in the own windbell");
            Assert.False(_game.Find(View + "Gift0").activeSelf);
            _game.Click(View + "message");
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdMessagePanel(Clone)/noTradeMsg")?.activeSelf == true, 10), "no messages window");
            _game.Click("AngryBirdMessagePanel(Clone)/closeBtn");
            _game.Click(View + "helpBtn");
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdHelpPanel(Clone)/content/detailItem(Clone)/detail")?.GetComponent<Text>().text == "Shoot", 10), "no rules");
            _game.Click("AngryBirdHelpPanel(Clone)/closeBtn");
            _game.Click(View + "bird");
            Assert.True(_game.RunUntil(() => QuickBuyProp.Active && _game.Find("QuickBuyProp(Clone)/price").GetComponent<Text>().text == "10", 10), "no snowball quick-buy");
            _game.Run(1);
            _game.Click("QuickBuyProp(Clone)/closeButton");
            _game.Run(6);
            _game.Click(View + "exitBtn");
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdView(Clone)") == null && Global.Camera.Status == CameraStatus.Play && !Global.Camera.Busy, 15));
            Tests.Meta.Activities.OpenInner(_game, "slingshot");
            Assert.True(_game.RunUntil(() => _game.Find(View + "magicStick")?.activeSelf == true && !_game.Find(View + "friendHead").activeSelf, 15), "the slingshot button doesn't open the own windbell");
            _game.Run(1);
            _game.Click(View + "magicStick");
            Assert.True(_game.RunUntil(() => _game.Find("PropertyDialogPanel(Clone)/confirmButton")?.activeInHierarchy == true, 10), "no magic stick dialog");
            _game.Run(1);
            _game.Click("PropertyDialogPanel(Clone)/confirmButton");
            Assert.True(_game.RunUntil(() => _game.Find(View + "Gift0").activeSelf && _game.Find(View + "magicStickCount").GetComponent<Text>().text == "0", 10), "the windbell isn't filled");
            Assert.Equal(0, Me.Get("magicBottle"));
            Assert.True(Me.Boxes.All(b => b));
            long money = Me.Money;
            _game.Run(3);
            Program.Execute("drag AngryBirdView(Clone)/sling 0 -300");
            Assert.True(_game.RunUntil(() => Me.Money > money && Global.userData.Money.Value == Me.Money && !_game.Find(View + "Gift0").activeSelf, 10), "the shot at the own windbell doesn't pay");
            _game.Run(6);
            _game.Click(View + "exitBtn");
            Assert.True(_game.RunUntil(() => _game.Find("AngryBirdView(Clone)") == null && Global.Camera.Status == CameraStatus.Play && !Global.Camera.Busy, 15));
        }

        // By clicks: Dita's dungeon button (she has a boss, dungeonExpire) leads to the dungeon's friend list, where her
        // boss is joined and shot twice with the cannon; the server takes a shell and the boss's HP falls each time. Out of shells,
        // the cannon opens the quick buy, which sells five for diamonds. Then the
        // player summons his own boss, shoots it and invites his friends, whose shells finish it; the ranking is shown and the
        // reward taken into the HUD and the world.
        [Fact]
        public void DungeonBossesAreFoughtWithFriendsAndRewarded()
        {
            Player dita = _world.Find(10005);
            lock (_world)
            {
                // Two shells left of the day's, which were given.
                Me.Props["dungeongun"] = 2;
                Me.DungeonDay = World.Today;
                Me.FreeSummons = 1;
                foreach (Player f in _world.Others(Me))
                    f.Props["dungeongun"] = 5;
            }
            Transform btn = FriendRow("Dita").Find("_btnDungeon");
            Assert.True(btn.GetComponent<Button>().interactable);
            _game.Click(btn.gameObject);
            // The rules shown on the first entry, with what a point of damage pays, are closed by their close button.
            Assert.True(_game.RunUntil(() => _game.Find("UI_DungeonRule(Clone)/_closeBtn") != null, 10));
            Assert.Contains(_game.Find("UI_DungeonRule(Clone)/_contentGo").GetComponentsInChildren<Text>(), t => t.text.Contains(" " + GameServer.Server.DungeonDamageCoins + " coins"));
            _game.Click("UI_DungeonRule(Clone)/_closeBtn");
            const string Item = "UI_DungeonFriendList(Clone)/_content/_itemPrefab(Clone)/";
            Assert.True(_game.RunUntil(() => _game.Find(Item + "btn") != null, 10));
            Assert.StartsWith("Dita", _game.Find(Item + "_nick").GetComponent<Text>().text);
            _game.Click(Item + "btn");
            Assert.True(_game.RunUntil(() => MonoSingleton<DungeonMgr>.Instance.IsInBattle() && _game.Find("Dungeon(Clone)/cannon") != null, 15));
            Assert.Equal(dita.Dungeon.Id, MonoSingleton<DungeonMgr>.Instance.Data.joinId);
            // The battle window counts down the time left of her boss.
            Assert.True(_game.RunUntil(() => System.TimeSpan.TryParse(_game.Find("UI_DungeonBattle(Clone)/timeRemainText").GetComponent<Text>().text, out System.TimeSpan left) && left > System.TimeSpan.Zero, 10),
                "the battle window shows no countdown");
            // The first shot is held past the cannon's press (its loop plays), the second let go within the dial's swing, before the press ends.
            for (int shells = 1; shells >= 0; shells--)
            {
                int hp = dita.Dungeon.RemainHp;
                Program.Execute("hold Dungeon(Clone)/cannon " + (shells == 1 ? "2" : "0.5"));
                Assert.True(_game.RunUntil(() => dita.Dungeon.RemainHp < hp, 15), "the shot is not taken");
                Assert.Equal(shells, Me.Get("dungeongun"));
                Assert.True(_game.RunUntil(() => _game.Find("Dungeon(Clone)/bossCtrl/BossHp/Hp").GetComponent<Text>().text == dita.Dungeon.RemainHp + "/" + dita.Dungeon.Hp, 10), "the boss's HP does not follow the shot");
                Assert.Equal(shells + "/5", _game.Find("UI_DungeonBattle(Clone)/shellNum").GetComponent<Text>().text);
                _game.Run(3);
            }
            int diamonds = Me.Diamonds;
            lock (_world)
                Me.Diamonds = 10;
            Global.userData.Diamond.Value = 10;
            Program.Execute("hold Dungeon(Clone)/cannon 0.5");
            Assert.True(_game.RunUntil(() => QuickBuyProp.Active && _game.Find("QuickBuyProp(Clone)/price").GetComponent<Text>().text == "10", 10), "no quick-buy window");
            Assert.Equal("5", _game.Find("QuickBuyProp(Clone)/count").GetComponent<Text>().text);
            _game.Click("QuickBuyProp(Clone)/buyButton");
            _game.CloseReward();
            Assert.Equal(5, Me.Get("dungeongun"));
            Assert.Equal(0, Me.Diamonds);
            Assert.True(_game.RunUntil(() => _game.Find("UI_DungeonBattle(Clone)/shellNum").GetComponent<Text>().text == "5/5", 10));
            lock (_world)
                Me.Diamonds = diamonds;
            Global.userData.Diamond.Value = diamonds;
            // Out of the fight by the exit button; the player's own boss, summoned with his free summon.
            _game.Click("UI_DungeonExit(Clone)/Container/Exit");
            Assert.True(_game.RunUntil(() => MonoSingleton<DungeonMgr>.Instance.IsStage(DungeonStage.NotInBattle), 10));
            // The summon window is closed by its close button, then opened again.
            _game.Click("UI_DungeonMain(Clone)/_summonBtn");
            Assert.True(_game.RunUntil(() => _game.Find("UI_DungeonUseSummon(Clone)/_closeBtn") != null, 10));
            // The player waits for it to slide in: closed while it slides, its showing is cut short with the screen's input still held.
            _game.Run(1);
            _game.Click("UI_DungeonUseSummon(Clone)/_closeBtn");
            Assert.True(_game.RunUntil(() => _game.Find("UI_DungeonUseSummon(Clone)") == null, 10), "the summon window stays open");
            _game.Click("UI_DungeonMain(Clone)/_summonBtn");
            Assert.True(_game.RunUntil(() => _game.Find("UI_DungeonUseSummon(Clone)/_guideClickTarget") != null, 10));
            _game.Click("UI_DungeonUseSummon(Clone)/_guideClickTarget");
            Assert.True(_game.RunUntil(() => MonoSingleton<DungeonMgr>.Instance.IsStage(DungeonStage.InMyBattle) && Me.Dungeon != null && _game.Find("UI_DungeonUseSummon(Clone)") == null, 15));
            Dungeon boss = Me.Dungeon;
            _game.Run(3);
            Program.Execute("hold Dungeon(Clone)/cannon 0.5");
            Assert.True(_game.RunUntil(() => boss.Damage.ContainsKey(Me.Uid) && _game.Find("Dungeon(Clone)/bossCtrl/BossHp/Hp").GetComponent<Text>().text == boss.RemainHp + "/" + boss.Hp, 15), "the boss's HP does not follow the shot");
            // The invite window lists the friends; each is sent the dungeon's help message, and they come and shoot.
            _game.Click("UI_DungeonBattle(Clone)/inviteBtn");
            Assert.True(_game.RunUntil(() => _game.Find("UI_DungeonInvite(Clone)/_content/_itemPrefab(Clone)") != null, 10));
            foreach (Transform row in _game.Find("UI_DungeonInvite(Clone)/_content").transform.Cast<Transform>().Where(r => !string.IsNullOrEmpty(r.Find("_name").GetComponent<Text>().text)).ToList())
                _game.Click(row.Find("_inviteBtn").gameObject);
            _game.Click("UI_DungeonInvite(Clone)/_closeBtn");
            Assert.True(_game.RunUntil(() => _game.Find("UI_DungeonRewardGet(Clone)/Claim") != null, 300), "the friends do not finish the boss");
            Assert.Equal("0/" + boss.Hp, _game.Find("Dungeon(Clone)/bossCtrl/BossHp/Hp").GetComponent<Text>().text);
            Assert.True(boss.Damage.Count > 1);
            Assert.True(_game.RunUntil(() => _game.Find("UI_DungeonRewardGet(Clone)/detailList").transform.childCount == boss.Damage.Count, 10));
            Assert.Equal(boss.Damage.OrderByDescending(x => x.Value).Select(x => x.Value.ToString()), _game.Find("UI_DungeonRewardGet(Clone)/detailList").transform.Cast<Transform>().Select(i => i.Find("damage").GetComponent<Text>().text));
            long reward = (long)GameServer.Server.DungeonDamageCoins * boss.Damage[Me.Uid], money = Me.Money;
            _game.Click("UI_DungeonRewardGet(Clone)/Claim");
            _game.CloseReward();
            Assert.Equal(money + reward, Me.Money);
            Assert.Contains(Me.Uid, boss.Rewarded);
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value == Me.Money && MonoSingleton<DungeonMgr>.Instance.IsStage(DungeonStage.NotInBattle) && _game.Find("UI_DungeonRewardGet(Clone)") == null, 10));
            _game.Click("UI_DungeonExit(Clone)/Container/Exit");
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !Global.Camera.Busy, 30));
        }

        // By clicks: the wheel's carnival entrance turns it into the carnival wheel, whose bomb lands on a friend's building;
        // Anna's bomb on the player's first building (boom push) is defused on the right line from its bubble, after a request to Anna,
        // online on her phone, to help; the carnival panel of the activity center exchanges the pieces for coins.
        [Fact]
        public void CarnivalBombIsPlantedDefusedAndItsPiecesExchanged()
        {
            const string Entrance = "Wheel/WheelBody/BoomEntrance(Clone)", Bubble = "Island/canvas/BombPanel(Clone)/Button(Clone)", Win = "UIDefuseBomb(Clone)/Container/";
            Player anna = _world.Find(10002);
            lock (_world)
                foreach (Player o in _world.Others(Me))
                {
                    // A friend's mercy (a rule test's) would ask first whether to spare him.
                    o.Shields = 0;
                    o.MercyTimes = 0;
                    // Another's bomb holds the first building: the guide's finger goes to the first one a bomb can take.
                    if (o.Buildings[0] > 0)
                        o.Bombs[1] = new Bomb { Attacker = anna.Uid, Until = World.Now + Server.BombSeconds };
                }
            _game.CloseStartPopupsAsTheyCome();
            _game.Click(Entrance);
            Assert.True(_game.RunUntil(() => global::Wheel.IsCarnivalWheel && GameStateMgr.Instance.WheelButonEnabled.Value && !global::Wheel.Instance.IsPlaying, 20), "no carnival wheel");
            long money = Me.Money;
            Spin(1);
            Assert.True(_game.RunUntil(() => _game.Find("AttackSelect/Building0")?.activeInHierarchy == true, 30), "no building to bomb");
            Player friend = _world.Find(Me.FireTarget);
            int b = Enumerable.Range(0, Tables.BuildingNum).First(i => friend.Buildings[i] > 0 && friend.Hp[i] > 0 && !friend.Bombs.ContainsKey(i + 1));
            Assert.True(_game.RunUntil(() => _game.Find("AttackSelect/Building" + b).GetComponent<Button>().interactable, 10), "the building can't be chosen");
            // The first bomb's guide masks the buildings until its finger points at one: the tap waits for it.
            Assert.True(_game.RunUntil(() => !GuideMgr.Instance.IsGuideingById(GuideID.CarnivalBombAttackGuide)
                || UIGuide.Instance.GetComponentInChildren<GuideFinger>(true) is GuideFinger f && !f.hidden && f.target?.transform == _game.Find("AttackSelect/Building" + b).transform, 10), "no finger on the building");
            _game.Click("AttackSelect/Building" + b);
            Confirm();
            Assert.Equal(Me.Uid, friend.Bombs[b + 1].Attacker);
            Assert.Equal(money + GameServer.Tables.Price(friend.Island, b, 0), Me.Money);
            // The guide's last dialog (the bomb is planted) is read before the entrance takes a tap again.
            Assert.True(_game.RunUntil(() => !GuideMgr.Instance.IsGuideingById(GuideID.CarnivalBombAttackGuide), 20), "the bomb guide doesn't end");
            _game.Click(Entrance);
            Assert.True(_game.RunUntil(() => global::Wheel.IsNormalWheel && GameStateMgr.Instance.WheelButonEnabled.Value, 20), "not back on the island's wheel");
            lock (_world)
            {
                friend.Bombs.Remove(b + 1);
                foreach (Player o in _world.Others(Me))
                    o.Bombs.Remove(1);
                Me.Bombs.Clear();
                Me.Buildings[0] = System.Math.Max(1, Me.Buildings[0]);
                Me.Hp[0] = 1;
                anna.WheelStatus = "boom";
                anna.FireTarget = Me.Uid;
                Me.Props["carnivalPiece"] = 2;
            }
            Assert.Equal(0, (int)Post(_game, anna, "userweapon/boom/", ("puid", Me.Uid), ("id", 1), ("type", 0))["ret"]);
            CloseNews();
            _game.Click("Island");
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Island && !Global.Camera.AniMoving && GameStateMgr.Instance.InputEnabled.Value, 20), "not on the island");
            Assert.True(_game.RunUntil(() => _game.Find(Bubble)?.GetComponent<BombButton>().Visible == true, 20), "no bomb bubble");
            // The island's reload renews its bomb data: the window opened before it lands would miss the result.
            _game.Run(2);
            _game.Click(Bubble + "/Bubble");
            Assert.True(_game.RunUntil(() => _game.Find(Win + "Defuse/Lines") != null, 10), "no defuse window");
            // Anna signs in on her phone: the player asks her to help, and the request's "Go to chat" lands on the friends window's chat
            // tab, where her row holds the request; the player closes it and opens the bomb again.
            using (var phone = new SecondPlayer(_game, null, "2000000000" + anna.Uid))
            {
                phone.SignIn(true);
                Assert.True(_game.RunUntil(() => MonoSingleton<FriendMgr>.Instance.GetFriendByUid(anna.Uid).isOnline, 10), "Anna isn't online");
                _game.Click(Win + "AskHelp");
                Assert.True(_game.RunUntil(() => _game.Find("UIAskForHelp(Clone)/Container/AskHelp")?.activeInHierarchy == true, 10), "no ask-help window");
                _game.Run(1);
                _game.Click("UIAskForHelp(Clone)/Container/AskHelp");
                Assert.True(_game.RunUntil(() => _game.Find("UIConfirmOption(Clone)/Container/Confirm")?.activeInHierarchy == true, 10), "no confirm window");
                _game.Run(1);
                _game.Click("UIConfirmOption(Clone)/Container/Confirm");
                Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/Chat/List")?.activeInHierarchy == true && _game.Find("UI_MyFriends(Clone)/Chat/List").transform.Cast<Transform>()
                    .Any(r => r.Find("_nick").GetComponent<Text>().text.StartsWith(anna.Name.ShortenNick(6))), 10), "no chat row of Anna's");
                _game.Run(1);
                _game.Click("UI_MyFriends(Clone)/Close");
                Assert.True(_game.RunUntil(() => _game.Find("UI_MyFriends(Clone)/Close") == null && _game.Find(Bubble)?.GetComponent<BombButton>().Visible == true, 10), "the friends window stays");
                _game.Click(Bubble + "/Bubble");
                Assert.True(_game.RunUntil(() => _game.Find(Win + "Defuse/Lines") != null, 10), "no defuse window");
            }
            Assert.Equal(Me.Bombs[1].Id, Global.islandData.bombDataDict[0].BombId);
            _game.Click(Win + "Defuse/Lines/" + Me.Bombs[1].RightLine + "/Button");
            Assert.True(_game.RunUntil(() => Me.Bombs.Count == 0, 10));
            Assert.True(_game.RunUntil(() => Global.islandData.bombDataDict[0].DefuseStatus == BombDefuseStatus.CutRight, 10));
            Assert.Equal(3, Me.Get("carnivalPiece"));
            Assert.Equal(1f, Me.Hp[0]);
            Assert.True(_game.RunUntil(() => _game.Find(Win + "Close")?.activeInHierarchy != true, 10), "the defuse window stays open");
            // The piece the right line earns is shown in a reward pop-up.
            _game.CloseReward();
            _game.Click("UI_Island(Clone)/BackContainer/BackBtn");
            Assert.True(_game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !Global.Camera.AniMoving, 20));
            CloseNews();

            Tests.Meta.Activities.Open(_game, "Limit", "carnival");
            Assert.True(_game.RunUntil(() => _game.Find("UICarnival(Clone)/List/Item(Clone)/_expendTxt")?.GetComponent<Text>().text == "3/3", 10), "no exchange row");
            money = Me.Money;
            _game.Click("UICarnival(Clone)/List/Item(Clone)/_exchangeBtn");
            Assert.True(_game.RunUntil(() => Me.Get("carnivalPiece") == 0, 10), "no exchange");
            Assert.Equal(money + 30000, Me.Money);
            _game.CloseReward();
            Assert.Equal("0/3", _game.Find("UICarnival(Clone)/List/Item(Clone)/_expendTxt").GetComponent<Text>().text);
            Tests.Meta.Activities.Close(_game, WinID.UICarnival);
        }

        // The guest logs in again with the world's carnival of a kind (the client reads it at login).
        private void Relogin(string carnival)
        {
            lock (_world)
                _world.Carnival.Type = carnival;
            // The start's pop-ups still to come would open over the login screen.
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            EventCenter.Invoke("Logout", null);
            Assert.True(_game.RunUntil(() => Object.FindObjectOfType<LoginButtonFacebook>() != null, 30));
            _game.Click("Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton");
            // The confirm window of a device that has (had) another account, or of one that has none.
            string[] confirm = { "UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest", "UIIOSGuestLoginConfirm_NoAccount(Clone)/_buttonGuestLogin" };
            Assert.True(_game.RunUntil(() => confirm.Any(b => _game.Find(b) != null), 5));
            _game.Click(confirm.First(b => _game.Find(b) != null));
            _game.MainScreen(LoginType.Guest);
        }

        // Collect coins, by clicks: with the carnival turned to collect coins, the carnival wheel's carnival segment opens the
        // game; the catcher, dragged through LeanTouch, catches falling items by their 2D triggers until a bomb or the clock ends it,
        // and carnival/gainCoinReward pays the coins the game counted. The carnival is a bomb one again at the end.
        [Fact]
        public void CollectCoinsCatchesFallingItemsAndPaysTheCoins()
        {
            const string Win = "UICollectCoins(Clone)/Canvas/", Entrance = "Wheel/WheelBody/BoomEntrance(Clone)";
            try
            {
                Relogin("gainCoin");
                Assert.True(_game.RunUntil(() => MonoSingleton<CarnivalMgr>.Instance.CheckCanSwitchWheel(false) && _game.Find(Entrance) != null && GameStateMgr.Instance.WheelButonEnabled.Value, 60), "no carnival entrance");
                _game.Click(Entrance);
                Assert.True(_game.RunUntil(() => global::Wheel.IsCarnivalWheel && GameStateMgr.Instance.WheelButonEnabled.Value && !global::Wheel.Instance.IsPlaying, 20), "no carnival wheel");
                long money = Me.Money;
                Spin(1);
                Assert.Equal("gainCoin", Me.WheelStatus);
                int energy = Me.Energy;
                long pieces = Me.Get("carnivalPiece");
                Assert.True(_game.RunUntil(() => _game.Find(Win + "FallItems")?.transform.Cast<Transform>().Any(i => i.gameObject.activeSelf) == true, 30), "nothing falls");
                Program.Execute("drag " + Win + "Collector -100 0");
                Assert.True(_game.Find(Win + "Collector").transform.localPosition.x < 0, "the catcher does not move");
                Assert.True(_game.RunUntil(() => { lock (_world) return Me.WheelStatus == ""; }, 600), "no reward asked");
                long caught = long.Parse(_game.Find(Win + "CollectMoney/Value").GetComponent<Text>().text.Replace(",", ""));
                Assert.True(caught > 0 || _game.Find(Win + "Collector/BoomEffect").activeSelf, "nothing caught");
                Assert.Equal(money + caught * Me.WheelMultiple, Me.Money);
                Assert.True(_game.RunUntil(() => _game.Find("UICollectCoins(Clone)") == null && Global.userData.Money.Value == Me.Money, 60), "the game stays open");
                // Caught energy and carnival pieces are shown in a reward pop-up after the game.
                if (Me.Energy > energy || Me.Get("carnivalPiece") > pieces)
                    _game.CloseReward();
                Assert.True(_game.RunUntil(() => GameStateMgr.Instance.ContentEnabled.Value, 10));
                _game.Click(Entrance);
                Assert.True(_game.RunUntil(() => global::Wheel.IsNormalWheel && GameStateMgr.Instance.WheelButonEnabled.Value, 20), "not back on the island's wheel");
            }
            finally
            {
                Relogin("boom");
            }
        }
    }
}
