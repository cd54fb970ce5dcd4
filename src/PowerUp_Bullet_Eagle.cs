/*
 * Looping pickup sprite that tops up the Bullets.Shotgun ammo slot. Each Update, after the base
 * update, the first living player in Player.Players who overlaps it and is below that slot's cap
 * gets the stored amount, clamped to the cap. The pickup then leaves DrawPowerUps, is marked Dead
 * and plays the power-up sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DalneTix
{
    class PowerUp_Bullet_Eagle:Sprite2D
    {
        int bulletAmount;
        public PowerUp_Bullet_Eagle(Animation2D animation, int layer, Vector2 position, Vector2 direction, float rotation, float speed, int health, Color color, int amount)
            :base(animation, layer, position, direction, rotation, speed, health, color)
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
                    // Overlap compares centre distance with the sum of both radii; the cap check
                    // means a full player neither collects nor uses up the pickup.
                    if (realPosition.Length() < this.BaseRadius + player.MainRadius && player.PlayerWeapon.BulletNum[(int)Bullets.Shotgun] < Config.Bullet_Max_Amount[(int)Bullets.Shotgun])
                    {
                        player.PlayerWeapon.BulletNum[(int)Bullets.Shotgun] += bulletAmount;
                        if (player.PlayerWeapon.BulletNum[(int)Bullets.Shotgun] > Config.Bullet_Max_Amount[(int)Bullets.Shotgun]) player.PlayerWeapon.BulletNum[(int)Bullets.Shotgun] = Config.Bullet_Max_Amount[(int)Bullets.Shotgun];
                        DrawPowerUps.Remove(this);
                        this.Dead = true;
                        GameSounds.Play_PowerUp();
                        // Stops at the first collector, so two overlapping players never both gain
                        // from one pickup.
                        break;
                    }
                }
            }
        }
    }
}
