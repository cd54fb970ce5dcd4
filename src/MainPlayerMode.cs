/*
 * Player stance; Bullet halves incoming damage to a player who is Prone.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;


namespace DalneTix
{
    enum MainPlayerMode
    {
        Walk,
        Prone
    }
}
