/*
 * Jiggles the local position with a random offset on each axis, scaled by amplitude, the uniform
 * scale, the intensity and a weight curve sampled over the normalized shake time. When the time
 * runs out, it restores the start position. The component disables itself in Start and when a
 * shake ends; ShakeShake re-enables it, so LateUpdate runs during a shake. ShakeShakeRecursive
 * triggers every Shaker on this object and below it. The coroutine version also waits out the
 * shake's length.
 */
using UnityEngine;
using System.Collections;

namespace RalveZa
{
    public class Shaker : MonoBehaviour
    {
        // LocalPosition of the shakable
        private Vector3 startPosition;

        /// <summary>
        /// Guards the capture of startPosition, so restarting mid-shake does not record a displaced
        /// position as the resting one.
        /// </summary>
        private bool isShaking;
        [Range(-1.0f, 5.0f)]
        public float duration = 1.0f;

        [Range(0, 10.0f)]
        public float amplitudeUniformScale = 0.2f;

        public Vector3 amplitude = Vector3.one;

        public AnimationCurve weightCruve;
        /// <summary>
        /// Starts far beyond any positive duration in the slider's range, so enabling the component
        /// without ShakeShake ends the shake on the first frame.
        /// </summary>
        private float timePassedSinceStart = 5555.0f;
        private float shakeIntensity = 1.0f;

        // Use this for initialization
        void Start()
        {
            // The component stays idle until ShakeShake turns it on.
            enabled = false;
            startPosition = transform.localPosition;
        }

        public void ShakeShakeRecursive(float intensity = 1.0f)
        {
            // Shaking the parent if the amplitude is greater than 0
            if (amplitudeUniformScale > 0)
                ShakeShake(intensity);

            // Also shaking all the child objects
            Shaker[] childShakers = GetComponentsInChildren<Shaker>(true);
            foreach (Shaker shaker in childShakers)
                shaker.ShakeShake(intensity);
        }

        public void ShakeShake(float intensity = 1.0f)
        {
            if (!isShaking)
                startPosition = transform.localPosition; // for itween's sake

            isShaking = true;
            enabled = true;
            shakeIntensity = intensity;
            timePassedSinceStart = 0f;


        }

        public IEnumerator ShakeShakeCoroutine(float intensity = 1.0f)
        {
            ShakeShake(intensity);

            // Example: a duration of 1 at intensity 2 waits 2s. A duration of 0 or less waits
            // forever, matching LateUpdate's endless shake.
            float actualDuration = (duration > 0f) ? (duration * shakeIntensity) : float.PositiveInfinity;
            yield return new WaitForSeconds(actualDuration);
        }

        public void LateUpdate()
        {
            float actualDuration = (duration > 0f) ? (duration * shakeIntensity) : float.PositiveInfinity;
            // On finishing, the intensity is reset to 1 and the object snaps back to its captured
            // rest position.
            if (timePassedSinceStart >= actualDuration)
            {
                // resetProccess
                isShaking = false;
                enabled = false;
                shakeIntensity = 1.0f;
                transform.localPosition = startPosition;
                return;
            }

            timePassedSinceStart += Time.deltaTime;

            // With an infinite duration this is always 0, so the curve is sampled only at its
            // start.
            float normalizedTime = Mathf.Clamp01(timePassedSinceStart / actualDuration);

            /* shaking */

            float value = weightCruve.Evaluate(normalizedTime);

            Vector3 offset;
            // Example: amplitude (1,1,0), uniform scale 0.2, intensity 1 and a curve value of 0.5
            // keep x and y within ±0.1, while z stays 0.
            Vector3 shakeDirection = amplitude * amplitudeUniformScale * shakeIntensity;
            offset.x = (Random.Range(-1.0f, 1.0f) * shakeDirection.x) * value;
            offset.y = (Random.Range(-1.0f, 1.0f) * shakeDirection.y) * value;
            offset.z = (Random.Range(-1.0f, 1.0f) * shakeDirection.z) * value;

            transform.localPosition = startPosition + offset;
        }

    }
}
