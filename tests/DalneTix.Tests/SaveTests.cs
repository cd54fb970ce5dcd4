/*
 * Each fact gives the game a new data folder under the temp path, sometimes holding a hand-written
 * savegame.xml. It then runs one profile scenario with that folder passed to GameScript.Run.
 * SaveWith builds the file from attribute strings for its four elements, and Level1Cleared
 * supplies the points for a profile that has finished only Level1. The last unlock fact runs two
 * scenarios on one folder, so the second run starts from what the first wrote.
 */
using System;
using System.IO;
using Xunit;

namespace DalneTix.Tests
{
    /// <summary>
    /// The paid game's profile, level grid and unlocking, each run with a data folder of its own.
    /// </summary>
    public class SaveTests
    {
        static string NewDataHome(string save = null)
        {
            // The Guid makes every folder name unique, so no two runs share a profile. Without a
            // save nothing is created here; the path just names a folder that does not exist yet.
            string home = Path.Combine(Path.GetTempPath(), "dalnetix-" + Guid.NewGuid());
            if (save != null)
            {
                string file = Scenarios.SaveFile(home);
                // CreateDirectory builds every missing part of the path, down to the AF folder.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, save);
            }
            return home;
        }

        static string SaveWith(string points, string ranks, string diffs, string options)
        {
            // The attribute strings are inserted unchanged. For example, a points argument of
            // lvl1="7200" … becomes <BestPoints lvl1="7200" … /> under the GameSave root.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<GameSave>\n  <BestPoints " + points + " />\n  <BestRanks " + ranks
                + " />\n  <BestDiffs " + diffs + " />\n  <Options " + options + " />\n</GameSave>\n";
        }

        /// <summary>
        /// Only Level1 has points, so Level2 is the highest level the grid should reach.
        /// </summary>
        const string Level1Cleared = "lvl1=\"7200\" lvl2=\"0\" lvl3=\"0\" lvl4=\"0\" lvl5=\"0\" lvl6=\"0\"";

        [Fact]
        public void PressStartLoadsTheSavedProfile()
        {
            string home = NewDataHome(SaveWith("lvl1=\"7200\" lvl2=\"5000\" lvl3=\"0\" lvl4=\"0\" lvl5=\"0\" lvl6=\"0\"",
                "lvl1=\"1\" lvl2=\"2\" lvl3=\"10\" lvl4=\"10\" lvl5=\"10\" lvl6=\"10\"", "lvl1=\"1\" lvl2=\"0\" lvl3=\"-1\" lvl4=\"-1\" lvl5=\"-1\" lvl6=\"-1\"",
                "diff=\"2\" volfx=\"30\" volsnd=\"80\" safex=\"40\" safey=\"20\""));
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.LoadSave), home));
        }

        [Fact]
        public void FinishingALevelAndAcceptingOptionsSave()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.SaveProfile), NewDataHome()));
        }

        [Fact]
        public void TheGridReachesUnlockedLevelsAndStartsTheChoice()
        {
            string home = NewDataHome(SaveWith(Level1Cleared, "lvl1=\"1\" lvl2=\"10\" lvl3=\"10\" lvl4=\"10\" lvl5=\"10\" lvl6=\"10\"",
                "lvl1=\"0\" lvl2=\"-1\" lvl3=\"-1\" lvl4=\"-1\" lvl5=\"-1\" lvl6=\"-1\"", "diff=\"0\" volfx=\"50\" volsnd=\"50\" safex=\"70\" safey=\"50\""));
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.LevelGrid), home));
        }

        [Fact]
        public void FinishingLevel1UnlocksLevel2AlsoAfterARestart()
        {
            // Both runs use this one folder. UnlockAfterRestart passes only if UnlockFinish's run
            // saved the unlock.
            string home = NewDataHome();
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.UnlockFinish), home));
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.UnlockAfterRestart), home));
        }

        [Fact]
        public void WithNoSaveTheDefaultsStay()
        {
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.LoadNoSave), NewDataHome()));
        }

        [Fact]
        public void ASafeAreaOutOfRangeBecomesTen()
        {
            // safex 120 is above 99 and safey -3 is below 0. Both are outside 0 to 99.
            string home = NewDataHome(SaveWith(Level1Cleared, "lvl1=\"1\" lvl2=\"10\" lvl3=\"10\" lvl4=\"10\" lvl5=\"10\" lvl6=\"10\"",
                "lvl1=\"0\" lvl2=\"-1\" lvl3=\"-1\" lvl4=\"-1\" lvl5=\"-1\" lvl6=\"-1\"", "diff=\"0\" volfx=\"50\" volsnd=\"50\" safex=\"120\" safey=\"-3\""));
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.LoadBadSafeArea), home));
        }

        [Fact]
        public void TrialNeitherReadsNorWritesAndItsLoadClearsLevels1To4()
        {
            // lvl2 to lvl6 hold 900, so the trial loader's result shows which of those levels it
            // clears and which it keeps.
            string save = SaveWith("lvl1=\"7200\" lvl2=\"900\" lvl3=\"900\" lvl4=\"900\" lvl5=\"900\" lvl6=\"900\"",
                "lvl1=\"1\" lvl2=\"4\" lvl3=\"4\" lvl4=\"4\" lvl5=\"4\" lvl6=\"4\"", "lvl1=\"0\" lvl2=\"0\" lvl3=\"0\" lvl4=\"0\" lvl5=\"0\" lvl6=\"0\"",
                "diff=\"0\" volfx=\"50\" volsnd=\"50\" safex=\"70\" safey=\"50\"");
            string home = NewDataHome(save);
            Assert.Contains("SCENARIO OK", GameScript.Run(nameof(Scenarios.TrialNoProfile), home));
        }
    }
}
