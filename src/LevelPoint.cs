/*
 * Holds one level's name together with its best score and rank as a small value type.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Storage;

namespace DalneTix
{
    /// <summary>
    /// Being a struct, each assignment copies all three fields, so editing a copy leaves the stored
    /// value unchanged.
    /// </summary>
    struct LevelPoint
    {
        public string LevelName;
        public int BestPoint;
        public int Rank;

        public LevelPoint(string nm, int bestP, int rnk)
        {
            LevelName = nm;
            BestPoint = bestP;
            Rank = rnk;
        }
    }
}
