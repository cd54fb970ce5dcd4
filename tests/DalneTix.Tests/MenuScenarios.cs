/*
 * Scenarios for the level menu and its windows: rows, options, credits, the quit prompt and the
 * buy row. Each reaches the menu, moves to a row with ToRow, presses with Tap or Push and checks
 * the menu's statics after each press, so a failure names the press that went wrong. The options
 * scenarios check the clamped ranges and that B and Back undo edits made while the window is open,
 * while Accept keeps them. Each runs in a process of its own, so the stub's marketplace count and
 * trial flag start afresh.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using static DalneTix.Tests.GameScript;

namespace DalneTix.Tests
{
    static partial class Scenarios
    {
        /// <summary>
        /// Taps one row at a time until LevelMenuIndex equals row; a row the menu cannot reach
        /// keeps tapping until the scenario's frame limit fails it.
        /// </summary>
        static IEnumerable<int> ToRow(int row)
        {
            while (ScreenLevel.LevelMenuIndex < row) foreach (int w in Tap(Down)) yield return w;
            while (ScreenLevel.LevelMenuIndex > row) foreach (int w in Tap(Up)) yield return w;
        }

        public static IEnumerable<int> MenuNavigation()
        {
            foreach (int w in ToMenu()) yield return w;
            // Five Down taps from row 0 give rows 1, 2, 3, 4 and 4: the last row is 4 and the menu
            // does not wrap.
            for (int i = 1; i <= 5; i++)
            {
                foreach (int w in Tap(Down)) yield return w;
                Check(ScreenLevel.LevelMenuIndex == Math.Min(i, 4), "D-pad down " + i + " times gives row " + Math.Min(i, 4) + ", not " + ScreenLevel.LevelMenuIndex);
            }
            // Full up on the left stick: from row 4, five pushes give 3, 2, 1, 0 and 0.
            for (int i = 1; i <= 5; i++)
            {
                foreach (int w in Push(LeftY, -32768)) yield return w;
                Check(ScreenLevel.LevelMenuIndex == Math.Max(4 - i, 0), "stick up " + i + " times gives row " + Math.Max(4 - i, 0) + ", not " + ScreenLevel.LevelMenuIndex);
            }
        }

        static IEnumerable<int> OpenOptions()
        {
            foreach (int w in ToRow(2)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(ScreenOptions.IsOptions, "A on row 2 opens the options");
        }

        /// <summary>
        /// In the options window from row 0: raises difficulty, widens the safe area, moves the
        /// effects knob 20 px up (50 to 60) and the music knob 20 px down (50 to 39).
        /// </summary>
        static IEnumerable<int> ChangeOptions()
        {
            // The window's rows, as these presses use them: difficulty, safe area, effects volume,
            // music volume, then Back and Accept.
            foreach (int w in OpenOptions()) yield return w;
            foreach (int w in Tap(Right)) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            // The safe area moves while the right stick is held, 10 frames here, so its new value
            // is only known to be above 70.
            foreach (int w in Push(RightX, 32767, 10)) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(Right)) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(Left)) yield return w;
        }

        static bool Changed()
        {
            // Music volume 39 shows as MediaPlayer.Volume of about 0.39; the 0.01 margin allows
            // for float rounding.
            return ScreenOptions.Difficulty == 1 && Config.SafeAreaX > 70 && GameSounds.VolSfx == 60 && GameSounds.VolSound == 39
                && Math.Abs(MediaPlayer.Volume - 0.39f) < 0.01f;
        }

        public static IEnumerable<int> MenuOptions()
        {
            foreach (int w in ToMenu()) yield return w;
            foreach (int w in OpenOptions()) yield return w;
            Check(Config.Win_Options_Base.Y == 250, "the options window opens at Y 250 over the menu");
            // Difficulty, the effects volume and the safe area stay inside their bounds.
            for (int i = 0; i < 3; i++) foreach (int w in Tap(Right)) yield return w;
            // Three Right taps from 0 give 1, 2 and 2; the three Left taps after them give 1, 0
            // and 0.
            Check(ScreenOptions.Difficulty == 2, "difficulty stops at 2, not " + ScreenOptions.Difficulty);
            for (int i = 0; i < 3; i++) foreach (int w in Tap(Left)) yield return w;
            Check(ScreenOptions.Difficulty == 0, "difficulty stops at 0, not " + ScreenOptions.Difficulty);
            foreach (int w in Tap(Down)) yield return w;
            // Held for 60 frames, the stick pushes the safe area from 70 to its cap of 99.
            foreach (int w in Push(RightX, 32767, 60)) yield return w;
            Check(Config.SafeAreaX == 99, "the safe area stops at 99, not " + Config.SafeAreaX);
            foreach (int w in Tap(Down)) yield return w;
            // Six taps of 10 from 50 would reach 110 but stop at 100; 11 Left taps from there
            // reach 0 with one to spare.
            for (int i = 0; i < 6; i++) foreach (int w in Tap(Right)) yield return w;
            Check(GameSounds.VolSfx == 100, "the effects volume stops at 100, not " + GameSounds.VolSfx);
            for (int i = 0; i < 11; i++) foreach (int w in Tap(Left)) yield return w;
            Check(GameSounds.VolSfx == 0, "the effects volume stops at 0, not " + GameSounds.VolSfx);
            // B undoes the edits made while the window was open, so safe area and volume return to
            // 70 and 50 after being moved.
            foreach (int w in Tap(B)) yield return w;
            Check(!ScreenOptions.IsOptions && TheGame.MainGameState == GameState.LevelScreen, "B closes the options");
            Check(Config.SafeAreaX == 70 && GameSounds.VolSfx == 50, "B restores the safe area and the volume");

            foreach (int w in ChangeOptions()) yield return w;
            Check(Changed(), "the options change difficulty, safe area and volumes");
            foreach (int w in Tap(B)) yield return w;
            Check(ScreenOptions.Difficulty == 0 && Config.SafeAreaX == 70 && GameSounds.VolSfx == 50 && GameSounds.VolSound == 50
                && Math.Abs(MediaPlayer.Volume - 0.5f) < 0.01f, "B restores every value");

            foreach (int w in ChangeOptions()) yield return w;
            // One Down from the music row reaches Back, which must undo as B does.
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(!ScreenOptions.IsOptions, "Back closes the options");
            Check(ScreenOptions.Difficulty == 0 && GameSounds.VolSfx == 50 && GameSounds.VolSound == 50 && Config.SafeAreaX == 70
                && Math.Abs(MediaPlayer.Volume - 0.5f) < 0.01f, "Back restores difficulty, volumes, the music and the safe area");

            foreach (int w in ChangeOptions()) yield return w;
            // Two Downs from the music row reach Accept.
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(!ScreenOptions.IsOptions && Changed(), "Accept keeps the new values");
        }

        public static IEnumerable<int> MenuCredits()
        {
            foreach (int w in ToMenu()) yield return w;
            // The cursor stays on row 3 after the credits close, so the second A below opens them
            // again for the Start check.
            foreach (int w in ToRow(3)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(ScreenCredits.IsCredits && TheGame.MainGameState == GameState.Credits, "A on row 3 shows the credits");
            foreach (int w in Tap(A)) yield return w;
            Check(!ScreenCredits.IsCredits && TheGame.MainGameState == GameState.LevelScreen, "A closes the credits");
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in Tap(Start)) yield return w;
            Check(!ScreenCredits.IsCredits && TheGame.MainGameState == GameState.LevelScreen, "Start closes the credits");
        }

        static IEnumerable<int> OpenQuit()
        {
            foreach (int w in ToRow(4)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            // The prompt opens on No at index 1; Left selects Yes at 0.
            Check(ScreenYesNo.IsYesNo && ScreenYesNo.YesNoIndex == 1, "A on row 4 opens the yes/no window on No");
        }

        public static IEnumerable<int> MenuQuitNo()
        {
            foreach (int w in ToMenu()) yield return w;
            foreach (int w in OpenQuit()) yield return w;
            foreach (int w in Tap(Left)) yield return w;
            Check(ScreenYesNo.YesNoIndex == 0, "left moves to Yes");
            foreach (int w in Tap(Right)) yield return w;
            Check(ScreenYesNo.YesNoIndex == 1, "right moves back to No");
            foreach (int w in Tap(A)) yield return w;
            Check(!ScreenYesNo.IsYesNo && TheGame.MainGameState == GameState.LevelScreen, "No closes the window");
            foreach (int w in OpenQuit()) yield return w;
            foreach (int w in Tap(B)) yield return w;
            Check(!ScreenYesNo.IsYesNo && TheGame.MainGameState == GameState.LevelScreen, "B closes the window");
            yield return 30;
            Check(TheGame.MainGameState == GameState.LevelScreen, "the game keeps running");
        }

        /// <summary>
        /// Yes ends the game; the process must then end by itself.
        /// </summary>
        public static IEnumerable<int> MenuQuitYes()
        {
            if (State != GameState.LevelScreen) foreach (int w in ToMenu()) yield return w;
            foreach (int w in OpenQuit()) yield return w;
            foreach (int w in Tap(Left)) yield return w;
            Button(A, true);
            yield return 4;
            Button(A, false);
            // When Yes works the game exits before these 600 frames pass, and with natural Main
            // returns without forcing the exit; otherwise the next check fails.
            yield return 600;
            Check(false, "Yes did not end the game");
        }

        public static IEnumerable<int> MenuBuy()
        {
            foreach (int w in ToMenu()) yield return w;
            foreach (int w in ToRow(1)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            // A stays down for 4 frames, so a count of exactly 1 shows the menu acts on the press,
            // not on each frame the button is held.
            Check(Guide.MarketplaceShown == 1, "A on the buy row asks the marketplace once, not " + Guide.MarketplaceShown);
            yield return 10;
            // The stub's marketplace completes no purchase, so both the service and the menu's own
            // flag must still report trial.
            Check(Guide.IsTrialMode && ScreenLevel.IsTrialMode, "the game stays in trial");
            Check(TheGame.MainGameState == GameState.LevelScreen, "the level grid stays closed, state " + TheGame.MainGameState);
        }
    }
}
