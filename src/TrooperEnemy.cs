/*
 * Drives an enemy soldier drawn in three layers: a health-indicator base, a leg sprite (this
 * object) and an upper-body sprite. Each Update advances both animations and derives a direction
 * index from spriteRotation. It then runs SetState, a per-tick state machine that walks between
 * jittered path points, pauses and turns at each one, and switches to turning, aiming and firing
 * whenever SearchPlayer sees the player. SaveCurrentState and LoadLastState bracket each
 * interruption so the trooper resumes its earlier activity. TakeDamage moves it into GetHurt or
 * Die; a dying trooper fades, leaves the static TrooperEnemies list and may drop a power-up.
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
    class TrooperEnemy : Sprite2D
    {
        public List<Line> CollOutlines = new List<Line>();
        public PhysicObject CollPhysic = null;

        /// <summary>
        /// Obstacles that HideTestAll checks for line of sight: either the list passed to the
        /// constructor or the shared PhysicObject.PhysicsAbleH.
        /// </summary>
        private List<PhysicObject> selfPhysics;
        /// <summary>
        /// Upper-body sprite whose sheet SetState switches between the aim, shoot and hurt
        /// animations. It is drawn over the leg frames with the same direction frame.
        /// </summary>
        private Sprite2D bodyAnim;
        /// <summary>
        /// Base sprite that is never animated here; Update picks its frame from Health with
        /// StopAnim.
        /// </summary>
        private Sprite2D trooperBase;
        public TrEnemyState TrooperState;
        public TrEnemyState prevTrooperState;

        public int Type;
        public bool AbleTargeting = true;

        private Vector2 prevDirection;
        private Vector2 origPos;

        /// <summary>
        /// Current walk target: a move point shifted by -5..4 on each axis, or the exact point
        /// given to SetBeginMove.
        /// </summary>
        public Vector2 TargetPoint;
        private List<Vector2> MovePoints = new List<Vector2>();
        public Vector2 PrevPosition;
        private Random rand = new Random();
        private Player targetPlayer;        
       
        public int BorderIndex;
        public float BorderDestRot;
        public int BorderInc;

        public TrooperBornPoint BornPoint;
        
        private int powerUpCarry;
        private int steps;
        private int stepCounter;

        /// <summary>
        /// Direction index recomputed in each Update from spriteRotation. It selects the muzzle
        /// offset in rotRifleShoot and, shifted by 18 modulo 24, the drawn frame.
        /// </summary>
        private int index;
        
        /// <summary>
        /// Counters per state: 1 is the Stand wait, 2 counts aimed ticks before a shot, 3 is the
        /// RotToTarget timeout, 4 counts ticks after the death animation, 5 counts fade steps and 6
        /// is the BeforeStand wait. delay1 is the random wait shared by BeforeStand and Stand.
        /// </summary>
        private int delayCounter1;
        private int delayCounter2;
        private int delayCounter3;
        private int delayCounter4;
        private int delayCounter5;
        /// <summary>
        /// Counts ticks during which a prone player passed every other sighting check; see
        /// SearchPlayer.
        /// </summary>
        private int proneCounter;

        /// <summary>
        /// Index in MovePoints of the point TargetPoint came from; SetBeginMove sets it to -1 so
        /// the next arrival advances to 0.
        /// </summary>
        public int mIndex;
        private int delayCounter6, delay1;
        private int healthDiv;

        /// <summary>
        /// Facing in radians, kept in [-pi, pi] by WrapAngle. It drives the direction index and the
        /// field-of-view test.
        /// </summary>
        private float spriteRotation;
        /// <summary>
        /// Facing toward the next walk target, or the random fall angle once dying.
        /// </summary>
        private float nextSpriteRotation;
        private float prevSpriteRotation; // used to rotate at shoot and then rotate to previous    
        private float prevSpeed;
        /// <summary>
        /// Side-glance facing turned to on arrival, before turning to nextSpriteRotation.
        /// </summary>
        private float beforeSpriteRotation;
        private AnimPlayMode prevPlayMode;
        private int prevStartFrame;
        private int prevEndFrame;
        private int prevCurrentFrame;

        private Vector2 diffVect;
        private float diffRot;

        private bool startHurtAnim = false;
        private bool bRotToTarget = false;

        /// <summary>
        /// Offsets added to Position, minus the leg animation origin, to place a fired bullet, one
        /// entry per direction index.
        /// </summary>
        private Vector2[] rotRifleShoot = new Vector2[] 
        {
        new Vector2(2,22),
        new Vector2(3,16),
        new Vector2(8,12),
        new Vector2(13,8),
        new Vector2(20,6),
        new Vector2(28,5),
        new Vector2(35,3),
        new Vector2(42,4),
        new Vector2(49,8),
        new Vector2(55,11),
        new Vector2(60,16),
        new Vector2(61,21),
        new Vector2(62,27),
        new Vector2(61,32),
        new Vector2(57,38),
        new Vector2(51,42),
        new Vector2(45,45),
        new Vector2(37,47),
        new Vector2(28,47),
        new Vector2(20,45),
        new Vector2(13,42),
        new Vector2(7,38),        
        new Vector2(3,34),
        new Vector2(2,28),
        };

        /// <summary>
        /// Each trooper is added here by its constructor and removed when its death fade ends.
        /// </summary>
        public static List<TrooperEnemy> TrooperEnemies = new List<TrooperEnemy>();
        /// <summary>
        /// Incremented only when a killing hit's type is not 10.
        /// </summary>
        public static int KilledTrooper;

        public TrooperEnemy(Animation2D animation, int layer, Player player, int typ, List<Vector2> mPoints, Vector2 pthOffset, bool startInPath, 
            Vector2 iPoint, TrooperBornPoint bPoint, List<PhysicObject> selfPh, float speed, int health, int powerUp, Color color)
            : base(animation, layer, Vector2.Zero, Vector2.Zero, 0, speed, health, color, AnimPlayMode.Loop)
        {            
            this.Type = typ;
            bodyAnim = new Sprite2D(Config.TrooperRfToAimAnims_6x6,0,iPoint, Vector2.Zero, 0, speed,health, color);
            trooperBase = new Sprite2D(Config.TrooperBase_anim, 0, Vector2.Zero, Vector2.Zero, 0, 0, health, new Color(192, 192, 192, 192));
            trooperBase.UpdateAble = false;
            trooperBase.StopAnim(0);             

            targetPlayer = player; // it containe the player pointer for SearchPlayer function
            this.powerUpCarry = powerUp;
            bodyAnim.StopAnim(11); // hold rifle down

            this.BornPoint = bPoint;
            TrooperState = TrEnemyState.Walk;
            
            if (mPoints.Count > 0)
            {
                for (int i = 0; i < mPoints.Count; i++)
                {
                    Vector2 pp = mPoints[i] + pthOffset;
                    MovePoints.Add(pp);
                }
            }
            // Without its own obstacle list, the line-of-sight test uses the shared PhysicsAbleH
            // list.
            if (selfPh==null)
                selfPhysics = PhysicObject.PhysicsAbleH;
            else selfPhysics = selfPh;
            

            delayCounter1 = 0;                       

            origPos = iPoint;
            this.Position = iPoint;
            mIndex = 0;
            // Type 0 gets a patrol target here; type 1 gets none, leaving steps and TargetPoint at
            // their defaults until SetBeginMove or another caller sets them.
            switch (Type)
            {
                case 0:                    
                    if (MovePoints.Count > 0)
                    {
                        // startInPath makes the first segment run from MovePoints[0] to
                        // MovePoints[1]; otherwise it runs from iPoint to MovePoints[0]. Position
                        // stays at iPoint until the first Walk tick interpolates from origPos.
                        if (startInPath)
                        {
                            mIndex = 1;
                            origPos = MovePoints[0];                            
                        }
                        
                        // rand.Next(10) - 5 yields -5..4 on each axis, so each lap ends at
                        // slightly different spots.
                        TargetPoint = new Vector2(MovePoints[mIndex].X + rand.Next(10) - 5, MovePoints[mIndex].Y + rand.Next(10) - 5);
                        this.Direction = MakeLocalDir(Position, TargetPoint);
                        spriteRotation = MathHelper.WrapAngle((float)Math.Atan2(Direction.Y, Direction.X));                        
                    }
                    
                    Vector2 len = TargetPoint - origPos;

                    // Tick count for the segment at Trooper_Normal_Speed, truncated; e.g. 60 units
                    // at speed 2 gives 30.
                    steps = (int)((len.Length()) / Config.Trooper_Normal_Speed);

                    break;
                case 1 :                    
                    break;
            }
            // Health per base frame, taken from the configured health for the difficulty rather
            // than the health argument; e.g. 100 health over 10 tiles gives 10.
            healthDiv = Config.Trooper_Health[ScreenOptions.Difficulty] / Config.TrooperBase_anim.NumTiles;
            TrooperEnemies.Add(this);
        }

        public override void Update(GameTime gameTime)
        {
            
            AnimationUpdate(gameTime);
            bodyAnim.AnimationUpdate(gameTime);
            // The index is floor(spriteRotation / Trooper_pi_Div_12) + 12, so facing 0 gives 12
            // and negative facings give lower values. It reflects the facing before this tick's
            // turn in SetState.
            index = (int)(Math.Floor((double)(spriteRotation / Config.Trooper_pi_Div_12)));

            index += 12;
            SetState();
            bodyAnim.Position = Position;
            bodyAnim.Direction = Direction;
            // While dying, the base is lifted 5 units.
            if (TrooperState == TrEnemyState.Die)
                trooperBase.Position = Position - new Vector2(0, 5);
            else trooperBase.Position = Position;

            // Health per tile, clamped to 1..NumTiles-1, is inverted into a frame. With 10 tiles
            // and healthDiv 10, Health 100 gives frame 1, Health 35 gives frame 7, and Health 0 or
            // below gives frame 9.
            int healthP = Health / healthDiv;
            if (healthP >= Config.TrooperBase_anim.NumTiles)
                healthP = Config.TrooperBase_anim.NumTiles - 1;
            else if (healthP <= 0)
                healthP = 1;
            trooperBase.StopAnim(Config.TrooperBase_anim.NumTiles - healthP);
            
           
        }

        /// <summary>
        /// Runs one tick of the behaviour. The four patrol states (Walk, BeforeStand, Stand,
        /// BeginWalk) first ask SearchPlayer and switch to RotToTarget on a sighting; otherwise
        /// they advance their own timer, tween or turn. Legs are frozen with StopAnim(CurrentFrame)
        /// while standing, aiming or hurt.
        /// </summary>
        private void SetState()
        {
            Vector2 diffVect1;
            Vector2 outVect;
            float shootRot;
            switch (TrooperState)
            {
                case TrEnemyState.Walk:
                    // On a sighting mid-walk, the Walk state is saved and the body plays frames 11
                    // down to 0 once.
                    if (SearchPlayer())
                    {
                        SaveCurrentState();
                        bodyAnim.StartAnim(11, 0, 11, AnimPlayMode.OnceAndEnd);
                        TrooperState = TrEnemyState.RotToTarget;
                    } else
                    {
                        Speed = Config.Trooper_Normal_Speed;
                        bodyAnim.Animation = Config.TrooperRfToAimAnims_6x6;
                        this.bodyAnim.StopAnim(11);
                        // Position is interpolated from origPos to TargetPoint over steps+1 ticks.
                        // stepCounter survives an interruption, so after LoadLastState the walk
                        // resumes mid-segment.
                        float pos = stepCounter / (float)steps;


                        this.Position = Vector2.Lerp(origPos, TargetPoint, pos);

                        stepCounter++;
                        if (stepCounter > steps)
                        {
                            origPos = TargetPoint;

                            stepCounter = 0;

                            mIndex++;
                            // The index wraps to the first point after the last, so the patrol is
                            // a closed loop.
                            mIndex %= MovePoints.Count;

                            TrooperState = TrEnemyState.BeforeStand;
                            bodyAnim.StartAnim(11, 0, 11, AnimPlayMode.OnceAndEnd);

                            TargetPoint = new Vector2(MovePoints[mIndex].X + rand.Next(10) - 5, MovePoints[mIndex].Y + rand.Next(10) - 5);
                            Direction = MakeLocalDir(Position, TargetPoint);
                            nextSpriteRotation = MathHelper.WrapAngle((float)Math.Atan2(Direction.Y, Direction.X));

                            Vector2 len = TargetPoint - origPos;

                            steps = (int)((len.Length()) / Config.Trooper_Normal_Speed);

                            // Before facing the new target, the trooper glances pi/4 to the other
                            // side: a negative raw difference between the new and current facing
                            // adds pi/4, and anything else subtracts it.
                            if (nextSpriteRotation - spriteRotation < 0)
                                beforeSpriteRotation = MathHelper.WrapAngle(spriteRotation + ((float)Math.PI / 4));
                            else beforeSpriteRotation = MathHelper.WrapAngle(spriteRotation - ((float)Math.PI / 4));
                            // Random pause of 40..99 ticks, used as the limit in both BeforeStand
                            // and Stand.
                            delay1 = this.rand.Next(60) + 40;
                            delayCounter6 = 0;
                            AbleTargeting = true;
                        }
                    }
                    break;

                //------------------------------
                case TrEnemyState.BeforeStand:
                    

                    if (SearchPlayer())
                    {
                        SaveCurrentState();
                        TrooperState = TrEnemyState.RotToTarget;
                        bodyAnim.StopAnim(0);
                    }
                    else
                    {
                        StopAnim(CurrentFrame);
                        Speed = 0;
                        delayCounter6++;

                        bodyAnim.Animation = Config.TrooperRfToAimAnims_6x6;


                        // Short-circuit order matters here: the turn toward beforeSpriteRotation
                        // starts only once bodyAnim's PlayMode is StopAt, while delayCounter6
                        // keeps counting from arrival.
                        if ((bodyAnim.PlayMode == AnimPlayMode.StopAt) && (RotateTrooper(ref spriteRotation, beforeSpriteRotation)) && (delayCounter6 > delay1))
                        {
                            TrooperState = TrEnemyState.Stand;
                            delayCounter1 = 0;
                        }
                    }


                    break;

                case TrEnemyState.Stand:
                    

                    if (SearchPlayer())
                    {
                        SaveCurrentState();
                        TrooperState = TrEnemyState.RotToTarget;
                        bodyAnim.StopAnim(0);
                    }
                    else
                    {
                        StopAnim(CurrentFrame);
                        Speed = 0;
                        delayCounter1++;

                        bodyAnim.Animation = Config.TrooperRfToAimAnims_6x6;


                        // RotateTrooper is evaluated first here, so the turn toward the walk
                        // direction and the wait run together, and both must finish.
                        if ((RotateTrooper(ref spriteRotation, nextSpriteRotation)) && (delayCounter1 > delay1))
                        {
                            TrooperState = TrEnemyState.BeginWalk;
                            delayCounter1 = 0;
                            // The body plays frames 0 to 11 once; BeginWalk waits for that before
                            // walking.
                            bodyAnim.StartAnim(0, 11, 0, AnimPlayMode.OnceAndEnd);
                        }
                    }


                    break;
                case TrEnemyState.BeginWalk:
                    if (SearchPlayer())
                    {
                        SaveCurrentState();
                        TrooperState = TrEnemyState.RotToTarget;
                        bodyAnim.StopAnim(0);
                    }
                    else
                    {
                        bodyAnim.Animation = Config.TrooperRfToAimAnims_6x6;
                        if (bodyAnim.PlayMode == AnimPlayMode.StopAt)
                        {
                            TrooperState = TrEnemyState.Walk;
                            // The leg loop resumes from the frame it was frozen on.
                            StartAnim(0, 23, CurrentFrame, AnimPlayMode.Loop);
                        }
                    }
                    break;
                    
                //------------------------------
                case TrEnemyState.RotToNextPoint:
                    Speed = 0;
                    this.bodyAnim.Animation = Config.TrooperRfToAimAnims_6x6;
                    // Turns in place to BorderDestRot, then switches to BorderWalk.
                    if (RotateTrooper(ref spriteRotation, BorderDestRot))
                    {
                        TrooperState = TrEnemyState.BorderWalk;
                    }
                    break;

                case TrEnemyState.GetHurt:
                    bodyAnim.Animation = Config.TrooperRfGethurtAnims_6x6;

                    StopAnim(CurrentFrame);
                    Speed = 0;

                    // startHurtAnim latches, so the hurt animation and sound start once per entry
                    // into GetHurt.
                    if (!startHurtAnim)
                    {
                        this.bodyAnim.StartAnim(0, 7, 0, AnimPlayMode.OnceAndStart);
                        startHurtAnim = true;
                        GameSounds.Play_TrooperGetHurt();
                    }
                    // After the hurt animation, the trooper aims at the player's position at this
                    // moment, whether or not it can see them.
                    if (bodyAnim.PlayMode == AnimPlayMode.StopAt)
                    {
                        startHurtAnim = false;
                        delayCounter2 = 0;
                        TrooperState = TrEnemyState.RotToTarget;
                        diffVect = targetPlayer.Position - Position;
                        diffRot = MathHelper.WrapAngle((float)Math.Atan2(diffVect.Y, diffVect.X));
                        bodyAnim.StartAnim(11, 0, 7, AnimPlayMode.OnceAndEnd);
                        bRotToTarget = false;
                        delayCounter3 = 0;
                    }
                    break;

                case TrEnemyState.RotToTarget:
                    if (SearchPlayer())
                    {
                        TrooperState = TrEnemyState.Shoot;
                        this.bodyAnim.StopAnim(0);
                    }
                    else
                    {
                        // Turns once toward diffRot (latched by bRotToTarget). After more than
                        // twice Trooper_Wait_Before_Shoot ticks, it turns back to the saved facing
                        // and restores the saved state. diffRot is computed only in GetHurt, so
                        // entries from the patrol states reuse its last value.
                        delayCounter3++;
                        bodyAnim.Animation = Config.TrooperRfToAimAnims_6x6;
                        StopAnim(CurrentFrame);
                        Speed = 0;

                        if (!bRotToTarget)
                            if (RotateTrooper(ref spriteRotation, diffRot))
                                bRotToTarget = true;

                        if ((bRotToTarget && (delayCounter3 > (2 * Config.Trooper_Wait_Before_Shoot))) && RotateTrooper(ref spriteRotation, prevSpriteRotation))
                        {
                            delayCounter3 = 0;
                            LoadLastState();
                        }
                    }
                    break;
                case TrEnemyState.Shoot:
                    Speed = 0;
                    StopAnim(CurrentFrame);
                    bodyAnim.Animation = Config.TrooperRfShootAnims_6x6;
                    if (SearchPlayer())
                    {
                        // The trooper re-aims at the player's current position each tick; the
                        // firing counter advances only on ticks when the facing has reached that
                        // aim.
                        diffVect1 = targetPlayer.Position - Position;
                        shootRot = MathHelper.WrapAngle((float)Math.Atan2(diffVect1.Y, diffVect1.X));
                        if (RotateTrooper(ref spriteRotation, shootRot))
                        {

                            delayCounter2++;
                            // The counter resets to 0 after passing the limit, so shots come every
                            // Trooper_Wait_Before_Shoot + 1 aligned ticks; e.g. a limit of 20
                            // fires every 21 ticks.
                            if (delayCounter2 > Config.Trooper_Wait_Before_Shoot)
                            {
                                bodyAnim.StartAnim(0, 5, 0, AnimPlayMode.OnceAndStart);
                                delayCounter2 = 0;
                                outVect = new Vector2((float)Math.Cos(shootRot), (float)Math.Sin(shootRot));
                                // The bullet moves along the unit vector of shootRot, and its
                                // sprite is turned a further pi/2.
                                new Bullet(Config.Bullet_anim, Config.Bullet_anim_layer, Position + rotRifleShoot[index] - Animation.Origin,
                                    outVect, shootRot + (float)(Math.PI / 2), Config.Bullet_Speed - 8, Config.Bullet_Carbine_Damage, null, Color.White, AnimPlayMode.OnceAndEnd, 10);
                                GameSounds.Play_TrooperGun();
                            }

                        }
                    }
                    else
                    {
                        // After losing sight, the trooper turns back to the facing saved before
                        // the alert, then clears both timers and restores the saved state.
                        if (RotateTrooper(ref spriteRotation, prevSpriteRotation))
                        {
                            delayCounter2 = 0;
                            delayCounter1 = 0;
                            LoadLastState();
                        }
                    }
                    break;
               

                //------------------------------------
                case TrEnemyState.Die:
                    Speed = 0;
                    this.Animation = Config.TrooperRfDieAnims_6x6;
                    this.SetFrameRate(50);
                    // Keeps turning toward the random fall angle chosen in TakeDamage.
                    RotateTrooper(ref spriteRotation,nextSpriteRotation);
                    bool falseIf;
                    // falseIf stays true until the death animation reaches StopAt and more than
                    // Trooper_Wait_After_Die further ticks have passed; only then does the fade
                    // run.
                    if (PlayMode == AnimPlayMode.StopAt)
                    {
                        delayCounter4++;
                        falseIf = delayCounter4 <= Config.Trooper_Wait_After_Die;
                    }
                    else falseIf = true;
                    if(!falseIf)
                    {
                        int col = 255;
                        delayCounter5++;
                        // With d = delayCounter5, the leg colour is 255 - 2d and the base colour
                        // is 192 - 1.5d, truncated to byte. At d = 125 they are 5 and 4; at d =
                        // 126 the trooper is marked dead, unlisted and may drop a power-up.
                        byte cc = (byte)(col - delayCounter5 * 2);
                        byte ccc = (byte)(192 - delayCounter5 * 1.5f);
                        this.Color = new Color(cc, cc, cc, cc); 
                        this.trooperBase.Color = new Color(ccc, ccc, ccc, ccc);
                        
                        if (delayCounter5 > 125)
                        {
                            this.Dead = true;
                            TrooperEnemies.Remove(this);
                            CreatePowerUp();
                        }
                    }                    

                    break;

            }
            // Outside Die, the leg sheet is reset to the walk animation on every tick.
            if (TrooperState != TrEnemyState.Die)
                Animation = Config.TrooperWalkAnims_6x6;
        }

        /// <summary>
        /// Turns fromRot toward toRot by a fixed step per call, taking the shorter way because the
        /// difference is wrapped to [-pi, pi], and snaps once within Trooper_pi_Div_24. It returns
        /// true only when the two match, so callers poll it each tick. E.g. from 3.0 to -3.0 the
        /// wrapped difference is about -0.28, so fromRot increases through pi and wraps.
        /// </summary>
        private bool RotateTrooper(ref float fromRot, float toRot)
        {
            if (fromRot != toRot)
            {
                float diff = MathHelper.WrapAngle(fromRot - toRot);
                if (Math.Abs(diff) > Config.Trooper_pi_Div_24)
                {
                    if (diff < 0)
                        fromRot = fromRot + 0.07853982f;
                    else fromRot = fromRot - 0.07853982f;
                    fromRot = MathHelper.WrapAngle(fromRot);
                    return false;
                }
                else fromRot = toRot;
            }
            return true;
        }

        #region trooper search

        /// <summary>
        /// Reports a sighting only when the player is not dying and is controlled, this trooper is
        /// on screen with targeting enabled, and the player is within the difficulty's search
        /// radius. The player must also be less than pi/2 either side of spriteRotation, with no
        /// obstacle in selfPhysics blocking the line between them.
        /// </summary>
        private bool SearchPlayer()
        {
            if (targetPlayer.BodyMode != PlayerBodyMode.Die && targetPlayer.IsControllPlayer && this.ContainCheckScreen())
            {
                Vector2 diffVect = targetPlayer.Position - Position;
                if (AbleTargeting && diffVect.Length() < Config.Trooper_Search_Radius[ScreenOptions.Difficulty])
                {
                    float trPlayerRotationFwd = MathHelper.WrapAngle((float)Math.Atan2(diffVect.Y, diffVect.X));
                    float actualDiff = MathHelper.WrapAngle(spriteRotation - trPlayerRotationFwd);

                    if (Math.Abs(actualDiff) < (float)(Math.PI/2))
                    {
                        if (!PhysicObject.HideTestAll(Position, targetPlayer.Position, selfPhysics))
                        {
                        
                            // A prone player is noticed once proneCounter reaches
                            // Trooper_Prone_BeforeFind_Counter and stays noticed until
                            // Trooper_Prone_AfterFind_Counter. After that the counter resets and
                            // this call returns false, restarting the cycle. A player who is not
                            // prone resets the counter and is seen at once.
                            if (targetPlayer.MainMode == MainPlayerMode.Prone)
                            {
                                proneCounter++;
                                if (proneCounter < Config.Trooper_Prone_BeforeFind_Counter)
                                    return false;
                                else if (proneCounter < Config.Trooper_Prone_AfterFind_Counter)
                                    return true;
                                else
                                    proneCounter = 0;
                            }
                            else
                            {
                                proneCounter = 0;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the unit vector from point1 to point2. Equal points give a zero vector, which
        /// XNA normalizes to NaN components.
        /// </summary>
        public static Vector2 MakeLocalDir(Vector2 point1, Vector2 point2)
        {
            Vector2 outVec = point2 - point1;
            outVec.Normalize();
            return outVec;
        }
        #endregion trooper search

        private void CreatePowerUp()
        {
            // Rolls 0..15, replacing the carried value. Rolls 1 to 5 each create one power-up
            // type, so a drop happens 5 times in 16.
            powerUpCarry = this.rand.Next(0, 16);
            Sprite2D pp = null;
            switch (powerUpCarry)
            {
                case 1: 
                    pp = new PowerUp_Health(Config.PowerUp_Health_anim, Config.PowerUp_Health_anim_layer, Position, Vector2.Zero, 0, 0, 1, Color.White, Config.PowerUp_Health_Amount);
                    break;
                case 2 :
                    pp = new PowerUp_Bullet_Eagle(Config.PowerUp_Bullet_Eagle_anim, Config.PowerUp_Bullet_Eagle_anim_layer, Position, Vector2.Zero, 0, 0, 1, Color.White, Config.PowerUp_Bullet_Eagle_amount);
                    break;
                case 3:
                    pp = new PowerUp_Ammo(Config.PowerUp_Ammo_anim, Config.PowerUp_Ammo_anim_layer, Position, Vector2.Zero, 0, 0, 1, Color.White, Config.PowerUp_Ammo_Amount);
                    break;
                case 4:
                    pp = new PowerUp_Grenade(Config.PowerUp_Grenade_anim, Config.PowerUp_Grenade_anim_layer, Position, Vector2.Zero, 0, 0, 1, Color.White, Config.PowerUp_Grenade_Amount);
                    break;
                case 5:
                    pp = new PowerUp_Plate(Config.PowerUp_Plate_anim, Config.PowerUp_Plate_anim_layer, Position, Vector2.Zero, 0, 0, 1, Color.White, Config.PowerUp_Plate_Small_Amount);
                    break;
            }

            if (pp != null)
                Sprite2D.DrawPowerUps.Add(pp);
        }

        #region Private Methods

        public override void Draw(SpriteBatch spriteBatch)
        {
            // PrevPosition is refreshed only here, so it holds the position at the latest Draw.
            PrevPosition = Position;

            Vector2 drawPos = Position;
            
            if (IsOffsetting)
                drawPos = Position + Sprite2D.Offset;
            

            if (Visible && ContainCheckScreen())
            {

                // Layers are drawn base first, then legs, then body; base and body are skipped
                // while dying. Legs and body share this sprite's origin, colour, rotation and
                // scale.
                if (TrooperState != TrEnemyState.Die)
                    trooperBase.Draw(spriteBatch);

                
                // The frame is the direction index shifted by 18 modulo 24: index 12 (facing 0)
                // draws frame 6, and index 0 draws frame 18.
                int offsetIndex = (index + 18) % 24;
                spriteBatch.Draw(Animation.Texture, drawPos, FrameBounds(offsetIndex), Color, Rotation, Animation.Origin, Scale, SpriteEffects.None, 0f);
                
                if (TrooperState != TrEnemyState.Die)
                    spriteBatch.Draw(bodyAnim.Animation.Texture, drawPos, bodyAnim.FrameBounds(offsetIndex), Color, Rotation, Animation.Origin, Scale, SpriteEffects.None, 0f);
            }
            
        }

        public override void DrawToRenderList(List<RenderUnit> toRender)
        {
            if (Visible && this.ContainCheckScreen())
            { 
                Vector2 drawPos = Position;

                if (IsOffsetting)
                    drawPos = Position + Sprite2D.Offset;

                int offsetIndex = (index + 18) % 24;

                // Uses the same layer order as Draw, but the base always uses frame 0, and the
                // body uses bodyAnim's own origin, rotation, scale and colour.
                if (TrooperState != TrEnemyState.Die)
                    toRender.Add(new RenderUnit(trooperBase.Animation.Texture, drawPos,
                        trooperBase.FrameBounds(0), trooperBase.Animation.Origin, trooperBase.Rotation,
                        trooperBase.Scale, trooperBase.Color, true));

                toRender.Add(new RenderUnit(Animation.Texture, drawPos, 
                FrameBounds(offsetIndex), Animation.Origin, Rotation, Scale, Color,true));
                if (TrooperState != TrEnemyState.Die)
                    toRender.Add(new RenderUnit(bodyAnim.Animation.Texture, drawPos,
                        bodyAnim.FrameBounds(offsetIndex), bodyAnim.Animation.Origin, bodyAnim.Rotation, bodyAnim.Scale, bodyAnim.Color,true));
            }
        }
        /// <summary>
        /// trooper Damage on collision with player bullet
        /// </summary>
        /// <param name="amount"></param>
        public void TakeDamage(int amount, int type)
        {
            // Any hit moves the trooper to GetHurt unless it is already there. The state is saved
            // only when not already alerted (RotToTarget or Shoot), so the snapshot to return to
            // stays the pre-alert patrol state.
            this.Health -= amount;
            if (TrooperState != TrEnemyState.GetHurt)
            {

                if (TrooperState != TrEnemyState.RotToTarget && TrooperState != TrEnemyState.Shoot)
                    SaveCurrentState();
                TrooperState = TrEnemyState.GetHurt;
            }

            // A killing hit overrides GetHurt with Die. It picks a fall angle within about ±1.57
            // of the current facing (rand.Next(314)/100 gives 0..3.13), plays frames 0..29 once
            // and informs the born point.
            if (Health <= 0)
            {
                TrooperState = TrEnemyState.Die;
                float diffRot = rand.Next(314) / 100f;
                nextSpriteRotation = MathHelper.WrapAngle(spriteRotation + diffRot - 1.57f);
                StartAnim(0, 29, 0, AnimPlayMode.OnceAndEnd);
                GameSounds.Play_TrooperDie();
                // Hits of type 10 kill without adding to KilledTrooper or to the profile's points.
                if (type != 10)
                {
                    KilledTrooper++;
                    Profile.AddPoints(5);
                }
                
                if (BornPoint != null)
                    BornPoint.DeadTrooper(this);
            }
        }

        public void RemoveTrooper()
        {
        }

        /// <summary>
        /// Snapshot of state, speed, direction, facing and leg frame range, taken before an
        /// interruption.
        /// </summary>
        public void SaveCurrentState()
        {
            prevTrooperState = TrooperState;
            prevSpeed = Speed;
            prevDirection = Direction;
            prevSpriteRotation = spriteRotation;
            prevPlayMode = PlayMode;
            prevStartFrame = this.StartFrame;
            prevEndFrame = this.EndFrame;
            prevCurrentFrame = this.CurrentFrame;
        }

        /// <summary>
        /// Restores everything saved except spriteRotation, so callers first turn back to
        /// prevSpriteRotation with RotateTrooper. bodyAnim is left as it is.
        /// </summary>
        public void LoadLastState()
        {
            TrooperState = prevTrooperState;
            Speed = prevSpeed;
            Direction = prevDirection;
            PlayMode = prevPlayMode;
            StartFrame = prevStartFrame;
            EndFrame = prevEndFrame;
            CurrentFrame = prevCurrentFrame;            
        }
        #endregion

        /// <summary>
        /// Starts a walk from pos1 straight to pos2, outside MovePoints. With mIndex at -1, the
        /// arrival step advances to 0, so the trooper then heads for MovePoints[0] and its loop.
        /// </summary>
        public void SetBeginMove(Vector2 pos1, Vector2 pos2)
        {
            Position = pos1;
            this.origPos = pos1;
            this.mIndex = -1;
            this.TargetPoint = pos2;
            this.Direction = MakeLocalDir(Position, pos2);
            spriteRotation = MathHelper.WrapAngle((float)Math.Atan2(Direction.Y, Direction.X));            
            Vector2 len = this.TargetPoint - this.origPos;
            this.steps = (int)((len.Length()) / Config.Trooper_Normal_Speed);
        }

        /// <summary>
        /// Builds a private obstacle list covering the whole route: the segment from Position to
        /// MovePoints[0], then each consecutive pair, including the wrap from the last point back
        /// to the first. It needs at least one move point.
        /// </summary>
        private void CreateSelfPhysic()
        {
            selfPhysics = new List<PhysicObject>();
            GetPhysicsInBound(this.Position, this.MovePoints[0]);
            for (int i = 0; i < this.MovePoints.Count; i++)
            {
                int idx2 = (i + 1) % this.MovePoints.Count;
                GetPhysicsInBound(this.MovePoints[i], this.MovePoints[idx2]);
            }
        }

        /// <summary>
        /// Takes the bounding box of the two points, widened by the search radius on every side,
        /// and adds each PhysicsAbleH object in it that is not yet listed, so overlapping boxes add
        /// no duplicates. E.g. (0,0) and (100,50) with radius 200 give the box (-200,-200) to
        /// (300,250).
        /// </summary>
        private void GetPhysicsInBound(Vector2 point1, Vector2 point2)
        {            
            float minx = (float)Math.Min(point1.X, point2.X);
            float miny = (float)Math.Min(point1.Y, point2.Y);
            float maxx = (float)Math.Max(point1.X, point2.X);
            float maxy = (float)Math.Max(point1.Y, point2.Y);
            Vector2 pt1 = new Vector2(minx - Config.Trooper_Search_Radius[ScreenOptions.Difficulty], miny - Config.Trooper_Search_Radius[ScreenOptions.Difficulty]);
            Vector2 pt2 = new Vector2(maxx + Config.Trooper_Search_Radius[ScreenOptions.Difficulty], maxy + Config.Trooper_Search_Radius[ScreenOptions.Difficulty]);
            List<PhysicObject> tmpList = PhysicObject.GetPhysicsInBox_NormL(pt1, pt2, PhysicObject.PhysicsAbleH);
            for(int i = 0 ; i < tmpList.Count;i++)
                if(!selfPhysics.Contains(tmpList[i]))
                    selfPhysics.Add(tmpList[i]);
        }
    }
}
