/*
 * Shakes the first child Camera's transform with Perlin-noise rotation for a set time after
 * DoShake, with an amplitude that fades linearly to zero; outside a shake it holds the local
 * rotation at identity.
 */
using System;
using UnityEngine;

namespace RalveZa
{
    public class MatchCameraNoiseShake : MonoBehaviour
    {
        private Transform cameraTransform;
        
        float shakeTimer = 0;
        
        float shakeDuration;
        float shakeFreq;
        float shakeAmpX;
        float shakeAmpY;
        float shakeAmpZ;

        float noiseOffsetX;
        float noiseOffsetY;
        float noiseOffsetZ;

        private void OnEnable()
        {
            cameraTransform = GetComponentInChildren<Camera>().GetComponent<Transform>();
            if (cameraTransform == null)
            {
                enabled = false;
                return;
            }
            
            noiseOffsetX = UnityEngine.Random.Range(0f, 1000f);
            noiseOffsetY = UnityEngine.Random.Range(0f, 1000f);
            noiseOffsetZ = UnityEngine.Random.Range(0f, 1000f);
        }
        
        private void Update()
        {
            if (shakeTimer > 0f)
            {
                // Remaining fraction of the shake, 1 at start and 0 at the end; with duration 0.5
                // and 0.25 s gone it is 0.5, so amplitude X 3 gives at most ±1.5 degrees.
                float time = shakeTimer / shakeDuration;
                
                // Sampling along scaled level time means frequency sets how fast the angles
                // change, while each axis's random offset keeps them independent.
                float noiseX = Mathf.PerlinNoise(Time.timeSinceLevelLoad * shakeFreq, noiseOffsetX);
                float noiseY = Mathf.PerlinNoise(Time.timeSinceLevelLoad * shakeFreq, noiseOffsetY);
                float noiseZ = Mathf.PerlinNoise(Time.timeSinceLevelLoad * shakeFreq, noiseOffsetZ);

                float offsetX = Mathf.Lerp(-shakeAmpX * time, shakeAmpX * time, noiseX);
                float offsetY = Mathf.Lerp(-shakeAmpY * time, shakeAmpY * time, noiseY);
                float offsetZ = Mathf.Lerp(-shakeAmpZ * time, shakeAmpZ * time, noiseZ);

                cameraTransform.localRotation = Quaternion.Euler(offsetX, offsetY, offsetZ);
                shakeTimer = Mathf.Max(shakeTimer - Time.deltaTime, 0f);
            }
            else
            {
                // Written every frame while idle, so the camera returns to no rotation as soon as
                // the timer reaches zero.
                cameraTransform.localRotation = Quaternion.identity;
            }
        }

        // Signal-driven method to reset timer and start shake
        public void DoShake(float duration = 0.5f, float frequency = 30f, float amplitudeX = 3.0f, float amplitudeY = 1.5f , float amplitudeZ = 1.5f)
        {
            // Duration is both countdown and divisor; a duration of 0 leaves the timer at 0, so
            // Update never divides by it, and calling again restarts at full strength.
            shakeTimer = shakeDuration = duration;
            shakeFreq = frequency;
            
            shakeAmpX = amplitudeX;
            shakeAmpY = amplitudeY;
            shakeAmpZ = amplitudeZ;
        }
    }
}
