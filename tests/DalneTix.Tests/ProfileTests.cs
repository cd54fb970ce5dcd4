/*
 * Runs CheckLevelPoint's rank and best-result rules inside the game, all in one scenario. Finish
 * sets the points and difficulty and scores level 0. Best compares the three stored best values
 * for level 0. Order matters, because each Finish may replace the stored best that the later
 * checks read.
 */
using System.Collections.Generic;
using Xunit;
using static DalneTix.Tests.GameScript;

namespace DalneTix.Tests
{
    /// <summary>
    /// Profile.CheckLevelPoint against Level1's limits {7100, 5600, 4100, 2600}. It reads the
    /// options screen's difficulty, whose class needs the loaded textures, so the rules run in a
    /// game process once the load screen is done.
    /// </summary>
    public class ProfileTests
    {
        [Fact]
        public void RanksAndBestResultRules()
        {
            Assert.Contains("SCENARIO OK", Run(nameof(Scenarios.ProfileRules)));
        }
    }

    static partial class Scenarios
    {
        static void Finish(int points, int difficulty)
        {
            Profile.LevelPoints = points;
            ScreenOptions.Difficulty = difficulty;
            Profile.CheckLevelPoint(0);
        }

        static bool Best(int points, int rank, int difficulty)
        {
            return Profile.BestPoints[0] == points && Profile.BestRanks[0] == rank && Profile.BestDiff[0] == difficulty;
        }

        public static IEnumerable<int> ProfileRules()
        {
            foreach (int w in Until(() => State == GameState.Press_Start, 3000, "the load screen to end")) yield return w;
            // With limits 7100, 5600, 4100 and 2600: 8000 is above all of them and gives rank 0;
            // 7000 is under 7100 only and gives rank 1; 1000 is under all four and gives rank 4.
            Finish(8000, 0);
            Check(Profile.LevelRank == 0, "above every limit the rank is 0");
            Finish(7000, 0);
            Check(Profile.LevelRank == 1, "under the first limit only the rank is 1");
            Finish(1000, 0);
            Check(Profile.LevelRank == 4, "under the last limit the rank is 4");
            Check(Best(8000, 0, 0), "the first result is stored and only more points replace it");

            Finish(8000, 0);
            Finish(9000, 0);
            Check(Best(9000, 0, 0), "more points at the same difficulty replace the best");
            // 3000 lies between 2600 and 4100, so it gives rank 3. It replaces the 9000 best
            // because its difficulty is higher.
            Finish(3000, 1);
            Check(Best(3000, 3, 1), "a higher difficulty replaces the best even with fewer points");
            Finish(9500, 0);
            Check(Best(3000, 3, 1), "a lower difficulty never replaces the best");
        }
    }
}
