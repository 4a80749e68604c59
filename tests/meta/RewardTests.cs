using System.Linq;
using Xunit;

namespace Tests.Meta
{
    // A player back after three days away gets the comeback reward at his login (the login reply's system_reward):
    // its panel opens before the start's pop-ups, its button collects it (reward/action/) and closes it, and the reward pop-up
    // sets the player's data to the server's values.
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
            // The back key leaves the reward pop-up up: its button brings the coins to the HUD.
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIDisplayReward>() != null, 10), "no reward pop-up");
            _game.Run(3);
            Program.Execute("back");
            _game.Run(1);
            Assert.True(UnityEngine.Object.FindObjectOfType<UIDisplayReward>() != null, "the back key closes the reward pop-up");
            _game.CloseReward();
            Assert.True(_game.RunUntil(() => _game.Find("UI_BackReward(Clone)")?.activeInHierarchy != true, 5), "the comeback panel stays");
            Assert.Null(me.BackReward);
            Assert.Equal(money + 100000, me.Money);
            Assert.Equal(energy + 30, me.Energy);
            Assert.True(_game.RunUntil(() => _game.Find("UI_Main/moneyDisplay").GetComponent<UnityEngine.UI.Text>().text == Utils.FormatNum(me.Money), 10), "the HUD's coins stay behind");
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
        }

        // The wheel's spins bring push rewards: every WheelCardEnergy spun a wheel card, a puzzle piece of the kind the
        // player has fewest of, and while the carnival runs every CarnivalPieceEnergy a carnival piece; each shows in the push
        // reward window once the wheel is still, and its button takes it.
        [Fact]
        public void SpinsBringAWheelCardAndACarnivalPiece()
        {
            GameServer.World world = _game.Server.World;
            GameServer.Player me = world.Me;
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            var titles = new System.Collections.Generic.List<string>();
            // The player takes the push rewards as their window comes up between his spins.
            bool Take()
            {
                UnityEngine.GameObject title = _game.Find("UIGainPushReward(Clone)/Title");
                if (title == null || !title.activeInHierarchy)
                    return false;
                titles.Add(title.GetComponent<UnityEngine.UI.Text>().text);
                _game.Click("UIGainPushReward(Clone)/Get");
                Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIGainPushReward), 5));
                return true;
            }
            for (int i = 0; i < GameServer.Server.CarnivalPieceEnergy + 2 && !(titles.Any(t => t.StartsWith("You got: Puzzle piece")) && titles.Contains("You got: Carnival piece x1")); i++)
            {
                lock (world)
                {
                    me.NextSegment = 0;
                    me.Energy = me.MaxEnergy;
                }
                Assert.True(_game.RunUntil(() => !Take() && GameStateMgr.Instance.WheelButonEnabled && !global::Wheel.Instance.IsPlaying && Global.Camera.Status == CameraStatus.Play, 30), "the spin button stays off");
                _game.Click("Wheel/buttonContainer/WheelButton");
                Assert.True(_game.RunUntil(() => me.NextSegment < 0, 30), "the spin button sends no spin");
                _game.Run(2);
            }
            Assert.Contains(titles, t => t.StartsWith("You got: Puzzle piece"));
            Assert.Contains("You got: Carnival piece x1", titles);
            Assert.Equal(me.Pics, UIPuzzle.Data.totalPuzzleList);
        }

        // The island found next asks a player with the stars who has not rated the game to rate it (isMark); five stars and
        // the sure button pay the rating reward (markReward/reward/), shown once the player is back from the store's page. Fewer
        // stars bring the feedback window (E_MARK_REWARD_STAR_LESS), which its button closes, and no reward. The
        // panel's task holds the game's other tasks (the wheel's rewards) until the panel is closed. The player is then put back on
        // the island he was on, so that no later test meets the new island's curse.
        [Theory]
        [InlineData(3)]
        [InlineData(5)]
        public void RatingIsAskedAtTheNextIslandAndPaysFiveStars(int mark)
        {
            GameServer.World world = _game.Server.World;
            GameServer.Player me = world.Me;
            Tests.Island.IslandPlay.Ready(_game);
            int stars = me.Stars, island = me.Island;
            int[] buildings = (int[])me.Buildings.Clone();
            float[] hp = (float[])me.Hp.Clone();
            lock (world)
            {
                me.Stars = System.Math.Max(stars, GameServer.Server.MarkStars);
                me.Mark = 0;
            }
            Global.userData.__stars = me.Stars;
            int diamonds = me.Diamonds;
            try
            {
                Tests.Island.IslandPlay.BuildTheLast(_game);
                Assert.True(_game.RunUntil(() => _game.Find("UINewIsland(Clone)/Confirm") != null && _game.Find("UINewIsland(Clone)/Confirm").activeInHierarchy, 60), Tests.Island.IslandPlay.State());
                _game.Click("UINewIsland(Clone)/Confirm");
                // The find's reward (by its button) and the notices before the rating are closed as they come.
                for (int i = 0; i < 90 && !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIRatingPanel); i++)
                {
                    UnityEngine.GameObject reward = _game.Find("UIDisplayReward(Clone)/Buttons/Close");
                    if (reward != null && reward.activeInHierarchy)
                        _game.Click(reward);
                    else if (UnityEngine.Object.FindObjectsOfType<Popup>().Any(p => p.visible && p.name != "UI_Island(Clone)" && p.name != "UI_FriendsEnter(Clone)"))
                        Program.Execute("back");
                    _game.Run(1);
                }
                Assert.True(MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIRatingPanel), "no rating panel: " + Tests.Island.IslandPlay.State());
                _game.Run(1);
                _game.Click("UI_RatingPanel(Clone)/Stars/" + mark);
                _game.Click("UI_RatingPanel(Clone)/SureBtn");
                if (mark < 5)
                {
                    Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIRatingFeedback), 10), "no feedback window");
                    Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIRatingPanel), 5), "the rating panel stays");
                    _game.Run(1);
                    _game.Click("UI_RatingFeedback(Clone)/SureBtn");
                    Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIRatingFeedback), 5), "the feedback window stays");
                    Program.Execute("pause 1");
                    Assert.False(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIRatingReward), 3), "a rating reward");
                    Assert.Equal(0, me.Mark);
                    Assert.Equal(diamonds, me.Diamonds);
                    return;
                }
                Assert.True(_game.RunUntil(() => me.Mark == 5, 10), "no rating sent");
                Assert.Equal(diamonds + 5, me.Diamonds);
                Program.Execute("pause 1");
                Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIRatingReward), 10), "no rating reward");
                Assert.Equal("x5", _game.Find("UI_RatingReward(Clone)/RewardText").GetComponent<UnityEngine.UI.Text>().text);
                _game.Run(1);
                _game.Click("UI_RatingReward(Clone)/SureBtn");
                _game.CloseReward();
                Assert.True(_game.RunUntil(() => Global.userData.Diamond.Value == me.Diamonds, 10));
                Assert.False(MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIRatingPanel));
            }
            finally
            {
                lock (world)
                {
                    me.Stars = stars;
                    me.Island = island;
                    me.Buildings = buildings;
                    me.Hp = hp;
                }
                _game.CloseWindows();
                Activities.Relogin(_game);
                _game.CloseStartPopupsAsTheyCome();
                _game.CloseWindows();
            }
        }
    }
}
