/*
 * Moves a CurveConstraint along its curve in response to horizontal drags. The drag callbacks only
 * change velocity state, and ManagedOrderedUpdate applies that velocity each frame. Drag deltas
 * build up a clamped velocity, which friction slows while the drag lasts. After release, the
 * velocity decays along a falloff curve. A spring-like pull toward curvePositionTarget is added on
 * every frame, and the position is always clamped into curvePortion.
 */
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(CurveConstraint))]
    public class GarageInteractiveCameraControllerView : strange.extensions.mediation.impl.View, IManagedOrderUpdatable
    {
        public CurveConstraint curveConstraint;

        [Range(0, 5)]
        public float dragPower = 5f;
        [Range(0, 5)]
        public float maxVelocity = 5f;
        [Range(0, 2)]
        public float friction = 2f;

        [Header("Release")]
        [Range(0, 5)]
        public float releaseFalloffTime = 0.4f;

        [Header("Movement")]
        public bool invertDirection = false;

        [MinMaxSlider(0, 1)]
        public Vector2 curvePortion;

        [Header("Curve Target Movement")]
        [Range(0, 1)]
        public float curvePositionTarget = 0.5f;
        [Range(0, 10)]
        public float moveToTargetTension = 4;

        public AnimationCurve releaseVelocityFalloffCurve;

        #region IManagedOrderUpdatable

        /// <summary>
        /// This returns true unconditionally, so the update manager calls ManagedOrderedUpdate on
        /// every frame.
        /// </summary>
        public bool managedUpdateEnabled { get { return true; } }

        #endregion

        private bool isDragging = false;

        private float currentVelocity = 0;
        private bool dragEnded = false;
        private float releaseVelocity;
        private float timePassedSinceRelease;

        public void OnDragStart(Vector2 startPos, Vector2 dragDelta)
        {
            OnDrag(startPos, dragDelta);
        }

        public void OnDrag(Vector2 position, Vector2 dragDelta)
        {
            isDragging = true;
            dragEnded = false;

            float curvePos = curveConstraint.curvePosition;
            // Drag input is ignored while the position sits at or outside either end of
            // curvePortion.
            if (curvePos <= curvePortion.x || curvePos >= curvePortion.y)
                return;

            // The delta is normalized by screen width. For example, a 96 px delta on a 1920 px
            // screen gives 0.05, and with dragPower 5 that changes velocity by -0.25, or by +0.25
            // when invertDirection is set.
            float dragDir = dragDelta.x / Screen.width;

            if (invertDirection)
                dragDir *= -1;

            currentVelocity += dragDir * -dragPower;
            currentVelocity = Mathf.Clamp(currentVelocity, -maxVelocity, maxVelocity);
        }

        public void OnDragEnded(Vector2 endPos, Vector2 dragDelta)
        {
            // The final delta is applied before the velocity is captured, so the last movement
            // still counts toward the release speed.
            OnDrag(endPos, dragDelta);

            timePassedSinceRelease = 0;
            // The snapshot of currentVelocity becomes the base that the falloff curve scales each
            // frame. currentVelocity itself is rebuilt from it.
            releaseVelocity = currentVelocity;
            currentVelocity = 0;
            dragEnded = true;
            isDragging = false;
        }

        /// <summary>
        /// After a release, velocity follows the falloff curve over releaseFalloffTime seconds. A
        /// zero falloff time reads the curve's end (progress 1) on the first frame and also ends
        /// the falloff on that frame.
        /// </summary>
        public void ManagedOrderedUpdate()
        {
            if (dragEnded)
            {
                // For example, with releaseFalloffTime 0.4 and 0.1 s elapsed, progress is 0.25.
                // Progress is computed before the time increment, so a positive falloff time
                // always samples the curve in [0, 1).
                float progress = releaseFalloffTime > 0 ? (timePassedSinceRelease / releaseFalloffTime) : 1f;
                float falloffVel = releaseVelocityFalloffCurve.Evaluate(progress);
                currentVelocity = releaseVelocity * falloffVel;
                timePassedSinceRelease += Time.deltaTime;

                // Once the falloff ends, currentVelocity keeps the last scaled value, because
                // friction only runs while isDragging is true.
                if (timePassedSinceRelease >= releaseFalloffTime)
                    dragEnded = false;
            }

            ApplyVelocity();
        }

        void ApplyVelocity()
        {
            float length = curveConstraint.curveTarget.length;

            // Distance to the target is measured in world units along the curve.
            float dist = (curveConstraint.curvePosition - curvePositionTarget) * length;
            // The pull grows with the square of the distance and points toward the target. For
            // example, position 0.6, target 0.5 and length 10 give dist 1, so targetVel = -1 × 1 ×
            // 4 = -4 units/s.
            float targetVel = Mathf.Sign(-dist) * Mathf.Pow(dist, 2) * moveToTargetTension;

            // This converts the world-unit speed into a change in normalized curve position. For
            // example, -4 units/s × 0.02 s / 10 gives -0.008.
            float sample = ((currentVelocity + targetVel) * Time.deltaTime) / length;
            curveConstraint.curvePosition = Mathf.Clamp(curveConstraint.curvePosition + sample, curvePortion.x, curvePortion.y);

            if (isDragging)
            {
                // Friction scales with the share of max speed. For example, |v| 2.5 of max 5 with
                // friction 2 removes 1 unit/s per second. A zero maxVelocity disables friction
                // rather than dividing by zero.
                float currentVelocityPercent = maxVelocity > 0 ? Mathf.Abs(currentVelocity) / maxVelocity : 0f;
                float velDelta = (currentVelocityPercent * friction);
                currentVelocity += Mathf.Sign(-currentVelocity) * velDelta * Time.deltaTime;
            }
        }
    }
}
