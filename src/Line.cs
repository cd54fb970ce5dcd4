/*
 * Represents a 2D segment with two public, mutable endpoints, and computes from them its length,
 * its unit direction from PointA to PointB, and the perpendicular obtained by rotating that
 * direction.
 */
using System;
using Microsoft.Xna.Framework;

namespace DalneTix {
    public class Line {
        public Vector2 PointA;
        public Vector2 PointB;
        public Line(Vector2 pA, Vector2 pB) {
            PointA = pA;
            PointB = pB;
        }

        public float Length() {
            Vector2 temp = new Vector2(PointB.X - PointA.X, PointB.Y - PointA.Y);
            return temp.Length();
        }

        public Vector2 DirVector() {
            Vector2 temp = new Vector2(PointB.X - PointA.X, PointB.Y - PointA.Y);
            temp.Normalize();
            return temp;
        }
        public Vector2 NormVector() {
            Vector2 temp = new Vector2(PointB.X - PointA.X, PointB.Y - PointA.Y);
            temp.Normalize();
            // Rotating the unit direction by swapping components and negating Y turns (1,0) into
            // (0,1), giving a unit perpendicular.
            return new Vector2(-temp.Y, temp.X);
        }

    }
}
