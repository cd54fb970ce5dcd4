using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalneTix
{
    /// <summary>
    /// One placed instance of an animation. The grid position is held as a Vector2 made from
    /// integers.
    /// </summary>
    class PhInstance
    {
        public Vector2 Position;
        public bool OverShoot; // if animation doesnt fit in grid, this makes it overshoot, else it will be scaled
        public bool AbleHide; // if the animation pretty small to hide under soldier... player gets bonus on visibility
        public bool DrawFront; // draw in layer with special moment = 0, else background layer
        public int StartFrame;
        public int EndFrame;
        public int PlayMode;

        public PhInstance(int x, int y, bool os, bool ah, bool df, int sF, int eF, int pM)
        {
            this.Position = new Vector2(x, y);
            this.OverShoot = os;
            this.AbleHide = ah;
            this.DrawFront = df;
            this.StartFrame = sF;
            this.EndFrame = eF;
            this.PlayMode = pM;
        }
    }

    class Physic
    {
        #region fields start
        public string Name; // animation name
        public Animation2D Anim;
        public int CountX, CountY; // if gridsize isnt 1 x 1 then we have to look if it fits in grid
        public int CountFrame; // for pre calculate anim.Texture.Width / Rows/Columns
        /// <summary>
        /// The meaning of each point depends on its index. With only two points the soldier walks
        /// back and forth between them.
        /// </summary>
        public List<Vector2> Points = new List<Vector2>(); // for drawing path points (jump endpoint = 0, start = 1/falldown = 2/topleft = 3/coverPoint = 4/walkPoints = 5) if only falldown or start (2 point) then patrol back and fore
        public List<PhInstance> Instances = new List<PhInstance>();
        public bool IsPath; // if Points are gfx path or basic informations, too much to waste memory for gfx only
        #endregion fields end

        public Physic(string name, int cx, int cy, int cf, bool isp)
        {
            this.Name = name;
            this.CountX = cx;
            this.CountY = cy;
            this.CountFrame = cf;
            this.IsPath = isp;
        }
    }

    class WalkPath
    {
        #region fields start
        public List<Vector2> Instances;
        public List<Vector2> PathPoints;
        public int OldIndex; // originial physic form general1.bin - position inside the level; read back when killed in objects.
        #endregion fields end

        /// <summary>
        /// Copies both lists element by element, so later changes to the caller's lists don't
        /// affect this path.
        /// </summary>
        public WalkPath(int oind, List<Vector2> insts, List<Vector2> points)
        {
            this.OldIndex = oind;
            this.Instances = new List<Vector2>();
            this.PathPoints = new List<Vector2>();
            for (int i = 0; i < insts.Count; i++) this.Instances.Add(insts[i]);
            for (int i = 0; i < points.Count; i++) this.PathPoints.Add(points[i]);
        }
    }

    class GElement
    {
        public int Type; // line or path
        public int PosX;
        public int PosY;
        public int KeyMoment; // if trigger key = moment index in collection
        public int WalkState; // change fast or slow walking
        public bool StartInPath; // starting point (first coordinates) in grid or inside path (or single)
        public int IndexPath; // index in paths collection
        public int IndexInst; // for knowning the starting position (inside path)

        /// <summary>
        /// IndexPath and IndexInst only make sense when StartInPath is true. Otherwise PosX and
        /// PosY give the start.
        /// </summary>
        public GElement(int typ, int px, int py, int key, int walk, bool sPath, int indPath, int indIns)
        {
            this.Type = typ;
            this.PosX = px;
            this.PosY = py;
            this.KeyMoment = key;
            this.WalkState = walk;
            this.StartInPath = sPath;
            this.IndexPath = indPath;
            this.IndexInst = indIns;
        }
   }

   /// <summary>
   /// Spawn point state, counting how many troopers are alive against MaxTrooper.
   /// </summary>
   public class BornPHelper // for calculating where a new soldier can be born
   {
        public int Type; // line or base, free walk
        public int PosX;
        public int PosY;
        public int FirstX;
        public int FirstY;
        public int KeyMoment;
        public int MaxTrooper;
        public int AliveTrooper;
        public int OutInterval;
        public List<int> LocalIndex = new List<int>(); // if random choosing, recall only those paths
        public List<int> LocalPaths = new List<int>();

        public BornPHelper(int typ, int px, int py)
        {
            this.Type = typ;
            this.PosX = px;
            this.PosY = py;
            // -1 means no first position has been set yet.
            this.FirstX = -1;
            this.FirstY = -1;
            this.KeyMoment = 0;
            this.MaxTrooper = 1;
            this.AliveTrooper = 1;
            // Measured in update frames. At 60 frames per second, 30 frames is half a second.
            this.OutInterval = 30; // half second
        }
   }
}
