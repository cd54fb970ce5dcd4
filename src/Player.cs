/*
 * Drives one player character. Each frame, Update either moves the player from input or, when
 * IsControllPlayer is false, runs a scripted sequence: turn, walk, turn back. It then advances
 * both animations and derives a 24-way facing index from Rotation, which it passes to collision
 * and the weapon. PlayerState picks sheets and frame ranges from MainMode (walk or prone) and
 * BodyMode, using one-shot Start flags so each action animation begins once and returns to Stand
 * when it reports StopAt. TakeDamage feeds hurt and death into that machine, and the death path
 * ends in MoveToDefPosition, which glides the player back and revives it. The draw methods choose
 * the frame column from index, and SetScreenPosition clamps the shared static CameraOffset to the
 * level edges.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DalneTix
{
    /// <summary>
    /// The base sprite plays the walk, crawl and death sheets. BodyAnim overlays weapon actions
    /// only in Walk mode, while prone actions play on the base sprite itself.
    /// </summary>
    class Player : Sprite2D
    {   
        /// <summary>
        /// Upper-body overlay, drawn only in Walk mode and not while dying. It uses the same frame
        /// column as the base sprite, so both sheets are indexed the same way.
        /// </summary>
        public Sprite2D BodyAnim;
        /// <summary>
        /// Sprite under the player whose frame shows health; PlayerState stops it on a frame from 0
        /// to 19. Draw draws it even when Visible is false.
        /// </summary>
        private Sprite2D playerBase; 
        /// <summary>
        /// Added once to Sprite2D.DrawSpriteFront where the death animation ends, and removed when
        /// the glide back in MoveToDefPosition runs.
        /// </summary>
        private Sprite2D dieTitle;

        public float MainRadius;
        /// <summary>
        /// Rounded screen position written by SetScreenPosition and read by both draw methods.
        /// </summary>
        public Vector2 ScreenPos;  
        /// <summary>
        /// Every constructed Player is added here; nothing in this class removes entries.
        /// </summary>
        public static List<Player> Players = new List<Player>();
        /// <summary>
        /// Shared by all players. Each SetScreenPosition call overwrites it, so with several
        /// players the last call decides the camera.
        /// </summary>
        public static Vector2 CameraOffset = Vector2.Zero;
        public Vector2 TargetCross;

        public int IdleCounter;
        public int Plates;
        /// <summary>
        /// Movement direction relative to facing, in radians wrapped to [-π, π]; 0 means moving the
        /// way the player faces.
        /// </summary>
        public float AAngle;
        public Weapon PlayerWeapon;
        /// <summary>
        /// BodyMode is the action within MainMode; PlayerState sets it back to Stand when an action
        /// animation reports StopAt.
        /// </summary>
        public PlayerBodyMode BodyMode;
        public MainPlayerMode MainMode;
        /// <summary>
        /// PlayerState copies this back into MainMode on every call while a magazine change runs.
        /// </summary>
        public MainPlayerMode LastMainMode;
        
        public bool IsFireAble;
        /// <summary>
        /// Facing sector 0 to 23, set by Update on living frames only, so it stays frozen while
        /// dying.
        /// </summary>
        public int index;
        /// <summary>
        /// Copy of index taken at the moment of death.
        /// </summary>
        public int dieIndex;

        /// <summary>
        /// Gate for MoveToDefPosition; cleared here only when the glide back finishes.
        /// </summary>
        public bool StartMoveToDefPos;   
        /// <summary>
        /// OrigPosition and DiePosition are the end and start points of both scripted moves: the
        /// revive glide in MoveToDefPosition and the walk set up by MoveToEndPosition.
        /// </summary>
        public Vector2 OrigPosition;
        public Vector2 DiePosition;
        /// <summary>
        /// MoveCounter drives only MoveToDefPosition and is never reset in this class. MoveSteps is
        /// shared with the scripted walk in Update, which counts with stepCounter instead.
        /// </summary>
        public int MoveCounter;
        public int MoveSteps;
        /// <summary>
        /// While true, Update counts vibrCounter and turns the rumble off after 11 updates, and
        /// TakeDamage will not start it again.
        /// </summary>
        private bool isVibration;
        private int vibrCounter;
        /// <summary>
        /// Records that the last movement used the sideways sheet, so stopping freezes on that
        /// sheet rather than on the forward one.
        /// </summary>
        private bool sideWalk;

        /// <summary>
        /// One-shot latches: a flag is set, PlayerState starts the matching action animation once
        /// and then clears it. ShootStart works the other way round and stays true while a shot
        /// plays.
        /// </summary>
        public bool GetHurtStart = false;     
        public bool ProneStart = false; 
        public bool ChangeMagStart = false; 
        public bool ShootStart = false; 
        public bool GrenadeStart = false; 
        public bool BombStart = false; 

        /// <summary>
        /// Incremented on each death in TakeDamage.
        /// </summary>
        public int Lives;

        /// <summary>
        /// True lets Update move the player by Direction * Speed; false hands it to the scripted
        /// turn-walk-turn sequence.
        /// </summary>
        public bool IsControllPlayer = true;
        private int stepCounter;
        private int waitCounter;
        public int WaitAfterMove;
        /// <summary>
        /// endRotation is the heading being turned in the scripted sequence, which Update copies
        /// into Rotation. tmpRot is the heading toward the target point.
        /// </summary>
        private float startRotation;
        private float endRotation;
        private float tmpRot;

        /// <summary>
        /// Phase flags of the scripted sequence: turn toward the target, walk there, then turn back
        /// to 0 and wait before hiding.
        /// </summary>
        private bool isRotToEnd = true;
        private bool isMoveToEnd = true;

        /// <summary>
        /// The base sprite and the overlay are built before InitPlayer, because InitPlayer writes
        /// BodyAnim.Animation and would throw on a null BodyAnim.
        /// </summary>
        public Player(Animation2D animation, int layer, Vector2 position, Vector2 direction, float rotation,
            float speed, int health, Color color)
            : base(animation, layer, position, direction, rotation, speed, health, color, AnimPlayMode.Loop)
        {
            // An alpha of 192 draws the base sprite partly transparent.
            playerBase = new Sprite2D(Config.PlayerBase_anim, 0, position, direction, rotation, speed, health, new Color(255, 255, 255, 192));
            playerBase.UpdateAble = false;
            BodyAnim = new Sprite2D(Config.White_1x1, 0, position, direction, rotation, speed, health, color);
            BodyAnim.Visible = false;
            BodyAnim.StopAnim(0); 

            dieTitle = new Sprite2D(Config.Player_Die_Title, 0, Vector2.Zero, Vector2.Zero, 0, 0, health, color);

            CenterOffset = Config.Player_center_offset;
            BaseRadius = Config.Player_Base_Radius;
            MainRadius = Config.Player_Main_Radius;
            MainMode = MainPlayerMode.Walk;
            BodyMode = PlayerBodyMode.Stand;
            IdleCounter = 0;
            
            InitPlayer();
            Players.Add(this);
        }

        /// <summary>
        /// The order is movement, then animation, then index, then collision and weapon, so both of
        /// the last two see this frame's facing.
        /// </summary>
        public override void Update(GameTime gameTime)
        { 
            if (IsControllPlayer)
            {
                // Only a controlled player moves through Move; the scripted branch writes Position
                // directly.
                Move(Direction * Speed);
                MoveChildren();
            }
            else
            {
                // Forcing Walk and Stand keeps PlayerState on the walk sheet for the whole
                // sequence.
                MainMode = MainPlayerMode.Walk;
                BodyMode = PlayerBodyMode.Stand;
                if (isRotToEnd)
                {
                    // Phase 1 turns endRotation toward the target heading by a fixed step per
                    // frame.
                    if (RotatePlayer(ref endRotation, tmpRot, 0.058177643f))
                    {                      
                        isRotToEnd = false;
                        isMoveToEnd = true; 
                        // Move is not called in this branch, so Direction does not move the player
                        // here. A non-zero value keeps PlayerState from freezing the walk on its
                        // current frame.
                        Direction = new Vector2(1f, 0f);
                        // Loops the 24 walk frames starting from the current one, so the cycle
                        // does not jump.
                        StartAnim(0, 23, CurrentFrame, AnimPlayMode.Loop);
                    }
                }
                else
                {
                    if (isMoveToEnd)
                    {
                        // Phase 2 glides linearly. With MoveSteps 25, amount runs 0, 0.04 … 1.0
                        // over 26 frames, and the check below ends the phase when stepCounter
                        // reaches 26.
                        float amount = (float)stepCounter / MoveSteps;
                        Position = Vector2.Lerp(DiePosition, OrigPosition, amount);
                        // In this branch BodyAnim is moved by hand.
                        BodyAnim.Position = Position;
                        if (++stepCounter > MoveSteps)
                        {
                            isMoveToEnd = false;
                            // A zero Direction makes PlayerState freeze the walk on its current
                            // frame.
                            Direction = Vector2.Zero;      
                        }
                    }
                    else
                    {                      
                        // Phase 3 turns back to heading 0. The && skips the increment until the
                        // turn is done, so waitCounter counts only after it; after WaitAfterMove +
                        // 1 such frames the player is hidden.
                        if (RotatePlayer(ref endRotation, 0f, 0.058177643f) && ++waitCounter > WaitAfterMove)
                        { 
                            Visible = false;
                        }                      
                    } 
                }
            }
            
            AnimationUpdate(gameTime);
            BodyAnim.AnimationUpdate(gameTime);
            // While dying, index and the weapon's base rotation keep their values from the last
            // living frame.
            if (BodyMode != PlayerBodyMode.Die)
            {
                // In the scripted sequence the heading comes from endRotation.
                if (!IsControllPlayer) Rotation = endRotation;
                // Splits rotation into 15-degree sectors offset by 6. A rotation of 0 gives 6, and
                // -90 degrees gives 0; 270 degrees is the same heading, so it wraps to 0 as well.
                // The draw methods then turn this index into a frame column.
                index = ((int)Math.Floor((Rotation) / MathHelper.ToRadians(15)) + 6) % 24;
                PlayerWeapon.BaseRot = Rotation;
            }
            if (BodyMode != PlayerBodyMode.Die)
            {
                // IsFireAble is set true on each living frame before collision runs; whatever
                // PlayerCollision leaves in it holds until the next frame.
                IsFireAble = true;
                PhysicObject.PlayerCollision(this, index);
            }
            // The base sprite is reset to Position every frame. PlayerState's prone and death
            // shifts subtract from this value, so they do not build up as long as this runs
            // between PlayerState calls.
            playerBase.Position = Position;
            PlayerWeapon.Update(gameTime, index);
            // Counts from 1 on each update while rumbling; at 11 it stops the motors.
            if (isVibration && ++vibrCounter > 10)
            {
                isVibration = false;
                vibrCounter = 0;
                GamePad.SetVibration(Game1.ControllingPlayer, 0f, 0f);
            }
        }

        /// <summary>
        /// Chooses sheets, frame ranges and rates from MainMode and BodyMode, and moves action
        /// states on when their animations end. It leaves Rotation at 0, and the draw methods pass
        /// Rotation to the sprite batch. The textures are therefore never turned, and the heading
        /// shows only through the frame column chosen from index.
        /// </summary>
        public void PlayerState()
        { 
            CenterOffset = Config.Player_center_offset;
            // During a magazine change, mode and weapon are restored from the Last fields on every
            // call, so changes made to them elsewhere in the meantime are undone.
            if (BodyMode == PlayerBodyMode.ChangeMag)
            {
                MainMode = LastMainMode;
                PlayerWeapon.CurrentWeapon = PlayerWeapon.LastCurrentWeapon; 
            }
            switch (MainMode)
            {
                case MainPlayerMode.Walk:               
                    if (BodyMode != PlayerBodyMode.Die)
                    {
                        // Scramble exists only while prone; without this, leaving prone while
                        // crawling would keep it.
                        if (BodyMode == PlayerBodyMode.Scramble) BodyMode = PlayerBodyMode.Stand;
                        Animation = Config.WalkAnims_6x4;
                        PlayMode = AnimPlayMode.Loop;
                        SetFrameRate(40);
                        ProneStart = false;
                        // When standing still, StartFrame = EndFrame = CurrentFrame holds the walk
                        // pose where it stopped.
                        if (Direction == Vector2.Zero)
                        {
                            if (sideWalk)
                                Animation = Config.LeftWalkAnims_6x4;
                            StartFrame = CurrentFrame;
                            EndFrame = CurrentFrame;
                        }
                        else if (IsControllPlayer)
                        {
                            sideWalk = false;
                            StartFrame = 0;
                            EndFrame = 23;
                            // Heading 0 points up the screen. Example: with Rotation 0 and
                            // Direction (1,0), atan2 is 0 and AAngle is π/2, a step to the right;
                            // Direction (0,1) gives π, a step backward.
                            AAngle = MathHelper.WrapAngle((float)Math.Atan2(Direction.Y, Direction.X) - Rotation + MathHelper.PiOver2);
                            // Beyond ±135 degrees the player walks backward, so the walk cycle
                            // plays in reverse.
                            if (AAngle < -MathHelper.ToRadians(135) || AAngle > MathHelper.ToRadians(135))
                            {
                                StartFrame = 23;
                                EndFrame = 0;
                            }
                            // Between 45 and 135 degrees the sideways sheet plays reversed;
                            // between -135 and -45 it plays forward. Both use the faster rate of
                            // 55.
                            if (AAngle > MathHelper.ToRadians(45) && AAngle < MathHelper.ToRadians(135))
                            {
                                Animation = Config.LeftWalkAnims_6x4;
                                StartFrame = 23;
                                EndFrame = 0;
                                SetFrameRate(55);
                                sideWalk = true;
                            }
                            else if (AAngle < -MathHelper.ToRadians(45) && AAngle > -MathHelper.ToRadians(135))
                            {
                                Animation = Config.LeftWalkAnims_6x4;
                                SetFrameRate(55);
                                sideWalk = true;
                            }
                        }
                    }
                    // Upper-body actions in Walk mode, played on BodyAnim.
                    switch (BodyMode)
                    {
                        case PlayerBodyMode.Stand:
                            // Weapon codes 0, 1 and 2 select the Knife, Gun and Carb sheets; any
                            // other value leaves the previous sheet.
                            switch (PlayerWeapon.CurrentWeapon)
                            {
                                case 0:
                                    BodyAnim.Animation = Config.KnifeStrikeAnims_6x4;
                                    break;
                                case 1:
                                    BodyAnim.Animation = Config.GunShootAnims_6x4;
                                    break;
                                case 2:
                                    BodyAnim.Animation = Config.CarbShootAnims_6x4;
                                    break;
                            }
                            BodyAnim.StopAnim(0);
                            break;
                        case PlayerBodyMode.Shoot:
                            switch (PlayerWeapon.CurrentWeapon)
                            {
                                case 0:
                                    BodyAnim.Animation = Config.KnifeStrikeAnims_6x4;
                                    // FireFirst stays true for the whole knife strike and is
                                    // cleared when the strike ends.
                                    PlayerWeapon.FireFirst = true;
                                    break;
                                case 1:
                                    BodyAnim.Animation = Config.GunShootAnims_6x4;
                                    break;
                                case 2:
                                    BodyAnim.Animation = Config.CarbShootAnims_6x4;
                                    break;
                            }
                            BodyAnim.SetFrameRate(40);
                            // ShootStart lets a shot animation start once per shot, and only when
                            // the current magazine count is above 0. Knife strikes play 12 frames,
                            // other shots 6.
                            if (!ShootStart)
                            {
                                if (PlayerWeapon.MagCounter[PlayerWeapon.CurrentWeapon] > 0)
                                {
                                    if (PlayerWeapon.CurrentWeapon == 0)
                                    {
                                        BodyAnim.StartAnim(0, 11, 0, AnimPlayMode.OnceAndEnd);
                                        GameSounds.Play_KnifeWhip();
                                    }
                                    else BodyAnim.StartAnim(0, 5, 0, AnimPlayMode.OnceAndEnd);
                                    ShootStart = true;
                                }                               
                            }
                            // StopAt marks the end of the one-shot animation. The mode goes back
                            // to Stand, and a nonzero PreKnifeWeapon becomes current again and is
                            // cleared.
                            if (BodyAnim.PlayMode == AnimPlayMode.StopAt)
                            {
                                if (PlayerWeapon.CurrentWeapon == 0) PlayerWeapon.FireFirst = false;
                                BodyMode = PlayerBodyMode.Stand;
                                if (PlayerWeapon.PreKnifeWeapon != 0)
                                {
                                    PlayerWeapon.CurrentWeapon = PlayerWeapon.PreKnifeWeapon;
                                    PlayerWeapon.PreKnifeWeapon = 0;
                                }
                                PlayerWeapon.KnifeAttack = false;
                                ShootStart = false;
                            }
                            break;
                        case PlayerBodyMode.GetHurt:
                            switch (PlayerWeapon.CurrentWeapon)
                            {
                                case 0:
                                    BodyAnim.Animation = Config.KnifeGethurtAnims_6x4;
                                    break;
                                case 1:
                                    BodyAnim.Animation = Config.GunGetHurtAnims_6x4;
                                    break;
                                case 2:
                                    BodyAnim.Animation = Config.CarbGetHurtAnims_6x4;
                                    break;
                            }
                            BodyAnim.SetFrameRate(60);
                            // Each TakeDamage sets GetHurtStart again, so every new hit restarts
                            // the 14-frame hurt animation from frame 0.
                            if (GetHurtStart)
                            {
                                BodyAnim.StartAnim(0, 13, 0, AnimPlayMode.OnceAndStart);
                                GetHurtStart = false;
                                GameSounds.Play_GetHurt();
                            }
                            if (BodyAnim.PlayMode == AnimPlayMode.StopAt)
                            {
                                BodyMode = PlayerBodyMode.Stand;
                                // With the knife out, CurrentWeapon becomes PreKnifeWeapon, which
                                // is not cleared here; a value of 0 keeps the knife.
                                if (PlayerWeapon.CurrentWeapon == 0) PlayerWeapon.CurrentWeapon = PlayerWeapon.PreKnifeWeapon;                               
                                // A hit cuts off a shot or strike, so the next one starts anew.
                                PlayerWeapon.KnifeAttack = false;
                                ShootStart = false;
                            }
                            break;
                        case PlayerBodyMode.ChangeMag:  
                            BodyAnim.SetFrameRate(40);
                            // With the knife no change sheet is set, so the previous sheet stays.
                            if (PlayerWeapon.CurrentWeapon == 1)
                                BodyAnim.Animation = Config.GunMagChAnims_6x4;
                            else if (PlayerWeapon.CurrentWeapon == 2)
                                BodyAnim.Animation = Config.CarbMagChAnims_6x4;
                            if (ChangeMagStart)
                            {
                                // The last frame is looked up per weapon in Config.MagChEndFrame.
                                BodyAnim.StartAnim(0, Config.MagChEndFrame[PlayerWeapon.CurrentWeapon], 0, AnimPlayMode.OnceAndStart);
                                ChangeMagStart = false;
                                GameSounds.Play_ChMag();
                            }
                            if (BodyAnim.PlayMode == AnimPlayMode.StopAt)
                            {
                                BodyMode = PlayerBodyMode.Stand;
                            }
                            break;
                        case PlayerBodyMode.Grenade:
                            BodyAnim.SetFrameRate(40);
                            BodyAnim.Animation = Config.GrenadeWalkAnims_6x4;
                            if (GrenadeStart)
                            {
                                BodyAnim.StartAnim(0, 11, 0, AnimPlayMode.OnceAndStart);
                                GrenadeStart = false;
                                GameSounds.Play_ThrowGrenade();
                            }
                            if (BodyAnim.PlayMode == AnimPlayMode.StopAt)
                            {
                                BodyMode = PlayerBodyMode.Stand;
                            }
                            break;
                        case PlayerBodyMode.Bomb:
                            BodyAnim.SetFrameRate(40);
                            BodyAnim.Animation = Config.BombPlantAnims_6x4;
                            if (BombStart)
                            {
                                // Unlike the grenade, this plays OnceAndEnd and no sound.
                                BodyAnim.StartAnim(0, 11, 0, AnimPlayMode.OnceAndEnd);
                                BombStart = false;
                            }
                            if (BodyAnim.PlayMode == AnimPlayMode.StopAt)
                            {
                                BodyMode = PlayerBodyMode.Stand;                                
                            }
                            break;
                        // Death puts DieAnims on the whole-body sprite, and Speed 0 makes Move a
                        // no-op.
                        case PlayerBodyMode.Die:
                            Animation = Config.DieAnims_6x4;
                            SetFrameRate(40);
                            Speed = 0f;
                            // The shift is relative to the position Update last set; a second
                            // PlayerState call without an Update in between would shift it twice.
                            playerBase.Position -= Config.Player_prone_center_offset;
                            CenterOffset = Config.Player_prone_center_offset;
                            if (PlayMode == AnimPlayMode.StopAt)
                            {
                                // Contains keeps the title from being added again on each frame
                                // after the death animation stops.
                                if (!Sprite2D.DrawSpriteFront.Contains(dieTitle))
                                {
                                    dieTitle.Position = Position;
                                    Sprite2D.DrawSpriteFront.Add(dieTitle);
                                }
                                // Called every frame once dead, but it does nothing until
                                // StartMoveToDefPos is set.
                                MoveToDefPosition();

                            }
                            break;
                        case PlayerBodyMode.Idle:
                            break;
                    };
                    break;
                // Prone plays every action on the base sprite itself; BodyAnim is not drawn in
                // this mode.
                case MainPlayerMode.Prone:
                    SetFrameRate(40);
                    playerBase.Position -= Config.Player_prone_center_offset;
                    CenterOffset = Config.Player_prone_center_offset;
                    // Moving turns Stand into Scramble and stopping turns it back; other action
                    // modes stay until they finish.
                    if (Direction != Vector2.Zero && BodyMode == PlayerBodyMode.Stand)
                        BodyMode = PlayerBodyMode.Scramble;
                    else
                    if (Direction == Vector2.Zero && BodyMode == PlayerBodyMode.Scramble)
                        BodyMode = PlayerBodyMode.Stand;
                    switch (BodyMode)
                    {
                        case PlayerBodyMode.Scramble:
                            Animation = Config.ScrambleAnims_6x4;
                            PlayMode = AnimPlayMode.Loop;
                            SetFrameRate(30);
                            StartFrame = 0;
                            EndFrame = 35;
                            // Uses the same relative angle as Walk; beyond ±90 degrees the
                            // 36-frame crawl plays in reverse.
                            AAngle = MathHelper.WrapAngle((float)Math.Atan2(Direction.Y, Direction.X) - Rotation + MathHelper.PiOver2);
                            if (AAngle < -MathHelper.ToRadians(90) || AAngle > MathHelper.ToRadians(90))
                            {
                                StartFrame = 35;
                                EndFrame = 0;
                            }
                            break;
                        // The prone rest pose is frame 0 of the weapon's prone strike or magazine
                        // sheet.
                        case PlayerBodyMode.Stand:
                            switch (PlayerWeapon.CurrentWeapon)
                            {
                                case 0:
                                    Animation = Config.KnifePrStrikeAnims_6x4;
                                    break;
                                case 1:
                                    Animation = Config.GunPrChMagAnims_6x4;
                                    break;
                                case 2:
                                    Animation = Config.CarbPrChMagAnims_6x4;
                                    break;
                            }
                            StopAnim(0);
                            break;
                        case PlayerBodyMode.Shoot:
                            switch (PlayerWeapon.CurrentWeapon)
                            {
                                case 0:
                                    Animation = Config.KnifePrStrikeAnims_6x4;
                                    PlayerWeapon.FireFirst = true; 
                                    BodyAnim.SetFrameRate(40); 
                                    if (!ShootStart)
                                    {
                                        StartAnim(0, 11, 0, AnimPlayMode.OnceAndEnd);
                                        GameSounds.Play_KnifeWhip();
                                        ShootStart = true;
                                    }
                                    if (PlayMode == AnimPlayMode.StopAt)
                                    {
                                        PlayerWeapon.FireFirst = false; 
                                        BodyMode = PlayerBodyMode.Stand;
                                        StopAnim(0);
                                        if (PlayerWeapon.PreKnifeWeapon != 0)
                                        {
                                            PlayerWeapon.CurrentWeapon = PlayerWeapon.PreKnifeWeapon;
                                            PlayerWeapon.PreKnifeWeapon = 0;
                                        }
                                        PlayerWeapon.KnifeAttack = false;
                                        ShootStart = false;
                                    }
                                    break;
                                // Prone firearm shots play no body animation: the pose is held and
                                // the mode goes straight back to Stand.
                                case 1:
                                    Animation = Config.GunPrChMagAnims_6x4;
                                    StopAnim(0); 
                                    BodyMode = PlayerBodyMode.Stand;
                                    break;
                                case 2:
                                    Animation = Config.CarbPrChMagAnims_6x4;
                                    StopAnim(0);
                                    BodyMode = PlayerBodyMode.Stand;
                                    break;
                            }
                            break;
                        case PlayerBodyMode.ChangeMag:
                            if (PlayerWeapon.CurrentWeapon == 1)
                                Animation = Config.GunPrChMagAnims_6x4;
                            else if (PlayerWeapon.CurrentWeapon == 2)
                                Animation = Config.CarbPrChMagAnims_6x4;
                            if (ChangeMagStart)
                            {
                                // The end frame comes from the prone table Config.PrMagChEndFrame.
                                StartAnim(0, Config.PrMagChEndFrame[PlayerWeapon.CurrentWeapon], 0, AnimPlayMode.OnceAndStart);
                                ChangeMagStart = false;
                                GameSounds.Play_ChMag();
                            }
                            if (PlayMode == AnimPlayMode.StopAt)
                            {
                                StopAnim(0);
                                // ProneStart is set whenever a prone action finishes and is
                                // cleared on each Walk-mode call.
                                ProneStart = true;
                                BodyMode = PlayerBodyMode.Stand;
                            }
                            break;
                        case PlayerBodyMode.Grenade:                           
                            Animation = Config.GrenadeProneAnims_6x4;
                            if (GrenadeStart)
                            {
                                StartAnim(0, 11, 0, AnimPlayMode.OnceAndStart);
                                GrenadeStart = false;
                            }
                            if (PlayMode == AnimPlayMode.StopAt)
                            {
                                // Restores the weapon's rest pose before Stand, since the grenade
                                // sheet is still loaded.
                                switch (PlayerWeapon.CurrentWeapon)
                                {
                                    case 0:
                                        Animation = Config.KnifePrStrikeAnims_6x4;
                                        break;
                                    case 1:
                                        Animation = Config.GunPrChMagAnims_6x4;
                                        break;
                                    case 2:
                                        Animation = Config.CarbPrChMagAnims_6x4;
                                        break;
                                }
                                StopAnim(0);
                                ProneStart = true;
                                BodyMode = PlayerBodyMode.Stand;
                            }
                            break;
                        case PlayerBodyMode.Bomb:
                            Animation = Config.BombPrPlantAnims_6x4;
                            SetFrameRate(40); 
                            if (BombStart)
                            {
                                StartAnim(0, 11, 0, AnimPlayMode.OnceAndStart);
                                BombStart = false;
                            }
                            if (PlayMode == AnimPlayMode.StopAt)
                            { 
                                switch (PlayerWeapon.CurrentWeapon)
                                {
                                    case 0:
                                        Animation = Config.KnifePrStrikeAnims_6x4;
                                        break;
                                    case 1:
                                        Animation = Config.GunPrChMagAnims_6x4;
                                        break;
                                    case 2:
                                        Animation = Config.CarbPrChMagAnims_6x4;
                                        break;
                                }
                                StopAnim(0);
                                ProneStart = true;
                                BodyMode = PlayerBodyMode.Stand;
                            }
                            break;
                        case PlayerBodyMode.GetHurt:
                            switch (PlayerWeapon.CurrentWeapon)
                            {
                                case 0:
                                    Animation = Config.KnifePrHurtAnims_6x4;
                                    break;
                                case 1:
                                    Animation = Config.GunPrHurtAnims_6x4;
                                    break;
                                case 2:
                                    Animation = Config.CarbPrHurtAnims_6x4;
                                    break;
                            }
                            SetFrameRate(60); 
                            if (GetHurtStart)
                            {
                                StartAnim(0, 13, 0, AnimPlayMode.OnceAndStart);
                                GetHurtStart = false;
                                GameSounds.Play_GetHurt();
                            }
                            if (PlayMode == AnimPlayMode.StopAt)
                            {
                                switch (PlayerWeapon.CurrentWeapon)
                                {
                                    case 0:
                                        Animation = Config.KnifePrStrikeAnims_6x4;
                                        break;
                                    case 1:
                                        Animation = Config.GunPrChMagAnims_6x4;
                                        break;
                                    case 2:
                                        Animation = Config.CarbPrChMagAnims_6x4;
                                        break;
                                } 
                                StopAnim(0);
                                ProneStart = true;
                                BodyMode = PlayerBodyMode.Stand;
                                PlayerWeapon.KnifeAttack = false;
                                ShootStart = false;
                            }
                            break;
                        // The prone shift above already applies here, so unlike the Walk death,
                        // playerBase is not shifted a second time.
                        case PlayerBodyMode.Die:
                            Animation = Config.DieAnims_6x4;
                            SetFrameRate(40);
                            Speed = 0f;
                            if (PlayMode == AnimPlayMode.StopAt)
                            {
                                if (!Sprite2D.DrawSpriteFront.Contains(dieTitle))
                                {
                                    dieTitle.Position = Position;
                                    Sprite2D.DrawSpriteFront.Add(dieTitle);
                                }
                                MoveToDefPosition();

                            }
                            break;
                    };
                    break;
            }
            // Maps health to base frames 0 to 19. Health 100 gives -1, clamped to 0; 50 gives 9; 3
            // gives 19, lowered to 18. Frame 19 is left for Health 0.
            int baseHealth = 19 - Health / 5;
            if (baseHealth < 0) baseHealth = 0;
            else if (baseHealth == 19 && Health > 0) baseHealth = 18;
            
            playerBase.StopAnim(baseHealth);
            Rotation = 0;
            BodyAnim.Rotation = 0;
            playerBase.Rotation = 0;
        }
        
        /// <summary>
        /// Scales damage by Config.Difficulty_Table for the current difficulty and truncates toward
        /// zero: 10 at a factor of 1.5 removes 15 health.
        /// </summary>
        public void TakeDamage(float amount)
        {
            // A player already dying takes no more damage, so one death is counted once.
            if (IsControllPlayer && BodyMode != PlayerBodyMode.Die)
            {
                // Rumbles only for controllIndex 1 and only if no rumble is running; Update turns
                // it off.
                if (Game1.controllIndex == 1 && !isVibration)
                {
                    GamePad.SetVibration(Game1.ControllingPlayer, 0f, 1f);
                    isVibration = true;
                }
                Health -= (int)(amount * Config.Difficulty_Table[ScreenOptions.Difficulty]);
                if (Health <= 0)
                {                
                    // Clamping to 0 puts the base sprite on its last frame.
                    Health = 0;
                    BodyMode = PlayerBodyMode.Die;
                    dieIndex = index;
                    // Plays 30 death frames once; PlayerState waits for StopAt before showing
                    // dieTitle.
                    StartAnim(0, 29, 0, AnimPlayMode.OnceAndEnd);
                    Lives++;
                    GameSounds.Play_Die();
                }
                else
                {
                    BodyMode = PlayerBodyMode.GetHurt;
                    if (!GetHurtStart) GetHurtStart = true; 
                }
            }
            
        }

        /// <summary>
        /// Eases from DiePosition to OrigPosition one step per call while StartMoveToDefPos is set.
        /// The caller sets MoveSteps and MoveCounter beforehand. With MoveSteps 4, amount runs 0,
        /// 0.25, 0.5, 0.75, 1, and the fifth call revives the player.
        /// </summary>
        public void MoveToDefPosition()
        {
            if (StartMoveToDefPos)
            {                
                // Runs on every call; List.Remove just returns false once the title is gone.
                Sprite2D.DrawSpriteFront.Remove(dieTitle);
                float amount = (float)MoveCounter / MoveSteps;
                Position = Vector2.SmoothStep(DiePosition, OrigPosition, amount);
                playerBase.Position = Position;
                if (++MoveCounter > MoveSteps)
                {
                    // Reviving restores visibility, modes, walk speed and full health, and clears
                    // the gate so the glide stops.
                    Visible = true;
                    BodyMode = PlayerBodyMode.Stand;
                    MainMode = MainPlayerMode.Walk;
                    Speed = Config.Player_Speed_Walk;
                    Direction = Vector2.Zero;
                    StartMoveToDefPos = false; 
                    Health = Config.Player_Health_Start;
                } 
            }
        }

        /// <summary>
        /// Prepares the scripted sequence Update runs when IsControllPlayer is false, reusing
        /// DiePosition as the start point. It does not change IsControllPlayer or the phase flags.
        /// </summary>
        public void MoveToEndPosition(Vector2 pos)
        {        
            OrigPosition = pos;
            DiePosition = Position;
            Vector2 vec = OrigPosition - Position;
            // The step count is the distance in walk-speed units, truncated: 100 units at speed 4
            // gives 25 steps. A distance shorter than one step gives 0, raised to 1 so Update
            // never divides by zero.
            MoveSteps = (int)(vec.Length() / Config.Player_Speed_Walk);
            if (MoveSteps == 0) MoveSteps = 1;
            stepCounter = 0;
            // Target heading in the same convention as Rotation, with 0 pointing up; a target
            // straight to the right gives atan2 0 plus π/2.
            tmpRot = MathHelper.WrapAngle((float)Math.Atan2(vec.Y, vec.X) + MathHelper.PiOver2);
            // The turn starts from the current heading.
            endRotation = Rotation; 
            Direction = Vector2.Zero;
            BodyMode = PlayerBodyMode.Stand;
            MainMode = MainPlayerMode.Walk;
        }

        /// <summary>
        /// Turns fromRot toward toRot by rotAmount per call, along the shorter way picked by
        /// wrapping the difference. From 170 to -170 degrees the difference wraps to -20, so it
        /// steps up through 180. Within 5 degrees it snaps and returns true. Any step under 10
        /// degrees, like Update's, cannot jump across that window, so a turn always ends.
        /// </summary>
        private bool RotatePlayer(ref float fromRot, float toRot, float rotAmount)
        {
            if (fromRot != toRot)
            {
                float diff = MathHelper.WrapAngle(fromRot - toRot);
                if (Math.Abs(diff) > MathHelper.ToRadians(5))
                {
                    if (diff < 0)
                        fromRot += rotAmount;
                    else
                        fromRot -= rotAmount;
                    fromRot = MathHelper.WrapAngle(fromRot);
                    return false;
                }
                else
                    fromRot = toRot;
            }
            return true;
        }

        /// <summary>
        /// The base sprite is drawn first, under the figure, even when the figure is hidden. The
        /// shadow always uses frame 0 of the current sheet.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            playerBase.Draw(spriteBatch);
            if (Visible)
            {
                if (Shadow != null)
                    spriteBatch.Draw(Shadow.Texture, ScreenPos + Config.Shadow_Offset,
                        FrameBounds(0), Config.Shadow_Color, Rotation, Animation.Origin, Scale,
                        SpriteEffects.None, 0f);
                // Uses an offset of 18 and wraps at 24, as DrawToRenderList does, to match the
                // 24 frame columns of the 6x4 sheets.
                int fb = (index + 18) % 24;
                spriteBatch.Draw(Animation.Texture, ScreenPos, FrameBounds(fb), Color, Rotation,
                      Animation.Origin, Scale, SpriteEffects.None, 0f);
                if (MainMode == MainPlayerMode.Walk && BodyMode != PlayerBodyMode.Die)
                    spriteBatch.Draw(BodyAnim.Animation.Texture, ScreenPos, BodyAnim.FrameBounds(fb), BodyAnim.Color, BodyAnim.Rotation,
                        BodyAnim.Animation.Origin, BodyAnim.Scale, SpriteEffects.None, 0f);
            }
        }

        /// <summary>
        /// Unlike Draw, this adds the base sprite only for a controlled player, so it disappears
        /// during the scripted sequence.
        /// </summary>
        public override void DrawToRenderList(List<RenderUnit> toRender)
        {
            if (IsControllPlayer)
                playerBase.DrawToRenderList(toRender);
            if (Visible)
            {
                // Uses an offset of 18 and wraps at 24, as Draw does.
                int fb = (index+18)%24;
                toRender.Add(new RenderUnit(Animation.Texture, ScreenPos, FrameBounds(fb), Animation.Origin, Rotation, Scale, Color, true));
                if (MainMode == MainPlayerMode.Walk && BodyMode != PlayerBodyMode.Die)
                    toRender.Add(new RenderUnit(BodyAnim.Animation.Texture, ScreenPos, BodyAnim.FrameBounds(fb), BodyAnim.Animation.Origin, BodyAnim.Rotation, BodyAnim.Scale, BodyAnim.Color, true));
            }
        }

        /// <summary>
        /// Resets the player for a fresh start and gives it a new Weapon with starting ammunition
        /// and bombs. Lives, MoveCounter and the Start flags keep their values.
        /// </summary>
        public void InitPlayer()
        {
            Animation = Config.White_1x1;
            BodyAnim.Animation = Config.White_1x1;
            Visible = true;
            IsControllPlayer = true;
            isMoveToEnd = true;
            isRotToEnd = true;
            waitCounter = 0;
            PlayerWeapon = new Weapon(this, 1);
            Health = Config.Player_Health_Start;
            Plates = 3;
            PlayerWeapon.BulletNum[1] = Config.Bullet_Start_Amount[1];
            PlayerWeapon.BulletNum[2] = Config.Bullet_Start_Amount[2];
            PlayerWeapon.BombNum[0] = Config.Grenade_Start_amount;
            PlayerWeapon.BombNum[1] = Config.Mine_Start_amount;
            PlayerWeapon.BombNum[2] = Config.Remote_Bomb_Start_amount;
            Position = Config.Player_Start_Position;
            // OrigPosition starts at the spawn point, the target MoveToDefPosition glides back to
            // unless something changes it.
            OrigPosition = Position;
            MainMode = MainPlayerMode.Walk;
            BodyMode = PlayerBodyMode.Stand;
            Speed = Config.Player_Speed_Walk;         
        }

        /// <summary>
        /// Keeps the player centered in the area inside the safe margins except near level edges,
        /// where the camera is pinned and the player moves on screen instead.
        /// </summary>
        public void SetScreenPosition()
        {
            // Visible area after removing the safe margin on both sides.
            int focusWidth = Config.PlayWindow_Width - 2 * Config.SafeAreaX;
            int focusHeight = Config.PlayWindow_Height - 2 * Config.SafeAreaY;
            // The centered camera is the default; the edge cases below override it per axis.
            CameraOffset = new Vector2(Position.X - focusWidth / 2, Position.Y - focusHeight / 2);
            
            #region X
            // Near the left edge the camera stays at 0 and the player is drawn at its world X.
            if (Position.X < focusWidth / 2)
            {
                ScreenPos.X = Position.X;
                CameraOffset.X = 0f;
            }
            else
                if (Position.X >= focusWidth / 2 && Position.X < Config.Level_Width - focusWidth / 2)
                    ScreenPos.X = focusWidth / 2;
                else
                {
                    // Near the right edge the camera is pinned at Level_Width - focusWidth. With
                    // focusWidth 1000 and Level_Width 3000: X 200 draws at 200, X 1500 at 500
                    // (camera 1000), and X 2800 at 800 (camera 2000).
                    ScreenPos.X = Position.X - Config.Level_Width + focusWidth;
                    CameraOffset.X = Config.Level_Width - focusWidth;
                }
            #endregion

            #region Y
            // The same three cases apply vertically with the level height.
            if (Position.Y < focusHeight / 2)
            {
                ScreenPos.Y = Position.Y;
                CameraOffset.Y = 0f;
            }
            else
                if (Position.Y >= focusHeight / 2 && Position.Y < Config.Level_Height - focusHeight / 2)
                    ScreenPos.Y = focusHeight / 2;
                else
                {
                    ScreenPos.Y = Position.Y - Config.Level_Height + focusHeight;
                    CameraOffset.Y = Config.Level_Height - focusHeight;
                }
            #endregion
            
            // Adds the safe margin and rounds to whole pixels.
            ScreenPos = new Vector2((float)Math.Round(ScreenPos.X + Config.SafeAreaX), (float)Math.Round(ScreenPos.Y + Config.SafeAreaY));
            // Offset is the shift from the rounded world position to the screen position.
            Offset.X = ScreenPos.X - (float)Math.Round(Position.X);
            Offset.Y = ScreenPos.Y - (float)Math.Round(Position.Y);
        }
        
    }
}
