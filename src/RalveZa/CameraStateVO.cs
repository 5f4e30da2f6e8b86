/*
 * Holds a camera pose plus focus, zoom and lens values, and blends two such states.
 */
using UnityEngine;

namespace RalveZa
{
    public struct CameraStateVO
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 focalPoint;
        public float zoomPercentage;
        public float fov;
        public float aperture;

        /// <summary>
        /// Each field is interpolated on its own, and Unity's Lerp clamps t to 0..1. For example,
        /// fov 40 and 60 give 50 at t = 0.5, and t = 2 gives the right state.
        /// </summary>
        public static CameraStateVO Lerp(CameraStateVO left, CameraStateVO right, float t)
        {
            return new CameraStateVO() {
                position = Vector3.Lerp(left.position, right.position, t),
                rotation = Quaternion.Lerp(left.rotation, right.rotation, t),
                focalPoint = Vector3.Lerp(left.focalPoint, right.focalPoint, t),
                zoomPercentage = Mathf.Lerp(left.zoomPercentage, right.zoomPercentage, t),
                fov = Mathf.Lerp(left.fov, right.fov, t),
                aperture = Mathf.Lerp(left.aperture, right.aperture, t)
            };
        }
    }
}
