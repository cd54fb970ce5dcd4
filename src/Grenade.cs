/*
 * A grenade that stays hidden for a delay after it is thrown, then flies in an arc to the target
 * point fixed at throw time and explodes there. Update counts the delay and sets up the flight on
 * the first visible frame. It then moves the grenade along a straight line lifted by a sine,
 * spinning it and swelling it toward mid-flight. Blast spawns the explosion and damages every
 * living trooper, knifer, bomber and player in range, with damage falling off by distance. It also
 * pushes some of them back, sets off mines and damages matching triggers.
 */
using Microsoft.Xna.Framework;
using System;

namespace DalneTix
{
    class Grenade : Sprite2D
    {
        Vector2 targetPos;
        Vector2 originalPos;
        int steps;
        int counter;
        int counter1;
        float xOffset;
        Vector2 originalScale;
        Player player;
        /// <summary>
        /// True until the first visible frame sets up the flight.
        /// </summary>
        bool IsGrenade = true;

        public Grenade(Animation2D animation, Player parent, int layer, Vector2 pos, Vector2 tPos, float rotation,
        float speed, int health, Color color, AnimPlayMode mode)
        : base(animation, layer, pos, Vector2.Zero, rotation, speed, health, color, mode)
        {
            player = parent;
            DrawSpriteOver.Add(this);
            targetPos = tPos;
            originalPos = Position;
        }

        public override void Update(GameTime gameTime)
        {
            counter1++;
            if (counter1 > Config.Grenade_Throw_Walk_Delay)
            {
                if(IsGrenade)
                {
                    IsGrenade = false;
                    // Flight setup: 200 pixels at speed 10 gives 20 steps (at least 1), and
                    // xOffset 50 is the arc's peak height, reached halfway where the sine is 1.
                    Vector2 fy = targetPos - Position;
                    steps = (int)(fy.Length() / Config.Grenade_Speed);
                    if (steps < 1) steps = 1;
                    xOffset = fy.Length() / 4f;
                    // counter starts at 1, so the first visible frame is already one step along.
                    counter = 1;
                    originalScale = Scale;
                }

                Visible = true;
                float amount = counter / (float)steps;
                // Subtracting the sine lifts the grenade up the screen; at amount 1 the lift is
                // zero and the grenade lands exactly on targetPos.
                Position = Vector2.Lerp(originalPos, targetPos, amount) - new Vector2(0, (float)Math.Sin(amount * Math.PI) * xOffset);
                // The added angle grows with counter, so the spin speeds up through the flight.
                Rotation += counter * (float)Math.PI / 12;
                
                float fx = (float)Math.Sin(amount * Math.PI) * 0.5f;
                // Scale rises by up to 0.5 at mid-flight and is back to the starting scale on
                // landing.
                Scale = originalScale + new Vector2(fx, fx);

                // counter == steps means amount is 1, so the blast happens at targetPos.
                if (counter == steps)
                {
                    Blast();
                    Dead = true;
                }

                counter++;
            }
            else Visible = false;
        }

        private void Blast()
        {
            Random rand = new Random();
            Sprite2D expFlame = new Sprite2D(Config.Grenade_Explode_anim, Config.Grenade_Explode_anim_layer,
                                            Position, Vector2.Zero, (float)(rand.NextDouble() * Math.PI * 2),
                                             0, 1, Color.White, AnimPlayMode.OnceAndKill);
            DrawSpriteFront.Add(expFlame);

            GameSounds.Play_ExplodeGrenade();

            if (TrooperEnemy.TrooperEnemies.Count > 0)
            {
                // Lists are walked from the end, so an entry removed during the pass does not
                // shift the ones still to visit.
                for (int i = TrooperEnemy.TrooperEnemies.Count - 1; i >= 0; i--)
                {
                    Vector2 totalVect = Position - TrooperEnemy.TrooperEnemies[i].Position;
                    // A grenade exactly on the enemy would give a zero vector, and normalizing
                    // that gives NaN; the small offset avoids it.
                    if (totalVect == Vector2.Zero)
                        totalVect = new Vector2(0.1f, 0.1f);
                    float dis = totalVect.Length();
                    if ((TrooperEnemy.TrooperEnemies[i].TrooperState != TrEnemyState.Die) && (dis < Config.Grenade_Damage_Range))
                    {
                        // Damage falls off linearly and truncates: with range 100 and amount 50, a
                        // target 40 away takes (1 - 0.4) * 50 = 30.
                        int dAmount = (int)((1 - dis / Config.Grenade_Damage_Range) * Config.Grenade_Damage_Amount);
                        totalVect.Normalize();
                        TrooperEnemy.TrooperEnemies[i].TakeDamage(dAmount, 3);
                        // The knock-back is dAmount*5/amount pixels away from the blast, at most
                        // 5; 30 of 50 damage moves the target 3 pixels.
                        TrooperEnemy.TrooperEnemies[i].Position -= totalVect * dAmount * 5 / Config.Grenade_Damage_Amount;
                        MakeBloods(TrooperEnemy.TrooperEnemies[i].Position, Config.Bullet_anim_layer);
                    }
                }
            }

            if (KniferEnemy.KniferEnemies.Count > 0)
            {
                for (int i = KniferEnemy.KniferEnemies.Count - 1; i >= 0; i--)
                {
                    Vector2 totalVect = Position - KniferEnemy.KniferEnemies[i].Position;
                    if (totalVect == Vector2.Zero)
                        totalVect = new Vector2(0.1f, 0.1f);
                    float dis = totalVect.Length();
                    if ((KniferEnemy.KniferEnemies[i].KniferState != TrEnemyState.Die) && (dis < Config.Grenade_Damage_Range))
                    {
                        int dAmount = (int)((1 - dis / Config.Grenade_Damage_Range) * Config.Grenade_Damage_Amount);
                        totalVect.Normalize();
                        // Knifers get the push as a move vector for TakeDamage instead of a direct
                        // move.
                        KniferEnemy.KniferEnemies[i].TakeDamage(dAmount, 3, -totalVect * dAmount * 5 / Config.Grenade_Damage_Amount);
                        MakeBloods(KniferEnemy.KniferEnemies[i].Position, Config.Bullet_anim_layer);
                    }
                }
            }

            if (BomberEnemy.BomberEnemies.Count > 0)
            {
                for (int i = BomberEnemy.BomberEnemies.Count - 1; i >= 0; i--)
                {
                    Vector2 totalVect = Position - BomberEnemy.BomberEnemies[i].Position;
                    if (totalVect == Vector2.Zero)
                        totalVect = new Vector2(0.1f, 0.1f);
                    float dis = totalVect.Length();
                    if ((BomberEnemy.BomberEnemies[i].BomberState != TrEnemyState.Die) && (dis < Config.Grenade_Damage_Range))
                    {
                        int dAmount = (int)((1 - dis / Config.Grenade_Damage_Range) * Config.Grenade_Damage_Amount);
                        totalVect.Normalize();
                        // Bombers are not pushed: the move vector is zero.
                        BomberEnemy.BomberEnemies[i].TakeDamage(dAmount, 3, Vector2.Zero);
                        MakeBloods(BomberEnemy.BomberEnemies[i].Position, Config.Bullet_anim_layer);
                    }
                }
            }

            for (int i = 0; i < Player.Players.Count; i++)
                if (Player.Players[i].BodyMode != PlayerBodyMode.Die)
                {
                    Vector2 totalVect = Position - Player.Players[i].Position;
                    if (totalVect == Vector2.Zero)
                        totalVect = new Vector2(0.1f, 1);
                    float dis = totalVect.Length();
                    if (dis < Config.Grenade_Damage_Range)
                    {
                        int dAmount = (int)((1 - dis / Config.Grenade_Damage_Range) * Config.Grenade_Damage_Amount);
                        totalVect.Normalize();
                        Player.Players[i].TakeDamage(dAmount);
                        Player.Players[i].Position -= totalVect * dAmount * 5 / Config.Grenade_Damage_Amount;
                        MakeBloods(Player.Players[i].Position, Config.Bullet_anim_layer);
                    }
                }

            for (int i = Mine.Mines.Count - 1; i >= 0; i--)
            {
                Vector2 totalVect = Position - Mine.Mines[i].Position;
                float dis = totalVect.Length();
                // Mines within half the range go off, whatever their distance inside it.
                if (dis < Config.Grenade_Damage_Range / 2f)
                    Mine.Mines[i].BlowUpMine();
            }

            for (int i = 0; i < Trigger.Triggers.Count; i++)
                if ((Trigger.Triggers[i].TrigType == 2) && 
                    Trigger.Triggers[i].IsContainPoint(Position))
                    Trigger.Triggers[i].MakeDamage(101);
        }
        private void MakeBloods(Vector2 bPos, int bLayer)
        {
            // Blood splash at a random angle over the target, added to DrawSpriteOver.
            Random rand = new Random();
            Sprite2D bloodSpt = new Sprite2D(Config.Blood_Anim, bLayer, 
                                            bPos, Vector2.Zero, (float)(rand.NextDouble() * Math.PI * 2),
                                             0, 1, Color.White, AnimPlayMode.OnceAndKill);
            bloodSpt.StartAnim(1, 8, 3, AnimPlayMode.OnceAndKill);
            DrawSpriteOver.Add(bloodSpt);
        }
    }
}
