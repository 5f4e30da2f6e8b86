/*
 * Adds a decaying random jitter to the camera position for shakeDuration seconds after ShakeShake
 * is called. The jitter is scaled by shakeAmplitude and by weightCruve evaluated over normalized
 * time. MatchCameraView calls Apply on each managed update, and Init must run first so the view is
 * found.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RalveZa
{
    [RequireComponent(typeof(MatchCameraView))]
    public class MatchCameraShakeLogic : MonoBehaviour
    {
        [Range(0.0f, 3.0f)]
        public float shakeDuration;
        [Range(0f, 3f)]
        public float shakeAmplitude;
        public AnimationCurve weightCruve;

        private MatchCameraView view;

        public bool isShaking { get; private set; }

        private float timePassedSinceStart;

        public void Init()
        {
            view = GetComponent<MatchCameraView>();
        }

        public void ShakeShake()
        {
            isShaking = true;
            timePassedSinceStart = 0.0f;
        }

        public IEnumerator ShakeShakeCoroutine()
        {
            ShakeShake();
            // Waits the duration in scaled time; it does not check isShaking.
            yield return new WaitForSeconds(shakeDuration);
        }

        public void Apply(CameraStateVO state)
        {
            if(!isShaking)
            {
                return;
            }

            timePassedSinceStart += Time.deltaTime;
            float normalizedTime = Mathf.Clamp01(timePassedSinceStart / shakeDuration);
            float weight = weightCruve.Evaluate(normalizedTime);
            // Each axis gets an independent offset in [-1, 1] times amplitude times curve weight;
            // with amplitude 0.5 and weight 0.8 that is up to 0.4 either way per axis. The frame
            // that reaches the duration still shakes before isShaking is cleared.
            Vector3 shake = new Vector3();
            shake.x = UnityEngine.Random.Range(-1f, 1.0f) * shakeAmplitude * weight;
            shake.y = UnityEngine.Random.Range(-1f, 1.0f) * shakeAmplitude * weight;
            shake.z = UnityEngine.Random.Range(-1f, 1.0f) * shakeAmplitude * weight;
            state.position += shake;

            if (timePassedSinceStart >= shakeDuration)
            {
                isShaking = false;
            }

            view.ApplyState(state);
        }
    }
}
