using LitJson;
using Xunit;

namespace Tests.Meta
{
    // Jobs 51-53: the daily sign-in, the newbie login calendar and the online box, as their panels call them.
    [Collection("game")]
    public class SignInTests
    {
        private readonly GameFixture _game;

        public SignInTests(GameFixture game)
        {
            _game = game;
        }

        private JsonData Await(System.Action<System.Action<JsonData>> call)
        {
            JsonData reply = null;
            call(json => reply = json);
            Assert.True(_game.RunUntil(() => reply != null, 10), "no reply");
            return reply;
        }

        [Fact]
        public void DailySignGivesTodaysRewardOnce()
        {
            GameServer.Player me = _game.Server.World.Me;
            DailySignModel model = DailySignModel.Instance;
            model.ReqeustData();
            Assert.True(_game.RunUntil(() => model.IsDataBack, 10));
            Assert.True(model.canReward);
            RewardDetailData today = model.CurData;
            long before = me.Get(today.propertyKey);
            Assert.Equal(0, JsonUtils.GetRequestRet(Await(model.GetReward)));
            Assert.True(model.Rewarded);
            Assert.Equal(before + today.Num, me.Get(today.propertyKey));
            Assert.Equal((int)pb.CALVOTEC_ERR.E_REWARD_HAS_BEEN, JsonUtils.GetRequestRet(Await(model.GetReward)));
            Assert.Equal(1, me.SignCount);
        }

        [Fact]
        public void NewbieLoginGivesTheDaysRewardAndTakesTomorrowsChoice()
        {
            GameServer.Player me = _game.Server.World.Me;
            NewbieLoginMgr newbie = MonoSingleton<NewbieLoginMgr>.Instance;
            Assert.True(_game.RunUntil(() => newbie.isDataBack, 30), "newerSignIn not loaded");
            Assert.Equal(1, newbie.loginDayIndex);
            long before = me.Get(newbie.todayRewardData.propertyKey);
            bool taken = false;
            CoroutineProxy.Start(newbie.GetLoginReward(() => taken = true));
            _game.CloseReward();
            Assert.True(_game.RunUntil(() => taken, 20));
            Assert.True(me.NewbieTaken[0]);
            Assert.Equal(before + newbie.todayRewardData.Num, me.Get(newbie.todayRewardData.propertyKey));
            RewardDetailData chosen = null;
            CoroutineProxy.Start(newbie.SelectTomrrowReward(1, r => chosen = r));
            Assert.True(_game.RunUntil(() => chosen != null, 10));
            Assert.Equal(1, me.NewbieChoice[1]);
            Assert.Equal(newbie.GetSelectDetailRewardByIndex(1).propertyKey, chosen.propertyKey);
        }

        [Fact]
        public void OnlineBoxOpensTheFirstBoxThenCountsDownToTheNext()
        {
            GameServer.Player me = _game.Server.World.Me;
            ActivityCenterMgr center = MonoSingleton<ActivityCenterMgr>.Instance;
            Assert.True(_game.RunUntil(() => center.isDataBack, 30));
            ActivityData box = center.GetActDataByID("box");
            Assert.True(box.IsNotice);
            long money = me.Money;
            _game.Click("UI_ActivityCenter/Switch/Outer/box");
            Assert.True(_game.RunUntil(() => me.BoxStep == 1, 10));
            Assert.Equal(money + 5000, me.Money);
            _game.Run(2);
            Assert.False(box.IsNotice);
            Assert.False(_game.Find("UI_ActivityCenter/Switch/Outer/box/RedPoint").activeSelf);
            string left = _game.Find("UI_ActivityCenter/Switch/Outer/box/Time").GetComponent<UnityEngine.UI.Text>().text;
            Assert.InRange(System.TimeSpan.Parse(left).TotalSeconds, me.BoxReadyAt - GameServer.World.Now - 3, me.BoxReadyAt - GameServer.World.Now + 1);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIDisplayReward);
            Assert.True(_game.RunUntil(() => !MonoSingleton<RewardMgr>.Instance.IsDisplayingReward(), 5));
        }
    }
}
