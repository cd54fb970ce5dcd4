/*
 * Shows the credits image centred on screen. On a fresh press of Start or A it plays the confirm
 * sound, clears IsCredits and switches the game to the level screen.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DalneTix
{
    static class ScreenCredits
    {
        public static bool IsCredits = false;

        public static void Draw(SpriteBatch spriteBatch)
        {
            // Half the image size is subtracted from the screen centre so the image sits in the
            // middle.
            spriteBatch.Draw(Config.Win_Credits.Texture, 
                new Vector2(Config.MainScreen_Width / 2 - Config.Win_Credits.TileWidth / 2,
                    Config.MainScreen_Height / 2 - Config.Win_Credits.TileHeight / 2), Color.White);
        }

        public static void Input(Game1 currGame)
        {
            currGame.GetInputs(true);
            // Each test needs the button released in the previous state and pressed now, so
            // holding it down triggers only once.
            if (currGame.lastGamePad.Buttons.Start == ButtonState.Released &&
                currGame.currentGamePad.Buttons.Start == ButtonState.Pressed ||
                currGame.lastGamePad.Buttons.A == ButtonState.Released &&
                currGame.currentGamePad.Buttons.A == ButtonState.Pressed)
            {
                GameSounds.Play_MenuOK();
                IsCredits = false;
                currGame.MainGameState = GameState.LevelScreen;
            }
        }
    }
}
