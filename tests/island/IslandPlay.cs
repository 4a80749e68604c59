using System.Linq;
using GameServer;
using Xunit;

namespace Tests.Island
{
    // Runs the shared game for the island tests.
    public static class IslandPlay
    {
        // The main screen, with the panels that pop up one after another at the start (newbie login, gift bag, friends
        // online, a spin's pushed reward...) closed as the player would, until none has come for 5 seconds.
        public static void Ready(GameFixture game)
        {
            Assert.True(game.RunUntil(() => Global.gameStatus == GameStatus.Playing, 120));
            game.RunUntil(() => GameStateMgr.Instance.InputEnabled.Value, 10);
            for (float t = 0, quiet = 0; t < 60 && quiet < 5; t += 0.5f, quiet += 0.5f)
            {
                game.CloseStartPopups();
                foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
                    if (popup.visible && popup.isPopup)
                    {
                        CoroutineProxy.Start(popup.Hide());
                        quiet = 0;
                    }
                game.Run(0.5f);
            }
        }

        // The fire spin's target panel is up: the player aims at the target from its tab (0: revenge, 1: friends), unless the spin
        // aimed at him already.
        public static void AimAt(GameFixture game, Player target, int tab)
        {
            const string Panel = "AttackTargetPanel/Container/";
            if (game.Server.World.Me.FireTarget == target.Uid)
                return;
            game.Click(Panel + "Head/Tab/TabGroup/TabButton_" + tab);
            UnityEngine.Transform row = null;
            Assert.True(game.RunUntil(() => (row = Row(game, Panel + "PanelMask/Panel/InnerBg/ScrollRect", target.Name, "Nick")) != null, 10), "no row of " + target.Name);
            game.Run(1);
            game.Click(row.Find("AttackButton").gameObject);
            Assert.True(game.RunUntil(() => AttackController.Instance.currentIslandData?.uid == target.Uid, 10));
        }

        // The shown row (an Item(Clone)) of a list whose name, at NICKPATH, starts so.
        public static UnityEngine.Transform Row(GameFixture game, string list, string nick, string nickPath)
        {
            return game.Find(list)?.transform.Cast<UnityEngine.Transform>().FirstOrDefault(r => r.name == "Item(Clone)" && r.gameObject.activeSelf && r.Find(nickPath).GetComponent<UnityEngine.UI.Text>().text?.StartsWith(nick) == true);
        }

        // What holds the game up when a wait runs out: the panels open and the content and camera state.
        public static string State()
        {
            string s = "camera " + Global.Camera.Status + ", content off by" + Off(GameStateMgr.Instance.ContentEnabled) + ", under popups off by" + Off(GameStateMgr.Instance.UnderPopupEnabled) + ", input off by" + Off(GameStateMgr.Instance.InputEnabled) + ", loading by" + Off(GameStateMgr.Instance.LoadingActive) + ", wheel off by" + Off(GameStateMgr.Instance.WheelButonEnabled)
                + ", game " + Global.gameStatus + (GuideMgr.Instance.IsGuideing ? ", guide on" : "") + (Global.Camera.AniMoving ? ", camera moving" : "")
                + (Global.Camera.Cloud.visible ? ", clouds" : "") + (TipsPanel.IsDisableBackbtn ? ", tips hold the back key" : "") + (Global.isFindingNewIsland ? ", finding an island" : "") + ", popups:";
            foreach (Popup popup in UnityEngine.Object.FindObjectsOfType<Popup>())
                if (popup.visible)
                    s += " " + popup.name;
            return s;
        }

        static string Off(GameState state)
        {
            ulong channels = (ulong)typeof(GameState).GetField("_stateChannels", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(state);
            string s = "";
            for (int i = 0; i < 64; i++)
                if (((channels >> i) & 1) == (state.DefaultValue ? 0ul : 1ul))
                    s += " " + (GameStateChannel)i;
            return s;
        }

        // The server's world pays the island's last build (all built but building 0's last level); the player builds it from the build menu.
        public static void BuildTheLast(GameFixture game)
        {
            Player me = game.Server.World.Me;
            lock (game.Server.World)
            {
                for (int b = 0; b < Tables.BuildingNum; b++)
                {
                    me.Buildings[b] = b == 0 ? Tables.MaxLevel - 1 : Tables.MaxLevel;
                    me.Hp[b] = 1;
                }
                me.Money += Server.BuildPrice(me, 0, Tables.MaxLevel - 1);
            }
            Global.islandData.ParseBuildings(LitJson.JsonMapper.ToObject(Server.Planet(me).ToJsonString()), false);
            Global.userData.Money.Value = me.Money;
            if (!UIMenu.Instance.HasPopup)
                game.Click("UI_Menu/Switch");
            game.Click("UI_Menu/Upper/build/Info");
            Assert.True(game.RunUntil(() => UIIslandUpgrade.Visible, 20));
            game.Click("UI_IslandUpgrade(Clone)/Item0");
        }

        // The news of a raid on the player (its push comes on the socket) is closed by its confirm button once it shows.
        public static void CloseNews(GameFixture game)
        {
            for (float wait = 10; game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIInform>() != null, wait); wait = 3)
            {
                game.Click(UnityEngine.Object.FindObjectOfType<UIInform>().confirmButton.gameObject);
                game.Run(1);
            }
        }

        // A building of the player's that stands; the build menu raises an unbuilt one if none does.
        public static int Standing(GameFixture game)
        {
            Player me = game.Server.World.Me;
            int b = Enumerable.Range(0, Tables.BuildingNum).Where(i => me.Buildings[i] > 0 && me.Hp[i] >= 1).DefaultIfEmpty(-1).First();
            if (b >= 0)
                return b;
            b = System.Array.IndexOf(me.Buildings, 0);
            if (!UIMenu.Instance.HasPopup)
                game.Click("UI_Menu/Switch");
            game.Click("UI_Menu/Upper/build/Info");
            Assert.True(game.RunUntil(() => UIIslandUpgrade.Visible, 20), State());
            game.Click("UI_IslandUpgrade(Clone)/Item" + b);
            Assert.True(game.RunUntil(() => me.Buildings[b] > 0 && !UIIslandUpgrade.IsRequesting && GameStateMgr.Instance.InputEnabled.Value && !Global.Camera.AniMoving, 10), State());
            UnityEngine.Input.PressKey(UnityEngine.KeyCode.Escape);
            Assert.True(game.RunUntil(() => !UIIslandUpgrade.Visible, 5));
            BackToWheel(game);
            return b;
        }

        // The news of a raid shows the damage on the island, whose back button returns to the wheel.
        public static void Settle(GameFixture game)
        {
            game.Run(3);
            if (Global.Camera.Status == CameraStatus.Island)
                BackToWheel(game);
            Assert.True(game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !Global.Camera.AniMoving && GameStateMgr.Instance.InputEnabled.Value, 30), State());
        }

        // A tap on the island takes the camera from the wheel to it.
        public static void ToIsland(GameFixture game)
        {
            game.Click(Global.selfIsland.gameObject);
            Assert.True(game.RunUntil(() => Global.Camera.Status == CameraStatus.Island && !Global.Camera.AniMoving && GameStateMgr.Instance.InputEnabled.Value, 20), State());
        }

        // The island's back button takes the camera back to the wheel.
        public static void BackToWheel(GameFixture game)
        {
            Assert.True(game.RunUntil(() => Global.Camera.Status == CameraStatus.Island && !Global.Camera.AniMoving && GameStateMgr.Instance.InputEnabled.Value, 20), State());
            game.Click("UI_Island(Clone)/BackContainer/BackBtn");
            Assert.True(game.RunUntil(() => Global.Camera.Status == CameraStatus.Play && !Global.Camera.AniMoving, 20), State());
        }
    }
}
