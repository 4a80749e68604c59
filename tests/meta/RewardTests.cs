using Xunit;

namespace Tests.Meta
{
    // Job 58: a player back after three days away gets the comeback reward at his login (the login reply's system_reward):
    // its panel opens before the start's pop-ups, its button collects it (reward/action/) and the reward pop-up sets the
    // player's data to the server's values.
    [Collection("game")]
    public class RewardTests
    {
        private readonly GameFixture _game;

        public RewardTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void ComebackRewardIsCollectedAtTheLoginAfterDaysAway()
        {
            GameServer.Player me = _game.Server.World.Me;
            // The player was last seen three days ago.
            lock (_game.Server.World)
                me.SeenAt -= 3 * 86400;
            Activities.Relogin(_game);
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIBackReward>() != null, 30), "no comeback panel");
            Assert.NotNull(me.BackReward);
            long money = me.Money;
            int energy = me.Energy;
            _game.Run(2);
            Assert.True(_game.Find("UI_BackReward(Clone)/Items/1").activeSelf);
            Assert.False(_game.Find("UI_BackReward(Clone)/Items/2").activeSelf);
            _game.Click("UI_BackReward(Clone)/Collect");
            _game.CloseReward();
            Assert.Null(me.BackReward);
            Assert.Equal(money + 100000, me.Money);
            Assert.Equal(energy + 30, me.Energy);
            Assert.True(_game.RunUntil(() => Global.userData.Money.Value == me.Money, 10));
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
        }
    }
}
