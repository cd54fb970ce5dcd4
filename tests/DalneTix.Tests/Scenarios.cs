using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using static DalneTix.Tests.GameScript;

namespace DalneTix.Tests
{
    /// <summary>
    /// The scenarios that GameScript plays in the real game, by name.
    /// </summary>
    static partial class Scenarios
    {
        static GameState State { get { return TheGame.MainGameState; } }

        /// <summary>
        /// Load screen, Press Start, sign-in and the level menu, as a player goes through them.
        /// </summary>
        public static IEnumerable<int> ToMenu()
        {
            Check(State == GameState.Load_Screen, "the game opens on the load screen");
            foreach (int w in Until(() => State == GameState.Press_Start, 3000, "the load screen to end")) yield return w;
            yield return 10;
            Button(Start, true);
            foreach (int w in Until(() => State != GameState.Press_Start, 60, "Start to be seen")) yield return w;
            Button(Start, false);
            if (Gamer.SignedInGamers.Count == 0)
            {
                // Nobody signed in yet: Start leads to the sign-in guide, then back to Press Start.
                Check(State == GameState.SignIn, "Start with no gamer goes to SignIn, not " + State);
                foreach (int w in Until(() => State == GameState.Press_Start, 60, "Press Start after sign-in")) yield return w;
                yield return 10;
                Button(Start, true);
                foreach (int w in Until(() => State != GameState.Press_Start, 60, "the second Start to be seen")) yield return w;
                Button(Start, false);
            }
            foreach (int w in Until(() => State == GameState.LevelScreen, 600, "the level menu")) yield return w;
            yield return 10;
        }

        public static IEnumerable<int> StartToMenu()
        {
            foreach (int w in ToMenu()) yield return w;
            Check(Game1.PlayGamer != null && Game1.PlayGamer.PlayerIndex == Game1.ControllingPlayer,
                "a gamer is signed in on the controlling pad at the level menu");
            Check(ScreenLevel.IsTrialMode, "the game runs in trial");
        }
    }
}
