/*
 * Base animated sprite: it holds position, motion, colour and a sprite-sheet animation, and enters
 * static lists when constructed. The static UpdateAll calls Update on each updatable sprite, which
 * steps the animation frame by elapsed time, then sweeps dead sprites out of the draw, physics,
 * trigger and parent lists. DrawAll sorts SpriteAll by layer and draws each visible sprite whose
 * box overlaps the camera window, taking the source rectangle from the current frame. A sprite
 * attached with SetParent is placed and turned around its parent whenever the parent calls
 * MoveChildren.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalneTix
{
    class Sprite2D
    {
        public static int Counter = 0;

        /// <summary>
        /// Holds sprites built with a nonzero layer argument; UpdateAll and DrawAll walk it, and
        /// DrawAll reorders it by layer.
        /// </summary>
        public static List<Sprite2D> SpriteAll = new List<Sprite2D>();
        /// <summary>
        /// Filled in the constructor when Layer matches Config.Physic_Back_anim_layer or
        /// Config.Physic_Front_anim_layer; UpdateAll removes dead sprites from the matching list.
        /// </summary>
        public static List<Sprite2D> DrawBackSprites = new List<Sprite2D>();
        public static List<Sprite2D> DrawFrontSprites = new List<Sprite2D>();
        /// <summary>
        /// UpdateAll removes dead sprites from this list and the next one as well.
        /// </summary>
        public static List<Sprite2D> DrawSpriteOver = new List<Sprite2D>();
        public static List<Sprite2D> DrawSpriteFront = new List<Sprite2D>();
        public static List<Sprite2D> DrawPowerUps = new List<Sprite2D>();
        /// <summary>
        /// Added to Position when drawing sprites that have IsOffsetting set.
        /// </summary>
        public static Vector2 Offset = Vector2.Zero;

        public Vector2 Position;
        /// <summary>
        /// Position before the most recent Move.
        /// </summary>
        public Vector2 LastPosition;
        public Vector2 Direction;
        public float Rotation;
        public Vector2 Scale;
        public float Speed;
        public int Health;
        public Color Color;
        public Color OrigColor;
        public AnimPlayMode PlayMode;

        Vector2 drawPosition;

        private int startFrame;
        private int endFrame;
        private int currentFrame;
        private int layer;
        /// <summary>
        /// Clamped to 0 to 100; setting 150 stores 100, and setting -3 stores 0.
        /// </summary>
        public int Layer
        {
            get { return layer; }
            set
            {
                layer = value;
                if (layer < 0)
                {
                    layer = 0;
                }
                else if (layer > 100)
                {
                    layer = 100;
                }
            }
        }

        /// <summary>
        /// Clamped to the last tile index of Animation, so Animation must be set first; a 4 by 2
        /// sheet allows 0 to 7.
        /// </summary>
        public int StartFrame
        {
            get { return startFrame; }
            set
            {
                startFrame = value;
                if (startFrame < 0)
                {
                    startFrame = 0;
                }
                else if (startFrame > Animation.TilesX * Animation.TilesY - 1)
                {
                    startFrame = Animation.TilesX * Animation.TilesY - 1;
                }
            }
        }

        public int EndFrame
        {
            get { return endFrame; }
            set
            {
                endFrame = value;
                if (endFrame < 0)
                {
                    endFrame = 0;
                }
                else if (endFrame > Animation.TilesX * Animation.TilesY - 1)
                {
                    endFrame = Animation.TilesX * Animation.TilesY - 1;
                }
            }
        }

        /// <summary>
        /// Unlike the frame bounds above, this value is not clamped.
        /// </summary>
        public int CurrentFrame
        {
            get { return currentFrame; }
            set
            {
                currentFrame = value;
            }
        }

        /// <summary>
        /// Seconds per frame, 1 / FrameRate; 20 frames per second gives 0.05.
        /// </summary>
        double frameInterval;

        /// <summary>
        /// Counts down by elapsed time in AnimationUpdate; a frame step happens when it reaches
        /// zero.
        /// </summary>
        double frameTimeRemaining;

        /// <summary>
        /// Set by Move, by an OnceAndKill animation end and by subclasses; UpdateAll then removes
        /// the sprite from every list it handles.
        /// </summary>
        public bool Dead = false;
        /// <summary>
        /// When set, CheckBounds clamps the sprite inside the level instead of reporting it out.
        /// </summary>
        public bool NoOffscreen = false;

        public Animation2D Animation;
        public Animation2D Shadow;

        public bool Visible = true;

        public Vector2 CenterOffset;

        Sprite2D parent;

        /// <summary>
        /// Offset from the parent taken at SetParent; MoveChildren keeps its length and rotates it.
        /// </summary>
        Vector2 parentPosDifference;

        /// <summary>
        /// The parent's rotation at SetParent; later turns are measured from this.
        /// </summary>
        float parentOriginalAngle;

        List<Sprite2D> ChildrenList = new List<Sprite2D>();

        /// <summary>
        /// Half of Animation.Origin.X; an origin of 32 gives 16.
        /// </summary>
        public float BaseRadius;

        /// <summary>
        /// Triggers whose Conditions list holds this sprite; UpdateAll removes the sprite from each
        /// one when it dies.
        /// </summary>
        public List<Trigger> CondTrigger = new List<Trigger>();

        public bool IsPlayAnim = true;
        public bool IsOffsetting = true;

        public bool CollideWithStatic;

        /// <summary>
        /// UpdateAll skips Update for sprites with this set to false.
        /// </summary>
        public bool UpdateAble = true;

        /// <summary>
        /// Plays every tile of the sheet once and then holds the last one.
        /// </summary>
        public Sprite2D(Animation2D animation,int layer,
            Vector2 position,
            Vector2 direction,
            float rotation,
            float speed,
            int health,
            Color color
            )
            :this(animation,layer,0,animation.TilesX*animation.TilesY-1,position,direction,rotation,speed,health,color,AnimPlayMode.OnceAndEnd)
        {

        }

        public Sprite2D(Animation2D animation, int layer,
        Vector2 position,
        Vector2 direction,
        float rotation,
        float speed,
        int health,
        Color color,
        AnimPlayMode mode
        )
            : this(animation, layer, 0, animation.TilesX * animation.TilesY - 1, position, direction, rotation, speed, health, color, mode)
        {

        }
  
        /// <summary>
        /// Animation is assigned before StartFrame and EndFrame because their clamps read its tile
        /// counts, and currentFrame begins at the clamped StartFrame.
        /// </summary>
        public Sprite2D(Animation2D animation, int layer, int startFrame, int endFrame, 
            Vector2 position, 
            Vector2 direction, 
            float rotation, 
            float speed, 
            int health, 
            Color color, 
            AnimPlayMode mode
            )
        {
            Animation = animation;
            Layer = layer;
            Position = position;
            Direction = direction;
            Rotation = rotation;
            Scale = new Vector2(1f,1f);
            Speed = speed;
            Health = health;
            Color = color;
            OrigColor = color;
            PlayMode = mode;

            CenterOffset = Vector2.Zero;
            BaseRadius = Animation.Origin.X / 2.0f;

            StartFrame = startFrame;
            EndFrame = endFrame;
            currentFrame = StartFrame;
            frameInterval = 1d / Animation.FrameRate;
            frameTimeRemaining = frameInterval;

            CollideWithStatic = false;

            parent = null;
            parentPosDifference = Vector2.Zero;

            IsOffsetting = true;

            if (Layer == Config.Physic_Back_anim_layer)
                DrawBackSprites.Add(this);
            else if (Layer == Config.Physic_Front_anim_layer)
                DrawFrontSprites.Add(this);

            // Tests the constructor argument, not the clamped Layer, so only an argument of
            // exactly 0 keeps the sprite out of SpriteAll and so away from UpdateAll and DrawAll.
            if (layer!=0)
                SpriteAll.Add(this);
        }

        /// <summary>
        /// A sheet may hold several blocks of TilesX by TilesY tiles, with MatrX blocks per row;
        /// currMatrix picks the block and currentFrame picks the tile inside it. With MatrX 2,
        /// TilesX 4, TilesY 2, 32 pixel tiles, block 1 and frame 5, X is 1, Y is 0, CounterX is 32
        /// and CounterY is 32, which gives a 32 by 32 rectangle at (160, 32).
        /// </summary>
        public Rectangle FrameBounds(int currMatrix)
        {
            int X = currMatrix % Animation.MatrX;
            int Y = currMatrix / Animation.MatrX;

            int CounterX = currentFrame % Animation.TilesX * Animation.TileWidth;
            int CounterY = currentFrame / Animation.TilesX * Animation.TileHeight;

            return new Rectangle(X * Animation.TileWidth * Animation.TilesX + CounterX,
                Y * Animation.TileHeight * Animation.TilesY + CounterY,
                Animation.TileWidth,
                Animation.TileHeight);
        }

        /// <summary>
        /// Records the offset and the parent's rotation at this moment, so the sprite should
        /// already be in place; its own child list is emptied.
        /// </summary>
        public void SetParent(Sprite2D sprite)
        {
            parent = sprite;
            sprite.ChildrenList.Add(this);
            parentPosDifference = Position - parent.Position;
            parentOriginalAngle = parent.Rotation;
            ChildrenList.Clear();
        }

        public void RemoveParent()
        {
            if (parent != null)
            {
                parent.ChildrenList.Remove(this);
                parent = null;
            }
        }

        /// <summary>
        /// Moves, then tests against the level grown by the animation origin. With origin (16, 16)
        /// and level width 800, an x outside -16 to 816 marks the sprite dead. With NoOffscreen the
        /// margin flips inward to 16 to 784, and CheckBounds clamps into it. Dead is assigned
        /// rather than combined, so a Move that stays in bounds sets it back to false.
        /// </summary>
        public virtual void Move(Vector2 amount)
        {
            LastPosition = Position;

            Position += amount;

            int multOffscreen = 1;
            if (NoOffscreen)
            {
                multOffscreen = -1;
            }

            Dead = CheckBounds(
                (int)(-Animation.Origin.X) * multOffscreen,
                (int)(-Animation.Origin.Y)* multOffscreen,
                Config.Level_Width + (int)Animation.Origin.X* multOffscreen,
                Config.Level_Height + (int)Animation.Origin.Y* multOffscreen);

        }

        /// <summary>
        /// Children move only when this is called. Each child takes this sprite's rotation and is
        /// placed at the angle of its stored offset plus the turn since attachment, at the offset's
        /// length. An offset of (10, 0) stored at parent angle 0 places the child at (0, 10) from
        /// the parent once the rotation is π/2.
        /// </summary>
        public void MoveChildren()
        {
            if (ChildrenList.Count > 0)
            {
                for (int i = 0; i < ChildrenList.Count; i++)
                {
                    ChildrenList[i].Rotation = Rotation;

                    float currChildAngl = (float)Math.Atan2(ChildrenList[i].parentPosDifference.Y, ChildrenList[i].parentPosDifference.X);

                    float conditionAngle = ChildrenList[i].Rotation - ChildrenList[i].parentOriginalAngle + currChildAngl;

                    Vector2 angleVec = new Vector2((float)Math.Cos(conditionAngle), (float)Math.Sin(conditionAngle)) * ChildrenList[i].parentPosDifference.Length();

                    ChildrenList[i].Position = new Vector2(Position.X + angleVec.X,
                        Position.Y + angleVec.Y);
                }
            }
        }

        /// <summary>
        /// A single-tile animation never steps; with OnceAndKill it dies on its first update.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            if (Animation.NumTiles > 1)
                AnimationUpdate(gameTime);
            else
            {
                if (PlayMode == AnimPlayMode.OnceAndKill)
                    Dead = true;
            }
        }

        /// <summary>
        /// All updates run first, and then a backward sweep removes dead sprites, so RemoveAt never
        /// shifts an index that is still to be visited. The forward loop rereads Count, so sprites
        /// added during an update are updated in the same pass.
        /// </summary>
        public static void UpdateAll(GameTime gameTime)
        {
            for (int i = 0; i < SpriteAll.Count; i++)
                if (SpriteAll[i].UpdateAble)
                    SpriteAll[i].Update(gameTime);

            for (int i =  SpriteAll.Count - 1; i >= 0; i--)
            {
                if (SpriteAll[i].Dead)
                {
                    DrawSpriteOver.Remove(SpriteAll[i]);
                    DrawSpriteFront.Remove(SpriteAll[i]);

                    if (SpriteAll[i].Layer == Config.Physic_Back_anim_layer)
                        DrawBackSprites.Remove(SpriteAll[i]);
                    else if (SpriteAll[i].Layer == Config.Physic_Front_anim_layer)
                        DrawFrontSprites.Remove(SpriteAll[i]);

                    // Physics objects are also removed from the three PhysicObject lists.
                    if (SpriteAll[i] is PhysicObject)
                    {
                        PhysicObject currPhysObj = (PhysicObject)SpriteAll[i];
                        PhysicObject.Physics.Remove(currPhysObj);
                        PhysicObject.PhysicsAbleH.Remove(currPhysObj);
                        PhysicObject.PhysicsOverS.Remove(currPhysObj);
                    }

                    for (int _i = 0; _i < SpriteAll[i].CondTrigger.Count;_i++ )
                        SpriteAll[i].CondTrigger[_i].Conditions.Remove(SpriteAll[i]);

                    // Only the dead child leaves its parent's list; the children of a dead parent
                    // keep their parent reference.
                    if (SpriteAll[i].parent != null)
                        SpriteAll[i].parent.ChildrenList.Remove(SpriteAll[i]);

                    SpriteAll.RemoveAt(i);
                }
            }
        }
        
        /// <summary>
        /// Does nothing while PlayMode is StopAt. Otherwise the timer drops by the elapsed seconds;
        /// at zero or below, one frame is stepped and the timer is refilled to a full interval. At
        /// most one frame advances per call, and leftover time is dropped. Frames run forward when
        /// startFrame is at most endFrame, and backward otherwise.
        /// </summary>
        public void AnimationUpdate(GameTime gameTime)
        {
            
            if (PlayMode != AnimPlayMode.StopAt)
            {
                frameTimeRemaining -= gameTime.ElapsedGameTime.TotalSeconds;

                if (frameTimeRemaining <= 0.0d)
                {
                    if (startFrame <= endFrame)
                    {
                        currentFrame++;

                        // Past the end, Loop wraps to startFrame, OnceAndKill marks the sprite
                        // dead, and OnceAndEnd or OnceAndStart freeze under StopAt. With frames 0
                        // to 3 on Loop, the sequence is 0, 1, 2, 3, 0.
                        if (currentFrame > endFrame)
                        {
                            switch (PlayMode)
                            {
                                default:
                                    break;
                                case AnimPlayMode.Loop:
                                    currentFrame = startFrame;
                                    break;
                                case AnimPlayMode.OnceAndKill:
                                    Dead = true; break;
                                case AnimPlayMode.OnceAndEnd:
                                    currentFrame = endFrame;
                                    startFrame = endFrame;
                                    PlayMode = AnimPlayMode.StopAt;
                                    IsPlayAnim = false;
                                    break;
                                case AnimPlayMode.OnceAndStart:
                                    currentFrame = startFrame;
                                    endFrame = startFrame;
                                    PlayMode = AnimPlayMode.StopAt;
                                    IsPlayAnim = false;
                                    break;

                            }
                        }
                    }
                    else
                    {
                        // For a reversed range from 5 down to 2, the frames go 5, 4, 3, 2, and on
                        // Loop the next step returns to 5.
                        currentFrame -= 1;

                        if (currentFrame < endFrame)
                        {
                            switch (PlayMode)
                            {
                                default:
                                    break;
                                case AnimPlayMode.Loop:
                                    currentFrame = startFrame;
                                    break;
                                case AnimPlayMode.OnceAndKill:
                                    Dead = true; break;
                                case AnimPlayMode.OnceAndEnd:
                                    currentFrame = endFrame;
                                    startFrame = endFrame;
                                    PlayMode = AnimPlayMode.StopAt;
                                    IsPlayAnim = false;
                                    break;
                                case AnimPlayMode.OnceAndStart:
                                    currentFrame = startFrame;
                                    startFrame = endFrame;
                                    PlayMode = AnimPlayMode.StopAt;
                                    IsPlayAnim = false;
                                    break;

                            }
                        }
                    }                    
                    frameTimeRemaining = frameInterval;
                }
            }
        }

        /// <summary>
        /// Intersects the sprite's box, Position plus or minus Origin, with the camera window, and
        /// needs a positive overlap on both axes. It uses Position without Offset.
        /// </summary>
        public bool ContainCheckScreen()
        {
            float Box_X1, Box_Y1, Box_X2, Box_Y2;
            Box_X1 = (float)Math.Max(Position.X - Animation.Origin.X, Player.CameraOffset.X);
            Box_Y1 = (float)Math.Max(Position.Y - Animation.Origin.Y, Player.CameraOffset.Y);

            Box_X2 = (float)Math.Min(Position.X + Animation.Origin.X, Player.CameraOffset.X + Config.PlayWindow_Width);
            Box_Y2 = (float)Math.Min(Position.Y + Animation.Origin.Y, Player.CameraOffset.Y + Config.PlayWindow_Height); 
            return (Box_X2 - Box_X1 > 0) && (Box_Y2 - Box_Y1 > 0);
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            if (Visible)
            {
                Vector2 pos = Position;

                if (IsOffsetting)
                    pos = pos + Offset;

                // Rounded to whole pixels.
                drawPosition = new Vector2((float)Math.Round(pos.X), (float)Math.Round(pos.Y));

                if (ContainCheckScreen())
                {
                    // Always draws from block 0 of the sheet.
                    spriteBatch.Draw(
                        Animation.Texture,
                        drawPosition,
                        FrameBounds(0),
                        Color,
                        Rotation,
                        Animation.Origin,
                        Scale,
                        SpriteEffects.None,
                        0);
                }
            }
        }

        /// <summary>
        /// Applies the same rounding and camera test as Draw, but queues a RenderUnit instead of
        /// drawing at once.
        /// </summary>
        public virtual void DrawToRenderList(List<RenderUnit> toRender)
        {
            if (Visible)
            {
                Vector2 pos = Position;

                if (IsOffsetting)
                    pos = pos + Offset;

                Vector2 normPos = new Vector2((float)Math.Round(pos.X), (float)Math.Round(pos.Y));

                if (ContainCheckScreen())
                    toRender.Add(new RenderUnit(Animation.Texture,
                        normPos,
                        FrameBounds(0),
                        Animation.Origin,
                        Rotation,
                        Scale,
                        Color,
                        true
                        ));
            }
        }

        /// <summary>
        /// Bubble sort by ascending layer, repeated until a pass makes no swap. Only adjacent pairs
        /// that are out of order are swapped, so sprites on equal layers keep their order and an
        /// already sorted list costs one pass. Lower layers draw first, so higher layers end up on
        /// top.
        /// </summary>
        public static void DrawAll(SpriteBatch spriteBatch)
        {
            bool swapped;
            do 
            {
                swapped = false;
                for (int i = 0; i < SpriteAll.Count -1;i++)
                {
                    if (SpriteAll[i].layer > SpriteAll[i+1].layer)
                    {
                        Sprite2D tmpEnt = SpriteAll[i];
                        SpriteAll[i] = SpriteAll[i+1];
                        SpriteAll[i+1] = tmpEnt;
                        swapped = true;
                    }
                }
            }while (swapped);

            foreach (Sprite2D s in SpriteAll)
            {
                s.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// X is tested before Y, and a failed X test returns at once without checking Y. With
        /// NoOffscreen, each axis is clamped to its limit and the result is false. For bounds 0 to
        /// 800, an x of 812 returns true, or is moved to 800 under NoOffscreen.
        /// </summary>
        public bool CheckBounds(int x1, int y1, int x2, int y2)
        {
            if (Position.X < x1)
            {
                if (NoOffscreen)
                    Position = new Vector2(x1,Position.Y);
                else
                return true;
            }
            else if (Position.X > x2)
            {
                if (NoOffscreen)
                    Position = new Vector2(x2, Position.Y);
                else
                return true;
            }

            if (Position.Y < y1)
            {
                if (NoOffscreen)
                    Position = new Vector2(Position.X, y1);
                else
                return true;
            }
            else if (Position.Y > y2)
            {
                if (NoOffscreen)
                    Position = new Vector2(Position.X, y2);
                else
                return true;
            }

            return false;
        }

        /// <summary>
        /// Also writes FrameRate on the Animation2D object. The running timer is not refilled, so
        /// the new interval starts after the current frame ends.
        /// </summary>
        public void SetFrameRate(int rate)
        {
            Animation.FrameRate = rate;
            frameInterval = 1.0d / rate;
        }

        /// <summary>
        /// Writes the fields directly, so the clamping in StartFrame and EndFrame is not applied,
        /// and fromFrame is not checked. The timer restarts at a full interval.
        /// </summary>
        public void StartAnim(int inStartFrame, int inEndFrame, int fromFrame, AnimPlayMode mode)
        {
            startFrame = inStartFrame;
            endFrame = inEndFrame;
            currentFrame = fromFrame;
            frameTimeRemaining = frameInterval;
            PlayMode = mode;
            IsPlayAnim = true;
        }

        /// <summary>
        /// Freezes on one frame under StopAt, which AnimationUpdate skips.
        /// </summary>
        public void StopAnim(int frame)
        {
            startFrame = frame;
            currentFrame = frame;
            endFrame = frame;
            PlayMode = AnimPlayMode.StopAt;
            IsPlayAnim = false;
        }

        /// <summary>
        /// A strict test of whether the other sprite's centre lies inside this sprite's Origin box;
        /// the other sprite's size is ignored.
        /// </summary>
        public bool ContainCheckSprite(Sprite2D sprite)
        {
            if ((Position.X - Animation.Origin.X < sprite.Position.X && Position.X + Animation.Origin.X > sprite.Position.X)
                && (Position.Y - Animation.Origin.Y < sprite.Position.Y && Position.Y + Animation.Origin.Y > sprite.Position.Y))
                return true;
            else
                return false;

        }
    }
}
