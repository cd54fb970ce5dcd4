/*
 * Enumerates the body action modes of a player, such as Stand, Shoot, GetHurt, ChangeMag and Die.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DalneTix
{
    enum PlayerBodyMode
    {
        Stand,
        Shoot,
        Grenade,
        Bomb,
        Idle,
        GetHurt,
        ChangeMag,
        Die,
        Scramble
    }



    
}
