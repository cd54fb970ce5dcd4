/*
 * Profile scenarios for the paid and trial game, each run against the data folder named by
 * XDG_DATA_HOME, which SaveTests prepares. PaidToMenu switches trial off through
 * Guide.SimulateTrialMode before ToMenu. The load, save, grid and unlock scenarios then check what
 * Profile, ScreenOptions, Config, GameSounds and MediaPlayer hold, or read savegame.xml directly.
 * UnlockFinish and UnlockAfterRestart use one folder, so the second run sees only what the first
 * wrote to disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using static DalneTix.Tests.GameScript;

namespace DalneTix.Tests
{
    static partial class Scenarios
    {
        /// <summary>
        /// Where the storage stand-in keeps the profile of this run.
        /// </summary>
        public static string SaveFile(string dataHome)
        {
            // For a dataHome of /tmp/x this gives /tmp/x/DalneTix/AF/savegame.xml. SaveTests
            // writes its hand-made saves to the same path, so the two must agree.
            return Path.Combine(dataHome, "DalneTix", "AF", "savegame.xml");
        }

        /// <summary>
        /// Reads the environment variable on every access. If the variable is unset, Path.Combine
        /// receives null and throws ArgumentNullException.
        /// </summary>
        static string Save { get { return SaveFile(Environment.GetEnvironmentVariable("XDG_DATA_HOME")); } }

        /// <summary>
        /// The paid game: the test's own call makes the stand-in answer paid.
        /// </summary>
        static IEnumerable<int> PaidToMenu()
        {
            // Set before ToMenu. The check afterwards confirms that ScreenLevel.IsTrialMode picked
            // it up.
            Guide.SimulateTrialMode = false;
            foreach (int w in ToMenu()) yield return w;
            Check(!ScreenLevel.IsTrialMode, "the game runs paid");
        }

        /// <summary>
        /// A hand-written save (see ProfileTests) is read back at Press Start.
        /// </summary>
        public static IEnumerable<int> LoadSave()
        {
            foreach (int w in PaidToMenu()) yield return w;
            // These lists match the save written by PressStartLoadsTheSavedProfile, joined in
            // order from lvl1 to lvl6. A BestDiff of -1 marks a level with no result.
            Check(string.Join(",", Profile.BestPoints) == "7200,5000,0,0,0,0" && string.Join(",", Profile.BestRanks) == "1,2,10,10,10,10"
                && string.Join(",", Profile.BestDiff) == "1,0,-1,-1,-1,-1", "the levels' results are read back");
            Check(ScreenOptions.Difficulty == 2 && GameSounds.VolSfx == 30 && GameSounds.VolSound == 80 && Config.SafeAreaX == 40 && Config.SafeAreaY == 20,
                "the options are read back");
            // The saved volsnd of 80 must come back as a music volume of 0.8. The 0.01 tolerance
            // absorbs float rounding.
            Check(Math.Abs(MediaPlayer.Volume - 0.8f) < 0.01f, "the music plays at the saved volume");
        }

        public static IEnumerable<int> LoadNoSave()
        {
            foreach (int w in PaidToMenu()) yield return w;
            // With no file, the points stay all zero, the difficulty stays 0 and SafeAreaX stays
            // 70.
            Check(string.Join(",", Profile.BestPoints) == "0,0,0,0,0,0" && ScreenOptions.Difficulty == 0 && Config.SafeAreaX == 70,
                "with no save file the defaults stay");
        }

        public static IEnumerable<int> LoadBadSafeArea()
        {
            foreach (int w in PaidToMenu()) yield return w;
            // The save behind this scenario holds safex 120 and safey -3. Both are outside 0 to
            // 99, and both must load as 10.
            Check(Config.SafeAreaX == 10 && Config.SafeAreaY == 10, "a safe area outside 0..99 becomes 10, not " + Config.SafeAreaX + "," + Config.SafeAreaY);
        }

        /// <summary>
        /// In trial the game never reads or writes the profile; the test's own call of the
        /// loader in trial clears levels 1 to 4 of what it reads.
        /// </summary>
        public static IEnumerable<int> TrialNoProfile()
        {
            // Uses ToMenu without PaidToMenu, so the game stays in trial. The file holds lvl1
            // 7200, so a BestPoints[0] of 0 shows that nothing was read.
            foreach (int w in ToMenu()) yield return w;
            Check(Profile.BestPoints[0] == 0, "trial does not read the save");
            // Accepting options with Down, Down, A and finishing Level1 would each write the
            // profile in the paid game. Here they are the chances for trial to write.
            foreach (int w in ChangeOptions()) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in ToRow(0)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in Until(() => State == GameState.PlayScreen, 900, "the level to start")) yield return w;
            foreach (int w in FinishLevel1()) yield return w;
            // The file must still hold the hand-written lvl1 of 7200 even after both of those
            // writes were triggered.
            Check(File.ReadAllText(Save).Contains("lvl1=\"7200\""), "trial leaves the save file as it was");
            ManageXMLdata.LoadProfileData(TheGame);
            // The file holds 7200 and then 900 for lvl2 to lvl6. The loader called in trial yields
            // 7200,0,0,0,0,900: indices 1 to 4 are cleared, while index 0 and index 5 keep what
            // the file held.
            Check(string.Join(",", Profile.BestPoints) == "7200,0,0,0,0,900", "loading in trial clears levels 1 to 4, " + string.Join(",", Profile.BestPoints));
        }

        /// <summary>
        /// Finishing Level1 and accepting the options each write the profile.
        /// </summary>
        public static IEnumerable<int> SaveProfile()
        {
            foreach (int w in PaidToMenu()) yield return w;
            // The folder is new, so the file exists only if the game writes it.
            Check(!File.Exists(Save), "no save file yet");
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in Until(() => State == GameState.PlayScreen, 900, "the level to start")) yield return w;
            foreach (int w in FinishLevel1()) yield return w;
            // Compares with the best points held in memory rather than a fixed number, so the
            // check holds whatever score FinishLevel1 reaches.
            Check(File.Exists(Save) && File.ReadAllText(Save).Contains("<BestPoints lvl1=\"" + Profile.BestPoints[0] + "\""), "the finished level is saved");
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in ChangeOptions()) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            // The expected diff, volfx, volsnd and safey are the values ChangeOptions leaves.
            // safex is read from Config rather than written out.
            Check(File.ReadAllText(Save).Contains("<Options diff=\"1\" volfx=\"60\" volsnd=\"39\" safex=\"" + Config.SafeAreaX + "\" safey=\"50\" />"),
                "Accept saves the options: " + File.ReadAllText(Save));
        }

        /// <summary>
        /// The grid with Level1 cleared (see ProfileTests): moves up to Level2 only, A keeps the
        /// choice, B and Start go back to the old one, row 0 starts the chosen level.
        /// </summary>
        public static IEnumerable<int> LevelGrid()
        {
            foreach (int w in PaidToMenu()) yield return w;
            // The save has Level1 cleared and nothing else, so index 1 is the highest level that
            // can be chosen.
            foreach (int w in ToRow(1)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(State == GameState.LevelSelect && ScreenLevel.LevelIndex == 0, "row 1 opens the grid on the current level");
            // Right, Right, Down try to go past index 1. The index must stop at 1.
            foreach (int w in Tap(Right)) yield return w;
            foreach (int w in Tap(Right)) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            Check(ScreenLevel.LevelIndex == 1, "the grid moves up to the highest unlocked level only, at " + ScreenLevel.LevelIndex);
            foreach (int w in Tap(A)) yield return w;
            Check(State == GameState.LevelScreen && ScreenLevel.LevelIndex == 1, "A keeps the choice");
            foreach (int w in Tap(A)) yield return w;
            // Left moves the choice from 1 to 0. B and then Start must each discard that move and
            // restore 1.
            foreach (int w in Tap(Left)) yield return w;
            Check(ScreenLevel.LevelIndex == 0, "left moves back");
            foreach (int w in Tap(B)) yield return w;
            Check(State == GameState.LevelScreen && ScreenLevel.LevelIndex == 1, "B goes back to the old choice");
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in Tap(Left)) yield return w;
            foreach (int w in Tap(Start)) yield return w;
            Check(State == GameState.LevelScreen && ScreenLevel.LevelIndex == 1, "Start goes back to the old choice");
            foreach (int w in ToRow(0)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in Until(() => State == GameState.PlayScreen, 900, "the chosen level to start")) yield return w;
            // Level2 starts Me at (300, 1600), not Level1's (400, 1700), so the position shows
            // which level actually loaded.
            Check(Level.LevelName == "Level2" && Me.Position == new Vector2(300, 1600), "row 0 starts Level2");
        }

        /// <summary>
        /// A new profile: finishing Level1 unlocks Level2 in the grid.
        /// </summary>
        public static IEnumerable<int> UnlockFinish()
        {
            foreach (int w in PaidToMenu()) yield return w;
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in Until(() => State == GameState.PlayScreen, 900, "the level to start")) yield return w;
            foreach (int w in FinishLevel1()) yield return w;
            // A fresh profile finished at difficulty 0 stores rank 0 and difficulty 0 for Level1,
            // along with its points.
            Check(Profile.BestPoints[0] > 0 && Profile.BestRanks[0] == 0 && Profile.BestDiff[0] == 0, "Level1's result is kept");
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in GridReachesLevel2()) yield return w;
        }

        /// <summary>
        /// ToRow(1) and A open the grid on index 0. One Right tap must then reach index 1; if
        /// Level2 were locked, the index would stay at 0.
        /// </summary>
        static IEnumerable<int> GridReachesLevel2()
        {
            foreach (int w in ToRow(1)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in Tap(Right)) yield return w;
            Check(ScreenLevel.LevelIndex == 1, "Level2 can be chosen in the grid");
        }

        /// <summary>
        /// Runs in the folder that UnlockFinish left, in a separate Run. The unlock therefore has
        /// to come from the saved file.
        /// </summary>
        public static IEnumerable<int> UnlockAfterRestart()
        {
            foreach (int w in PaidToMenu()) yield return w;
            foreach (int w in GridReachesLevel2()) yield return w;
        }
    }
}
