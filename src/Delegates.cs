/*
 * Declares two callback delegate types: one receiving two int indices i and j, and one with no
 * arguments or result.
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
    public delegate void toDoinPointArray(int i, int j);
    public delegate void toDoYesNo();
}
