/*
 * An enemy that wanders around a home point (OrigPoint), follows obstacle outlines it runs into,
 * chases and stabs a nearby player, and fades out after death. Update advances the animations,
 * runs the StateHandle state machine once per frame, and then moves the base and body overlays to
 * the enemy's position. Movement is split into straight legs from posOrig to posNext, each cut
 * into `steps` frames. When a collision starts an outline walk, HandlePhysics walks from one
 * outline segment to the next. TakeDamage interrupts any state by saving the animation state, and
 * RestoreKniferState resumes it once the hurt animation has played. Every instance joins the
 * static KniferEnemies list when it is built and leaves it when its death fade finishes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace DalneTix
{  
    class KniferEnemy : Sprite2D
    {
        /// <summary>
        /// Shared across all instances: counts kills that happened through TakeDamage with a type
        /// other than 10.
        /// </summary>
        public static int KilledKnifer = 0;
        public int Type;        
        /// <summary>
        /// Home point. Wandering targets, the chase leash and the obstacle lookup box are all
        /// measured from here.
        /// </summary>
        public Vector2 OrigPoint;        
        /// <summary>
        /// Spawn point. The value (-1,-1) means "start at OrigPoint and pick a random first
        /// destination".
        /// </summary>
        public Vector2 FirstPoint;        
        public TrEnemyState KniferState;
        
        private Random rand = new Random(); 
        /// <summary>
        /// Obstacles checked for collisions and wander targets. It can be the same list object held
        /// by BornPoint, so knifers from one born point share one list.
        /// </summary>
        private List<PhysicObject> selfPhysics = new List<PhysicObject>();        
        /// <summary>
        /// Upper overlay drawn over the main sprite. It switches between search, strike and hurt
        /// animations.
        /// </summary>
        private Sprite2D bodyAnim;                
        /// <summary>
        /// Health bar drawn under the knifer. Its frame is chosen from the remaining health and
        /// never advances on its own.
        /// </summary>
        private Sprite2D kniferBase;        
        
        private Player targetPlayer;
        /// <summary>
        /// Random offset added to the chase direction, so several knifers spread around the player
        /// instead of meeting at one point.
        /// </summary>
        private Vector2 targetOffset;        
        public KniferBornPoint BornPoint;
        
        public bool AbleTargeting = true;        
        /// <summary>
        /// Index derived from spriteRot in Update. Draw turns it into the frame to show, so facing
        /// is done by picking a frame rather than by rotating the texture.
        /// </summary>
        private int rotIndex;
        /// <summary>
        /// Leash radius around OrigPoint. It bounds wander targets and outline walks, and it limits
        /// how far a chase can take the knifer.
        /// </summary>
        private int searchRad;
        /// <summary>
        /// Number of frames in the current leg. It is always at least 1, so the Lerp fraction
        /// stepCounter/steps is well defined.
        /// </summary>
        private int steps = 1;
        private int stepCounter = 1;
        /// <summary>
        /// Current facing in radians, kept wrapped. nextSpriteRot and aimingRot are the targets
        /// that RotateKnifer turns it toward.
        /// </summary>
        private float spriteRot;
        private float nextSpriteRot;
        private float aimingRot;
        private bool startHurtAnim;
        private bool isGetHurt;
        private bool foundPlayer;
        private bool isBorderWalk;
        private bool isTargetting;
        /// <summary>
        /// Set when a chase beyond the leash gives up and backs off. While set, the Walk and
        /// RotToNextPoint states ignore foundPlayer, so the knifer finishes its retreat leg first.
        /// </summary>
        private bool isIdle;
        /// <summary>
        /// Body and main animation snapshot taken by SaveKniferState. RestoreKniferState brings it
        /// back after the hurt animation.
        /// </summary>
        private TrEnemyState lastKniferState;        
        private int lastB_CurrentFrame;
        private int lastB_StartFrame;
        private int lastB_EndFrame;
        private int lastM_CurrentFrame;
        private int lastM_StartFrame;
        private int lastM_EndFrame;
        private AnimPlayMode lastB_AnimMode;
        private AnimPlayMode lastM_AnimMode;

        /// <summary>
        /// Index of the outline segment being followed in borderPhysic.outLines.
        /// </summary>
        private int linIdx;
        /// <summary>
        /// Outline walking direction. 0 means not on an outline, 1 means heading for each segment's
        /// PointB and moving to the next index, and -1 means heading for PointA and moving to the
        /// previous index.
        /// </summary>
        private int borderInc;
        /// <summary>
        /// Health covered by one frame of the health bar.
        /// </summary>
        private int healthDiv;
        private PhysicObject borderPhysic;        
        private Vector2 posOrig;
        private Vector2 posNext;
        /// <summary>
        /// Wander destination remembered while outline walking or chasing, so the knifer can go
        /// back to it afterward.
        /// </summary>
        private Vector2 posNextWalk;
        /// <summary>
        /// Position before the latest chase step. It is used to step back when the leash is
        /// exceeded.
        /// </summary>
        private Vector2 oldPos;        
        private int nextWalk_Delay;
        private int aiming_Delay;
        private int strikeCounter;
        private int delayCounter4;
        private int delayCounter5;

        /// <summary>
        /// Registry of live knifers. The constructor adds each instance, and the end of the death
        /// fade removes it.
        /// </summary>
        public static List<KniferEnemy> KniferEnemies = new List<KniferEnemy>();        


        public KniferEnemy(int typ, Vector2 origP, Vector2 firstP, int sRad, Player playr, KniferBornPoint bPoint, int powerUp)
            : base(Config.KniferWalkAnims_6x6, 0, origP, Vector2.Zero, 0f, Config.Knifer_Normal_Speed, Config.Knifer_Health[ScreenOptions.Difficulty], Color.White, AnimPlayMode.Loop)
        {
            Type = typ;            
            OrigPoint = origP;            
            FirstPoint = firstP;
            searchRad = sRad;
            // A radius of 0 selects the configured default leash.
            if (searchRad == 0) searchRad = Config.Knifer_OrigP_Radius;                        
            targetPlayer = playr;
            this.BornPoint = bPoint;            

            NoOffscreen = true;
            CenterOffset = Config.Knifer_center_offset;
            kniferBase = new Sprite2D(Config.KniferBase_anim, 0, origP, Vector2.Zero, 0f, 0f, Config.Knifer_Health[ScreenOptions.Difficulty], new Color(192, 192, 192, 192));
            kniferBase.UpdateAble = false;
            kniferBase.StopAnim(0);
            bodyAnim = new Sprite2D(Config.KniferSearchAnims_6x6, 0, origP, Vector2.Zero, 0f, 0f, Config.Knifer_Health[ScreenOptions.Difficulty], Color, AnimPlayMode.Loop);
            posNext = Position;
            posOrig = Position;
            KniferEnemies.Add(this);

            // The obstacle query runs once per born point. Later knifers from the same born point
            // reuse the cached list.
            if (this.BornPoint != null && this.BornPoint.BPhysics != null)
                selfPhysics = this.BornPoint.BPhysics;
            else
            {
                // Query box around OrigPoint, padded on each side by the leash plus the player
                // search radius.
                selfPhysics = PhysicObject.GetPhysicsInBox_OutL(new Vector2(OrigPoint.X - searchRad - Config.Knifer_Search_Radius, OrigPoint.Y - searchRad - Config.Knifer_Search_Radius),
                   new Vector2(OrigPoint.X + searchRad + Config.Knifer_Search_Radius, OrigPoint.Y + searchRad + Config.Knifer_Search_Radius));
                if (this.BornPoint != null) this.BornPoint.BPhysics = selfPhysics;
            }           

            // Without a spawn point, the knifer starts at OrigPoint and wanders to a random
            // target. With one, it starts at FirstPoint and walks in to OrigPoint.
            if (FirstPoint == new Vector2(-1, -1))
            {
                posNext = MakeNewWalkPosition();
                posOrig = Position;
            }
            else
            {
                Vector2 tmp = OrigPoint - FirstPoint;
                // The leash grows to cover the walk-in. For example, OrigPoint (100,100),
                // FirstPoint (100,300) and searchRad 150 give a distance of 200, so searchRad
                // becomes 205.
                if (searchRad < tmp.Length())
                    searchRad = (int)tmp.Length() + 5;
                Position = FirstPoint;
                posOrig = Position;
                posNext = OrigPoint;
            }

            Vector2 dirVect = posNext - posOrig;
            steps = (int)(dirVect.Length() / Config.Trooper_Normal_Speed);
            if (steps == 0) steps = 1;
            // The first leg faces its direction straight away, with no RotToNextPoint turn.
            spriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirVect.Y, dirVect.X));
            posNextWalk = posNext;
            KniferState = TrEnemyState.Walk;
            // For example, 100 health over a 10-frame bar gives 10 health per frame.
            healthDiv = Config.Knifer_Health[ScreenOptions.Difficulty] / Config.KniferBase_anim.NumTiles;
        }        


        public override void Update(GameTime gameTime)
        {
            AnimationUpdate(gameTime);
            bodyAnim.AnimationUpdate(gameTime);            
            // A wrapped angle of 0 gives 12, and an angle near -π gives 0. For example, spriteRot
            // 0.3 gives floor(1.146) + 12 = 13.
            rotIndex = (int)Math.Floor((spriteRot / 0.2617994F)) + 12;

            LastPosition = Position;            

            // A `return` inside StateHandle only ends that method. The position syncing below
            // still runs every frame.
            StateHandle();

            bodyAnim.Position = Position;            
            kniferBase.Position = this.Position;
            // The bar frame is NumTiles minus the health quotient, with the quotient clamped to at
            // least 1 and at most NumTiles-1. With 10 tiles and healthDiv 10, full health 100
            // shows frame 1 and 5 health shows frame 9.
            int kDiv = Health / healthDiv;
            if (!(kDiv < Config.KniferBase_anim.NumTiles)) kDiv = Config.KniferBase_anim.NumTiles - 1;
            else if (kDiv == 0) kDiv = 1;
            kniferBase.StopAnim(Config.KniferBase_anim.NumTiles - kDiv);
        }


        private void StateHandle()
        {
            // foundPlayer and aimingRot are recomputed before each state runs.
            SearchPlayer();
            switch (KniferState)
            {
                case TrEnemyState.Walk:
                    
                    if (foundPlayer && !isTargetting && !isIdle) //-->  RotToTarget  To control delay in the detections in borders
                    {
                        if (isBorderWalk)
                            Position += (borderPhysic.outLines[linIdx].NormVector() * -0.1f);
                        KniferState = TrEnemyState.RotToTarget;
                    }
                    else
                    {
                        bodyAnim.Animation = Config.KniferSearchAnims_6x6;
                        // Interpolates along the leg. For example, posOrig (0,0), posNext (30,0)
                        // and steps 10 put step 3 at (9,0).
                        float i = stepCounter / (float)steps;
                        Position = Vector2.Lerp(posOrig, posNext, i);                        
                        if (isBorderWalk)
                        {
                            // disable changing source position direction from borders to a new random position
                            nextWalk_Delay++;
                            // While outline walking, the wander goal is re-picked every
                            // Knifer_New_WalkPos_Delay frames. The Stand state then tests the new
                            // goal for a way off the outline.
                            if (nextWalk_Delay > Config.Knifer_New_WalkPos_Delay)
                            {
                                posNextWalk = MakeNewWalkPosition();
                                nextWalk_Delay = 0;
                            }

                            // disable kniffers eatting borders
                            Vector2 tmp = Position - OrigPoint;
                            // If the outline leads beyond the leash, the knifer undoes this
                            // frame's move, reverses borderInc and heads for the other end of the
                            // same segment after turning.
                            if (tmp.Length() > searchRad)
                            {
                                Position = LastPosition;
                                posOrig = Position;
                                borderInc *= -1;
                                // Outline points are local to the obstacle. Adding the obstacle's
                                // position minus its origin gives world coordinates, and
                                // subtracting CenterOffset places the knifer's center on the line.
                                posNext = borderPhysic.outLines[linIdx].PointB + (borderPhysic.Position - borderPhysic.Animation.Origin) - CenterOffset;
                                if (borderInc == -1)
                                    posNext = borderPhysic.outLines[linIdx].PointA + (borderPhysic.Position - borderPhysic.Animation.Origin) - CenterOffset;                                
                                Vector2 dirVect = posNext - posOrig;                                
                                nextSpriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirVect.Y, dirVect.X));                                
                                steps = (int)(dirVect.Length() / Config.Trooper_Normal_Speed);
                                if (steps == 0) steps = 1;
                                stepCounter = 0;
                                bodyAnim.StopAnim(bodyAnim.CurrentFrame);
                                StopAnim(CurrentFrame);
                                KniferState = TrEnemyState.RotToNextPoint;                                
                            }
                        }
                       
                        // On a hit, DetectCollision1 fills borderPhysic and linIdx through ref,
                        // and HandlePhysics starts or continues the outline walk from there.
                        if (PhysicObject.DetectCollision1(this, this.selfPhysics, ref borderPhysic, ref linIdx))
                        {
                            HandlePhysics();
                        }
                        else
                        {
                            stepCounter++;
                            // The leg ends one frame after stepCounter reaches steps, because the
                            // Lerp at stepCounter == steps lands exactly on posNext.
                            if (stepCounter > steps)
                                KniferState = TrEnemyState.Stand;
                        }
                    }
                    
                    break;
                case TrEnemyState.Stand:
                    // The finished leg's end becomes the start of the next one.
                    posOrig = posNext;
                    stepCounter = 0;
                    isIdle = false;
                    if (isBorderWalk)
                    {
                        if (isTargetting)
                        {                            
                            // While outline walking after a chase collision, the knifer tests the
                            // segment from just off the outline to the player. When
                            // DetectLinesIntersection returns true, it leaves the outline and
                            // resumes the chase.
                            if (borderPhysic.DetectLinesIntersection(Position + CenterOffset 
                                + borderPhysic.outLines[linIdx].NormVector() * -0.1f, 
                                targetPlayer.Position, borderPhysic.outLines))
                            {
                                Position += (borderPhysic.outLines[linIdx].NormVector() * -0.1f);
                                KniferState = TrEnemyState.RunToTarget;
                                isTargetting = false;
                                break;
                            }
                        }
                        else if (borderPhysic.DetectLinesIntersection(Position + CenterOffset
                            + borderPhysic.outLines[linIdx].NormVector() * -0.1f,
                            posNextWalk, borderPhysic.outLines))
                        {
                            Position += (borderPhysic.outLines[linIdx].NormVector() * -0.1f);
                            posOrig = Position;
                            posNext = posNextWalk;

                            Vector2 dirV = posNext - posOrig;
                            stepCounter = 0;
                            // Raised to 1 like the other step counts, so a leg shorter than one
                            // step never divides by zero.
                            steps = (int)(dirV.Length() / Config.Trooper_Normal_Speed);
                            if (steps == 0) steps = 1;

                            nextSpriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirV.Y, dirV.X));
                            isBorderWalk = false;
                            borderPhysic = null;
                            borderInc = 0;
                            isTargetting = false;
                            KniferState = TrEnemyState.RotToNextPoint;
                            break;                            
                        }
                        
                        Position = posNext;
                        // Moves to the next or previous segment with wraparound. With 4 segments,
                        // index 3 plus 1 becomes 0, and index 0 minus 1 becomes 3.
                        linIdx += borderInc;
                        if (linIdx > borderPhysic.outLines.Count - 1)
                            linIdx = 0;
                        else if (linIdx < 0)
                            linIdx = borderPhysic.outLines.Count - 1;
                        posNext = borderPhysic.outLines[linIdx].PointB + (borderPhysic.Position - borderPhysic.Animation.Origin) - CenterOffset;
                        if (borderInc == -1)
                            posNext = borderPhysic.outLines[linIdx].PointA + (borderPhysic.Position - borderPhysic.Animation.Origin) - CenterOffset;                        
                        Vector2 dirVect = posNext - posOrig;
                        steps = (int)(dirVect.Length() / Config.Trooper_Normal_Speed);
                        if (steps == 0) steps = 1;                        
                        spriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirVect.Y, dirVect.X));
                        KniferState = TrEnemyState.Walk;                        
                    }
                    else
                    {
                        // Off an outline, a finished leg is followed by a new random target and a
                        // turn toward it before walking.
                        bodyAnim.Animation = Config.KniferSearchAnims_6x6;
                        bodyAnim.StopAnim(bodyAnim.CurrentFrame);
                        StopAnim(CurrentFrame);                        
                        posNext = MakeNewWalkPosition();                        
                        nextWalk_Delay = 0;
                        borderPhysic = null;
                        
                        Vector2 dirVect = this.posNext - posOrig;
                        steps = (int)(dirVect.Length() / Config.Trooper_Normal_Speed);
                        if (steps == 0) steps = 1;                        
                        nextSpriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirVect.Y, dirVect.X));
                        posNextWalk = posNext;
                        KniferState = TrEnemyState.RotToNextPoint;                        
                    }

                    break;
                case TrEnemyState.RotToNextPoint:
                    if (foundPlayer && !isTargetting && !isIdle) //-->  RotToTarget  To control delay in the detections in borders
                    {
                        KniferState = TrEnemyState.RotToTarget;
                    }
                    else
                    {
                        bodyAnim.Animation = Config.KniferSearchAnims_6x6;
                        // Walking only resumes once the turn is finished. The turn runs at 5
                        // degrees per frame.
                        if (RotateKnifer(ref spriteRot, nextSpriteRot, MathHelper.ToRadians(5f)))
                        {
                            StartAnim(0, Animation.NumTiles - 1, CurrentFrame, AnimPlayMode.Loop);
                            bodyAnim.StartAnim(0, bodyAnim.Animation.NumTiles - 1, CurrentFrame, AnimPlayMode.Loop);
                            KniferState = TrEnemyState.Walk;
                        }
                    }
                    break;
                case TrEnemyState.GetHurt:
                    
                    // The main sprite freezes while the body plays hurt frames 0 to 7 once.
                    // StateHandle never sets GetHurt itself; only TakeDamage does.
                    bodyAnim.Animation = Config.KniferGetHurtAnims_6x6;                    
                    StopAnim(CurrentFrame);

                    if (!startHurtAnim)
                    {
                        bodyAnim.StartAnim(0, 7, 0, AnimPlayMode.OnceAndStart);
                        startHurtAnim = true;
                        GameSounds.Play_TrooperGetHurt();
                    }
                    // The OnceAndStart hurt animation has ended once the play mode reads StopAt.
                    if (bodyAnim.PlayMode == AnimPlayMode.StopAt)
                    {
                        startHurtAnim = false;
                        RestoreKniferState();
                    }

                    break;

                // Turns toward the player at 7.5 degrees per frame, then starts the chase. It also
                // handles the turn caused by a type-0 hit even when the player is out of search
                // range.
                case TrEnemyState.RotToTarget:
                    bodyAnim.Animation = Config.KniferSearchAnims_6x6;
                    bodyAnim.StopAnim(bodyAnim.CurrentFrame);
                    StopAnim(CurrentFrame);                    
                     
                    if (isGetHurt || foundPlayer)
                    {
                        if (RotateKnifer(ref spriteRot, aimingRot, MathHelper.ToRadians(7.5f)))
                        {
                            isGetHurt = false;
                            KniferState = TrEnemyState.RunToTarget;
                            StartAnim(0, Animation.NumTiles - 1, CurrentFrame, AnimPlayMode.Loop);
                            bodyAnim.StartAnim(0, bodyAnim.Animation.NumTiles - 1, CurrentFrame, AnimPlayMode.Loop);
                            if (isBorderWalk)
                                Position += (borderPhysic.outLines[linIdx].NormVector() * -0.1f);

                            // A random integer angle in radians. The offset is half the length of
                            // the sprite origin.
                            int tOff = rand.Next(628);                            
                            targetOffset = new Vector2((float)Math.Cos(tOff), (float)Math.Sin(tOff))* Animation.Origin.Length() / 2F;
                        }
                    }                        
                    else
                    {                                     
                        // With no one to turn toward, the knifer goes back to its leg. On an
                        // outline it faces the current endpoint again.
                        if (isBorderWalk)
                        {
                            Vector2 t = posNext - Position;
                            nextSpriteRot = MathHelper.WrapAngle((float)Math.Atan2(t.Y, t.X));                            
                        }
                        KniferState = TrEnemyState.RotToNextPoint;
                    }
                    break;
                case TrEnemyState.RunToTarget:
                    // Starting or continuing a chase always drops any outline walk.
                    borderPhysic = null;
                    isBorderWalk = false;
                    borderInc = 0;
                    nextWalk_Delay = 0;
                    
                    if (foundPlayer)
                    {
                        // tmp1 is the knifer's offset from home, tmp2 is the vector to the player,
                        // and tmp3 is the player's offset from home.
                        Vector2 tmp1 = Position - OrigPoint;
                        Vector2 tmp2 = targetPlayer.Position - Position;
                        Vector2 tmp3 = targetPlayer.Position - OrigPoint;
                        spriteRot = MathHelper.WrapAngle((float)Math.Atan2(tmp2.Y, tmp2.X));

                        // Inside the leash, the knifer steps toward the player at the chase speed.
                        // Hitting an obstacle switches to an outline walk, and isTargetting makes
                        // the Stand state test for a path back to the player.
                        if (tmp1.Length() < searchRad)
                        {
                            Vector2 dir = tmp2 + targetOffset;                            
                            dir.Normalize();
                            oldPos = Position;
                            Position += dir * (Config.Trooper_Normal_Speed * Config. Knifer_RunToTarget_Multiplier);
                            if (PhysicObject.DetectCollision1(this, this.selfPhysics, ref borderPhysic, ref linIdx))
                            {
                                HandlePhysics();
                                isTargetting = true;
                                break;
                            }
                        }
                        else
                        {
                            StopAnim(CurrentFrame);
                            bodyAnim.StopAnim(bodyAnim.CurrentFrame);
                            // Beyond the leash with the player still inside it, the knifer returns
                            // to its position before the last step and keeps animating, so it
                            // holds at the edge.
                            if (tmp3.Length() <= searchRad)
                            {
                                Position = oldPos;
                                StartAnim(0, Animation.NumTiles - 1, CurrentFrame, AnimPlayMode.Loop);
                                bodyAnim.StartAnim(0, bodyAnim.Animation.NumTiles - 1, CurrentFrame, AnimPlayMode.Loop);
                            }
                            else
                            {
                                // Beyond the leash with the player also outside it, the knifer
                                // waits Knifer_Aiming_Delay frames. It then backs off toward home
                                // by a quarter to half a tile width, on a heading up to about 1
                                // radian from the home direction.
                                aiming_Delay++;
                                if (aiming_Delay > Config.Knifer_Aiming_Delay)
                                {
                                    aiming_Delay = 0;
                                    tmp1.Normalize();
                                    float lim = rand.Next(200) / 100f -1f;
                                    float idleRot = MathHelper.WrapAngle((float)Math.Atan2(tmp1.Y, tmp1.X));
                                    float newRot = MathHelper.WrapAngle(idleRot + lim);
                                    Vector2 dirVect = new Vector2((float)Math.Cos(newRot), (float)Math.Sin(newRot));                                    
                                    posNext = Position + dirVect * -rand.Next(Animation.TileWidth / 4, Animation.TileWidth / 2);                                    
                                    posOrig = Position;
                                    Vector2 dirC = posNext - posOrig;
                                    steps = (int)(dirC.Length() / Config.Trooper_Normal_Speed);
                                    if (steps == 0) steps = 1;
                                    stepCounter = 0;
                                    nextSpriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirC.Y, dirC.X));
                                    isIdle = true;
                                    KniferState = TrEnemyState.RotToNextPoint;
                                    break;
                                }
                            }
                        }
                        // Contact happens when the centers are within the sum of both base radii.
                        // The body then plays the strike animation once.
                        if (tmp2.Length() <= targetPlayer.BaseRadius + BaseRadius)
                        {
                            StopAnim(CurrentFrame);
                            KniferState = TrEnemyState.Shoot;
                            bodyAnim.Animation = Config.KniferStrikeAnims_6x6;
                            bodyAnim.StartAnim(0, bodyAnim.Animation.NumTiles - 1, 0, AnimPlayMode.OnceAndStart);                            
                        }
                    }
                    else //-->  Founds < searchRad-->  LonelyWalk
                    {
                        StopAnim(CurrentFrame);
                        bodyAnim.StopAnim(bodyAnim.CurrentFrame);
                        KniferState = TrEnemyState.RotToNextPoint;
                        posOrig = Position;
                        posNext = posNextWalk;
                        stepCounter = 0;
                        Vector2 tmp = posNext - posOrig;
                        steps = (int)(tmp.Length() / Config.Trooper_Normal_Speed);
                        if (steps == 0) steps = 1;
                        nextSpriteRot = MathHelper.WrapAngle((float)Math.Atan2(tmp.Y, tmp.X));
                    }
                    break;
                case TrEnemyState.Shoot:
                    // The knifer keeps facing the player during the strike.
                    if (targetPlayer.BodyMode != PlayerBodyMode.Die)
                    {
                        Vector2 tmp = targetPlayer.Position - Position;
                        spriteRot = MathHelper.WrapAngle((float)Math.Atan2(tmp.Y, tmp.X));

                        // Damage is applied on every update in which the strike animation shows
                        // frame 5.
                        if (bodyAnim.CurrentFrame == 5)
                            targetPlayer.TakeDamage(Config.Knifer_Do_Damage);

                        // After the strike ends, the knifer waits Knifer_Strike_Delay more frames
                        // before it chases again.
                        if (bodyAnim.PlayMode == AnimPlayMode.StopAt)
                        {
                            strikeCounter++;
                            if (strikeCounter <= Config.Knifer_Strike_Delay)
                                return;
                        }
                        else
                            return;

                        KniferState = TrEnemyState.RunToTarget;
                        strikeCounter = 0;
                        StartAnim(0, Animation.NumTiles - 1, CurrentFrame, AnimPlayMode.Loop);
                        bodyAnim.Animation = Config.KniferSearchAnims_6x6;
                        bodyAnim.StartAnim(0, bodyAnim.Animation.NumTiles - 1, CurrentFrame, AnimPlayMode.Loop);
                    }
                    else                    
                    {
                        // If the player died, the knifer returns to its remembered wander goal.
                        bodyAnim.Animation = Config.KniferSearchAnims_6x6;
                        StopAnim(CurrentFrame);
                        bodyAnim.StopAnim(bodyAnim.CurrentFrame);
                        KniferState = TrEnemyState.RotToNextPoint;
                        posOrig = Position;
                        posNext = posNextWalk;
                        stepCounter = 0;
                        Vector2 tmp = posNext - posOrig;
                        steps = (int)(tmp.Length() / Config.Trooper_Normal_Speed);
                        if (steps == 0) steps = 1;
                        nextSpriteRot = MathHelper.WrapAngle((float)Math.Atan2(tmp.Y, tmp.X));
                    }
                    break;
                case TrEnemyState.Die:
                    // The corpse keeps turning toward the random angle chosen in TakeDamage while
                    // the death animation plays.
                    RotateKnifer(ref spriteRot, nextSpriteRot, 0.08726647F);
                    if (PlayMode == AnimPlayMode.StopAt)
                    {
                        delayCounter4++;
                        // The fade starts once the death animation has stopped and
                        // Trooper_Wait_After_Die more frames have passed.
                        if (delayCounter4 <= Config.Trooper_Wait_After_Die)
                            return;
                    }
                    else
                        return;
                    int temp = 255;
                    delayCounter5++;
                    // Fade per frame n: the main sprite goes from 255 down by 2·n and the base
                    // from 192 down by 1.5·n. At n = 126 both are at 3, and the knifer is removed.
                    byte decr = (byte)(temp - delayCounter5 * 2);
                    byte decr2 = (byte)(192 - delayCounter5 * 1.5F);
                    Color = new Color(decr, decr, decr, decr);
                    kniferBase.Color = new Color(decr2, decr2, decr2, decr2);
                    if (delayCounter5 > 125)
                    {
                        Dead = true;
                        KniferEnemies.Remove(this);
                        CreatePowerUp();
                    }

                    break;
            }
        }


        /// <summary>
        /// Called right after a collision has set borderPhysic and linIdx. On the first contact
        /// (borderInc 0), the knifer picks the segment end that needs the smaller turn: PointB,
        /// unless its heading is more than 90 degrees from the current facing, in which case PointA
        /// and direction -1. It then turns before walking. During an outline walk, it keeps its
        /// direction, slides 0.1 px along the segment, and walks on without turning.
        /// </summary>
        private void HandlePhysics()
        {
            posOrig = Position;
            stepCounter = 0;

            float temp = spriteRot;
            isIdle = false;
            posNext = borderPhysic.outLines[linIdx].PointB + (borderPhysic.Position - borderPhysic.Animation.Origin) - CenterOffset;
            Vector2 dirVect = posNext - posOrig;
            nextSpriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirVect.Y, dirVect.X));
            float df = MathHelper.WrapAngle(spriteRot - nextSpriteRot);
            if (borderInc == 0)
            {
                KniferState = TrEnemyState.RotToNextPoint;
                borderInc = 1;
                if (df < -MathHelper.PiOver2 || df > MathHelper.PiOver2)
                {
                    borderInc = -1;
                    posNext = borderPhysic.outLines[linIdx].PointA + (borderPhysic.Position - borderPhysic.Animation.Origin) - CenterOffset;
                    dirVect = posNext - posOrig;
                    nextSpriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirVect.Y, dirVect.X));
                }
            }
            else
            {
                if (borderInc == -1)
                {
                    posNext = borderPhysic.outLines[linIdx].PointA + (borderPhysic.Position - borderPhysic.Animation.Origin) - CenterOffset;                    
                }
                KniferState = TrEnemyState.Walk;
                Position += borderPhysic.outLines[linIdx].DirVector() * 0.1f * borderInc;
                posOrig = Position;
                dirVect = posNext - posOrig;
                spriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirVect.Y, dirVect.X));
            }

            steps = (int)(dirVect.Length() / Config.Trooper_Normal_Speed);
            if (steps == 0) steps = 1;
            // Legs shorter than 3 steps keep the old facing, so a quick corner does not snap the
            // sprite around. This only matters in the continuing branch, which sets spriteRot
            // directly.
            if (steps < 3) spriteRot = temp;
            isBorderWalk = true;
        }


        #region Methods
        /// <summary>
        /// Tries up to 5 random points at a distance between searchRad/3 and searchRad from
        /// OrigPoint. It rejects any point that ContainCheckPoint1 reports inside an obstacle with
        /// a margin of 15. If all 5 fail, it uses a point close to home, half the origin length
        /// away along the last tried direction.
        /// </summary>
        private Vector2 MakeNewWalkPosition()
        {
            Vector2 result = Vector2.Zero;
            Vector2 tempDirNorm = Vector2.Zero;

            for (int i = 0; i < 5; i++)
            {                
                float v = rand.Next(628);                
                tempDirNorm = new Vector2((float)Math.Cos(v), (float)Math.Sin(v));
                int segment = rand.Next(searchRad / 3, searchRad);
                result = OrigPoint + (tempDirNorm * segment);

                for (int q = 0; q < selfPhysics.Count; q++)
                    if (selfPhysics[q].ContainCheckPoint1(result, 15f))
                    {
                        // (-1000,-1000) marks a rejected try.
                        result = new Vector2(-1000f, -1000f);
                        break;
                    }

                if (result != new Vector2(-1000f, -1000f))
                {
                    break;
                }
            }
            if (result == new Vector2(-1000f, -1000f)) result = OrigPoint + (tempDirNorm * (Animation.Origin.Length() / 2F)); 

            return result;
        }


        /// <summary>
        /// Turns fromRot toward toRot by rotAmount per call, in whichever direction is shorter. It
        /// returns true when aligned. Within 7.5 degrees it snaps to the target, so any step of up
        /// to 15 degrees cannot overshoot back and forth. For example, from 0 toward 1 rad: the
        /// wrapped difference is -1, so 5 degrees is added and the call returns false.
        /// </summary>
        private bool RotateKnifer(ref float fromRot, float toRot, float rotAmount)
        {
            if (!(fromRot == toRot))
            {
                float tempTurnAngle = MathHelper.WrapAngle(fromRot - toRot);
                if (Math.Abs(tempTurnAngle) > MathHelper.ToRadians(7.5f))
                {
                    if (tempTurnAngle < 0F)
                        fromRot += rotAmount;
                    else
                        fromRot -= rotAmount;
                    fromRot = MathHelper.WrapAngle(fromRot);

                    return false;
                }
                else
                {
                    fromRot = toRot;
                }
            }

            return true;
        }


        /// <summary>
        /// The player counts as found only while alive and controlled, while the knifer is on
        /// screen, while targeting is enabled, and while the player is within Knifer_Search_Radius.
        /// aimingRot is updated even when the player is out of range.
        /// </summary>
        private void SearchPlayer()
        {
            foundPlayer = false;
            if (targetPlayer.BodyMode != PlayerBodyMode.Die && targetPlayer.IsControllPlayer && ContainCheckScreen())
            {
                Vector2 tempDist = targetPlayer.Position - Position;
                aimingRot = MathHelper.WrapAngle((float)Math.Atan2(tempDist.Y, tempDist.X));

                if (AbleTargeting && tempDist.Length() < Config.Knifer_Search_Radius)
                    foundPlayer = true;
            }
        }


        /// <summary>
        /// A second hit during GetHurt does not overwrite the snapshot, so the state from before
        /// the first hit is the one restored.
        /// </summary>
        public void SaveKniferState()
        {
            if (KniferState != TrEnemyState.GetHurt)
            {
                lastKniferState = KniferState;
                lastM_CurrentFrame = CurrentFrame;
                lastM_StartFrame = StartFrame;
                lastM_EndFrame = EndFrame;
                lastM_AnimMode = PlayMode;
                lastB_CurrentFrame = bodyAnim.CurrentFrame;
                lastB_StartFrame = bodyAnim.StartFrame;
                lastB_EndFrame = bodyAnim.EndFrame;
                lastB_AnimMode = bodyAnim.PlayMode;
            }
        }


        /// <summary>
        /// A knifer that was chasing resumes the chase. Any other state becomes RotToTarget, which
        /// either turns to the player or falls back to its walk leg. The saved frame range and play
        /// modes are then put back on both sprites.
        /// </summary>
        public void RestoreKniferState()
        {
            KniferState = lastKniferState;
            bodyAnim.Animation = Config.KniferSearchAnims_6x6;
            if (!(KniferState == TrEnemyState.RunToTarget))
                KniferState = TrEnemyState.RotToTarget;
            else
                StartAnim(0, Animation.NumTiles - 1, CurrentFrame, AnimPlayMode.Loop);

            CurrentFrame = lastM_CurrentFrame;
            StartFrame = lastM_StartFrame;
            EndFrame = lastM_EndFrame;
            PlayMode = lastM_AnimMode;
            bodyAnim.CurrentFrame = lastB_CurrentFrame;
            bodyAnim.StartFrame = lastB_StartFrame;
            bodyAnim.EndFrame = lastB_EndFrame;
            bodyAnim.PlayMode = lastB_AnimMode;
        }


        /// <summary>
        /// Knockback is skipped while outline walking, so the hit cannot push the knifer off its
        /// outline. Type 0 also sets isGetHurt and clears isIdle, so the knifer turns toward the
        /// player even outside search range.
        /// </summary>
        public void TakeDamage(int amount, int type, Vector2 moveVect)
        {            
            Health -= amount;
            if (!isBorderWalk)
            {
                Position += moveVect;
            }
            if (type == 0)
            {
                isGetHurt = true;
                isIdle = false;                                
            }

            SaveKniferState();
            KniferState = TrEnemyState.GetHurt;
            if (Health <= 0)
            {
                KniferState = TrEnemyState.Die;                
                // The death spin target is the current facing plus a random amount from -1.57 to
                // +1.56 radians.
                float temp = rand.Next(314) / 100f;
                nextSpriteRot = MathHelper.WrapAngle(spriteRot + temp - 1.57f);
                Animation = Config.KniferDieAnims_6x6;                
                StartAnim(0, 29, 0, AnimPlayMode.OnceAndEnd);
                GameSounds.Play_TrooperDie();
                if (this.BornPoint != null) this.BornPoint.Knifers.Remove(this);               
                // Deaths with type 10 give no score and are not counted in KilledKnifer.
                if (!(type == 10))
                {
                    KilledKnifer++;
                    Profile.AddPoints(2);
                }
            }
        }


        private void CreatePowerUp()
        {
            // Values 0 to 19, of which only 1 to 4 spawn an item, so 4 deaths in 20 drop a
            // power-up.
            int r = rand.Next(20);
            Sprite2D tempS = null;
            switch (r)
            {
                case 1:
                    tempS = new PowerUp_Health(Config.PowerUp_Health_anim, Config.PowerUp_Health_anim_layer, Position, Vector2.Zero, 0f, 0f, 1, Color.White, Config.PowerUp_Health_Amount);
                    break;
                case 2:
                    tempS = new PowerUp_Bullet_Eagle(Config.PowerUp_Bullet_Eagle_anim, Config.PowerUp_Bullet_Eagle_anim_layer, Position, Vector2.Zero, 0f, 0f, 1, Color.White, Config.PowerUp_Bullet_Eagle_amount);
                    break;
                case 3:
                    tempS = new PowerUp_Ammo(Config.PowerUp_Ammo_anim, Config.PowerUp_Ammo_anim_layer, Position, Vector2.Zero, 0f, 0f, 1, Color.White, Config.PowerUp_Ammo_Amount);
                    break;
                case 4:
                    tempS = new PowerUp_Grenade(Config.PowerUp_Grenade_anim, Config.PowerUp_Grenade_anim_layer, Position, Vector2.Zero, 0f, 0f, 1, Color.White, Config.PowerUp_Grenade_Amount);
                    break;
            }
            if (tempS != null)
                DrawPowerUps.Add(tempS);
        }

        #endregion

        #region Draw
        /// <summary>
        /// Draws three layers at the same position: the health base, the main sprite, and the body
        /// overlay. The base and body are skipped during death. Here all layers use the main
        /// sprite's origin, rotation and scale.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            Vector2 drawPos = Position;
            if (IsOffsetting)
                drawPos += Offset;
            if (Visible && ContainCheckScreen())
            {
                // Maps the facing index to a frame. For example, rotIndex 12 gives frame 6. Index
                // 24 gives frame 18, the same as index 0.
                int fr = (rotIndex + 18) % 24;
                if (KniferState != TrEnemyState.Die)
                    spriteBatch.Draw(kniferBase.Animation.Texture, drawPos, kniferBase.FrameBounds(0), kniferBase.Color, Rotation, Animation.Origin, Scale, SpriteEffects.None, 0);
                spriteBatch.Draw(Animation.Texture, drawPos, FrameBounds(fr), Color, Rotation, Animation.Origin, Scale, SpriteEffects.None, 0);
                if (KniferState != TrEnemyState.Die)
                    spriteBatch.Draw(bodyAnim.Animation.Texture, drawPos, bodyAnim.FrameBounds(fr), Color, Rotation, Animation.Origin, Scale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Queues the same three layers in the same order as Draw, but each layer uses its own
        /// origin, rotation, scale and color.
        /// </summary>
        public override void DrawToRenderList(List<RenderUnit> toRender)
        {
            if (Visible && ContainCheckScreen())
            {
                Vector2 drawPos = Position;
                if (IsOffsetting)
                    drawPos += Offset;
                int fr = (rotIndex + 18) % 24;
                if (KniferState != TrEnemyState.Die)
                    toRender.Add(new RenderUnit(kniferBase.Animation.Texture, drawPos, kniferBase.FrameBounds(0), kniferBase.Animation.Origin, kniferBase.Rotation, kniferBase.Scale, kniferBase.Color, true));
                toRender.Add(new RenderUnit(Animation.Texture, drawPos, FrameBounds(fr), Animation.Origin, Rotation, Scale, Color, true));
                if (KniferState != TrEnemyState.Die)
                    toRender.Add(new RenderUnit(bodyAnim.Animation.Texture, drawPos, bodyAnim.FrameBounds(fr), bodyAnim.Animation.Origin, bodyAnim.Rotation, bodyAnim.Scale, bodyAnim.Color, true));
            }
        }
        #endregion        
         
        public void RemoveKnifer()
        {           
        }
    }
}
