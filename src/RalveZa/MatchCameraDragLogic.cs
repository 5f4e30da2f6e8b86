using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Converts touch drags into focal-point moves each frame and keeps a short history of deltas
    /// so a release can carry on as inertia.
    /// </summary>
    [RequireComponent(typeof(MatchCameraView))]
    public class MatchCameraDragLogic : MonoBehaviour
    {
        /// <summary>
        /// Share of the release velocity removed per second; at 3.07 and 60 fps about 5% is lost
        /// each frame.
        /// </summary>
        [Range(0.2f, 12f)]
        public float releaseFriction = 3.07f;

        /// <summary>
        /// At the default of 0 a release produces no inertia at all.
        /// </summary>
        [Range(0f, 40f)]
        public float releaseVelocityMultiplier = 0f;

        /// <summary>
        /// Slowdown zone beyond the X edges as a fraction of the bounds width; at 0 that zone has
        /// zero length and the scale below divides by zero.
        /// </summary>
        [Range(0f, 1f)]
        public float outsideBoarderModifierX = 0.4f;
        
        [Range(0f, 1f)]
        public float outsideBoarderModifierZ = 0.4f;

        public bool isDragging { get; private set; }
        
        private MatchCameraView view;
        private MatchCameraSpringToBoundsLogic boundsView;

        private Vector3 dragWorldDelta;
        private bool dragEnded;
        private Vector2 prevTouchPos;
        private Vector3 releaseVelocity;

        /// <summary>
        /// Holds at most MaxDeltaCount per-frame deltas; OnDragEnd averages and empties it.
        /// </summary>
        private Queue<Vector3> prevDragDeltas = new Queue<Vector3>();
        private const int MaxDeltaCount = 5;
        private const float MaxPostMultitouchDragWorldDelta = 0.5f;
        
        public void Init()
        {
            view = GetComponent<MatchCameraView>();
            boundsView = GetComponent<MatchCameraSpringToBoundsLogic>();
            releaseVelocity = Vector3.zero;
        }
        
        /// <summary>
        /// Clears leftover delta and inertia so a new touch never inherits motion from the previous
        /// gesture.
        /// </summary>
        public void OnDragStart(Vector2 startPos, Vector2 dragDelta)
        {
            prevTouchPos = startPos;
            dragWorldDelta = Vector3.zero;
            isDragging = true;
            dragEnded = false;
            releaseVelocity = Vector3.zero;
        }
        
        public void OnDrag(Vector2 position, Vector2 dragDelta, bool usedMultitouchLastFrame)
        {
            // Set here as well as in OnDragStart, so a drag that arrives without its start event
            // still moves the camera.
            isDragging = true;
            dragEnded = false;
            releaseVelocity = Vector3.zero;
            
            // The previous and current touches are both projected onto the map, so the delta is in
            // world units and the map follows the finger at any zoom.
            Vector3 prevWorldPos = view.ViewportToWorldPosOnMap(prevTouchPos.x / Screen.width, prevTouchPos.y / Screen.height);
            Vector3 currentWorldPos = view.ViewportToWorldPosOnMap(position.x / Screen.width, position.y / Screen.height);
            // Previous minus current: dragging the finger right moves the camera left.
            dragWorldDelta = prevWorldPos - currentWorldPos;
            // Keeps the pan horizontal so height stays unchanged.
            dragWorldDelta.y = 0;
            prevTouchPos = position;
            
            // Post-multitouch filtering; usedMultitouch is needed to determine whether a multitouch just ended, as well
            // as to prevent massive world deltas after multiple touches with differing longevity
            if (dragWorldDelta.magnitude > MaxPostMultitouchDragWorldDelta && usedMultitouchLastFrame)
            {
                Logger.Debug("Post-multitouch filtering of drag prevented camera jolt.");
                dragWorldDelta = Vector3.zero;
            }

            // Handle smooth slowdown at world boarders before clamping position. By doing this prior to hard clamping,
            // we are able to pass in the unclamped world position of the camera.focusPoint so that we get MATCHING
            // initial slowdown on all sides of the world, regardless of how far the world "extends" outside of those
            // boarders. Without this, the "leftover" of the world would determine how quickly the camera is slowed at
            // each boarder, and any section that extends less far out than another boarder would end up making the
            // camera slow down at alternating paces e.g. [slow for 'a', normal for 'b', slow for 'c', normal for 'd']
            // 		-a- 	--b--		--c--	-d-

            var unclampedFocalPoint = view.cameraState.focalPoint;
            
            float unclampedCameraWorldX = unclampedFocalPoint.x + dragWorldDelta.x;
            
            if (unclampedCameraWorldX < boundsView.clampedBounds.min.x)
            {
                // what % of the total bounds should be used for the slowdown?
                float slowdownDistanceX = (boundsView.clampedBounds.max.x - boundsView.clampedBounds.min.x) * this.outsideBoarderModifierX;
                // how far outside the boarder is our new camera position?
                float distanceOutsideBoundsX = boundsView.clampedBounds.min.x - unclampedCameraWorldX;
                
                // Linear falloff: with bounds 20 wide and modifier 0.4 the zone is 8, so a step
                // landing 2 outside keeps 75% and one landing 8 or more outside keeps nothing.
                dragWorldDelta.x *=  Mathf.Max(0, (slowdownDistanceX - distanceOutsideBoundsX) / slowdownDistanceX);
            }
            else if (unclampedCameraWorldX > boundsView.clampedBounds.max.x)
            {
                // what % of the total bounds should be used for the slowdown?
                float slowdownDistanceX = (boundsView.clampedBounds.max.x - boundsView.clampedBounds.min.x) * this.outsideBoarderModifierX;

                float distanceOutsideBoundsX = unclampedCameraWorldX - boundsView.clampedBounds.max.x;
                dragWorldDelta.x *=  Mathf.Max(0, (slowdownDistanceX - distanceOutsideBoundsX) / slowdownDistanceX);
            }

            float unclampedCameraWorldZ = unclampedFocalPoint.z + dragWorldDelta.z;
            
            if (unclampedCameraWorldZ < boundsView.clampedBounds.min.z)
            {
                // what % of the total bounds should be used for the slowdown?
                float slowdownDistanceZ = (boundsView.clampedBounds.max.z - boundsView.clampedBounds.min.z) * this.outsideBoarderModifierZ;
                // how far outside the boarder is our new camera position?
                float distanceOutsideBoundsZ = boundsView.clampedBounds.min.z - unclampedCameraWorldZ;
                
                dragWorldDelta.z *=  Mathf.Max(0, (slowdownDistanceZ - distanceOutsideBoundsZ) / slowdownDistanceZ);
            }
            else if (unclampedCameraWorldZ > boundsView.clampedBounds.max.z)
            {
                // what % of the total bounds should be used for the slowdown?
                float slowdownDistanceZ = (boundsView.clampedBounds.max.z - boundsView.clampedBounds.min.z) * this.outsideBoarderModifierZ;

                float distanceOutsideBoundsZ = unclampedCameraWorldZ - boundsView.clampedBounds.max.z;
                dragWorldDelta.z *=  Mathf.Max(0, (slowdownDistanceZ - distanceOutsideBoundsZ) / slowdownDistanceZ);
            }
        }

        public void OnDragEnd(Vector2 endPos, Vector2 dragDelta)
        {
            isDragging = false;
            dragEnded = true;
            
            // Calculate average world-space drag delta - WARNING this doesn't take deltaTime into account, so
            // framerate will directly affect strength of swipe; also doesn't consider time between frames
            Vector3 avgWorldDelta = Vector3.zero;
            // An empty history leaves the release velocity at zero.
            if (prevDragDeltas.Count > 0)
            {
                int count = prevDragDeltas.Count;
                while (prevDragDeltas.Count > 0)
                {
                    avgWorldDelta += prevDragDeltas.Dequeue();
                }

                // count is taken before the loop because Dequeue shrinks the queue to zero.
                avgWorldDelta /= count;
            }

            releaseVelocity = avgWorldDelta * releaseVelocityMultiplier;
            releaseVelocity.y = 0;
        }

        public void Apply(CameraStateVO state)
        {
            // Inertia only runs after a release; a new drag start clears dragEnded.
            if (dragEnded)
            {
                Vector3 frictionAccel = releaseVelocity * releaseFriction;
                
                // Exponential decay: velocity shrinks by releaseFriction*deltaTime of itself each
                // frame.
                releaseVelocity -= frictionAccel * Time.deltaTime;
                Vector3 worldDelta = releaseVelocity * Time.deltaTime;

                state.focalPoint += worldDelta;
                state.position += worldDelta;

                view.ApplyState(state);

                // Ends inertia once it drops below 0.01 world units per second, so tiny drifts do
                // not run forever.
                if (releaseVelocity.magnitude < 0.01f)
                {
                    dragEnded = false;
                }
            }
            else if (isDragging)
            {
                // Store up to MaxDeltaCount previous world-space drag deltas
                if (prevDragDeltas.Count == MaxDeltaCount)
                {
                    // Drops the oldest delta so the release average covers only the last five
                    // frames.
                    prevDragDeltas.Dequeue();
                }
                
                prevDragDeltas.Enqueue(dragWorldDelta);
                
                state.focalPoint += dragWorldDelta;
                state.position += dragWorldDelta;

                view.ApplyState(state);

                // Each delta is applied once; frames with no touch event add a zero delta to the
                // history.
                dragWorldDelta = Vector3.zero;
            }
        }
    }
}
