/*
 * Looping pickup sprite: each Update, after the base update, it gives its stored round count to
 * the first living player in Player.Players who overlaps it and holds fewer machine-gun rounds
 * than the configured cap. It clamps the total to that cap, then leaves DrawPowerUps, marks itself
 * Dead and plays the power-up sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DalneTix
{
    class PowerUp_Ammo : Sprite2D
    {
        int bulletAmount;
        public PowerUp_Ammo(Animation2D animation, int layer, Vector2 position, Vector2 direction, float rotation, float speed, int health, Color color, int amount)
            : base(animation, layer, position, direction, rotation, speed, health, color)
        {
            bulletAmount = amount;
            PlayMode = AnimPlayMode.Loop;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            foreach (Player player in Player.Players)
            {
                if (!(player.BodyMode == PlayerBodyMode.Die))
                {
                    Vector2 realPosition = this.Position - player.Position;
                    // Overlap means centre distance below the two radii summed; a player already
                    // at the cap is skipped, leaving the pickup for others.
                    if (realPosition.Length() < this.BaseRadius + player.MainRadius && player.PlayerWeapon.BulletNum[(int)Bullets.Machine_Gun] < Config.Bullet_Max_Amount[(int)Bullets.Machine_Gun])
                    {
                        player.PlayerWeapon.BulletNum[(int)Bullets.Machine_Gun] += bulletAmount;
                        // E.g. cap 100, 90 held plus 30 gives 120, cut back to 100.
                        if (player.PlayerWeapon.BulletNum[(int)Bullets.Machine_Gun] > Config.Bullet_Max_Amount[(int)Bullets.Machine_Gun]) player.PlayerWeapon.BulletNum[(int)Bullets.Machine_Gun] = Config.Bullet_Max_Amount[(int)Bullets.Machine_Gun];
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
