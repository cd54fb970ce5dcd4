/*
 * Draws the bottom status panel for one player in a single pass over a SpriteBatch that is already
 * open. All positions derive from Config.HUD_BasePos and Config.HUD_Items_Base, raised by
 * SafeAreaY. The panel layers a grey backdrop, two bullet strips and the base panel. It then adds
 * a health bar and labels in white text over a black copy shifted 1 px, the current weapon icon
 * with magazine and reserve counts, the bomb icon with its count, armor plates, and up to five
 * item icons from HUDitems. Safe-area bars are drawn last, covering anything beneath them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DalneTix
{
    static class HUD
    {
        public static int Counter;
        public static int HUDPointer;
        /// <summary>
        /// Item codes read by DrawHud are as follows. Codes 0–5 are tinted keys, 110–115 are frames
        /// of the HUD_accu6 strip, 120–124 are frames of the HUD_host5 strip, 130 is the chopter
        /// icon and 140 is the generator icon. Other codes draw nothing.
        /// </summary>
        public static List<int> HUDitems = new List<int>();

        public static void DrawHud(SpriteBatch spriteBatch, SpriteFont font, SpriteFont HUDfont, Player player, int[] timer)
        {
            int y;
            int health = player.Health;
            // Clamps health to 0–100, then scales it to a bar of at most 88 px. For example, 100
            // gives 88 px and 50 gives 44 px.
            if (health > 100) health = 100; else if (health < 0) health = 0;
            health = (int)(health * 0.88f);



            // Both anchors move up by SafeAreaY, so the panel stays inside the bottom safe margin.
            Vector2 v = Config.HUD_BasePos - new Vector2(0, Config.SafeAreaY);
            Vector2 items = Config.HUD_Items_Base - new Vector2(0, Config.SafeAreaY);

            // Grey backdrop below the play window, its height being the gap between screen height
            // and play window height.
            spriteBatch.Draw(Config.White_1x1.Texture,
            new Rectangle(0, Config.PlayWindow_Height-Config.SafeAreaY, Config.PlayWindow_Width, Config.MainScreen_Height - Config.PlayWindow_Height),
            new Color(96, 96, 96, 255));





            spriteBatch.Draw(Config.HUD_bullets.Texture,
            new Rectangle(0, (int)v.Y - 8, Config.HUD_bullets.Texture.Width, 43),
            Color.White);


            // The second bullet strip starts just right of the base panel's texture width.
            spriteBatch.Draw(Config.HUD_bullets.Texture,
            new Rectangle((int)(v.X + Config.HUDbase.Texture.Width), (int)v.Y - 8, Config.HUD_bullets.Texture.Width, 43),
            Color.White);


            spriteBatch.Draw(Config.HUDbase.Texture, v,
                new Color(255, 255, 255, 255));
            
            // Green health bar inside the panel, 15 px tall, with the clamped and scaled width.
            spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle((int)v.X + 62, (int)v.Y + 12, health, 15),
                Color.Green);

            // Each label is drawn twice, black at +1,+1 then white, to give a drop shadow.
            spriteBatch.DrawString(HUDfont, "HEALTH", v + new Vector2(9 + 1, 7 + 1), Color.Black);
            spriteBatch.DrawString(HUDfont, "HEALTH", v + new Vector2(9, 7), Color.White);



            // The number shows the raw, unclamped player.Health, so it can read above 100 or below
            // 0 while the bar stays within range.
            spriteBatch.DrawString(HUDfont, player.Health.ToString(), v + new Vector2(9 + 1, 19 + 1), Color.Black);
            spriteBatch.DrawString(HUDfont, player.Health.ToString(), v + new Vector2(9, 19), Color.White);

            spriteBatch.DrawString(HUDfont, "MAIN WEAPON [Y]", v + new Vector2(166 + 1, 7 + 1), Color.Black);
            spriteBatch.DrawString(HUDfont, "MAIN WEAPON [Y]", v + new Vector2(166, 7), Color.White);

            spriteBatch.DrawString(HUDfont, "EXPLOSIVE", v + new Vector2(376 + 1, 7 + 1), Color.Black);
            spriteBatch.DrawString(HUDfont, "EXPLOSIVE", v + new Vector2(376, 7), Color.White);

            spriteBatch.DrawString(HUDfont, "ARMOR", v + new Vector2(509 + 1, 7 + 1), Color.Black);
            spriteBatch.DrawString(HUDfont, "ARMOR", v + new Vector2(509, 7), Color.White);
            spriteBatch.DrawString(HUDfont, "PLATES", v + new Vector2(509 + 1, 19 + 1), Color.Black);
            spriteBatch.DrawString(HUDfont, "PLATES", v + new Vector2(509, 19), Color.White);


            spriteBatch.DrawString(HUDfont, "INVT", v + new Vector2(647 + 1, 7 + 1), Color.Black);
            spriteBatch.DrawString(HUDfont, "INVT", v + new Vector2(647, 7), Color.White);
            spriteBatch.DrawString(HUDfont, "[A]", v + new Vector2(647 + 1, 19 + 1), Color.Black);
            spriteBatch.DrawString(HUDfont, "[A]", v + new Vector2(647, 19), Color.White);

            // Weapon 0 shows only its icon. Weapons 1 and 2 also show the magazine rounds as icons
            // (6 px and 4 px apart) and the reserve count from BulletNum. Other values draw
            // nothing.
            switch (player.PlayerWeapon.CurrentWeapon)
            {
                case 0:
                    spriteBatch.Draw(Config.HUD_knifepic.Texture, v + new Vector2(273, 7), new Color(255, 255, 255, 255));
                    break;
                case 1:
                    spriteBatch.Draw(Config.HUD_pistolpic.Texture, v + new Vector2(294, 7), new Color(255, 255, 255, 255));
                    drawBullets(spriteBatch, v, player.PlayerWeapon.MagCounter[1], 6, Config.HUD_m4_bullet_pic.Texture);
                    spriteBatch.DrawString(HUDfont, player.PlayerWeapon.BulletNum[1].ToString(), v + new Vector2(166 + 1, 19 + 1), Color.Black);
                    spriteBatch.DrawString(HUDfont, player.PlayerWeapon.BulletNum[1].ToString(), v + new Vector2(166, 19), Color.White);

                    break;
                case 2:
                    spriteBatch.Draw(Config.HUD_m4pic.Texture, v + new Vector2(280, 7), new Color(255, 255, 255, 255));
                    drawBullets(spriteBatch, v, player.PlayerWeapon.MagCounter[2], 4, Config.HUD_m4_bullet_pic.Texture);
                    spriteBatch.DrawString(HUDfont, player.PlayerWeapon.BulletNum[2].ToString(), v + new Vector2(166 + 1, 19 + 1), Color.Black);
                    spriteBatch.DrawString(HUDfont, player.PlayerWeapon.BulletNum[2].ToString(), v + new Vector2(166, 19), Color.White);

                    break;
            }


            // Picks the bomb icon and count from BombNum by CurrentBomb. Each icon has its own
            // offset.
            switch (player.PlayerWeapon.CurrentBomb)
            {
                case 0:
                    spriteBatch.Draw(Config.HUD_grenadepic.Texture, v + new Vector2(471, 7), new Color(255, 255, 255, 255));//grenade
                    spriteBatch.DrawString(HUDfont, "WEAPON [X]  " + player.PlayerWeapon.BombNum[0].ToString(), v + new Vector2(376 + 1, 19 + 1), Color.Black);
                    spriteBatch.DrawString(HUDfont, "WEAPON [X]  " + player.PlayerWeapon.BombNum[0].ToString(), v + new Vector2(376, 19), Color.White);

                    break;
                case 1:
                    spriteBatch.Draw(Config.HUD_minepic.Texture, v + new Vector2(465, 10), new Color(255, 255, 255, 255));//mine
                    spriteBatch.DrawString(HUDfont, "WEAPON [X]  " + player.PlayerWeapon.BombNum[1].ToString(), v + new Vector2(376 + 1, 19 + 1), Color.Black);
                    spriteBatch.DrawString(HUDfont, "WEAPON [X]  " + player.PlayerWeapon.BombNum[1].ToString(), v + new Vector2(376, 19), Color.White);


                    break;
                case 2:
                    // For bomb type 2, the icon changes depending on whether TBomb is set.
                    if (player.PlayerWeapon.TBomb == null)
                        spriteBatch.Draw(Config.HUD_remotebomb1pic.Texture, v + new Vector2(459, 7), new Color(255, 255, 255, 255));//remote bomb1
                    else
                        spriteBatch.Draw(Config.HUD_remotebomb2pic.Texture, v + new Vector2(459, 7), new Color(255, 255, 255, 255));//remote bomb2

                    spriteBatch.DrawString(HUDfont, "WEAPON [X]  " + player.PlayerWeapon.BombNum[2].ToString(), v + new Vector2(376 + 1, 19 + 1), Color.Black);
                    spriteBatch.DrawString(HUDfont, "WEAPON [X]  " + player.PlayerWeapon.BombNum[2].ToString(), v + new Vector2(376, 19), Color.White);


                    break;
            }



            // Plates sit 12 px apart and alternate vertically by 2 px. y=0 draws at Y offset 10,
            // y=1 at 8, y=2 at 10.
            for (y = 0; y < player.Plates; y++)
            {
                int x = (y + 1) % 2;
                spriteBatch.Draw(Config.HUD_plate_I_pic.Texture, v + new Vector2(555 + y * 12, 8 + x * 2), new Color(255, 255, 255, 255));
            }

            if (HUDitems.Count > 0)
            {
                // Only the first five entries of HUDitems are shown, each slot spaced
                // HUD_Items_GapX apart.
                for (y = 0; y < 5; y++)
                {
                    if (y < HUDitems.Count)
                    {
                        switch (HUDitems[y])
                        {
                            //key
                            case 0: spriteBatch.Draw(Config.HUD_keypic.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), Color.Purple); break;
                            case 1: spriteBatch.Draw(Config.HUD_keypic.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), Color.Orange); break;
                            case 2: spriteBatch.Draw(Config.HUD_keypic.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), Color.Red); break;
                            case 3: spriteBatch.Draw(Config.HUD_keypic.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), Color.Yellow); break;
                            case 4: spriteBatch.Draw(Config.HUD_keypic.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), Color.Cyan); break;
                            case 5: spriteBatch.Draw(Config.HUD_keypic.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), Color.Blue); break;

                            //accu
                            case 110:
                            case 111:
                            case 112:
                            case 113:
                            case 114:
                            case 115:
                            // Codes 110–115 pick column code−110 of the HUD_accu6 strip; for
                            // example, 112 draws the third tile.
                            spriteBatch.Draw(Config.HUD_accu6.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), new Rectangle((HUDitems[y] - 110) * Config.HUD_accu6.TileWidth, 0, Config.HUD_accu6.TileWidth, Config.HUD_accu6.TileHeight), Color.White);
                            break;

                            //host
                            case 120:
                            case 121:
                            case 122:
                            case 123:
                            case 124:
                            // Codes 120–124 pick column code−120 of the HUD_host5 strip.
                            spriteBatch.Draw(Config.HUD_host5.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), new Rectangle((HUDitems[y] - 120) * Config.HUD_host5.TileWidth, 0, Config.HUD_host5.TileWidth, Config.HUD_host5.TileHeight), Color.White);
                            break;

                            //choper
                            case 130:
                            spriteBatch.Draw(Config.HUD_chopter.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), Color.White);
                            break;

                            //generator
                            case 140:
                            spriteBatch.Draw(Config.HUD_generator.Texture, items + new Vector2(y * Config.HUD_Items_GapX, 0), Color.White);
                            break;
                        }
                    }
                }

            }
            // Drawn last so the safe-area bars cover any HUD pixels that spill into the margins.
            DrawSafeArea(spriteBatch);
        }

        /// <summary>
        /// Draws num copies of bulletPic in a row from x 190, gap px apart. For example, 3 rounds
        /// with gap 6 sit at 190, 196 and 202; a num of zero or less draws none.
        /// </summary>
        private static void drawBullets(SpriteBatch spriteBatch, Vector2 baseV, int num, int gap, Texture2D bulletPic)
        {
            for (int x = 0; x < num; x++)
                spriteBatch.Draw(bulletPic, baseV + new Vector2(190 + x * gap, 21), new Color(255, 255, 255, 255));
        }


        /// <summary>
        /// Fills SafeAreaX-wide bars on the left and right and SafeAreaY-tall bars on the top and
        /// bottom in SafeAreaColor. A margin of zero skips its pair.
        /// </summary>
        public static void DrawSafeArea(SpriteBatch spriteBatch)
        {
            if (Config.SafeAreaX > 0)
            {
                spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(0, 0, Config.SafeAreaX, Config.MainScreen_Height), Config.SafeAreaColor);
                spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(Config.MainScreen_Width - Config.SafeAreaX, 0,
                    Config.SafeAreaX, Config.MainScreen_Height), Config.SafeAreaColor);

            }

            if (Config.SafeAreaY > 0)
            {
                spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(0, 0,
                     Config.MainScreen_Width, Config.SafeAreaY), Config.SafeAreaColor);
                spriteBatch.Draw(Config.White_1x1.Texture, new Rectangle(0, Config.MainScreen_Height - Config.SafeAreaY,
                    Config.MainScreen_Width, Config.SafeAreaY), Config.SafeAreaColor);
            }


        }

    }
}
