/*
 * A pickup sprite that, once per update, looks for the first living player whose collision circle
 * touches it. On contact it raises an existing HUD item entry in the 120 to 124 range by its
 * amount, or inserts a new entry at the front, then resets the HUD pointer, adds 40 points, leaves
 * the power-up draw list, marks itself dead and plays a sound.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DalneTix
{
    class Collect_Hostage : Sprite2D
    {
        /// <summary>
        /// Added to the HUD entry on pickup; with an amount of 1, a fresh entry is inserted as 120.
        /// </summary>
        int hostageAmount;

        public Collect_Hostage(Animation2D animation, int layer,
            Vector2 position,
            Vector2 direction,
            float rotation,
            float speed,
            int health,
            Color color,
            int amount
            ) : base(animation, layer, position, direction, rotation, speed, health, color)
        {
            hostageAmount = amount;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            for (int i = 0; i< Player.Players.Count; i++)
            {
                if (Player.Players[i].BodyMode != PlayerBodyMode.Die)
                {
                    // The two circles overlap when the distance between centres is below the sum
                    // of their radii.
                    if ((Position - Player.Players[i].Position).Length() < BaseRadius + Player.Players[i].MainRadius)
                    {
                        bool hadHostage = false;
                        int hostagePosition = 0;

                        // Only the first entry strictly between 119 and 125, so 120 to 124, is
                        // taken.
                        for (int h = 0; h< HUD.HUDitems.Count;h++)
                        {
                            if (HUD.HUDitems[h] > 119 && HUD.HUDitems[h] < 125)
                            {
                                hadHostage = true;
                                hostagePosition = h;
                                break;
                            }
                        }

                        if (hadHostage)
                        {
                            // An entry already at 124 is left unchanged, though the pickup is
                            // still consumed.
                            if (HUD.HUDitems[hostagePosition] < 124)
                            {
                                HUD.HUDitems[hostagePosition] += hostageAmount;
                            }
                        }
                        else
                            HUD.HUDitems.Insert(0, 119 + hostageAmount);

                        HUD.HUDPointer = 0;

                        Profile.AddPoints(40);

                        // Dead makes Sprite2D.UpdateAll drop the sprite, and the return keeps a
                        // second player from collecting it in the same update.
                        DrawPowerUps.Remove(this);
                        Dead = true;
                        GameSounds.Play_PowerUp();
                        return;
                    }
                }
            }
        }
    }
}
