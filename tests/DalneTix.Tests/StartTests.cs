/*
 * Plays from the load screen to the level menu and checks the sign-in and trial mode on the way.
 */
using Xunit;

namespace DalneTix.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesTheLevelMenuThroughSignIn()
        {
            string output = GameScript.Run(nameof(Scenarios.StartToMenu));
            Assert.Contains("SCENARIO OK", output);
        }
    }
}
