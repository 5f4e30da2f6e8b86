using System.Collections;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Glides focal point and camera position together to a target at a constant speed, shaped by
    /// transitionCurve.
    /// </summary>
    [RequireComponent(typeof(MatchCameraView))]
    public class MatchCameraFocusPositionLogic : MonoBehaviour
    {
        [Range(0f, 16f)]
        public float movementSpeed = 6;
        
        public AnimationCurve transitionCurve;
        
        public bool isInTransition { get; private set; }

        private MatchCameraView view;
        private MatchCameraSpringToBoundsLogic boundsView;
        
        private float timePassedSinceStart;
        private Vector3 startFocalPoint;
        private Vector3 endFocalPoint;
        private Vector3 startPosition;
        private Vector3 endPosition;
        private float currentDuration;
        
        public void Init()
        {
            view = GetComponent<MatchCameraView>();
            boundsView = GetComponent<MatchCameraSpringToBoundsLogic>();
        }
        
        // Signal-driven camera controller to move to position
        public void FocusOnPosition(Vector3 position)
        {
            isInTransition = true;
            timePassedSinceStart = 0;
            
            // Focus point
            startFocalPoint = view.cameraState.focalPoint;
            // don't just clamp to camera bounds since we need to break them apart to keep pitch and yaw angles
            endFocalPoint = position.Clamp(boundsView.clampedBounds);
            
            // Position moves by the same offset as the focal point, so the view angle is kept.
            Vector3 diff = endFocalPoint - startFocalPoint;
            
            // 3d position
            startPosition = view.cameraState.position;
            endPosition = startPosition + diff;
            
            // Duration is distance over speed: 12 units at speed 6 takes 2 seconds. A speed of 0
            // gives an infinite duration.
            currentDuration = Vector3.Distance(startFocalPoint, endFocalPoint) / movementSpeed;
        }
        
        // Signal-driven camera controller to move to position and wait until movement complete
        public IEnumerator FocusOnPositionCoroutine(Vector3 position)
        {
            FocusOnPosition(position);
            
            // Waits for the computed duration rather than the real completion, so a cancel does
            // not shorten the wait.
            yield return new WaitForSeconds(currentDuration);
        }

        // Some other controller has takenover camera control, cancel any transition if happening
        public void CancelFocusOnPosition()
        {
            isInTransition = false;
        }
        
        public void Apply(CameraStateVO state)
        {
            if (!isInTransition) return;
            
            timePassedSinceStart += Time.deltaTime;
            // A zero-length move jumps to the end in one frame instead of dividing by zero.
            float percent = currentDuration > 0f ? Mathf.Clamp01(timePassedSinceStart / currentDuration) : 1f;
            float percentWithEasing = transitionCurve.Evaluate(percent);
            
            // Focus Point
            state.focalPoint = Vector3.Lerp(startFocalPoint, endFocalPoint, percentWithEasing);

            // Position
            state.position = Vector3.Lerp(startPosition, endPosition, percentWithEasing);

            // Cleared before ApplyState so the final eased state is applied before completion is
            // reported.
            if (timePassedSinceStart >= currentDuration)
            {
                isInTransition = false;
            }

            view.ApplyState(state);

            if (!isInTransition)
            {
                view.OnFocusPositionComplete();
            }
        }
    }
}
