/*
 * Looping pickup sprite that adds its stored count to the RemoteBomb slot of the first living
 * player in Player.Players who overlaps it and holds fewer than Config.Remote_Bomb_Max_amount. The
 * slot is clamped to that maximum, and the pickup then leaves DrawPowerUps, is marked Dead and
 * plays the power-up sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace DalneTix
{
     class PowerUp_TBomb : Sprite2D
    {
         int tBombAmount;
         public PowerUp_TBomb(Animation2D animation, int layer, Vector2 position, Vector2 direction, float rotation, float speed, int health, Color color, int amount)
            : base(animation, layer, position, direction, rotation, speed, health, color)
        {
            tBombAmount = amount;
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
                    // Overlap means centre distance under both radii summed; a player at the
                    // maximum is passed over.
                    if (realPosition.Length() < this.BaseRadius + player.MainRadius && player.PlayerWeapon.BombNum[(int)Config.BombType.RemoteBomb] < Config.Remote_Bomb_Max_amount)
                    {
                        player.PlayerWeapon.BombNum[(int)Config.BombType.RemoteBomb] += tBombAmount;
                        // E.g. maximum 5, holding 4, amount 3 gives 7, cut to 5.
                        if (player.PlayerWeapon.BombNum[(int)Config.BombType.RemoteBomb] > Config.Remote_Bomb_Max_amount) player.PlayerWeapon.BombNum[(int)Config.BombType.RemoteBomb] = Config.Remote_Bomb_Max_amount;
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
