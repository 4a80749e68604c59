using System.Linq;
using Xunit;

namespace Tests.Meta
{
    // The activity center's panel as the player opens it from the main screen; its items are all named Item(Clone), so one is
    // clicked by its activity.
    internal static class Activities
    {
        public static void Open(GameFixture game, string tab, string id)
        {
            Assert.True(game.RunUntil(() => MonoSingleton<ActivityCenterMgr>.Instance.isDataBack, 30));
            game.Click("UI_ActivityCenter/Switch/Outer/Action");
            Assert.True(game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityPanel), 5));
            game.Click("UIActivityPanel(Clone)/Tabs/" + tab + "/button");
            ActivityItem item = UnityEngine.Object.FindObjectsOfType<ActivityItem>().First(i => i.actData != null && i.actData.id == id);
            game.Click(item.transform.Find("Button").gameObject);
            game.Run(1);
        }

        // The activity center's switch opens the inner list, whose button of the activity (a function's own entrance) opens it.
        public static void OpenInner(GameFixture game, string id)
        {
            Assert.True(game.RunUntil(() => ActivityCenterUI.Instance != null && ActivityCenterUI.Instance.GetActBtnRectTrans(id) != null, 20));
            if (!ActivityCenterUI.Instance.IsInnerActShow)
                game.Click("UI_ActivityCenter/Switch/_actSwitchBtn");
            Assert.True(game.RunUntil(() => ActivityCenterUI.Instance.IsInnerActShow && GameStateMgr.Instance.InputEnabled.Value, 10));
            game.Click("UI_ActivityCenter/Switch/Inner/" + id);
        }

        // Clicks the recommendation page that jumps to the given place, found by its picture (the panel may lay two on a page).
        public static void Recommend(GameFixture game, JumpType jump)
        {
            Assert.True(game.RunUntil(() => MonoSingleton<ActivityCenterMgr>.Instance.isRecommendDataBack, 30));
            game.Click("UI_ActivityCenter/Switch/Outer/Action");
            Assert.True(game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityPanel), 5));
            string picture = "img/changeLog/" + MonoSingleton<ActivityCenterMgr>.Instance.recommedActList.First(r => r.jumpType == jump).imgUrl;
            ActivityRecommendItem page = null;
            Assert.True(game.RunUntil(() => (page = game.Find("UIActivityPanel(Clone)/Recommend/Scroll/Viewport/Content").GetComponentsInChildren<ActivityRecommendItem>()
                .FirstOrDefault(p => p.GetComponentInChildren<UICdnImage>(true).url == picture)) != null, 5), "no page " + picture);
            game.Click(page.transform.Find("_recommendActBtn").gameObject);
            game.Run(1);
        }

        public static void Close(GameFixture game, WinID win)
        {
            MonoSingleton<UIManager>.Instance.CloseWin(win);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIActivityPanel);
            game.Run(1);
        }

        // The logout the settings' quit window sends (a guest has none), and the guest's login again up to the main screen.
        public static void Relogin(GameFixture game)
        {
            Assert.True(game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 60));
            game.Run(5);
            EventCenter.Invoke("Logout", null);
            Assert.True(game.RunUntil(() => UnityEngine.Object.FindObjectOfType<LoginButtonFacebook>() != null, 30));
            game.Run(1);
            game.Click("Login(Clone)/LoginButtons/LoginButton(Clone)/GuestButton");
            game.Run(2);
            foreach (string confirm in new[] { "UIIOSGuestLoginConfirm_ValidAccount(Clone)/_buttonUseGuest", "UIIOSGuestLoginConfirm_NoAccount(Clone)/_buttonGuestLogin" })
                if (game.Find(confirm) != null)
                    game.Click(confirm);
            Assert.True(game.RunUntil(() => Global.gameStatus == GameStatus.Playing && UIMenu.Instance != null, 60));
        }
    }
}
