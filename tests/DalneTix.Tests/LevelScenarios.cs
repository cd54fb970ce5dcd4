using System.Collections.Generic;
using Microsoft.Xna.Framework;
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
            foreach (int w in Until(() => State == GameState.PlayScreen, 900, "the level to start")) yield return w;
            yield return 5;
        }

        public static IEnumerable<int> StartLevel1()
        {
            foreach (int w in ToLevel()) yield return w;
            Player p = TheGame.GPlayer;
            Check(p.Position == new Vector2(400, 1700), "the player stands at Level1's start, not " + p.Position);
            Check(TrooperEnemy.TrooperEnemies.Count == 1, "one trooper, not " + TrooperEnemy.TrooperEnemies.Count);
            Check(KniferEnemy.KniferEnemies.Count == 1, "one knifer, not " + KniferEnemy.KniferEnemies.Count);
            Check(BomberEnemy.BomberEnemies.Count == 1, "one bomber, not " + BomberEnemy.BomberEnemies.Count);
            Check(BornPoint.BornPoints.Count == 3, "three born points, not " + BornPoint.BornPoints.Count);
            int[] t0 = (int[])TheGame.GTimer.Clone();
            yield return 200;
            Check(TheGame.GTimer[1] > t0[1] || TheGame.GTimer[0] > t0[0], "the level timer counts");
            Check(State == GameState.PlayScreen, "still playing, not " + State);
        }
    }
}
