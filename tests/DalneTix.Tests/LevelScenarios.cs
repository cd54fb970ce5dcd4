/*
 * Scenarios that start, play, reload and finish levels in the running game. Each is an iterator
 * that passes on its helpers' frame waits one by one (ToLevel, Tap, Until, FinishLevel1). Between
 * waits it sets game statics directly, such as the player's position, the level timer or lives, to
 * reach a situation in a few frames instead of playing to it. Checks then compare the game's
 * result with worked values; a failed check is counted and printed, and the scenario goes on.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using static DalneTix.Tests.GameScript;

namespace DalneTix.Tests
{
    static partial class Scenarios
    {
        /// <summary>
        /// From the level menu, row 0 starts the chosen level.
        /// </summary>
        public static IEnumerable<int> ToLevel()
        {
            foreach (int w in ToMenu()) yield return w;
            foreach (int w in Tap(A)) yield return w;
            // Loading a level can take many frames, so the check waits up to 900; the extra 5
            // frames let play begin before callers read the level's state.
            foreach (int w in Until(() => State == GameState.PlayScreen, 900, "the level to start")) yield return w;
            yield return 5;
        }

        /// <summary>
        /// A getter, so each use reads TheGame.GPlayer again rather than keeping one player object.
        /// </summary>
        static Player Me { get { return TheGame.GPlayer; } }

        public static IEnumerable<int> StartLevel1()
        {
            foreach (int w in ToLevel()) yield return w;
            Check(Me.Position == new Vector2(400, 1700), "the player stands at Level1's start, not " + Me.Position);
            // Knifers made by a born point have BornPoint set, so only those with null count as
            // the knifer placed in Level1 itself.
            Check(TrooperEnemy.TrooperEnemies.Count == 1 && KniferEnemy.KniferEnemies.FindAll(k => k.BornPoint == null).Count == 1 && BomberEnemy.BomberEnemies.Count == 1,
                "Level1's trooper, knifer and bomber are created");
            Check(BornPoint.BornPoints.Count == 3, "three born points, not " + BornPoint.BornPoints.Count);
            // A copy of the timer's values, to compare with the values 200 frames later.
            int[] t0 = (int[])TheGame.GTimer.Clone();
            yield return 200;
            // GTimer[0] holds minutes and GTimer[1] seconds, as FinishLevel's conversion shows, so
            // either one rising passes, a seconds rollover included.
            Check(TheGame.GTimer[1] > t0[1] || TheGame.GTimer[0] > t0[0], "the level timer counts");
            Check(State == GameState.PlayScreen, "still playing, not " + State);
        }

        /// <summary>
        /// Walks into Level1's chopper exit from just below it and waits for the summary.
        /// </summary>
        static IEnumerable<int> FinishLevel1()
        {
            // Just below the exit, so holding the stick up walks the player into it within a few
            // frames.
            Me.Position = new Vector2(1750, 420);
            // -32768 is full up on the left stick's Y axis; the player losing control shows that
            // the exit has taken over.
            Axis(LeftY, -32768);
            foreach (int w in Until(() => !Me.IsControllPlayer, 300, "the exit to take control")) yield return w;
            Axis(LeftY, 0);
            // The exit sequence may take up to 1500 frames before the summary shows.
            foreach (int w in Until(() => State == GameState.Summary, 1500, "the summary")) yield return w;
            yield return 5;
        }

        public static IEnumerable<int> FinishLevel()
        {
            foreach (int w in ToLevel()) yield return w;
            foreach (int w in FinishLevel1()) yield return w;
            // Example: a timer of 0 min 30 s gives 30 s, so the expected points are 50 + (2000 -
            // 30) x 5 = 9900.
            int seconds = TheGame.GTimer[0] * 60 + TheGame.GTimer[1];
            Check(Profile.LevelPoints == 50 + (2000 - seconds) * 5, "points are the exit's 50 plus (2000 - " + seconds + " s) x 5, not " + Profile.LevelPoints);
            // Run gives each process an empty data folder unless told otherwise, so there is no
            // earlier best and this result becomes Level1's best in slot 0.
            Check(Profile.LevelRank == 0 && Profile.BestPoints[0] == Profile.LevelPoints && Profile.BestRanks[0] == 0,
                "the result ranks 0 against Level1's limits and is kept as the best");
            // The exit's move point leaves the player at Y 250, 170 px above where FinishLevel1
            // placed them.
            Check(Me.Position == new Vector2(1750, 250), "the player ends at the move point, not " + Me.Position);
        }

        /// <summary>
        /// Past 1900 s the time part stays at 100, and from four deaths on the multiplier at 1.
        /// </summary>
        public static IEnumerable<int> PointsFloor()
        {
            foreach (int w in ToLevel()) yield return w;
            // 40 minutes is 2400 s, past 1900, so (2000 - 2400) x 5 falls below the floor and the
            // time part becomes 100.
            TheGame.GTimer[0] = 40;
            Me.Lives = 6;
            foreach (int w in FinishLevel1()) yield return w;
            Check(Profile.LevelPoints == 50 + 100, "points are the exit's 50 plus the floor of 100 x 1, not " + Profile.LevelPoints);
            Check(Profile.LevelRank == 4, "that result ranks 4");
        }

        public static IEnumerable<int> SummaryRetry()
        {
            foreach (int w in ToLevel()) yield return w;
            // Standing on Level1's ammo pickup takes it within 10 frames, raising carbine slot 2
            // from 180 to 210, a gain the retry must undo.
            Me.Position = new Vector2(600, 1700);
            yield return 10;
            Check(Me.PlayerWeapon.BulletNum[2] == 210, "the ammo pickup is taken before the retry");
            foreach (int w in FinishLevel1()) yield return w;
            // Down then Up returns to the summary's first row, retry; SummaryBack's single Down
            // reaches back instead.
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(Up)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(State == GameState.PlayScreen, "retry plays the level again, not " + State);
            // A retry must reset the run, not only reload the map: a timer, points or kill count
            // left from the first run fails here.
            Check(TheGame.GTimer[0] == 0 && TheGame.GTimer[1] == 0 && Profile.LevelPoints == 0 && TrooperEnemy.KilledTrooper == 0,
                "timer, points and kills start again");
            Check(Me.Position == new Vector2(400, 1700) && Me.IsControllPlayer && Me.PlayerWeapon.BulletNum[2] == 180,
                "the player starts again as at the level's start");
            // Level1 loads with 7 triggers and 13 pickups, so one pickup short means the one taken
            // before the retry stayed gone.
            Check(Trigger.Triggers.Count == 7 && Sprite2D.DrawPowerUps.Count == 13, "triggers and pickups are restored");
            Check(BomberEnemy.BomberEnemies.Count == 1 && BornPoint.BornPoints.Count == 3, "enemies and born points are restored");
            yield return 100;
            Check(State == GameState.PlayScreen && Me.IsControllPlayer, "the restarted level plays");
        }

        public static IEnumerable<int> SummaryBack()
        {
            foreach (int w in ToLevel()) yield return w;
            foreach (int w in FinishLevel1()) yield return w;
            foreach (int w in Tap(Down)) yield return w;
            foreach (int w in Tap(A)) yield return w;
            Check(State == GameState.LevelScreen, "back returns to the level menu, not " + State);
            // These lists are static, so anything left in them would still be there when the next
            // level loads.
            Check(Trigger.Triggers.Count == 0 && PhysicObject.Physics.Count == 0 && Sprite2D.DrawPowerUps.Count == 0
                && TrooperEnemy.TrooperEnemies.Count == 0 && BornPoint.BornPoints.Count == 0, "the level's objects are gone");
            yield return 30;
            Check(State == GameState.LevelScreen, "the menu stays");
        }

        /// <summary>
        /// Loads each level file as the menu does and counts what the loader made of it.
        /// </summary>
        public static IEnumerable<int> LoadLevels()
        {
            foreach (int w in Until(() => State == GameState.Press_Start, 3000, "the load screen to end")) yield return w;
            // Level1 has its own counts; Level2 to Level6 share the second row: one tile set, one
            // physics object, no images, four elements, no born points, one trigger and one path.
            int[][] expected =
            {
                // tiles, physics, images, elements, born points, triggers, paths
                new[] { 1, 4, 4, 19, 3, 7, 3 },
                new[] { 1, 1, 0, 4, 0, 1, 1 },
            };
            // The counts are absolute, so each passes only if LoadLevelData replaces the previous
            // level's lists instead of adding to them; i 0 checks row 0, i 1 to 5 row 1.
            for (int i = 0; i < 6; i++)
            {
                ManageXMLdata.LoadLevelData(Config.AllLevelDesc[i].Name + ".xml");
                int[] e = expected[i == 0 ? 0 : 1];
                int[] got = { BackgroundProcess.Tiles.Count, Level.Physics.Count, Level.DrawImageOrder.Count, Level.GameElements.Count,
                    Level.BornPHelpers.Count, Trigger.Triggers.Count, Level.Paths.Count };
                Check(string.Join(",", got) == string.Join(",", e), Config.AllLevelDesc[i].Name + " loads " + string.Join(",", got));
                // Level6 has 15 rows of 20 tiles: each row is read whole.
                int cols = i == 5 ? 20 : 15;
                // Example: 15 x 15 = 225 tiles for Level1 to Level5, and 15 x 20 = 300 for Level6.
                Check(BackgroundProcess.Alayer.Count == 15 * cols, Config.AllLevelDesc[i].Name + " has a 15 x " + cols + " tile layer");
                // Every element and born point path resolves to a path of the level.
                foreach (GElement g in Level.GameElements)
                    if (g.Type == (int)GameElementNames.EnemyTrooper || g.Type == (int)GameElementNames.EnemyBomber)
                        Check(g.IndexPath < Level.Paths.Count && Level.Paths[g.IndexPath].Instances[g.IndexInst] == new Vector2(g.PosX, g.PosY),
                            Config.AllLevelDesc[i].Name + " element path resolves to the path starting where the element stands");
                foreach (BornPHelper b in Level.BornPHelpers)
                    foreach (int p in b.LocalPaths)
                        Check(p < Level.Paths.Count, Config.AllLevelDesc[i].Name + " born point path resolves");
            }
        }

        /// <summary>
        /// Level1's water, 64 x 96: its fade mask ramps row by row over the first 64 rows, and a
        /// negative speed scrolls it the other way, row 0 taking row 1's pixels.
        /// </summary>
        public static IEnumerable<int> WaterFlow()
        {
            foreach (int w in ToLevel()) yield return w;
            // Indexes 64 and 64 + 63 are the first and last pixels of row 1; 64 x 64 = 4096 is the
            // first pixel of row 64, the first opaque row.
            Check(FlowTile.AlphaMask[64] > 0 && FlowTile.AlphaMask[64] == FlowTile.AlphaMask[64 + 63] && FlowTile.AlphaMask[64 * 64] == 1f,
                "each 64-wide row of the mask holds one value, rising to the opaque rows");
            // Each pixel's red is set to its row number, i / 64, so after a scroll the red in row
            // 0 tells which row moved into it.
            Color[] rows = new Color[FlowTile.OrigPixData.Length];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = new Color(i / 64, 0, 0);
            FlowTile.OrigPixData = rows;
            BackgroundProcess.AllFlow[0].incX = -1f;
            foreach (int w in Until(() => FlowTile.OrigPixData[0].R != 0, 10, "the water to scroll")) yield return w;
            // A red under 48 means row 0 took a row from the upper half, as moving rows up does,
            // not one of the bottom rows.
            Check(FlowTile.OrigPixData[0].R < 48, "a negative speed moves the rows up, row 0 now holds row " + FlowTile.OrigPixData[0].R);
        }

        /// <summary>
        /// Each of Level2 to Level6 starts from the grid and ends when its exit is reached.
        /// </summary>
        public static IEnumerable<int> PlayEveryLevel()
        {
            // Leaves the trial that the stub otherwise reports, before the levels after Level1 are
            // chosen.
            Guide.SimulateTrialMode = false;
            foreach (int w in ToMenu()) yield return w;
            for (int i = 1; i < 6; i++)
            {
                // Gives the level before i a best result, then sets the grid's choice straight to
                // i, so A starts level i with no grid navigation.
                Profile.BestPoints[i - 1] = 1000;
                Profile.BestRanks[i - 1] = 4;
                Profile.BestDiff[i - 1] = 0;
                ScreenLevel.LevelIndex = i;
                foreach (int w in Tap(A)) yield return w;
                foreach (int w in Until(() => State == GameState.PlayScreen, 900, Config.AllLevelDesc[i].Name + " to start")) yield return w;
                Check(Me.Position == new Vector2(300, 1600), Config.AllLevelDesc[i].Name + " starts at its player start");
                // Each of Level2 to Level6 is expected to end on reaching 1700, 1700, bringing the
                // summary within 300 frames.
                Me.Position = new Vector2(1700, 1700);
                foreach (int w in Until(() => State == GameState.Summary, 300, Config.AllLevelDesc[i].Name + " to end at its exit")) yield return w;
                // Down then A chooses back on the summary, returning to the grid for the next
                // level.
                foreach (int w in Tap(Down)) yield return w;
                foreach (int w in Tap(A)) yield return w;
                foreach (int w in Until(() => State == GameState.LevelScreen, 60, "the menu")) yield return w;
            }
        }
    }
}
