/*
 * Enumerates the top-level states the game can be in, such as the play screen, summary, level
 * selection, loading, the start prompt, credits and sign-in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DalneTix
{
    public enum GameState
    {
        PlayScreen,
        EscapeScreen,
        Summary,
        LevelScreen,
        LevelSelect,
        Load_Screen,
        Press_Start,
        Credits,
        SignIn,
        IOPorcess
    }
}
