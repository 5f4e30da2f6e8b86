/*
 * Computes, on each managed update, the pose of a shot camera that is never rendered directly and
 * feeds that pose to the shot blending system. A CameraStateVO holding position, rotation, focal
 * point, zoom and field of view passes in a fixed order through tilt, zoom, drag, focus,
 * curve-following, bounds-spring and shake components on the same GameObject. Each component
 * commits its result through ApplyState. Touch input is routed to these components unless game
 * logic or input has locked the camera. PostInit uses the map size from Init, and until PostInit
 * finishes, updates and input are ignored.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.mediation.impl;
using RalveZa.EntitySelectionSystem;

namespace RalveZa
{
    public class MatchCameraView : View, IManagedOrderUpdatable
    {
        [Range(0, 1)]
        public float initialZoom = 0.5f;
        /// <summary>
        /// Fraction used by IsPositionInFocusArea; 0.8 gives a central box from 0.2 to 0.8 of the
        /// viewport on each axis.
        /// </summary>
        [Range(0, 1)]
        public float focusAreaPercentage = 0.8f;

        public Camera matchCamera;
        public Camera shotCamera;
        public Transform focalPoint;
        public EntitySelectionController entitySelectionController;

        private CameraStateVO _cameraState;

        #region IManagedOrderUpdatable

        public bool managedUpdateEnabled { get; protected set; }

        #endregion

        [Inject]
        public IMatchGridService gridService { get; set; }

        [Inject]
        public GenericEnumTriggerEventSignal genericEnumTriggerEventSignal { get; set; }

        private int mapWidth;
        private int mapHeight;
        private Plane groundPlane;
        private bool initialized;

        public Bounds mapBounds { get; set; }

        /// <summary>
        /// Set by tilt and pinch input, passed to the next one-finger drag, then cleared.
        /// </summary>
        private bool isUsingMultitouch = false;

        /// <summary>
        /// Either lock alone blocks every drag and pinch handler.
        /// </summary>
        public bool isLocked { get { return lockedByGameLogic || lockedByInput; } }
        private bool lockedByGameLogic;
        private bool lockedByInput;

        public MatchCameraTiltLogic tiltLogic { get; private set; }
        public MatchCameraZoomLogic zoomLogic { get; private set; }
        public MatchCameraDragLogic dragLogic { get; private set; }
        public MatchCameraSpringToBoundsLogic clampLogic { get; private set; }
        public MatchCameraFocusPositionLogic focusLogic { get; private set; }
        public MatchCameraShakeLogic shakeLogic { get; private set; }
        public MatchCameraFollowCurveLogic followCurveLogic { get; private set; }

        /// <summary>
        /// The ground plane is y = 0 with an upward normal, and every screen-to-map raycast here
        /// hits it.
        /// </summary>
        public MatchCameraView()
        {
            groundPlane = new Plane(Vector3.up, 0.0f);
            _cameraState = default(CameraStateVO);
        }

        public CameraStateVO cameraState { get { return _cameraState; } set { _cameraState = value; } }

        public float zoom { get { return zoomLogic.currentZoom; } set { zoomLogic.currentZoom = value; } }
        public bool isBeingDragged { get { return dragLogic.isDragging; } }
        public bool isFollowingCurve { get { return followCurveLogic.isCurrentlyFollowingPath; } }

        public void Init(int mapWidth, int mapHeight)
        {
            this.mapWidth = mapWidth;
            this.mapHeight = mapHeight;
            managedUpdateEnabled = true;
        }

        /// <summary>
        /// Builds the starting state from the shot camera's local transform and the map centre, so
        /// Init must already have set the map size. Each logic component is fetched with
        /// GetComponent and must exist on this GameObject. All of them are initialized before the
        /// bounds are computed and zoom is applied.
        /// </summary>
        public void PostInit()
        {
            _cameraState = new CameraStateVO
            {
                position = shotCamera.transform.localPosition,
                rotation = shotCamera.transform.localRotation,
                focalPoint = gridService.TileToWorld(mapWidth * 0.5f, mapHeight * 0.5f),
                zoomPercentage = initialZoom,
                fov = shotCamera.fieldOfView
            };

            tiltLogic = GetComponent<MatchCameraTiltLogic>();
            tiltLogic.Init();

            zoomLogic = GetComponent<MatchCameraZoomLogic>();
            zoomLogic.Init();

            dragLogic = GetComponent<MatchCameraDragLogic>();
            dragLogic.Init();

            clampLogic = GetComponent<MatchCameraSpringToBoundsLogic>();
            clampLogic.Init();

            focusLogic = GetComponent<MatchCameraFocusPositionLogic>();
            focusLogic.Init();

            shakeLogic = GetComponent<MatchCameraShakeLogic>();
            shakeLogic.Init();

            followCurveLogic = GetComponent<MatchCameraFollowCurveLogic>();
            followCurveLogic.Init();

            CalculateBounds();

            _cameraState.focalPoint = gridService.TileToWorld(mapWidth * 0.5f, mapHeight * 0.5f);
            zoomLogic.Apply(_cameraState);

            // Set last, so updates and input handlers stay idle until every component is ready.
            initialized = true;
        }

        /// <summary>
        /// The null checks cover a disable that happens before PostInit has fetched the components.
        /// </summary>
        void OnDisable()
        {
            if (focusLogic != null)
            {
                focusLogic.CancelFocusOnPosition();
            }

            if (followCurveLogic != null)
            {
                followCurveLogic.StopFollowingCurve();
            }
        }

        public void SetLocked(bool locked)
        {
            Logger.Log(Time.frameCount + "MatchCameraView.SetLocked: " + locked, GameLoggerLevel.CAMERA);
            lockedByGameLogic = locked;
        }

        public void SetInputLocked(bool locked)
        {
            lockedByInput = locked;
        }

        /// <summary>
        /// Clears focusDone, which OnFocusPositionComplete sets back. Curve following is stopped so
        /// it cannot fight the focus.
        /// </summary>
        public void FocusOnPosition(Vector3 position)
        {
            Logger.Log(Time.frameCount + "MatchCameraView.FocusOnPosition: " + position, GameLoggerLevel.CAMERA);

            focusDone = false;
            followCurveLogic.StopFollowingCurve();
            focusLogic.FocusOnPosition(position);
        }

        public IEnumerator FocusOnPositionCoroutine(Vector3 position)
        {
            Logger.Log(Time.frameCount + "MatchCameraView.FocusOnPositionCoroutine: " + position, GameLoggerLevel.CAMERA);

            focusDone = false;
            followCurveLogic.StopFollowingCurve();
            yield return StartCoroutine(focusLogic.FocusOnPositionCoroutine(position));
        }

        public void FollowCurve(UniformPolyCurve curve, float curvePos)
        {
            Logger.Log(Time.frameCount + "MatchCameraView.FollowCurve: " + curve + " -> u:" + curvePos, GameLoggerLevel.CAMERA);

            focusLogic.CancelFocusOnPosition();
            followCurveLogic.FollowCurve(curve, curvePos);
        }

        public void SetPositionOnMap(Vector3 worldPosition)
        {
            Logger.Log(Time.frameCount + "MatchCameraView.SetPositionOnMap: " + worldPosition, GameLoggerLevel.CAMERA);

            focusLogic.CancelFocusOnPosition();
            followCurveLogic.StopFollowingCurve();
            // Keeps the focal point on the ground plane.
            worldPosition.y = 0;
            _cameraState.focalPoint = worldPosition;
        }

        public void ZoomTo(float zoom)
        {
            Logger.Log(Time.frameCount + " MatchCameraView.ZoomTo: " + zoom, GameLoggerLevel.CAMERA);
            zoomLogic.ZoomTo(zoom);
        }

        public IEnumerator ZoomToCoroutine(float zoom)
        {
            Logger.Log(Time.frameCount + "MatchCameraView.ZoomToCoroutine: " + zoom, GameLoggerLevel.CAMERA);
            yield return StartCoroutine(zoomLogic.ZoomToCoroutine(zoom));
        }

        public void PlayShakeAnim()
        {
            Logger.Log(Time.frameCount + "MatchCameraView.PlayShakeAnim", GameLoggerLevel.CAMERA);
            shakeLogic.ShakeShake();
        }

        public IEnumerator PlayShakeAnimCoroutine()
        {
            Logger.Log(Time.frameCount + "MatchCameraView.PlayShakeAnimCoroutine", GameLoggerLevel.CAMERA);
            if (shakeLogic.gameObject.activeInHierarchy)
            {

                yield return StartCoroutine(shakeLogic.ShakeShakeCoroutine());
            }
        }

        public void ManagedOrderedUpdate()
        {
            // This view does not actually update the game camera, that view is driven by the blending manager instead
            // Instead, this update method updates the camera shot and applies it to the shot manager
            shotCamera.enabled = false;

            if (!initialized)
            {
                return;
            }

            // Drag is skipped while a focus transition runs or the user is tilting, so it cannot
            // pull against them.
            bool applyDrag = !focusLogic.isInTransition;
            bool applyTilt = !tiltLogic.isTilting;

            tiltLogic.Apply(_cameraState);
            zoomLogic.Apply(_cameraState);
            if (applyDrag && applyTilt)
            {
                dragLogic.Apply(_cameraState);
            }
            focusLogic.Apply(_cameraState);
            followCurveLogic.Apply(_cameraState);
            // The bounds spring runs after focus and curve following, so it corrects their final
            // focal point.
            clampLogic.Apply(_cameraState);

            // The shake's random offset reaches the shot camera through ApplyState, then the
            // stored position is restored so offsets do not build up across frames.
            Vector3 temp = _cameraState.position;

            shakeLogic.Apply(_cameraState);
            _cameraState.position = temp;

            focalPoint.position = _cameraState.focalPoint;
        }

        /// <summary>
        /// Replaces the stored state and writes its pose to the shot camera's local transform; the
        /// logic components call this to commit their changes.
        /// </summary>
        public void ApplyState(CameraStateVO state)
        {
            _cameraState = state;
            shotCamera.transform.localPosition = state.position;
            shotCamera.transform.localRotation = state.rotation;
            shotCamera.fieldOfView = state.fov;
        }

        public Point2 MouseToTilePosOnMap()
        {
            Ray mouseRay = shotCamera.ScreenPointToRay(Input.mousePosition);
            float distance;

            // The raycast fails when the ray is parallel to the ground plane or points away from
            // it, and then (-100, -100) is returned.
            if (groundPlane.Raycast(mouseRay, out distance))
            {
                return gridService.WorldToTile(mouseRay.origin + mouseRay.direction * distance);
            }

            return new Point2(-100, -100);
        }

        public Vector3 ViewportToWorldPosOnMap(float x, float y)
        {
            Ray mouseRay = shotCamera.ViewportPointToRay(new Vector3(x, y, 0f));
            float distance;

            // A miss returns the zero vector.
            if (groundPlane.Raycast(mouseRay, out distance))
            {
                return mouseRay.origin + mouseRay.direction * distance;
            }

            return new Vector3();
        }

        public bool IsPositionInView(Vector3 pos)
        {
            Vector3 viewport = shotCamera.WorldToViewportPoint(pos);
            // The bounds are strict, so points exactly on a viewport edge count as outside.
            bool isInView = viewport.x > 0.0f && viewport.x < 1.0f && viewport.y > 0.0f && viewport.y < 1.0f;

            return isInView;
        }

        public bool IsPositionInFocusArea(Vector3 pos)
        {
            Vector3 viewport = shotCamera.WorldToViewportPoint(pos);

            float xBias = focusAreaPercentage;
            float yBias = focusAreaPercentage;
            // A focusAreaPercentage at or below 0.5 makes the range empty, so no position counts
            // as in focus.
            bool isInFocusArea = viewport.x > 1.0f - xBias && viewport.x < xBias && viewport.y > 1.0f - yBias && viewport.y < yBias;

            return isInFocusArea;
        }

        private void CalculateBounds()
        {
            // Shifts tile positions by half a tile in x and back in z. The size uses tile counts
            // directly as world units, so a 10 by 8 map gives bounds of 10 x 0.2 x 8, centred
            // between the shifted corner positions.
            Vector3 offset = new Vector3(0.5f, 0.0f, -0.5f);
            Vector3 start = gridService.TileToWorld(0.0f, 0.0f) - offset;
            Vector3 end = gridService.TileToWorld(mapWidth, mapHeight) - offset;
            Vector3 middle = Vector3.Lerp(start, end, 0.5f);

            mapBounds = new Bounds(middle, new Vector3(mapWidth, 0.2f, mapHeight));
        }

        public void OnDragStart(Vector2 position, Vector2 delta, int touchCount)
        {
            if (!initialized || isLocked)
            {
                return;
            }

            followCurveLogic.StopFollowingCurve();

            // Two fingers start a tilt and one finger starts a drag; any other count only stops
            // curve following.
            if (touchCount == 2)
            {
                tiltLogic.OnDragStart(position, delta);
            }
            else if (touchCount == 1)
            {
                dragLogic.OnDragStart(position, delta);
            }
        }

        public void OnDrag(Vector2 position, Vector2 delta, int touchCount)
        {
            if (!initialized || isLocked)
            {
                return;
            }

            // Once a tilt has started, every drag event goes to it, whatever the current touch
            // count.
            if (tiltLogic.isTilting)
            {
                tiltLogic.OnDrag(position, delta);
                isUsingMultitouch = true;
            }
            else if (touchCount == 1)
            {
                // The drag logic receives whether the previous input was multitouch, so the first
                // one-finger drag after a pinch or tilt sees true.
                dragLogic.OnDrag(position, delta, isUsingMultitouch);
                isUsingMultitouch = false;
            }
        }

        public void OnDragEnded(Vector2 position, Vector2 delta, int touchCount)
        {
            if (!initialized || isLocked)
            {
                return;
            }

            if (tiltLogic.isTilting)
            {
                tiltLogic.OnDragEnd(position, delta);
            }
            else if (touchCount == 1)
            {
                dragLogic.OnDragEnd(position, delta);
            }
        }

        public void OnPinchIn(Vector2 position, float delta)
        {
            if (!initialized || isLocked)
            {
                return;
            }

            followCurveLogic.StopFollowingCurve();
            // Pinch-in passes a negated delta, so the zoom logic gets one signed value for both
            // directions.
            zoomLogic.OnPinchChanged(position, -delta);
            isUsingMultitouch = true;
        }

        public void OnPinchOut(Vector2 position, float delta)
        {
            if (!initialized || isLocked)
            {
                return;
            }

            followCurveLogic.StopFollowingCurve();
            zoomLogic.OnPinchChanged(position, delta);
            isUsingMultitouch = true;
        }

        public void OnPinchEnd(Vector2 position, float delta)
        {
            if (!initialized || isLocked)
            {
                return;
            }

            zoomLogic.OnPinchEnd(position, delta);
        }


        /// <summary>
        /// Dispatches the generic trigger signal with EMPTY and marks focus complete, which the
        /// service's IsFocusDone reads.
        /// </summary>
        public void OnFocusPositionComplete()
        {
            genericEnumTriggerEventSignal.Dispatch(GenericEnumForTriggerEventEnum.EMPTY);
            focusDone = true;
        }
        /// <summary>
        /// Starts true, so no focus is pending before the first FocusOnPosition.
        /// </summary>
        public bool focusDone = true;
    }
}
