/*
 * Loads sprite sheets as textures and splits them into equal tiles for frame drawing, keeping
 * every instance in a static registry that the constructor fills. The static Device must be set
 * before any texture work, since loading and both premultiply paths use it. LoadAllAnimation2D
 * loads each registered sheet from Content as a PNG and premultiplies its alpha on the CPU through
 * AlphaPreMake. SplitAnim instead cuts an already loaded sheet into a 6 by 6 grid on the GPU. It
 * premultiplies each cell into its own render target and replaces the source animation in the
 * registry with the 36 new ones.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.IO;

namespace DalneTix
{
    public class Animation2D
    {
        /// <summary>
        /// Every constructed Animation2D adds itself here, including those built by SplitAnim;
        /// SplitAnim removes its source.
        /// </summary>
        public static List<Animation2D> Animations = new List<Animation2D>();
        public static ContentManager Content;
        public static GraphicsDevice Device;
        string assetName;
        public Texture2D Texture;
        public bool IsLoaded;
        public bool IsPreMultipled;
        private static BlendState blendAlpha = null;
        private static BlendState blendColor = null;
        int tilesX;
        int tilesY;
        int tileWidth;
        int tileHeight;
        Vector2 origin;
        /// <summary>
        /// MatrX and MatrY divide the texture into that many sub-sheets before tiling;
        /// LoadTexture2D uses them, while SplitAnim's results keep 1.
        /// </summary>
        public int MatrX;
        public int MatrY;
        /// <summary>
        /// Tile count of one sub-sheet only; MatrX and MatrY do not enter it.
        /// </summary>
        public int NumTiles;
        double frameRate;

        public int TilesX
        {
            get { return tilesX; }
            set { tilesX = value; }
        }

        public string AssetName
        {
            get { return assetName; }
        }

        public int TilesY
        {
            get { return tilesY; }
        }

        public int TileWidth
        {
            get { return tileWidth; }
        }

        public int TileHeight
        {
            get { return tileHeight; }
        }

        public Vector2 Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        public double FrameRate
        {
            get { return frameRate; }
            // Clamps to 1..60: zero or a negative value becomes 1, and 75 becomes 60.
            set 
            {
                frameRate = value;
                if (frameRate <= 0)
                    frameRate = 1;
                else if (frameRate > 60)
                    frameRate = 60;
            }
        }

        public Animation2D(string assetName, int tilesX, int tilesY, double frameRate) : this(assetName, tilesX, tilesY, frameRate, 1, 1)
        {
        }

        public Animation2D(string assetName, int tilesX, int tilesY, double frameRate, int mX, int mY)
        {
            this.assetName = assetName;
            this.tilesX = tilesX;
            this.tilesY = tilesY;
            FrameRate = frameRate;
            MatrX = mX;
            MatrY = mY;
            NumTiles = tilesX * tilesY;
            Animations.Add(this);
        }

        public static void LoadAllAnimation2D()
        {
            // Uses an empty sub-path, so each sheet is read from Content\ plus its asset name and
            // .png, and is always premultiplied.
            foreach (Animation2D anim in Animations)
                anim.LoadTexture2D("", true);
        }

        public static void MakeAllAlpha()
        {
            for (int i = 0; i < Animations.Count; i++)
                if (!Animations[i].IsPreMultipled)
                {
                    Animations[i].IsPreMultipled = true;
                }
        }

        public static Animation2D[] SplitAnim(ref Animation2D fromRender, Point splitDims)
        {
            // The grid is fixed at 6 by 6; splitDims only sets how each resulting cell is tiled
            // into frames.
            Animation2D[] retVal = new Animation2D[36];
            // Integer division, so for a 1000-pixel wide sheet each cell is 166 wide and the last
            // 4 columns of pixels are never copied.
            int tWidth = fromRender.Texture.Width / 6;
            int tHeight = fromRender.Texture.Height / 6;

            // First pass: source colour times its alpha plus the black destination writes RGB
            // times A.
            BlendState clr = new BlendState();
            clr.ColorWriteChannels = ColorWriteChannels.All;
            clr.AlphaDestinationBlend = Blend.One;
            clr.ColorDestinationBlend = Blend.One;
            clr.AlphaSourceBlend = Blend.DestinationColor;
            clr.ColorSourceBlend = Blend.SourceAlpha;

            // Second pass writes only alpha, putting the source alpha in place of the clear's, so
            // the target holds premultiplied color with the correct alpha.
            BlendState alpha = new BlendState();
            alpha.ColorWriteChannels = ColorWriteChannels.Alpha;
            alpha.AlphaDestinationBlend = Blend.Zero;
            alpha.ColorDestinationBlend = Blend.One;
            alpha.AlphaSourceBlend = Blend.One;
            alpha.ColorSourceBlend = Blend.Zero;

            SpriteBatch batch = new SpriteBatch(Device);

            for (int i = 0; i < 6; i++)
                for (int j = 0; j < 6; j++)
                {
                    // A new target per cell; it becomes that cell's Texture, so it must outlive
                    // this method and is not disposed here.
                    RenderTarget2D target = new RenderTarget2D(Device, tWidth, tHeight);
                    Device.SetRenderTarget(target);

                    int tX = j * tWidth;
                    int tY = i * tHeight;

                    Device.Clear(Color.Black);
                    batch.Begin(SpriteSortMode.Texture, clr);
                    batch.Draw(fromRender.Texture, Vector2.Zero, new Rectangle(tX, tY, tWidth, tHeight), Color.White);
                    batch.End();
                    batch.Begin(SpriteSortMode.Texture, alpha);
                    batch.Draw(fromRender.Texture, Vector2.Zero, new Rectangle(tX, tY, tWidth, tHeight), Color.White);
                    batch.End();

                    // Rotates the grid order by nine: the top-left cell (i=0, j=0) lands at index
                    // 9, and row 4, column 3 gives 4*6+3+9 = 36, which wraps to 0.
                    int index = (i * 6 + j + 9) % 36;

                    retVal[index] = new Animation2D(index.ToString(), splitDims.X, splitDims.Y, 40);
                    retVal[index].Texture = target;
                    // Tile size comes from the new target: a 166 by 166 cell with splitDims 2 by 2
                    // gives 83 by 83 tiles and origin (41, 41).
                    retVal[index].tileWidth = retVal[index].Texture.Width / retVal[index].tilesX;
                    retVal[index].tileHeight = retVal[index].Texture.Height / retVal[index].tilesY;
                    retVal[index].origin = new Vector2(retVal[index].tileWidth / 2, retVal[index].tileHeight / 2);
                    retVal[index].IsLoaded = true;
                    retVal[index].IsPreMultipled = true;
                }

            batch.Dispose();
            // Restores the back buffer as the render target before the source texture is freed.
            Device.SetRenderTarget(null);

            // The variable passed by ref is nulled, so it no longer points at the animation whose
            // texture was just disposed.
            fromRender.Texture.Dispose();
            Animations.Remove(fromRender);
            fromRender = null;

            return retVal;
        }

        public static void AlphaPreMake(ref Texture2D source)
        {
            // Premultiplies on the CPU by reading every pixel, scaling it and writing the array
            // back into the same texture.
            Color[] pixs = new Color[source.Width * source.Height];
            source.GetData<Color>(pixs);
            for (int i = 0; i < pixs.Length; i++)
            {
                Color cur = pixs[i];
                // Color times float scales all four channels, and new Color(r, g, b) has alpha
                // 255, so alpha comes back as the original: (200, 100, 50, 128) becomes about
                // (100, 50, 25, 128).
                pixs[i] = new Color(cur.R, cur.G, cur.B) * (cur.A / 255f);
            }
            source.SetData<Color>(pixs);
        }

        public void LoadTexture2D(string path, bool isPreMAlpha)
        {
            // The path is Content\ plus the optional sub-path, the asset name and .png, read
            // through TitleContainer rather than the ContentManager.
            string aName = "Content\\" + path + assetName + ".png";
            using (Stream stream = TitleContainer.OpenStream(aName))
            {
                Texture = Texture2D.FromStream(Device, stream);
            }
            if (isPreMAlpha)
            {
                AlphaPreMake(ref Texture);
                IsPreMultipled = true;
            }

            // Integer division over sub-sheets, then tiles: a 768-wide texture with MatrX 2 and
            // tilesX 6 gives 768/2/6 = 64-pixel tiles, and the origin is each tile's centre.
            tileWidth = Texture.Width / MatrX / tilesX;
            tileHeight = Texture.Height / MatrY / tilesY;
            origin = new Vector2(tileWidth / 2, tileHeight / 2);
            IsLoaded = true;
        }

        /// <summary>
        /// GPU premultiply in two passes, as in SplitAnim; the blend states are built once and
        /// shared, and the old texture is disposed. Not used by LoadTexture2D, which also runs off
        /// the main thread; AlphaPreMake gives the same picture on the CPU.
        /// </summary>
        private void AlphaMake()
        {
            RenderTarget2D target = new RenderTarget2D(Device, Texture.Width, Texture.Height);
            Device.SetRenderTarget(target);
            Device.Clear(Color.Black);

            if (blendColor == null)
            {
                blendColor = new BlendState();
                blendColor.ColorWriteChannels = ColorWriteChannels.All;
                blendColor.AlphaDestinationBlend = Blend.One;
                blendColor.ColorDestinationBlend = Blend.One;
                blendColor.AlphaSourceBlend = Blend.DestinationColor;
                blendColor.ColorSourceBlend = Blend.SourceAlpha;
            }

            SpriteBatch batch = new SpriteBatch(Device);
            batch.Begin(SpriteSortMode.Texture, blendColor);
            batch.Draw(Texture, Texture.Bounds, Color.White);
            batch.End();

            if (blendAlpha == null)
            {
                blendAlpha = new BlendState();
                blendAlpha.ColorWriteChannels = ColorWriteChannels.Alpha;
                blendAlpha.AlphaDestinationBlend = Blend.Zero;
                blendAlpha.ColorDestinationBlend = Blend.One;
                blendAlpha.AlphaSourceBlend = Blend.One;
                blendAlpha.ColorSourceBlend = Blend.Zero;
            }

            batch.Begin(SpriteSortMode.Texture, blendAlpha);
            batch.Draw(Texture, Texture.Bounds, Color.White);
            batch.End();

            batch.Dispose();
            Device.SetRenderTarget(null);

            Texture.Dispose();
            Texture = target;
        }
    }
}
