/*
 * Exercises pets, the puzzle and the handbook by clicking through their panels. After each action
 * it checks that the server's Player in the fixture's World and the client's caches (PetMgr,
 * Global.userData, Global.islandData, UIPuzzle.Data) agree. Each test sets up its case by changing
 * World state under lock(W), then brings the client level with it: it reloads through
 * pets.LoadDatas or ParseBuildings, or copies values into Global.userData by hand. Before each
 * click the tests wait for the panel's switching lock to clear and for input to be enabled, so the
 * click reaches a panel that has settled. The gift-code test undoes its changes in a finally
 * block, so later tests see the eel as not owned.
 */
using System.Linq;
using GameServer;
using Xunit;

namespace Tests.Island
{
    // Pets and the puzzle from their buttons in the activity list; the handbook from its menu button.
    [Collection("game")]
    public class CollectionTests
    {
        /// <summary>
        /// xUnit hands in the fixture for the "game" collection; its server's World holds the state
        /// that every test here reads and changes.
        /// </summary>
        private readonly GameFixture _game;
        /// <summary>
        /// Read through the fixture on each access, so it always points at the current server's
        /// World.
        /// </summary>
        private World W { get { return _game.Server.World; } }

        public CollectionTests(GameFixture game)
        {
            _game = game;
            // xUnit builds a new instance for each test, so this runs before every test in the
            // class.
            IslandPlay.Ready(game);
        }

        /// <summary>
        /// Waits until the PetMgr singleton exists and knows Server.FirstPet, meaning the client
        /// has loaded its pet data; fails the test otherwise.
        /// </summary>
        private PetMgr Pets()
        {
            Assert.True(_game.RunUntil(() => PetMgr.Instance != null && PetMgr.Instance.CheckID(Server.FirstPet), 20));
            return PetMgr.Instance;
        }

        // The activity list's switch opens the inner list, whose button of the activity opens it.
        private void OpenActivity(string id)
        {
            // The activity's button must exist before the inner list is opened; the switch is
            // clicked only while the inner list is hidden, so an already open list is left as it
            // is.
            Assert.True(_game.RunUntil(() => ActivityCenterUI.Instance != null && ActivityCenterUI.Instance.GetActBtnRectTrans(id) != null, 20));
            if (!ActivityCenterUI.Instance.IsInnerActShow)
                _game.Click("UI_ActivityCenter/Switch/_actSwitchBtn");
            Assert.True(_game.RunUntil(() => ActivityCenterUI.Instance.IsInnerActShow && GameStateMgr.Instance.InputEnabled.Value, 10));
            _game.Click("UI_ActivityCenter/Switch/Inner/" + id);
        }

        [Fact]
        public void PetPanelLevelsUpAPetWithItsPatches()
        {
            PetMgr pets = Pets();
            UIPetMgr panel = CSharpSingleton<UIPetMgr>.Instance;
            Player me = W.Me;
            Pet pet = me.Pets[Server.FirstPet];
            // The level is captured before the grant; later asserts compare against level + 1.
            int level = pet.Level;
            lock (W)
                me.Props["pet4"] = 5 * (level + 1);
            // The lock changed only the server's Player, so the client's property copy is set by
            // hand to match it.
            Global.userData.GetUserPropertyData("pet4").Value = me.Get("pet4");
            OpenActivity("pet");
            Assert.True(_game.RunUntil(() => panel.Is1stActive && !panel.SwitchingLock && GameStateMgr.Instance.InputEnabled.Value, 30), IslandPlay.State());
            // Only a card bound to data and to the first pet is clicked; First throws if the panel
            // shows no such card.
            _game.Click(UnityEngine.Object.FindObjectsOfType<UIPetCard>().First(c => c.Data != null && c.id == Server.FirstPet).gameObject);
            Assert.True(_game.RunUntil(() => panel.UI2ndShowingId == Server.FirstPet && !panel.SwitchingLock && GameStateMgr.Instance.InputEnabled.Value, 10), IslandPlay.State());
            _game.Click("UI_PetBG(Clone)/container/UI_Pet2nd(Clone)/btnLvUp");
            // Waits on the client's pet data; the server's Pet is checked just after.
            Assert.True(_game.RunUntil(() => pets.GetData(Server.FirstPet).level == level + 1 && GameStateMgr.Instance.InputEnabled.Value, 10), IslandPlay.State());
            Assert.Equal(level + 1, pet.Level);
            // Both sides empty: the server's "pet4" prop and the client's patch count.
            Assert.Equal(0, me.Get("pet4"));
            Assert.Equal(0, pets.GetData(Server.FirstPet).PatchData.Value);
            Assert.True(_game.RunUntil(() => _game.Find("UI_PetBG(Clone)/container/UI_Pet2nd(Clone)/title/Lv/_lvText").GetComponent<UnityEngine.UI.Text>().text == (level + 1).ToString(), 5));
            // The first back click returns from the pet's page to the list; the wait lets the
            // switch finish before the second click closes the panel.
            _game.Click("UI_PetBG(Clone)/_btnBack");
            Assert.True(_game.RunUntil(() => panel.Is1stActive && !panel.Is2ndActive && !panel.SwitchingLock, 10), IslandPlay.State());
            _game.Click("UI_PetBG(Clone)/_btnBack");
            Assert.True(_game.RunUntil(() => !panel.SwitchingLock && GameStateMgr.Instance.UIMainVisible.Value && Global.Camera.Status == CameraStatus.Play && GameStateMgr.Instance.InputEnabled.Value, 20), IslandPlay.State());
            // The panel opens again, its pets shown as before, and closes.
            OpenActivity("pet");
            Assert.True(_game.RunUntil(() => panel.Is1stActive && !panel.SwitchingLock && GameStateMgr.Instance.InputEnabled.Value, 30), IslandPlay.State());
            // Proves that reopening rebuilds the cards with data for the first pet.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<UIPetCard>(), c => c.Data != null && c.id == Server.FirstPet);
            // Its help lists the pets' three pages in order, opened again too; the back key closes it, and the pets stay.
            _game.ReadHelp("UI_PetBG(Clone)/sharkAssistBtn", "UIPet");
            Assert.True(panel.Is1stActive);
            _game.Click("UI_PetBG(Clone)/_btnBack");
            Assert.True(_game.RunUntil(() => !panel.SwitchingLock && GameStateMgr.Instance.UIMainVisible.Value && Global.Camera.Status == CameraStatus.Play && GameStateMgr.Instance.InputEnabled.Value, 20), IslandPlay.State());
        }

        // A resting pet is carried as the pet guide shows it: the free socket's tap masks the window, the pet's card flies it
        // into the socket, and the window's close sends the socket to the server.
        [Fact]
        public void ARestingPetIsCarriedFromItsCardIntoTheSocket()
        {
            PetMgr pets = Pets();
            UIPetMgr panel = CSharpSingleton<UIPetMgr>.Instance;
            Pet pet = W.Me.Pets[Server.FirstPet];
            // Puts the pet at rest on the server; LoadDatas then reloads the client so that it no
            // longer counts the pet as carried.
            lock (W)
                pet.Status = (int)PetStatus.rest;
            pets.LoadDatas();
            Assert.True(_game.RunUntil(() => !pets.IsLoading && !pets.IsCarried(Server.FirstPet), 10));
            OpenActivity("pet");
            Assert.True(_game.RunUntil(() => panel.Is1stActive && !panel.SwitchingLock && GameStateMgr.Instance.InputEnabled.Value, 30), IslandPlay.State());
            // Tapping the free socket's area puts the panel into its carry mask straight away, so
            // no wait is needed before the assert.
            _game.Click("UI_PetBG(Clone)/container/UI_Pet1st(Clone)/carryArea/_");
            Assert.True(panel.IsCarryMasking);
            _game.Click(UnityEngine.Object.FindObjectsOfType<UIPetCard>().First(c => c.Data != null && c.id == Server.FirstPet).gameObject);
            Assert.True(_game.RunUntil(() => !panel.IsCarryMasking && GameStateMgr.Instance.InputEnabled.Value, 60), IslandPlay.State());
            // The client already holds the pet in the free socket; the server's status only
            // changes after the close below.
            Assert.Equal(Server.FirstPet, pets.GetData(PetStatus.carryFree).id);
            _game.Click("UI_PetBG(Clone)/_btnBack");
            Assert.True(_game.RunUntil(() => pet.Status == (int)PetStatus.carryFree && GameStateMgr.Instance.UIMainVisible.Value && GameStateMgr.Instance.InputEnabled.Value, 20), IslandPlay.State());
        }

        // A pet whose patches reach its unlock count becomes the player's own: once the window of a gift code's reward of the eel's
        // patches closes, the eel is unlocked (the server's level-up from 0 to 1) and shown as new; it rests, owned, in the pet data.
        [Fact]
        public void PatchesReachingTheUnlockCountUnlockThePet()
        {
            PetMgr pets = Pets();
            Player me = W.Me;
            Pet eel = me.Pets[PetID.electricEel];
            // The code "EEL" rewards five of the "pet2" prop, which this test expects to be spent
            // to 0 when the eel unlocks.
            lock (W)
                W.GiftCodes["EEL"] = new[] { ("pet2", 5L) };
            // The finally block restores the world even when an assert fails, so the eel stays
            // unowned for other tests.
            try
            {
                _game.OpenSettings();
                _game.Click("SettingsPanel(Clone)/bonusExchangeButton");
                Assert.True(_game.RunUntil(() => _game.Find("BonusExchangePanel(Clone)/inputField") != null && GameStateMgr.Instance.InputEnabled.Value, 10), "no gift code window");
                // Types the code into the window's input field.
                Program.Execute("type BonusExchangePanel(Clone)/inputField EEL");
                _game.Click("BonusExchangePanel(Clone)/exchangButton");
                _game.CloseReward();
                Assert.True(_game.RunUntil(() => UINewPet.isShowing && _game.Find("UI_NewPet(Clone)/petName")?.GetComponent<UnityEngine.UI.Text>().text == "Electric eel", 10), "no new pet " + IslandPlay.State());
                // The server has raised the eel from level 0 to 1 and left it at rest.
                Assert.Equal(1, eel.Level);
                Assert.Equal((int)PetStatus.rest, eel.Status);
                Assert.Equal(0, me.Get("pet2"));
                _game.Click("UI_NewPet(Clone)/OK");
                Assert.True(_game.RunUntil(() => !UINewPet.isShowing && !pets.IsLoading && GameStateMgr.Instance.InputEnabled.Value, 10), IslandPlay.State());
                Assert.True(pets.OwnPet(PetID.electricEel));
                Assert.True(pets.GetData(PetID.electricEel).HasNewTag);
            }
            finally
            {
                lock (W)
                {
                    // The code is removed from both the world's list and the player's used codes,
                    // so a rerun can redeem it again.
                    W.GiftCodes.Remove("EEL");
                    me.UsedCodes.Remove("EEL");
                    eel.Level = 0;
                    eel.Status = (int)PetStatus.notOwn;
                    me.Props["pet2"] = 0;
                }
                // Reloads the client and waits until PetMgr no longer owns the eel.
                pets.LoadDatas();
                Assert.True(_game.RunUntil(() => !pets.IsLoading && !pets.OwnPet(PetID.electricEel), 10));
            }
        }

        // Feeding with no heart opens the quick buy on the shop's heart row, whose hearts then feed the pet one energy each; with no
        // patches the level-up is refused and the patch tip says where to find them; a socket the player's stars don't open
        // is refused and the panel reloads the pets as the server has them.
        [Fact]
        public void PetFeedLevelAndCarryRules()
        {
            const string Pet2nd = "UI_PetBG(Clone)/container/UI_Pet2nd(Clone)/";
            PetMgr pets = Pets();
            UIPetMgr panel = CSharpSingleton<UIPetMgr>.Instance;
            Player me = W.Me;
            Pet pet = me.Pets[Server.FirstPet];
            lock (W)
            {
                // Zero energy and zero hearts make the feed button open the quick buy; zero "pet4"
                // makes the level-up refuse; at least 5 diamonds pay for the five hearts priced at
                // "5".
                pet.Mp = 0;
                pet.MpAt = World.Now;
                me.Props["heart"] = 0;
                me.Props["pet4"] = 0;
                me.Diamonds = System.Math.Max(me.Diamonds, 5);
            }
            // The client's diamond, heart and patch values are set by hand to the values the lock
            // gave the server.
            Global.userData.Diamond.Value = me.Diamonds;
            Global.userData.Heart.Value = 0;
            Global.userData.GetUserPropertyData("pet4").Value = 0;
            pets.LoadDatas();
            Assert.True(_game.RunUntil(() => !pets.IsLoading && pets.GetData(Server.FirstPet).mp == 0, 10));
            OpenActivity("pet");
            Assert.True(_game.RunUntil(() => panel.Is1stActive && !panel.SwitchingLock && GameStateMgr.Instance.InputEnabled.Value, 30), IslandPlay.State());
            _game.Click(UnityEngine.Object.FindObjectsOfType<UIPetCard>().First(c => c.Data != null && c.id == Server.FirstPet).gameObject);
            Assert.True(_game.RunUntil(() => panel.UI2ndShowingId == Server.FirstPet && !panel.SwitchingLock && GameStateMgr.Instance.InputEnabled.Value, 10), IslandPlay.State());
            _game.Click(Pet2nd + "energy/btnFeed");
            // Waits for the quick buy to show a price of 5 and a count of 5, i.e. five hearts for
            // five diamonds.
            Assert.True(_game.RunUntil(() => QuickBuyProp.Active && GameStateMgr.Instance.InputEnabled.Value && _game.Find("QuickBuyProp(Clone)/price").GetComponent<UnityEngine.UI.Text>().text == "5", 10), "no heart to buy");
            Assert.Equal("5", _game.Find("QuickBuyProp(Clone)/count").GetComponent<UnityEngine.UI.Text>().text);
            _game.Click("QuickBuyProp(Clone)/buyButton");
            _game.CloseReward();
            Assert.Equal(5, me.Get("heart"));
            Assert.True(_game.RunUntil(() => Global.userData.Heart.Value == 5, 10));
            // One feed costs one heart and gives one energy: hearts 5 → 4, energy 0 → 1.
            _game.Click(Pet2nd + "energy/btnFeed");
            Assert.True(_game.RunUntil(() => pets.GetData(Server.FirstPet).mp == 1, 10));
            Assert.Equal(4, me.Get("heart"));
            Assert.Equal(4, Global.userData.Heart.Value);

            int level = pet.Level;
            _game.Click(Pet2nd + "btnLvUp");
            Assert.True(_game.RunUntil(() => _game.Find("UI_PetChipTip(Clone)/Content")?.GetComponent<UnityEngine.UI.Text>().text == Language.GetText("UI.Pet.chipTip4", true) && GameStateMgr.Instance.InputEnabled.Value, 10), "no patch tip");
            // The refused level-up leaves the level unchanged on both the server and the client.
            Assert.Equal(level, pet.Level);
            Assert.Equal(level, pets.GetData(Server.FirstPet).level);
            // The console's back command closes the patch tip window.
            Program.Execute("back");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIPetPatchTip) && GameStateMgr.Instance.InputEnabled.Value, 10), IslandPlay.State());
            _game.Click("UI_PetBG(Clone)/_btnBack");
            Assert.True(_game.RunUntil(() => panel.Is1stActive && !panel.Is2ndActive && !panel.SwitchingLock, 10), IslandPlay.State());
            _game.Click("UI_PetBG(Clone)/_btnBack");
            Assert.True(_game.RunUntil(() => !panel.SwitchingLock && GameStateMgr.Instance.UIMainVisible.Value && Global.Camera.Status == CameraStatus.Play && GameStateMgr.Instance.InputEnabled.Value, 20), IslandPlay.State());

            // A precondition: the player's stars are below the star socket's threshold, so the
            // server must refuse the move.
            Assert.True(me.Stars < Server.PetSocketStar);
            // SetCarryStatus changes only the client's data; RequestStatusChange sends it, and the
            // refusal makes the client reload.
            pets.SetCarryStatus(Server.FirstPet, PetStatus.carryStar);
            pets.RequestStatusChange(false);
            Assert.True(_game.RunUntil(() => !pets.IsCarring && !pets.IsLoading, 10));
            // Gives the reload that follows the refusal time to land before the client data is
            // checked.
            _game.Run(2);
            Assert.Equal(Server.FirstPet, pets.GetData(PetStatus.carryFree).id);
            // Id 0 shows that the star socket is empty again in the client data.
            Assert.Equal(0, pets.GetData(PetStatus.carryStar).id);
            Assert.Equal((int)PetStatus.carryFree, pet.Status);
        }

        // The handbook's page can't light while its island's handbook building is short of the top level, nor one of an island not
        // reached; once the building stands at the top, the panel's awaken button lights it and closes the panel.
        [Fact]
        public void HandbookPanelLightsThePageOnceItsBuildingIsDone()
        {
            Player me = W.Me;
            lock (W)
            {
                // One level below the top, then the client's island data is re-parsed from the
                // server's planet JSON so that HandbookMgr sees the new level.
                me.Buildings[Server.HandbookBuilding] = Tables.MaxLevel - 1;
                Global.islandData.ParseBuildings(LitJson.JsonMapper.ToObject(Server.Planet(me).ToJsonString()), false);
            }
            Assert.False(HandbookMgr.Instance.CanLighten(me.Island));
            // The next island fails as well, since the player hasn't reached it.
            Assert.False(HandbookMgr.Instance.CanLighten(me.Island + 1));
            lock (W)
            {
                me.Buildings[Server.HandbookBuilding] = Tables.MaxLevel;
                // Hp 1 is an undamaged building, the value the repair asserts elsewhere expect
                // after a repair.
                me.Hp[Server.HandbookBuilding] = 1;
                Global.islandData.ParseBuildings(LitJson.JsonMapper.ToObject(Server.Planet(me).ToJsonString()), false);
            }
            // The menu switch is clicked only when its popup is closed, so an already open menu
            // isn't toggled shut.
            if (!UIMenu.Instance.HasPopup)
                _game.Click("UI_Menu/Switch");
            _game.Click("UI_Menu/Upper/handbook/Info");
            Assert.True(_game.RunUntil(() => _game.Find("UI_Handbook(Clone)/_btnUnlock") != null && GameStateMgr.Instance.InputEnabled.Value, 20), IslandPlay.State());
            _game.Click("UI_Handbook(Clone)/_btnUnlock");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIHandbook) && Global.Camera.Status == CameraStatus.Play && GameStateMgr.Instance.InputEnabled.Value, 20), IslandPlay.State());
            // The page is lit on the client, and the server records the island in the player's
            // handbook.
            Assert.True(HandbookMgr.Instance.IsLighten(me.Island));
            Assert.True(me.Handbook.ContainsKey(me.Island));
        }

        // The nine kinds of pieces put on the picture's frame finish it (pic/take); the gift box then takes its reward, once.
        [Fact]
        public void PuzzlePiecesOnTheFrameFinishThePictureAndTheGiftRewardsIt()
        {
            Player me = W.Me;
            lock (W)
            {
                // Every kind gets at least one piece, so each can be placed on the frame.
                for (int i = 0; i < Server.PicCount; i++)
                    me.Pics[i] = System.Math.Max(1, me.Pics[i]);
                me.PicComplete = false;
            }
            // A copy of the counts taken before play; the array itself changes as pieces are
            // placed.
            int[] pics = (int[])me.Pics.Clone();
            long money = me.Money;
            int rewards = me.PicRewards;
            OpenActivity("pic");
            Assert.True(_game.RunUntil(() => UIPuzzle.Instance != null && UIPuzzle.Instance.PuzzleList.Count == Server.PicCount && GameStateMgr.Instance.InputEnabled.Value, 30), IslandPlay.State());
            // The bottom list's buttons are named 1 to PicCount; each placement waits for its
            // effect to end before the next click.
            for (int id = 1; id <= Server.PicCount; id++)
            {
                _game.Click("UI_Puzzle(Clone)/bottomList/" + id);
                Assert.True(_game.RunUntil(() => !UIPuzzle.Instance.isPlayUseEffect, 5));
            }
            Assert.True(_game.RunUntil(() => UIPuzzle.Data.isComplete && !UIPuzzle.Instance.isPlayFinishEffect, 20), IslandPlay.State());
            Assert.True(me.PicComplete);
            // Each kind spent exactly one piece; counts {3, 1, …} become {2, 0, …}.
            Assert.Equal(pics.Select(n => n - 1), me.Pics);
            _game.Click("UI_Puzzle(Clone)/giftDetail");
            _game.CloseReward();
            // Taking the gift closes the puzzle panel.
            Assert.True(_game.RunUntil(() => UIPuzzle.Instance == null, 10));
            Assert.Equal(rewards + 1, me.PicRewards);
            // The reward clears the completed flag, so the gift is taken only once; it raises the
            // coins and syncs them to the client.
            Assert.False(me.PicComplete);
            Assert.True(me.Money > money);
            Assert.Equal(me.Money, Global.userData.Money.Value);
        }

        // A piece sent to a friend leaves the player's pieces for his, and shows in his messages.
        [Fact]
        public void PuzzlePieceSentToAFriend()
        {
            // Needs at least one friend; the first is the receiver.
            Player me = W.Me, friend = W.Find(me.Friends[0]);
            // The friend data must be back before a piece can be sent to a friend.
            Assert.True(_game.RunUntil(() => MonoSingleton<FriendMgr>.Instance.IsFriendDataBack, 20));
            PuzzleData puzzle = UIPuzzle.Data;
            Assert.True(_game.RunUntil(() => puzzle.totalPuzzleList.Count == Server.PicCount, 10));
            lock (W)
                me.Pics[0] = System.Math.Max(1, me.Pics[0]);
            int mine = me.Pics[0], his = friend.Pics[0];
            // SendPuzzle is a coroutine, so it runs through CoroutineProxy and the test waits on
            // the server's count.
            CoroutineProxy.Start(puzzle.SendPuzzle(friend.Uid, 1));
            Assert.True(_game.RunUntil(() => me.Pics[0] == mine - 1, 10));
            Assert.Equal(his + 1, friend.Pics[0]);
            Assert.Contains(friend.PicMessages, m => m.From == me.Uid && m.PicId == 1);
        }
    }
}
