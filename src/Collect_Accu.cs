/*
 * A pickup sprite that loops its animation and, on each update, tests every player who is not
 * dying for overlap. On the first overlap it folds its amount into the shared HUD item list,
 * awards 20 profile points, leaves the power-up draw list, marks itself dead and plays the
 * power-up sound.
 */
using Microsoft.Xna.Framework;

namespace DalneTix
{
    class Collect_Accu : Sprite2D
    {
        /*===================================================================
        * 
        *                   ATTRIBUTES
        * 
        *==================================================================*/

        private int accuAmount;

        /*===================================================================
         * 
         *                      CONSTRUCTOR
         * 
         *==================================================================*/
        public Collect_Accu(Animation2D animation,
                    int layer,
                    Vector2 position,
                    Vector2 direction,
                    float rotation,
                    float speed,
                    int health,                   
                    Color color,
                    int amount)
            : base(animation, layer, position, direction, rotation, speed, health, color)
        {
            accuAmount = amount;
            PlayMode = AnimPlayMode.Loop;
        }

        /*==================================================================
        * 
        *                      SPRITE METHODS
        * 
        *==================================================================*/
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Overlap is a circle test: the distance between centres must be below this sprite's
            // base radius plus the player's main radius.
            for (int i = 0; i < Player.Players.Count; i++)
            {
                if (Player.Players[i].BodyMode != PlayerBodyMode.Die)
                    if ((base.Position - Player.Players[i].Position).Length() < base.BaseRadius + Player.Players[i].MainRadius)
                    {
                        //HUD verification
                        bool isHUD = false;
                        int numA = 0;
                        // Takes the first HUD entry whose value is from 110 to 115. With no match
                        // and an amount of 2, the entry 111 is inserted at index 0.
                        for (int p = 0; p < HUD.HUDitems.Count; p++)
                            if (HUD.HUDitems[p] > 109 && HUD.HUDitems[p] < 116)
                            {
                                isHUD = true;
                                numA = p;
                                break;
                            }

                        if (isHUD)
                        {
                            // A matching entry grows only while it is below 115. An entry of 113
                            // with an amount of 1 becomes 114.
                            if (HUD.HUDitems[numA] < 115) 
                                HUD.HUDitems[numA] += accuAmount;
                        }
                        else
                            HUD.HUDitems.Insert(0, 109 + accuAmount);

                        // The pointer goes back to slot 0, which is where a new entry is inserted.
                        HUD.HUDPointer = 0;
                        Profile.AddPoints(20);

                        DrawPowerUps.Remove(this);
                        base.Dead = true;
                        GameSounds.Play_PowerUp();
                        // Returning here ends the player loop, so a pickup is collected by at most
                        // one player per update.
                        return;
                    }
            }
        }

    }
}
