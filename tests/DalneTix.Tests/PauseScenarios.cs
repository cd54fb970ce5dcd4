/*
 * Pause-screen scenarios that run as enumerators, forwarding every int that a nested helper yields
 * up to whatever drives the scenario. Pause taps Start and then waits until no tracked play thread
 * is alive. EscRow moves the pause menu's cursor to a given row. CheckPlaying waits for play with
 * exactly one live play thread and then proves that Me moves. The public scenarios chain these
 * after ToLevel to cover resume, restart, quit with its yes/no prompt, options, a detached pad and
 * quitting through the menu. The static playThreads list is shared by every call, so a thread seen
 * once keeps counting for as long as it lives.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using static DalneTix.Tests.GameScript;

namespace DalneTix.Tests
{
    static partial class Scenarios
    {
        /// <summary>
        /// Holds every distinct play thread observed so far. A finished thread stays in the list;
        /// it just stops counting because IsAlive turns false. Nothing in these scenarios clears
        /// the list.
        /// </summary>
        static List<Thread> playThreads = new List<Thread>();

        /// <summary>
        /// How many of the play threads the game has started are still running.
        /// </summary>
        static int PlayThreadsAlive()
        {
            // Reads Game1's private instance field updateThread by reflection. If the field is
            // renamed, GetField returns null and the GetValue call throws, so a rename breaks
            // every pause scenario.
            Thread t = (Thread)typeof(Game1).GetField("updateThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TheGame);
            // Records each new thread object once, and skips the case of no current thread.
            // Example: if resuming starts thread T2 while T1 still runs, the list holds {T1, T2},
            // the count is 2, and CheckPlaying's test for exactly one fails.
            if (t != null && !playThreads.Contains(t)) playThreads.Add(t);
            // The count is taken at the moment of the call, so two calls close together can differ
            // while a thread is ending.
            return playThreads.FindAll(x => x.IsAlive).Count;
        }

        static IEnumerable<int> Pause()
        {
            // The state is checked right after the tap, so Start must switch to the escape screen
            // without delay.
            foreach (int w in Tap(Start)) yield return w;
            Check(State == GameState.EscapeScreen, "Start pauses, state " + State);
            // Waiting for zero live threads proves the thread that ran before the pause has
            // actually ended, not just been left behind.
            foreach (int w in Until(() => PlayThreadsAlive() == 0, 60, "no play thread while paused")) yield return w;
            // The menu shows once the wipe has crossed the screen.
            yield return 20;
        }

        /// <summary>
        /// Three Up taps bring the cursor to row 0 from rows 1, 2 or 3; then it taps Down once per
        /// row. For example, EscRow(2) is Up, Up, Up, Down, Down.
        /// </summary>
        static IEnumerable<int> EscRow(int row)
        {
            foreach (int w in Tap(Up)) yield return w;
            foreach (int w in Tap(Up)) yield return w;
            foreach (int w in Tap(Up)) yield return w;
            for (int i = 0; i < row; i++) foreach (int w in Tap(Down)) yield return w;
        }

        static IEnumerable<int> CheckPlaying(string after)
        {
            // The game must be back in play with exactly one live play thread within 60. The after
            // text labels every failure message in this helper.
            foreach (int w in Until(() => State == GameState.PlayScreen && PlayThreadsAlive() == 1, 60, "one play thread " + after)) yield return w;
            // X is recorded before the stick is pushed, so the check after the push measures only
            // this push.
            float x = Me.Position.X;
            // 32767 is the top of the short range, so this holds the left stick fully to the right
            // for 30.
            foreach (int w in Push(LeftX, 32767, 30)) yield return w;
            Check(Me.Position.X > x + 20, "the player walks " + after);
            // A second count after moving catches a second play thread that started late.
            Check(PlayThreadsAlive() == 1, "still one play thread " + after);
        }

        /// <summary>
        /// Tries all three ways back from pause: A on row 0, B, and Start. Each is followed by
        /// CheckPlaying, so every one must leave exactly one play thread and a moving Me.
        /// </summary>
        public static IEnumerable<int> PauseResume()
        {
            foreach (int w in ToLevel()) yield return w;
            foreach (int w in CheckPlaying("at the start")) yield return w;
            foreach (int w in Pause()) yield return w;
            foreach (int w in EscRow(0)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in CheckPlaying("after A on resume")) yield return w;
            foreach (int w in Pause()) yield return w;
            foreach (int w in Tap(B)) yield return w;
            foreach (int w in CheckPlaying("after B")) yield return w;
            foreach (int w in Pause()) yield return w;
            foreach (int w in Tap(Start)) yield return w;
            foreach (int w in CheckPlaying("after Start")) yield return w;
        }

        public static IEnumerable<int> PauseRestart()
        {
            foreach (int w in ToLevel()) yield return w;
            // Putting Me at (500, 1820) takes the purple key, which gives 20 points and one HUD
            // item. This leaves the restart something to clear.
            Me.Position = new Vector2(500, 1820);
            yield return 120;
            Check(Profile.LevelPoints == 20 && HUD.HUDitems.Count == 1, "the purple key is taken");
            foreach (int w in Pause()) yield return w;
            foreach (int w in EscRow(1)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            // Both GTimer entries must read 0 straight after the A tap, with no wait in between.
            Check(TheGame.GTimer[0] == 0 && TheGame.GTimer[1] == 0 && Profile.LevelPoints == 0 && HUD.HUDitems.Count == 0,
                "the restart clears timer, points and items");
            // (400, 1700) is Level1's starting spot, the same one used throughout these scenarios.
            Check(Me.Position == new Vector2(400, 1700), "the player starts again");
            // These are Level1's starting counts: 13 pickups, one trooper, one bomber and three
            // born points. Only knifers with no BornPoint are counted, because a born point may
            // already have sent more.
            Check(Sprite2D.DrawPowerUps.Count == 13 && TrooperEnemy.TrooperEnemies.Count == 1 && KniferEnemy.KniferEnemies.FindAll(k => k.BornPoint == null).Count == 1
                && BomberEnemy.BomberEnemies.Count == 1 && BornPoint.BornPoints.Count == 3, "enemies and pickups are as at the start");
            foreach (int w in CheckPlaying("after the restart")) yield return w;
        }

        /// <summary>
        /// Row 2 opens a yes/no prompt with the cursor on No, at index 1. The first A picks No and
        /// leaves the game paused. A then reopens the prompt, Left moves the cursor off No, and A
        /// confirms. The game must then show the level menu with no triggers, play the main_01 song
        /// and have no live play thread.
        /// </summary>
        static IEnumerable<int> QuitToMenu()
        {
            foreach (int w in Pause()) yield return w;
            foreach (int w in EscRow(2)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(ScreenYesNo.IsYesNo && ScreenYesNo.YesNoIndex == 1, "quit asks yes or no, on No");
            foreach (int w in Tap(A)) yield return w;
            Check(!ScreenYesNo.IsYesNo && State == GameState.EscapeScreen, "No stays paused");
            foreach (int w in Tap(A)) yield return w;
            foreach (int w in Tap(Left)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            // An empty Trigger.Triggers list shows that the level's objects were removed as well
            // as the screen being changed.
            Check(State == GameState.LevelScreen && Trigger.Triggers.Count == 0, "Yes ends the level and returns to the menu");
            Check(MediaPlayer.State == MediaState.Playing && MediaPlayer.Queue.ActiveSong.Name.EndsWith("main_01"), "the menu's song plays");
            Check(PlayThreadsAlive() == 0, "no play thread at the menu");
        }

        public static IEnumerable<int> PauseQuit()
        {
            foreach (int w in ToLevel()) yield return w;
            foreach (int w in QuitToMenu()) yield return w;
        }

        /// <summary>
        /// The difficulty is recorded before the options open, so the later check compares against
        /// whatever value this run started with.
        /// </summary>
        public static IEnumerable<int> PauseOptions()
        {
            foreach (int w in ToLevel()) yield return w;
            foreach (int w in Pause()) yield return w;
            int difficulty = ScreenOptions.Difficulty;
            foreach (int w in EscRow(3)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(ScreenOptions.IsOptions, "row 3 opens the options");
            // Two Up taps, a Right tap and a held right stick try to change the upper rows. From
            // the pause screen neither the difficulty nor SafeAreaX may move; SafeAreaX is
            // expected to stay at 70, the default that LoadNoSave also sees.
            foreach (int w in Tap(Up)) yield return w;
            foreach (int w in Tap(Up)) yield return w;
            foreach (int w in Tap(Right)) yield return w;
            foreach (int w in Push(RightX, 32767, 10)) yield return w;
            Check(ScreenOptions.Difficulty == difficulty && Config.SafeAreaX == 70, "difficulty and safe area rows cannot be reached");
            foreach (int w in Tap(B)) yield return w;
            Check(!ScreenOptions.IsOptions && State == GameState.EscapeScreen, "B returns to the pause screen");
            foreach (int w in Tap(A)) yield return w;
            // Two Down taps reach the Back row and three reach the Accept row. Each way out must
            // return to the escape screen with the options closed.
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(!ScreenOptions.IsOptions && State == GameState.EscapeScreen, "Back returns to the pause screen");
            foreach (int w in Tap(A)) yield return w;
            for (int i = 0; i < 3; i++) foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(!ScreenOptions.IsOptions && State == GameState.EscapeScreen, "Accept returns to the pause screen");
        }

        public static IEnumerable<int> PadPulled()
        {
            foreach (int w in ToLevel()) yield return w;
            foreach (int w in CheckPlaying("before the pad is pulled")) yield return w;
            // No button is pressed after Detach, so the game itself must switch to the escape
            // screen and end the play thread.
            Detach();
            foreach (int w in Until(() => State == GameState.EscapeScreen, 60, "the pause screen when the pad is pulled")) yield return w;
            foreach (int w in Until(() => PlayThreadsAlive() == 0, 60, "no play thread while paused")) yield return w;
        }

        /// <summary>
        /// After quitting a paused level to the menu, quitting the game ends the process.
        /// </summary>
        public static IEnumerable<int> PauseQuitExit()
        {
            // Ends with MenuQuitYes after the level has been quit, so a play thread left over from
            // the level would show up as a process that does not exit.
            foreach (int w in ToLevel()) yield return w;
            foreach (int w in QuitToMenu()) yield return w;
            foreach (int w in MenuQuitYes()) yield return w;
        }
    }
}
