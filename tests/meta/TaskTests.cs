/*
 * Completes a daily task on the client, claims it from its row and checks the energy it pays
 * against the server's player. It then fakes a finished main task and checks that the claim is
 * refused. Each step waits with RunUntil for the server or the UI to catch up.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Tests.Meta
{
    // The task center loads the daily tasks; a task the game reports done gives its reward from its item's button; a
    // main task not yet done, claimed from its button, comes back with the server's real progress.
    [Collection("game")]
    public class TaskTests
    {
        private readonly GameFixture _game;

        public TaskTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void ReportedDailyTaskGivesItsRewardAndAnUndoneMainTaskIsRefused()
        {
            GameServer.Player me = _game.Server.World.Me;
            MissionMgr missions = MonoSingleton<MissionMgr>.Instance;
            Assert.True(_game.RunUntil(() => MonoSingleton<ActivityCenterMgr>.Instance.isDataBack, 30));
            _game.Click("UI_ActivityCenter/Switch/Outer/task");
            Assert.True(_game.RunUntil(() => missions.IsDataBack, 10), "task/list/ not loaded");
            DailyTaskData bet = missions.dailyMissionList.Find(t => t.id == DailyMissionNames.USE_BET);
            // Recording the mission max times fills its count, which makes it claimable.
            for (int i = 0; i < bet.max; i++)
                missions.RecordDailyMission(DailyMissionNames.USE_BET);
            Assert.True(bet.canClaim);
            Assert.True(_game.RunUntil(() => me.TaskDone.GetValueOrDefault(DailyMissionNames.USE_BET) == bet.max, 10));
            long energy = me.Energy;
            // Rows named "Item" are skipped, and the rest follow dailyMissionList's order, so
            // bet's index in the list picks its row.
            UIDailyTaskItem[] items = _game.Find("UITaskCenter(Clone)/Container/Content/Task/DailyTask/Scroll").GetComponentsInChildren<UIDailyTaskItem>().Where(i => i.name != "Item").ToArray();
            _game.Click(items[missions.dailyMissionList.IndexOf(bet)].transform.Find("btn").gameObject);
            Assert.True(_game.RunUntil(() => bet.hasReward, 10));
            _game.CloseReward();
            // The gain equals the first reward's Num, so this task's first reward is energy.
            Assert.Equal(energy + bet.rewards.GetRewardByIndex(0).Num, me.Energy);

            MainMissionData main = missions.mainMissionData;
            // With current equal to target the client shows the main task as done, though the
            // server disagrees. The refused claim's reply resets current to the server's progress
            // (the player's stars), and MainTask stays 0.
            main.current = main.target;
            _game.Click("UITaskCenter(Clone)/Container/Content/Task/MainMission/Content/Button");
            Assert.True(_game.RunUntil(() => main.current != main.target, 10));
            Assert.Equal(me.Stars, main.current);
            Assert.Equal(0, me.MainTask);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UITaskCenter);
            // A second of play lets the window finish closing before the next test.
            _game.Run(1);
        }
    }
}
