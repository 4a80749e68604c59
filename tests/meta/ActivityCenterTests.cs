using Xunit;

namespace Tests.Meta
{
    // Job 46: the start loads the server's activities into the activity center; its main-screen buttons open the panels.
    [Collection("game")]
    public class ActivityCenterTests
    {
        private readonly GameFixture _game;

        public ActivityCenterTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void TheStartLoadsTheActivitiesAndTheActionButtonOpensThePanel()
        {
            ActivityCenterMgr center = MonoSingleton<ActivityCenterMgr>.Instance;
            Assert.True(_game.RunUntil(() => center.isDataBack && center.isRecommendDataBack, 30), "action/get/ or action/recommend/ not loaded");
            Assert.Contains(center.GetLongTimeActDataList(), a => a.id == "CumuReward" && a.jump == JumpType.DailySign);
            Assert.Equal(ActivityType.TaskList, center.GetActTypeByID("dailyTask"));
            Assert.NotEmpty(center.recommedActList);
            Assert.NotNull(_game.Find("UI_ActivityCenter/Switch/Outer/task"));
            _game.Click("UI_ActivityCenter/Switch/Outer/Action");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIActivityPanel), 5));
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIActivityPanel);
            _game.Run(1);
        }
    }
}
