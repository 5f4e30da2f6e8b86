/*
 * Springs the camera toward a fixed point on a curve: FollowCurve sets the curve and a 0–1
 * position, and Apply moves focal point and position by the same offset each frame until the focal
 * point is within 0.04 units of the target.
 */
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(MatchCameraView))]
    public class MatchCameraFollowCurveLogic : MonoBehaviour
    {
        [Range(0f,40f)]
        public float springStrength = 0.3f;
        
        public bool isCurrentlyFollowingPath { get; private set; }

        private MatchCameraView view;

        private float currentCurvePos;
        private UniformPolyCurve currentCurve;

        public void Init()
        {
            view = GetComponent<MatchCameraView>();
        }
        
        public void FollowCurve(UniformPolyCurve curve, float curvePos)
        {
            isCurrentlyFollowingPath = true;
            
            currentCurvePos = Mathf.Clamp01(curvePos);
            currentCurve = curve;
        }

        public void StopFollowingCurve()
        {
            currentCurve = null;
            isCurrentlyFollowingPath = false;
        }
        
        public void Apply(CameraStateVO state)
        {
            // StopFollowingCurve clears this flag along with the curve, so this early return keeps
            // Evaluate off a null curve.
            if (!isCurrentlyFollowingPath) return;

            Vector3 prevFocalPoint = state.focalPoint;
            Vector3 focalPoint = currentCurve.Evaluate(currentCurvePos);
            focalPoint.y = prevFocalPoint.y;
            
            // Closes springStrength × deltaTime of the remaining gap each frame; with the default
            // 0.3 at 60 fps that is about 0.5% per frame.
            Vector3 diff = (focalPoint - prevFocalPoint) * springStrength * Time.deltaTime;
            
            state.focalPoint += diff;
            state.position += diff;

            view.ApplyState(state);

            if ((prevFocalPoint - focalPoint).magnitude < 0.04f)
            {
                isCurrentlyFollowingPath = false;
            }
        }
    }
}
