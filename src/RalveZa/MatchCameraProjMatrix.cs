/*
 * Writes a stored projection matrix into the attached camera before every cull, in edit mode as
 * well; it starts as the camera's own matrix, so assigning projMatrix changes what the camera
 * renders with.
 */
using UnityEngine;

namespace RalveZa
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class MatchCameraProjMatrix : MonoBehaviour
    {
        public Camera attachedCamera { get; private set; }
        public Matrix4x4 projMatrix { get; set; }

        private void Awake()
        {
            attachedCamera = GetComponent<Camera>();
            projMatrix = attachedCamera.projectionMatrix;
        }

        private void OnPreCull()
        {
            attachedCamera.projectionMatrix = projMatrix;
        }
    }
}
