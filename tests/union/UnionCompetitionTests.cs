using System;
using System.Linq;
using Xunit;

namespace Tests.Union
{
    [Collection("game")]
    public class UnionCompetitionTests
    {
        private readonly GameFixture _game;

        public UnionCompetitionTests(GameFixture game)
        {
            _game = game;
        }

        // Enter the boat race (queryServer, TCP enter, UDP login), click the captain's turn-left and the member's right oar
        // (the wrong side); the frames carry it all. The exit is the minimap exit's confirm (the confirm window is core's); closing the
        // union panel it returns to shows the main screen again.
        [Fact]
        public void EnteringTheRaceJoinsTheShipAndCommandsReachTheFrames()
        {
            _game.RunUntil(() => Global.gameStatus == GameStatus.Playing, 60);
            _game.CloseStartPopupsAsTheyCome();
            _game.CloseWindows();
            UnionTests.EnsureOwnUnion(_game);
            GameServer.Race race = _game.Server.World.Race;
            int uid = _game.Server.World.Me.Uid;
            bool Acted(pb.UnionCompetitionFSyncActionType type)
            {
                lock (_game.Server.World)
                    return race.Frames.Any(f => f.actionList.Any(a => a.actType == (uint)type && a.param1 == uid));
            }
            bool Wait(Func<bool> done) => _game.RunUntil(done, 30);
            UnionCompetitionModule.Instance.Enter();
            Assert.True(Wait(() => Acted(pb.UnionCompetitionFSyncActionType.FrameActionTypeTeamJoin)));
            Assert.True(Wait(() => UnityEngine.Object.FindObjectOfType<UIUnionCompetition>() != null && !GameStateMgr.Instance.UIMainVisible));

            _game.Click("UIUnionCompetition(Clone)/_componentCaptainCommandPanel/_cmdBtnTurnLeft");
            Assert.True(Wait(() => Acted(pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnLeft)));
            _game.Click("UIUnionCompetition(Clone)/_componentMemberOperationPanel/_oprBtnRight");
            Assert.True(Wait(() => Acted(pb.UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationWrong)));

            EventCenter.Invoke(UnionCompetitionInnerEvents.WantExit);
            Assert.True(Wait(() => UnionManager.Instance.IsUnionPanel && UIInform.CanShow));
            _game.Click("UI_UnionPanel(Clone)/_CloseBtn");
            Assert.True(Wait(() => !UnionManager.Instance.IsUnionPanel && GameStateMgr.Instance.UIMainVisible));
        }
    }
}
