/*
 * Runs world scenarios as xUnit facts: each test passes the name of one Scenarios member to
 * GameScript.Run. It succeeds only when the returned text contains the marker SCENARIO OK.
 */
using Xunit;

namespace DalneTix.Tests
{
    /// <summary>
    /// Pickups, enemies, born points, the chopper and the triggers of Level1.
    /// </summary>
    public class WorldTests
    {
        [Fact]
        public void PickupsAddUpToTheirMaximumAndTheMineDisarms()
        {
            // nameof turns the Scenarios member into its name as a string when the code is
            // compiled. Renaming or removing a scenario therefore breaks the build rather than
            // sending an unknown name.
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.Pickups)));
        }

        [Fact]
        public void TroopersPatrolShootAndDie()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.Troopers)));
        }

        [Fact]
        public void KnifersWanderRunStrikeAndDie()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.Knifers)));
        }

        [Fact]
        public void TheBomberThrowsShieldsDiesAndOpensTheWalkBomberExit()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.Bomber)));
        }

        [Fact]
        public void TheBomberThrowsToHisLeft()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.BomberThrowsLeft)));
        }

        [Fact]
        public void BornPointsSendEnemiesWithinTheirLimits()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.BornPoints)));
        }

        [Fact]
        public void TheChopperFliesPathsOfOnePoint()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.ChopperOnOnePoint)));
        }

        [Fact]
        public void TriggersOpenFireAndReward()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.Triggers)));
        }

        [Fact]
        public void PickupCapsBornPointTotalAndBomberExitRules()
        {
            // Assert.Contains checks for a substring, so other text printed around the marker does
            // not fail the test. Only a missing marker fails it.
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.WorldRules)));
        }
    }
}
