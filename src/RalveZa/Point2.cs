/*
 * Integer grid coordinate with Euclidean and Manhattan distances, arithmetic and equality
 * operators, and conversions from Vector3 and to Vector2. north is (0,-1), so y grows toward
 * south.
 */
using System;
using UnityEngine;

namespace RalveZa
{
    [Serializable]
    public struct Point2
    {
        public int x;
        public int y;

        public static Point2 zero = new Point2(0, 0);
        public static Point2 one = new Point2(1, 1);
        public static Point2 north = new Point2(0, -1);
        public static Point2 south = new Point2(0, 1);
        public static Point2 west = new Point2(-1, 0);
        public static Point2 east = new Point2(1, 0);

        public Point2(int x = 0, int y = 0)
        {
            this.x = x;
            this.y = y;
        }
        
        /// <summary>
        /// Rounds x and y to the nearest integer and drops z.
        /// </summary>
        public Point2(Vector3 vec)
        {
            this.x = Mathf.RoundToInt(vec.x);
            this.y = Mathf.RoundToInt(vec.y);
        }

        /// <summary>
        /// Returns the unit step along the dominant axis: (3,-5) gives (0,-1) and (-4,2) gives
        /// (-1,0). The tie test compares x and y themselves, so (2,2) goes horizontal to (1,0) only
        /// when preferHorizontal is true, while (3,-3) always gives (0,-1). (0,0) gives zero.
        /// </summary>
        public Point2 GetMajorAxis(bool preferHorizontal = true)
        {
            int factorX = 0;
            int factorY = 0;
            
            int absX = Mathf.Abs(x);
            int absY = Mathf.Abs(y);

            if ((absX > absY) || (x == y && preferHorizontal))
            {
                if (x != 0)
                {
                    factorX = (x > 0) ? 1 : -1;
                }
            }         
            else
            {
                if (y != 0)
                {
                    factorY = (y > 0) ? 1 : -1;
                }
            }

            return new Point2(factorX, factorY);
        }
        
        public static float Distance(Point2 p1, Point2 p2)
        {
            // Straight-line distance: from (0,0) to (3,4) it is 5.
            return Mathf.Sqrt(Mathf.Pow(p1.x - p2.x, 2) + Mathf.Pow(p1.y - p2.y, 2));
        }

        public static int GridDistance(Point2 from, Point2 to)
        {
            // Counts grid steps without diagonals: from (0,0) to (3,4) it is 7.
            return Mathf.Abs(to.x - from.x) + Mathf.Abs(to.y - from.y);
        }

        public static Point2 operator +(Point2 pA, Point2 pB)
        {
            return new Point2(pA.x + pB.x, pA.y + pB.y);
        }

        public static Point2 operator -(Point2 pA, Point2 pB)
        {
            return new Point2(pA.x - pB.x, pA.y - pB.y);
        }

        public static bool operator ==(Point2 pA, Point2 pB)
        {
            return pA.Equals(pB);
        }

        public static Point2 operator *(Point2 p, int x)
        {
            return new Point2(p.x * x, p.y * x);
        }
        
        public static Point2 operator *(int x, Point2 p)
        {
            return new Point2(p.x * x, p.y * x);
        }
        
        public static bool operator !=(Point2 pA, Point2 pB)
        {
            return !(pA.Equals(pB));
        }
        
        public static implicit operator Vector2(Point2 p)
        {
            return new Vector2(p.x, p.y);
        }

        public Vector2 ToVector2()
        {
            return new Vector2(x, y);
        }

        public override string ToString()
        {
            // Formats as "[3,-1]".
            return "[" + x + "," + y +"]";
        }

        public bool Equals(Point2 other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            return obj is Point2 && Equals((Point2) obj);
        }

        /// <summary>
        /// unchecked lets x*397 wrap instead of throwing in a checked context; (1,2) hashes to 397
        /// ^ 2 = 399.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (x*397) ^ y;
            }
        }
    }
}
