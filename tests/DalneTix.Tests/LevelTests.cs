/*
 * xUnit facts, one per level scenario. Each runs the named scenario in a game process of its own
 * through GameScript.Run, which already fails the test on a nonzero exit or when the process has
 * not ended after 240 s, and then requires the printed SCENARIO OK line.
 */
using Xunit;

namespace DalneTix.Tests
{
    /// <summary>
    /// Starting and finishing levels and the summary screen, played in the real game.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// nameof keeps the argument in step with the method, which the child process finds by this
        /// exact name through reflection.
        /// </summary>
        [Fact]
        public void Row0StartsLevel1WithItsPlayerEnemiesAndTimer()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.StartLevel1)));
        }

        [Fact]
        public void TheChopperExitEndsLevel1WithItsPointsAndRank()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.FinishLevel)));
        }

        [Fact]
        public void LevelPointsHaveAFloorAndAMinimumMultiplier()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.PointsFloor)));
        }

        [Fact]
        public void SummaryRetryStartsTheLevelAfresh()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.SummaryRetry)));
        }

        [Fact]
        public void SummaryBackReturnsToTheMenuWithTheLevelGone()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.SummaryBack)));
        }

        [Fact]
        public void EachLevelFileLoadsWithItsPathsResolved()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.LoadLevels)));
        }

        [Fact]
        public void TheWaterFadesRowByRowAndFlowsBothWays()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.WaterFlow)));
        }

        /// <summary>
        /// Plays five levels in one process, all within that scenario's single 6000-frame limit.
        /// </summary>
        [Fact]
        public void Levels2To6StartAndEndAtTheirExits()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.PlayEveryLevel)));
        }
    }
}
