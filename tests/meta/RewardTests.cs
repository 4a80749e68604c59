using LitJson;
using Xunit;

namespace Tests.Meta
{
    // Job 58: the comeback reward a login reply carries (system_reward) opens its panel; its button collects it, once
    // (reward/action/), and the reward pop-up sets the player's data to the server's values.
    [Collection("game")]
    public class RewardTests
    {
        private readonly GameFixture _game;

        public RewardTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void ComebackRewardIsCollectedOnceFromItsPanel()
        {
            GameServer.Player me = _game.Server.World.Me;
            // At a login the comeback panel comes first; here the start's pop-ups are closed before it.
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            lock (_game.Server.World)
                me.BackReward = new (string, long)[] { ("money", 100000), ("tili", 30) };
            long money = me.Money;
            int energy = me.Energy;
            CoroutineProxy.Start(UIBackReward.Show(JsonMapper.ToObject("{\"reward\":[{\"type\":\"money\",\"num\":100000},{\"type\":\"tili\",\"num\":30}],\"words\":\"\"}")));
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIBackReward>() != null, 10), "no comeback panel");
            _game.Run(2);
            Assert.True(_game.Find("UI_BackReward(Clone)/Items/1").activeSelf);
            Assert.False(_game.Find("UI_BackReward(Clone)/Items/2").activeSelf);
            _game.Click("UI_BackReward(Clone)/Collect");
            _game.CloseReward();
            Assert.Null(me.BackReward);
            Assert.Equal(money + 100000, me.Money);
            Assert.Equal(energy + 30, me.Energy);
            Assert.Equal(me.Money, Global.userData.Money.Value);
            UnityEngine.Object.FindObjectOfType<UIBackReward>().OnBtnCollectClick();
            _game.Run(2);
            Assert.Null(UnityEngine.Object.FindObjectOfType<UIDisplayReward>());
            Assert.Equal(money + 100000, me.Money);
        }
    }
}
