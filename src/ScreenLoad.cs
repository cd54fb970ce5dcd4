/*
 * Loads the textures of animations that have none yet on a background thread while drawing a
 * progress bar. The first Update collects every Animation2D whose Texture is null into LoadList1,
 * stores the count and starts a thread on LoadThreadF1. That thread loads each entry, counts
 * progress in counter1 and sets IsEndLoading1 when done. Draw reads both counters for the bar and
 * the label, and raises IsEndLoading2 once it sees IsEndLoading1.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Threading;

namespace DalneTix
{
    static class ScreenLoad
    {
        /// <summary>
        /// Set on the first Update, so the list is built and the thread started only once.
        /// </summary>
        static bool isStartLoading = false;
        public static bool IsEndLoading1 = false;
        public static bool IsEndLoading2 = false;

        public static string FileName1 = "";
        public static string FileName2 = "";

        /// <summary>
        /// counter is the number of animations queued; counter1 is how many the thread has loaded
        /// so far, read by Draw.
        /// </summary>
        static int counter = 0;
        static int counter1 = 0;
        static int cnt = 0;
        static int cnt1 = 0;

        static List<Animation2D> LoadList1 = new List<Animation2D>();
        static List<Animation2D> LoadList2 = new List<Animation2D>();

        static Animation2D currLoad;

        public static Thread LoadThread;

        public static void Update()
        {
            if (!isStartLoading)
            {
                for (int i = 0; i < Animation2D.Animations.Count; i++)
                {
                    if (Animation2D.Animations[i].Texture == null)
                        LoadList1.Add(Animation2D.Animations[i]);
                }

                counter = LoadList1.Count;
                isStartLoading = true;
                LoadThread = new Thread(LoadThreadF1);
                LoadThread.Start();
            }
            
        }

        public static void Draw(SpriteBatch spriteBatch, Game1 currGame)
        {
            // When nothing needs loading, counter is 0 and the bar is full.
            float Percent = counter > 0 ? counter1 / (float)counter : 1f;


            // The bar runs from x 100 to 100 pixels short of the right edge; on a 1280 wide screen
            // maxWidth is 1080, and at 50 percent the fill is 540 pixels.
            int maxWidth = Config.MainScreen_Width - 200;
            spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(100, Config.MainScreen_Height/2 - 20,  maxWidth, 2), Color.White);

            spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(100, Config.MainScreen_Height / 2 + 18, maxWidth, 2), Color.White);
            float LoadWidth = Percent * maxWidth;
            spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(100, Config.MainScreen_Height / 2 - 18, (int)LoadWidth, 36), Color.DarkGreen);
            String perc = ((int)(Percent * 100)).ToString() + "%";
            Vector2 perc1 = new Vector2(100, Config.MainScreen_Height / 2 - 11);
            float perc1W = currGame.Font.MeasureString(perc).X;
            // When the percentage label fits inside the fill, it is right-aligned 2 pixels before
            // the fill's end; otherwise it stays at x 100.
            if (perc1W < LoadWidth + 2)
                perc1 = new Vector2(100 + (int)LoadWidth - (int)perc1W - 2, Config.MainScreen_Height / 2 - 11);

            spriteBatch.DrawString(currGame.Font, perc, perc1, Color.White);  
            // Shows the total first, then the number loaded.
            spriteBatch.DrawString(currGame.Font, counter.ToString() + " / " + counter1.ToString() , new Vector2(100, 580), Color.White);

            float preLineSize = currGame.Font.MeasureString(Config.PreLine1).X;
            spriteBatch.DrawString(currGame.Font, Config.PreLine1, new Vector2((Config.MainScreen_Width - preLineSize) / 2, 450), Color.Orange);
            preLineSize = currGame.Font.MeasureString(Config.PreLine2).X;
            spriteBatch.DrawString(currGame.Font, Config.PreLine2, new Vector2((Config.MainScreen_Width - preLineSize) / 2, 480), Color.Orange);
            preLineSize = currGame.Font.MeasureString(Config.PreLine3).X;
            spriteBatch.DrawString(currGame.Font, Config.PreLine3, new Vector2((Config.MainScreen_Width - preLineSize) / 2, 510), Color.Orange);

            // IsEndLoading2 is raised here only by a draw that runs after the loader has finished.
            if (IsEndLoading1)
                IsEndLoading2 = true;
        }

        static void LoadThreadF1()
        {
            // Pins the loader thread to processor index 4.
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });
            for (int i = 0; i < LoadList1.Count; i++)
            {

                LoadList1[i].LoadTexture2D("",false);
                // Incremented after each load, so Draw counts only finished work.
                counter1++;
                FileName1 = LoadList1[i].AssetName;
            }
            LoadList1.Clear();
            // Set last, after every queued texture has loaded and the list is cleared.
            IsEndLoading1 = true;
           
        }

        /// <summary>
        /// Follows LoadThreadF1 over LoadList2, counting into cnt1 and FileName2, but does not
        /// clear its list.
        /// </summary>
        static void LoadThreadF2()
        {
            Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });
            for (int i = 0; i < LoadList2.Count; i++)
            {
                LoadList2[i].LoadTexture2D("",false);
                cnt1++;
                FileName2 = LoadList2[i].AssetName;
            }
            IsEndLoading2 = true;
        }
    }
}
