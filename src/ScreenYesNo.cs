/*
 * Runs a two-choice confirmation box drawn at YesNoPos. Input moves the selection between Yes (0)
 * and No (1) on edge-triggered left/right presses, and on A either calls the stored YesNoProcess
 * delegate or returns to LastGameState; Start or B backs out without calling it. Draw places the
 * selector and texts relative to YesNoPos, so moving the box needs only that vector.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace DalneTix
{
    static class ScreenYesNo
    {
        #region fields start
        public static bool IsYesNo = false;
        /// <summary>
        /// 0 = Yes, 1 = No; starts on No, and Input never resets it when the box closes.
        /// </summary>
        public static int YesNoIndex = 1;
        public static Vector2 YesNoPos = new Vector2();

        /// <summary>
        /// Run with no arguments, only when Yes is confirmed with A.
        /// </summary>
        public static toDoYesNo YesNoProcess;
        #endregion fields end

        public static void Draw(SpriteBatch spriteBatch)
        {
            // yes/no box last color
            spriteBatch.Draw(Config.Win_YesNo.Texture, YesNoPos, Color.White);

            // selector
            spriteBatch.Draw(Config.Win_YesNo_SelBar.Texture, new Vector2(YesNoPos.X + Config.Win_YesNo_Text_Base.X + YesNoIndex * 108 + 1f, YesNoPos.Y + Config.Win_YesNo_Text_Base.Y - 8), Color.White);

            // yes no options
            for (int i = 0; i < Config.Win_YesNo_Text_Norm.Length; i++) // draw normal options texts animation start
            {
                Animation2D anim2 = Config.Win_YesNo_Text_Norm[i];
                if (i == YesNoIndex) anim2 = Config.Win_YesNo_Text_High[i];
                // Texts sit 111 px apart while the selector steps 108 px, so for No the bar is at
                // base X + 109 and the text at base X + 111 plus its animation offset.
                spriteBatch.Draw(anim2.Texture, new Vector2(YesNoPos.X + Config.Win_YesNo_Text_Base.X + i * 111 + Config.Win_Anim_Offset[Config.Win_YesNo_Counter[i]], YesNoPos.Y + Config.Win_YesNo_Text_Base.Y - 4), Color.White);
            }
        }

        public static void Input(Game1 currGame)
        {
            int ind = YesNoIndex; // store old index

            if (currGame.lastGamePad.Buttons.Start == ButtonState.Released && currGame.currentGamePad.Buttons.Start == ButtonState.Pressed || currGame.lastGamePad.Buttons.B == ButtonState.Released && currGame.currentGamePad.Buttons.B == ButtonState.Pressed)
            {
                currGame.MainGameState = currGame.LastGameState;
                IsYesNo = false;
                GameSounds.Play_MenuOK();
            }
            else
            {
                // Left only moves from No to Yes and right only from Yes to No, so nothing wraps
                // and a press toward the end already selected plays no beep.
                if (YesNoIndex == 1 && (currGame.lastGamePad.DPad.Left == ButtonState.Released && currGame.currentGamePad.DPad.Left == ButtonState.Pressed || currGame.currentGamePad.ThumbSticks.Left.X <= -0.1f && currGame.lastGamePad.ThumbSticks.Left.X > -0.1f))
                {
                    YesNoIndex = 0;
                    GameSounds.Play_MenuBeep();
                }
                else if (YesNoIndex == 0 && (currGame.lastGamePad.DPad.Right == ButtonState.Released && currGame.currentGamePad.DPad.Right == ButtonState.Pressed || currGame.currentGamePad.ThumbSticks.Left.X >= 0.1f && currGame.lastGamePad.ThumbSticks.Left.X < 0.1f))
                {
                    YesNoIndex = 1;
                    GameSounds.Play_MenuBeep();
                }
                else if (currGame.lastGamePad.Buttons.A == ButtonState.Released && currGame.currentGamePad.Buttons.A == ButtonState.Pressed)
                {
                    GameSounds.Play_MenuOK();
                    // On Yes, YesNoProcess must change the game state itself. Only No goes back to
                    // LastGameState.
                    if (YesNoIndex == 0)
                        YesNoProcess();
                    else
                        currGame.MainGameState = currGame.LastGameState;
                    // Closes the box after either choice; the state set by YesNoProcess or
                    // restored from LastGameState stays in effect.
                    IsYesNo = false;
                }
            }

            // reset animation of selected index
            if (ind != YesNoIndex) Config.Win_YesNo_Counter[YesNoIndex] = 1;
        }
    }
}
