/*
 * Fronts the match camera for the rest of the game: it owns the camera shots, picks which one the
 * CameraShotsManager blends to, and forwards positioning, zoom, focus, shake and screen-to-map
 * queries to MatchCameraView. Intro and end-turn shots are registered at runtime with
 * AddCameraShot and chosen at random when CutToShot is called. A victory shot must first be picked
 * with SelectVictoryShot. Focusing works as a pair: CenterOnto starts a move toward the average of
 * the given positions and resets a sanity timer. Callers then poll IsFocusDone, which returns true
 * once the view reports completion or after about three seconds of polling.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RalveZa
{
    public class MatchCameraService : MonoBehaviour, IMatchCameraService
    {
        [SerializeField]
        private MatchCameraView _view;

        [SerializeField]
        private CameraShotsManager _matchShotsManager;

        [SerializeField]
        private Camera _matchCamera;

        [SerializeField]
        private AmplifyColorBase _amplifyColor;

        [SerializeField]
        private CameraShot _gameplayCameraShot;

        [SerializeField]
        private HqLaserCameraShot _hqLaserCameraShot;

        [SerializeField]
        private HqLaserCameraShot _laserMomentShot;

        [SerializeField]
        private AnimationCurve _shotTransitionCurve;

        [SerializeField, Range(0f, 2.0f)]
        private float _shotTransitionDuration;

        [SerializeField, Range(0f, 2.0f)]
        private float _laserMomentTransitionDuration;

        [SerializeField]
        private bool _followUnitMovements;

        /// <summary>
        /// Candidate victory shots. SelectVictoryShot picks one of them and stores it in
        /// currentVictoryShot, which CutToShot(Victory) blends to, so the selection has to happen
        /// before that cut.
        /// </summary>
        public List<MatchCameraVictoryShot> victoryShots;
        private MatchCameraVictoryShot currentVictoryShot;

        #region IMatchCameraService impl

        [Inject]
        public IMatchGridService gridService { get; set; }

        [Inject]
        public IInventoryService inventoryService { get; set; }

        public bool followUnitMovements
        {
            get
            {
                return _followUnitMovements;
            }

            set
            {
                _followUnitMovements = value;
            }
        }

        public Camera matchCamera
        {
            get
            {
                return _matchCamera;
            }
        }

        public CameraShotsManager shotsManager
        {
            get
            {
                return _matchShotsManager;
            }
        }

        public CameraShot gameplayShot
        {
            get
            {
                return _gameplayCameraShot;
            }
        }

        public HqLaserCameraShot hqLaserCameraShot
        {
            get
            {
                return _hqLaserCameraShot;
            }
        }

        public HqLaserCameraShot laserMomentShot
        {
            get
            {
                return _laserMomentShot;
            }
        }

        public List<CameraShot> introShots { get; private set; }

        public List<CameraShot> endTurnShots { get; private set; }

        public MatchCameraShotId activeShotId { get; private set; }

        public AmplifyColorBase colorCorrectionPostFx
        {
            get
            {
                return _amplifyColor;
            }
        }

        /// <summary>
        /// Both shot lists are created here, so CutToShot can count them before any AddCameraShot
        /// call.
        /// </summary>
        public MatchCameraService() {
            introShots = new List<CameraShot>();
            endTurnShots = new List<CameraShot>();
        }

        public bool disableControlledCameraInTurnTransition { get; set; }

        /// <summary>
        /// Forwards to the view, which builds its starting camera state and sets up its logic
        /// components; until then the view ignores input and managed updates.
        /// </summary>
        public void PostInit()
        {
            _view.PostInit();
        }

        /// <summary>
        /// The shot is registered with the manager before the id is checked, so it stays registered
        /// even when the id is rejected. Its camera first inherits the gameplay camera's culling
        /// mask, and intro shots then clear the game.ui.match_scene layer bit so that layer is not
        /// drawn during the intro.
        /// </summary>
        public void AddCameraShot(CameraShot shot, MatchCameraShotId id)
        {
            _matchShotsManager.AddShot(shot);
            shot.camera.cullingMask = gameplayShot.camera.cullingMask;

            switch (id)
            {
                case MatchCameraShotId.Intro:
                    shot.camera.cullingMask &= ~(LayerMask.GetMask("game.ui.match_scene"));
                    introShots.Add(shot);
                    break;
                case MatchCameraShotId.EndTurn:
                    endTurnShots.Add(shot);
                    break;
                default:
                    Logger.Error("Invalid match camera shot set: " + id);
                    break;
            }
        }

        public MatchCameraVictoryShot SelectVictoryShot()
        {
            // Random.Range with int arguments excludes the upper bound, so with three shots the
            // index is 0, 1 or 2; the list must not be empty.
            int selectedCameraIndex = UnityEngine.Random.Range(0, victoryShots.Count);
            currentVictoryShot = victoryShots[selectedCameraIndex];

            return currentVictoryShot;
        }

        /// <summary>
        /// Blends the shot manager toward the shot for the given id using the configured curve, and
        /// every id except LaserMoment uses _shotTransitionDuration. activeShotId is updated
        /// afterwards in every case, including the logged invalid id.
        /// </summary>
        public void CutToShot(MatchCameraShotId shotId, bool smoothBlend = true)
        {
            switch (shotId)
            {
                case MatchCameraShotId.Intro:
                    // With no intro shots registered, the gameplay shot is used instead. While the
                    // FTUE is not complete, the gameplay shot is also passed as the final argument
                    // to BlendToShot; once it is complete, null is passed.
                    CameraShot selectedIntroShot = GetRandomShotOrDefault(introShots, gameplayShot);
                    shotsManager.BlendToShot(selectedIntroShot, _shotTransitionDuration, _shotTransitionCurve, smoothBlend, inventoryService.isFtueComplete ? null : gameplayShot);
                    break;

                case MatchCameraShotId.EndTurn:
                    // No fallback is given here, so with no end-turn shots registered, null is
                    // passed to BlendToShot.
                    CameraShot selectedEndTurnShot = GetRandomShotOrDefault(endTurnShots);
                    shotsManager.BlendToShot(selectedEndTurnShot, _shotTransitionDuration, _shotTransitionCurve, smoothBlend);
                    break;

                case MatchCameraShotId.Gameplay:
                    shotsManager.BlendToShot(gameplayShot, _shotTransitionDuration, _shotTransitionCurve, smoothBlend);
                    break;

                case MatchCameraShotId.HqLaser:
                    shotsManager.BlendToShot(hqLaserCameraShot.shot, _shotTransitionDuration, _shotTransitionCurve, smoothBlend);
                    break;

                case MatchCameraShotId.LaserMoment:
                    shotsManager.BlendToShot(laserMomentShot.shot, _laserMomentTransitionDuration, _shotTransitionCurve, smoothBlend);
                    break;

                case MatchCameraShotId.Victory:
                    shotsManager.BlendToShot(currentVictoryShot.shot, _shotTransitionDuration, _shotTransitionCurve, smoothBlend);
                    break;

                default:
                    Logger.Error("BlendToShot: Invalid match camera shot " + shotId);
                    break;
            }

            activeShotId = shotId;
        }

        /// <summary>
        /// Returns a uniformly random element, or defaultShot (null unless given) when the list is
        /// empty.
        /// </summary>
        private CameraShot GetRandomShotOrDefault(List<CameraShot> shots, CameraShot defaultShot = null)
        {
            int count = shots.Count;

            if (count > 0)
            {
                int index = UnityEngine.Random.Range(0, count);
                return shots[index];
            }
            return defaultShot;
        }

        public void SetEnabled(bool enabled)
        {
            matchCamera.gameObject.SetActive(enabled);
        }

        public void SetLocked(bool locked)
        {
            _view.SetLocked(locked);
        }

        /// <summary>
        /// True only if every position lies in the view's focus area. Any on an empty array is
        /// false, so passing no positions gives true.
        /// </summary>
        public bool IsInFocusArea(params Vector3[] worldPositions)
        {
            bool isNotInFocusArea(Vector3 p) => !_view.IsPositionInFocusArea(p);
            return !worldPositions.Any(isNotInFocusArea);
        }

        /// <summary>
        /// Same test for tiles, each converted to world space through the grid service first.
        /// </summary>
        public bool IsInFocusArea(params TileModel[] tiles)
        {
            bool isNotInFocusArea(TileModel t) => !_view.IsPositionInFocusArea(gridService.TileToWorld(t.position));
            return !tiles.Any(isNotInFocusArea);
        }

        /// <summary>
        /// Meant to be polled. Each call subtracts the frame's delta time from the timer that
        /// CenterOnto resets to three seconds. When called once per frame, it gives up and returns
        /// true after about three seconds, even if the view never reports focusDone.
        /// </summary>
        public bool IsFocusDone()
        {
            sanityTimer -= Time.deltaTime;
            if(sanityTimer < 0)
            {
                Logger.Error("Focus Sanity timer timed out! looks like this could have been a soft lock!!");
                return true;
            }
            return _view.focusDone;
        }

        /// <summary>
        /// Empty input returns before the timer is reset or the camera moves.
        /// </summary>
        public void CenterOnto(params Vector3[] worldPositions)
        {
            if (worldPositions.Length == 0)
            {
                return;
            }

            sanityTimer = SANTITY_FOCUS_DONE_TIME;

            // The target is the plain average of the positions; for (0,0,0) and (4,0,2) it is
            // (2,0,1).
            Vector3 middle = Vector3.zero;

            foreach(var p in worldPositions)
            {
                middle += p;
            }
            middle /= (float)worldPositions.Length;

            if (gameplayShot.weight < 0.1f)
            {
                // Don't bother trying to focus when gameplayShot's weight is too low.
                _view.SetPositionOnMap(middle);
                // Running the update immediately pushes the new focal point into the shot camera
                // this frame rather than at the next managed update. This path leaves focusDone as
                // it was.
                _view.ManagedOrderedUpdate();
            }
            else
            {
                // The view clears focusDone and stops any curve following before starting the
                // animated focus.
                _view.FocusOnPosition(middle);
            }
        }

        public void CenterOnto(params TileModel[] tiles)
        {
            CenterOnto(tiles.Select(t => gridService.TileToWorld(t.position)).ToArray());
        }

        /// <summary>
        /// Coroutine form of CenterOnto that completes when the view's focus coroutine does; it
        /// neither uses nor resets the sanity timer. In the low-weight case it only sets the map
        /// position and ends without forcing an update.
        /// </summary>
        public IEnumerator CenterOntoCoroutine(params Vector3[] worldPositions)
        {
            if(worldPositions.Length == 0)
            {
                yield break;
            }

            Vector3 middle = Vector3.zero;

            foreach (var p in worldPositions)
            {
                middle += p;
            }
            middle /= (float)worldPositions.Length;

            if (gameplayShot.weight < 0.1f)
            {
                // Don't bother trying to focus when gameplayShot's weight is too low.
                SetPositionOnMap(middle);
                yield break;
            }

            yield return StartCoroutine(_view.FocusOnPositionCoroutine(middle));
        }

        public IEnumerator CenterOntoCoroutine(params TileModel[] tiles)
        {
            Vector3[] worldPositions = tiles.Select(t => gridService.TileToWorld(t.position)).ToArray();
            yield return StartCoroutine(CenterOntoCoroutine(worldPositions));
        }

        public void FollowCurve(UniformPolyCurve curve, float curvePos)
        {
            _view.FollowCurve(curve, curvePos);
        }

        public void SetPositionOnMap(Vector3 position)
        {
            _view.SetPositionOnMap(position);
        }

        public void ZoomTo(float zoom)
        {
            _view.ZoomTo(zoom);
        }

        public IEnumerator ZoomToCoroutine(float zoom)
        {
            yield return StartCoroutine(_view.ZoomToCoroutine(zoom));
        }

        public float GetZoom()
        {
            return _view.cameraState.zoomPercentage;
        }

        public Point2 MouseToTilePosOnMap()
        {
            return _view.MouseToTilePosOnMap();
        }

        public Vector3 ViewportToWorldPosOnMap(float x, float y)
        {
            return _view.ViewportToWorldPosOnMap(x, y);
        }

        /// <summary>
        /// Converts pixels to viewport fractions before the ground-plane raycast; on a 1920x1080
        /// screen, (960, 540) becomes (0.5, 0.5). A ray that misses the plane yields the zero
        /// vector from the view.
        /// </summary>
        public Vector3 ScreenToWorldPosOnMap(Vector2 screenPos)
        {
            screenPos.x /= Screen.width;
            screenPos.y /= Screen.height;
            return _view.ViewportToWorldPosOnMap(screenPos.x, screenPos.y);
        }

        public Ray ScreenPointToRay(Vector3 screenPos)
        {
            return matchCamera.ScreenPointToRay(screenPos);
        }

        public Vector3 GetCurrentMapFocusPoint()
        {
            return _view.cameraState.focalPoint;
        }

        public IEnumerator PlayAttackShakeAnimation()
        {
            yield return StartCoroutine(_view.PlayShakeAnimCoroutine());
        }

        public void SetMapBounds(UnityEngine.Bounds mapBounds)
        {
            _view.mapBounds = mapBounds;
        }

        #endregion

        /// <summary>
        /// Seconds of IsFocusDone polling allowed after CenterOnto before focus is treated as done.
        /// </summary>
        private const float SANTITY_FOCUS_DONE_TIME = 3.0f;
        private float sanityTimer = SANTITY_FOCUS_DONE_TIME;
    }
}
