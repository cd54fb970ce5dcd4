/*
 * Keeps a shared registry of spawn points: every constructed instance adds itself to BornPoints,
 * and UpdateAll calls the virtual Update on each registered point whose UpdateAble flag is set, so
 * subclasses supply the actual spawning.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DalneTix
{
    class BornPoint
    {
        public static List<BornPoint> BornPoints = new List<BornPoint>();
        public bool UpdateAble = true;
        /// <summary>
        /// Copy of the flag last given to SetUpdateAble, so a subclass that changes UpdateAble
        /// directly can later restore it.
        /// </summary>
        protected bool origUpdateAble = true;
        public int Type;
        public int MaxEnemies;
        public int AliveEnemies;
        public int BornInterval;
        public Vector2 Position;
        public Vector2 FirstPoint;
        public Player TargetPlayer;
        /// <summary>
        /// The new point is registered immediately, so it takes part in the next UpdateAll.
        /// </summary>
        public BornPoint(int typ, Vector2 pos, Vector2 firstP, int numTrp, int aliveTrp, int intv, Player playr)
        {
            Type = typ;
            Position = pos;
            FirstPoint = firstP;
            MaxEnemies = numTrp;
            AliveEnemies = aliveTrp;
            BornInterval = intv;
            TargetPlayer = playr;
            BornPoints.Add(this);
        }
        public virtual void Update(GameTime gameTime)
        {
        }
        public static void UpdateAll(GameTime gameTime)
        {
            for (int i = 0; i < BornPoints.Count; i++)
                if (BornPoints[i].UpdateAble)
                    BornPoints[i].Update(gameTime);
        }
        public void SetUpdateAble(bool setValue)
        {
            UpdateAble = setValue;
            origUpdateAble = setValue;
        }
    }
}
