/*
 * Draws and drives the end-of-level summary window. Each Draw call sweeps a band of dark
 * horizontal lines that widens through currGame.AnimRect. Once the band spans the play window,
 * Draw shows the window, the level statistics, two menu options, the level thumbnail and a rank
 * medal. Input moves summaryIndex between the two options and confirms the choice, and Draw reads
 * the same index for the highlight and the bar position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DalneTix
{
    static class ScreenSummary
    {
        /// <summary>
        /// Selected option: 0 restarts the level, and 1 leaves for the menu.
        /// </summary>
        static int summaryIndex = 0;
        /// <summary>
        /// Top-left corner that centers the summary texture in the play window. It is computed
        /// once, when the class is first used, so Config.Win_Summary must already be loaded by
        /// then.
        /// </summary>
        public static Vector2 SumWinBase = new Vector2(Config.PlayWindow_Width / 2 - Config.Win_Summary.Texture.Width / 2,
                                                       Config.PlayWindow_Height / 2 - Config.Win_Summary.Texture.Height / 2);
        public static void Draw(SpriteBatch spriteBatch, Game1 currGame, Player player)
        {
            // Lines are one pixel high and 3 pixels apart; a play window 720 pixels high gets 241
            // lines.
            int numLines = (Config.PlayWindow_Height / 3) + 1;
            for (int i = 0; i < numLines; i++)
                spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(Config.PlayWindow_Width / 2 - currGame.AnimRect / 2 + 1, i * 3, currGame.AnimRect, 1),
                                                           new Color(0, 0, 0, 255 - currGame.AnimRect / 6));

            // AnimRect grows by 80 per Draw call until it reaches the play window width, while the
            // line alpha 255 - AnimRect/6 falls (175 at AnimRect 480). The window content appears
            // only on the calls after that.
            if (currGame.AnimRect < Config.PlayWindow_Width)
                currGame.AnimRect += 80;
            else
            {
                //Main Frame
                spriteBatch.Draw(Config.Win_Summary.Texture, SumWinBase, Color.White);

                //Text
                spriteBatch.DrawString(currGame.Font, "Level Time:", SumWinBase + new Vector2(35f, 31f), Color.White);
                // GTimer index 0 is shown as minutes and index 1 as seconds.
                spriteBatch.DrawString(currGame.Font, currGame.GTimer[0].ToString() + "m : " + currGame.GTimer[1].ToString() + "s", SumWinBase + new Vector2(165f, 31), new Color(255, 207, 114, 255));

                spriteBatch.DrawString(currGame.Font, "Player Deaths:", SumWinBase + new Vector2(35f, 61f), Color.White);
                spriteBatch.DrawString(currGame.Font, player.Lives.ToString(), SumWinBase + new Vector2(165f, 61f), new Color(255, 207, 114, 255));

                // Total kills add the three per-type enemy counters.
                int TotalKills = TrooperEnemy.KilledTrooper + KniferEnemy.KilledKnifer + BomberEnemy.KilledBomber;
                spriteBatch.DrawString(currGame.Font, "Total Kills:", SumWinBase + new Vector2(35f, 91f), Color.White);
                spriteBatch.DrawString(currGame.Font, TotalKills.ToString(), SumWinBase + new Vector2(165f, 91), new Color(255, 207, 114, 255));

                spriteBatch.DrawString(currGame.Font, "Points Earned:", SumWinBase + new Vector2(35f, 121f), Color.White);
                spriteBatch.DrawString(currGame.Font, Profile.LevelPoints.ToString(), SumWinBase + new Vector2(165f, 121f), new Color(255, 207, 114, 255));


                //Selection bar
                spriteBatch.Draw(Config.Win_Summary_Sel_Bar.Texture, SumWinBase + Config.Win_Summary_Text_Offset + new Vector2(0, summaryIndex * 50 - 8), Color.White);

                //Texts
                for (int i = 0; i < Config.Win_Summary_Text_Norm.Length; i++)
                {
                    // An option uses its highlighted image only when selected. Options sit 50
                    // pixels apart, matching the bar's summaryIndex * 50 step, and each one is
                    // shifted sideways by Win_Anim_Offset at its counter.
                    Animation2D animAux = Config.Win_Summary_Text_Norm[i];
                    if (i == summaryIndex)
                        animAux = Config.Win_Summary_Text_High[i];

                    spriteBatch.Draw(animAux.Texture, SumWinBase + Config.Win_Summary_Text_Offset + new Vector2(Config.Win_Anim_Offset[Config.Win_Summary_Text_Counter[i]], i * 50), Color.White);
                }

                // Only the top 188 pixels of the level thumbnail are drawn, and the medal below is
                // placed 185 pixels down, overlapping it by 3 pixels.
                spriteBatch.Draw(Config.AllLevelDesc[ScreenLevel.LevelIndex].MiniPic.Texture,
                                 SumWinBase + Config.Win_Summary_MiniPic_Offset,
                                 new Rectangle(0, 0, Config.AllLevelDesc[ScreenLevel.LevelIndex].MiniPic.Texture.Width, 188),
                                 Color.White);

                // Picks the medal row in the difficulty's sprite sheet: LevelRank 4 uses row 0,
                // and LevelRank 1 uses row 3.
                int indMed = 4 - Profile.LevelRank;
                spriteBatch.Draw(Config.Win_Minis_Diffs[ScreenOptions.Difficulty].Texture,
                                 SumWinBase + Config.Win_Summary_MiniPic_Offset + new Vector2(0, 185),
                                 new Rectangle(0, indMed * Config.Win_Minis_Diffs[ScreenOptions.Difficulty].TileHeight,
                                               Config.Win_Minis_Diffs[ScreenOptions.Difficulty].TileWidth,
                                               Config.Win_Minis_Diffs[ScreenOptions.Difficulty].TileHeight),
                                 Color.White);

            }
        }

        public static void Input(Game1 currGame)
        {
            // The previous index is kept so that a change of selection can restart that option's
            // text animation at the end.
            int tmpIndex = summaryIndex;
            currGame.GetInputs(true);
            // Only the press edge counts: the D-pad must go from released to pressed, or the stick
            // must cross 0.1 upward, between the last and current states. Down mirrors this at
            // -0.1.
            if (currGame.lastGamePad.DPad.Up == ButtonState.Released && currGame.currentGamePad.DPad.Up == ButtonState.Pressed
                 || currGame.currentGamePad.ThumbSticks.Left.Y >= 0.1f && currGame.lastGamePad.ThumbSticks.Left.Y < 0.1f)
            {
                summaryIndex = 0;
                GameSounds.Play_MenuBeep();
            }
            else if (currGame.lastGamePad.DPad.Down == ButtonState.Released && currGame.currentGamePad.DPad.Down == ButtonState.Pressed
                      || currGame.currentGamePad.ThumbSticks.Left.Y <= -0.1f && currGame.lastGamePad.ThumbSticks.Left.Y > -0.1f)
            {
                summaryIndex = 1;
                GameSounds.Play_MenuBeep();
            }
            else if (currGame.lastGamePad.Buttons.A == ButtonState.Released && currGame.currentGamePad.Buttons.A == ButtonState.Pressed)
            {
                GameSounds.Play_MenuOK();
                // Confirming index 0 restarts the level; any other index ends the game.
                if (summaryIndex == 0)
                    currGame.RestartLevel();
                else // Back to Menu
                {
                    currGame.EndGame();
                }
            }

            // The counter set here to 1 feeds the Win_Anim_Offset lookup that Draw uses for the
            // newly selected option.
            if (summaryIndex != tmpIndex)
                Config.Win_Summary_Text_Counter[summaryIndex] = 1;
        }
    }
}
