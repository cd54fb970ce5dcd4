/*
 * Turns sprites into small draw records and draws them with a SpriteBatch. CreateRenderList copies
 * each sprite's texture, position, first frame bounds and transform into a RenderUnit.
 * CreateRenderListChk instead lets each sprite add its own units to the list. All units share the
 * static CameraOffset, used to test whether a unit is on screen, and DrawOffset, added to
 * positions when drawing, so both should be set before a frame is drawn.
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
    class RenderUnit
    {
        //used at rendering
        public static Vector2 CameraOffset;
        /// <summary>
        /// Shared by every instance and added to a unit's position by both DrawChk and
        /// ComputePosition.
        /// </summary>
        public static Vector2 DrawOffset;

        #region Members
        /// <summary>
        /// The constructor sets these fields, and afterwards only ComputePosition changes one of
        /// them, the position.
        /// </summary>
        Texture2D texture;
        Vector2 position;
        Rectangle frameBound;
        Vector2 origin;
        float rotation;
        Vector2 scale;
        Color color;
        bool visible;
        #endregion

        #region RenderUnit Methods
        public RenderUnit(Texture2D text, 
            Vector2 pos, 
            Rectangle frmBound, 
            Vector2 orig,
            float rot,
            Vector2 scal,
            Color colr,
            bool visbl)
        {
            texture = text;
            position = pos;
            frameBound = frmBound;
            origin = orig;
            rotation = rot;
            scale = scal;
            color = colr;
            visible = visbl;
        }
        /// <summary>
        /// Draw for renderunit, no condition checking
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, position, frameBound, color, rotation, origin, scale, SpriteEffects.None, 0);
        }
        /// <summary>
        /// draw with camera offset and visibility check
        /// </summary>
        public void DrawChk(SpriteBatch spriteBatch)
        {
            // The screen test uses the stored position before DrawOffset is added. The drawn
            // position is rounded to whole pixels, and Math.Round sends halves to even, so 2.5
            // becomes 2 and 3.5 becomes 4.
            if (visible && ContainCheckScreen())
            {
                Vector2 redrawPos = position + DrawOffset;
                Vector2 roundPos = new Vector2((float)Math.Round(redrawPos.X), (float)Math.Round(redrawPos.Y));
                spriteBatch.Draw(texture, roundPos, frameBound, color, rotation, origin, scale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Apply the draw offset to the position and round it to whole pixels
        /// </summary>
        public void ComputePosition()
        {
            // Unlike DrawChk, this changes the stored position, so each call adds DrawOffset
            // again, and calling it before DrawChk applies the offset twice.
            position += DrawOffset;
            //Sprite draw location fixed
            position = new Vector2((float)Math.Round(position.X), (float)Math.Round(position.Y));
        }
        /// <summary>
        /// Draw check if rectangle inside screen
        /// </summary>
        public bool ContainCheckScreen()
        {
            // Origin is treated as a half-size, so the unit spans position minus origin to
            // position plus origin, and that span is intersected with the play window at
            // CameraOffset. Example: X 10, origin 16 and camera 0 give minX 0 and maxX 26, an
            // overlap of 26, so the unit is drawn. An overlap of exactly zero counts as off
            // screen.
            float minX = Math.Max(position.X - origin.X, CameraOffset.X);
            float minY = Math.Max(position.Y - origin.Y, CameraOffset.Y);
            float maxX = Math.Min(position.X + origin.X, CameraOffset.X + Config.PlayWindow_Width);
            float maxY = Math.Min(position.Y + origin.Y, CameraOffset.Y + Config.PlayWindow_Height);
            return (maxX - minX > 0 && maxY - minY > 0);
        }
        #endregion

        #region List Methods
        public static List<RenderUnit> CreateRenderList(List<Sprite2D> inSprites)
        {
            List<RenderUnit> ToReturn = new List<RenderUnit>();
            // Every unit takes frame 0 and the sprite's Visible flag, and an empty input gives an
            // empty list.
            for (int i = 0; i < inSprites.Count; i++)
                ToReturn.Add(new RenderUnit(inSprites[i].Animation.Texture,
                    inSprites[i].Position,
                    inSprites[i].FrameBounds(0),
                    inSprites[i].Animation.Origin,
                    inSprites[i].Rotation,
                    inSprites[i].Scale,
                    inSprites[i].Color,
                    inSprites[i].Visible));
            return ToReturn;
        }
        /// <summary>
        /// Build Sprite into RenderUnit List, with Animation Offset check
        /// </summary>
        public static List<RenderUnit> CreateRenderListChk(List<Sprite2D> inSprites)
        {
            List<RenderUnit> ToReturn = new List<RenderUnit>();
            for (int i = 0; i < inSprites.Count; i++)
                inSprites[i].DrawToRenderList(ToReturn);
            return ToReturn;
        }
        #endregion
    }
}
