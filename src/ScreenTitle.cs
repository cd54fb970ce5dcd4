/*
 * Draws the title image swinging around a fixed base point, using a phase that advances by 0.4 per
 * frame and wraps at 628, about 1570 frames per loop.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;


namespace DalneTix
{
    static class ScreenTitle
    {
        #region Fields

        public static Vector2 Win_Begn_Title_Base = new Vector2((Config.MainScreen_Width - Config.Win_Begn_Title.Texture.Width) / 2, 200);

        static float titleAnim = 0;

        #endregion

        #region Methods

        public static void Draw(SpriteBatch spriteBatch) {
            titleAnim = (titleAnim + .4f) % 628;
            Vector2 titlePos = Vector2.Zero;
            titlePos.X = (float)(Math.Sin(titleAnim / 100) * 140);
            // Vertical motion applies only between phase 157 and 471, where the cosine is
            // negative, so the title rises above its base and returns there.
            if (titleAnim > 628 / 4 && titleAnim < 3 * 628 / 4)
                titlePos.Y = (float)(Math.Cos(titleAnim / 100) * 140);

            spriteBatch.Draw(Config.Win_Begn_Title.Texture, Win_Begn_Title_Base + titlePos, Color.White);
        }

        #endregion
    }
}
