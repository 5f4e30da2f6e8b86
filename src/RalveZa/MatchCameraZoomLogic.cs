using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Owns the zoom, from 0 (farthest) to 1 (nearest), set by pinches and by ZoomTo, and places
    /// the camera that far back from the focal point along its rotation.
    /// </summary>
    [RequireComponent(typeof(MatchCameraView))]
    public class MatchCameraZoomLogic : MonoBehaviour
    {
        public float minDistance = 8.0f;
        public float maxDistance = 22.0f;

        /// <summary>
        /// Zoom change for a pinch over the full screen height.
        /// </summary>
        [Range(0, 10)]
        public float pinchWeight = 2.0f;

        public float zoomDuration = 0.4f;

        [Range(0f, 1f)]
        public float currentZoom;

        private MatchCameraView view;
        private IEnumerator zoomRoutine;

        public void Init()
        {
            view = GetComponent<MatchCameraView>();
            currentZoom = Mathf.Clamp01(view.initialZoom);
        }

        /// <summary>
        /// Pinching out gives a positive delta and zooms in.
        /// </summary>
        public void OnPinchChanged(Vector2 position, float delta)
        {
            StopZoomRoutine();
            currentZoom = Mathf.Clamp01(currentZoom + delta / Screen.height * pinchWeight);
        }

        public void OnPinchEnd(Vector2 position, float delta)
        {
            currentZoom = Mathf.Clamp01(currentZoom);
        }

        public void ZoomTo(float zoom)
        {
            StopZoomRoutine();
            zoomRoutine = ZoomToCoroutine(zoom);
            StartCoroutine(zoomRoutine);
        }

        public IEnumerator ZoomToCoroutine(float zoom)
        {
            float startZoom = currentZoom;
            float endZoom = Mathf.Clamp01(zoom);
            float elapsed = 0f;
            while (elapsed < zoomDuration)
            {
                elapsed += Time.deltaTime;
                currentZoom = Mathf.Lerp(startZoom, endZoom, elapsed / zoomDuration);
                yield return null;
            }
            currentZoom = endZoom;
        }

        public void Apply(CameraStateVO state)
        {
            state.zoomPercentage = currentZoom;
            float distance = Mathf.Lerp(maxDistance, minDistance, currentZoom);
            state.position = state.focalPoint - state.rotation * Vector3.forward * distance;

            view.ApplyState(state);
        }

        private void StopZoomRoutine()
        {
            if (zoomRoutine != null)
            {
                StopCoroutine(zoomRoutine);
                zoomRoutine = null;
            }
        }
    }
}
