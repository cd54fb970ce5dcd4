/*
 * A health pickup sprite that, after the base sprite update, checks each player in turn and is
 * used up by the first one who is not dying, whose circle (MainRadius) overlaps its own BaseRadius
 * and who is below Config.Player_Health_Max.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalneTix
{
    class PowerUp_Health : Sprite2D
    {
        int healthAmount = 0;

        public PowerUp_Health(Animation2D animation, int layer, Vector2 position, Vector2 direction, 
            float rotation, float speed, int health, Color color, int amount)
            : base(animation, layer, position, direction, rotation, speed, health, color)
        {
            healthAmount = amount;
            PlayMode = AnimPlayMode.Loop;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            for (int i = 0; i < Player.Players.Count; i++)
            {
                // Players already at full health fail this test, so the pickup stays on the field
                // for another player.
                if (Player.Players[i].BodyMode!= PlayerBodyMode.Die 
                    && (Position - Player.Players[i].Position).Length() < BaseRadius + Player.Players[i].MainRadius 
                    && Player.Players[i].Health < Config.Player_Health_Max)
                {
                    // Adds the stored amount, then clamps to the maximum. For example, with health
                    // 90 of 100 and an amount of 25, health ends at 100, not 115.
                    Player.Players[i].Health += healthAmount;
                    if (Player.Players[i].Health > Config.Player_Health_Max)
                        Player.Players[i].Health = Config.Player_Health_Max;
                    DrawPowerUps.Remove(this);
                    Dead = true;
                    GameSounds.Play_PowerUp();
                    // Returning here stops the loop, so one pickup never heals two players in the
                    // same frame.
                    return;
                }
           }
        }
    }
}
