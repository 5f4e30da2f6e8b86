// Stand-in for Klak.VectorMath's DTween: a float that follows its target as a critically damped
// spring of angular frequency omega.
using UnityEngine;

namespace Klak.VectorMath
{
    public struct DTween
    {
        public float position;
        public float velocity;
        public float omega;

        public DTween(float position, float omega)
        {
            this.position = position;
            this.velocity = 0;
            this.omega = omega;
        }

        /// <summary>
        /// Advances the spring by deltaTime towards target, with the exact solution of
        /// x'' = -omega^2 (x - target) - 2 omega x'.
        /// </summary>
        public void Step(float target, float deltaTime)
        {
            float offset = position - target;
            float decay = (float)System.Math.Exp(-omega * deltaTime);
            float slope = velocity + omega * offset;
            position = target + (offset + slope * deltaTime) * decay;
            velocity = (slope - omega * (offset + slope * deltaTime)) * decay;
        }

        public static implicit operator float(DTween tween)
        {
            return tween.position;
        }
    }
}
