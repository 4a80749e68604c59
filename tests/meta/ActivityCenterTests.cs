/*
 * Waits for both server lists and opens the panel from the main screen's Action button. It checks
 * the panel against the manager's data: one page per recommendation, and a Limit tab that lists
 * the shown limited-time activities. It then closes the panel, and Activities.Recommend reopens it
 * to check that the daily sign-in page opens its own window and closes the panel.
 */
using System.Linq;
using Xunit;

namespace Tests.Meta
{
    // The main screen's Action button opens the activity center on the server's recommendations, its tabs list the
    // server's activities, and a recommendation jumps to its activity.
    [Collection("game")]
    public class ActivityCenterTests
    {
        private readonly GameFixture _game;

        public ActivityCenterTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void TheActionButtonShowsTheServersActivitiesAndARecommendationJumps()
        {
            ActivityCenterMgr center = MonoSingleton<ActivityCenterMgr>.Instance;
            Assert.True(_game.RunUntil(() => center.isDataBack && center.isRecommendDataBack, 30), "action/get/ or action/recommend/ not loaded");
            _game.Click("UI_ActivityCenter/Switch/Outer/Action");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityPanel), 5));
            // The pages may be built some frames after the window shows, so this wait is not
            // asserted; if the counts never match, the check two lines down reports them.
            _game.RunUntil(() => _game.Find("UIActivityPanel(Clone)/Recommend/Scroll/Viewport/Content").GetComponentsInChildren<ActivityRecommendItem>().Length == center.recommedActList.Count, 5);
            var pages = _game.Find("UIActivityPanel(Clone)/Recommend/Scroll/Viewport/Content").GetComponentsInChildren<ActivityRecommendItem>();
            Assert.Equal(center.recommedActList.Count, pages.Length);
            _game.Click("UIActivityPanel(Clone)/Tabs/Limit/button");
            var items = _game.Find("UIActivityPanel(Clone)/Limit/Scroll/Viewport/Content").GetComponentsInChildren<ActivityItem>();
            // Assert.Equal on two sequences compares them element by element, so the tab must hold
            // exactly the activities flagged IsShow, in the manager's order.
            Assert.Equal(center.GetLimitTimeActDataList().Where(a => a.IsShow).Select(a => a.id), items.Select(i => i.actData.id));
            Assert.Contains("Spend diamonds on draws and collect rewards for the draws made.", items.Select(i => i.transform.Find("DetailArea/Text").GetComponent<UnityEngine.UI.Text>().text));

            // Activities.Recommend waits for the panel to be showing, and an open panel would pass
            // that wait at once, so the panel is closed first.
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIActivityPanel);
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityPanel), 5));
            Activities.Recommend(_game, JumpType.DailySign);
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIDailySign), 5), "no daily sign-in");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityPanel), 5));
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIDailySign);
            _game.Run(1);
        }
    }
}
