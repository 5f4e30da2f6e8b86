/*
 * Declares the match camera contract: the Unity camera, named shots that can be registered by id
 * and cut to, focusing and centering on world positions or tiles, zoom, and conversions between
 * screen, viewport and map space. Most focus, centering and zoom operations come in two forms, one
 * that acts at once and one returning an IEnumerator to run as a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RalveZa{
    public interface IMatchCameraService
    {
        /// <summary>
        /// Returns the match's Unity Camera
        /// </summary>
        /// <value>The match camera.</value>
        Camera matchCamera { get; }

        /// <summary>
        /// Returns a list of all the shots.
        /// </summary>
        /// <value>The shots manager.</value>
        CameraShotsManager shotsManager { get; }
        CameraShot gameplayShot { get; }
        HqLaserCameraShot hqLaserCameraShot { get; }
        HqLaserCameraShot laserMomentShot { get; }

        List<CameraShot> introShots { get; }
        List<CameraShot> endTurnShots { get; }

        /// <summary>
        /// Returns the currently in-use CameraShot ID.
        /// </summary>
        /// <value>The active shot identifier.</value>
        MatchCameraShotId activeShotId { get; }

        AmplifyColorBase colorCorrectionPostFx { get; }

        MatchCameraVictoryShot SelectVictoryShot();
        void AddCameraShot (CameraShot shot, MatchCameraShotId id);
        /// <summary>
        /// smoothBlend defaults to true, so a caller must pass false to ask for a hard cut.
        /// </summary>
        void CutToShot (MatchCameraShotId shotId, bool smoothBlend = true);
        void SetEnabled (bool enabled);
        void SetLocked (bool locked);
        void PostInit();
        /// <summary>
        /// Both overloads take params arrays, so a single position or tile can be passed without
        /// building an array.
        /// </summary>
        bool IsInFocusArea (params Vector3[] worldPositions);
        bool IsInFocusArea (params TileModel[] tiles);
        bool IsFocusDone();
        void CenterOnto (params Vector3[] worldPositions);
        void CenterOnto (params TileModel[] tiles);
        /// <summary>
        /// Coroutine form of CenterOnto; yield it to wait for the move instead of only starting it.
        /// </summary>
        IEnumerator CenterOntoCoroutine (params Vector3[] worldPositions);
        IEnumerator CenterOntoCoroutine (params TileModel[] tiles);
        void FollowCurve (UniformPolyCurve curve, float curvePos);
        void SetPositionOnMap(Vector3 position);
        
        System.Collections.IEnumerator PlayAttackShakeAnimation ();

        void ZoomTo(float zoom);
        System.Collections.IEnumerator ZoomToCoroutine(float zoom);
        float GetZoom();
        Ray ScreenPointToRay (Vector3 screenPos);
        Point2 MouseToTilePosOnMap ();
        Vector3 ViewportToWorldPosOnMap (float x, float y);
        Vector3 ScreenToWorldPosOnMap (Vector2 screenPos);
        Vector3 GetCurrentMapFocusPoint ();

        bool followUnitMovements { get; set; }
        bool disableControlledCameraInTurnTransition { get; set; }

        void SetMapBounds(Bounds mapBounds);
    }
}
