/*
 * Holds the camera pitch between 36 and 88 degrees, changed by two-finger vertical drags. The
 * pitch is saved to PlayerPrefs when a drag ends and read back in Init. Apply overwrites the
 * state's rotation with that pitch on every update.
 */
using System;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(MatchCameraView))]
    public class MatchCameraTiltLogic : MonoBehaviour
    {
        private const float MIN_TILT = 36.0f;
        private const float MAX_TILT = 88.0f;

        public bool isTilting { get; private set; }
        [Range(MIN_TILT, MAX_TILT)]
        public float currentTilt;

        private MatchCameraView view;
        private float lastSetTilt;

        [Range(0, 100)]
        public float dragWeight = 35.0f;

        public void Init()
        {
            view = GetComponent<MatchCameraView>();
            isTilting = false;

            if (PlayerPrefs.HasKey(PlayerPrefsFloat.MATCH_CAMERA_TILT.key))
            {
                lastSetTilt = PlayerPrefs.GetFloat(PlayerPrefsFloat.MATCH_CAMERA_TILT.key);
                // A saved value outside the allowed range is ignored, and the serialized
                // currentTilt is kept.
                if (lastSetTilt <= MAX_TILT && lastSetTilt >= MIN_TILT)
                {
                    currentTilt = lastSetTilt;
                }
            }
        }

        public void OnDragStart(Vector2 startPos, Vector2 dragDelta)
        {
            isTilting = true;
        }

        public void OnDrag(Vector2 position, Vector2 dragDelta)
        {
            // Vertical drag is measured as a fraction of screen height times dragWeight degrees;
            // dragging 540 pixels on a 1080-pixel screen with weight 35 changes the tilt by 17.5
            // degrees.
            currentTilt -= dragDelta.y / Screen.height * dragWeight;
            currentTilt = Mathf.Clamp(currentTilt, MIN_TILT, MAX_TILT);

            lastSetTilt = currentTilt;
        }

        public void OnDragEnd(Vector2 endPos, Vector2 dragDelta)
        {
            isTilting = false;
            PlayerPrefs.SetFloat(PlayerPrefsFloat.MATCH_CAMERA_TILT.key, lastSetTilt);
        }

        public void Apply(CameraStateVO state)
        {
            // Yaw and roll are always zero, so any rotation set by earlier logic is replaced.
            state.rotation = Quaternion.Euler(currentTilt, 0f, 0f);

            view.ApplyState(state);
        }
    }
}
