/*
 * Builds activity, newbie login, daily task, main task and gold mine data straight from JSON and
 * protobuf configs, with no server or clicks, and checks the flags, sorting, counts and costs they
 * work out. The Json helper lets each case write its JSON with single quotes.
 */
using System.Collections.Generic;
using LitJson;
using Xunit;

namespace Tests.Meta
{
    // The rules the meta tests rest on: which activities show and call for attention, which newbie reward a day gives,
    // how daily tasks sort and main tasks count, and what the gold mine holds and costs.
    [Collection("game")]
    public class RuleTests
    {
        /// <summary>
        /// Swaps every single quote for a double quote before LitJson parses, so no value in these
        /// texts can hold an apostrophe.
        /// </summary>
        private static JsonData Json(string text)
        {
            return JsonMapper.ToObject(text.Replace('\'', '"'));
        }

        [Fact]
        public void ActivitiesShowUntilDoneOrOutOfTimeAndTheNewbieChoiceReplacesTheDefault()
        {
            // A timed activity with no seconds left is hidden, yet with notice 1 the test expects
            // NoticeCondition to flag it; position 4 is expected to map to LimitTimeActList.
            var timed = new ActivityData(Json("{'id':'a','position':4,'showTime':1,'remainSec':0,'notice':1}"));
            Assert.Equal(ActivityType.LimitTimeActList, timed.position);
            Assert.False(timed.IsShow);
            timed.NoticeCondition();
            Assert.True(timed.IsNotice);
            // With showTime 0 the zero remainSec does not hide it; done 1 hides it.
            Assert.True(new ActivityData(Json("{'id':'b','showTime':0,'remainSec':0}")).IsShow);
            Assert.False(new ActivityData(Json("{'id':'c','done':1}")).IsShow);

            var money = new RewardData("money", 100);
            var diamond = new RewardData("diamond", 5);
            // With no choice, the third argument's diamond is the day's reward; with the choice
            // flag set, the second argument's money is, and the very diamond instance becomes the
            // selected reward.
            var today = new NewbieLoginDetailData(2, money, diamond, new RewardData(), null, false);
            Assert.Equal("diamond", today.userRewardData.GetRewardByIndex(0).propertyKey);
            Assert.False(today.isShowSelectReward);
            var chosen = new NewbieLoginDetailData(2, money, new RewardData(), new RewardData(), diamond, true);
            Assert.Equal("money", chosen.userRewardData.GetRewardByIndex(0).propertyKey);
            Assert.True(chosen.isShowSelectReward);
            Assert.Same(diamond, chosen.selectRewardData);
        }

        [Fact]
        public void DailyTasksSortClaimableFirstAndMainTasksCountOnlyTheirOwnKind()
        {
            var tasks = new List<DailyTaskData>
            {
                new DailyTaskData(Json("{'id':'steal','max':3,'done':1,'has_reward':0}"), 0),
                new DailyTaskData(Json("{'id':'attack','max':2,'done':2,'has_reward':1}"), 1),
                new DailyTaskData(Json("{'id':'share','max':1,'done':1,'has_reward':0}"), 2),
            };
            // The expected order puts share first (done 1 of max 1, reward not taken, so
            // claimable), steal (1 of 3) next, and attack (2 of 2, reward taken) last.
            tasks.Sort();
            Assert.Equal(new[] { "share", "steal", "attack" }, tasks.ConvertAll(t => t.id));
            Assert.True(tasks[0].canClaim);
            Assert.False(tasks[2].canClaim);

            // Only attack progress against a friend counts: steal and stranger entries are
            // ignored, and real 1 plus the friend's 2 reaches the target 3.
            var main = new MainMissionData(Json("{'id':'7','type':'attack','condition':'friend','real':1,'target':3}"));
            main.RecordProgress("steal", 5, "friend");
            main.RecordProgress("attack", 5, "stranger");
            Assert.False(main.IsDone());
            main.RecordProgress("attack", 2, "friend");
            Assert.True(main.IsDone());
            Assert.Equal("3/3", main.ProgressText);
        }

        [Fact]
        public void GoldMineHoldsADaysOutputAndTheTopGradeCannotBeRaised()
        {
            long money = Global.userData.Money.Value;
            int stars = Global.userData.stars;
            // Grades 0 to 2 with product 1000, 2000, 3000 and maxProduct 500, 1000, 1500.
            var configs = new pb.ShellConfigAry();
            for (uint g = 0; g <= 2; g++)
                configs.ary.Add(new pb.ShellConfig { grade = g, rate = 1.5f, product = 1000 * (g + 1), maxProduct = 500 * (g + 1) });
            var pot = new SavingPotData(Json("{'nowGrade':1,'maxGrade':2,'getMoney':99999}"));
            pot.ParseConfig(configs);
            // The collected 99999 is cut down to 1000, so the mine reads as full.
            Assert.Equal(1000, pot.Money);
            Assert.True(pot.MoneyIsFull);
            Assert.Equal(3000, pot.GetLevelUpCost());
            Assert.Equal(3000, pot.GetOutputPerDay(1));
            var top = new SavingPotData(Json("{'nowGrade':2,'maxGrade':2}"));
            top.ParseConfig(configs);
            Assert.False(top.isCanUpgrade);
            // Grade 3 has no parsed config, and the cost falls back to int.MaxValue.
            Assert.Equal(int.MaxValue, new SavingPotData(Json("{'nowGrade':3,'maxGrade':5}")).GetLevelUpCost());
            // Parsing and these queries leave the player's money and stars unchanged.
            Assert.Equal(money, Global.userData.Money.Value);
            Assert.Equal(stars, Global.userData.stars);
        }
    }
}
