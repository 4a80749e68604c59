using System;
using System.Linq;
using System.Threading;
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

        // Job 45: enter the boat race (queryServer, TCP enter, UDP login), give a captain's command and answer it; the frames carry it all.
        [Fact]
        public void EnteringTheRaceJoinsTheShipAndCommandsReachTheFrames()
        {
            _game.RunUntil(() => Global.gameStatus == GameStatus.Playing, 60);
            UnionTests.EnsureOwnUnion(_game);
            GameServer.Race race = _game.Server.World.Race;
            int uid = _game.Server.World.Me.Uid;
            bool Acted(pb.UnionCompetitionFSyncActionType type)
            {
                lock (_game.Server.World)
                    return race.Frames.Any(f => f.actionList.Any(a => a.actType == (uint)type && a.param1 == uid));
            }
            // The race's sockets answer in real time, which the game's frames do not wait for.
            bool Wait(Func<bool> done) => _game.RunUntil(() => { Thread.Sleep(20); return done(); }, 30);
            UnionCompetitionModule.Instance.Enter();
            Assert.True(Wait(() => Acted(pb.UnionCompetitionFSyncActionType.FrameActionTypeTeamJoin)));
            Assert.True(Wait(() => UnityEngine.Object.FindObjectOfType<UIUnionCompetition>() != null && !GameStateMgr.Instance.UIMainVisible));

            EventCenter.Invoke(UnionCompetitionInnerEvents.CaptainCommand, (int)pb.EnumUnionCompetitionCaptainCommand.CaptainCommandTurnLeft);
            Assert.True(Wait(() => Acted(pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnLeft)));
            EventCenter.Invoke(UnionCompetitionInnerEvents.MemberOperation, (int)pb.EnumUnionCompetitionMemberOperation.MemberOperationRightButton);
            Assert.True(Wait(() => Acted(pb.UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationWrong)));

            EventCenter.Invoke(UnionCompetitionInnerEvents.WantExit);
            Assert.True(Wait(() => UnionManager.Instance.IsUnionPanel));
            UnionManager.Instance.Exit();
            Assert.True(Wait(() => !UnionManager.Instance.IsUnionPanel));
        }
    }
}
