/*
 * A planted bomb owned by one player. It stays hidden until the delay chosen by DelayIndex runs
 * out, and meanwhile any living, standing player can disarm it by staying in a ring around it
 * while facing it. That player gains one bomb in BombNum[2] unless the stock is already at
 * Config.Mine_Max_amount. Its animation runs only while the owner is within activation range, and
 * a detonation request is carried out only in that range; otherwise the request is dropped.
 * Detonating spawns explosion and blood sprites and deals distance-scaled damage to players, three
 * enemy kinds and type 2 triggers. Both endings clear the owner weapon's TBomb, leave DrawPowerUps
 * and set Dead.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;


namespace DalneTix
{
    class TimeBomb:Sprite2D
    {
        /// <summary>
        /// The owner: its distance gates the animation and detonation, and its weapon's TBomb is
        /// cleared when this bomb ends.
        /// </summary>
        Player player;
        /// <summary>
        /// Red progress bar, created once the first disarm stage passes and killed on a reset, a
        /// finished disarm or an explosion.
        /// </summary>
        Sprite2D disArmBar;

        /// <summary>
        /// Counts updates of the start delay; it only grows while plantTimeBomb is true, because
        /// &amp;&amp; skips the increment otherwise.
        /// </summary>
        int counter1 = 0;
        int counterDisArm1 = 0;
        int counterDisArm2 = 0;
        // The player whose disarm the counters hold; another player does not reset them.
        Player disArmer;
                
        /// <summary>
        /// Index into Config.Mine_Start_Delay; an index outside it throws on the first Update.
        /// </summary>
        public int DelayIndex = 0;

        /// <summary>
        /// Set once the start delay has passed; nothing in this class reads it.
        /// </summary>
        public bool Armed = false;
        /// <summary>
        /// Read on each Update: it either ends in BlowUpBomb when the owner is in range, or is
        /// cleared when the owner is not.
        /// </summary>
        public bool StartDetonation = false;
        
        Random rand = new Random();
        /// <summary>
        /// Starts invisible but is already in DrawPowerUps, so only Visible decides when it shows.
        /// </summary>
        public TimeBomb(Animation2D animation, Player parent,Vector2 position, Color color,
                                  AnimPlayMode mode)
            : base(animation, Config.PowerUp_Ammo_anim_layer, position, Vector2.Zero, 0, 0,
		                           1, color, mode)
        {
            player = parent;
            Visible = false;
            counter1 = 0;

            DrawPowerUps.Add(this);
        }
        /// <summary>
        /// Five explosion sprites: one 32 units along each axis and one at the center.
        /// </summary>
        Vector2[] ExplodeOffsets = new Vector2[]{new Vector2(0,32),
                                                new Vector2(0,-32),
                                                new Vector2(32,0),
                                                new Vector2(-32,0),
                                                new Vector2(0,0)};
        bool plantTimeBomb = true;
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            // Distance from the owner's center, not from the owner's raw position.
            Vector2 distanceFromPlayer = Position - (player.Position + player.CenterOffset);
            float distance = distanceFromPlayer.Length();

            if (distance < Config.Remote_Bomb_Activate_Range)
                PlayMode = AnimPlayMode.Loop;
            else
            {
                PlayMode = AnimPlayMode.StopAt;
                CurrentFrame = 0;
            }

            if (StartDetonation)
            {
                if (distance < Config.Remote_Bomb_Activate_Range)
                    BlowUpBomb();
                else
                    StartDetonation = false;
            }
            else
            {
                // Example with a delay of 60: counter1 reaches 61 on the 61st update and the bomb
                // appears. The else branch runs on every update that does not arm it, so a disarm
                // can progress during the delay too.
                if ((plantTimeBomb) && (++counter1 > Config.Mine_Start_Delay[DelayIndex]))
                {
                    Visible = true;
                    plantTimeBomb = false;
                    Armed = true;

                }
                else
                {
                    // Both disarm counters are shared by all players. They count for the player
                    // standing in the ring and facing the mine, and only his leaving resets them,
                    // so the progress bar restarts.
                    for (int i = 0; i < Player.Players.Count; i++)
                    {
                        if (Player.Players[i].BodyMode == PlayerBodyMode.Die)
                            continue;
                        Vector2 distance2;
                        distance2 = Position - (Player.Players[i].Position + Player.Players[i].CenterOffset);
                        float distance3 = distance2.Length();
                        // The ring is Mine_Begin_Range - 2 to Mine_DisArm_Range, both ends
                        // inclusive, and the player must be standing.
                        if ((Player.Players[i].BodyMode == PlayerBodyMode.Stand) &&
                            (distance3 >= (Config.Mine_Begin_Range - 2)) && (distance3 <= Config.Mine_DisArm_Range))
                        {
                            // distance2 points from the player to the bomb, and adding PiOver2
                            // maps it to the Rotation convention. A bomb straight above the
                            // player, offset (0,-1), gives -PiOver2 + PiOver2 = 0.
                            float angle = (float)Math.Atan2(distance2.Y, distance2.X) + MathHelper.PiOver2;
                            float relativeAngle =  MathHelper.WrapAngle(Player.Players[i].Rotation - angle);

                            // Facing within 45 degrees either way, exclusive; for example,
                            // rotation 0.5 against angle 0 gives 0.5 < 0.785, which counts.
                            if (relativeAngle > -MathHelper.PiOver4 && relativeAngle < MathHelper.PiOver4)
                            {
                                // If two players face it at once, each adds one per update, and
                                // disArmer ends as the later one in the list.
                                counterDisArm1++;
                                disArmer = Player.Players[i];
                                // Example with Interval1 of 10 and Interval2 of 20: the bar
                                // appears on the 11th facing update and the disarm finishes on the
                                // 31st, since counterDisArm1 keeps growing after stage one.
                                if (counterDisArm1 > Config.Mine_DisArm_Interval1)
                                {
                                    counterDisArm2++;
                                    if (disArmBar == null)
                                    {
                                        disArmBar = new Sprite2D(Config.Mine_DisArmBar1_anim, Config.Grenade_anim_layer, Position, Vector2.Zero, 0, 0, 1,Color.Red);
                                        DrawSpriteOver.Add(disArmBar);
                                    }

                                    if (counterDisArm2 > Config.Mine_DisArm_Interval2)
                                    {
                                        // The reward goes to the disarming player, while the owner
                                        // loses the bomb reference. The break below stops later
                                        // players in the list from resetting the counters.
                                        if (Player.Players[i].PlayerWeapon.BombNum[2]<Config.Mine_Max_amount) Player.Players[i].PlayerWeapon.BombNum[2]++;
                                        player.PlayerWeapon.TBomb = null;
                                        Dead = true;
                                        DrawPowerUps.Remove(this);

                                        disArmBar.StartAnim(0, 0, 0, AnimPlayMode.OnceAndKill);
                                        DrawSpriteOver.Remove(disArmBar);
                                        disArmBar = null;
                                        break;
                                    }
                                }
                            }
                            else if (disArmer == null || disArmer == Player.Players[i])
                            {
                                // A reset happens only when no one has started yet or the
                                // disarming player is the one leaving. Since disArmer is never
                                // cleared, other players cannot restart the progress.
                                counterDisArm1 = 0;
                                counterDisArm2 = 0;
                                if (disArmBar != null)
                                {
                                    disArmBar.StartAnim(0, 0, 0, AnimPlayMode.OnceAndKill);
                                    DrawSpriteOver.Remove(disArmBar);
                                    disArmBar = null;
                                }
                            }
                        }
                        else if (disArmer == null || disArmer == Player.Players[i])
                        {
                            // Same reset as above, for a player who is out of the ring or not
                            // standing.
                            counterDisArm1 = 0;
                            counterDisArm2 = 0;
                            if (disArmBar != null)
                            {
                                disArmBar.StartAnim(0, 0, 0, AnimPlayMode.OnceAndKill);
                                DrawSpriteOver.Remove(disArmBar);
                                disArmBar = null;
                            }
                        }
                    }
                }
            }


        }
        /// <summary>
        /// Runs the full explosion in a single call, and the bomb ends with it.
        /// </summary>
        public void BlowUpBomb()
        {
            for(int i=0;i<ExplodeOffsets.Length;i++)
            {
                Sprite2D s=new Sprite2D(Config.Grenade_Explode_anim,Config.Grenade_Explode_anim_layer,
                    Position+ExplodeOffsets[i], Vector2.Zero, (float)rand.NextDouble() *
		                   MathHelper.TwoPi, 0,1,Color.White,AnimPlayMode.OnceAndKill);
                DrawSpriteFront.Add(s);
            }
            GameSounds.Play_ExplodeBomb();

            // A disarm in progress ends with the bomb, and its bar goes too.
            if (disArmBar != null)
            {
                disArmBar.StartAnim(0, 0, 0, AnimPlayMode.OnceAndKill);
                DrawSpriteOver.Remove(disArmBar);
                disArmBar = null;
            }

            // Damage falls off linearly and is truncated to int: at a quarter of the damage range
            // with amount 100, (1 - 0.25) * 100 = 75, and at or past the range nothing is dealt.
            for (int i = 0; i < Player.Players.Count; i++)
            {
                if (Player.Players[i].BodyMode == PlayerBodyMode.Die)
                    continue;
                Vector2 dis = Position - (Player.Players[i].Position + Player.Players[i].CenterOffset);
                float distance = dis.Length();
                if (distance < Config.Remote_Bomb_Damage_Range)
                {
                    int amount = (int)((1.0f - distance / Config.Remote_Bomb_Damage_Range) * Config.Remote_Bomb_Damage_Amount);
                    Player.Players[i].TakeDamage(amount);
                    // The blood sits two layers above the player layer.
                    MakeBloods(Player.Players[i].Position, Config.Player_anim_layer + 2);

                }
            }
            // Enemies are measured from their Position, without the center offset that players
            // use.
            for (int i = 0; i < TrooperEnemy.TrooperEnemies.Count; i++)
            {
                if (TrooperEnemy.TrooperEnemies[i].TrooperState == TrEnemyState.Die)
                    continue;
                Vector2 dis = Position - TrooperEnemy.TrooperEnemies[i].Position;
                // A coincident enemy gets a small nonzero offset, so the distance is never zero.
                if (dis == Vector2.Zero) dis = new Vector2(0.1f, 0.1f);

                float distance = dis.Length();
                if (distance < Config.Remote_Bomb_Damage_Range)
                {

                    int amount = (int)((1.0f - distance / Config.Remote_Bomb_Damage_Range) * Config.Remote_Bomb_Damage_Amount);
                    TrooperEnemy.TrooperEnemies[i].TakeDamage(amount, 0);
                    MakeBloods(TrooperEnemy.TrooperEnemies[i].Position, Config.Bullet_anim_layer);
                }
            }
            for (int i = 0; i < KniferEnemy.KniferEnemies.Count; i++)
            {
                if (KniferEnemy.KniferEnemies[i].KniferState == TrEnemyState.Die)
                    continue;
                Vector2 dis = Position - KniferEnemy.KniferEnemies[i].Position;
                // The nonzero offset keeps Normalize below from dividing by a zero length.
                if (dis == Vector2.Zero) dis = new Vector2(0.1f, 0.1f);

                float distance = dis.Length();
                if (distance < Config.Remote_Bomb_Damage_Range)
                {
                    int amount = (int)((1.0f - distance / Config.Remote_Bomb_Damage_Range) * Config.Remote_Bomb_Damage_Amount);
                    dis.Normalize();
                    // The vector passed points from the enemy toward the bomb, scaled to length 3.
                    KniferEnemy.KniferEnemies[i].TakeDamage(amount, 3, dis * 3f);
                    MakeBloods(KniferEnemy.KniferEnemies[i].Position, Config.Bullet_anim_layer);
                }
            }
            if (BomberEnemy.BomberEnemies.Count > 0)
            {
                // Going from the last index down keeps the loop correct even if an entry at or
                // after i leaves the list during the pass.
                for (int i = BomberEnemy.BomberEnemies.Count - 1; i >= 0; i--)
                {
                    Vector2 dis = Position - BomberEnemy.BomberEnemies[i].Position;
                    if (dis == Vector2.Zero) dis = new Vector2(0.1f, 0.1f);

                    float distance = dis.Length();
                    if ((BomberEnemy.BomberEnemies[i].BomberState != TrEnemyState.Die) &&
                         (distance < Config.Remote_Bomb_Damage_Range))
                    {
                        int amount = (int)((1.0f - distance / Config.Remote_Bomb_Damage_Range) * Config.Remote_Bomb_Damage_Amount);

                        dis.Normalize();
                        BomberEnemy.BomberEnemies[i].TakeDamage(amount, 3, Vector2.Zero);
                        MakeBloods(BomberEnemy.BomberEnemies[i].Position, Config.Bullet_anim_layer);
                    }
                }
            }
            // Type 2 triggers take damage only when the bomb's center lies inside them; the damage
            // range plays no part here.
            for (int i = 0; i < Trigger.Triggers.Count; i++)
                if (Trigger.Triggers[i].TrigType == 2)
                {
                    if (Trigger.Triggers[i].IsContainPoint(Position))
                        Trigger.Triggers[i].MakeDamage(401);
                }

            player.PlayerWeapon.TBomb = null;
            DrawPowerUps.Remove(this);
            Dead = true;
        }
        /// <summary>
        /// Spawns one randomly rotated, self-removing blood sprite at bPos on the given layer and
        /// adds it to DrawSpriteOver.
        /// </summary>
        private void MakeBloods(Vector2 bPos, int bLayer)
        {
            Sprite2D blood = new Sprite2D(Config.Blood_Anim, bLayer,
                bPos, Vector2.Zero, (float)rand.NextDouble() * MathHelper.Pi * 2, 0,
                1, Color.White, AnimPlayMode.OnceAndKill);
            blood.StartAnim(1, 8, 3, AnimPlayMode.OnceAndKill);
            DrawSpriteOver.Add(blood);
        }
    }
}
