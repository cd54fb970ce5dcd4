/*
 * Spawns troopers onto level paths and counts how many have been spawned and how many are still
 * alive. Update releases a new trooper every BornInterval passes while it stays under both the
 * MaxEnemies and AliveEnemies caps and no trooper already out is still at its starting step. Paths
 * are used in turn from parallel lists filled by AddPath. DeadTrooper lowers the live count. After
 * every trooper has spawned and died, an idle count runs and then Initialize resets the point.
 * CreateSelfPhysic collects, for each path, the physics objects near the route a trooper takes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalneTix
{
    internal class TrooperBornPoint : BornPoint
    {
        /*===================================================================
        * 
        *                   ATTRIBUTES
        * 
        *==================================================================*/
        private List<int> pathIndex = new List<int>();
        private List<int> pathOffset = new List<int>();

        /// <summary>
        /// Troopers spawned since the last reset. It is compared with MaxEnemies.
        /// </summary>
        public int NumTrooper;
        /// <summary>
        /// Troopers currently alive from this point. It rises on spawn and falls in DeadTrooper.
        /// </summary>
        public int OutTrooper;
        public bool FreeFirstPoint;

        /// <summary>
        /// Countdown in update passes until the next spawn. A spawn happens only when it is 0.
        /// </summary>
        private int interval;
        /// <summary>
        /// Index of the path pair the next trooper uses. It cycles through all pairs.
        /// </summary>
        private int pointsCounter;
        private int idleCounter;

        private List<PhysicObject> selfPhysics;
        /// <summary>
        /// One physics list per path pair, in pair order, filled by CreateSelfPhysic.
        /// </summary>
        private List<List<PhysicObject>> selfPhList = new List<List<PhysicObject>>();


        private List<TrooperEnemy> outTroopers = new List<TrooperEnemy>();
        /// <summary>
        /// Every constructed point adds itself here.
        /// </summary>
        public static List<TrooperBornPoint> AllBornPoint = new List<TrooperBornPoint>();


        /*===================================================================
         * 
         *                      CONSTRUCTOR
         * 
         *==================================================================*/      
        public TrooperBornPoint(int typ, Vector2 pos, Vector2 toPos,int numTrp, int aliveTrp, int bintv, Player player)
            : base(typ,pos,toPos, numTrp, aliveTrp,bintv, player)
        {
            OutTrooper = 0;
            AllBornPoint.Add(this);
        }

        /*==================================================================
        * 
        *                      METHODS
        * 
        *==================================================================*/
        public override void Update(GameTime gameTime)
        {
            // bornInterval, from config 
            if (OutTrooper < AliveEnemies && NumTrooper < MaxEnemies)
            {                
                // After a spawn, interval is set to BornInterval and then decremented in the same
                // pass. With an interval of 3, spawns happen on passes 0, 3, 6 and so on. The
                // clamp keeps it at 0 while IsStartTrooper is blocking.
                if (interval == 0  && IsStartTrooper())
                {
                    CreateTrooper();
                    NumTrooper++;
                    OutTrooper++;
                    interval = BornInterval;
                }
                interval--;
                if (interval < 0) interval = 0;
            }
            else 
                if ((MaxEnemies == NumTrooper ) && (outTroopers.Count == 0))
            {
                idleCounter++;
                if (idleCounter > Config.BornPoint_Idle) Initialize();              
            }
            
        }

        public void Initialize()
        {
            interval = 0;
            OutTrooper = 0;
            NumTrooper = 0;
            idleCounter = 0;
            // The base class's original UpdateAble value is restored along with the counters.
            UpdateAble = origUpdateAble;
        }
        /*==================================================================
         * 
         *                      PATH CONTROLLING METHODS
         * 
         *==================================================================*/
        public void AddPath(int pathI, int pathO)
        {
            pathIndex.Add(pathI);
            pathOffset.Add(pathO);
        }

        public void ClearPaths()
        {
            pathIndex.Clear();
            pathOffset.Clear();
        }

        /*==================================================================
         * 
         *                      TROOPER BORN CONTROLLING METHODS
         * 
         *==================================================================*/
        public void DeadTrooper(TrooperEnemy trp)
        {
            // Both the list and the counter must fall together, since Update tests the counter and
            // the idle check tests the list.
            outTroopers.Remove(trp);
            OutTrooper--;
        }

        /// <summary>
        /// Blocks a spawn while any live trooper is still at the start of its route. With a
        /// FirstPoint, that means a negative mIndex or step 0 while not walking. Without one, it
        /// means any mIndex below 1. An empty list returns true.
        /// </summary>
        public bool IsStartTrooper()
        {
            for (int i = 0; i < outTroopers.Count; i++)
            {
                if (FirstPoint != new Vector2(-1, -1))
                {
                    if ((outTroopers[i].mIndex < 0) ||
                       ( (outTroopers[i].mIndex == 0) && (outTroopers[i].TrooperState != TrEnemyState.Walk))) 
                        return false;
                }
                else
                {
                    if (outTroopers[i].mIndex < 1) return false;
                }
            }

            return true;
        }


        private void CreateTrooper()
        {
            // gets path index 
            int pathI = pathIndex[pointsCounter];
        
            TrooperEnemy troopSaved = new TrooperEnemy(Config.TrooperWalkAnims_6x6, 0, // trooperAnims
                base.TargetPlayer,
                0,                  // initial position
                Level.Paths[pathI].PathPoints, // path point
                Level.Paths[pathI].Instances[pathOffset[pointsCounter]], // path line offset  
                false,              // clockwise            
                base.Position,
                this,
                null,               // barrel,
                Config.Trooper_Normal_Speed,                //speed 
                Config.Trooper_Health[ScreenOptions.Difficulty],    // health
                8,                  // score
                Color.White);       // color


            // save to counter trooper list
            outTroopers.Add(troopSaved);

            // A (-1,-1) FirstPoint means there is no lead-in. Otherwise the trooper first walks
            // from this point to FirstPoint, with targeting off.
            if (FirstPoint != new Vector2(-1, -1))
            {
                troopSaved.SetBeginMove(Position, FirstPoint);
                troopSaved.AbleTargeting = false;
            }
                      
            // restart  
            pointsCounter = (pointsCounter + 1) % pathIndex.Count;
            FreeFirstPoint = false;
        }

        public void CreateSelfPhysic()
        {
            // For each path, the route covered is the segment from the born point to the path's
            // first offset point, going via FirstPoint if one is set, then every edge including
            // the closing edge from the last point to the first. Each call appends again.
            for (int i = 0; i < pathIndex.Count; i++)
            {
                selfPhysics = new List<PhysicObject>();
                if (FirstPoint != new Vector2(-1, -1))
                {
                    GetPhysicsInBound(Position, FirstPoint);
                    GetPhysicsInBound(FirstPoint, Level.Paths[pathIndex[i]].PathPoints[0] +Level.Paths[pathIndex[i]].Instances[pathOffset[i]]);
                }
                else
                {
                    GetPhysicsInBound(Position, Level.Paths[pathIndex[i]].PathPoints[0] + Level.Paths[pathIndex[i]].Instances[pathOffset[i]]);
                }

                // Add physics between border line and next border line
                for (int p = 0; p < Level.Paths[pathIndex[i]].PathPoints.Count; p++)
                {
                    int next = (p + 1) % Level.Paths[pathIndex[i]].PathPoints.Count;
                    GetPhysicsInBound(Level.Paths[pathIndex[i]].PathPoints[p] + Level.Paths[pathIndex[i]].Instances[pathOffset[i]],
                              Level.Paths[pathIndex[i]].PathPoints[next] + Level.Paths[pathIndex[i]].Instances[pathOffset[i]]);
                }
                selfPhList.Add(selfPhysics);
            }
        }

        private void GetPhysicsInBound(Vector2 point1, Vector2 point2)
        {
            // The segment's bounding box is grown by the search radius for the current difficulty.
            // Points (100,50) and (40,80) with radius 20 give the box (20,30) to (120,100).
            float xmin = Math.Min(point1.X, point2.X);
            float ymin = Math.Min(point1.Y, point2.Y);
            float xmax = Math.Max(point1.X, point2.X);
            float ymax = Math.Max(point1.Y, point2.Y);
            

            Vector2 topleft = new Vector2(xmin - Config.Trooper_Search_Radius[ScreenOptions.Difficulty],
                                          ymin - Config.Trooper_Search_Radius[ScreenOptions.Difficulty]);
            Vector2 bottomright = new Vector2(xmax + Config.Trooper_Search_Radius[ScreenOptions.Difficulty],
                                              ymax + Config.Trooper_Search_Radius[ScreenOptions.Difficulty]);

            // Only objects in PhysicsAbleH inside the box are considered. Contains keeps each
            // object once per path list.
            List<PhysicObject> tmp1 = PhysicObject.GetPhysicsInBox_NormL(topleft, bottomright, PhysicObject.PhysicsAbleH);
            for (int i = 0; i < tmp1.Count; i++)
                if (!selfPhysics.Contains(tmp1[i])) selfPhysics.Add(tmp1[i]);
        }
    }
}
