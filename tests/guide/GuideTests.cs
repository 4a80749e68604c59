using GameServer;
using Xunit;

namespace Tests.Guide
{
    // A finished feature guide is marked on the server through GuideMgr (the prize pool's, which no test plays: a mark
    // on a guide that plays, like the bet guide, would keep it from starting later), and the marks read back as the login gives them.
    [Collection("game")]
    public class GuideTests
    {
        private readonly GameFixture _game;
        private World W { get { return _game.Server.World; } }

        public GuideTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void FinishedFeatureGuideIsMarkedOnTheServer()
        {
            Assert.False(Global.userData.IsOnNoviceGuide);
            Assert.True(GuideMgr.Instance.IsGuideFinish(GuideID.Novice));
            Assert.False(GuideMgr.Instance.IsGuideFinish(GuideID.PrizePoolGuide));
            GuideMgr.Instance.ReportGuide(GuideID.PrizePoolGuide);
            Assert.True(_game.RunUntil(() => GuideMgr.Instance.IsGuideFinish(GuideID.PrizePoolGuide), 120));
            Assert.NotEqual(0, W.Me.GuideMark & (1L << ((int)GuideID.PrizePoolGuide - 1)));
        }

        // InitGuideFinishData reads bit (id - 1) of the login's guideMark for every guide; a guide already marked is not
        // started again, and GuideServerNew answers no request while the novice guide is over.
        [Fact]
        public void GuideMarksReadBitByGuideAndFinishedGuidesDoNotStart()
        {
            long mark = (1L << ((int)GuideID.Pet - 1)) | (1L << ((int)GuideID.SuperWheel - 1)) | (1L << ((int)GuideID.FriendHelpUseGuide - 1));
            GuideMgr.Instance.InitGuideFinishData(mark);
            Assert.True(GuideMgr.Instance.IsGuideFinish(GuideID.Pet));
            Assert.True(GuideMgr.Instance.IsGuideFinish(GuideID.SuperWheel));
            Assert.True(GuideMgr.Instance.IsGuideFinish(GuideID.FriendHelpUseGuide));
            Assert.False(GuideMgr.Instance.IsGuideFinish(GuideID.Dungeon));
            Assert.False(GuideMgr.Instance.IsGuideFinish(GuideID.Novice));
            GuideMgr.Instance.ActiveGuide(GuideID.SuperWheel);
            Assert.False(GuideMgr.Instance.IsGuideingById(GuideID.SuperWheel));
            Assert.False(GuideServerNew.IsGuideRequest("zhuanpan/play/"));
            GuideMgr.Instance.InitGuideFinishData(W.Me.GuideMark);
        }
    }
}
