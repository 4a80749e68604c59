using Xunit;

namespace Tests.Core
{
    // Job 1: from the first scene's objects, log in as a guest against the stand-in server (the fixture plays it).
    [Collection("game")]
    public class LoginTests
    {
        private readonly GameFixture _game;

        public LoginTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void GuestLoginFromTheStartReachesTheGameServer()
        {
            Assert.Equal(_game.Server.World.Me.Uid, Global.userData.uid);
            Assert.Equal(LoginType.Guest, Global.loginType);
        }
    }
}
