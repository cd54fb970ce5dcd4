/*
 * Pickups and mines that react to where the players are on each frame. PowerUp_Grenade and GameKey
 * use the same contact test in Update: a circle overlap between the sprite's BaseRadius and each
 * living player's MainRadius. On contact they remove themselves from DrawPowerUps, set Dead and
 * play the pickup sound. Mine keeps every live instance in the static Mines list and fades in
 * after a start delay. After that, each frame it either explodes when a non-prone player or an
 * enemy comes close, or counts up a disarm for a prone player facing it. BlowUpMine spreads
 * distance-scaled damage to enemies, players and InfundirectAttack triggers, and so feeds
 * Trigger.MakeDamage.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace DalneTix
{
    /// <summary>
    /// A grenade pickup that adds grenadeAmount to the Grenade slot of a player's BombNum array,
    /// capped at Config.Grenade_Max_amount.
    /// </summary>
    class PowerUp_Grenade : Sprite2D
    {
        /// <summary>
        /// Grenades added by one pickup; it may exceed the room left, since Update clamps after
        /// adding.
        /// </summary>
        private int grenadeAmount;
        public PowerUp_Grenade(Animation2D animation, int layer, Vector2 position, Vector2 direction, float rotation, float speed, int health, Color color, int amount) :
            base(animation, layer, position, direction, rotation, speed, health, color)
        {
            grenadeAmount = amount;
            this.PlayMode = AnimPlayMode.Loop;
            
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Players are tried in list order, and the first one who can take grenades gets the
            // pickup; the break stops a second player from also collecting it on the same frame.
            foreach (Player myplayer in Player.Players)
            {
                if (myplayer.BodyMode != PlayerBodyMode.Die)
                {
                    // Distance is measured between the two Position values with no CenterOffset,
                    // so contact means the centres are closer than the sum of the two radii.
                    Vector2 temp = Position - myplayer.Position;
                    if (temp.Length() < BaseRadius + myplayer.MainRadius)
                    {
                        // A player already at the cap does not use up the pickup; it stays in the
                        // world and the loop moves on to the next player.
                        if(myplayer.PlayerWeapon.BombNum[(int)Config.BombType.Grenade] < Config.Grenade_Max_amount)
                        {
                            myplayer.PlayerWeapon.BombNum[(int)Config.BombType.Grenade] += grenadeAmount;

                            // The clamp runs after the addition. With a cap of 5, a count of 4 and
                            // grenadeAmount 3, the sum 7 is cut back to 5, so part of a pickup can
                            // be lost.
                            if(myplayer.PlayerWeapon.BombNum[(int)Config.BombType.Grenade] > Config.Grenade_Max_amount)
                                myplayer.PlayerWeapon.BombNum[(int)Config.BombType.Grenade] = Config.Grenade_Max_amount;

                            DrawPowerUps.Remove(this);
                            this.Dead = true;

                            GameSounds.Play_PowerUp();
                            break;
                        }
                        
                    }
                }
            }
        }
    }

    //-------------------------------------------------------------
    class GameKey : Sprite2D
    {
        /// <summary>
        /// The value pushed onto HUD.HUDitems on pickup. Trigger.CheckCollect compares HUD items
        /// with a trigger's State, so this number decides which CollectableItem or Bomber triggers
        /// the key satisfies.
        /// </summary>
        public int Amount;

        public GameKey(Animation2D animation, int layer, Vector2 position, Vector2 direction, float rotation, float speed, int health, Color color, int amount) :
            base(animation, layer, position, direction, rotation, speed, health, color)
        {
            Amount = amount;
            this.PlayMode = AnimPlayMode.Loop;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Unlike the grenade pickup there is no cap, so the first living player in contact
            // always takes the key.
            foreach (Player myplayer in Player.Players)
            {
                if (myplayer.BodyMode != PlayerBodyMode.Die)
                {
                    Vector2 temp = Position - myplayer.Position;
                    if (temp.Length() < BaseRadius + myplayer.MainRadius)
                    {
                        // Inserting at index 0 and setting HUDPointer to 0 puts the new key first
                        // in the HUD list and moves the pointer to it. Nothing checks for an
                        // existing entry, so equal values can pile up.
                        HUD.HUDitems.Insert(0, Amount);
                        HUD.HUDPointer = 0;
                        // Each key pickup is worth a flat 20 points.
                        Profile.AddPoints(20);

                        DrawPowerUps.Remove(this);
                        this.Dead = true;

                        GameSounds.Play_PowerUp();
                        break;
                    }
                }
            }
        }
    }

    //-------------------------------------------------------------------------------
    class Mine : Sprite2D
    {       
        /// <summary>
        /// Each constructed mine is added here, and it is removed when it explodes or is disarmed,
        /// so the list holds the mines still in play.
        /// </summary>
        public static List<Mine> Mines = new List<Mine>();
        /// <summary>
        /// Index into Config.Mine_Start_Delay that picks how many frames the mine stays hidden
        /// after creation; it must be a valid index into that array.
        /// </summary>
        public int DelayIndex = 0;

        /// <summary>
        /// Progress sprite shown over the mine during a disarm; it is null until the current
        /// attempt passes its first interval, and it goes back to null on any reset.
        /// </summary>
        private Sprite2D disArmBar1;
        /// <summary>
        /// Shared so only one mine at a time shows disarm progress. Of the players near a mine,
        /// only the one disarming it clears it, when he stops.
        /// </summary>
        public static Mine DisArmingMine = null;

        /// <summary>
        /// Gives the explosion and blood sprites their random rotations.
        /// </summary>
        private Random rand = new Random();
        /// <summary>
        /// counter1 counts frames toward the start delay; counter drives the fade-in once the delay
        /// has passed.
        /// </summary>
        private int counter, counter1;
        /// <summary>
        /// True while the mine is being planted; during that time it only fades in and can neither
        /// explode nor be disarmed.
        /// </summary>
        private bool plantMine = true;

        /// <summary>
        /// counterDisArm1 counts frames of a valid disarm up to Mine_DisArm_Interval1, then
        /// counterDisArm2 counts on to Mine_DisArm_Interval2. Both return to zero when the disarm
        /// breaks off.
        /// </summary>
        private int counterDisArm1, counterDisArm2;
        // The player whose disarm the counters hold; another player does not reset them.
        private Player disArmer;
        
        /// <summary>
        /// Registers the mine in Mines, takes it off DrawBackSprites and hides it, so nothing shows
        /// until Update ends the planting delay.
        /// </summary>
        public Mine(Animation2D animation, int layer, Vector2 position, Vector2 direction, float rotation, float speed, int health, Color color, AnimPlayMode mode) :
            base(animation, layer, position, direction, rotation, speed, health, color, mode)
        {
            Mines.Add(this);

            DrawBackSprites.Remove(this);
            this.Visible = false;
            counter1 = 0;
        }

        /// <summary>
        /// plantMine selects one of two phases: planting, then the armed checks. isAlive records
        /// whether a player set the mine off or finished disarming it, so the enemy checks are
        /// skipped afterwards.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            bool isAlive = true;
            base.Update(gameTime);

            if (plantMine)
            {
                counter1++;

                // The delay must be exceeded, not just reached: with a delay of 60 the mine first
                // shows on the 61st frame.
                if (counter1 > Config.Mine_Start_Delay[DelayIndex])
                {
                    this.Visible = true;

                    byte shade;
                    counter++;
                    // Shade drops by one per frame and goes into both colour and alpha: 254 on the
                    // first visible frame and 95 when counter reaches 160.
                    shade = (byte)(255 - counter);
                    this.Color = new Color(shade, shade, shade, shade);

                    // 256 - 96 is 160, so the fade lasts 160 frames and ends at shade 95. The
                    // colour is not set again, so the armed mine keeps that dim shade.
                    if (counter == (256 - 96))
                    {
                        counter = 0;
                        plantMine = false;
                    }
                }
            }
            else
            {
                float dist;

                //check to the terrorists
                for (int i = 0; i < Player.Players.Count; i++)
                {
                    if (Player.Players[i].BodyMode != PlayerBodyMode.Die)
                    {
                        // The vector runs from the player's centre (Position plus CenterOffset) to
                        // the mine. Its length drives both range tests, and its direction drives
                        // the facing test.
                        Vector2 tmpdist = Position - (Player.Players[i].Position + Player.Players[i].CenterOffset);
                        dist = tmpdist.Length();

                        // Any living non-prone player closer than Mine_Begin_Range minus 2 sets
                        // the mine off. A prone player that close does not, and ends up in the
                        // reset branch at the bottom.
                        if (dist < Config.Mine_Begin_Range - 2 && Player.Players[i].MainMode != MainPlayerMode.Prone)
                        {
                            //BlowUpMine
                            BlowUpMine();
                            isAlive = false;
                            break;
                        }
                        else if (Player.Players[i].MainMode == MainPlayerMode.Prone && Player.Players[i].BodyMode == PlayerBodyMode.Stand
                            && dist >= Config.Mine_Begin_Range - 2 && dist <= Config.Mine_DisArm_Range)
                        {

                            // tmpdist points from the player to the mine, so this is that
                            // direction's angle turned by a quarter turn. faceDiff, wrapped into
                            // -Pi..Pi, is how far the player's Rotation is from it.
                            float mineRot = (float)(Math.Atan2(tmpdist.Y, tmpdist.X)) + MathHelper.PiOver2;
                            float faceDiff = MathHelper.WrapAngle(Player.Players[i].Rotation - mineRot);

                            // PiOver2 / 3 is Pi/6, so the player must face within 30 degrees
                            // either side, and no other mine may hold DisArmingMine.
                            if (faceDiff > -MathHelper.PiOver2 / 3 && faceDiff < MathHelper.PiOver2 /3 && 
                                (DisArmingMine == null || DisArmingMine == this))
                            {
                                DisArmingMine = this;
                                disArmer = Player.Players[i];
                                                             
                                // A disarm needs Interval1 + Interval2 + 1 frames of holding the
                                // pose. With 30 and 60, counterDisArm2 first exceeds 60 on frame
                                // 91. The bar appears on the first frame past Interval1.
                                ++counterDisArm1;
                                if (counterDisArm1 > Config.Mine_DisArm_Interval1)
                                {
                                    ++counterDisArm2;

                                    if (disArmBar1 == null)
                                    {
                                        // Made once per attempt, at the mine's position, and drawn
                                        // through DrawSpriteOver.
                                        disArmBar1 = new Sprite2D(Config.Mine_DisArmBar1_anim, Config.Grenade_anim_layer, Position, Vector2.Zero, 0, 0, 1, Color.Red);
                                        DrawSpriteOver.Add(disArmBar1);
                                    }

                                    if(counterDisArm2 > Config.Mine_DisArm_Interval2)
                                    {
                                        // A finished disarm gives the player one anti-tank mine
                                        // unless the player already holds Config.Mine_Max_amount.
                                        // The mine is taken away either way.
                                        if (Player.Players[i].PlayerWeapon.BombNum[(int)Config.BombType.AntiTank] < Config.Mine_Max_amount)
                                            Player.Players[i].PlayerWeapon.BombNum[(int)Config.BombType.AntiTank]++;

                                        // Disarming does not go through BlowUpMine, so it deals no
                                        // damage. It does its own bookkeeping instead: Dead,
                                        // removing the bar, releasing DisArmingMine and leaving
                                        // Mines.
                                        Dead = true;

                                        disArmBar1.StartAnim(0, 0, 0, AnimPlayMode.OnceAndKill);
                                        DrawSpriteOver.Remove(disArmBar1);
                                        disArmBar1 = null;

                                        DisArmingMine = null;
                                        Mines.Remove(this);

                                        isAlive = false;
                                        break;
                                    }
                                }

                                
                            }
                            else if (disArmer == null || disArmer == Player.Players[i])
                            {
                                // Reached when a prone, standing player in the disarm ring faces
                                // away, or when another mine holds DisArmingMine. Progress
                                // restarts from zero and the bar is killed.
                                DisArmingMine = null;

                                counterDisArm1 = 0;
                                counterDisArm2 = 0;

                                if (disArmBar1 != null)
                                {
                                    disArmBar1.StartAnim(0, 0, 0, AnimPlayMode.OnceAndKill);
                                    DrawSpriteOver.Remove(disArmBar1);
                                    disArmBar1 = null;
                                }
                            }
                        }
                        else if (disArmer == null || disArmer == Player.Players[i])
                        {
                            // Reached by every other living player: non-prone players between the
                            // two ranges, prone players whose BodyMode is not Stand, prone players
                            // closer than Mine_Begin_Range minus 2, and anyone beyond
                            // Mine_DisArm_Range.
                            DisArmingMine = null;
                            
                            counterDisArm1 = 0;
                            counterDisArm2 = 0;

                            if (disArmBar1 != null)
                            {
                                disArmBar1.StartAnim(0, 0, 0, AnimPlayMode.OnceAndKill);
                                DrawSpriteOver.Remove(disArmBar1);
                                disArmBar1 = null;
                            }
                        }
                    }
                }

                // Enemies are tested only if no player set the mine off or finished disarming it
                // on this frame.
                if (isAlive)
                {
                    //check to the enemies
                    for (int i = 0; i < TrooperEnemy.TrooperEnemies.Count; i++)
                    {
                        // Enemies use their plain Position and the full Mine_Begin_Range, with no
                        // minus 2 and no prone exception. Only troopers and knifers are tested
                        // here; bombers are hurt by the blast but cannot set it off.
                        Vector2 tmpdist = Position - TrooperEnemy.TrooperEnemies[i].Position;
                        dist = tmpdist.Length();

                        if (dist < Config.Mine_Begin_Range)
                        {
                            //BlowUpMine
                            BlowUpMine();
                            isAlive = false;
                            break;
                           
                        }
                    }

                    // The isAlive test in the loop condition skips the knifers once a trooper has
                    // already blown the mine.
                    for (int i = 0; isAlive && i < KniferEnemy.KniferEnemies.Count; i++)
                    {
                        Vector2 tmpdist = Position - KniferEnemy.KniferEnemies[i].Position;
                        dist = tmpdist.Length();

                        if (dist < Config.Mine_Begin_Range)
                        {
                            //BlowUpMine
                            BlowUpMine();
                            break;
                           
                        }
                    }
                }
                
            }
        }
        // end update

        //-------------------------------------------------
        public void BlowUpMine()
        {
            // The explosion sprite gets a random rotation between 0 and 2 Pi and kills itself
            // after one play.
            Sprite2D newExplosion = new Sprite2D(Config.Grenade_Explode_anim, Config.Grenade_Explode_anim_layer, Position, Vector2.Zero, (float)rand.NextDouble() * MathHelper.Pi * 2, 0, 1, Color.White, AnimPlayMode.OnceAndKill);
            DrawSpriteFront.Add(newExplosion);

            GameSounds.Play_ExplodeBomb(); // explode sound

            // A disarm in progress ends with the mine, and its bar goes too.
            if (disArmBar1 != null)
            {
                disArmBar1.StartAnim(0, 0, 0, AnimPlayMode.OnceAndKill);
                DrawSpriteOver.Remove(disArmBar1);
                disArmBar1 = null;
            }
            if (DisArmingMine == this)
                DisArmingMine = null;

            //hurt enemies            
            for (int i = 0; i < TrooperEnemy.TrooperEnemies.Count; i++)
            {
                if (TrooperEnemy.TrooperEnemies[i].TrooperState != TrEnemyState.Die)
                {
                    Vector2 oldvector = Position - TrooperEnemy.TrooperEnemies[i].Position;
                    float dist = oldvector.Length();

                    if (TrooperEnemy.TrooperEnemies[i].TrooperState != TrEnemyState.Die && dist < Config.Mine_Damage_Range)
                    {
                        // Damage falls off linearly and is truncated. With Mine_Damage_Range 100
                        // and Mine_Damage_Amount 200, an enemy at distance 25 takes (1 - 0.25) *
                        // 200 = 150, and one at 100 or more is skipped.
                        int damage = (int)((1 - dist / Config.Mine_Damage_Range) * Config.Mine_Damage_Amount);
                        // Troopers take the hit with a second argument of 0. Knifers and bombers
                        // below get the explosive damage type and a push vector as well.
                        TrooperEnemy.TrooperEnemies[i].TakeDamage(damage, 0);
                        MakeBloods(TrooperEnemy.TrooperEnemies[i].Position, Config.Bullet_anim_layer);
                    }
                }
            }

            for (int i = 0; i < KniferEnemy.KniferEnemies.Count; i++)
            {
                if (KniferEnemy.KniferEnemies[i].KniferState != TrEnemyState.Die)
                {
                    Vector2 oldvector = Position - KniferEnemy.KniferEnemies[i].Position;
                    float dist = oldvector.Length();

                    if (KniferEnemy.KniferEnemies[i].KniferState != TrEnemyState.Die && dist < Config.Mine_Damage_Range)
                    {
                        int damage = (int)((1 - dist / Config.Mine_Damage_Range) * Config.Mine_Damage_Amount);

                        // oldvector runs from the enemy to the mine; once normalised and scaled by
                        // 3, it is passed with the hit as a vector of length 3.
                        oldvector.Normalize();                       

                        KniferEnemy.KniferEnemies[i].TakeDamage(damage, (int)Config.EnemyDamageType.Expolsive, oldvector * 3);
                        MakeBloods(KniferEnemy.KniferEnemies[i].Position, Config.Bullet_anim_layer);
                    }
                }
            }

            for (int i = 0; i < BomberEnemy.BomberEnemies.Count; i++)
            {
                if (BomberEnemy.BomberEnemies[i].BomberState != TrEnemyState.Die)
                {
                    Vector2 oldvector = Position - BomberEnemy.BomberEnemies[i].Position;
                    float dist = oldvector.Length();

                    if (BomberEnemy.BomberEnemies[i].BomberState != TrEnemyState.Die && dist < Config.Mine_Damage_Range)
                    {
                        int damage = (int)((1 - dist / Config.Mine_Damage_Range) * Config.Mine_Damage_Amount);

                        oldvector.Normalize();
                       
                        BomberEnemy.BomberEnemies[i].TakeDamage(damage, (int)Config.EnemyDamageType.Expolsive, oldvector * 3);                        
                        MakeBloods(BomberEnemy.BomberEnemies[i].Position, Config.Bullet_anim_layer);
                    }
                }
            }

            //hurt player
            for (int i = Player.Players.Count - 1; i >= 0; i--)
            {
                // Players are measured from their centre, as in Update, and their blood is drawn
                // two layers above the player layer.
                if (Player.Players[i].BodyMode != PlayerBodyMode.Die)
                {

                    Vector2 oldvector = Position - (Player.Players[i].Position +  Player.Players[i].CenterOffset);
                    float dist = oldvector.Length();


                    if (dist < Config.Mine_Damage_Range)
                    {
                        int damage = (int)((1 - dist / Config.Mine_Damage_Range) * Config.Mine_Damage_Amount);
                        Player.Players[i].TakeDamage(damage);

                        MakeBloods(Player.Players[i].Position, Config.Player_anim_layer + 2);
                    }
                }
            }

            //check for hut
            for (int i = 0; i < Trigger.Triggers.Count; i++)
                if (Trigger.Triggers[i].TrigType == (int)Config.Trigger_Type.InfundirectAttack && Trigger.Triggers[i].IsContainPoint(this.Position))
                    Trigger.Triggers[i].MakeDamage(161);

            // Each InfundirectAttack trigger whose rectangle holds the mine has just lost a fixed
            // 161 of State through MakeDamage, and that trigger type fires once State reaches zero
            // or below. Dead and leaving Mines come last, after all damage is dealt.
            Dead = true;

            Mines.Remove(this);
        }
        //-------------------------------------------------
        private void MakeBloods(Vector2 bPos, int bLayer)
        {
            // Blood splash at the hit position on the given layer, with a random rotation. Its
            // OnceAndKill mode makes it play once and end itself.
            Sprite2D tmpblood = new Sprite2D(Config.Blood_Anim, bLayer, bPos, Vector2.Zero, (float)rand.NextDouble() * (float)Math.PI * 2, 0, 1, Color.White, AnimPlayMode.OnceAndKill);
            tmpblood.StartAnim(1, 8, 3, AnimPlayMode.OnceAndKill);
            DrawSpriteOver.Add(tmpblood);
        }

    }
}
