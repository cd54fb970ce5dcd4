/*
 * Holds the level background as shared static state: a grid of indices into Tiles and a list of
 * flow tiles. It either draws that state through a SpriteBatch or turns it into RenderUnit entries
 * for a render queue. Tile output walks only the cells near the view, which it derives from
 * Sprite2D.Offset. InitFlowTiles must run after AllFlow is filled and Device is set; it loads one
 * shared flow texture, then precomputes each flow's per-tile positions and crop sizes, which the
 * flow draw methods read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalneTix
{
    static class BackgroundProcess
    {
        /// <summary>
        /// Textures picked by the values stored in Alayer.
        /// </summary>
        public static List<Animation2D> Tiles = new List<Animation2D>();
        public static List<FlowTile> AllFlow = new List<FlowTile>();
        /// <summary>
        /// Row-major grid of Tile_NumX by Tile_NumY entries, each an index into Tiles.
        /// </summary>
        public static List<int> Alayer = new List<int>();
        public static List<char[]> Blayer = new List<char[]>();
        /// <summary>
        /// Added to positions in the SpriteBatch draw methods; the queue methods use
        /// Sprite2D.Offset instead.
        /// </summary>
        public static Vector2 DrawOffset;
        /// <summary>
        /// Used by InitFlowTiles to create TextFirst, so it must be set before that call.
        /// </summary>
        public static GraphicsDevice Device;

        public static void DrawBackTiles(SpriteBatch spriteBatch)
        {
            // Visible tile count with the safe-area margin removed on both sides; with width 800,
            // SafeAreaX 16 and Tile_ResX 32 this is (800 - 32) / 32 = 24.
            int display_count_x = (Config.PlayWindow_Width - 2 * Config.SafeAreaX) / Config.Tile_ResX;
            int display_count_y = (Config.PlayWindow_Height - 2 * Config.SafeAreaY) / Config.Tile_ResY;
            // The offset is negative when the view has scrolled right, so negating gives the first
            // visible column; Offset.X -336 with SafeAreaX 16 gives -352 / 32 = -11, so start_x is
            // 11. The cast truncates toward zero.
            int start_x = (int)((Sprite2D.Offset.X - Config.SafeAreaX) / Config.Tile_ResX) * -1;
            int start_y = (int)((Sprite2D.Offset.Y - Config.SafeAreaY) / Config.Tile_ResY) * -1;
            // Two extra tiles cover cells only partly visible at the edges; the limits are then
            // clamped to the grid size.
            int limit_x = start_x + display_count_x + 2;
            int limit_y = start_y + display_count_y + 2;
            if (limit_x > Config.Tile_NumX) limit_x = Config.Tile_NumX;
            if (limit_y > Config.Tile_NumY) limit_y = Config.Tile_NumY;
            for (int y = start_y; y < limit_y; ++y)
            {
                for (int x = start_x; x < limit_x; ++x)
                {
                    // The layer index uses Tile_NumX, the row length, as the row stride. A value
                    // of -1 marks an empty cell.
                    int num = Alayer[(y * Config.Tile_NumX) + x];
                    if (num > -1)
                        spriteBatch.Draw(Tiles[num].Texture, new Vector2(DrawOffset.X + (x * Config.Tile_ResX), DrawOffset.Y + (y * Config.Tile_ResY)), Color.White);
                }
            }
        }

        /// <summary>
        /// Picks the same kind of window as DrawBackTiles but without the safe-area margins, and
        /// places tiles relative to Sprite2D.Offset. Each unit uses a full-tile source rectangle,
        /// no rotation and unit scale.
        /// </summary>
        public static void TilesToRenderQueue(List<RenderUnit> toRender)
        {
            // With width 800 and 32-pixel tiles this gives 25 columns before the two extra ones.
            int display_count_x = Config.PlayWindow_Width / Config.Tile_ResX;
            int display_count_y = Config.PlayWindow_Height / Config.Tile_ResY;
            int start_x = (int)(Sprite2D.Offset.X / Config.Tile_ResX) * -1;
            int start_y = (int)(Sprite2D.Offset.Y / Config.Tile_ResY) * -1;
            int limit_x = start_x + display_count_x + 2;

            int limit_y = start_y + display_count_y + 2;
            if (limit_x > Config.Tile_NumX) limit_x = Config.Tile_NumX;
            if (limit_y > Config.Tile_NumY) limit_y = Config.Tile_NumY;
            for (int y = start_y; y < limit_y; ++y)
            {
                for (int x = start_x; x < limit_x; ++x)
                {
                    int num = Alayer[(y * Config.Tile_NumX) + x];
                    if (num > -1)
                        toRender.Add(new RenderUnit(Tiles[num].Texture,
                                   new Vector2(Sprite2D.Offset.X + (x * Config.Tile_ResX), Sprite2D.Offset.Y + (y * Config.Tile_ResY)),
                                   new Rectangle(0, 0, Config.Tile_ResX, Config.Tile_ResY),
                                   Vector2.Zero, 0,
                                   new Vector2(1, 1),
                                   Color.White, true));
                }
            }
        }

        /// <summary>
        /// Walks the flows from last to first. The destination rectangle has the crop size, so
        /// partial edge tiles are clipped from the texture's top-left rather than stretched.
        /// </summary>
        public static void DrawBackFlows(SpriteBatch spriteBatch)
        {
            for (int f = AllFlow.Count - 1; f >= 0; --f)
            {
                for (int t = 0; t < AllFlow[f].DrawPos.Count; t++)
                {
                    Texture2D showFImg = FlowTile.TextNormal.Texture;
                    // When ToFade is 100, the first Xnum entries use TextFirst, the alpha-masked
                    // copy. Because InitFlowTiles adds positions with k varying fastest, those
                    // entries are the flow's first row.
                    if (AllFlow[f].ToFade == 100) if (t < AllFlow[f].Xnum) showFImg = FlowTile.TextFirst;
                    spriteBatch.Draw(showFImg,
                                     new Rectangle(AllFlow[f].DrawPos[t].X + AllFlow[f].DrawOffset.X + (int)DrawOffset.X,
                                                   AllFlow[f].DrawPos[t].Y + AllFlow[f].DrawOffset.Y + (int)DrawOffset.Y,
                                                   AllFlow[f].DrawCrop[t].X, AllFlow[f].DrawCrop[t].Y),
                                     new Rectangle(0, 0, AllFlow[f].DrawCrop[t].X, AllFlow[f].DrawCrop[t].Y),
                                     Color.White,
                                     AllFlow[f].Rot_Rad,
                                     new Vector2(0, 0),
                                     SpriteEffects.None,
                                     0);
                }
            }
        }

        /// <summary>
        /// Same tile and texture choice as DrawBackFlows, but positions are offset by
        /// Sprite2D.Offset, and the rotation travels in the unit.
        /// </summary>
        public static void FlowsToRenderQueue(List<RenderUnit> toRender)
        {
            for (int f = AllFlow.Count - 1; f >= 0; --f)
            {
                for (int t = 0; t < AllFlow[f].DrawPos.Count; t++)
                {
                    Texture2D showFImg = FlowTile.TextNormal.Texture;
                    if (AllFlow[f].ToFade == 100) if (t < AllFlow[f].Xnum) showFImg = FlowTile.TextFirst;
                    toRender.Add(new RenderUnit(showFImg,
                                    new Vector2(AllFlow[f].DrawPos[t].X + AllFlow[f].DrawOffset.X + (int)Sprite2D.Offset.X,
                                               (AllFlow[f].DrawPos[t].Y + AllFlow[f].DrawOffset.Y + (int)Sprite2D.Offset.Y)),
                                    new Rectangle(0, 0, AllFlow[f].DrawCrop[t].X, AllFlow[f].DrawCrop[t].Y),
                                    Vector2.Zero, AllFlow[f].Rot_Rad,
                                    new Vector2(1, 1),
                                    Color.White, true));
                }
            }
        }

        public static void InitFlowTiles()
        {
            if (AllFlow.Count > 0)
            {
                // The shared texture is named by the last flow in the list, and every flow draws
                // with it.
                int nFlows = AllFlow.Count - 1;
                FlowTile.TextNormal = new Animation2D(AllFlow[nFlows].Name, 1, 1, 1.0);
                FlowTile.TextNormal.LoadTexture2D("\\_LevelPic\\", false);
                // Starts blank at the texture's size; ShiftBitmapX writes the masked pixels into
                // it.
                FlowTile.TextFirst = new Texture2D(Device, FlowTile.TextNormal.Texture.Width, FlowTile.TextNormal.Texture.Height, false, SurfaceFormat.Color);

                // OrigPixData must be read before any shift, since ShiftBitmapX builds each new
                // frame from it.
                FlowTile.InitPixData();
                FlowTile.MakeAlphaMask();

                for (int i = 0; i < AllFlow.Count; i++)
                {
                    // Counts round up to cover a partial tile: width 100 with 32-pixel tiles gives
                    // Xnum 3 and Xcrop 4, so Xnum becomes 4 and the last column is 4 pixels wide.
                    AllFlow[i].Xnum = AllFlow[i].Width / FlowTile.TextNormal.TileWidth;
                    AllFlow[i].Ynum = AllFlow[i].Height / FlowTile.TextNormal.TileHeight;
                    AllFlow[i].Xcrop = AllFlow[i].Width % FlowTile.TextNormal.TileWidth;
                    AllFlow[i].Ycrop = AllFlow[i].Height % FlowTile.TextNormal.TileHeight;
                    if (AllFlow[i].Xcrop > 0) AllFlow[i].Xnum++;
                    if (AllFlow[i].Ycrop > 0) AllFlow[i].Ynum++;

                    for (int j = 0; j < AllFlow[i].Ynum; j++)
                    {
                        for (int k = 0; k < AllFlow[i].Xnum; k++)
                        {
                            // General rotation: k steps along the rotated x axis and j along the
                            // axis 90 degrees further, with each term truncated to whole pixels.
                            Point currDP = new Point(AllFlow[i].PosX + (int)(k * FlowTile.TextNormal.TileWidth * Math.Cos(AllFlow[i].Rot_Rad)) + (int)(j * FlowTile.TextNormal.TileHeight * Math.Cos(AllFlow[i].Rot_Rad + MathHelper.PiOver2)),
                                AllFlow[i].PosY + (int)(k * FlowTile.TextNormal.TileWidth * Math.Sin(AllFlow[i].Rot_Rad)) + (int)(j * FlowTile.TextNormal.TileHeight * Math.Sin(AllFlow[i].Rot_Rad + MathHelper.PiOver2)));

                            // For exact multiples of 90 degrees, integer offsets replace the
                            // trigonometric result so rounding cannot open gaps. At 90, k moves
                            // down and j moves left, matching cos and sin at 90 and 180 degrees.
                            if (AllFlow[i].Rotate == 0) currDP = new Point(AllFlow[i].PosX + (k * FlowTile.TextNormal.TileWidth),
                                AllFlow[i].PosY + (j * FlowTile.TextNormal.TileHeight));
                            else if (AllFlow[i].Rotate == 90 || AllFlow[i].Rotate == -270) currDP = new Point(AllFlow[i].PosX - (j * FlowTile.TextNormal.TileHeight),
                                AllFlow[i].PosY + (k * FlowTile.TextNormal.TileWidth));
                            else if (AllFlow[i].Rotate == 270 || AllFlow[i].Rotate == -90) currDP = new Point(AllFlow[i].PosX + (j * FlowTile.TextNormal.TileHeight),
                                AllFlow[i].PosY - (k * FlowTile.TextNormal.TileWidth));
                            else if (AllFlow[i].Rotate == 180 || AllFlow[i].Rotate == -180) currDP = new Point(AllFlow[i].PosX - (k * FlowTile.TextNormal.TileWidth),
                                AllFlow[i].PosY - (j * FlowTile.TextNormal.TileHeight));
                            // DrawPos and DrawCrop grow in step, so index t refers to the same
                            // tile in both lists.
                            AllFlow[i].DrawPos.Add(currDP);
                            int currDR_x = FlowTile.TextNormal.TileWidth;
                            int currDR_y = FlowTile.TextNormal.TileHeight;
                            // Only the last column and the last row take the remainder size.
                            if (AllFlow[i].Xcrop > 0) if (k == AllFlow[i].Xnum - 1) currDR_x = AllFlow[i].Xcrop;
                            if (AllFlow[i].Ycrop > 0) if (j == AllFlow[i].Ynum - 1) currDR_y = AllFlow[i].Ycrop;
                            AllFlow[i].DrawCrop.Add(new Point(currDR_x, currDR_y));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first flow is updated, but its shift rewrites the static shared textures, so
        /// its incX sets the scroll for every flow.
        /// </summary>
        public static void UpdateFlowTiles()
        {
            if (AllFlow.Count > 0)
                AllFlow[0].Update();
        }
        
        /// <summary>
        /// Empties the tile data; AllFlow and the flow textures stay as they are.
        /// </summary>
        public static void ClearBackGround()
        {
            Tiles.Clear();
            Alayer.Clear();
            Blayer.Clear();
        }

        /// <summary>
        /// Zeroes the alpha of every pixel in one tile-sized buffer read from TextNormal, then
        /// writes that buffer to both flow textures.
        /// </summary>
        static void TestAlpha()
        {
            Color[] pixCol = new Color[FlowTile.TextNormal.TileWidth * FlowTile.TextNormal.TileHeight];
            FlowTile.TextNormal.Texture.GetData<Color>(pixCol);
            for (int i = 0; i < pixCol.Length; ++i) pixCol[i].A = 0;
            
            FlowTile.TextNormal.Texture.SetData<Color>(pixCol);
            FlowTile.TextFirst.SetData<Color>(pixCol);
        }

        /// <summary>
        /// Intersects the box with the camera window. It returns true only when the overlap has
        /// positive width and height, so a box that just touches an edge counts as off-screen; with
        /// the camera at 0 and width 800, a box from 800 to 900 gives a width of 0 and returns
        /// false.
        /// </summary>
        static bool containCheckScreen(Vector2 minV, Vector2 maxV)
        {
            float aMinX, aMinY, aMaxX, aMaxY;

            aMinX = Math.Max(minV.X, Player.CameraOffset.X);
            aMinY = Math.Max(minV.Y, Player.CameraOffset.Y);
            aMaxX = Math.Min(maxV.X, Player.CameraOffset.X + Config.PlayWindow_Width);
            aMaxY = Math.Min(maxV.Y, Player.CameraOffset.Y + Config.PlayWindow_Height);

            return (aMaxX - aMinX > 0) && (aMaxY - aMinY > 0);
        }
    }
}
