/*
 * Spawns KniferEnemy instances from one point on a jittered timer and keeps them in Knifers; each
 * instance is registered both in the base registry and in KniferBPoints. Each Update does one of
 * three things: spawn, restart the wave after an idle stretch, or advance the countdown.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace DalneTix
{
    class KniferBornPoint : BornPoint
    {
        public static List<KniferBornPoint> KniferBPoints = new List<KniferBornPoint>();
        public List<KniferEnemy> Knifers = new List<KniferEnemy>();
        public List<PhysicObject> BPhysics;
        Random rand = new Random();
        int searchRad;
        int idleCounter = 0;
        int outKnifer = 0;
        int outInterval = 0;
        int nextInterval = 0;
        public KniferBornPoint(int typ, Vector2 pos, Vector2 toPos, int sRad, int numTrp, int aliveTrp, int intv, Player playr)
            : base(typ, pos, toPos, numTrp, aliveTrp, intv, playr)
        {
            searchRad = sRad;
            nextInterval = BornInterval;
            // Random start of the countdown in [0, BornInterval): a 0 spawns on the first update,
            // larger values shorten the first wait.
            outInterval = rand.Next(BornInterval);
            KniferBPoints.Add(this);
        }
        public override void Update(GameTime gameTime)
        {
            // Spawns only when the countdown is at 0 and both the wave total and the alive cap
            // allow it; setting outInterval to 1 makes spawns nextInterval + 1 updates apart.
            if (outKnifer < MaxEnemies && Knifers.Count < AliveEnemies && outInterval == 0)
            {
                KniferEnemy knf = new KniferEnemy(0, Position, FirstPoint, searchRad, TargetPlayer, this, 8);
                Knifers.Add(knf);
                outKnifer++;
                outInterval = 1;
            }
            else
                if (outKnifer == MaxEnemies && Knifers.Count == 0 && ++idleCounter > Config.BornPoint_Idle)
                {
                    // Reached once the whole wave is out and Knifers is empty; short-circuiting
                    // means idleCounter counts only those updates, and past Config.BornPoint_Idle
                    // the wave restarts and UpdateAble returns to its SetUpdateAble value.
                    outKnifer = 0;
                    idleCounter = 0;
                    UpdateAble = origUpdateAble;
                }
                else
                {
                    if (++outInterval > nextInterval)
                    {
                        outInterval = 0;
                        int rnd = (rand.Next(BornInterval / 2));
                        // The next gap is BornInterval plus rnd minus half of rnd, rounded down:
                        // with BornInterval 40, rnd lies in 0..19, and rnd 13 gives 40 + 13 - 6 =
                        // 47.
                        nextInterval = BornInterval + rnd - (rnd / 2);
                    }
                }
        }
    }
}
