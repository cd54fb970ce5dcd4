/*
 * Flies a looping helicopter sprite along a cycle of level paths for a born point. AddPath queues
 * path/instance pairs. The first Update loads the first pair's points and starts a segment; later
 * Updates interpolate between points and pause BornInterval+1 ticks at the end of each path before
 * flying on to the next. With the kill flag at 1, finishing the last path removes the sprite and
 * unregisters the point from every trigger and from BornPoint.BornPoints; otherwise the pairs
 * repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace DalneTix
{
    class ChopterBornPoint : BornPoint
    {

        private Sprite2D chopterAnim;
        private Vector2 initPos;


        /// <summary>
        /// Parallel lists filled by AddPath: entry i of pathIndex selects a path in Level.Paths,
        /// and entry i of pathOffset selects which of that path's Instances is added to each of its
        /// points.
        /// </summary>
        private List<int> pathIndex = new List<int>();
        private List<int> pathOffset = new List<int>();
        private List<Vector2> movePoints = new List<Vector2>();
        private bool isStart = true;
        private int killMySelf;
        private bool isEndPath;
        private bool Dead;

        /// <summary>
        /// Position in the pathIndex/pathOffset pairs of the path being flown; moveIdx is the index
        /// in movePoints of the current target point.
        /// </summary>
        private int movePthIndex;
        private int steps;
        private int stepCounter;
        private int moveIdx;
        private Vector2 posNext;
        private Vector2 posOrig;        
        private int intvCounter;

        public ChopterBornPoint(int typ, Vector2 pos, Vector2 toPos, int killMe, int numTrp,int aliveTrp,int bintv, Player player)
            : base(typ, pos, toPos, numTrp,aliveTrp,bintv,player)
        {
            this.killMySelf = killMe;
            chopterAnim = new Sprite2D(Config.ChopterBase_anim, 0, pos, Vector2.Zero, 0, 0, 100, Color.White);
            Sprite2D.DrawSpriteFront.Add(chopterAnim);
            chopterAnim.PlayMode = AnimPlayMode.Loop;
            this.initPos = pos;
            chopterAnim.Position = new Vector2(-1000, -1000);
        }

        public override void Update(GameTime gameTime)
        {
            if (UpdateAble)
            {
                if (isStart)
                {
                    if (pathIndex.Count > 0)                    
                    {
                        // The flight starts at point 0 of the first path. MakeMoveAnim then
                        // advances moveIdx to 1, so the first segment heads for point 1.
                        MakeMovePoints();
                        chopterAnim.Position = movePoints[0];
                        MakeMoveAnim();
                    }
                    else chopterAnim.Position = this.initPos;
                    isStart = false;
                }
                else
                {
                    if (isEndPath)
                    {
                        intvCounter++;
                        if (intvCounter > this.BornInterval)
                        {
                            this.isEndPath = false;
                            intvCounter = 0;
                        }
                    }
                    else
                    {
                        // The fraction runs from 0 to 1 over steps+1 updates. With steps 25,
                        // stepCounter 0..25 moves from posOrig to exactly posNext, and at 26 the
                        // next segment starts.
                        float pos = stepCounter / (float)steps;
                        chopterAnim.Position = Vector2.Lerp(posOrig, posNext, pos);
                        stepCounter++;
                        if (stepCounter > steps)
                            MakeMoveAnim();
                    }
                }
                chopterAnim.AnimationUpdate(gameTime);
                if (Dead)
                {
                    Sprite2D.DrawSpriteFront.Remove(chopterAnim);
                    // Each trigger's list is walked backwards, so removing this entry does not
                    // skip the one after it.
                    for (int i = 0; i < Trigger.Triggers.Count; i++)
                    {
                        for (int j = Trigger.Triggers[i].TrigBPoints.Count - 1; j >= 0; j--)
                        {
                            if (Trigger.Triggers[i].TrigBPoints[j] == this)
                                Trigger.Triggers[i].TrigBPoints.Remove(this);
                        }
                    }
                    BornPoint.BornPoints.Remove(this);
                }
            }
        }

        public void AddPath(int pathI, int pathO)
        {            
            pathIndex.Add(pathI);
            pathOffset.Add(pathO);
        }

        private void MakeMovePoints()
        {
            movePoints.Clear();
            // A path with a single point gives one point, where the chopter hovers.
            if (Level.Paths[pathIndex[movePthIndex]].PathPoints.Count > 0)
            {
                for (int i = 0; i < Level.Paths[pathIndex[movePthIndex]].PathPoints.Count; i++)
                {
                    movePoints.Add(Level.Paths[pathIndex[movePthIndex]].PathPoints[i] + Level.Paths[pathIndex[movePthIndex]].Instances[pathOffset[movePthIndex]]);
                }

            }
        }

        private void MakeMoveAnim()
        {
            moveIdx++;
            // Past the last point: the next path pair is taken, wrapping to 0 after the last, and
            // its points are loaded. The segment toward its point 0 is prepared now but flown only
            // after the isEndPath pause.
            if (moveIdx == movePoints.Count)
            {
                movePthIndex++;
                if (movePthIndex == pathIndex.Count)
                {
                    if (killMySelf == 1)
                        Dead = true;
                }
                movePthIndex %= pathIndex.Count;
                MakeMovePoints();
                moveIdx = 0;
                isEndPath = true;
            } // if : (moveIdx == movePoints.Count)            

            posOrig = chopterAnim.Position;
            
            posNext = movePoints[moveIdx];
            Vector2 tmpVect = posNext - posOrig;
            // Segment length divided by speed gives the update count, at least 1; e.g. 100 units
            // at speed 4 gives 25. Each segment starts from the current position, which is where
            // the previous one ended.
            steps = (int)(tmpVect.Length() / Config.Chopter_Normal_Speed);
            if (steps == 0) steps = 1;
            stepCounter = 0;
        }      
    }
}
