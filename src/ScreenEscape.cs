/*
 * Pause menu drawn over the play window. Draw first runs a curtain animation by growing
 * currGame.AnimRect each frame, and only shows the window and its four items once the curtain
 * spans the play width. Input reads the gamepads once per call and sends them to whichever layer
 * is on top: the yes/no dialog, then the options screen, then the pause menu itself. The pause
 * menu either resumes play, restarts the level, asks to end the game, or opens options. AnimRect
 * is shared with Game1, so resetting it to 0 on resume makes the curtain replay on the next pause.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;


namespace DalneTix
{
    static class ScreenEscape
    {
        #region Fields

        /// <summary>
        /// Top-left corner that centres the pause window texture in the play window. It is computed
        /// once, when the class is first used.
        /// </summary>
        public static Vector2 EscWinBase = new Vector2(Config.PlayWindow_Width / 2 - Config.Win_Esc.Texture.Width / 2,
                                    Config.PlayWindow_Height / 2 - Config.Win_Esc.Texture.Height / 2);

        /// <summary>
        /// Highlighted menu row. Input keeps it in 0..3, and Draw uses it for the selection bar and
        /// the highlighted text.
        /// </summary>
        static int Win_esc_index = 0;

        #endregion

        #region Methods

        public static void Draw(SpriteBatch spriteBatch, Game1 currGame)
        {
            // Black 1-pixel lines are drawn every 3 pixels down the play window. The +1 covers the
            // rows left over by integer division.
            int escWinLines = Config.PlayWindow_Height / 3 + 1;
            for (int i = 0; i < escWinLines; i++)
            {
                // Each line is AnimRect wide and centred. Alpha drops as it widens, so at AnimRect
                // 600 the alpha is 255 - 100 = 155.
                spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(Config.PlayWindow_Width / 2 -
                    currGame.AnimRect / 2 + 1,
                    i * 3, currGame.AnimRect, 1), new Color(0, 0, 0, 255 - currGame.AnimRect/6));
            }
            // AnimRect grows by 80 per frame. The window appears only on the first frame where it
            // has reached the play width.
            if (currGame.AnimRect < Config.PlayWindow_Width)
                currGame.AnimRect += 80;
            else
            {

                spriteBatch.Draw(Config.Win_Esc.Texture, EscWinBase, Color.White);
                // The selection bar is hidden while the yes/no dialog is open. Its row offset is
                // Win_esc_index times the height of the first normal text texture.
                if (!ScreenYesNo.IsYesNo)
                {
                    spriteBatch.Draw(Config.Win_Options_SelBar1.Texture, EscWinBase + Config.Win_Esc_Offset +
                        new Vector2(19f, Win_esc_index * Config.Win_Esc_Text_Norm[0].Texture.Height), Color.White);
                }
                for (int i = 0; i < Config.Win_Esc_Text_Norm.Length; i++)
                {
                    Animation2D btndr = Config.Win_Esc_Text_Norm[i];
                    // The selected row uses its highlighted texture. Every row is shifted sideways
                    // by Win_Anim_Offset, indexed by that row's counter.
                    if (i == Win_esc_index) btndr = Config.Win_Esc_Text_High[i];
                    spriteBatch.Draw(btndr.Texture, EscWinBase + Config.Win_Esc_Offset + new Vector2(0,
                        i * Config.Win_Esc_Text_Norm[0].Texture.Height)+ 
                        new Vector2(Config.Win_Anim_Offset[Config.Win_Esc_Text_Counter[i]], 0), Color.White);
                }
            }
        }
        public static void Input(Game1 currGame)
        {
            int oldMenuIndex = Win_esc_index;
            
            // Refreshes currentGamePad and lastGamePad. All the press checks below compare the
            // two, so a held button fires only once.
            currGame.GetInputs(true);
            #region YesNo
            // Only the topmost overlay gets input, so the pause menu ignores the pad while a
            // dialog or options is open.
            if (ScreenYesNo.IsYesNo)
            {
                ScreenYesNo.Input(currGame);
            }
            #endregion
            #region Options
            else
                if (ScreenOptions.IsOptions)
                {
                    ScreenOptions.Input(currGame);
                }
            #endregion
                else
                {
                    // B or Start resumes play. AnimRect is cleared so the next pause starts its
                    // curtain from zero width.
                    if ((
                        currGame.lastGamePad.Buttons.Start == ButtonState.Released &&
                        currGame.currentGamePad.Buttons.Start == ButtonState.Pressed) ||
                        (currGame.lastGamePad.Buttons.B == ButtonState.Released &&
                        currGame.currentGamePad.Buttons.B == ButtonState.Pressed))

                    {
                        currGame.AnimRect = 0;
                        currGame.MainGameState = GameState.PlayScreen;
                        GameSounds.Play_MenuOK();
                    }
                    else
                    {
                        // Because && binds tighter than ||, this fires on a new D-pad press or
                        // when the stick first crosses 0.1 upward. Holding the stick does not
                        // repeat.
                        if ((Win_esc_index > 0) && (
                            currGame.lastGamePad.DPad.Up == ButtonState.Released &&
                            currGame.currentGamePad.DPad.Up == ButtonState.Pressed
                            || currGame.currentGamePad.ThumbSticks.Left.Y >= .1f && currGame.lastGamePad.ThumbSticks.Left.Y < .1f))
                        {
                            Win_esc_index--;
                            GameSounds.Play_MenuBeep();
                        }
                        else
                            if ((Win_esc_index < 3) && (
                                currGame.lastGamePad.DPad.Down == ButtonState.Released &&
                                currGame.currentGamePad.DPad.Down == ButtonState.Pressed
                                || currGame.currentGamePad.ThumbSticks.Left.Y <= -.1f && currGame.lastGamePad.ThumbSticks.Left.Y > -.1f))
                            {
                                Win_esc_index++;
                                GameSounds.Play_MenuBeep();
                            }
                    }

                    // A is checked outside the else, so it is read only while still paused; in a
                    // frame where B or Start resumed, the selection does not run.
                    if (currGame.MainGameState == GameState.EscapeScreen &&
                        currGame.lastGamePad.Buttons.A == ButtonState.Released &&
                        currGame.currentGamePad.Buttons.A == ButtonState.Pressed)
                    {
                        GameSounds.Play_MenuOK();
                        switch (Win_esc_index)
                        {
                            // Resume, the same as pressing B or Start.
                            case 0:
                                {
                                    currGame.MainGameState = GameState.PlayScreen;
                                    currGame.AnimRect = 0;

                                } break;
                            case 1:
                                {
                                    currGame.RestartLevel();
                                } break;
                            case 2:
                                {
                                    // Records the pause state so the yes/no dialog can return to
                                    // it.
                                    currGame.LastGameState = currGame.MainGameState;
                                    ScreenYesNo.IsYesNo = true;
                                    // Centres the dialog, shifted 2 pixels left and 80 down. If
                                    // confirmed, currGame.EndGame is the process the dialog is
                                    // given.
                                    ScreenYesNo.YesNoPos = new Vector2(Config.MainScreen_Width / 2 - Config.Win_YesNo.Texture.Width / 2 - 2,
                                        Config.MainScreen_Height / 2 - Config.Win_YesNo.Texture.Height / 2 + 80);
                                    ScreenYesNo.YesNoProcess = currGame.EndGame;
                                    // The dialog opens with index 1 already selected.
                                    ScreenYesNo.YesNoIndex = 1;
                                } break;
                            case 3:
                                {
                                    // Options opened from pause sit at Y 150, and the button Y
                                    // values are rebuilt from that base.
                                    Config.Win_Options_Base.Y = 150;
                                    ScreenOptions.OptionsButtonsPos[0].Y = Config.Win_Options_Base.Y + Config.Win_Options_Button_Offset[0].Y;
                                    ScreenOptions.OptionsButtonsPos[1].Y = Config.Win_Options_Base.Y + Config.Win_Options_Button_Offset[1].Y;                                    
                                    currGame.LastGameState = currGame.MainGameState;
                                    float tmpX = Config.Win_Options_Base.X + Config.Win_Options_Button_Offset[0].X;
                                    // Slider knobs are placed at the base plus volume × 1.94, so a
                                    // volume of 50 puts the knob 97 pixels right of the base.
                                    ScreenOptions.OptionsButtonsPos[0].X = tmpX + GameSounds.VolSfx * 1.94f;
                                    ScreenOptions.OptionsButtonsPos[1].X = tmpX + GameSounds.VolSound * 1.94f;

                                    // Takes a snapshot of the current settings when the options
                                    // screen opens.
                                    ScreenOptions.OldDifficulty = ScreenOptions.Difficulty;
                                    ScreenOptions.OldSafeAreaX = Config.SafeAreaX;
                                    ScreenOptions.OldSafeAreaY = Config.SafeAreaY;
                                    ScreenOptions.OldVolSfx = GameSounds.VolSfx;
                                    ScreenOptions.OldVolSound = GameSounds.VolSound;

                                    ScreenOptions.OptionsButtonSign[0] = false;
                                    ScreenOptions.OptionsButtonSign[1] = false;

                                    ScreenOptions.IsOptions = true;
                                    // Passes false here, while the level menu passes true when it
                                    // opens options.
                                    ScreenOptions.SetIsDifficulty(false);
                                } break;
                        }
                    }
                    // When the selection changed this frame, the new row's counter is set to 1,
                    // which Draw uses as its Win_Anim_Offset index.
                    if (Win_esc_index != oldMenuIndex)
                        Config.Win_Esc_Text_Counter[Win_esc_index] = 1;
                }
        }
        #endregion
    }
}
