/*
 * Places a victory camera shot at a world location, optionally swaps the color-correction lookup
 * texture, and sets a global time scale; RestoreState later returns the time scale to 1.
 */
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    public class MatchCameraVictoryShot : MonoBehaviour
    {
        static public float VICTORY_CAMERA_COMMAND_DELAY = 1.0f;

        public CameraShot shot;
        public Shaker shaker;
        public Transform shotOffsetter;
        public NURBSplineComponent splineComponent;
        public float shotDelay;

        public Texture2D colorCorrectionLUT;
        public float timeScale;

        public void Setup(Vector3 worldPosition, IMatchCameraService matchCameraService)
        {
            shotOffsetter.transform.position = worldPosition;
            splineComponent.Resample();

            if (colorCorrectionLUT != null)
            {
                matchCameraService.colorCorrectionPostFx.LutTexture = colorCorrectionLUT;
            }

            Time.timeScale = timeScale;
        }

        public void RestoreState()
        {
            StartCoroutine(WaitThenRestoreTimeScale());
        }

        private IEnumerator WaitThenRestoreTimeScale()
        {
            // WaitForSeconds uses scaled time, so with timeScale 0.5 the three-second wait lasts
            // six real seconds.
            yield return new WaitForSeconds(VICTORY_CAMERA_COMMAND_DELAY + 2.0f);
            Time.timeScale = 1.0f;
        }
    }
}
