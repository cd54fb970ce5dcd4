/*
 * Looping pickup sprite that adds its stored plate count to the first living player in
 * Player.Players who overlaps it and has fewer plates than Config.Player_Plates_Max. The total is
 * clamped to that maximum, and the pickup then leaves DrawPowerUps, is marked Dead and plays the
 * power-up sound.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace DalneTix
{
    class PowerUp_Plate:Sprite2D
    {
        int plateAmount;
        public PowerUp_Plate(Animation2D animation, int layer, Vector2 position, Vector2 direction, float rotation, float speed, int health, Color color, int amount)
            :base(animation, layer, position, direction, rotation, speed, health, color)
        {
            plateAmount = amount;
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
                    // A player already at the maximum is skipped, so the pickup stays in place for
                    // someone else.
                    if (realPosition.Length() < this.BaseRadius + player.MainRadius && player.Plates < Config.Player_Plates_Max)
                    {
                        player.Plates += plateAmount;
                        // E.g. 3 plates plus 2 with a maximum of 4 gives 5, set back to 4.
                        if (player.Plates > Config.Player_Plates_Max) player.Plates = Config.Player_Plates_Max;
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
