// Stand-in for Klak.VectorMath's DTweenVector3: a point that follows its target as a critically
// damped spring of angular frequency omega, one DTween an axis.
using UnityEngine;

namespace Klak.VectorMath
{
    public struct DTweenVector3
    {
        public Vector3 position;
        public Vector3 velocity;
        public float omega;

        public DTweenVector3(Vector3 position, float omega)
        {
            this.position = position;
            this.velocity = Vector3.zero;
            this.omega = omega;
        }

        public void Step(Vector3 target, float deltaTime)
        {
            DTween x = new DTween(position.x, omega) { velocity = velocity.x };
            DTween y = new DTween(position.y, omega) { velocity = velocity.y };
            DTween z = new DTween(position.z, omega) { velocity = velocity.z };
            x.Step(target.x, deltaTime);
            y.Step(target.y, deltaTime);
            z.Step(target.z, deltaTime);
            position = new Vector3(x.position, y.position, z.position);
            velocity = new Vector3(x.velocity, y.velocity, z.velocity);
        }

        public static implicit operator Vector3(DTweenVector3 tween)
        {
            return tween.position;
        }
    }
}
