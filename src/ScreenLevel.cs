/*
 * Main menu and level picker. Draw shows the five menu items, the level thumbnail grid and an
 * optional loading bar, and recomputes maxLevel on every call. Input handles the menu rows: start
 * the selected level, open the level grid (or the marketplace in trial mode), options, credits,
 * and exit through a yes/no dialog. LevelSelect moves LevelIndex around a grid Config.LevelCols
 * wide and limits movement to unlocked levels. It relies on the maxLevel value from the most
 * recent Draw, so Draw must have run at least once before LevelSelect gives correct limits.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;


namespace DalneTix
{
    static class ScreenLevel
    {
        #region Fields
        /// <summary>
        /// Chosen level, used as an index into Config.AllLevelDesc. Menu item 0 loads the level at
        /// this index.
        /// </summary>
        public static int LevelIndex = 0;
        /// <summary>
        /// Highlighted menu row, kept in 0..4 by Input.
        /// </summary>
        public static int LevelMenuIndex;

        /// <summary>
        /// LevelIndex as it was when the grid was opened. It is restored if the grid is left with B
        /// or Start.
        /// </summary>
        static int oldLevelIndex = 0;
        /// <summary>
        /// In trial mode maxLevel is 0, and menu item 1 uses the sixth text graphic and opens the
        /// marketplace instead of the level grid.
        /// </summary>
        public static bool IsTrialMode = false;
        /// <summary>
        /// Highest level that can be picked. Levels above it are drawn gray and cannot be reached
        /// in LevelSelect.
        /// </summary>
        static int maxLevel = 0;
        #endregion
        #region Methods
        public static void Draw(SpriteBatch spriteBatch, Game1 currGame)
        {
            // Recomputed each frame, so a newly scored level unlocks without any other call.
            CheckMaxLevel();
            spriteBatch.Draw(Config.Win_Begn.Texture, new Vector2(0, Config.MainScreen_Height / 2 - 20),
                            new Color(128, 128, 128));
            spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(0, Config.MainScreen_Height / 2 - 20,
                            Config.MainScreen_Width, 2), Color.White);
            spriteBatch.DrawString(currGame.Font, "Adjust Safe Area in Options menu.", 
                                Config.Win_Level_Text_Base + new Vector2(13, -61), new Color(128,128,128,128));
            DrawMinis(spriteBatch, currGame.Font, Config.Win_Level_MiniPic_Base, Vector2.Zero);


            // The selection bar only shows when the game state is LevelScreen and no dialog or
            // options overlay is open. Draw also runs in other states.
            if (currGame.MainGameState == GameState.LevelScreen && !ScreenYesNo.IsYesNo && !ScreenOptions.IsOptions)
                spriteBatch.Draw(Config.Win_Level_Sel_Bar.Texture, Config.Win_Level_Text_Base + new Vector2(-1, -1 + LevelMenuIndex *
                                (Config.Win_Level_Text_Norm[0].TileHeight + 6)), Color.White);
            // Five menu rows, each spaced TileHeight + 6 pixels apart.
            for (int i = 0; i < 5; i++)
            {
                Animation2D animtxt = Config.Win_Level_Text_Norm[i];
                // In trial mode, row 1 swaps to texture slot 5 for both its normal and highlighted
                // look.
                if (IsTrialMode && i == 1) animtxt = Config.Win_Level_Text_Norm[5];

                if (i == LevelMenuIndex)
                {
                    animtxt = Config.Win_Level_Text_High[i];
                    if (IsTrialMode && i == 1) animtxt = Config.Win_Level_Text_High[5];
                }
                // Each row is moved by two offsets: a sideways one from Win_Begin_Text_Counter,
                // and a click offset from Win_Begin_Text_Click_Counter.
                spriteBatch.Draw(animtxt.Texture, Config.Win_Level_Text_Base + new Vector2(
                    Config.Win_Anim_Offset[Config.Win_Begin_Text_Counter[i]],
                    i * (animtxt.TileHeight + 6))+ Config.Win_Click_Offset[Config.Win_Begin_Text_Click_Counter[i]], Color.White);
            }
            HUD.DrawSafeArea(spriteBatch);
        }
        


        public static void Input(Game1 currGame)
        {
            int oldMenuIndex = LevelMenuIndex;

            // Loads fresh pad state. Every check below compares last and current state, so it acts
            // on new presses only.
            currGame.GetInputs(true);
            

            if (ScreenYesNo.IsYesNo)
            {
                #region YesNo
                ScreenYesNo.Input(currGame);
                #endregion
            }
            else if (ScreenOptions.IsOptions)
            {
                #region Options
                ScreenOptions.Input(currGame);
                #endregion
            }
            else
            {
                // Only one action runs per frame, because up, down and A are tested in an else-if
                // chain with up first.
                if ((LevelMenuIndex > 0) && 
                    (currGame.lastGamePad.DPad.Up == ButtonState.Released && 
                    currGame.currentGamePad.DPad.Up == ButtonState.Pressed
                    || currGame.currentGamePad.ThumbSticks.Left.Y >= .1f && currGame.lastGamePad.ThumbSticks.Left.Y < .1f))
                {
                    LevelMenuIndex--;
                    GameSounds.Play_MenuBeep();
                }
                else if ((LevelMenuIndex < 4) && 
                    (currGame.lastGamePad.DPad.Down == ButtonState.Released && 
                    currGame.currentGamePad.DPad.Down == ButtonState.Pressed
                    || currGame.currentGamePad.ThumbSticks.Left.Y <= -.1f && currGame.lastGamePad.ThumbSticks.Left.Y > -.1f))
                {
                    LevelMenuIndex++;
                    GameSounds.Play_MenuBeep();
                }
                else if (currGame.lastGamePad.Buttons.A == ButtonState.Released &&
                        currGame.currentGamePad.Buttons.A == ButtonState.Pressed)
                    switch (LevelMenuIndex)
                    {
                        case 0:
                            {
                                GameSounds.Play_MenuOK();

                                // Starts the click offset on row 0, then loads the level named by
                                // the current LevelIndex for GPlayer.
                                Config.Win_Begin_Text_Click_Counter[0] = 1;
                                Level.GetLevelData(Config.AllLevelDesc[LevelIndex].Name, currGame.GPlayer);
                            } break;
                        case 1:
                            {
                                if (IsTrialMode)
                                {                                    
                                    // Looks for the signed-in gamer on the controlling pad. If
                                    // more than one entry matches, the last one wins. No menu
                                    // sound plays on this branch.
                                    Game1.PlayGamer = null;
                                    for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                                        if (Gamer.SignedInGamers[i].PlayerIndex == Game1.ControllingPlayer)
                                            Game1.PlayGamer = Gamer.SignedInGamers[i];
                                    // The marketplace opens only for a gamer signed in to Live.
                                    // Otherwise the game moves to the SignIn state and clears both
                                    // start flags.
                                    if (Game1.PlayGamer != null && Game1.PlayGamer.IsSignedInToLive)
                                    {
                                        Guide.ShowMarketplace(Game1.ControllingPlayer);
                                    }
                                    else
                                    {
                                        currGame.MainGameState = GameState.SignIn;
                                        Game1.StartFlag = false;
                                        Game1.StartSignIn = false;
                                    }
                                }
                                else
                                {
                                    GameSounds.Play_MenuOK();
                                    Config.Win_Begin_Text_Click_Counter[1] = 1;
                                    // Saves the current level so backing out of the grid can undo
                                    // any movement.
                                    oldLevelIndex = LevelIndex;
                                    currGame.MainGameState = GameState.LevelSelect;
                                }
                            } break;
                        case 2:
                            {
                                GameSounds.Play_MenuOK();
                                Config.Win_Begin_Text_Click_Counter[2] = 1;

                                // Options opened from here sit at Y 250, lower than the 150 used
                                // from the pause menu. Their buttons are positioned the same way.
                                Config.Win_Options_Base.Y = 250;
                                ScreenOptions.OptionsButtonsPos[0].Y = Config.Win_Options_Base.Y + Config.Win_Options_Button_Offset[0].Y;
                                ScreenOptions.OptionsButtonsPos[1].Y = Config.Win_Options_Base.Y + Config.Win_Options_Button_Offset[1].Y;

                                currGame.LastGameState = currGame.MainGameState;
                                float tmpX = Config.Win_Options_Base.X + Config.Win_Options_Button_Offset[0].X;
                                // Slider knob X is the base plus volume × 1.94.
                                ScreenOptions.OptionsButtonsPos[0].X = tmpX + GameSounds.VolSfx * 1.94f;
                                ScreenOptions.OptionsButtonsPos[1].X = tmpX + GameSounds.VolSound * 1.94f;

                                // Takes a snapshot of the current settings as options opens.
                                ScreenOptions.OldDifficulty = ScreenOptions.Difficulty;
                                ScreenOptions.OldSafeAreaX = Config.SafeAreaX;
                                ScreenOptions.OldSafeAreaY = Config.SafeAreaY;
                                ScreenOptions.OldVolSfx = GameSounds.VolSfx;
                                ScreenOptions.OldVolSound = GameSounds.VolSound;

                                ScreenOptions.OptionsButtonSign[0] = false;
                                ScreenOptions.OptionsButtonSign[1] = false;

                                ScreenOptions.IsOptions = true;
                                // Passes true here, where the pause menu passes false.
                                ScreenOptions.SetIsDifficulty(true);
                            } break;
                        case 3:
                            {
                                GameSounds.Play_MenuOK();
                                Config.Win_Begin_Text_Click_Counter[3] = 1;                                
                                ScreenCredits.IsCredits = true;
                                currGame.MainGameState = GameState.Credits;
                            } break;
                        case 4:
                            {
                                GameSounds.Play_MenuOK();
                                Config.Win_Begin_Text_Click_Counter[4] = 1;    

                                currGame.LastGameState = currGame.MainGameState;
                                ScreenYesNo.IsYesNo = true;
                                ScreenYesNo.YesNoPos = new Vector2(Config.MainScreen_Width / 2 - Config.Win_YesNo.Texture.Width / 2-2,
                                    Config.MainScreen_Height / 2 - Config.Win_YesNo.Texture.Height / 2 + 80);
                                // Exit asks for confirmation first. currGame.ExitProgram is given
                                // to the dialog, which opens with index 1 selected.
                                ScreenYesNo.YesNoProcess = currGame.ExitProgram;
                                ScreenYesNo.YesNoIndex = 1;
                            } break;
                    }
                // If the row changed, the new row's offset counter is set to 1.
                if (LevelMenuIndex != oldMenuIndex)
                    Config.Win_Begin_Text_Counter[LevelMenuIndex] = 1;
            }
        }
        
        /// <summary>
        /// Level grid navigation. LevelIndex is treated as row = LevelIndex / LevelCols and column
        /// = LevelIndex % LevelCols. Only one direction can act per frame.
        /// </summary>
        public static void LevelSelect(Game1 currGame)
        {
            currGame.GetInputs(true);
            if (
                    (currGame.lastGamePad.Buttons.Start == ButtonState.Released &&
                    currGame.currentGamePad.Buttons.Start == ButtonState.Pressed) ||
                    (currGame.lastGamePad.Buttons.B == ButtonState.Released &&
                    currGame.currentGamePad.Buttons.B == ButtonState.Pressed))

            {
                // B or Start cancel and restore the level that was selected when the grid opened.
                LevelIndex = oldLevelIndex;
                currGame.MainGameState = GameState.LevelScreen;
                GameSounds.Play_MenuOK();

            }
            else
            {
                #region Up
                // Up works only when not on the top row. With 4 columns, index 5 (row 1) moves to
                // 1.
                if ((currGame.lastGamePad.DPad.Up == ButtonState.Released &&
                    currGame.currentGamePad.DPad.Up == ButtonState.Pressed ||
                    currGame.currentGamePad.ThumbSticks.Left.Y >= .1f && currGame.lastGamePad.ThumbSticks.Left.Y < .1f) &&
                    LevelIndex / Config.LevelCols > 0)
                {
                    GameSounds.Play_MenuBeep();
                    LevelIndex -= Config.LevelCols;
                }
                #endregion
                #region Down
                else if ((currGame.lastGamePad.DPad.Down == ButtonState.Released &&
                    currGame.currentGamePad.DPad.Down == ButtonState.Pressed ||
                    currGame.currentGamePad.ThumbSticks.Left.Y <= -.1f && currGame.lastGamePad.ThumbSticks.Left.Y > -.1f) &&
                    LevelIndex + Config.LevelCols < Config.AllLevelDesc.Length && LevelIndex + Config.LevelCols <= maxLevel)
                {
                    GameSounds.Play_MenuBeep();
                    LevelIndex += Config.LevelCols;
                }
                #endregion
                #region Left
                else if ((currGame.lastGamePad.DPad.Left == ButtonState.Released &&
                    currGame.currentGamePad.DPad.Left == ButtonState.Pressed ||
                    currGame.currentGamePad.ThumbSticks.Left.X <= -.1f && currGame.lastGamePad.ThumbSticks.Left.X > -.1f) &&
                    LevelIndex % Config.LevelCols > 0)
                {
                    GameSounds.Play_MenuBeep();
                    LevelIndex--;
                }
                #endregion
                #region Right
                else if ((currGame.lastGamePad.DPad.Right == ButtonState.Released &&
                    currGame.currentGamePad.DPad.Right == ButtonState.Pressed ||
                    currGame.currentGamePad.ThumbSticks.Left.X >= .1f && currGame.lastGamePad.ThumbSticks.Left.X < .1f) &&
                    (LevelIndex % Config.LevelCols < Config.LevelCols - 1 && LevelIndex + 1 < Config.AllLevelDesc.Length) &&
                    LevelIndex < maxLevel)
                {
                    GameSounds.Play_MenuBeep();
                    LevelIndex++;
                }
                #endregion
                #region A
                else if (currGame.lastGamePad.Buttons.A == ButtonState.Released &&
                    currGame.currentGamePad.Buttons.A == ButtonState.Pressed)
                {
                    // A keeps the new LevelIndex and returns to the menu. Loading happens later
                    // through menu item 0.
                    currGame.MainGameState = GameState.LevelScreen;
                    GameSounds.Play_MenuOK();
                }
                #endregion
            }
        }

        /// <summary>
        /// Draws every level thumbnail in a LevelCols-wide grid using the GapX and GapY spacing.
        /// The selection frame is drawn before the thumbnail, so the thumbnail sits on top of it.
        /// </summary>
        static void DrawMinis(SpriteBatch spriteBatch, SpriteFont Font, Vector2 drBase, Vector2 drOffset)
        {
            Animation2D drMiniPic;
            for (int i = 0; i < Config.AllLevelDesc.Length; i++)
            {
                drMiniPic = Config.AllLevelDesc[i].MiniPic;
                // Locked levels, those above maxLevel, use the gray picture.
                if (i > maxLevel)
                    drMiniPic = Config.AllLevelDesc[i].MiniPicGray;
                Vector2 drow = new Vector2((i % Config.LevelCols) * Config.Win_Level_MiniPic_GapX, (i / Config.LevelCols) * Config.Win_Level_MiniPic_GapY);
                if (LevelIndex == i)
                    spriteBatch.Draw(Config.Win_Level_Sel_Level.Texture, drBase + drow + drOffset, Color.White);
                spriteBatch.Draw(drMiniPic.Texture, drBase + drow + drOffset, Color.White);
                // A best-result badge appears only for levels with a nonzero best score. Its
                // sprite sheet comes from BestDiff, and its tile row is 4 - BestRanks, so a rank
                // of 1 picks row 3.
                if (Profile.BestPoints[i] != 0)
                {
                    int rect = 4 - Profile.BestRanks[i];
                    spriteBatch.Draw(Config.Win_Minis_Diffs[Profile.BestDiff[i]].Texture,
                        drBase + drow + drOffset + new Vector2(0, 137), new Rectangle(0, rect * Config.Win_Minis_Diffs[Profile.BestDiff[i]].TileHeight,
                        Config.Win_Minis_Diffs[Profile.BestDiff[i]].TileWidth, Config.Win_Minis_Diffs[Profile.BestDiff[i]].TileHeight), Color.White);
                }
            }
            // Loading bar. Multiplying by 1.0f forces float division, so with 30 of 60 pictures
            // loaded and a 420-pixel texture, the bar is 200 pixels wide.
            if (Level.IsLevelLoading)
            {
                Vector2 loadPos = new Vector2(Config.MainScreen_Width / 2 - Config.Win_Level_Load.Texture.Width / 2, Config.MainScreen_Height / 9);
                spriteBatch.Draw(Config.Win_Level_Load.Texture, loadPos, Color.White);
                spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle((int)(loadPos.X + 20), (int)(loadPos.Y + 266),
                    (int)((Config.Win_Level_Load.Texture.Width - 20) * (Level.PicsLoaded * 1.0f / Level.PicsAll)), 5), new Color(0,160,0,128));
            }
        }
        static void CheckMaxLevel()
        {
            // Trial mode unlocks only the first level.
            if(IsTrialMode)
                maxLevel = 0;
            else
            {
                // Unlocks every level up to and including the first one with no score. BestPoints
                // {500, 0, 300} gives maxLevel 1. If every level has a score, all levels are open.
                maxLevel = Config.AllLevelDesc.Length - 1;
                for (int i = 0; i < Profile.BestPoints.Length; i++)
                    if (Profile.BestPoints[i] == 0)
                    {
                        maxLevel = i;
                        break;
                    }
            }
        }
        #endregion
    }
}
