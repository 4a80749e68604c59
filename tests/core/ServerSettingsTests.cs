/*
 * Checks how the server address is resolved without the game running: a custom host set on a fresh
 * GameSettings replaces the default host but keeps the platform's CGI path, and debug host names
 * expand by their scheme.
 */
using UnityEngine;
using Xunit;

namespace Tests.Core
{
    // How the game finds its server: the custom host (the @CGI debug command, the start's setting) and the CGI path.
    public class ServerSettingsTests
    {
        [Fact]
        public void CustomHostWinsAndKeepsThePlatformsCgiPath()
        {
            var settings = ScriptableObject.CreateInstance<GameSettings>();
            settings.SetCustomServerHost("127.0.0.1:5000");
            Assert.Equal("http://127.0.0.1:5000/" + ServerHostConfig.GetCGIBasePath(), settings.GetServerUrl());
            // An empty custom host clears the override, so the in-use host falls back to
            // GetWgHost.
            settings.SetCustomServerHost(string.Empty);
            Assert.Equal(ServerHostConfig.GetWgHost(), settings.GetInUseServerHost());
        }

        [Fact]
        public void DebugHostCommandsFollowTheirScheme()
        {
            Assert.Equal("test.game.publisher.example:8081", ServerHostConfig.GetHost("test", "8081"));
            Assert.Equal("islandwg-7.studio.example:8080/m2", ServerHostConfig.GetHost("wg-7", "m2"));
            Assert.Equal(ServerHostConfig.TencentQaHost, ServerHostConfig.GetHost("qa", "ignored"));
            // An unknown name yields an empty host rather than a default.
            Assert.Equal(string.Empty, ServerHostConfig.GetHost("nowhere", ""));
        }
    }
}
