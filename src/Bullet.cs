/*
 * A projectile sprite that moves a fixed step each update and tests for hits against troopers,
 * knifers, bombers and then players, stopping at the first hit. It also dies on a wall collision,
 * on a lifetime limit, or when it leaves the camera view. Removal takes two steps: isStartDead is
 * set in one update and Dead is set at the start of the next, so the bullet is drawn once more at
 * its final spot. Muzzle fire, sparks and blood are separate one-shot sprites added to
 * Sprite2D.DrawSpriteOver.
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
    class Bullet : Sprite2D
    {
        /// <summary>
        /// Axis-aligned box from the current position to where the next step will land; it is
        /// refreshed only while no wall collision is pending.
        /// </summary>
        public Vector2 FlyBoundMin, FlyBoundMax;
        
        /// <summary>
        /// isNextCollide means a wall hit point was found and the bullet snaps there next update.
        /// isStartDead means the bullet is marked for removal on the following update.
        /// </summary>
        private bool isNextCollide = false, isStartDead = false;
        private int bulletType;
        /// <summary>
        /// liveCounter counts updates; the bullet is marked dead once the counter exceeds liveMax.
        /// </summary>
        private int liveMax, liveCounter;
        /// <summary>
        /// origPoint is the spawn position, used to stretch the sprite. nextCollideP is the wall
        /// hit point returned by OverShootTestAll.
        /// </summary>
        private Vector2 origPoint,nextCollideP;
        private Random random = new Random();

        public Bullet(Animation2D animation, int layer, Vector2 position, Vector2 direction, float rotation, float speed, int health, Player parent, Color color, AnimPlayMode mode,int type)
            : base(animation, layer, position, direction, rotation, speed, health, color, mode)
        {
            this.bulletType = type;
            // Pistol-damage bullets get a lifetime of 18 updates and all others get 28, so damage
            // doubles as the range selector.
            if (Health == Config.Bullet_Pistol_Damage) liveMax = 18; else liveMax = 28;

            Sprite2D.DrawSpriteOver.Add(this);

            Sprite2D fire = new Sprite2D(Config.BulletFire_anim, Config.BulletFire_anim_layer,
                position, Vector2.Zero, rotation, 0.0f, 1, Color.White, AnimPlayMode.OnceAndKill);

            // Puts the flash origin on the tile's bottom row, so the flash extends forward from
            // the muzzle.
            fire.Animation.Origin = new Vector2(fire.Animation.Origin.X, fire.Animation.TileHeight - 1);
            // With a parent, the muzzle flash is attached to the shooting player.
            if (parent != null) fire.SetParent(parent);
            Sprite2D.DrawSpriteOver.Add(fire);

            // Type 0 bullets start a third of a step back along their direction.
            if (bulletType == 0) Position -= Speed * Direction / 3f;
            origPoint = this.Position;
            Animation.Origin = new Vector2(2f, 0f);
        }

        public override void Update(GameTime gameTime)
        {
            
            // The hit radius follows the current tile height each update.
            BaseRadius = this.Animation.TileHeight;

            Vector2 nextP;
            // On a pending wall hit, the bullet jumps to the contact point instead of moving, and
            // the hit tests below still run there.
            if (isNextCollide)
            {
               
                Position = nextCollideP;
            }
            else
            {
                Position += Direction * Speed;

                // Example: Position (10,5), Direction (1,0), Speed 8 gives nextP (18,5), so the
                // bounds become min (10,5) and max (18,5).
                nextP = Position + Direction * Speed;
                FlyBoundMin.X = Math.Min(Position.X, nextP.X);
                FlyBoundMin.Y = Math.Min(Position.Y, nextP.Y);
                FlyBoundMax.X = Math.Max(Position.X, nextP.X);
                FlyBoundMax.Y = Math.Max(Position.Y, nextP.Y);
            }
            
            if (isStartDead) Dead = true;
            int i;

            if (!isStartDead && TrooperEnemy.TrooperEnemies.Count > 0)
            {
                // The scan runs from the last index to the first, and the first match breaks out,
                // so one bullet damages at most one target.
                i = TrooperEnemy.TrooperEnemies.Count - 1;
                for (; i >= 0; i--)
                {
                    var d = Position - TrooperEnemy.TrooperEnemies[i].Position;
                    // Head test: the enemy offset plus Config.Trooper_Head_Offset is checked
                    // against the smaller head circle. A hit on either the body or the head
                    // counts.
                    Vector2 dd = d + Config.Trooper_Head_Offset;
                    if (TrooperEnemy.TrooperEnemies[i].TrooperState != TrEnemyState.Die &&
                        (d.Length() < Config.Trooper_Body_Radius || dd.Length() < Config.Trooper_Head_Radius))
                    {
                        // Knocks the trooper back by twice the unit direction before applying
                        // damage.
                        TrooperEnemy.TrooperEnemies[i].Position += Direction * 2;
                        TrooperEnemy.TrooperEnemies[i].TakeDamage(Health,bulletType);
                        isStartDead = true;
                        MakeBloods(TrooperEnemy.TrooperEnemies[i].Position, Config.Bullet_anim_layer);
                        break;
                    }

                }
            }


            if (!isStartDead && KniferEnemy.KniferEnemies.Count > 0)
            {
                i = KniferEnemy.KniferEnemies.Count - 1;
                for (; i >= 0; i--)
                {
                    var d = Position - KniferEnemy.KniferEnemies[i].Position;
                    if (KniferEnemy.KniferEnemies[i].KniferState != TrEnemyState.Die &&d.Length() < Config.Trooper_Body_Radius)
                    {
                        KniferEnemy.KniferEnemies[i].TakeDamage(Health, bulletType,Direction*2f);
                        isStartDead = true;
                        MakeBloods(KniferEnemy.KniferEnemies[i].Position, Config.Bullet_anim_layer);
                        break;
                    }

                }
            }

            if (!isStartDead && BomberEnemy.BomberEnemies.Count > 0)
            {
                i = BomberEnemy.BomberEnemies.Count - 1;
                for (; i >= 0; i--)
                {
                    var d = Position - BomberEnemy.BomberEnemies[i].Position;
                    // Bombers with the shield on are skipped entirely, so the bullet keeps flying.
                    if (BomberEnemy.BomberEnemies[i].BomberState != TrEnemyState.Die && !BomberEnemy.BomberEnemies[i].IsShieldOn
                        && d.Length() < Config.Bomber_Body_Radius)
                    {
                        BomberEnemy.BomberEnemies[i].TakeDamage(Health, bulletType, Direction * 2f);
                        isStartDead = true;
                        MakeBloods(BomberEnemy.BomberEnemies[i].Position, Config.Bullet_anim_layer);
                        break;
                    }

                }
            }

            // Players have no dying-state check, and the bullet's own Health is the damage dealt.
            if (!isStartDead && Player.Players.Count > 0)
            {
                i = Player.Players.Count - 1;
                for (; i >= 0; i--)
                {
                    var d = Position - Player.Players[i].Position;

                        if (d.Length() < Config.Player_Main_Radius)
                        {
                            // A plate is consumed and halves the damage, and Prone halves it
                            // again, using integer division. Example: 20 becomes 10 with a plate,
                            // then 5 when prone.
                            if (Player.Players[i].Plates > 0)
                            {
                                Player.Players[i].Plates--;
                                Health /= 2;
                            }
                            if (Player.Players[i].MainMode == MainPlayerMode.Prone) Health /= 2;

                            Player.Players[i].TakeDamage(Health);
                                isStartDead = true;
                                Player.Players[i].Position += Direction;
                                MakeBloods(Player.Players[i].Position, Config.Player_anim_layer + 2);
                            
                            break;

                        }





                   
                }
            }


            // Only searches for a wall hit if none is pending. If one is pending, this second
            // update ends the bullet.
            if (!isNextCollide)
            {
                if (!isStartDead && PhysicObject.OverShootTestAll(this, out nextCollideP))
                {
                    Sprite2D spark = new Sprite2D(Config.Sparks_anim, Config.Bullet_anim_layer + 0,
                        nextCollideP, Vector2.Zero, MathHelper.WrapAngle(Rotation - (float)Math.PI), 0.0f, 1, Color.White, AnimPlayMode.OnceAndKill);
                    spark.Animation.Origin = new Vector2(6f, 11f);
                    Sprite2D.DrawSpriteOver.Add(spark);
                    isNextCollide = true;
                }
            }
            else isStartDead = true;
            // The short-circuit means the counter only advances while the bullet is not Dead, and
            // the screen check only runs if the lifetime is not yet exceeded. With liveMax 18, the
            // 19th update marks it dead.
            if (!Dead && (++liveCounter > liveMax || !CheckBulletInScreen())) isStartDead = true;
            Scale = ScaleComp(Position, origPoint);

        }



        /// <summary>
        /// Stretches the sprite along Y from 0 to 1 over the first tile height of travel. Example:
        /// with TileHeight 16 and a distance of 4, the result is (1, 0.25).
        /// </summary>
        private Vector2 ScaleComp(Vector2 pos1,Vector2 pos2)
        {
            Vector2 d = pos1 - pos2;
            float x = d.Length();
            if (x < this.Animation.TileHeight) x /= this.Animation.TileHeight; else x = 1;
            return new Vector2(1, x);
        }


        private void MakeBloods(Vector2 bPos,int bLayer)
        {
            // A fresh Random on each call gives a rotation in [0, 2π) for the blood splat.
            Random r = new Random();
            Sprite2D blood = new Sprite2D(Config.Blood_Anim, bLayer,
                bPos, Vector2.Zero, (float)r.NextDouble() * (float)Math.PI * 2.0f, 0.0f, 1, Color.White, AnimPlayMode.OnceAndKill);
            blood.StartAnim(1, 8, 3, AnimPlayMode.OnceAndKill);
            Sprite2D.DrawSpriteOver.Add(blood);

        }

    

        public override void DrawToRenderList(List<RenderUnit> toRender)
        {
            // Adds the global sprite offset when enabled, then rounds to whole pixels. Frame 0 is
            // always drawn.
            Vector2 d = Position;
            if (IsOffsetting) d += Sprite2D.Offset;
            Vector2 final = new Vector2((float)Math.Round(d.X), (float)Math.Round(d.Y));

            toRender.Add(new RenderUnit(Animation.Texture, final, this.FrameBounds(0), 
                Animation.Origin, this.Rotation, Scale, Color, true));
        }

        private bool CheckBulletInScreen()
        {
            // Intersects the bullet tile rectangle, widened 2 px left to match Origin.X, with the
            // camera window. Example: with the camera at X 0 and width 800, a bullet at X 805
            // gives left 803 and right 800, so it is off screen.
            float left = Math.Max(Position.X-2, Player.CameraOffset.X);
            float top = Math.Max(Position.Y, Player.CameraOffset.Y);
            float right = Math.Min(Position.X + this.Animation.TileWidth, Player.CameraOffset.X + Config.PlayWindow_Width);
            float bottom = Math.Min(Position.Y + this.Animation.TileHeight, Player.CameraOffset.Y + Config.PlayWindow_Height);
            return (right - left > 0 && bottom - top > 0);
        }
    }
}
