/*
 * Pulls the camera's focal point back toward the map bounds on each update with a spring that
 * eases in rather than a hard clamp. It shifts the camera position by the same offset, so the view
 * moves rigidly. The allowed area widens or shrinks with zoom, and nothing happens while the view
 * is being dragged or following a curve.
 */
using System;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(MatchCameraView))]
    public class MatchCameraSpringToBoundsLogic : MonoBehaviour
    {
        private MatchCameraView view;
        private Bounds _clampedBounds;

        public Bounds clampedBounds { get { return _clampedBounds; } }

        [Range(0.0f, 40.0f)]
        public float springStrength = 7.0f;

        [Range(-6, 6)]
        [Tooltip("Shifts the bounds of the map inward or outward (in tile size)")]
        public float boundBiasZoomedIn = 0.5f;
        [Range(-6, 6)]
        [Tooltip("Shifts the bounds of the map inward or outward (in tile size)")]
        public float boundBiasZoomedOut = -5.0f;

        public void Init()
        {
            view = GetComponent<MatchCameraView>();
        }

        public void Apply(CameraStateVO state)
        {
			if (view.isBeingDragged || view.isFollowingCurve)
			{
                return;
            }

            // The bias is interpolated by zoom and doubled because it applies to both sides: at
            // zoom 0 it is -10, at zoom 1 it is +1, and at zoom 0.5 it is -4.5.
            float boundBiasZoomed = Mathf.Lerp(boundBiasZoomedOut, boundBiasZoomedIn, state.zoomPercentage) * 2.0f;
            _clampedBounds = view.mapBounds;

            if (boundBiasZoomed > 0.0f)
            {
                _clampedBounds.size += new Vector3(boundBiasZoomed, 0.0f, boundBiasZoomed);
            }
            else
            {
                // Shrinking keeps at least 0.2 in x and z, so the bounds never collapse or invert.
                Vector3 size = _clampedBounds.size;
                size.x = Mathf.Max(0.2f, size.x + boundBiasZoomed);
                size.z = Mathf.Max(0.2f, size.z + boundBiasZoomed);
                _clampedBounds.size = size;
            }

			Vector3 focalPoint = state.focalPoint;
            Vector3 targetFocalPoint = MathExtensions.Clamp(focalPoint, _clampedBounds);
            // Moves a fraction of the remaining distance each frame; at 60 fps with strength 7,
            // that is about 0.117 of the gap.
            float factor = Time.deltaTime * springStrength;
            Vector3 offset = (targetFocalPoint - focalPoint) * factor;
            state.focalPoint += offset;
            state.position += offset;

            view.ApplyState(state);
        }
    }
}
