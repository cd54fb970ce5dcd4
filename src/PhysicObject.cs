/*
 * Gives sprites a closed polygon that blocks circular movers, bullets and sight lines, plus a
 * second polygon built by pushing each edge out by the player radius, and registers every instance
 * in static lists that the static tests walk. Polygon points are stored in texture space, and each
 * test shifts them by Position minus Animation.Origin into world space, with axis boxes checked
 * first to skip far objects. Circles are pushed out of edges and corners, while movers treated as
 * a point have their center's step cut where it meets the outline. Segment tests against the edges
 * serve line-of-sight and bullet hits. The world boxes are cached, so CompPosBound must run after
 * Position changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DalneTix
{
    /// <summary>
    /// A sprite whose polygon blocks other sprites; each instance adds itself to the static lists
    /// in its constructor.
    /// </summary>
    class PhysicObject : Sprite2D
    {
        #region Fields
        /// <summary>
        /// Every object constructed, in creation order; the static collision loops walk this list.
        /// </summary>
        public static List<PhysicObject> Physics = new List<PhysicObject>();
        /// <summary>
        /// Holds only objects built with OverShoot false; OverShootTestAll checks bullets against
        /// these alone.
        /// </summary>
        public static List<PhysicObject> PhysicsOverS = new List<PhysicObject>();
        /// <summary>
        /// Holds only objects built with AbleHide true.
        /// </summary>
        public static List<PhysicObject> PhysicsAbleH = new List<PhysicObject>();

        public bool OverShoot;
        public bool AbleHide;

        /// <summary>
        /// Polygon edges in texture-local coordinates: edge i runs from points[i] to points[i+1],
        /// and the last edge closes back to points[0]. A world position is local + Position -
        /// Animation.Origin.
        /// </summary>
        private List<Line> lines = new List<Line>();
        /// <summary>
        /// Polygon vertices copied from the constructor's list, in local coordinates; they drive
        /// the corner tests.
        /// </summary>
        private List<Vector2> points = new List<Vector2>();
        /// <summary>
        /// Grown outline built by MakeOutline, also local; it can have fewer edges than lines once
        /// loops and short edges are removed.
        /// </summary>
        public List<Line> outLines;
        private bool isDrawLines;

        /// <summary>
        /// Local bounding box of the polygon vertices.
        /// </summary>
        private float boundMinX;
        private float boundMinY;

        private float boundMaxX;
        private float boundMaxY;

        /// <summary>
        /// World copy of the local box, cached; it goes stale when Position changes until
        /// CompPosBound runs.
        /// </summary>
        private Vector2 posMinBound;
        private Vector2 posMaxBound;

        /// <summary>
        /// World box of the outline corners, set only by MakeOutline.
        /// </summary>
        private Vector2 outl_BoundMin;
        private Vector2 outl_BoundMax;
        #endregion

        #region Initialization
        /// <summary>
        /// pointsAll must hold at least one point, because MakeOutline reads outLines[0], which
        /// exists only when lines does. Example: points (0,0), (10,0), (10,5) with Position
        /// (100,50) and Origin (5,5) give posMinBound (95,45) and posMaxBound (105,50).
        /// </summary>
        public PhysicObject(Animation2D animation, int layer, List<Vector2> pointsAll, Vector2 position, bool overS, bool ableH, Color color)
            : base(animation, layer, position, Vector2.Zero, 0.0f, 0.0f, 1, color)
        {
            OverShoot = overS;
            AbleHide = ableH;
            // Saves the starting color so that SetOrigColor can restore it after the color is
            // changed.
            OrigColor = Color;

            // Filling lines from pointsAll & find min/max bound
            if (pointsAll.Count > 0)
            {
                // Seeding min and max from the first point lets the loop use else-if, since a
                // later point cannot be both below the minimum and above the maximum.
                boundMinX = pointsAll[0].X;
                boundMinY = pointsAll[0].Y;

                boundMaxX = pointsAll[0].X;
                boundMaxY = pointsAll[0].Y;

                for (int i = 0; i < pointsAll.Count; i++)
                {
                    points.Add(pointsAll[i]);
                    if (points[i].X < boundMinX) boundMinX = points[i].X;
                    else if (points[i].X > boundMaxX) boundMaxX = points[i].X;
                    if (points[i].Y < boundMinY) boundMinY = points[i].Y;
                    else if (points[i].Y > boundMaxY) boundMaxY = points[i].Y;
                }

                // Consecutive points are joined; with a single point the only edge runs from that
                // point to itself.
                for (int i = 0; i < points.Count - 1; i++) lines.Add(new Line(points[i], points[i + 1]));
                lines.Add(new Line(points[points.Count - 1], points[0]));
            }
            posMinBound = new Vector2(Position.X + boundMinX, Position.Y + boundMinY) - Animation.Origin;
            posMaxBound = new Vector2(Position.X + boundMaxX, Position.Y + boundMaxY) - Animation.Origin;

            // The test is negated: objects that cannot be shot over are the ones that go into
            // PhysicsOverS.
            if (!OverShoot) PhysicsOverS.Add(this);
            if (AbleHide) PhysicsAbleH.Add(this);
            Physics.Add(this);

            // The outline is pushed out by the player radius, so a center tested as a point
            // against outLines keeps that distance from the polygon edges.
            MakeOutline(Config.Player_Base_Radius);
            isDrawLines = true; 
        }

        /// <summary>
        /// Call this after Position changes; outl_BoundMin and outl_BoundMax are not refreshed
        /// here, only in MakeOutline.
        /// </summary>
        public void CompPosBound()
        {
            posMinBound = new Vector2(Position.X + boundMinX, Position.Y + boundMinY) - Animation.Origin;
            posMaxBound = new Vector2(Position.X + boundMaxX, Position.Y + boundMaxY) - Animation.Origin;
        }
        #endregion

        #region Collisions
        /// <summary>
        /// Puts every registered object back to the color saved at construction.
        /// </summary>
        public static void SetOrigColor()
        {
            for (int i = 0; i < Physics.Count; i++) Physics[i].Color = Physics[i].OrigColor;
        }

        /// <summary>
        /// Objects are applied in list order, and a later object may move the sprite again, so the
        /// final position depends on that order.
        /// </summary>
        public static void PhysicCollision(Sprite2D sprite)
        {
            for (int i = 0; i < Physics.Count; i++) Physics[i].ManageCollision(sprite);
        }

        /// <summary>
        /// Each object starts from the position that the previous object left the player at.
        /// </summary>
        public static void PlayerCollision(Player targetPlayer, int index)
        {
            for (int i = 0; i < Physics.Count; i++) {
                Physics[i].ManagePlayerCollision(targetPlayer, index);
            }
        }

        /// <summary>
        /// Returns true as soon as segment A-B crosses any edge of any listed object; an empty list
        /// gives false.
        /// </summary>
        public static bool HideTestAll(Vector2 pointA, Vector2 pointB, List<PhysicObject> inPhysics)
        {
            for (int i = 0; i < inPhysics.Count; i++) if (inPhysics[i].HideTest(pointA, pointB)) return true;
            return false;
        }

        /// <summary>
        /// Stops at the first object in PhysicsOverS whose edges the bullet's step crosses. With
        /// two objects in the path, the point comes from whichever is earlier in the list, not
        /// whichever is nearer. touchP is Zero on false.
        /// </summary>
        public static bool OverShootTestAll(Bullet sprite, out Vector2 touchP)
        {
            touchP = Vector2.Zero;
            for (int i = 0; i < PhysicsOverS.Count; i++)
                if (PhysicsOverS[i].OvershootTest(sprite, out touchP))
                {
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Tests one step of bullet travel, from Position to Position + Direction * Speed, against
        /// every edge after a box check against the bullet's FlyBound box. It returns the hit
        /// nearest the bullet's start; with crossings 12 and 4 units away, the one at 4 wins.
        /// </summary>
        public bool OvershootTest(Bullet sprite, out Vector2 outPoint)
        {
            List<Vector2> intPoints = new List<Vector2>();
            outPoint = Vector2.Zero;
            // Boxes that only touch along a border count as apart.
            if (ContainCheckRectangle(posMinBound, posMaxBound, sprite.FlyBoundMin, sprite.FlyBoundMax))
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    Vector2 intPoint;
                    // Edges are moved into world space here; the bullet segment is already in
                    // world space.
                    if (CheckLineIntersection(true, lines[i].PointA + Position - Animation.Origin, lines[i].PointB + Position - Animation.Origin, 
                        sprite.Position, sprite.Position + sprite.Direction * sprite.Speed, out intPoint))
                    {
                        intPoints.Add(intPoint);
                    }
                }
                if (intPoints.Count == 1)
                {
                    outPoint = intPoints[0];
                    return true;
                }
                else if (intPoints.Count > 1)
                {
                    // The search is seeded with the first hit; the loop then starts at 0 again,
                    // which only repeats that comparison.
                    Vector2 dist = sprite.Position - intPoints[0];
                    float closeDist = dist.Length();
                    int closeInd = 0;
                    for (int i = 0; i < intPoints.Count; i++)
                    {
                        dist = sprite.Position - intPoints[i];
                        if (dist.Length() < closeDist)
                        {
                            closeDist = dist.Length();
                            closeInd = i;
                        }
                    }
                    outPoint = intPoints[closeInd];
                    return true;
                }
                else return false;
            }
            else return false;
        }

        /// <summary>
        /// Both points are in world space. Unlike OvershootTest, this returns on the first edge
        /// crossed and does not look for the nearest.
        /// </summary>
        public bool HideTest(Vector2 pointA, Vector2 pointB)
        {
            float minX = Math.Min(pointA.X, pointB.X);
            float minY = Math.Min(pointA.Y, pointB.Y);

            float maxX = Math.Max(pointA.X, pointB.X);
            float maxY = Math.Max(pointA.Y, pointB.Y);

            // The box is grown by one unit, so a level or upright segment, whose box has no area,
            // is still tested.
            if (ContainCheckRectangle(new Vector2(minX - 1, minY - 1), new Vector2(maxX + 1, maxY + 1), posMinBound, posMaxBound))
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    Vector2 intPoint;
                    if (CheckLineIntersection(true, lines[i].PointA + Position - Animation.Origin, lines[i].PointB + Position - Animation.Origin, pointA, pointB, out intPoint)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Edges are tried first: the first colliding edge moves the sprite and ends the search.
        /// Vertices are tried only when no edge hit, which covers a center lying past the ends of
        /// every nearby edge, and only the first colliding vertex moves the sprite.
        /// </summary>
        private void ManageCollision(Sprite2D sprite)
        {
            bool isNoLineColls = true;
            if (ContainCheck(sprite))
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    if (CheckLineCollision(sprite, lines[i], true))
                    {
                        isNoLineColls = false;
                        break;
                    }
                }

                Vector2 pointer;
                if (isNoLineColls) for (int i = 0; i < points.Count; i++) if (CheckPointCollision(sprite, points[i], out pointer)) { sprite.Position = pointer; break; }
            }
        }

        /// <summary>
        /// Unlike ManageCollision, this gathers the pushed-out position from every edge in contact
        /// before moving and then averages them. Example: edges giving (10,0) and (0,10) put the
        /// player at (5,5). Vertex results are used, also averaged, only when no edge touches.
        /// </summary>
        private void ManagePlayerCollision(Player targetPlayer, int index)
        {
            List<Vector2> intersPoints = new List<Vector2>();
            if (ContainCheck(targetPlayer))
            {
                Vector2 pointer;
                for (int i = 0; i < lines.Count; i++)
                {
                    if (CheckLineCollision2(targetPlayer, lines[i], out pointer)) intersPoints.Add(pointer);
                }
                if (intersPoints.Count == 0)
                {
                    List<Vector2> ptPoints = new List<Vector2>();
                    for (int i = 0; i < points.Count; i++) if (CheckPointCollision(targetPlayer, points[i], out pointer)) ptPoints.Add(pointer);
                    if (ptPoints.Count > 0)
                    {
                        Vector2 averPoint = Vector2.Zero;
                        for (int i = 0; i < ptPoints.Count; i++) averPoint += ptPoints[i];
                        targetPlayer.Position = averPoint / ptPoints.Count;
                    }
                }
                else if (intersPoints.Count == 1)
                {
                    targetPlayer.Position = intersPoints[0];
                }
                else
                {
                    Vector2 averPoint = Vector2.Zero;
                    for (int i = 0; i < intersPoints.Count; i++) averPoint += intersPoints[i];
                    targetPlayer.Position = averPoint / intersPoints.Count;
                }
            }
        }

        public static void PlayerCollisions(Player targetPlayer)
        {
            // A player who did not move since the last frame is left alone.
            if (targetPlayer.LastPosition != targetPlayer.Position)
            {
                List<Vector2> intPoints = new List<Vector2>();
                List<Vector2> intNormals = new List<Vector2>();
                for (int i = 0; i < Physics.Count; )
                {
                    // The player's box is Position ± Animation.Origin, tested against each
                    // object's cached polygon box.
                    if (ContainCheckRectangle(targetPlayer.Position - targetPlayer.Animation.Origin, targetPlayer.Position + targetPlayer.Animation.Origin,
                        Physics[i].posMinBound, Physics[i].posMaxBound))
                    {
                        Vector2 intersPoint;
                        for (int pIdx = 0; pIdx < Physics[i].lines.Count; pIdx++)
                        {
                            // Probes from the player's center a distance BaseRadius along
                            // -NormVector of each edge. A crossing means the center lies within
                            // BaseRadius on the +NormVector side of that edge.
                            if (Physics[i].CheckLineIntersection(true, targetPlayer.Position + targetPlayer.CenterOffset, targetPlayer.Position + targetPlayer.CenterOffset -
                                Physics[i].lines[pIdx].NormVector() * targetPlayer.BaseRadius,
                                Physics[i].lines[pIdx].PointA + Physics[i].Position - Physics[i].Animation.Origin,
                                Physics[i].lines[pIdx].PointB + Physics[i].Position - Physics[i].Animation.Origin, out intersPoint))
                            {
                                intPoints.Add(intersPoint);
                                intNormals.Add(Physics[i].lines[pIdx].NormVector());
                            }
                        }
                    }
                    i++;
                }
                // Places the center BaseRadius beyond the crossing along -NormVector, the same
                // side that CheckLineCollision pushes sprites to. Example: crossing (50,20),
                // normal (0,1) and radius 8 give a center at (50,12).
                if (intPoints.Count == 1) targetPlayer.Position = intPoints[0] - targetPlayer.CenterOffset - intNormals[0] * targetPlayer.BaseRadius;
                else if (intPoints.Count > 1)
                {
                    // With several crossings, the one nearest the player's current center wins.
                    Vector2 dist = targetPlayer.Position + targetPlayer.CenterOffset - intPoints[0];
                    float closeDist = dist.Length();
                    int closeInd = 0;
                    for (int i = 0; i < intPoints.Count; i++)
                    {
                        dist = targetPlayer.Position + targetPlayer.CenterOffset - intPoints[i];
                        if (dist.Length() < closeDist)
                        {
                            closeDist = dist.Length();
                            closeInd = i;
                        }
                    }
                    targetPlayer.Position = intPoints[closeInd] - targetPlayer.CenterOffset - intNormals[closeInd] * targetPlayer.BaseRadius;
                }
            }
        }

        /// <summary>
        /// Treats Animation.Origin as the half-size of the sprite's box around Position. The
        /// overlap must be strictly positive, so boxes that only touch give false.
        /// </summary>
        public bool ContainCheck(Sprite2D sprite)
        {
            float minX = Math.Max(posMinBound.X, sprite.Position.X - sprite.Animation.Origin.X);
            float minY = Math.Max(posMinBound.Y, sprite.Position.Y - sprite.Animation.Origin.Y);
            float maxX = Math.Min(posMaxBound.X, sprite.Position.X + sprite.Animation.Origin.X);
            float maxY = Math.Min(posMaxBound.Y, sprite.Position.Y + sprite.Animation.Origin.Y);

            return (maxX - minX > 0 && maxY - minY > 0);
        }

        /// <summary>
        /// The first pair is one box's min and max and the second pair the other box's, so swapping
        /// the boxes gives the same result. Example: (0,0)-(10,10) against (10,0)-(20,10) leaves a
        /// width of 10 - 10 = 0, so false.
        /// </summary>
        public static bool ContainCheckRectangle(Vector2 point1, Vector2 point2, Vector2 minBound, Vector2 maxBound)
        {
            float minX = Math.Max(minBound.X, point1.X);
            float minY = Math.Max(minBound.Y, point1.Y);
            float maxX = Math.Min(maxBound.X, point2.X);
            float maxY = Math.Min(maxBound.Y, point2.Y);

            return (maxX - minX > 0 && maxY - minY > 0);
        }

        /// <summary>
        /// Inclusive test of a world point against the outline box, grown by offset on every side.
        /// </summary>
        public bool ContainCheckPoint1(Vector2 point1, float offset)
        {
            if (point1.X >= outl_BoundMin.X - offset && point1.X <= outl_BoundMax.X + offset &&
                point1.Y >= outl_BoundMin.Y - offset && point1.Y <= outl_BoundMax.Y + offset) return true;
            else return false;
        }

        /// <summary>
        /// point starts in local coordinates and is moved to world space. Example: with BaseRadius
        /// 10, a center 8.5 from the vertex is a hit, while one at 9.5 is not, because the -1
        /// leaves one unit of slack. xPoint is a Position, not a center, so CenterOffset is
        /// subtracted.
        /// </summary>
        private bool CheckPointCollision(Sprite2D sprite, Vector2 point, out Vector2 xPoint)
        {
            xPoint = Vector2.Zero;
            point += Position - Animation.Origin;
            Vector2 normVector = sprite.Position + sprite.CenterOffset - point;

            float len = normVector.Length();
            normVector.Normalize();
            if (len < sprite.BaseRadius - 1)
            {
                // Moves the center straight away from the vertex until it is exactly BaseRadius
                // from it.
                xPoint = point + normVector * sprite.BaseRadius - sprite.CenterOffset;
                return true;
            }
            else return false;
        }

        /// <summary>
        /// dot becomes t = (AB·AC) / |AB|², where the center projects onto the edge: 0 at PointA
        /// and 1 at PointB. dirVector uses the local ends, but the shift cancels in the difference.
        /// Example: A (0,0), B (10,0) and center (4,-3) give t = 40/100 = 0.4 and a negated signed
        /// distance of -(10·-3)/10 = 3, so with BaseRadius 5 the sprite is pushed.
        /// </summary>
        private bool CheckLineCollision(Sprite2D sprite, Line line, bool modPos)
        {
            float dot = DotProduct(line.PointA + Position - Animation.Origin, line.PointB + Position - Animation.Origin, sprite.Position + sprite.CenterOffset);
            Vector2 dirVector = new Vector2(line.PointB.X - line.PointA.X, line.PointB.Y - line.PointA.Y);
            dot /= dirVector.Length() * dirVector.Length();

            if (dot >= 0 && dot <= 1)
            {
                float lineSpriteDistance = -DistanceSegmentPoint(line.PointA + Position - Animation.Origin, line.PointB + Position - Animation.Origin, sprite.Position + sprite.CenterOffset);
                // Only one side of each edge counts; a center on the line or on the far side is
                // ignored.
                if (lineSpriteDistance > 0 && lineSpriteDistance < sprite.BaseRadius)
                {
                    if (modPos)
                    {
                        Vector2 interPoint;
                        // Foot of the perpendicular: PointA moved t of the way along the edge, as
                        // DirVector times Length.
                        interPoint = line.PointA + Position - Animation.Origin + line.DirVector() * line.Length() * dot;

                        // The center goes BaseRadius along -NormVector from the foot, and
                        // CenterOffset is then taken off to get Position.
                        sprite.Position = interPoint - line.NormVector() * sprite.BaseRadius - sprite.CenterOffset;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Probes from the trooper's center toward a point two tile heights along +NormVector from
        /// its Position, and counts a hit only if the crossing is within BaseRadius of Position. On
        /// a hit the trooper is tied to the outline: it records the object, a world copy of the
        /// outline, the edge index and its direction of travel along the outline, then stops and
        /// enters a turning state.
        /// </summary>
        private bool CheckLineCollision1(TrooperEnemy sprite, Line line, bool modPos)
        {
            Vector2 collPoint = sprite.Position + line.NormVector() * sprite.Animation.TileHeight * 2;
            Vector2 interPoint;
            if (!CheckLineIntersection(true, line.PointA + Position - Animation.Origin, line.PointB + Position - Animation.Origin, sprite.Position + sprite.CenterOffset, collPoint, out interPoint)) return false;
            else if ((sprite.Position - interPoint).Length() < sprite.BaseRadius)
            {
                // These fields are set before the outline search, so they stay set even when that
                // search finds nothing and the method returns false.
                sprite.CollPhysic = this;
                sprite.CollOutlines = new List<Line>();
                for (int i = 0; i < outLines.Count; i++) sprite.CollOutlines.Add(new Line(outLines[i].PointA + Position - Animation.Origin, outLines[i].PointB + Position - Animation.Origin));

                int i1;
                Vector2 crossPoint = Vector2.Zero;

                // First takes the point two radii back from the wall. The crossing of that move
                // with the outline then gives the point on the outline.
                Vector2 backPoint = interPoint - line.NormVector() * sprite.BaseRadius * 2 - sprite.CenterOffset;
                for (i1 = 0; i1 < outLines.Count; i1++)
                {
                    if (CheckLineIntersection(true, interPoint, backPoint,
                        outLines[i1].PointA + Position - Animation.Origin, outLines[i1].PointB + Position - Animation.Origin, out crossPoint))
                    {
                        break;
                    }
                }
                // If no outline edge is crossed there is no point to stand on, and the trooper
                // stays where it is.
                if (i1 == outLines.Count) return false;
                sprite.Position = crossPoint;
                sprite.BorderIndex = i1;
                // Angle from the edge's direction to the trooper's heading, wrapped to -π..π.
                // BorderInc is chosen only on first contact and then keeps the trooper's direction
                // along the outline. Example: a heading of 30° against an edge at 0° gives 30°,
                // under 90°, so +1; a heading of 150° gives -1.
                float angle1 = MathHelper.WrapAngle((float)Math.Atan2(sprite.Direction.Y, sprite.Direction.X) -
                    (float)Math.Atan2(line.DirVector().Y, line.DirVector().X));
                if (sprite.BorderInc == 0)
                {
                    if (Math.Abs(angle1) < Math.PI * 0.5) sprite.BorderInc = 1;
                    else sprite.BorderInc = -1;
                }
                if (sprite.BorderInc == 1) sprite.Direction = outLines[i1].DirVector();
                else sprite.Direction = -outLines[i1].DirVector();

                // Target heading that the trooper turns toward while in RotToNextPoint.
                sprite.BorderDestRot = MathHelper.WrapAngle((float)Math.Atan2(sprite.Direction.Y, sprite.Direction.X));

                sprite.Speed = 0.0f;
                sprite.TrooperState = TrEnemyState.RotToNextPoint;
                sprite.StartAnim(0, 23, sprite.CurrentFrame, AnimPlayMode.Loop);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same test as CheckLineCollision, but it returns the pushed-out Position in xPoint and
        /// never moves the sprite.
        /// </summary>
        private bool CheckLineCollision2(Sprite2D sprite, Line line, out Vector2 xPoint)
        {
            xPoint = Vector2.Zero;
            float dot = DotProduct(line.PointA + Position - Animation.Origin, line.PointB + Position - Animation.Origin, sprite.Position + sprite.CenterOffset);
            Vector2 dirVector = new Vector2(line.PointB.X - line.PointA.X, line.PointB.Y - line.PointA.Y);
            dot /= dirVector.Length() * dirVector.Length();

            if (dot >= 0 && dot <= 1)
            {
                float lineSpriteDistance = -DistanceSegmentPoint(line.PointA + Position - Animation.Origin, line.PointB + Position - Animation.Origin, sprite.Position + sprite.CenterOffset);
                if (lineSpriteDistance > 0 && lineSpriteDistance < sprite.BaseRadius)
                {
                    Vector2 interPoint;
                    interPoint = line.PointA + Position - Animation.Origin + line.DirVector() * line.Length() * dot;
                    xPoint = interPoint - line.NormVector() * sprite.BaseRadius - sprite.CenterOffset;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Parametric crossing of line p1-p2 with line p3-p4, where ua is the place along p1-p2 and
        /// ub the place along p3-p4. Parallel or collinear lines give false with crossPoint Zero.
        /// With ifCross true, both segments must contain the crossing, ends included; with false,
        /// any non-parallel pair gives true. Example: (0,0)-(10,0) and (5,-5)-(5,5) give
        /// denominator 100 and ua = ub = 0.5, so crossing (5,0).
        /// </summary>
        private bool CheckLineIntersection(bool ifCross, Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, out Vector2 crossPoint)
        {
            crossPoint = Vector2.Zero;
          
            float denominator = (p4.Y - p3.Y) * (p2.X - p1.X) - (p4.X - p3.X) * (p2.Y - p1.Y);
            if (denominator == 0) return false;

            float ua = ((p4.X - p3.X) * (p1.Y - p3.Y) - (p4.Y - p3.Y) * (p1.X - p3.X)) / denominator;
            float ub = ((p2.X - p1.X) * (p1.Y - p3.Y) - (p2.Y - p1.Y) * (p1.X - p3.X)) / denominator;

            float x = p1.X + ua * (p2.X - p1.X);
            float y = p1.Y + ua * (p2.Y - p1.Y);

            crossPoint = new Vector2(x, y);
            if (ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1) return true;
            else if (ifCross) return false;
            else return true;
        }

        /// <summary>
        /// Same as CheckLineIntersection except that the ends are excluded, so edges sharing only
        /// an end point do not count. MakeOutline relies on this to ignore neighbours that meet at
        /// a corner.
        /// </summary>
        private bool CheckLineIntersectionNotEnds(bool ifCross, Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, out Vector2 crossPoint)
        {
            crossPoint = Vector2.Zero;

            float denominator = (p4.Y - p3.Y) * (p2.X - p1.X) - (p4.X - p3.X) * (p2.Y - p1.Y);
            if (denominator == 0) return false;

            float ua = ((p4.X - p3.X) * (p1.Y - p3.Y) - (p4.Y - p3.Y) * (p1.X - p3.X)) / denominator;
            float ub = ((p2.X - p1.X) * (p1.Y - p3.Y) - (p2.Y - p1.Y) * (p1.X - p3.X)) / denominator;

            float x = p1.X + ua * (p2.X - p1.X);
            float y = p1.Y + ua * (p2.Y - p1.Y);

            crossPoint = new Vector2(x, y);
            if (ua > 0 && ua < 1 && ub > 0 && ub < 1) return true;
            else if (ifCross) return false;
            else return true;
        }

        /// <summary>
        /// Twice the signed area of triangle ABC; its sign tells which side of line AB point C lies
        /// on.
        /// </summary>
        private float CrossProduct(Vector2 pointA, Vector2 pointB, Vector2 pointC)
        {
            Vector2 vectorAB = new Vector2(pointB.X - pointA.X, pointB.Y - pointA.Y);
            Vector2 vectorAC = new Vector2(pointC.X - pointA.X, pointC.Y - pointA.Y);

            return vectorAB.X * vectorAC.Y - vectorAB.Y * vectorAC.X;
        }

        private float DotProduct(Vector2 pointA, Vector2 pointB, Vector2 pointC)
        {
            Vector2 vectorAB = new Vector2(pointB.X - pointA.X, pointB.Y - pointA.Y);
            Vector2 vectorAC = new Vector2(pointC.X - pointA.X, pointC.Y - pointA.Y);

            return vectorAB.X * vectorAC.X + vectorAB.Y * vectorAC.Y;
        }

        /// <summary>
        /// Signed distance from P to the endless line through A and B, not clamped to the segment;
        /// the callers here check the projection range first.
        /// </summary>
        private float DistanceSegmentPoint(Vector2 pointA, Vector2 pointB, Vector2 pointP)
        {
            Vector2 vectorAB = new Vector2(pointB.X - pointA.X, pointB.Y - pointA.Y);
            return CrossProduct(pointA, pointB, pointP) / vectorAB.Length();
        }
        #endregion

        #region Outline
        /// <summary>
        /// Builds outLines in four passes: shift every edge by amount along -NormVector, join
        /// neighbours where their lines cross, cut out loops where non-neighbouring edges cross,
        /// and merge edges shorter than 5 units. It then stores the outline box in world space.
        /// lines must not be empty.
        /// </summary>
        public void MakeOutline(float amount)
        {
            outLines = new List<Line>();
            Vector2 crossPoint = Vector2.Zero;

            for (int i = 0; i < lines.Count; i++)
            {
                Line xLine = new Line(lines[i].PointA - lines[i].NormVector() * amount, lines[i].PointB - lines[i].NormVector() * amount);
                outLines.Add(xLine);
            }

            for (int i = 0; i < outLines.Count; i++)
            {
                // Wraps around so that the last edge joins the first.
                int next = (i + 1) % outLines.Count;

                // With ifCross false, the ends are extended or trimmed to where the endless lines
                // cross; parallel neighbours keep their own ends.
                if (CheckLineIntersection(false, outLines[i].PointA, outLines[i].PointB, outLines[next].PointA, outLines[next].PointB, out crossPoint))
                {
                    outLines[i].PointB = new Vector2(crossPoint.X, crossPoint.Y);
                    outLines[next].PointA = new Vector2(crossPoint.X, crossPoint.Y);
                }
            }
            
            // Walks the edges from last to first and looks back from each one for an edge it
            // crosses strictly; the edges in between are dropped and both crossing edges are cut
            // at the crossing. Example with six edges: if edge 5 crosses edge 2, edges 4 and 3 are
            // removed, edge 5 moves to index 3 and starts at the crossing, edge 2 ends there, and
            // the walk continues from index 2.
            for (int i1 = outLines.Count - 1; i1 >= 0; i1--)
            {
                int next = -1;
                int prev = 0;
                Vector2 nextCross = Vector2.Zero;
                // The last hit in this loop wins, so next is the crossing edge found furthest
                // back, with the index wrapping past 0.
                for (int j = 1; j < outLines.Count; j++)
                {
                    prev = i1 - j;
                    if (prev < 0) prev += outLines.Count;
                    // crossPoint is overwritten on every test, so the crossing of the edge stored
                    // in next is kept in nextCross.
                    if (CheckLineIntersectionNotEnds(true, outLines[i1].PointA, outLines[i1].PointB, outLines[prev].PointA, outLines[prev].PointB, out crossPoint)) { next = prev; nextCross = crossPoint; }
                }
                if (next != -1)
                {
                    for (int del = i1 - 1; del > next; del--) outLines.RemoveAt(del);
                    i1 = next + 1;
                    outLines[i1].PointA = new Vector2(nextCross.X, nextCross.Y);
                    outLines[next].PointB = new Vector2(nextCross.X, nextCross.Y);
                }
            }

            for (int i1 = outLines.Count - 1; i1 >= 0; i1--)
            {
                // Example: an edge from (0,0) to (3,0) has length 3, so (1.5,0) becomes the end of
                // the previous edge and the start of the next, and the edge is dropped. Merging
                // stops once only two edges are left.
                if (outLines.Count > 2 && outLines[i1].Length() < 5)
                {
                    int prev = i1 - 1;
                    if (prev < 0) prev = outLines.Count - 1;
                    int next = i1 + 1;
                    if (next > outLines.Count - 1) next = 0;

                    Vector2 avPoint = (outLines[i1].PointA + outLines[i1].PointB) / 2.0f;

                    outLines[next].PointA = avPoint;
                    outLines[prev].PointB = avPoint;

                    outLines.RemoveAt(i1);
                }
            }

            // Only each edge's start point is read, which covers the corners where consecutive
            // edges were joined.
            float boundMinX = outLines[0].PointA.X;
            float boundMinY = outLines[0].PointA.Y;

            float boundMaxX = outLines[0].PointA.X;
            float boundMaxY = outLines[0].PointA.Y;

            for (int i1 = 0; i1 < outLines.Count; i1++)
            {
                if (outLines[i1].PointA.X < boundMinX) boundMinX = outLines[i1].PointA.X; else if (outLines[i1].PointA.X > boundMaxX) boundMaxX = outLines[i1].PointA.X;
                if (outLines[i1].PointA.Y < boundMinY) boundMinY = outLines[i1].PointA.Y; else if (outLines[i1].PointA.Y > boundMaxY) boundMaxY = outLines[i1].PointA.Y;
            }

            // Converts from local to world space, as is done for the polygon box.
            outl_BoundMin = new Vector2(boundMinX, boundMinY) + Position - Animation.Origin;
            outl_BoundMax = new Vector2(boundMaxX, boundMaxY) + Position - Animation.Origin;
        }

        /// <summary>
        /// Compares only the X of each edge's end with the X of the next edge's start; Y is not
        /// checked.
        /// </summary>
        private bool CheckOutline()
        {
            for (int i = 0; i < outLines.Count; i++)
            {
                int next = (i + 1) % outLines.Count;
                if (outLines[i].PointB.X != outLines[next].PointA.X) return false;
            }
            return true;
        }

        /// <summary>
        /// Paints lines into the texture's own pixels. It reads every pixel, steps one DirVector
        /// per pixel for floor(Length + 1) steps, paints white where in bounds, marks each line's
        /// start red, and writes the array back. Lines are in texture coordinates, and the index is
        /// row * width + column, so (3,2) in a 16-wide texture is 35.
        /// </summary>
        private void DrawLines(List<Line> drawLines)
        {
            int i;
            Color[] texColors = new Color[Animation.Texture.Width * Animation.Texture.Height];
            Animation.Texture.GetData<Color>(texColors);
            for (int i1 = 0; i1 < drawLines.Count; i1++)
            {
                int length = (int)Math.Floor(drawLines[i1].Length() + 1);
                Vector2 position = drawLines[i1].PointA;
                for (int j = 0; j < length; j++)
                {
                    if (position.X >= 0 && position.X < Animation.Texture.Width && position.Y >= 0 && position.Y < Animation.Texture.Height)
                    {
                        i = (int)position.Y * Animation.Texture.Width + (int)position.X;
                        texColors[i] = Color.White;
                    }
                    position += drawLines[i1].DirVector();
                }
                if (drawLines[i1].PointA.X >= 0 && drawLines[i1].PointA.X < Animation.Texture.Width && drawLines[i1].PointA.Y >= 0 && drawLines[i1].PointA.Y < Animation.Texture.Height)
                {
                    i = (int)drawLines[i1].PointA.Y * Animation.Texture.Width + (int)drawLines[i1].PointA.X;
                    texColors[i] = Color.Red;
                }
            }
            Animation.Texture.SetData<Color>(texColors);

        }

        /// <summary>
        /// Draws only when the outline box overlaps the view from Player.CameraOffset to
        /// CameraOffset plus the play window size. Each line becomes one white 1x1 texture per
        /// whole unit of its length, placed in world space plus Sprite2D.Offset.
        /// </summary>
        private void DrawLines1(SpriteBatch spritebatch, List<Line> drawLines)
        {
            if (ContainCheckRectangle(outl_BoundMin, outl_BoundMax, 
                Player.CameraOffset, new Vector2(Player.CameraOffset.X + Config.PlayWindow_Width, Player.CameraOffset.Y + Config.PlayWindow_Height)))
            {
                for (int i = 0; i < drawLines.Count; i++)
                {
                    int length = (int)drawLines[i].Length();
                    Vector2 direct = drawLines[i].DirVector();
                    for (int j = 0; j < length; j++)
                        spritebatch.Draw(Config.White_1x1.Texture,
                            Position - Animation.Origin + drawLines[i].PointA + Sprite2D.Offset + j * direct, Color.White);
                }
            }
        }
        #endregion

        #region Static Box methods
        /// <summary>
        /// Checks every registered object against the query box, using the outline boxes rather
        /// than the polygon boxes.
        /// </summary>
        public static List<PhysicObject> GetPhysicsInBox_OutL(Vector2 minXY, Vector2 maxXY)
        {
            List<PhysicObject> retList = new List<PhysicObject>();
            for (int i = 0; i < Physics.Count; i++) if (ContainCheckRectangle(minXY, maxXY, Physics[i].outl_BoundMin, Physics[i].outl_BoundMax)) retList.Add(Physics[i]);

            return retList;
        }

        /// <summary>
        /// Filters only the given list, using the polygon boxes.
        /// </summary>
        public static List<PhysicObject> GetPhysicsInBox_NormL(Vector2 minXY, Vector2 maxXY, List<PhysicObject> phContain)
        {
            List<PhysicObject> retList = new List<PhysicObject>();
            for (int i = 0; i < phContain.Count; i++) if (ContainCheckRectangle(minXY, maxXY, phContain[i].posMinBound, phContain[i].posMaxBound)) retList.Add(phContain[i]);

            return retList;
        }
        #endregion

        #region Hide
        /// <summary>
        /// Stops at the first contact found, after moving the sprite out of it, so later objects in
        /// the list are not tested. Edges are tried before vertices, as in ManageCollision.
        /// </summary>
        public static bool DetectCollision(Sprite2D sprite, List<PhysicObject> localPhysics)
        {
            for (int i = 0; i < localPhysics.Count; i++)
            {
                if (localPhysics[i].ContainCheck(sprite))
                {
                    for (int j = 0; j < localPhysics[i].lines.Count; j++)
                        if (localPhysics[i].CheckLineCollision(sprite, localPhysics[i].lines[j], true)) return true;
                    Vector2 pointer;
                    for (int j = 0; j < localPhysics[i].points.Count; j++)
                        if (localPhysics[i].CheckPointCollision(sprite, localPhysics[i].points[j], out pointer)) { sprite.Position = pointer; return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Treats the sprite's center as a point moving from LastPosition to Position and cuts that
        /// move at an outline edge it crosses, skipping the object already held in phyObj. On a
        /// hit, phyObj and linIdx receive the object and the outline edge index; on a miss both are
        /// left unchanged.
        /// </summary>
        public static bool DetectCollision1(Sprite2D sprite, List<PhysicObject> localPhysics, ref PhysicObject phyObj, ref int linIdx)
        {
            List<Vector2> intPoints = new List<Vector2>();
            List<int> ints1 = new List<int>();
            List<int> ints2 = new List<int>();
            for (int i = 0; i < localPhysics.Count; i++)
            {
                // Tests the sprite's box against each object's outline box.
                if (phyObj != localPhysics[i] && ContainCheckRectangle(sprite.Position - sprite.Animation.Origin, sprite.Position + sprite.Animation.Origin,
                    localPhysics[i].outl_BoundMin, localPhysics[i].outl_BoundMax))
                {
                    for (int j = 0; j < localPhysics[i].outLines.Count; j++)
                    {
                        Vector2 intersPoint;
                        if (localPhysics[i].CheckLineIntersection(true, sprite.LastPosition + sprite.CenterOffset, sprite.Position + sprite.CenterOffset,
                            localPhysics[i].outLines[j].PointA + localPhysics[i].Position - localPhysics[i].Animation.Origin,
                            localPhysics[i].outLines[j].PointB + localPhysics[i].Position - localPhysics[i].Animation.Origin, out intersPoint))
                        {
                            intPoints.Add(intersPoint);
                            ints1.Add(i);
                            ints2.Add(j);
                        }
                    }
                }
            }

            if (intPoints.Count == 1)
            {
                sprite.Position = intPoints[0] - sprite.CenterOffset;
                phyObj = localPhysics[ints1[0]];
                linIdx = ints2[0];
                return true;
            }
            else if (intPoints.Count > 1)
            {
                // With several crossings, the one nearest the start of the move wins; crossings 3
                // and 7 units from the starting center pick the one at 3.
                Vector2 dist = sprite.LastPosition + sprite.CenterOffset - intPoints[0];
                float closeDist = dist.Length();
                int closeInd = 0;
                for (int i = 0; i < intPoints.Count; i++)
                {
                    dist = sprite.LastPosition + sprite.CenterOffset - intPoints[i];
                    if (dist.Length() < closeDist)
                    {
                        closeDist = dist.Length();
                        closeInd = i;
                    }
                }
                sprite.Position = intPoints[closeInd] - sprite.CenterOffset;
                phyObj = localPhysics[ints1[closeInd]];
                linIdx = ints2[closeInd];
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Returns true when the segment crosses none of inLines and false at the first crossing.
        /// inLines are shifted by this object's Position - Origin, so they must be in its local
        /// coordinates.
        /// </summary>
        public bool DetectLinesIntersection(Vector2 point1, Vector2 point2, List<Line> inLines)
        {
            Vector2 intersPoint;
            for (int i = 0; i < inLines.Count; i++)
                if (CheckLineIntersection(true, point1, point2, inLines[i].PointA + Position - Animation.Origin, inLines[i].PointB + Position - Animation.Origin, out intersPoint)) return false;

            return true;
        }
        #endregion

        #region Debug Support Draw
        /// <summary>
        /// Adds one pixel per vertex and a red pixel at each corner of the polygon box to the
        /// render list.
        /// </summary>
        public override void DrawToRenderList(List<RenderUnit> toRender)
        {
            for (int i = 0; i < points.Count; i++) toRender.Add(new RenderUnit(Config.White_1x1.Texture, Position + points[i] + Sprite2D.Offset, new Rectangle(0, 0, 1, 1), 
                Vector2.Zero, Rotation, Scale, Color, true));
            toRender.Add(new RenderUnit(Config.White_1x1.Texture, posMinBound + Sprite2D.Offset, new Rectangle(0, 0, 1, 1),
               Vector2.Zero, Rotation, Scale, Color.Red, true));
            toRender.Add(new RenderUnit(Config.White_1x1.Texture, posMaxBound + Sprite2D.Offset, new Rectangle(0, 0, 1, 1),
               Vector2.Zero, Rotation, Scale, Color.Red, true));
        }
        #endregion
    }
}
