using Xunit;

namespace Tests.Meta
{
    // Job 58: a reward the server gives (the weekly paper's share reward, once a week) pops up as the paper shows it, with the
    // player's data set to the server's values. (Its box animation carries the event that shows the items; the blank Spine
    // asset has none, so the test closes the pop-up.)
    [Collection("game")]
    public class RewardTests
    {
        private readonly GameFixture _game;

        public RewardTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void ShareRewardPopsUpOnceAWeekAndSetsTheServersValues()
        {
            GameServer.Player me = _game.Server.World.Me;
            var paper = new WeeklyData();
            LitJson.JsonData reward = null;
            CoroutineProxy.Start(paper.RequestReward(json => reward = json));
            Assert.True(_game.RunUntil(() => reward != null, 10));
            RewardDisplayInfo display = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(reward).MultipleWithBox(string.Empty, "box3").Display();
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIDisplayReward>() != null, 10), "no reward pop-up");
            Assert.Equal("diamond", display.commonRewardData.GetRewardByIndex(0).propertyKey);
            Assert.Equal(me.Diamonds, Global.userData.Diamond.Value);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIDisplayReward);
            Assert.True(_game.RunUntil(() => !MonoSingleton<RewardMgr>.Instance.IsDisplayingReward(), 5));
            reward = null;
            bool done = false;
            CoroutineProxy.Start(Then(paper.RequestReward(json => reward = json), () => done = true));
            Assert.True(_game.RunUntil(() => done, 10));
            Assert.Null(reward);
        }

        private static System.Collections.IEnumerator Then(System.Collections.IEnumerator routine, System.Action done)
        {
            yield return routine;
            done();
        }
    }
}
