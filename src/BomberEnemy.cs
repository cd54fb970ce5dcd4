/*
 * Drives an enemy that walks a looping route of path points, turns toward the player when the
 * player is close and on screen, throws grenades, raises a timed shield when hit and fades out
 * after dying. Each Update advances three sprite animations and turns the heading spriteRot into
 * one of 24 sectors. It then runs the StateHandle state machine and sets the damage frame of the
 * base sprite from Health. The sector picks the drawn frame in DrawToRenderList and the grenade's
 * launch offset in the Shoot state. TakeDamage snapshots the current state through SaveBomberState
 * before switching to GetHurt, and RestoreBomberState returns to it when the hurt animation ends.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace DalneTix
{
    class BomberEnemy : Sprite2D
    {
        public static List<BomberEnemy> BomberEnemies = new List<BomberEnemy>();
        /// <summary>
        /// Counts deaths; TakeDamage adds one each time a hit brings Health to zero or below.
        /// </summary>
        public static int KilledBomber;
        public int Type;
        public Vector2 OrigPoint;
        public TrEnemyState BomberState;
        Player targetPlayer;
        /// <summary>
        /// bodyAnim is drawn after this sprite and swaps between the strike and hurt sheets;
        /// bomberBase is drawn before it with a frame chosen from Health; bomberShield is drawn
        /// only while IsShieldOn.
        /// </summary>
        Sprite2D bodyAnim;
        Sprite2D bomberBase;
        Vector2[] rotBomber;
        int rotIndex = 0;
        float aimingRot;
        int searchRad;
        bool foundPlayer;
        PhysicObject shieldPhysic;
        Sprite2D bomberShield;
        Vector2[] shieldPoints;
        int healthDiv;
        List<Vector2> movePoints;
        List<Vector2> shdPoints;
        public bool AbleTargeting;
        /// <summary>
        /// posOrig, posNext, steps and stepCounter describe the current leg: Walk interpolates from
        /// posOrig to posNext over steps frames.
        /// </summary>
        Vector2 posOrig;
        Vector2 posNext;
        float spriteRot;
        float nextSpriteRot;
        bool startHurtAnim;
        int stepCounter;
        int steps;
        int pointIndex;
        bool isGrenade;
        TrEnemyState lastBomberState;
        /// <summary>
        /// Snapshot taken by SaveBomberState: the B fields hold bodyAnim's playback, the M fields
        /// this sprite's.
        /// </summary>
        int lastB_CurrentFrame;
        int lastB_StartFrame;
        int lastB_EndFrame;
        int lastM_CurrentFrame;
        int lastM_StartFrame;
        int lastM_EndFrame;
        AnimPlayMode lastB_AnimMode;
        AnimPlayMode lastM_AnimMode;
        Random rand;
        /// <summary>
        /// delayCounter4 counts frames after the death animation stops; delayCounter5 then drives
        /// the fade.
        /// </summary>
        int delayCounter4;
        int delayCounter5;
        int shieldCounter;
        public bool IsShieldOn;
        public Vector2 FirstPoint;

        public BomberEnemy(int typ, Vector2 origP, Vector2 firstP, int sRad, Player playr, List<Vector2> mPoints, Vector2 pthOffset, Color color)
            : base(Config.BomberGenWalkAnims_6x4, Config.Bomber_Anim_Layer, origP, Vector2.Zero, 0f, Config.Bomber_Normal_Speed, Config.Bomber_Health[ScreenOptions.Difficulty], color, AnimPlayMode.Loop)
        {
            Type = typ;
            OrigPoint = origP;
            FirstPoint = firstP;
            searchRad = sRad;
            targetPlayer = playr;
            AbleTargeting = true;
            rand = new Random();
            // Grenade launch offsets in pixels from the frame's top-left, one per 15-degree heading
            // sector as built in Update; the grenade leaves at Position plus this minus the origin.
            rotBomber = new Vector2[]
            {
                new Vector2(4,28),
                new Vector2(6,21),
                new Vector2(10,15),
                new Vector2(15,10),
                new Vector2(21,6),
                new Vector2(28,4),
                new Vector2(36,4),
                new Vector2(43,6),
                new Vector2(49,10),
                new Vector2(54,15),
                new Vector2(58,21),
                new Vector2(60,28),
                new Vector2(60,36),
                new Vector2(58,43),
                new Vector2(54,49),
                new Vector2(49,54),
                new Vector2(43,58),
                new Vector2(36,60),
                new Vector2(28,60),
                new Vector2(21,58),
                new Vector2(15,54),
                new Vector2(10,49),
                new Vector2(6,43),
                new Vector2(4,36),
            };

            CenterOffset = Config.Bomber_Center_Offset;
            // The base tint starts at 192 in every channel, which the death fade counts down from.
            bomberBase = new Sprite2D(Config.BomberBase_anim, 0, origP, Vector2.Zero, 0f, 0f, Health, new Color(192, 192, 192, 192));
            // UpdateAble is cleared here, and Update sets the base frame from Health through
            // StopAnim instead.
            bomberBase.UpdateAble = false;
            bomberBase.StopAnim(0);
            bodyAnim = new Sprite2D(Config.BomberGenStrikeAnims_6x4, 0, origP, Vector2.Zero, 0f, 0f, Health, color);
            bodyAnim.StopAnim(0);
            bomberShield = new Sprite2D(Config.BomberShield_anim, 0, origP, Vector2.Zero, 0f, 0f, Health, color, AnimPlayMode.Loop);

            // The shield body is an octagon round the shield frame's centre, parked off the level
            // until a hit raises the shield.
            shdPoints = new List<Vector2>();
            for (int i = 0; i < 8; i++)
                shdPoints.Add(bomberShield.Animation.Origin + new Vector2((float)Math.Cos(i * MathHelper.PiOver4), (float)Math.Sin(i * MathHelper.PiOver4)) * Config.Bomber_Body_Radius);
            shieldPhysic = new PhysicObject(Config.Transparent_1x1, 0, shdPoints, new Vector2(-1000, -1000), false, false, Color.White);

            movePoints = new List<Vector2>();
            // Copies the route with pthOffset added to each point; the caller's list is left as it
            // is.
            for (int i = 0; i < mPoints.Count; i++)
                movePoints.Add(mPoints[i] + pthOffset);

            // Walks to the first path point, then on along the path from Stand.
            posOrig = Position;
            // Needs at least one route point, since index 0 is read here.
            posNext = movePoints[0];
            Vector2 dirVect = posNext - posOrig;
            // Leg length in frames: 100 pixels at speed 2 gives 50 steps, and a leg shorter than
            // one speed unit still gets 1, so Walk never divides by zero.
            steps = (int)(dirVect.Length() / Config.Bomber_Normal_Speed);
            if (steps == 0) steps = 1;
            spriteRot = MathHelper.WrapAngle((float)Math.Atan2(dirVect.Y, dirVect.X));
            BomberState = TrEnemyState.Walk;

            // Health points per base-sprite frame, as the knifer's.
            healthDiv = Config.Bomber_Health[ScreenOptions.Difficulty] / Config.BomberBase_anim.NumTiles;
            BomberEnemies.Add(this);
        }

        public override void Update(GameTime gameTime)
        {
            AnimationUpdate(gameTime);
            bodyAnim.AnimationUpdate(gameTime);
            bomberShield.AnimationUpdate(gameTime);

            // Buckets the heading into 24 steps of 15 degrees (0.2618 rad); WrapAngle keeps
            // spriteRot in [-pi, pi], so the +12 shift maps it to 0..23, e.g. -pi gives 0 and 0
            // gives 12. Exactly +pi is the same heading as -pi and wraps to 0.
            rotIndex = ((int)Math.Floor(spriteRot / 0.261799388f) + 12) % 24;
            // Stored before StateHandle moves the bomber, so it holds the previous frame's
            // position.
            LastPosition = Position;

            StateHandle();

            bodyAnim.Position = Position;
            bomberBase.Position = Position;

            // bAf is the health band, capped at NumTiles-1 with 0 raised to 1, and turned round so
            // the base frame rises as health falls: with 10 frames and healthDiv 30, Health 300
            // shows frame 1 and Health 45 shows frame 9.
            int bAf = Health / healthDiv;
            if (bAf >= bomberBase.Animation.NumTiles)
                bAf = bomberBase.Animation.NumTiles - 1;
            if (bAf == 0) 
                bAf = 1;
            bomberBase.StopAnim(bomberBase.Animation.NumTiles - bAf);

            // The shield lasts Bomber_Shield_Delay updates from when it went up; its body is then
            // parked back at (-1000, -1000), and CompPosBound follows each move of shieldPhysic.
            if (IsShieldOn)
                if (++shieldCounter > Config.Bomber_Shield_Delay)
                {
                    shieldCounter = 0;
                    IsShieldOn = false;
                    shieldPhysic.Position = new Vector2(-1000, -1000);
                    shieldPhysic.CompPosBound();
                }
        }

        private void StateHandle()
        {
            // Runs first so foundPlayer and aimingRot are current for every state below.
            SearchPlayer();
            switch (BomberState)
            {
                case TrEnemyState.Walk:
                    if (foundPlayer)
                        BomberState = TrEnemyState.RotToTarget;
                    else
                    {
                        bodyAnim.Animation = Config.BomberGenStrikeAnims_6x4;
                        bodyAnim.StopAnim(0);
                        // stepCounter runs from 0 to steps, so a leg takes steps+1 frames and the
                        // last one lands exactly on posNext, e.g. 51 frames for 50 steps.
                        float stepAmo = stepCounter / (float)steps;
                        Position = Vector2.Lerp(posOrig, posNext, stepAmo);
                        if (++stepCounter > steps)
                            BomberState = TrEnemyState.Stand;
                    }
                    break;

                case TrEnemyState.Stand:
                    StopAnim(CurrentFrame);
                    bodyAnim.Animation = Config.BomberGenStrikeAnims_6x4;
                    bodyAnim.StopAnim(0);
                    // Advances cyclically: with three points the index goes 0, 1, 2, 0; the
                    // constructor's first leg has already used point 0.
                    pointIndex = ++pointIndex % movePoints.Count;
                    posOrig = posNext;
                    // rand.Next(10) gives 0..9, so each axis is shifted by -20 to -11 pixels from
                    // the route point.
                    int randX = rand.Next(10) - 20;
                    int randY = rand.Next(10) - 20;
                    posNext = movePoints[pointIndex] + new Vector2(randX, randY);
                    Vector2 disV = posNext - posOrig;
                    steps = (int)(disV.Length() / Config.Bomber_Normal_Speed);
                    if (steps == 0) steps = 1;
                    nextSpriteRot = MathHelper.WrapAngle((float)(Math.Atan2(disV.Y, disV.X)));
                    // Reset only here, so a leg interrupted by targeting keeps its stepCounter and
                    // Walk resumes at the same point.
                    stepCounter = 0;
                    BomberState = TrEnemyState.RotToNextPoint;
                    break;

                case TrEnemyState.RotToNextPoint:
                    if (foundPlayer)
                        BomberState = TrEnemyState.RotToTarget;
                    else
                    {
                        bodyAnim.Animation = Config.BomberGenStrikeAnims_6x4;
                        bodyAnim.StopAnim(0);
                        // Turns 0.0785 rad (4.5 degrees) per frame toward the next leg, and
                        // restarts the looping walk animation from its current frame only once
                        // facing it.
                        if (RotateBomber(ref spriteRot, nextSpriteRot, 0.0785398185f))
                        {
                            StartAnim(0, (Animation.NumTiles - 1), CurrentFrame, AnimPlayMode.Loop);
                            BomberState = TrEnemyState.Walk;
                        }
                    }
                    break;

                case TrEnemyState.RotToTarget:
                    bodyAnim.Animation = Config.BomberGenStrikeAnims_6x4;
                    bodyAnim.StopAnim(0);
                    StopAnim(CurrentFrame);
                    if (foundPlayer)
                    {
                        // Turns 0.1309 rad (7.5 degrees) per frame toward aimingRot, which
                        // SearchPlayer refreshes each frame, and starts the throw only once
                        // aligned.
                        if (RotateBomber(ref spriteRot, aimingRot, 0.130899698f))
                        {
                            BomberState = TrEnemyState.Shoot;
                            bodyAnim.StartAnim(0, Config.BomberGenStrikeAnims_6x4.NumTiles - 1, 0, AnimPlayMode.OnceAndStart);
                            // Cleared so the coming throw releases exactly one grenade.
                            isGrenade = false;
                        }
                    }
                    else BomberState = TrEnemyState.RotToNextPoint;
                    break;

                case TrEnemyState.Shoot:
                    bodyAnim.Animation = Config.BomberGenStrikeAnims_6x4;
                    StopAnim(CurrentFrame);
                    // The grenade leaves on body frame 7; isGrenade stops a second grenade if that
                    // frame lasts more than one update.
                    if (!isGrenade && (bodyAnim.CurrentFrame == 7))
                    {
                        // Aimed at the player's position at release; Grenade keeps that point as
                        // its target.
                        new Grenade(Config.Grenade_anim, targetPlayer, Config.Grenade_anim_layer,
                                    Position + rotBomber[rotIndex] - Animation.Origin,
                                    targetPlayer.Position, 0,
                                    Config.Grenade_Speed, 1,
                                    Color.White, AnimPlayMode.OnceAndEnd);
                        GameSounds.Play_ThrowGrenade();
                        isGrenade = true;
                    }

                    // PlayMode reaching StopAt is taken as the end of the throw; RotToTarget then
                    // re-aims and, if the player is still found, throws again.
                    if (bodyAnim.PlayMode == AnimPlayMode.StopAt)
                        BomberState = TrEnemyState.RotToTarget;
                    break;

                case TrEnemyState.GetHurt:
                    bodyAnim.Animation = Config.BomberGenGetHurtAnims_6x4;
                    StopAnim(CurrentFrame);
                    if (startHurtAnim == false)
                    {
                        // Plays hurt frames 0 to 7 once; startHurtAnim keeps the animation from
                        // restarting on later updates of the same hurt.
                        bodyAnim.StartAnim(0, 7, 0, AnimPlayMode.OnceAndStart);
                        startHurtAnim = true;
                        GameSounds.Play_TrooperGetHurt();
                    }
                    if (bodyAnim.PlayMode == AnimPlayMode.StopAt)
                    {
                        startHurtAnim = false;
                        RestoreBomberState();
                    }
                    break;

                case TrEnemyState.Die:
                    // Keeps turning 0.0873 rad (5 degrees) per frame toward the random angle
                    // TakeDamage chose.
                    RotateBomber(ref spriteRot, nextSpriteRot, 0.0872664675f);
                    if ((PlayMode == AnimPlayMode.StopAt) && (++delayCounter4 > Config.Trooper_Wait_After_Die))
                    {
                        int alphaAmo = 255;
                        byte chnA;
                        byte chnB;

                        delayCounter5++;

                        // Over n fade frames alpha is 255-2n and the base is 192-1.5n; at n = 126,
                        // the frame that sets Dead, both reach 3, so neither byte cast goes below
                        // zero.
                        chnA = (byte)(alphaAmo - delayCounter5 * 2);
                        chnB = (byte)(192 - delayCounter5 * 1.5f);

                        Color = new Color(chnA, chnA, chnA, chnA);
                        bomberBase.Color = new Color(chnB, chnB, chnB, chnB);

                        if (delayCounter5 > 125)
                        {
                            Dead = true;
                            BomberEnemies.Remove(this);
                        }
                    }
                    break;
            }
        }

        private void SearchPlayer()
        {
            foundPlayer = false;
            // Only a living, controlled player and a bomber on screen count; aimingRot is then
            // updated even outside the search radius.
            if ((targetPlayer.BodyMode != PlayerBodyMode.Die) && 
                 targetPlayer.IsControllPlayer && 
                 ContainCheckScreen())
            {
                Vector2 srcVect = (targetPlayer.Position - Position);
                aimingRot = MathHelper.WrapAngle((float)(Math.Atan2(srcVect.Y, srcVect.X)));
                if (AbleTargeting && (srcVect.Length() < Config.Bomber_Search_Radius))
                    foundPlayer = true;
            }
        }

        /// <summary>
        /// Steps fromRot toward toRot by rotAmount the shorter way round, since the wrapped
        /// difference picks the sign, and snaps to toRot once within 0.1309 rad; it returns true
        /// only when aligned. From 0 to 1.0 at 0.0785, the first 12 calls step and return false and
        /// the 13th snaps.
        /// </summary>
        private bool RotateBomber(ref float fromRot, float toRot, float rotAmount)
        {
            if (fromRot != toRot)
            {
                float qt = MathHelper.WrapAngle(fromRot - toRot);
                if (Math.Abs(qt) > 0.130899698f)
                {
                    if (qt < 0)
                        fromRot += rotAmount;
                    else fromRot -= rotAmount;
                    fromRot = MathHelper.WrapAngle(fromRot);
                    return false;
                }
                else fromRot = toRot;
            }
            return true;
        }

        public void SaveBomberState()
        {
            // Skipped while already hurt, so a second hit during the hurt animation keeps the
            // snapshot from before the first.
            if (BomberState != TrEnemyState.GetHurt)
            {
                lastBomberState = BomberState;
                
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

        public void RestoreBomberState()
        {
            BomberState = lastBomberState;

            bodyAnim.Animation = Config.BomberGenStrikeAnims_6x4;

            CurrentFrame = lastM_CurrentFrame;
            StartFrame = lastM_StartFrame;
            EndFrame = lastM_EndFrame;
            PlayMode = lastM_AnimMode;

            // A throw is never resumed midway: the body is reset to frame 0 and the bomber
            // re-aims, which starts a fresh throw with isGrenade cleared.
            if (BomberState == TrEnemyState.Shoot)
            {
                bodyAnim.StopAnim(0);
                BomberState = TrEnemyState.RotToTarget;
            }
            else
            {
                bodyAnim.CurrentFrame = lastB_CurrentFrame;
                bodyAnim.StartFrame = lastB_StartFrame;
                bodyAnim.EndFrame = lastB_EndFrame;
                bodyAnim.PlayMode = lastB_AnimMode;
            }
        }

        public void TakeDamage(int amount, int dType, Vector2 moveVect)
        {
            Health -= amount;
            // Must run before BomberState becomes GetHurt, since SaveBomberState skips the
            // snapshot while hurt.
            SaveBomberState();
            BomberState = TrEnemyState.GetHurt;

            // Further hits while the shield is up neither restart it nor reset shieldCounter, so
            // it still drops Bomber_Shield_Delay updates after the first hit.
            if (!IsShieldOn)
            {
                IsShieldOn = true;
                bomberShield.StartAnim(0, (bomberShield.Animation.NumTiles - 1), 0, AnimPlayMode.Loop);
                bomberShield.SetFrameRate(40);
            }

            if (Health <= 0)
            {
                BomberState = TrEnemyState.Die;
                // f is 0 to 3.13, so the death spin target lies within about a quarter turn either
                // side of the current heading.
                float f = (rand.Next(314) / 100f);
                nextSpriteRot = MathHelper.WrapAngle(spriteRot + f - 1.57f);
                Animation = Config.BomberGenDieAnims_6x4;
                StartAnim(0, 29, 0, AnimPlayMode.OnceAndEnd);
                GameSounds.Play_TrooperDie();
                KilledBomber++;
                Profile.AddPoints(100);
                PhysicObject.PhysicsOverS.Remove(shieldPhysic);
                PhysicObject.Physics.Remove(shieldPhysic);
            }
        }

        public override void DrawToRenderList(List<RenderUnit> toRender)
        {
            if (Visible && ContainCheckScreen())
            {
                Vector2 drawPoint = Position;
                if (IsOffsetting)
                    drawPoint += Sprite2D.Offset;
                // Turns the heading sector into a sheet frame by shifting it a quarter turn:
                // rotIndex 6 (heading -pi/2, up the screen) gives frame 0, and rotIndex 12
                // (heading 0) gives frame 6.
                int bAngle = (rotIndex + 18) % 24;
                if (BomberState != TrEnemyState.Die)
                {
                    if (IsShieldOn)
                    {
                        // The shield body is moved here, during drawing, to follow the bomber
                        // while the shield is up.
                        shieldPhysic.Position = Position + Config.Bomber_Shield_Offset - bomberShield.Animation.Origin; 
                        shieldPhysic.CompPosBound();
                        toRender.Add(new RenderUnit(bomberShield.Animation.Texture, drawPoint + Config.Bomber_Shield_Offset, bomberShield.FrameBounds(0), bomberShield.Animation.Origin, bomberShield.Rotation, bomberShield.Scale, bomberShield.Color, true));
                    }
                    toRender.Add(new RenderUnit(bomberBase.Animation.Texture, drawPoint, bomberBase.FrameBounds(0), bomberBase.Animation.Origin, bomberBase.Rotation, bomberBase.Scale, bomberBase.Color, true));

                }
                // Once dead, only this sprite, playing the death sheet, is drawn.
                toRender.Add(new RenderUnit(Animation.Texture, drawPoint, FrameBounds(bAngle), Animation.Origin, Rotation, Scale, Color, true));

                if (BomberState != TrEnemyState.Die)
                    toRender.Add(new RenderUnit(bodyAnim.Animation.Texture, drawPoint, bodyAnim.FrameBounds(bAngle), bodyAnim.Animation.Origin, bodyAnim.Rotation, bodyAnim.Scale, bodyAnim.Color, true));
            }
        }

        /// <summary>
        /// Drops the shield body from both physics lists and the sprite from SpriteAll; removal
        /// from BomberEnemies happens in the Die state.
        /// </summary>
        public void RemoveBomber()
        {
            PhysicObject.PhysicsOverS.Remove(shieldPhysic);
            PhysicObject.Physics.Remove(shieldPhysic);

            SpriteAll.Remove(this);
        }
    }
}
