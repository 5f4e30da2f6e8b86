using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// The camera shot on an HQ hit by the laser: placed on the building, shaken on impact.
    /// </summary>
    public class HqLaserCameraShot : MonoBehaviour
    {
        public CameraShot shot;
        public Shaker shaker;
        public Transform shotOffsetter;

        public void Setup(Vector3 worldPosition)
        {
            shotOffsetter.position = worldPosition;
        }
    }
}
