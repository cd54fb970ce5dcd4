/*
 * Describes a selectable level by its name and an int array of limits, and loads two thumbnails
 * from the _LevelMinis folder named after the level, the second with a _g suffix.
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
    class LevelDesc
    {
        public string Name;
        public Animation2D MiniPic;
        public Animation2D MiniPicGray;
        public int[] Limits;
        public LevelDesc(string nm, int[] lims)
        {
            Name = nm;
            Limits = lims;
            MiniPic = new Animation2D("_LevelMinis\\" + Name, 1, 1, 1);
            MiniPicGray = new Animation2D("_LevelMinis\\" + Name + "_g", 1, 1, 1);
        }
    }
}
