/*
 * Runs the modal options window. Draw renders the panel, difficulty bars, safe-area numbers, two
 * volume knobs and six text rows, and Input turns edge-triggered gamepad presses into moves of a
 * selected row. Rows 0 and 1 (difficulty and safe area) are reachable only after
 * SetIsDifficulty(true); rows 2 and 3 move the effect and music knobs, row 4 cancels and row 5
 * accepts. The knob X positions define the volumes while the window is open, so cancelling relies
 * on the Old* fields to put earlier values back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace DalneTix
{
    static class ScreenOptions
    {
        /// <summary>
        /// True while the window is open; Input clears it on cancel, Back or Accept, and its
        /// end-of-frame volume step checks it.
        /// </summary>
        public static bool IsOptions = false;

        public static bool[] OptionsButtonSign = new bool[2]; // true = up, false = down

        public static float[] OptionsDiffButtonsX = new float[2];
        /// <summary>
        /// Current positions of the effect knob [0] and music knob [1]; Input keeps each X between
        /// its track's left end and 194 px to the right of it.
        /// </summary>
        public static Vector2[] OptionsButtonsPos = new Vector2[2] { Config.Win_Options_Base + Config.Win_Options_Button_Offset[0], Config.Win_Options_Base + Config.Win_Options_Button_Offset[1] };
        public static int  Difficulty = 0; // 0 = easy, 1 = normal, 2 = hard

        /// <summary>
        /// Snapshot that cancel (Start or B) and the Back row copy into Difficulty, the safe area
        /// and both volumes; Accept ignores them.
        /// </summary>
        public static int OldDifficulty = 0;
        public static int OldSafeAreaX = 0;
        public static int OldSafeAreaY = 0;
        public static float OldVolSound = 0f;
        public static float OldVolSfx = 0f;

        static int optionsIndex = 0;
        /// <summary>
        /// When false, rows 0 and 1 are drawn with alternate textures and navigation never lands on
        /// them.
        /// </summary>
        static bool isDiff = false;

        /// <summary>
        /// Centres the panel horizontally and puts its top a quarter of the way down the play
        /// window.
        /// </summary>
        static ScreenOptions()
        {
            Config.Win_Options_Base = new Vector2(Config.PlayWindow_Width / 2 - Config.Win_Options.Texture.Width / 2, Config.PlayWindow_Height / 4);
        }

        public static void Draw(SpriteBatch spriteBatch, Game1 currGame)
        {
            // draw options last color
            spriteBatch.Draw(Config.Win_Options.Texture, Config.Win_Options_Base, Color.White);

            // draw selector
            Animation2D anim = Config.Win_Options_SelBar1;
            if (optionsIndex > 3) anim = Config.Win_Options_SelBar2;
            // Rows are the first text texture's height plus 13 px apart; e.g. with 30 px text, row
            // 2 puts the bar 81 px (2 × 43 − 5) below the text origin, 2 px left.
            spriteBatch.Draw(anim.Texture, Config.Win_Options_Base + Config.Win_Options_Text_Offset + new Vector2(-2f, optionsIndex * (Config.Win_Options_Text_Norm[0].Texture.Height + 13) - 5), Color.White);

            // difficulty bars
            for (int i = 0; i < 3; i++)
            {
                anim = Config.Win_Options_Diff_Norm[i];
                if (i == Difficulty) anim = Config.Win_Options_Diff_High[i];
                spriteBatch.Draw(anim.Texture, Config.Win_Options_Base + Config.Win_Options_Diff_Offset + Config.Win_Options_Diff_Gap[i], Color.White);
            }

            // right stick gfx
            spriteBatch.Draw(Config.Win_Options_StickR.Texture, Config.Win_Options_Base + Config.Win_Options_StickR_Offset, Color.White);

            // print safe area
            spriteBatch.DrawString(currGame.Font, "Width: " + Config.SafeAreaX.ToString(), Config.Win_Options_Base + Config.Win_Options_SafeA_Offset1, Color.White);
            spriteBatch.DrawString(currGame.Font, "Height: " + Config.SafeAreaY.ToString(), Config.Win_Options_Base + Config.Win_Options_SafeA_Offset2, Color.White);

            // draw options potenziometer base and potenziometer
            for (int i = 0; i < 2; i++)
            {
                // Each track is drawn 3 px up and left of its knob's leftmost position; the knob
                // itself is drawn where it currently is.
                spriteBatch.Draw(Config.Win_Options_PotBase.Texture, Config.Win_Options_Base + Config.Win_Options_Button_Offset[i] - new Vector2(3f, 3f), Color.White);
                spriteBatch.Draw(Config.Win_Options_Button.Texture, OptionsButtonsPos[i], Color.White);
            }

            for (int i = 0; i < 6; i++) // draw normal options texts animation start
            {
                Animation2D anim2 = Config.Win_Options_Text_Norm[i];
                // Without difficulty mode, rows 0 and 1 always show textures [6] and [7] and never
                // highlight; other rows highlight when selected.
                if (i == 0 && !isDiff) anim2 = Config.Win_Options_Text_Norm[6];
                else if (i == 1 && !isDiff) anim2 = Config.Win_Options_Text_Norm[7];
                else if (i == optionsIndex) anim2 = Config.Win_Options_Text_High[i];
                // X is shifted by Win_Anim_Offset at the row's counter, which Input resets to 1
                // when the row becomes selected; Y uses the selector's row spacing.
                spriteBatch.Draw(anim2.Texture, Config.Win_Options_Base + Config.Win_Options_Text_Offset + new Vector2(Config.Win_Anim_Offset[Config.Win_Options_Text_Counter[i]], i * (Config.Win_Options_Text_Norm[i].Texture.Height + 13)), Color.White);
            }

            spriteBatch.Draw(Config.Win_Options_Controll.Texture, Config.Win_Options_Base + Config.Win_Options_Controlls_Offset, Color.White);// draw normal options texts animation end
        }

        /// <summary>
        /// One frame of input. Branches compare currentGamePad with lastGamePad so a held button or
        /// stick acts once, except the row 1 safe-area stick, which repeats each call. The else-if
        /// chain allows one action per frame, vertical moves first. Afterwards the new row's
        /// animation restarts, and either the kept music volume is applied (window closed) or both
        /// volumes are recomputed from the knobs (open, not on row 4).
        /// </summary>
        public static void Input(Game1 currGame)
        {
            int ind = optionsIndex; // store old index

            if (currGame.lastGamePad.Buttons.Start  == ButtonState.Released && currGame.currentGamePad.Buttons.Start == ButtonState.Pressed || currGame.lastGamePad.Buttons.B == ButtonState.Released && currGame.currentGamePad.Buttons.B == ButtonState.Pressed)
            {
                GameSounds.Play_MenuOK();
                // restore all values
                Difficulty = OldDifficulty;
                Config.SafeAreaX = OldSafeAreaX;
                Config.SafeAreaY = OldSafeAreaY;
                GameSounds.VolSfx = OldVolSfx;
                GameSounds.VolSound = OldVolSound;
                
                currGame.MainGameState = currGame.LastGameState;
                IsOptions = false;
            }
            else
            {
                
                if (optionsIndex > 0 && (currGame.lastGamePad.DPad.Up == ButtonState.Released && currGame.currentGamePad.DPad.Up == ButtonState.Pressed || currGame.currentGamePad.ThumbSticks.Left.Y >= 0.1f && currGame.lastGamePad.ThumbSticks.Left.Y < 0.1f))
                {
                    optionsIndex--;
                    // Without difficulty mode row 2 is the top: moving up from 2 lands back on 2,
                    // though the beep still plays.
                    if (optionsIndex < 2 && !isDiff) optionsIndex = 2;
                    GameSounds.Play_MenuBeep();
                }
                else if (optionsIndex < 5 && (currGame.lastGamePad.DPad.Down == ButtonState.Released && currGame.currentGamePad.DPad.Down == ButtonState.Pressed || currGame.currentGamePad.ThumbSticks.Left.Y <= -0.1f && currGame.lastGamePad.ThumbSticks.Left.Y > -0.1f))
                {
                    optionsIndex++;
                    GameSounds.Play_MenuBeep();
                }
                else if (currGame.lastGamePad.DPad.Left == ButtonState.Released && currGame.currentGamePad.DPad.Left == ButtonState.Pressed || currGame.currentGamePad.ThumbSticks.Left.X <= -0.1f && currGame.lastGamePad.ThumbSticks.Left.X > -0.1f)
                {
                    if (optionsIndex == 0)
                    {
                        if (Difficulty > 0) // 0 = easy, 1 = normal, 2 = hard
                        {
                            Difficulty--;
                            GameSounds.Play_MenuBeep();
                        }
                    }
                    else if (optionsIndex == 2 || optionsIndex == 3)
                    {
                        int ind2 = optionsIndex - 2;
                        // A press moves 20 px, about 10 volume points once SetSounds divides by
                        // 1.94; the clamp below stops at the track's left end.
                        OptionsButtonsPos[ind2].X -= 20;
                        GameSounds.Play_MenuBeep();
                        if (OptionsButtonsPos[ind2].X < Config.Win_Options_Base.X + Config.Win_Options_Button_Offset[ind2].X) 
                        {
                            OptionsButtonsPos[ind2].X = Config.Win_Options_Base.X + Config.Win_Options_Button_Offset[ind2].X;
                        }
                    }
                }
                else if (currGame.lastGamePad.DPad.Right == ButtonState.Released && currGame.currentGamePad.DPad.Right == ButtonState.Pressed || currGame.currentGamePad.ThumbSticks.Left.X >= 0.1f && currGame.lastGamePad.ThumbSticks.Left.X < 0.1f)
                {
                    if (optionsIndex == 0)
                    {
                        if (Difficulty < 2) // 0 = easy, 1 = normal, 2 = hard
                        {
                            Difficulty++;
                            GameSounds.Play_MenuBeep();
                        }
                    }
                    else if (optionsIndex == 2 || optionsIndex == 3)
                    {
                        int ind2 = optionsIndex - 2;
                        OptionsButtonsPos[ind2].X += 20;
                        GameSounds.Play_MenuBeep();
                        // The right end is 194 px from the left: nine presses reach 180 px, a
                        // tenth would give 200 and is cut to 194, which SetSounds turns into 100.
                        if (OptionsButtonsPos[ind2].X > Config.Win_Options_Base.X + Config.Win_Options_Button_Offset[ind2].X + 194f)
                        {
                            OptionsButtonsPos[ind2].X = Config.Win_Options_Base.X + Config.Win_Options_Button_Offset[ind2].X + 194f;
                        }
                    }
                }
                else if (optionsIndex == 1)
                {
                    // Safe area changes by 1 per call while the right stick is held, within 0..99;
                    // X is tested first, so a diagonal stick moves only the width unless the width
                    // is already at its limit.
                    if (currGame.currentGamePad.ThumbSticks.Right.X >= 0.1f && Config.SafeAreaX < 99) Config.SafeAreaX++;
                    else if (currGame.currentGamePad.ThumbSticks.Right.X <= -0.1f && Config.SafeAreaX > 0) Config.SafeAreaX--;
                    else if (currGame.currentGamePad.ThumbSticks.Right.Y >= 0.1f && Config.SafeAreaY < 99) Config.SafeAreaY++;
                    else if (currGame.currentGamePad.ThumbSticks.Right.Y <= -0.1f && Config.SafeAreaY > 0) Config.SafeAreaY--;
                }
                else if (currGame.lastGamePad.Buttons.A == ButtonState.Released && currGame.currentGamePad.Buttons.A == ButtonState.Pressed)
                {
                    // The OK sound plays for A on any row that reaches this branch, but only rows
                    // 4 and 5 act on it.
                    GameSounds.Play_MenuOK();
                    switch (optionsIndex)
                    {
                        // Back restores difficulty, safe area and volumes, as B does. The knob
                        // positions are not moved back here.
                        case 4: // back button
                            // restore values
                            Difficulty = OldDifficulty;
                            Config.SafeAreaX = OldSafeAreaX;
                            Config.SafeAreaY = OldSafeAreaY;
                            GameSounds.VolSfx = OldVolSfx;
                            GameSounds.VolSound = OldVolSound;

                            currGame.MainGameState = currGame.LastGameState;
                            IsOptions = false;
                            break;
                        case 5: // accept button
                            currGame.MainGameState = currGame.LastGameState;
                            IsOptions = false;
                            // Accepted values stay as set and are written to the profile unless in
                            // trial mode.
                            if (!ScreenLevel.IsTrialMode) ManageXMLdata.SaveProfileData(currGame);
                            break;
                    }
                }
            }

            // reset animation of selected index
            if (ind != optionsIndex) Config.Win_Options_Text_Counter[optionsIndex] = 1;

            // set music and sfx volume; once the window closes the music follows the volume kept
            if (!IsOptions) MediaPlayer.Volume = GameSounds.VolSound / 100f;
            else if (optionsIndex != 4) SetSounds();
        }

        /// <summary>
        /// Converts knob offsets into percentages: (knobX − track left) / 1.94, truncated to int,
        /// so 0 px gives 0, 40 px gives 20 and 194 px gives 100. Music goes to MediaPlayer at once;
        /// effects pick up VolSfx on their next play.
        /// </summary>
        public static void SetSounds()
        {
            // set sfx and sound
            float diff = OptionsButtonsPos[0].X - (Config.Win_Options_Base.X + Config.Win_Options_Button_Offset[0].X);
            GameSounds.VolSfx = (int)(diff / 1.94f);

            diff = OptionsButtonsPos[1].X - (Config.Win_Options_Base.X + Config.Win_Options_Button_Offset[1].X);
            GameSounds.VolSound = (int)(diff / 1.94f);

            MediaPlayer.Volume = GameSounds.VolSound / 100f;
        }

        /// <summary>
        /// Picks the mode for the next display: true starts on row 0 with difficulty and safe area
        /// unlocked, false starts on row 2 with them locked.
        /// </summary>
        public static void SetIsDifficulty(bool isValue)
        {
            isDiff = isValue;
            optionsIndex = 2;
            if (isDiff) optionsIndex = 0;
        }
    }
}
