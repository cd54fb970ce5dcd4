/*
 * Animation play modes passed to Sprite2D constructors and StartAnim; the muzzle fire, spark and
 * blood effects that Bullet creates all use OnceAndKill.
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
    public enum AnimPlayMode
    {
        OnceAndEnd,
        OnceAndStart,
        OnceAndKill,
        Loop,
        StopAt
    }
}
