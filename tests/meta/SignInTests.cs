/*
 * Plays the daily sign-in, the newbie login window and the online box through clicks, then checks
 * that the server's player (the fixture's World.Me) and the client's models and Global.userData
 * agree. The server's counts are read before each click so each check works whatever reward the
 * day gives. Changes to the server's player are made under a lock on the world.
 */
using Xunit;

namespace Tests.Meta
{
    // The daily sign-in, the newbie login calendar and the online box, played by clicks from the main screen; the
    // online box's recommendation page opens the online gift.
    [Collection("game")]
    public class SignInTests
    {
        /// <summary>
        /// Shared by the "game" collection, so every test here acts on one running game and one
        /// server world.
        /// </summary>
        private readonly GameFixture _game;

        public SignInTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void DailySignGivesTodaysRewardOnce()
        {
            GameServer.Player me = _game.Server.World.Me;
            DailySignModel model = DailySignModel.Instance;
            Activities.Open(_game, "Long", "CumuReward");
            // canReward is only read once the sign-in data is back.
            Assert.True(_game.RunUntil(() => model.IsDataBack, 10));
            Assert.True(model.canReward);
            // The day's reward kind comes from the client's model, so the server count is read for
            // that key.
            RewardDetailData today = model.CurData;
            long before = me.Get(today.propertyKey);
            _game.Click("UIDailySign(Clone)/_rewardBtn");
            _game.CloseReward();
            Assert.True(model.Rewarded);
            // Expects this to be the account's first sign-in in this world.
            Assert.Equal(1, me.SignCount);
            Assert.Equal(before + today.Num, me.Get(today.propertyKey));
            Assert.Equal(me.Get(today.propertyKey), Global.userData.GetUserPropertyData(today.propertyKey).Value);
            // A second click on the same day must change neither the sign count nor the property.
            _game.Click("UIDailySign(Clone)/_rewardBtn");
            _game.Run(2);
            Assert.Equal(1, me.SignCount);
            Assert.Equal(before + today.Num, me.Get(today.propertyKey));
            Activities.Close(_game, WinID.UIDailySign);
        }

        [Fact]
        public void NewbieLoginGivesTheDaysRewardAndTakesTomorrowsChoice()
        {
            GameServer.Player me = _game.Server.World.Me;
            NewbieLoginMgr newbie = MonoSingleton<NewbieLoginMgr>.Instance;
            Assert.True(_game.RunUntil(() => newbie.isDataBack, 30), "newerSignIn not loaded");
            _game.Click("UI_ActivityCenter/Switch/_actSwitchBtn");
            _game.Click("UI_ActivityCenter/Switch/Inner/newerSignIn");
            Assert.True(_game.RunUntil(() => MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UINewbieLogin), 5));
            // Day one, whose taken flag is NewbieTaken[0].
            Assert.Equal(1, newbie.loginDayIndex);
            long before = me.Get(newbie.todayRewardData.propertyKey);
            _game.Click("UINewbieLogin(Clone)/_rewardBtn");
            _game.CloseReward();
            Assert.True(me.NewbieTaken[0]);
            Assert.True(_game.RunUntil(() => newbie.isGetReward, 5));
            Assert.Equal(before + newbie.todayRewardData.Num, me.Get(newbie.todayRewardData.propertyKey));
            // Read before choosing: after the choice the test expects the list's first entry to
            // hold this reward.
            RewardDetailData choice = newbie.GetSelectDetailRewardByIndex(1);
            _game.Click("UINewbieLogin(Clone)/Select/Item1/_selectBtn");
            Assert.True(_game.RunUntil(() => newbie.isSelectedReward, 10));
            // The server stores index 1, the Item1 that was clicked.
            Assert.Equal(1, me.NewbieChoice[1]);
            Assert.True(_game.Find("UINewbieLogin(Clone)/_tomrrowRewardItem").activeSelf);
            Assert.Equal(choice.propertyKey, newbie.GetSelectDetailRewardByIndex(0).propertyKey);
            // The window folded the inner list as it hid the activity center: the close leaves the outer list.
            _game.Click("UINewbieLogin(Clone)/_closeBtn");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UINewbieLogin), 5));
        }

        [Fact]
        public void OnlineBoxOpensTheFirstBoxThenCountsDownToTheNext()
        {
            GameServer.Player me = _game.Server.World.Me;
            ActivityCenterMgr center = MonoSingleton<ActivityCenterMgr>.Instance;
            Assert.True(_game.RunUntil(() => center.isDataBack, 30));
            ActivityData box = center.GetActDataByID("box");
            // The first box is ready, so the entry calls for attention before the click.
            Assert.True(box.IsNotice);
            long money = me.Money;
            _game.Click("UI_ActivityCenter/Switch/Outer/box");
            // Opening the first box pays 5000 coins and moves the server's step to 1.
            Assert.True(_game.RunUntil(() => me.BoxStep == 1, 10));
            Assert.Equal(money + 5000, me.Money);
            _game.Run(2);
            Assert.False(box.IsNotice);
            Assert.False(_game.Find("UI_ActivityCenter/Switch/Outer/box/RedPoint").activeSelf);
            Assert.True(_game.Find("UI_ActivityCenter/Switch/Outer/box/Time").activeInHierarchy, "the box's countdown is hidden");
            string left = _game.Find("UI_ActivityCenter/Switch/Outer/box/Time").GetComponent<UnityEngine.UI.Text>().text;
            // The countdown text parses as a TimeSpan; with 600 seconds left on the server,
            // anything from 597 to 603 passes, allowing for time run and rounding.
            Assert.InRange(System.TimeSpan.Parse(left).TotalSeconds, me.BoxReadyAt - GameServer.World.Now - 3, me.BoxReadyAt - GameServer.World.Now + 3);
            // Closes the box's reward window directly and waits until no reward is displayed.
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIDisplayReward);
            Assert.True(_game.RunUntil(() => !MonoSingleton<RewardMgr>.Instance.IsDisplayingReward(), 5));

            // The online box's recommendation page opens the online gift: its ten prizes, and the day's draws, one taken.
            Activities.Recommend(_game, JumpType.Lottery);
            // Item index 9 is the tenth prize.
            Assert.True(_game.RunUntil(() => _game.Find("UI_Online(Clone)/Items/9/Item(Clone)") != null, 5), "no online gift");
            Assert.Equal("Draws left today: 3/3", _game.Find("UI_Online(Clone)/_leftCountArea/_leftCountText").GetComponent<UnityEngine.UI.Text>().text);
            _game.Click("UI_Online(Clone)/_lotteryBtn");
            Assert.True(_game.RunUntil(() => me.OnlineDraws == 1, 10));
            Assert.True(_game.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIDisplayReward>() != null, 20), "no prize");
            _game.CloseReward();
            Assert.Equal("Draws left today: 2/3", _game.Find("UI_Online(Clone)/_leftCountArea/_leftCountText").GetComponent<UnityEngine.UI.Text>().text);
            // Another device of the account has used the day's draws meanwhile: the server refuses this one's draw, and the wheel
            // stops so the window closes.
            GameServer.World world = _game.Server.World;
            // Locked, since the world is also used by the server.
            lock (world)
                me.OnlineDraws = 3;
            _game.Click("UI_Online(Clone)/_lotteryBtn");
            _game.Run(10);
            // The refused draw adds nothing on the server.
            Assert.Equal(3, me.OnlineDraws);
            lock (world)
                me.OnlineDraws = 1;
            _game.Click("UI_Online(Clone)/_closeBtn");
            Assert.True(_game.RunUntil(() => !MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIOnline), 5));
        }
    }
}
