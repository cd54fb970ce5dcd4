using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalneTix
{
    public class FlowTile
    {
        /// <summary>
        /// TextNormal, TextFirst, OrigPixData and AlphaMask are shared by every flow, so all flows
        /// show the same texture at the same scroll phase.
        /// </summary>
        public static Animation2D TextNormal;
        public static Texture2D TextFirst;
        public static Color[] OrigPixData;

        public string Name;
        public Animation2D FTexture;
        public static float[] AlphaMask;

        public Point Offset;
        public int PosX;
        public int PosY;
        public int Width;
        public int Height;
        public int Xnum;
        public int Ynum;
        public int Xcrop;
        public int Ycrop;
        public int Rotate;
        public float Rot_Rad;
        public int FromFade;
        public int ToFade;
        public int SpeedX;
        public int SpeedY;

        public List<Point> DrawPos = new List<Point>();
        public List<Point> DrawCrop = new List<Point>();

        public Point DrawOffset = Point.Zero;
        public float incX;
        public float incY;
        float actualX;
        float actualY;

        public FlowTile(int pX, int pY, int fWidth, int fHeight, int fRot)
        {
            PosX = pX;
            PosY = pY;
            Width = fWidth;
            Height = fHeight;
            Rotate = fRot;
            FromFade = 0;
            ToFade = 0;
            // Degrees to radians; 90 gives Pi/2.
            Rot_Rad = 2 * MathHelper.Pi * Rotate / 360;
        }

        public void Update()
        {
            this.actualX += this.incX;
            this.actualY += this.incY;

            if (this.actualX >= 1.0 || this.actualX <= -1.0)
            {
                // Only a whole pixel of accumulated motion shifts the texture; the fraction stays
                // in actualX, so with incX 0.25 a shift happens every fourth update. incY is
                // accumulated but never moves the pixels. A negative incX shifts the other way.
                ShiftBitmapX(actualX < 0);
                // Subtracting or adding one instead of zeroing keeps the fractional remainder, so
                // slow speeds do not drift.
                if (actualX >= 1)
                    this.actualX--;
                else
                    this.actualX++;
            }
        }

        public static void InitPixData()
        {
            OrigPixData = new Color[TextNormal.TileWidth * TextNormal.TileHeight];
            TextNormal.Texture.GetData<Color>(OrigPixData);
        }

        /// <summary>
        /// Moves the pixel buffer forward by one full row (TileWidth pixels), wrapping the last row
        /// to the top, or back, wrapping the first row to the bottom, and writes both the plain
        /// and the alpha-masked copy.
        /// </summary>
        static void ShiftBitmapX(bool back)
        {
            Color[] tmpPixCol = new Color[TextNormal.TileWidth * TextNormal.TileHeight];
            Color[] tmpPixTo = new Color[TextNormal.TileWidth * TextNormal.TileHeight];
            // Index where the rows moved to the top start; forward, the last row, with a 32x32
            // tile 1024 - 32 = 992; back, the second row, 32.
            int a_limit = back ? TextNormal.TileWidth : OrigPixData.Length - TextNormal.TileWidth;
            int i = a_limit;
            while (i < OrigPixData.Length)
            {
                int j = i - a_limit;
                tmpPixCol[j] = OrigPixData[i];
                // The colour is scaled by the mask as well as the alpha so TextFirst holds
                // premultiplied pixels that fade to black-transparent.
                tmpPixTo[j] = OrigPixData[i] * AlphaMask[j];
                tmpPixTo[j].A = (byte)(AlphaMask[j] * 255);
                ++i;
            }
            i = 0;
            while (i < a_limit)
            {
                int j = OrigPixData.Length - a_limit + i;
                tmpPixCol[j] = OrigPixData[i];
                tmpPixTo[j] = OrigPixData[i] * AlphaMask[j];
                tmpPixTo[j].A = (byte)(AlphaMask[j] * 255);
                ++i;
            }
            TextNormal.Texture.SetData<Color>(tmpPixCol);
            TextFirst.SetData<Color>(tmpPixTo);
            // The shifted buffer becomes the source for the next shift, so shifts accumulate.
            OrigPixData = tmpPixCol;
        }

        /// <summary>
        /// Alpha ramps with the row index over at most the first 64 rows, then rows 64 and beyond
        /// are fully opaque; this gives the fade along the leading edge of TextFirst.
        /// </summary>
        public static void MakeAlphaMask()
        {
            float[] alphaMask = new float[TextNormal.Texture.Width * TextNormal.Texture.Height];
            int a_limit = TextNormal.Texture.Height;
            if (a_limit > 64)
                a_limit = 64;
            int i;
            for (i = 0; i < a_limit; ++i)
            {
                for (int j = 0; j < TextNormal.TileWidth; ++j)
                    alphaMask[i * TextNormal.TileWidth + j] = i / (float)a_limit;
            }
            if (TextNormal.Texture.Height >= 64)
            {
                i = 64;
                while (i < TextNormal.TileHeight)
                {
                    for (int j = 0; j < TextNormal.TileWidth; ++j)
                        alphaMask[i * TextNormal.TileWidth + j] = 1.0f;
                    ++i;
                }
            }
            AlphaMask = alphaMask;
        }
    }
}
