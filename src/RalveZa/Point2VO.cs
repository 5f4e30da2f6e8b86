/*
 * Serializable mutable form of a grid point, with ToPoint2 converting it to a Point2 value.
 */
using System;
using UnityEngine;

namespace RalveZa
{
    [Serializable]
    public class Point2VO
    {
        public int x;
        public int y;

        public Point2VO()
        {
            
        }

        public Point2 ToPoint2()
        {
            return new Point2(x, y);
        }
    }
}
