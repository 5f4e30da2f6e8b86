/*
 * Keeps a HUD label over a fixed world point: each frame the point is projected through the match
 * camera into screen space, shifted by offset in screen units, and mapped back to world space
 * through the UI camera.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class UIFollowWorldView : View
	{
        [SerializeField]
        public Vector2 offset = new Vector2(-0.2f, 0f);
        public LocalizedLabel label;

        [Inject] public IMatchCameraService matchCameraService { get; set; }
        private Camera matchHudCamera;
        private Vector3 position;

        public void Setup(Vector3 position, string labelText)
        {
            this.position = position;
            label.SetLabel(labelText);
        }

        private void LateUpdate()
        {
            // The UI camera is looked up on the first frame and cached for later frames.
            if (matchHudCamera == null)
                matchHudCamera = UISceneRoot.instance.uiCamera.GetComponent<Camera>();

            var pos = (Vector2) matchCameraService.matchCamera.WorldToScreenPoint(position);
            pos = matchHudCamera.ScreenToWorldPoint(pos + offset);

            // The view keeps its own z, so only x and y follow the projected point.
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }
	}
}
